// Stand-in for GameFramework's Utility.Zip (outside library, not served by NuGet): the members the game calls.
using System;
using System.IO;
using System.IO.Compression;

namespace GameFramework
{
    public static partial class Utility
    {
        /// <summary>
        /// Compression through a replaceable helper. A gzip helper is set from the start, so
        /// Compress and Decompress work without SetZipHelper.
        /// </summary>
        public static class Zip
        {
            /// <summary>
            /// Does the actual compression for Utility.Zip.
            /// </summary>
            public interface IZipHelper
            {
                byte[] Compress(byte[] bytes);

                byte[] Decompress(byte[] bytes);
            }

            /// <summary>
            /// A gzip helper is in place here from the start, so Compress and Decompress work
            /// before any SetZipHelper call. In GameFramework this field starts as null, and both
            /// calls throw a GameFrameworkException until a helper is set.
            /// </summary>
            private static IZipHelper s_ZipHelper = new GZipHelper();

            /// <summary>
            /// Replaces the helper used by Compress and Decompress.
            /// </summary>
            public static void SetZipHelper(IZipHelper zipHelper)
            {
                s_ZipHelper = zipHelper;
            }

            public static byte[] Compress(byte[] bytes)
            {
                if (bytes == null)
                {
                    throw new GameFrameworkException("Bytes is invalid.");
                }

                IZipHelper zipHelper = GetZipHelper();
                try
                {
                    return zipHelper.Compress(bytes);
                }
                catch (Exception exception) when (!(exception is GameFrameworkException))
                {
                    throw new GameFrameworkException("Can not compress with exception '" + exception.Message + "'.", exception);
                }
            }

            public static byte[] Decompress(byte[] bytes)
            {
                if (bytes == null)
                {
                    throw new GameFrameworkException("Bytes is invalid.");
                }

                IZipHelper zipHelper = GetZipHelper();
                try
                {
                    return zipHelper.Decompress(bytes);
                }
                catch (Exception exception) when (!(exception is GameFrameworkException))
                {
                    throw new GameFrameworkException("Can not decompress with exception '" + exception.Message + "'.", exception);
                }
            }

            private static IZipHelper GetZipHelper()
            {
                IZipHelper zipHelper = s_ZipHelper;
                if (zipHelper == null)
                {
                    throw new GameFrameworkException("Zip helper is invalid.");
                }

                return zipHelper;
            }

            /// <summary>
            /// The helper in place until SetZipHelper is called: gzip from System.IO.Compression.
            /// </summary>
            private sealed class GZipHelper : IZipHelper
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
    }
}
