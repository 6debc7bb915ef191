// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of scripts. Messages (Awake, OnEnable,
// Start, Update...) are found by reflection on the concrete type; coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string, int, Type), MethodInfo> s_methods = new Dictionary<(Type, string, int, Type), MethodInfo>();

        internal bool m_awoken;
        internal bool m_onEnabled;
        internal bool m_started;

        // The object is active in the hierarchy: Awake once, then OnEnable if enabled.
        internal void Wake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                EngineLoop.s_behaviours.Add(this);
                Call("Awake");
            }
            if (m_enabled && !m_onEnabled && !m_destroyed && m_gameObject.activeInHierarchy)
            {
                m_onEnabled = true;
                Call("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (m_onEnabled)
            {
                m_onEnabled = false;
                Call("OnDisable");
            }
        }

        internal void EnabledChanged()
        {
            if (!m_awoken || m_destroyed || !m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (m_enabled)
            {
                Wake();
            }
            else
            {
                Sleep();
            }
        }

        internal override void Release(bool wasActive)
        {
            if (m_destroyed)
            {
                return;
            }
            Sleep();
            if (m_awoken)
            {
                Call("OnDestroy");
            }
            EngineLoop.Forget(this);
            m_destroyed = true;
        }

        /// <summary>Runs a message without argument if this script has it.</summary>
        internal void Call(string message)
        {
            var m = FindMethod(GetType(), message, 0, null);
            if (m != null)
            {
                Run(m, null);
            }
        }

        /// <summary>SendMessage: a method taking the value, or none; false if this script has no such method.</summary>
        internal bool Message(string methodName, object value)
        {
            var m = Resolve(methodName, value);
            if (m != null)
            {
                Run(m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return m != null;
        }

        MethodInfo Resolve(string methodName, object value)
        {
            var t = GetType();
            return (value != null ? FindMethod(t, methodName, 1, value.GetType()) : null)
                ?? FindMethod(t, methodName, 0, null)
                ?? (value == null ? FindMethod(t, methodName, 1, null) : null);
        }

        // Invokes a script method, logging what it throws as Unity does; a returned IEnumerator runs as a coroutine.
        internal object Run(MethodInfo m, object[] args, bool startCoroutine = true)
        {
            object result = null;
            try
            {
                result = m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            // Every message that returns an IEnumerator starts a coroutine here, Awake and Update
            // included; Unity runs Start this way but rejects Awake or Update declared as
            // coroutines with a script error.
            if (startCoroutine && result is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
            return result;
        }

        // A method of the script (below MonoBehaviour) by name with argc parameters; argType null = any reference.
        internal static MethodInfo FindMethod(Type type, string name, int argc, Type argType)
        {
            var key = (type, name, argc, argType);
            if (s_methods.TryGetValue(key, out var found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    var ps = m.GetParameters();
                    if (m.Name == name && ps.Length == argc && !m.IsGenericMethodDefinition
                        && (argc == 0 || (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))))
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Resolve(methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)Run(m, m.GetParameters().Length == 1 ? new[] { value } : null, false), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_destroyed || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            EngineLoop.s_coroutines.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>Stops the coroutines started by this name with StartCoroutine(string).</summary>
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.m_methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.m_root == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == (object)routine);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);
    }
}
