using System;
using UnityEngine;

/// <summary>
/// The NGUI views' toast: shows a message in its UILabel for a while, then removes itself.
/// </summary>
public class PopupViewBehaviour : MonoBehaviour
{
    public Action OnDestory;

    private string m_Msg;
    private float m_TimeLeft;
    private bool m_ShowTime;

    /// <summary>
    /// Shows text for duration seconds, followed by the seconds left when showTime is set.
    /// </summary>
    public void SetMsg(string text, float duration, bool showTime)
    {
        m_Msg = text;
        m_TimeLeft = duration;
        m_ShowTime = showTime;
        ShowMsg();
    }

    void Update()
    {
        m_TimeLeft -= Time.unscaledDeltaTime;
        if (m_TimeLeft <= 0)
        {
            Destroy(gameObject);
        }
        else if (m_ShowTime)
        {
            ShowMsg();
        }
    }

    private void ShowMsg()
    {
        GetComponentInChildren<UILabel>().text = m_ShowTime ? m_Msg + " " + Mathf.CeilToInt(m_TimeLeft) : m_Msg;
    }

    void OnDestroy()
    {
        if (OnDestory != null)
        {
            OnDestory();
        }
    }
}
