// Stand-in for the lzip native zip/zlib plug-in: zlib-stream inflate and folder zipping over System.IO.Compression.
using System.IO;
using System.IO.Compression;

/// <summary>The two lzip calls the game makes, done with the managed zlib and zip classes.</summary>
public static class lzip
{
    /// <summary>
    /// Inflates a zlib stream (2-byte header, deflate data, Adler-32 trailer), as the server sends
    /// compressed events. Throws InvalidDataException when the bytes are not a zlib stream.
    /// </summary>
    public static byte[] decompressBuffer(byte[] source)
    {
        using (MemoryStream input = new MemoryStream(source))
        using (ZLibStream inflater = new ZLibStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            inflater.CopyTo(output);
            return output.ToArray();
        }
    }

    /// <summary>
    /// Zips every file under sourceDir (sub-folders kept) into zipArchive, replacing an existing
    /// archive. levelOfCompression runs 0 (store) to 9 (smallest); includeRoot puts the folder's own
    /// name at the top of the entry paths. Returns 1 when the archive was written.
    /// </summary>
    public static int compressDir(string sourceDir, int levelOfCompression, string zipArchive, bool includeRoot)
    {
        if (File.Exists(zipArchive))
        {
            File.Delete(zipArchive);
        }
        ZipFile.CreateFromDirectory(sourceDir, zipArchive, ToLevel(levelOfCompression), includeRoot);
        return 1;
    }

    private static CompressionLevel ToLevel(int level)
    {
        if (level <= 0)
        {
            return CompressionLevel.NoCompression;
        }
        if (level <= 3)
        {
            return CompressionLevel.Fastest;
        }
        if (level >= 9)
        {
            return CompressionLevel.SmallestSize;
        }
        return CompressionLevel.Optimal;
    }
}
