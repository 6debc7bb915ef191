using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The zombie mode's wave spawner on the EnemySpawn object, run by the server. Generate takes the
/// current gate's rows of ZombieWaveTable in table order: each row comes TimeGap seconds after the
/// one before and puts its monsters (MonsterID and PathID, parallel '|' lists) at the path points,
/// this object's children (path N is child N-1). Every second the HP board goes out. The round is
/// won once the players' kills reach the gate's KillCount or every zombie of the gate is dead, and
/// lost once every player is dead.
/// </summary>
public class ZombieEnemySpawn : NetworkBehaviour
{
    private readonly List<ZombieWaveData> waves = new List<ZombieWaveData>();
    private int index;
    private int wave;
    private int maxWave;
    private float waveTime;
    private float hpTime;
    private bool isGenerating;

    private static ZombieGame Game
    {
        get { return MonoSingleton<ZombieGameBase>.Instance as ZombieGame; }
    }

    public void Generate()
    {
        if (!isServer)
        {
            return;
        }
        int gate = Singleton<ZombieModel>.Instance.CurrGate;
        waves.Clear();
        maxWave = wave = index = 0;
        foreach (ZombieWaveData row in MonoSingleton<ConfigManager>.Instance.ZombieWaveTable.Datas)
        {
            if (row.GateID == gate)
            {
                waves.Add(row);
                maxWave = Mathf.Max(maxWave, row.WaveID);
            }
        }
        waveTime = hpTime = Time.time;
        isGenerating = true;
    }

    private void Update()
    {
        if (!isGenerating || !isServer)
        {
            return;
        }
        if (index < waves.Count && Time.time - waveTime >= waves[index].TimeGap)
        {
            CreateMonsters(waves[index++]);
            waveTime = Time.time;
        }
        if (Time.time - hpTime >= 1)
        {
            hpTime = Time.time;
            Game.ShowPlayerHp();
        }
        ZombieGateData gate = MonoSingleton<ConfigManager>.Instance.ZombieGateTable.Datas[Singleton<ZombieModel>.Instance.CurrGate - 1];
        if (Game.AllPlayerBeKilled())
        {
            End(false);
        }
        else if (Game.GetAllPlayerKillCount() >= gate.KillCount || (index == waves.Count && Game.EnemyRoot.childCount == 0))
        {
            End(true);
        }
    }

    private void End(bool isWin)
    {
        isGenerating = false;
        Game.ShowGameResult(isWin);
    }

    private void CreateMonsters(ZombieWaveData row)
    {
        string[] monsters = row.MonsterID.Split('|');
        string[] paths = row.PathID.Split('|');
        for (int i = 0; i < monsters.Length; i++)
        {
            ZombieMonsterType type = (ZombieMonsterType)int.Parse(monsters[i]);
            GameObject enemy = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Monsters/" + type);
            enemy.transform.SetParent(Game.EnemyRoot, false);
            Vector2 offset = Random.insideUnitCircle * 0.5f;
            enemy.transform.position = transform.GetChild(int.Parse(paths[i]) - 1).position + new Vector3(offset.x, 0, offset.y);
            enemy.GetComponent<ZombieEnemy>().Init(MonoSingleton<ConfigManager>.Instance.ZombieMonsterTable.DataByType(type));
            NetworkServer.Spawn(enemy);
        }
        if (row.WaveID != wave)
        {
            wave = row.WaveID;
            foreach (ZombiePlayerController player in Game.PlayerRoot.GetComponentsInChildren<ZombiePlayerController>())
            {
                player.ShowWave(wave, maxWave);
            }
        }
    }
}
