/*
 * Holds the caster, the monster bullet and the target it hit. DestroySilk destroys the bullet and
 * the target objects, skipping any that are unset or already destroyed.
 */
using UnityEngine;

public class MonsterBulletHitTargetMsg
{
    public MonoBehaviour CaseterBehaviour;

    public Transform HitTarget;

    public Transform MonsterBullet;

    internal void DestroySilk()
    {
        if (MonsterBullet)
        {
            GameObject.Destroy(MonsterBullet.gameObject);
        }
        if (HitTarget)
        {
            GameObject.Destroy(HitTarget.gameObject);
        }
    }

}
