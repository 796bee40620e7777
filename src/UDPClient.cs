/*
 * Wraps a UdpClient that listens on one port and raises OnMessageReceived with each datagram's
 * ASCII text and sender address, and it also sends one-off ASCII datagrams. StartListener creates
 * the socket and must run before Close; each completed receive starts the next one, so listening
 * continues until the socket is closed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Net.Sockets;
using System;
using System.Net;
using System.Text;

public class UDPClient
{
    private UdpClient client;
    private int listenerPort;

    public event Action<string, string> OnMessageReceived;
    
    public UDPClient()
    {
    }

    public void StartListener(int port)
    {
        listenerPort = port;
        client = new UdpClient(port);
        client.BeginReceive(Receive, null);
	}

    public void Close()
    {
        client.Close();
    }

    void Receive(IAsyncResult ar)
    {
        // The endpoint is only a starting value; EndReceive overwrites it with the sender's
        // address and port.
        IPEndPoint ip = new IPEndPoint(IPAddress.Any, listenerPort);
        byte[] bytes;
        try
        {
            bytes = client.EndReceive(ar, ref ip);
        }
        catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
        {
            // Closed: the pending receive ends here (cancelled or disposed).
            return;
        }
        // ASCII decoding turns any byte above 127 into '?'.
        string message = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
        // The handler runs on the thread that completed the asynchronous receive, which need not
        // be Unity's main thread.
        if (OnMessageReceived != null)
            OnMessageReceived(message, ip.Address.ToString());
        client.BeginReceive(Receive, null);
    }

    public void SendMessage(string message, string ip, int port)
    {
        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        byte[] data = Encoding.ASCII.GetBytes(message);

        IPEndPoint ep = new IPEndPoint(IPAddress.Parse(ip), port);

        sock.SendTo(data, ep);
    }
}
