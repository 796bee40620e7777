/*
 * Returns the first IPv4 address in the DNS entry for this machine's host name, or "localhost" if
 * the entry lists none.
 */
using System.Net;
using System.Net.Sockets;

public static class NetUtils
{
    public static string GetLocalIPAddress()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            { return ip.ToString(); }
        }

        return "localhost";
    }
}
