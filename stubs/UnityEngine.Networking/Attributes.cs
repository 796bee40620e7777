// Stand-in for UNet's attributes on NetworkBehaviour methods. They mark the hand-woven remote calls and
// do nothing by themselves: the calls go through NetworkBehaviour.SendCommandInternal / SendRPCInternal.
using System;

namespace UnityEngine.Networking
{
    /// <summary>A method a client asks the server to run on its copy of the object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = 0;
    }

    /// <summary>A method the server asks every ready client to run on its copy of the object.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = 0;
    }
}
