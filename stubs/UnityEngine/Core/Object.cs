// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object, with Unity's null rule
// (a destroyed object == null and is false), Instantiate (deep copy, references remapped into the copy),
// Destroy at the end of the frame (optionally delayed), DestroyImmediate, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        static int s_buildingAssets;
        internal int m_id = NextId();
        string m_name = "";
        internal bool m_destroyed;

        /// <summary>
        /// The name stays readable after the object is destroyed, unlike Unity, where reading it
        /// from a destroyed object throws MissingReferenceException.
        /// </summary>
        public virtual string name { get => m_name; set => m_name = value; }

        internal static int NextId() => ++s_nextId;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        static bool IsNull(Object o) => o is null || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Objects made inside this scope (nestable) are assets: no messages, not found in the scene.</summary>
        internal static IDisposable BuildingAssets()
        {
            s_buildingAssets++;
            return new AssetScope();
        }
        internal static bool IsBuildingAssets => s_buildingAssets > 0;

        sealed class AssetScope : IDisposable
        {
            bool m_closed;
            public void Dispose()
            {
                if (!m_closed)
                {
                    m_closed = true;
                    s_buildingAssets--;
                }
            }
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        /// <summary>Destroys the object at the end of the frame, or at the first frame end t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj) && CanDestroy(obj, false))
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!IsNull(obj) && CanDestroy(obj, allowDestroyingAssets))
            {
                obj.DestroyNow();
            }
        }

        static bool CanDestroy(Object obj, bool allowAssets)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.isAsset && !allowAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return false;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return false;
            }
            return true;
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null)
            {
                return;
            }
            if (go.transform.m_parent is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        static Object FindObjectOfType(Type type)
        {
            foreach (var c in SceneComponents(type))
            {
                return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var c in SceneComponents(typeof(T)))
            {
                found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        // Components (or the GameObjects themselves) of the given type on active scene objects.
        static IEnumerable<Object> SceneComponents(Type type)
        {
            foreach (var go in GameObject.SceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (var c in go.m_components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
