/*
 * Singleton helper that destroys a given object after a delay in seconds.
 */
using UnityEngine;

public class DestoryEffect : MonoSingleton<DestoryEffect>
{
    public void DealyDestory(GameObject gameObject, float dealytime)
    {
        GameObject.Destroy(gameObject, dealytime);
    }


}
