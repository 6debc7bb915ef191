/*
 * Destroys the object DelayTime seconds after Start; the default -1, or any value of zero or less,
 * does nothing.
 */
using UnityEngine;

public class DelayToDestroy : MonoBehaviour
{
    public float DelayTime = -1f;


    // Use this for initialization
    void Start()
    {
        if (DelayTime > 0f)
        {
            Destroy(gameObject, DelayTime);
        }
    }
}
