/*
 * Imports checkParameters from a native diagnostic library and parses the XML response of a
 * parameter check. The reader keeps the last NAME and STATE it saw and, at each closing PARAMETER
 * tag, hands them to SetParameter. For the CONNECTION parameter, SetParameter updates the internet
 * flag on DiagnosticParameters, and it ignores other names. RETURN_CODE becomes the result, or the
 * internal error code when it is absent.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

public static class JALTALORDiagnosticTool
{
    //DLL Commands
    [DllImport("WebServices/JALTALOR_Diagnostic_Tool", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr checkParameters();

    private static readonly int[] okErrorCodes = new int[]
    {
      0
    };

    public static int ReadCheckParametersResponse(string response)
    {
        int errorCode = AuthenticationWebServices.internalErrorCode;
        string lastNodeName = string.Empty;
        // These are not reset between PARAMETER blocks, so a block without NAME or STATE reuses
        // the values from the block before it.
        string lastParameterName = string.Empty;
        int lastParameterState = 0;

        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    lastNodeName = reader.Name;
                    break;
                case XmlNodeType.EndElement: // The node is an end element
                    switch (reader.Name)
                    {
                        case "PARAMETER":
                            // Commits the current NAME and STATE pair when its PARAMETER element
                            // closes.
                            SetParameter(lastParameterName, lastParameterState);
                            break;
                        default:
                            break;
                    }
                    break;
                case XmlNodeType.Text: // The node is the text of an element.
                    switch (lastNodeName)
                    {
                        case "RETURN_CODE":
                            errorCode = Int32.Parse(reader.Value);
                            break;
                        case "NAME":
                            lastParameterName = reader.Value;
                            break;
                        case "STATE":
                            lastParameterState = Int32.Parse(reader.Value);
                            break;
                        // Description text is matched but not stored.
                        case "DESCRIPTION":
                            break;
                        default:
                            break;
                    }
                    // Only text that directly follows a start tag is matched.
                    lastNodeName = string.Empty;
                    break;
            }
        }

        AuthenticationWebServices.SetReturnMessage(string.Empty);

        reader.Close();

        return errorCode;
    }

    private static void SetParameter(string name, int state)
    {
        switch (name)
        {
            case "CONNECTION":
                switch (state)
                {
                    case 0: DiagnosticParameters.SetIsInternetOK(false); break;
                    case 1: DiagnosticParameters.SetIsInternetOK(true); break;
                    // A CONNECTION state other than 0 or 1 throws, and the exception leaves
                    // ReadCheckParametersResponse.
                    default: throw new Exception("Invalid state " + state + " in parameter " + name);
                }
                break;
            // Unknown parameter names are ignored.
            default: break;
        }
    }

    public static bool isOK(int errorCode)
    {
        // A linear scan: 0 is success, and every other code is not.
        for (int i = 0; i < okErrorCodes.Length; i++)
        {
            if (okErrorCodes[i] == errorCode)
            {
                return true;
            }
        }
        return false;
    }
}
