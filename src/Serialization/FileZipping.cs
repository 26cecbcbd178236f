/*
 * Converts text to and from GZip-compressed bytes in memory: Zip encodes the string as UTF-8 and
 * compresses it, and Unzip decompresses and decodes it, so Unzip(Zip(s)) returns s.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Jalmenex.Common.Tools.Serialization
{
    public static class FileZipping
    {
        /// <summary>
        /// Unzip bytes to string using GZipStream
        /// </summary>
        /// <param name="bytes">Zipped bytes</param>
        /// <returns>Unzipped file</returns>
        public static string Unzip(byte[] bytes)
        {
            Stopwatch s = new Stopwatch();
            s.Start();

            try
            {
                using (var msi = new MemoryStream(bytes))
                using (var mso = new MemoryStream())
                {
                    using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                    {
                        gs.CopyTo(mso);
                        // The decompressed payload is buffered in mso, so it must be rewound, or
                        // the reader would start at the end and return an empty string.
                        mso.Position = 0;
                        // StreamReader decodes as UTF-8 unless a byte order mark says otherwise,
                        // which matches what Zip writes.
                        return new StreamReader(mso).ReadToEnd();
                    }
                }
            }
            finally
            {
                s.Stop();
            }
        }

        /// <summary>
        /// Zip string to bytes using GZipStream
        /// </summary>
        /// <param name="str">File to zip</param>
        /// <returns>Zipped bytes</returns>
        public static byte[] Zip(string str)
        {
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    // The GZip stream must be disposed before ToArray so that its final block and
                    // footer reach mso; disposing it also closes mso, but ToArray still works on a
                    // closed MemoryStream.
                    msi.CopyTo(gs);
                }
                return mso.ToArray();
            }
        }
    }
}
