/// <summary>
/// Base of the plain one-per-game classes: Instance is made on first use, then Init runs on it.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new T();
                m_Instance.Init();
            }
            return m_Instance;
        }
    }

    protected virtual void Init()
    {
    }
}
