/*
 * Reads and writes binary files one value at a time through a single static reader and a single
 * static writer, so each side can have only one open file. Writers call CreateFile, a sequence of
 * Write calls and then CloseFile. Readers call OpenFile, the matching Read calls in the same order
 * and then CloseFile. Paths come from FileUtils.Path, which puts files in the parent of the
 * application's data folder. Vector3, Rect and Color are stored as plain float sequences, so the
 * field order on both sides must match.
 */
using UnityEngine;
using System;
using System.IO;

namespace FENVENIA.FileManager
{
    public class FileReaderUtils
    {
        /// <summary>
        /// Shared by every caller, so opening a second file closes the first one.
        /// </summary>
        static BinaryReader reader;

        /// <summary>
        /// Takes a full path. Any exception from File.Open, such as a missing file, leaves the
        /// reader null and returns false.
        /// </summary>
        public static bool OpenFile(string fullPath)
        {
            if (IsOpen())
            {
                CloseFile();
            }

            try
            {
                reader = new BinaryReader(File.Open(fullPath, FileMode.Open));
            }
            catch (Exception)
            {
                reader = null;
                return false;
            }

            return IsOpen();
        }

        /// <summary>
        /// Same as the full-path overload, but the path is resolved by FileUtils.Path from a bare
        /// name and extension.
        /// </summary>
        public static bool OpenFile(string fileName, string extension)
        {
            if (IsOpen())
            {
                CloseFile();
            }

            try
            {
                reader = new BinaryReader(File.Open(FileUtils.Path(fileName, extension), FileMode.Open));
            }
            catch (Exception)
            {
                reader = null;
                return false;
            }

            return IsOpen();
        }

        public static bool IsOpen()
        {
            return (reader == null) ? false : true;
        }

        /// <summary>
        /// True once the position reaches the length, so callers can loop over records until the
        /// stream is used up.
        /// </summary>
        public static bool EndOfFile()
        {
            return (reader.BaseStream.Position == reader.BaseStream.Length) ? true : false;
        }

        public static string ReadString()
        {
            return reader.ReadString();
        }

        public static bool ReadBool()
        {
            return reader.ReadBoolean();
        }

        public static float ReadFloat()
        {
            return reader.ReadSingle();
        }

        public static int ReadInt()
        {
            return reader.ReadInt32();
        }

        public static Vector3 ReadVector3()
        {
            // Arguments are evaluated left to right, so x, y and z are read in the order
            // Write(Vector3) stores them.
            return new Vector3(ReadFloat(), ReadFloat(), ReadFloat());
        }

        public static Rect ReadRect()
        {
            return new Rect(ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat());
        }

        public static Color ReadColor()
        {
            return new Color(ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat());
        }

        /// <summary>
        /// Setting the reader to null makes IsOpen report false, so the next OpenFile does not
        /// close it again.
        /// </summary>
        public static void CloseFile()
        {
            reader.Close();
            reader = null;
        }
    }

    public static class FileUtils
    {
        public static string Path(string fileName, string extension)
        {
            // For example, ("PQPerformanceLayout", "pdlt") gives
            // "<dataPath>/../PQPerformanceLayout.pdlt".
            return string.Format("{0}/../{1}.{2}", Application.dataPath, fileName, extension);
        }

        public static string Path(string path, string fileName, string extension)
        {
            return string.Format("{0}/../{1}.{2}", path, fileName, extension);
        }

        /// <summary>
        /// The comparison ignores case, so "Scene.PDLG".HasExtension("pdlg") is true.
        /// </summary>
        public static bool HasExtension(this string value, string extension)
        {
            return value.ToLowerInvariant().EndsWith('.' + extension.ToLowerInvariant());
        }
    }

    public class FileWriterUtils
    {
        static BinaryWriter writer;

        /// <summary>
        /// FileMode.Create overwrites an existing file. Exceptions from File.Open are not caught
        /// here.
        /// </summary>
        public static void CreateFile(string fileName, string extension)
        {
            if (IsOpen())
            {
                CloseFile();
            }

            writer = new BinaryWriter(File.Open(FileUtils.Path(fileName, extension), FileMode.Create));
        }

        public static bool IsOpen()
        {
            return (writer == null) ? false : true;
        }

        /// <summary>
        /// BinaryWriter length-prefixes strings, which is the format BinaryReader.ReadString
        /// expects.
        /// </summary>
        public static void Write(string info)
        {
            writer.Write(info);
        }

        public static void Write(bool info)
        {
            writer.Write(info);
        }

        public static void Write(float info)
        {
            writer.Write(info);
        }

        public static void Write(int info)
        {
            writer.Write(info);
        }

        public static void Write(Vector3 info)
        {
            writer.Write(info.x);
            writer.Write(info.y);
            writer.Write(info.z);
        }

        /// <summary>
        /// Stored as x, y, width, height, the same order that ReadRect passes to the Rect
        /// constructor.
        /// </summary>
        public static void Write(Rect info)
        {
            Write(info.x);
            Write(info.y);
            Write(info.width);
            Write(info.height);
        }

        public static void Write(Color info)
        {
            Write(info.r);
            Write(info.g);
            Write(info.b);
            Write(info.a);
        }

        public static void CloseFile()
        {
            // Flush pushes buffered bytes to the file before the stream closes.
            writer.Flush();
            writer.Close();
            writer = null;
        }
    }
}
