using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The tank mode's wave spawner on the EnemySpawn object, run by the server. Generate walks the rows
/// of TankWaveTable in order: each is due TimeGap seconds after the one before, or at once when the
/// field is clear, and spawns its enemy tanks (MonsterID: TankMonsterTable ids, whose ETankMonsterType
/// names are the prefabs under Monsters/) at its path points (PathID N: the child TankEnemy_0N).
/// Once a second every player gets the HP board. The round is won when every row has spawned and no
/// enemy is left, and lost when every player's tank is destroyed.
/// </summary>
public class TankEnemySpawn : NetworkBehaviour
{
    private const float HpTimeGap = 1;
    private readonly List<Vector3> posList = new List<Vector3>();
    private TankWaveData[] waves;
    private int currIndex;
    private int currWaveId;
    private float currTime;
    private float hpTime;
    private bool isGenerating;

    private void Awake()
    {
        for (int i = 1; i <= transform.childCount; i++)
        {
            posList.Add(transform.Find("TankEnemy_" + i.ToString("00")).position);
        }
    }

    public void Generate()
    {
        if (!isServer || isGenerating)
        {
            return;
        }
        waves = MonoSingleton<ConfigManager>.Instance.TankWaveTable.Datas;
        currIndex = 0;
        currWaveId = 0;
        currTime = hpTime = Time.time;
        isGenerating = true;
    }

    public void Stop()
    {
        isGenerating = false;
    }

    private void Update()
    {
        if (!isGenerating)
        {
            return;
        }
        TankGame game = MonoSingleton<TankGameBase>.Instance as TankGame;
        bool clear = game.EnemyRoot.childCount == 0;
        if (currIndex < waves.Length && (Time.time - currTime >= waves[currIndex].TimeGap || (clear && currIndex > 0)))
        {
            CreateMonster(waves[currIndex++], game);
            currTime = Time.time;
        }
        else if (currIndex >= waves.Length && clear)
        {
            Stop();
            game.ShowGameResult(true);
            return;
        }
        if (Time.time - hpTime >= HpTimeGap)
        {
            hpTime = Time.time;
            game.ShowPlayerHp();
            if (game.AllPlayerBeKilled())
            {
                Stop();
                game.ShowGameResult(false);
            }
        }
    }

    private void CreateMonster(TankWaveData wave, TankGame game)
    {
        string[] monsters = wave.MonsterID.Split('|');
        string[] paths = wave.PathID.Split('|');
        for (int i = 0; i < monsters.Length; i++)
        {
            string prefab = System.Enum.GetName(typeof(ETankMonsterType), int.Parse(monsters[i]));
            Transform enemy = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Monsters/" + prefab).transform;
            enemy.SetParent(game.EnemyRoot);
            // Tanks on one path spawn up to 2 units apart.
            Vector2 offset = Random.insideUnitCircle * 2f;
            enemy.position = posList[int.Parse(paths[i]) - 1] + new Vector3(offset.x, 0, offset.y);
            NetworkServer.Spawn(enemy.gameObject);
        }
        if (currWaveId != wave.WaveID)
        {
            currWaveId = wave.WaveID;
            foreach (TankPlayerController player in game.PlayerRoot.GetComponentsInChildren<TankPlayerController>())
            {
                player.RpcShowWave(currWaveId + "/" + waves[waves.Length - 1].WaveID);
            }
        }
    }
}
