using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UGUI views' toast: shows a message in its Text for a while, then removes itself.
/// </summary>
public class BlePopupViewBehaviour : MonoBehaviour
{
    public Action OnDestory;

    private float m_TimeLeft;

    public void SetMsg(string msg, float duration)
    {
        GetComponentInChildren<Text>().text = msg;
        m_TimeLeft = duration;
    }

    void Update()
    {
        m_TimeLeft -= Time.unscaledDeltaTime;
        if (m_TimeLeft <= 0)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (OnDestory != null)
        {
            OnDestory();
        }
    }
}
