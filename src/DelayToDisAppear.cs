/*
 * Hides the object once it has been active longer than DelayTime. Setting Again restarts the
 * count, and the timer clears after each hide so the next activation starts fresh.
 */
using UnityEngine;

public class DelayToDisAppear : MonoBehaviour
{
    public float DelayTime;
    public bool Again;
    private float CountTime;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if (!gameObject.activeSelf)
            return;

        if (Again)
        {
            Again = false;
            CountTime = 0;
        }
        CountTime += Time.deltaTime;
        if (CountTime > DelayTime)
        {
            gameObject.SetActive(false);
            CountTime = 0f;
        }
    }
}
