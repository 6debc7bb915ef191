// Stand-in for UnityEngine.Networking.NetworkBehaviour (Unity UNet): a script of a networked
// object; its roles and netId come from the object's NetworkIdentity.
namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkIdentity m_Identity;

        private NetworkIdentity identity
        {
            get
            {
                if (m_Identity == null)
                {
                    m_Identity = GetComponent<NetworkIdentity>();
                }
                return m_Identity;
            }
        }

        public bool isServer
        {
            get { return identity != null && identity.isServer; }
        }

        public bool isClient
        {
            get { return identity != null && identity.isClient; }
        }

        public bool isLocalPlayer
        {
            get { return identity != null && identity.isLocalPlayer; }
        }

        public NetworkInstanceId netId
        {
            get { return identity != null ? identity.netId : new NetworkInstanceId(0); }
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            // Writes nothing here; UNet's base writes a packed zero dirty mask when initialState
            // is false, and its OnDeserialize reads it back.
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
