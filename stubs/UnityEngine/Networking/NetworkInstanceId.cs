// Stand-in for UnityEngine.Networking.NetworkInstanceId (Unity UNet): the id NetworkServer.Spawn
// gives an object (1, 2, 3... in spawn order; 0 = not spawned).
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unity's version also offers IsEmpty and a static Invalid id, which this stub does not
    /// define.
    /// </summary>
    [Serializable]
    public struct NetworkInstanceId
    {
        [SerializeField]
        private uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value
        {
            get { return m_Value; }
        }

        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value == c2.m_Value;
        }

        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2)
        {
            return c1.m_Value != c2.m_Value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId other && other.m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            return (int)m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
