/*
 * Builds, sends and parses XML messages for an advertising service. SendMessage hands a request
 * string to a Dynadvert object. The two readers scan the response as a stream, remember the last
 * element name and act on the text that follows it. ReadGetAdvertisersResponse also stores the
 * session ID and the list of ad space IDs in static fields that later calls share. Both readers
 * clear the shared return message on AuthenticationWebServices and return the parsed RETURN_CODE,
 * which isOK then checks against the success codes.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using DynadvertDLL;

public class DynAdvert
{
    /// <summary>
    /// Return codes that isOK treats as success; only 0 at present.
    /// </summary>
    private static readonly int[] okErrorCodes = new int[]
    {
    0
    };

    /// <summary>
    /// Overwritten by each SESSION_ID text that ReadGetAdvertisersResponse finds; stays empty until
    /// one arrives.
    /// </summary>
    private static string sessionID = String.Empty;

    /// <summary>
    /// Replaced with a new list at the start of every ReadGetAdvertisersResponse call, so it holds
    /// only the IDs from the latest response; null before the first call.
    /// </summary>
    private static List<int> adSpaces;

    public static string WriteGetAdvertisersRequest()
    {
        StringBuilder returnData = new StringBuilder();


        return returnData.ToString();
    }

    public static string WriteNotifyViewingsRequest()
    {
        StringBuilder returnData = new StringBuilder();


        return returnData.ToString();
    }

    public static string SendMessage(string request)
    {
        // A new Dynadvert instance is made for every call, so nothing is kept between messages.
        Dynadvert dynadvert = new Dynadvert();

        return dynadvert.sendSoapMessage(request);
    }

    public static int ReadGetAdvertisersResponse(string response)
    {
        // Stays at the internal error code when the response has no RETURN_CODE text, so isOK
        // reports that case as an error.
        int errorCode = AuthenticationWebServices.internalErrorCode;
        string lastNodeName = string.Empty;

        int lastAdvertiserId = 0;
        int lastAdSpaceId = 0;
        adSpaces = new List<int>();

        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    // Remember the element so that the text node after it can be routed by name.
                    lastNodeName = reader.Name;
                    break;
                case XmlNodeType.EndElement: // The node is an end element
                    // Closing an AD_SPACE_CONFIGURATION block commits the last AD_SPACE_ID seen; a
                    // block without one adds 0.
                    if (reader.Name == "AD_SPACE_CONFIGURATION")
                    {
                        adSpaces.Add(lastAdSpaceId);
                        lastAdvertiserId = 0;
                        lastAdSpaceId = 0;
                    }
                    break;
                case XmlNodeType.Text: // The node is the text of an element.
                    switch (lastNodeName)
                    {
                        case "SESSION_ID":
                            sessionID = reader.Value;
                            break;
                        case "RETURN_CODE":
                            // Int32.Parse throws on non-numeric text, and nothing in this method
                            // catches it.
                            errorCode = System.Int32.Parse(reader.Value);
                            break;
                        case "ADVERTISER_ID":
                            lastAdvertiserId = System.Int32.Parse(reader.Value);
                            break;
                        case "AD_SPACE_ID":
                            lastAdSpaceId = Int32.Parse(reader.Value);
                            break;
                        default:
                            break;
                    }
                    // Clearing the name means only text that directly follows a start tag is
                    // matched; text that comes after a nested element's end tag is ignored.
                    lastNodeName = string.Empty;
                    break;
            }
        }

        // The shared message is blanked, so a caller that reads GetReturnMessage right after this
        // gets an empty string.
        AuthenticationWebServices.SetReturnMessage(string.Empty);

        reader.Close();

        return errorCode;
    }

    public static int ReadNotifyViewingsResponse(string response)
    {
        int errorCode = AuthenticationWebServices.internalErrorCode;
        string lastNodeName = string.Empty;

        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    lastNodeName = reader.Name;
                    break;
                case XmlNodeType.Text: // The node is the text of an element.
                    switch (lastNodeName)
                    {
                        case "RETURN_CODE":
                            errorCode = Int32.Parse(reader.Value);
                            break;
                        default:
                            break;
                    }
                    lastNodeName = string.Empty;
                    break;
            }
        }

        AuthenticationWebServices.SetReturnMessage(string.Empty);

        reader.Close();

        return errorCode;
    }

    public static bool isOK(int errorCode)
    {
        // Linear scan of okErrorCodes: 0 returns true, while the internal error code returns
        // false.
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
