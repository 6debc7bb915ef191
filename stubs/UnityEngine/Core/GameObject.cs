// Stand-in for UnityEngine.GameObject (Unity engine): a named object holding components, with tag, layer,
// active state (Awake/OnEnable/OnDisable run as it changes), component lookup, SendMessage and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject, scene objects and assets, in creation order.</summary>
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_keepOnLoad;
        bool m_activeSelf = true;
        bool m_assetFlag;
        bool m_destroying;
        internal string m_tag = "Untagged";
        int m_layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_assetFlag = IsBuildingAssets;
            Attach(new Transform());
            s_all.Add(this);
        }

        /// <summary>True for prefabs and other loaded assets (the flag is read from the root).</summary>
        internal bool isAsset
        {
            get => m_transform.root.m_gameObject.m_assetFlag;
            set => m_assetFlag = value;
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.m_gameObject.activeInHierarchy);

        public string tag
        {
            get => m_tag;
            set
            {
                if (!TagManager.IsTag(value))
                {
                    throw new UnityException("Tag: " + value + " is not defined.");
                }
                m_tag = value;
            }
        }

        public int layer
        {
            get => m_layer;
            set
            {
                if (value < 0 || value > 31)
                {
                    throw new UnityException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                }
                m_layer = value;
            }
        }

        /// <summary>
        /// Any string is compared as given, so an undefined tag quietly gives false in this stub,
        /// unlike Unity, which also logs a "not defined" error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            HierarchyActiveChanged(was);
        }

        internal void SetActiveQuietly(bool value) => m_activeSelf = value;

        // Runs the activation or deactivation messages when activeInHierarchy changed from `was`.
        internal void HierarchyActiveChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (now == was || m_destroyed || isAsset)
            {
                return;
            }
            if (now)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        // This object just became active in the hierarchy: Awake (once) then OnEnable, parents first.
        internal void Activate()
        {
            foreach (var c in m_components.ToArray())
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    mb.Wake();
                }
            }
            foreach (var child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf && activeInHierarchy)
                {
                    child.m_gameObject.Activate();
                }
            }
        }

        // This object just became inactive in the hierarchy: OnDisable, and its coroutines stop.
        void Deactivate()
        {
            foreach (var c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    mb.Sleep();
                    EngineLoop.StopCoroutines(mb, null);
                }
            }
            foreach (var child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    child.m_gameObject.Deactivate();
                }
            }
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            if (c is Transform t)
            {
                m_transform = t;
                m_components.Insert(0, t);
            }
            else
            {
                m_components.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return m_transform as RectTransform ?? ReplaceTransform();
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_transform;
            }
            // Only RequireComponent is read here; a DisallowMultipleComponent attribute is not
            // checked, so a second copy of such a component is added in this stub, where Unity
            // refuses to add it.
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            // An abstract component type makes this line throw in this stub, unlike Unity, which
            // logs an error and returns null.
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !isAsset)
            {
                mb.Wake();
            }
            return c;
        }

        // Swaps the plain Transform for a RectTransform, keeping place, values and children.
        RectTransform ReplaceTransform()
        {
            var old = m_transform;
            var rt = new RectTransform();
            rt.CopyLocal(old);
            rt.m_parent = old.m_parent;
            if (old.m_parent is not null)
            {
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            }
            foreach (var child in old.m_children)
            {
                child.m_parent = rt;
                rt.m_children.Add(child);
            }
            old.m_children.Clear();
            old.m_destroyed = true;
            m_components.RemoveAt(0);
            Attach(rt);
            return rt;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => Collect<T>(false, false, true);
        public T GetComponentInChildren<T>(bool includeInactive = false) => First(Collect<T>(true, false, includeInactive));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, false, includeInactive);
        public T GetComponentInParent<T>() => First(Collect<T>(false, true, false));

        static T First<T>(T[] found) => found.Length > 0 ? found[0] : default;

        // Components of type T on this object and then its children (depth first) or its parents.
        T[] Collect<T>(bool children, bool parents, bool includeInactive)
        {
            var found = new List<T>();
            var pending = new List<GameObject> { this };
            for (int i = 0; i < pending.Count; i++)
            {
                var go = pending[i];
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (var c in go.m_components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
                if (children)
                {
                    int at = i + 1;
                    foreach (var child in go.m_transform.m_children)
                    {
                        pending.Insert(at++, child.m_gameObject);
                    }
                }
                else if (parents && go.m_transform.m_parent is not null)
                {
                    pending.Add(go.m_transform.m_parent.m_gameObject);
                }
            }
            return found.ToArray();
        }

        /// <summary>Calls the method on every MonoBehaviour of this active object (coroutine methods are started).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy && !m_destroyed)
            {
                foreach (var c in m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        received |= mb.Message(methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Without it, SendMessage(name, options) would bind the options as the value.
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>The active scene objects (not assets), in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in s_all.ToArray())
            {
                if (!go.m_destroyed && !go.isAsset && go.activeInHierarchy)
                {
                    yield return go;
                }
            }
        }

        /// <summary>Finds an active scene object by name, or by path "A/B" (a leading '/' means A is a root).</summary>
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in SceneObjects())
            {
                if (go.name != parts[0] || (rooted && go.m_transform.m_parent is not null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                var t = go.m_transform.Find(parts[1]);
                if (t != null && t.m_gameObject.activeInHierarchy)
                {
                    return t.m_gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            if (!TagManager.IsTag(tag))
            {
                throw new UnityException("Tag: " + tag + " is not defined.");
            }
            foreach (var go in SceneObjects())
            {
                if (go.m_tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        // Children first, then this object's components: OnDisable (if it was active) and OnDestroy.
        internal override void DestroyNow()
        {
            if (m_destroyed || m_destroying)
            {
                return;
            }
            m_destroying = true;
            bool active = activeInHierarchy && !isAsset;
            foreach (var child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.DestroyNow();
            }
            foreach (var c in m_components.ToArray())
            {
                c.Release(active);
            }
            m_transform.m_parent?.m_children.Remove(m_transform);
            s_all.Remove(this);
            m_destroyed = true;
        }

        /// <summary>Marks this object and its components destroyed without any message (engine reset).</summary>
        internal void Discard()
        {
            foreach (var c in m_components)
            {
                c.m_destroyed = true;
            }
            m_destroyed = true;
        }
    }
}
