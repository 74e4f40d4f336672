/*
 * Declares the file operations a file manager provides: existence checks, directory creation, and
 * whole-file reads and writes as bytes or text.
 */
namespace Assets.Scripts.Engine.FileManager
{
    public interface IFileManager
    {
        bool DirectoryExists(string filePath);

        void CreateDirectory(string filePath);

        byte[] ReadAllBytes(string p);

        void WriteAllBytes(string newFilePath, byte[] contents);

        string ReadAllText(string p);

        void WriteAllText(string newFilePath, string contents);

        /// <summary>
        /// Takes the file name and the directory separately, unlike the single-path members.
        /// </summary>
        bool FileExists(string filename, string path);
    }
}
