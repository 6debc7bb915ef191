using UnityEngine.Networking;

/// <summary>
/// The tank mode's wave spawner on the EnemySpawn object; TankGame calls Generate when a round
/// starts. The waves (as ShotEnemySpawn runs them over its tables) come with the round's behaviour.
/// </summary>
public class TankEnemySpawn : NetworkBehaviour
{
    public void Generate()
    {
    }
}
