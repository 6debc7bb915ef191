using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's bullet: flies from the gun point to the aim point at the weapon's Speed and hits the
/// first zombie on its way for the weapon's Damage; it is gone on a hit or at the aim point.
/// </summary>
public class ZombieBullet : MonoBehaviour
{
    private ZombiePlayerController shooter;
    private ZombieWeaponData data;
    private Vector3 endPos;

    public void Shoot(ZombiePlayerController shooter, ZombieWeaponData data, Vector3 startPos, Vector3 endPos)
    {
        this.shooter = shooter;
        this.data = data;
        this.endPos = endPos;
        transform.position = startPos;
    }

    private void Update()
    {
        Vector3 to = endPos - transform.position;
        float step = Mathf.Min(data.Speed * Time.deltaTime, to.magnitude);
        RaycastHit hit;
        if (shooter && Physics.Raycast(new Ray(transform.position, to), out hit, step, 1 << LayerMask.NameToLayer(ZombieLayerName.ZombieEnemy)))
        {
            hit.collider.GetComponent<ZombieEnemy>().BeHit(data.Damage, shooter);
            NetworkServer.Destroy(gameObject);
        }
        else if (!shooter || step >= to.magnitude)
        {
            NetworkServer.Destroy(gameObject);
        }
        else
        {
            transform.position += to.normalized * step;
        }
    }
}
