/*
 * Sets this object's local scale to 0.1 on wake unless its parent is named gunpoint in any letter
 * case.
 */
using UnityEngine;

public class ZombieGatlingGunHuohua : MonoBehaviour
{
    void Awake()
    {
        if (transform.parent == null || transform.parent.name.ToLower() != "gunpoint")
        {
            transform.localScale = Vector3.one * 0.1f;
        }
    }

    void Update()
    {
        
    }
}
