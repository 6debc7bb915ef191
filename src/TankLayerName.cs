/// <summary>
/// Tank-mode layer names; they must match the project's layer settings exactly.
/// </summary>
public class TankLayerName
{
    public static string TankEnemy = "TankEnemy";
    public static string TankPlayer = "TankPlayer";
}
