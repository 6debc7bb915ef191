// Stand-in for iTween (tweening plugin): MoveTo moves an object to a position over "time" seconds
// of game time ("islocal" for the local position) with iTween's default ease (ease-out expo), as a
// component on the object that removes itself at the end; Stop ends the object's tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private bool m_Local;
    private Vector3 m_From;
    private Vector3 m_To;
    private float m_Duration;
    private float m_Elapsed;

    /// <summary>A table of the name/value pairs given.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash needs name/value pairs");
        }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves the object to "position"; an earlier tween of the object stops.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.m_Local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.m_To = (Vector3)args["position"];
        tween.m_Duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_From = tween.m_Local ? target.transform.localPosition : target.transform.position;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    private void Update()
    {
        m_Elapsed += Time.deltaTime;
        float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
        float eased = t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        Vector3 position = Vector3.Lerp(m_From, m_To, eased);
        if (m_Local)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
        if (t >= 1f)
        {
            enabled = false;
            Destroy(this);
        }
    }
}
