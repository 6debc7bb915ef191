using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's bullet (CmdCreateBullet): it flies from the muzzle through the aimed point at the
/// weapon's Speed, up to ConstHelper.MaxBulletFlyDistance; on the server the first ShotEnemy
/// collider on its way takes the weapon's Damage for the shooter.
/// </summary>
public class ShotBullet : NetworkBehaviour
{
    private int damage;
    private float speed;
    private float flown;
    private Vector3 dir;
    private NetworkInstanceId shooter;

    public void Init(ShotWeaponData data, Vector3 startPos, Vector3 endPos, NetworkInstanceId shooter)
    {
        damage = data.Damage;
        speed = data.Speed;
        this.shooter = shooter;
        dir = (endPos - startPos).normalized;
        transform.position = startPos;
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    private void Update()
    {
        float step = speed * Time.deltaTime;
        RaycastHit hit;
        if (isServer && Physics.Raycast(new Ray(transform.position, dir), out hit, step, 1 << LayerMask.NameToLayer(LayerName.ShotEnemy)))
        {
            ShotEnemy enemy = hit.collider.GetComponentInParent<ShotEnemy>();
            if (enemy != null)
            {
                enemy.BeHit(damage, shooter);
            }
            NetworkServer.Destroy(gameObject);
            return;
        }
        transform.position += dir * step;
        flown += step;
        if (isServer && flown >= ConstHelper.MaxBulletFlyDistance)
        {
            NetworkServer.Destroy(gameObject);
        }
    }
}
