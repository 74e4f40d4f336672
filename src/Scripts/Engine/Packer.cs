/*
 * Static gzip helpers. CompressFile reads the whole file into memory and writes it compressed to
 * path + ".gz". UncompressFile streams a gzip file in 4096-byte chunks into path + ".txt".
 * File.Create overwrites an existing output file.
 */
using UnityEngine;
using System.IO;
using Unity.IO.Compression;

namespace Assets.Scripts.Engine
{
public class Packer : MonoBehaviour {

	public static void CompressFile(string path)
	{
		FileStream sourceFile = File.OpenRead(path);
		FileStream destFile = File.Create(path + ".gz");
		byte[] buffer = new byte[sourceFile.Length];
		sourceFile.Read(buffer, 0, buffer.Length);
		using(GZipStream output = new GZipStream(destFile, CompressionMode.Compress))
		{
			output.Write(buffer, 0, buffer.Length);
		}
		sourceFile.Close ();
		destFile.Close ();
	}

	public static void UncompressFile(string path)
	{
		FileStream sourceFile = File.OpenRead(path);
		FileStream destFile = File.Create(path + ".txt");
		byte[] buffer = new byte[4096];
		int numRead;
		using(GZipStream input = new GZipStream(sourceFile, CompressionMode.Decompress, false))
		{
			numRead = input.Read(buffer, 0, buffer.Length);
			// Read returns 0 at the end of the compressed data, which ends the copy loop.
			while (numRead > 0)
			{
				destFile.Write(buffer, 0, numRead);
				numRead = input.Read(buffer, 0, buffer.Length);
			}
		}
		sourceFile.Close ();
		destFile.Close ();
	}
}
}
