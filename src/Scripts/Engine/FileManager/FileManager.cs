/*
 * A static front for file operations. Each call goes through the _fileManager property, whose
 * getter builds a new FileManagerOtherPlatforms every time, and forwards arguments and results
 * unchanged.
 */
namespace Assets.Scripts.Engine.FileManager
{
    public class FileManager
    {
        private static IFileManager _fileManager
        {
            get { return new FileManagerOtherPlatforms(); }
        }

        internal static bool DirectoryExists(string filePath)
        {
            return _fileManager.DirectoryExists(filePath);
        }

        internal static void CreateDirectory(string filePath)
        {
            _fileManager.CreateDirectory(filePath);
        }

        internal static void WriteAllBytes(string filePath, byte[] contents)
        {
            _fileManager.WriteAllBytes(filePath, contents);
        }

        internal static byte[] ReadAllBytes(string p)
        {
            return _fileManager.ReadAllBytes(p);
        }

        internal static void WriteAllText(string filePath, string contents)
        {
            _fileManager.WriteAllText(filePath, contents);
        }

        internal static string ReadAllText(string p)
        {
            return _fileManager.ReadAllText(p);
        }

        /// <summary>
        /// path and filename are joined with no separator, so path must end with one; with the
        /// default empty path, filename must be the full path.
        /// </summary>
        internal static bool FileExists(string filename, string path = "")
        {
            return _fileManager.FileExists(filename, path);
        }
    }
}
