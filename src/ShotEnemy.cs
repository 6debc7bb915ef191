using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An enemy that ShotEnemySpawn puts on the field, with the numbers of its ShotMonsterTable row. On
/// the server it walks at the nearest living player, hits it every AtkGap seconds once within
/// AtkRange, and dies of bullet damage, scoring for the shooter. Told to MoveAway (the next wave
/// row is coming) it turns round and leaves the field.
/// </summary>
public class ShotEnemy : NetworkBehaviour
{
    public ShotMonsterType Type;
    public float Speed = 2f;
    public float AtkRange = 2.5f;
    public float AwayTime = 3f;
    private ShotMonsterData data;
    private int hp;
    private float atkTime = float.MinValue;
    private float awayEnd;
    private bool isAway;

    private ShotGame Game
    {
        get { return MonoSingleton<ShotGameBase>.Instance as ShotGame; }
    }

    private void Awake()
    {
        data = MonoSingleton<ConfigManager>.Instance.ShotMonsterTable.DataByType(Type);
        hp = data.Hp;
    }

    private void Update()
    {
        if (!isServer)
        {
            return;
        }
        if (isAway)
        {
            transform.position += transform.forward * Speed * Time.deltaTime;
            if (Time.time >= awayEnd)
            {
                NetworkServer.Destroy(gameObject);
            }
            return;
        }
        ShotPlayerController target = NearestPlayer();
        if (target == null)
        {
            return;
        }
        Vector3 to = target.transform.position - transform.position;
        to.y = 0;
        if (to == Vector3.zero)
        {
            return;
        }
        transform.rotation = Quaternion.LookRotation(to);
        if (to.magnitude > AtkRange)
        {
            transform.position += to.normalized * Mathf.Min(Speed * Time.deltaTime, to.magnitude - AtkRange);
        }
        else if (Time.time - atkTime >= data.AtkGap)
        {
            atkTime = Time.time;
            target.BeHit(data.Atk, transform.position);
        }
    }

    private ShotPlayerController NearestPlayer()
    {
        ShotPlayerController nearest = null;
        foreach (ShotPlayerController player in Game.PlayerRoot.GetComponentsInChildren<ShotPlayerController>())
        {
            if (!player.GetComponent<ShotHealth>().IsDie && (nearest == null ||
                (player.transform.position - transform.position).sqrMagnitude < (nearest.transform.position - transform.position).sqrMagnitude))
            {
                nearest = player;
            }
        }
        return nearest;
    }

    public void MoveAway()
    {
        if (!isAway)
        {
            isAway = true;
            awayEnd = Time.time + AwayTime;
            ShotPlayerController target = NearestPlayer();
            Vector3 away = target == null ? transform.forward : transform.position - target.transform.position;
            away.y = 0;
            if (away != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(away);
            }
        }
    }

    /// <summary>
    /// Server: a bullet of the player shooter hits for damage; the last hit kills and scores.
    /// </summary>
    public void BeHit(int damage, NetworkInstanceId shooter)
    {
        if (hp <= 0)
        {
            return;
        }
        hp -= damage;
        if (hp > 0)
        {
            return;
        }
        ShotPlayerController player = Game.GetPlayerByNetId(shooter);
        if (player != null)
        {
            player.AddKill(data.Score);
        }
        Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.MonsterBeKilled, data.Score);
        NetworkServer.Destroy(gameObject);
    }
}
