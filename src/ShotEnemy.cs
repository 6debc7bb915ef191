using UnityEngine.Networking;

/// <summary>
/// An enemy that ShotEnemySpawn puts on the field. Before each new wave row spawns, every enemy
/// still there is told to MoveAway; the enemy's movement comes with its behaviour.
/// </summary>
public class ShotEnemy : NetworkBehaviour
{
    public void MoveAway()
    {
    }
}
