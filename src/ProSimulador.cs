/*
 * Declares two cdecl entry points in the native ProSimuladorCOM library: one sends a SOAP request
 * and returns a native pointer, and the other sends a log entry.
 */
using System;
using System.Runtime.InteropServices;

public class ProSimulador
{
    //DLL Commands
    [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr sendSOAPMessage(string request);

    [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
    public static extern void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag);
}
