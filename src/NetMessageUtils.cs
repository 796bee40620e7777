/*
 * Extension methods that write and read bool and string arrays in UNET network messages. Each
 * array is sent as its length, written as a decimal string, followed by its elements. Readers
 * parse that length, check it against the bytes left in the message, and then rebuild the array. A
 * length of zero or less reads back as null, so a null string array (written as "0") and an empty
 * array both arrive as null.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Policy;

public static class NetMessageUtils 
{
    private static int ReadArrayLength(NetworkReader reader)
    {
        // int.Parse throws a FormatException if the length string is not a number.
        var length = int.Parse(reader.ReadString());
        // Every element takes at least one byte of the message.
        if (length > (long)reader.Length - reader.Position)
        { throw new System.IndexOutOfRangeException("NetworkReader: array length out of range: " + length); }

        return length;
    }

    public static void ReadArray(this NetworkReader reader, out bool[] array)
    {
        array = null;

        var boolArrayLength = ReadArrayLength(reader);
        if (boolArrayLength > 0)
        {
            array = new bool[boolArrayLength];
            for (var i = 0; i < boolArrayLength; i++)
            { array[i] = reader.ReadBoolean(); }
        }
    }

    public static void WriteArray(this NetworkWriter writer, bool[] array)
    {
        // The length is written as text to match ReadArrayLength, which parses a string.
        writer.Write(array.Length.ToString());

        for (var i = 0; i < array.Length; i++)
        { writer.Write(array[i]); }
    }

    public static void ReadArray(this NetworkReader reader, out string[] array)
    {
        array = null;

        var stringArrayLength = ReadArrayLength(reader);
        if (stringArrayLength > 0)
        {
            array = new string[stringArrayLength];
            for (var i = 0; i < stringArrayLength; i++)
            { array[i] = reader.ReadString(); }
        }
    }

    public static void WriteArray(this NetworkWriter writer, string[] array)
    {
        if (array == null)
        {
            // Writes the same zero length as an empty array, so a reader cannot tell null from
            // empty.
            writer.Write("0");
        }
        else
        {
            writer.Write(array.Length.ToString());

            for (var i = 0; i < array.Length; i++)
            { writer.Write(array[i]); }
        }
    }
}
