using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Turns the training-server messages into XML text and back with XmlSerializer. Reading text that
/// does not hold the expected message throws InvalidOperationException.
/// </summary>
public static class XMLUtils
{
    public static string ConvertToString(object message)
    {
        return ConvertToString(message, new Type[0]);
    }

    /// <summary>
    /// extraTypes names the derived types that members declared as a base type may hold.
    /// </summary>
    public static string ConvertToString(object message, Type[] extraTypes)
    {
        XmlSerializer serializer = new XmlSerializer(message.GetType(), extraTypes);
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, message);
            return writer.ToString();
        }
    }

    public static T ParseMessage<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    public static T ParseMessageFromFile<T>(string path)
    {
        return ParseMessage<T>(File.ReadAllText(path));
    }
}
