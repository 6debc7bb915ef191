using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An enemy tank (its row in TankMonsterTable by Type), put under EnemyRoot by TankEnemySpawn. On the
/// server it turns to the nearest tank still fighting and drives at it until AtkDistance away, then
/// fires a shell from Muzzle every AtkGap seconds, aimed true with the chance AtkRate and beside the
/// tank otherwise. When its Hp is spent it explodes, scores for its killer and leaves a crate of a
/// random kind from TankGoodsTable.
/// </summary>
public class TankEnemy : NetworkBehaviour
{
    public ETankMonsterType Type;
    public Transform Muzzle;
    private TankMonsterData data;
    private int hp;
    private float atkTime;

    private TankGame Game
    {
        get { return MonoSingleton<TankGameBase>.Instance as TankGame; }
    }

    private void Awake()
    {
        data = MonoSingleton<ConfigManager>.Instance.TankMonsterTable.DataByType(Type);
        hp = data.Hp;
        atkTime = Time.time;
    }

    private void Update()
    {
        if (!isServer || hp <= 0)
        {
            return;
        }
        TankPlayerController target = null;
        float distance = float.MaxValue;
        foreach (TankPlayerController player in Game.PlayerRoot.GetComponentsInChildren<TankPlayerController>())
        {
            float d = (player.transform.position - transform.position).magnitude;
            if (d < distance && !player.GetComponent<TankHealth>().IsDie)
            {
                target = player;
                distance = d;
            }
        }
        if (target == null)
        {
            return;
        }
        Vector3 aim = target.transform.position;
        transform.LookAt(new Vector3(aim.x, transform.position.y, aim.z), Vector3.up);
        if (distance > data.AtkDistance)
        {
            transform.Translate(Vector3.forward * data.Speed * Time.deltaTime);
        }
        else if (Time.time - atkTime >= data.AtkGap)
        {
            atkTime = Time.time;
            Vector3 miss = Random.value < data.AtkRate ? Vector3.zero : transform.right * 6f;
            int mask = LayerMask.GetMask(TankLayerName.TankPlayer);
            TankBullet.Fire("TankEnemyShell", Muzzle.position, aim + Vector3.up + miss, data.Atk, 40f, data.AtkDistance * 2f, 0, mask);
        }
    }

    /// <summary>
    /// Server: a hit for damage by the player with netId attacker.
    /// </summary>
    public void BeHit(int damage, uint attacker)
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
        TankPlayerController killer = Game.GetPlayerByNetId(new NetworkInstanceId(attacker));
        if (killer != null)
        {
            killer.AddKill(data.Score);
        }
        TankHelper.CreateEffect("Eff_tank_baozha", transform.position);
        TankGoodsData[] goods = MonoSingleton<ConfigManager>.Instance.TankGoodsTable.Datas;
        GameObject crate = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Baoxiang/TankBaoxiang");
        crate.GetComponent<TankBaoxiang>().type = (ETankProp)goods[Random.Range(0, goods.Length)].Id;
        crate.transform.SetParent(Game.EffectRoot);
        crate.transform.position = transform.position;
        NetworkServer.Spawn(crate);
        NetworkServer.Destroy(gameObject);
    }
}
