/// <summary>
/// Tank-mode tag names; they must match the project's tag settings exactly.
/// </summary>
public class TankTagName
{
    public static string TankPlayer = "TankPlayer";
}
