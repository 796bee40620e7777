/*
 * Delegate taking one UnityEngine.Networking NetworkConnection, used for connection callbacks.
 */
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public delegate void ConnectionAction(NetworkConnection conn);
}
