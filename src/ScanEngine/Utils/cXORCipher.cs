using System;
using System.Text;

namespace ScanEngine.Utils
{
    /// <summary>
    /// The obfuscator's cipher for strings it hid in the code (cScanEngine.Constructor.cs). By the project's
    /// rule hidden strings are not decoded: DecryptString hands back its input unchanged as a
    /// placeholder.
    /// </summary>
    public static class cXORCipher
    {
        /// <summary>The key bytes of a password and salt.</summary>
        public static byte[] GenerateEncryptionKey(string sPassword, string sSalt)
        {
            return Encoding.Unicode.GetBytes(sPassword + sSalt);
        }

        /// <summary>Placeholder: returns the hidden text as given, decoding nothing.</summary>
        public static string DecryptString(string sHiddenText, byte[] bKey, Encoding oEncoding)
        {
            return sHiddenText;
        }
    }
}
