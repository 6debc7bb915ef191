using UnityEngine;

/// <summary>
/// Base of the one-per-game MonoBehaviours. Instance is the T found in the scene, or one added to a
/// new GameObject named after T; Init runs once on it before it is first used.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;
    private bool m_Inited;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            m_Instance.InitOnce();
            return m_Instance;
        }
    }

    // A subclass that declares its own Awake replaces this one, as Unity calls only the most
    // derived Awake; Instance then runs Init on first use.
    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = (T)this;
        }
        InitOnce();
        AwakeHandle();
    }

    private void InitOnce()
    {
        if (!m_Inited)
        {
            m_Inited = true;
            Init();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void AwakeHandle()
    {
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(m_Instance, this))
        {
            m_Instance = null;
        }
    }
}
