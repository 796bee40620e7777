// Stand-in for UNet's UnityEngine.Networking.NetworkCRC: the table of network behaviours and their
// channel counts that hand-woven code registers (kept; nothing is checked against it).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> s_Scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            lock (s_Scripts) s_Scripts[name] = channel;
        }
    }
}
