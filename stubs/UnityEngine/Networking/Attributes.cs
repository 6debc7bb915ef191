// Stand-in for the UNet attributes of UnityEngine.Networking (Unity UNet). Unity's weaver rewrites
// the code they mark; here they are markers only: the project's classes hold the weaver's callers
// (CallCmdX, CallRpcX, NetworkX) themselves, as run on a host.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }
}
