/*
 * Converts a string to base64 text that holds gzip data prefixed by the uncompressed length, and
 * converts it back; Decompress expects exactly the layout that Compress produces.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ScanEngine.Utils
{
    public class cStringCompression
    {
        /// <summary>
        /// Before base64 encoding, the layout is 4 bytes holding the UTF-8 byte count
        /// (BitConverter, machine byte order) followed by the gzip stream; for example, "héllo" is
        /// 6 bytes, giving the prefix 06 00 00 00 on a little-endian machine.
        /// </summary>
        public static string Compress(string text)
        {
            var buffer = Encoding.UTF8.GetBytes(text);
            var ms = new MemoryStream();
            // leaveOpen keeps ms usable after zip is disposed; disposing zip writes the gzip
            // trailer, so ms is read only after this block ends.
            using (var zip = new GZipStream(ms, CompressionMode.Compress, leaveOpen: true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;

            var compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            var gzBuffer = new byte[compressed.Length + 4];
            Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }

        public static string Decompress(string compressedText)
        {
            var gzBuffer = Convert.FromBase64String(compressedText);
            using (var ms = new MemoryStream())
            {
                // The prefix sizes the output buffer, and the loop repeats because Read may return
                // fewer bytes than requested. If the prefix exceeds the real data, the remaining
                // bytes stay zero and decode as NUL characters.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                var buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
