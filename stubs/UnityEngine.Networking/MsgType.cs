// Stand-in for UNet's UnityEngine.Networking.MsgType: the message ids the networking layer itself uses
// (user messages take ids above Highest). Connect and Disconnect are raised locally when a connection
// opens or closes; Command/Rpc carry behaviour calls; ObjectSpawn/ObjectDestroy replicate spawned objects.
namespace UnityEngine.Networking
{
    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Command = 5;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Ready = 35;
        public const short NotReady = 36;
        public const short Highest = 47;
    }
}
