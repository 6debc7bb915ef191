/*
 * Hides its object at Awake, then reactivates it after DelayTime seconds if positive.
 */
using UnityEngine;

public class DelayAppear : MonoBehaviour
{
    public float DelayTime;

    void Awake()
    {
        if(DelayTime > 0)
        {
            gameObject.SetActive(false);
            // Invoked by name, so renaming Show breaks the delayed reappearance.
            Invoke("Show", DelayTime);
        }
    }

    void Show()
    {
        gameObject.SetActive(true);
    }
}
