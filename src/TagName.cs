/// <summary>
/// Tag strings for players, enemies and enemy heads.
/// </summary>
public class TagName
{
    public static string ShotEnemy = "ShotEnemy";
    public static string ShotPlayer = "ShotPlayer";
    public static string ShotEnemyHead = "ShotEnemyHead";
}
