using Assets.Scripts.Const;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A zombie that ZombieEnemySpawn puts on the field with its ZombieMonsterTable row. On the server it
/// walks at Speed towards the nearest living player and, once within AtkDistance, strikes every
/// AtkGap seconds, hitting for Atk with the chance AtkRate. Bullets take its Hp down; at 0 it dies,
/// its killer gets the kill and its Score, and it is gone once its Die clip has played.
/// </summary>
public class ZombieEnemy : NetworkBehaviour
{
    private ZombieMonsterData data;
    private Animation anim;
    private int hp;
    private float atkTime = float.MinValue;

    public void Init(ZombieMonsterData data)
    {
        this.data = data;
        hp = data.Hp;
        anim = GetComponent<Animation>();
        anim.Play(AnimationName.Move);
    }

    private void Update()
    {
        if (!isServer || hp <= 0)
        {
            return;
        }
        ZombiePlayerController target = null;
        Vector3 to = Vector3.zero;
        foreach (ZombiePlayerController player in (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).PlayerRoot.GetComponentsInChildren<ZombiePlayerController>())
        {
            Vector3 toPlayer = player.transform.position - transform.position;
            toPlayer.y = 0;
            if (!player.GetComponent<ZombieHealth>().IsDie && (target == null || toPlayer.magnitude < to.magnitude))
            {
                target = player;
                to = toPlayer;
            }
        }
        if (target == null)
        {
            return;
        }
        transform.rotation = Quaternion.LookRotation(to);
        if (to.magnitude > data.AtkDistance)
        {
            transform.position += to.normalized * Mathf.Min(data.Speed * Time.deltaTime, to.magnitude - data.AtkDistance);
            anim.Play(AnimationName.Move);
        }
        else if (Time.time - atkTime >= data.AtkGap)
        {
            atkTime = Time.time;
            anim.Play(AnimationName.Attack);
            if (Random.value < data.AtkRate)
            {
                target.BeHit(data.Atk);
            }
        }
    }

    /// <summary>
    /// Server: a bullet of shooter hits for damage.
    /// </summary>
    public void BeHit(int damage, ZombiePlayerController shooter)
    {
        if (hp <= 0)
        {
            return;
        }
        hp -= damage;
        shooter.OnHit();
        if (hp <= 0)
        {
            GetComponent<Collider>().enabled = false;
            anim.Play(AnimationName.Die);
            shooter.OnKill(data.Score);
            Invoke("Remove", anim.GetClip(AnimationName.Die).length);
        }
    }

    private void Remove()
    {
        NetworkServer.Destroy(gameObject);
    }
}
