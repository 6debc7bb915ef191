// Stand-in for vp_Timer (UFPS timer): In runs a callback after a delay of game time, from the
// Update of a timer object kept across scene loads; CancelAll drops every pending callback, a
// Handle given to In cancels only the callback it was given with.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    private static vp_Timer s_Host;
    private readonly List<KeyValuePair<float, Callback>> m_Pending = new List<KeyValuePair<float, Callback>>();

    public class Handle
    {
        internal Callback m_Callback;

        public void Cancel()
        {
            if (s_Host != null && m_Callback != null)
            {
                s_Host.m_Pending.RemoveAll(p => ReferenceEquals(p.Value, m_Callback));
            }
            m_Callback = null;
        }
    }

    public static void In(float delay, Callback callback, Handle timerHandle = null)
    {
        if (s_Host == null)
        {
            GameObject go = new GameObject("Timers");
            DontDestroyOnLoad(go);
            s_Host = go.AddComponent<vp_Timer>();
        }
        s_Host.m_Pending.Add(new KeyValuePair<float, Callback>(Time.time + delay, callback));
        if (timerHandle != null)
        {
            timerHandle.m_Callback = callback;
        }
    }

    public static void CancelAll()
    {
        if (s_Host != null)
        {
            s_Host.m_Pending.Clear();
        }
    }

    /// <summary>Runs the due callbacks, earliest first; a callback may add or cancel timers.</summary>
    private void Update()
    {
        while (true)
        {
            int due = -1;
            for (int i = 0; i < m_Pending.Count; i++)
            {
                if (m_Pending[i].Key <= Time.time && (due < 0 || m_Pending[i].Key < m_Pending[due].Key))
                {
                    due = i;
                }
            }
            if (due < 0)
            {
                return;
            }
            Callback callback = m_Pending[due].Value;
            m_Pending.RemoveAt(due);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
