
/// <summary>
/// Serializable record of an integer id plus uuid and name strings that default to empty.
/// </summary>
[System.Serializable]
public class ArGunInfo 
{
		public int id;
		public string uuid=string.Empty;
		public string name=string.Empty;
}
