using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A shell or bullet in flight, moved by the server. Each frame it casts along the step it flies,
/// against the layers of Mask: the first tank hit takes Damage for Owner (the shooter's netId, 0 for
/// an enemy tank), a player's tank only from the other side or an enemy tank. It ends at the hit,
/// with the effect HitEff, or after Range units.
/// </summary>
public class TankBullet : NetworkBehaviour
{
    public string HitEff;
    [HideInInspector]
    public int Damage;
    [HideInInspector]
    public float Speed;
    [HideInInspector]
    public float Range;
    [HideInInspector]
    public uint Owner;
    [HideInInspector]
    public int Mask;
    private float flown;

    /// <summary>
    /// Server: the prefab Bullets/prefab from one point towards another, spawned for every client.
    /// </summary>
    public static void Fire(string prefab, Vector3 from, Vector3 to, int damage, float speed, float range, uint owner, int mask)
    {
        GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Bullets/" + prefab);
        go.transform.SetParent((MonoSingleton<TankGameBase>.Instance as TankGame).EffectRoot);
        go.transform.position = from;
        go.transform.LookAt(to, Vector3.up);
        TankBullet bullet = go.GetComponent<TankBullet>();
        bullet.Damage = damage;
        bullet.Speed = speed;
        bullet.Range = range;
        bullet.Owner = owner;
        bullet.Mask = mask;
        NetworkServer.Spawn(go);
    }

    private void Update()
    {
        if (!isServer)
        {
            return;
        }
        float step = Speed * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, step, Mask))
        {
            TankEnemy enemy = hit.collider.GetComponentInParent<TankEnemy>();
            TankPlayerController player = hit.collider.GetComponentInParent<TankPlayerController>();
            if (enemy != null)
            {
                enemy.BeHit(Damage, Owner);
            }
            else if (player != null && (Owner == 0 || !(MonoSingleton<TankGameBase>.Instance as TankGame).IsSameGroupBy(Owner, player.netId.Value)))
            {
                player.BeHit(Damage, Owner);
            }
            TankHelper.CreateEffect(HitEff, hit.point);
            NetworkServer.Destroy(gameObject);
            return;
        }
        transform.position += transform.forward * step;
        flown += step;
        if (flown >= Range)
        {
            NetworkServer.Destroy(gameObject);
        }
    }
}
