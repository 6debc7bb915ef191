/// <summary>
/// Fallback IDSImpl whose GetIDS always returns IDS.EN as an int; ArGunImpl uses it when none was
/// supplied.
/// </summary>
public class DefaultIDSImpl : IDSImpl
{
    public int GetIDS()
    {
        return (int)IDS.EN;
    }
}
