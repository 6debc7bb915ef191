// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): what is attached to a
// GameObject, with the lookups it forwards to its object; a Behaviour can be enabled and disabled.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.m_transform;

        public override string name
        {
            get => m_gameObject != null ? m_gameObject.name : base.name;
            set => m_gameObject.name = value;
        }

        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        // Destroy(component) on its own: the component leaves its object.
        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            Release(!m_gameObject.isAsset && m_gameObject.activeInHierarchy);
            m_gameObject.m_components.Remove(this);
        }

        /// <summary>Ends this component: OnDisable if it was enabled on an active object, OnDestroy if it woke.</summary>
        internal virtual void Release(bool wasActive)
        {
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    (this as MonoBehaviour)?.EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }
}
