/*
 * Three centers of one shape, taking no argument, a struct argument or a class argument, each keep
 * one multicast delegate per NotifyType in a dictionary. Registering rebuilds the key's delegate,
 * unregistering drops the handler from it, and ExecuteRegisteredFunc invokes whatever delegate the
 * key holds at that moment. Each closed generic is its own Singleton, so sender and receiver meet
 * only when they use the same argument type.
 */
using System;
using System.Collections.Generic;

// The notification bus: observers keyed by NotifyType, one center per argument type. A handler
// registered twice is called once; handlers may register or unregister while a notification runs.

public class NotificationCenterNoArg : Singleton<NotificationCenterNoArg>
{
    private Dictionary<NotifyType, Action> m_Observers = new Dictionary<NotifyType, Action>();

    public void RegisterObserver(NotifyType type, Action handler)
    {
        Action observers;
        m_Observers.TryGetValue(type, out observers);
        // Removing before adding leaves one copy and moves the handler to the end: [A, B] with A
        // registered again becomes [B, A]. A missing key gives null, and null minus A plus A is
        // just A.
        m_Observers[type] = observers - handler + handler;
    }

    public void UnregisterObserver(NotifyType type, Action handler)
    {
        Action observers;
        if (m_Observers.TryGetValue(type, out observers))
        {
            // Removing the last handler stores null but keeps the key, which is why execution
            // checks for null as well.
            m_Observers[type] = observers - handler;
        }
    }

    public void ExecuteRegisteredFunc(NotifyType type)
    {
        Action observers;
        if (m_Observers.TryGetValue(type, out observers) && observers != null)
        {
            // A handler that throws stops the ones after it, and the exception reaches the sender.
            observers();
        }
    }
}

public class NotificationCenter_Val<T> : Singleton<NotificationCenter_Val<T>> where T : struct
{
    private Dictionary<NotifyType, NotifyDelegate_Val<T>> m_Observers = new Dictionary<NotifyType, NotifyDelegate_Val<T>>();

    public void RegisterObserver(NotifyType type, NotifyDelegate_Val<T> handler)
    {
        NotifyDelegate_Val<T> observers;
        m_Observers.TryGetValue(type, out observers);
        m_Observers[type] = observers - handler + handler;
    }

    public void UnregisterObserver(NotifyType type, NotifyDelegate_Val<T> handler)
    {
        NotifyDelegate_Val<T> observers;
        if (m_Observers.TryGetValue(type, out observers))
        {
            m_Observers[type] = observers - handler;
        }
    }

    public void ExecuteRegisteredFunc(NotifyType type, T argus)
    {
        NotifyDelegate_Val<T> observers;
        if (m_Observers.TryGetValue(type, out observers) && observers != null)
        {
            observers(argus);
        }
    }
}

public class NotificationCenter_Ref<T> : Singleton<NotificationCenter_Ref<T>> where T : class
{
    private Dictionary<NotifyType, NotifyDelegate_Ref<T>> m_Observers = new Dictionary<NotifyType, NotifyDelegate_Ref<T>>();

    public void RegisterObserver(NotifyType type, NotifyDelegate_Ref<T> handler)
    {
        NotifyDelegate_Ref<T> observers;
        m_Observers.TryGetValue(type, out observers);
        m_Observers[type] = observers - handler + handler;
    }

    public void UnregisterObserver(NotifyType type, NotifyDelegate_Ref<T> handler)
    {
        NotifyDelegate_Ref<T> observers;
        if (m_Observers.TryGetValue(type, out observers))
        {
            m_Observers[type] = observers - handler;
        }
    }

    public void ExecuteRegisteredFunc(NotifyType type, T argus)
    {
        NotifyDelegate_Ref<T> observers;
        if (m_Observers.TryGetValue(type, out observers) && observers != null)
        {
            // Every handler gets the same argus reference, so a change one handler makes is seen
            // by those after it.
            observers(argus);
        }
    }
}
