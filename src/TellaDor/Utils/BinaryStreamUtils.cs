using System.IO;
using UnityEngine;

namespace TellaDor.Utils
{
    /// <summary>
    /// Engine values in binary replay streams, written and read back in the same order.
    /// </summary>
    public static class BinaryStreamUtils
    {
        /// <summary>
        /// Four floats: r, g, b, a.
        /// </summary>
        public static void Write(BinaryWriter writer, Color color)
        {
            writer.Write(color.r);
            writer.Write(color.g);
            writer.Write(color.b);
            writer.Write(color.a);
        }

        public static Color ReadColor(BinaryReader reader)
        {
            float r = reader.ReadSingle();
            float g = reader.ReadSingle();
            float b = reader.ReadSingle();
            float a = reader.ReadSingle();
            return new Color(r, g, b, a);
        }
    }
}
