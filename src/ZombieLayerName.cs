/// <summary>
/// Zombie-mode layer names; they must match the project's layer settings exactly.
/// </summary>
public class ZombieLayerName
{
    public static string ZombiePlayer = "ZombiePlayer";
    public static string ZombiePlayerBullet = "ZombiePlayerBullet";
    public static string ZombieEnemy = "ZombieEnemy";
}
