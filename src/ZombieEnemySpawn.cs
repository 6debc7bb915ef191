using UnityEngine.Networking;

/// <summary>
/// The zombie mode's wave spawner on the EnemySpawn object; ZombieGame calls Generate when a round
/// starts. The waves (as ShotEnemySpawn runs them over its tables) come with the round's behaviour.
/// </summary>
public class ZombieEnemySpawn : NetworkBehaviour
{
    public void Generate()
    {
    }
}
