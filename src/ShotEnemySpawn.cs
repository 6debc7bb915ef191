/*
 * Spawns enemy rows for the current gate from the wave table and decides how the round ends.
 * Generate loads the gate's rows. While generating and the network is active, Update spawns one
 * row each time its TimeGap has passed, after sending the enemies already present away. A
 * MonsterBeKilled notification moves the timer so the next row comes at once. Each second Update
 * checks whether all players are dead, and CheckAllEnemyKilled ends the round once every row is
 * out and EnemyRoot is empty. Stop halts all of it.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class ShotEnemySpawn : NetworkBehaviour
{
    /// <summary>
    /// Spawn points taken from the child markers, indexed by a row's path id minus one.
    /// </summary>
    private List<Vector3> posList;

    /// <summary>
    /// WaveID last announced to players; several rows can share a WaveID, and players are told only
    /// when it changes.
    /// </summary>
    private int currWaveId;
    /// <summary>
    /// WaveID of the gate's last row, shown to players as the total.
    /// </summary>
    private int maxWaveId;
    private int currGate;

    private ShotWaveTable table;
    private List<ShotWaveData> currWaveDatas;

    /// <summary>
    /// Index into currWaveDatas of the next row to spawn; currWave holds that row.
    /// </summary>
    private int currIndex = 0;
    /// <summary>
    /// Baseline for the spawn gap; hpTime is the baseline for the once-per-second HP and defeat
    /// check.
    /// </summary>
    private float currTime;
    private float hpTime;
    private const float HpTimeGap = 1;

    private ShotWaveData currWave;

    private bool isGenerating;
    private bool isGenerateComplete;

    private List<ShotWaveData> currGateDatas;

    /// <summary>
    /// Score target of the current gate; 0 means it has not been loaded yet.
    /// </summary>
    private int gateScore;

    private void Awake()
    {
        posList = new List<Vector3>();
        // Loops childCount times, so every child must be named ShotEnemy_NN with two digits below
        // ten: i=3 finds "ShotEnemy_03" and i=12 finds "ShotEnemy_12". A name that is not found
        // makes Find return null and the next line throws.
        for (int i = 1; i <= this.transform.childCount; i++)
        {
            Transform item = this.transform.Find("ShotEnemy_" + (i < 10 ? "0" + i : "" + i));
            item.gameObject.SetActive(false);
            posList.Add(item.position);
        }
    }

    public override void OnStartServer()
    {
        Debug.Log("ShotEnemySpawn.OnStartServer()");
    }

    void OnEnable()
    {
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);
    }

    void OnDisable()
    {
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);
    }

    /// <summary>
    /// Setting currTime back by TimeGap makes the elapsed test in Update pass on the next frame, so
    /// a kill brings the next row forward instead of waiting out the gap. currWave must already be
    /// set by Generate.
    /// </summary>
    void OnMonsterBeKilled(int argus)
    {
        currTime = Time.time - currWave.TimeGap;
    }

    private void Update()
    {
        if (isGenerating) {
            if (!NetworkManager.singleton.isNetworkActive) {
                return;
            }

            // A row whose TimeGap is 0 is never spawned by this test, and currIndex only advances
            // inside CreateMonster.
            if (currWave.TimeGap != 0 && Time.time - currTime >= currWave.TimeGap && currIndex < currWaveDatas.Count && !isGenerateComplete)
            {
                CreateMonster();

            }
            
            this.CheckAllEnemyKilled();
            // Once per HpTimeGap: the server sends HP info, and every instance ends the round as a
            // loss if all players are dead.
            if(Time.time - hpTime >= HpTimeGap)
            {
                if(isServer) {
                    (MonoSingleton<ShotGameBase>.Instance as ShotGame).ShowPlayerHp();
                }
                hpTime = Time.time;
                if((MonoSingleton<ShotGameBase>.Instance as ShotGame).AllPlayerBeKilled())
                {
                    (MonoSingleton<ShotGameBase>.Instance as ShotGame).ShowGameResult(false);
                    this.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Gate ids are 1-based here, so gate 2 reads ShotGateTable.Datas[1]. A gate with Score 0 is
    /// reloaded each frame and never passes the &gt; 0 test. Example: a target of 500 against
    /// player scores of 300 and 250 gives 550, which is a win.
    /// </summary>
    private void CheckAllEnemyKilled()
    {
        if(gateScore == 0)
        {
            ShotGateData data = MonoSingleton<ConfigManager>.Instance.ShotGateTable.Datas[Singleton<ShotModel>.Instance.CurrGate - 1];
            gateScore = data.Score;
        }
        if (gateScore > 0 && isGenerateComplete && (MonoSingleton<ShotGameBase>.Instance as ShotGame).EnemyRoot.childCount == 0)
        {
            if ((MonoSingleton<ShotGameBase>.Instance as ShotGame).GetAllPlayerScore() >= gateScore)
            {
                Debug.Log("玩家赢了，isLocalPlayer：" + isLocalPlayer);
                (MonoSingleton<ShotGameBase>.Instance as ShotGame).ShowGameResult(true);
            }
            else
            {
                Debug.Log("玩家输了，isLocalPlayer：" + isLocalPlayer);
                (MonoSingleton<ShotGameBase>.Instance as ShotGame).ShowGameResult(false);
            }
            this.Stop();
        }
        
    }

    public void Stop()
    {
        isGenerating = false;
    }

    //通过关卡id获取所有的波怪物
    public List<ShotWaveData> DatasByChapter(int gateId)
    {

        if (currGateDatas == null)
        {
            currGateDatas = new List<ShotWaveData>();
            for (int i = 0; i < table.Datas.Length; i++)
            {
                if (table.Datas[i].GateID == gateId)
                {
                    currGateDatas.Add(table.Datas[i]);
                }
            }
        }
        
        return currGateDatas;
    }

    /// <summary>
    /// Ignored while already generating. A gate with no rows makes the maxWaveId lookup throw
    /// before isGenerating is set.
    /// </summary>
    public void Generate()
    {
        if (isGenerating) {
            return;
        }

        isGenerateComplete = false;
        gateScore = 0;
        currGate = Singleton<ShotModel>.Instance.CurrGate;
        table = MonoSingleton<ConfigManager>.Instance.ShotWaveTable;
        currGateDatas = null;
        isGenerateComplete = false;
        currIndex = 0;
        currTime = hpTime = Time.time;
        currWaveDatas = DatasByChapter(currGate);
        currWaveId = 0;
        maxWaveId = currWaveDatas[currWaveDatas.Count - 1].WaveID;
        this.Init();
        isGenerating = true;
    }

    private void Init()
    {
        currWave = currWaveDatas[currIndex];
        currTime = Time.time;
    }

    /// <summary>
    /// MonsterID and PathID are '|'-separated lists paired by position. For example, "1|2" with
    /// "3|1" spawns type 1 at posList[2] and type 2 at posList[0]. Each number becomes a
    /// ShotMonsterType name for the prefab path, and PathID needs at least as many entries as
    /// MonsterID.
    /// </summary>
    private void CreateMonster()
    {
        Transform enemyRoot = (MonoSingleton<ShotGameBase>.Instance as ShotGame).EnemyRoot;
        for (int j = 0; j < enemyRoot.childCount; ++j) {
            enemyRoot.GetChild(j).GetComponent<ShotEnemy>().MoveAway();
        }

        string[] monsters = currWave.MonsterID.Split('|');
        string[] paths = currWave.PathID.Split('|');
        for (int i = 0; i < monsters.Length; i++)
        {
            int monsterType = int.Parse(monsters[i]);
            int pathId = int.Parse(paths[i]);

            string monsterTypeName = System.Enum.GetName(typeof(ShotMonsterType), monsterType);

            Transform enemy = ResourceManager.Instance.InstBundleRes(FileIdType.ShotGame, "Monsters/" + monsterTypeName).transform;

            enemy.parent = enemyRoot;

            // insideUnitCircle*0.2 lies within radius 0.2 of the origin, and subtracting 0.1 on
            // both axes shifts the disc; x and y go into world x and z.
            Vector2 offset = Random.insideUnitCircle*0.2f - 0.1f*Vector2.one;

            enemy.position = posList[pathId - 1] + new Vector3(offset.x, 0, offset.y);

            NetworkServer.Spawn(enemy.gameObject);
        }

        if (currWaveId != currWave.WaveID)
        {
            currWaveId = currWave.WaveID;
            ShowWaveInfo();
        }

        // Past the last row, players are notified and isGenerateComplete enables the end check;
        // otherwise the next row and its timer are loaded.
        currIndex++;
        if (currIndex >= currWaveDatas.Count)
        {
            Debug.Log("全部出完了");
            AllEnemyCreated();
            isGenerateComplete = true;
        }
        else
        {
            this.Init();
        }
    }

    public void ShowWaveInfo(bool needTips = true)
    {
        ShotPlayerController[] players = (MonoSingleton<ShotGameBase>.Instance as ShotGame).PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        for(int i = 0; i < players.Length; ++i) {
            players[i].SetWave(currWaveId, maxWaveId, needTips);
        }
    }

    public void AllEnemyCreated()
    {
        ShotPlayerController[] players = (MonoSingleton<ShotGameBase>.Instance as ShotGame).PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        for (int i = 0; i < players.Length; ++i) {
            players[i].AllEnemyCreated();
        }
    }

#region Unet version
    void UNetVersion ()
    {
    }

    /// <summary>
    /// Returning false reports no change, so this behaviour adds nothing to state sync, and
    /// OnDeserialize reads nothing to match.
    /// </summary>
    public override bool OnSerialize (NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize (NetworkReader reader, bool initialState)
    {
    }
#endregion
}
