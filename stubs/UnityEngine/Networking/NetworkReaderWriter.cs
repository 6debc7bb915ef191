// Stand-in for UnityEngine.Networking.NetworkReader / NetworkWriter (Unity UNet): the types of
// NetworkBehaviour.OnSerialize/OnDeserialize. Nothing crosses processes here, so no state is
// serialized and no member is read or written.
namespace UnityEngine.Networking
{
    public class NetworkReader
    {
    }

    public class NetworkWriter
    {
    }
}
