
/// <summary>
/// Serializable ArGun.ConnectArgs with added flags and a key; only reverseUpdown defaults to true.
/// </summary>
[System.Serializable]
public class BleInfo : ArGun.ConnectArgs
{
	public bool  reversePress = false;
	public bool buildrockerBybattery = false;
	public string key=string.Empty;
	public bool  reverseUpdown=true;
}
