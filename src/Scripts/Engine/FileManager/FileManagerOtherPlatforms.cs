/*
 * Implements IFileManager with direct System.IO calls; exceptions from File and Directory reach
 * the caller unchanged.
 */
using System.IO;
using Assets.Scripts.Engine.FileManager;
using UnityEngine;

namespace Assets.Scripts.Engine.FileManager
{
    public class FileManagerOtherPlatforms : IFileManager
    {
        public bool DirectoryExists(string filePath)
        {
            return Directory.Exists(filePath);
        }

        public void CreateDirectory(string filePath)
        {
            // Also creates any missing parent folders, and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(filePath);
        }

        public byte[] ReadAllBytes(string p)
        {
            return File.ReadAllBytes(p);
        }

        public void WriteAllBytes(string newFilePath, byte[] contents)
        {
            File.WriteAllBytes(newFilePath, contents);
        }

        public string ReadAllText(string p)
        {
            return File.ReadAllText(p);
        }

        public void WriteAllText(string newFilePath, string contents)
        {
            // Creates the file, or overwrites it completely if it exists.
            File.WriteAllText(newFilePath, contents);
        }

        public bool FileExists(string filename, string path)
        {
            // Plain concatenation: path "data/" and filename "a.txt" check "data/a.txt".
            return File.Exists(path + filename);
        }
    }

}
