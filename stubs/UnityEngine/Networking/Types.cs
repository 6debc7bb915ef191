// Stand-in for UnityEngine.Networking.Types (Unity UNet match-making ids); the namespace is imported
// by the project, nothing in it is called.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
    }
}
