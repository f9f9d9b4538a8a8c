// Stand-in for UnityGameFramework's DefaultZipHelper (outside library, not served by NuGet): the members the game calls.
using System.IO;
using System.IO.Compression;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The zip helper the level editor sets before writing level binaries: gzip from
    /// System.IO.Compression, so its output reads back with the default helper too.
    /// </summary>
    public class DefaultZipHelper : GameFramework.Utility.Zip.IZipHelper
    {
        public byte[] Compress(byte[] bytes)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }

                return output.ToArray();
            }
        }

        public byte[] Decompress(byte[] bytes)
        {
            using (MemoryStream input = new MemoryStream(bytes))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
