// Stand-in for Unity's Unity.IO.Compression port: GZipStream and CompressionMode over System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
    /// <summary>Whether a <see cref="GZipStream"/> writes compressed data or reads it back.</summary>
    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1
    }

    /// <summary>A gzip stream; the .NET one does the work.</summary>
    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream stream, CompressionMode mode)
            : base(stream, ToSystem(mode))
        {
        }

        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen)
            : base(stream, ToSystem(mode), leaveOpen)
        {
        }

        private static System.IO.Compression.CompressionMode ToSystem(CompressionMode mode)
        {
            return mode == CompressionMode.Compress
                ? System.IO.Compression.CompressionMode.Compress
                : System.IO.Compression.CompressionMode.Decompress;
        }
    }
}
