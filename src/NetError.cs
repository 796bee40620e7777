/*
 * Network error categories stored as short values, with zero as unknown.
 */
using UnityEngine.Networking;

public enum NetError : short
{
    UNKNONW = 0,
    BREAKDOWN = 1,
    TRAFFIC = 2,
    ENVIRONMENT = 3,
    SPAWN = 4,
    NETPHYSICS = 5
}
