using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Symmetric file cipher (AES-256, CBC, PKCS7 padding) for the data bases shipped encrypted;
    /// the editor reads and writes them plain, a built player through this class.
    /// </summary>
    public static class Encryption
    {
        private static readonly byte[] Key =
        {
            0xCC, 0x3B, 0x80, 0x39, 0x2B, 0x18, 0xC6, 0x6E, 0x46, 0xB5, 0x10, 0xEA, 0xC1, 0x09, 0x6C, 0xEE,
            0xAC, 0x59, 0xA9, 0x7A, 0x89, 0xFA, 0x6C, 0xA7, 0xBD, 0xBC, 0x58, 0x89, 0x15, 0xA5, 0x6E, 0x05
        };

        private static readonly byte[] IV =
        {
            0x88, 0x18, 0xD5, 0xC0, 0x13, 0x31, 0xEA, 0x65, 0x7B, 0x4D, 0x99, 0x33, 0x30, 0x50, 0xF2, 0xAE
        };

        /// <summary>
        /// Decrypts the file and returns its text (UTF-8, a leading byte order mark dropped).
        /// </summary>
        public static string ReadEncryptedFile_ToString(string path)
        {
            byte[] plain;
            using (Aes aes = CreateAes())
            {
                plain = aes.DecryptCbc(File.ReadAllBytes(path), IV);
            }
            using (var reader = new StreamReader(new MemoryStream(plain), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Encrypts the source file into the destination file. The source is read whole before the
        /// destination is written, so both may be the same path (encryption in place).
        /// </summary>
        public static void CreateEncryptedFile(string sourcePath, string destinationPath)
        {
            byte[] plain = File.ReadAllBytes(sourcePath);
            using (Aes aes = CreateAes())
            {
                File.WriteAllBytes(destinationPath, aes.EncryptCbc(plain, IV));
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = Key;
            return aes;
        }
    }
}
