using Reach.ElvoVia.Contracts;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Reach.ElvoVia.Android.Services
{
    public class DroidFileSystem : IFileSystem
    {
        #region IFileSystem Members

        /// <summary>
        /// Check if a directory exists
        /// </summary>
        /// <param name="path">Path to directory</param>
        /// <returns><c>True</c> if the directory exists, or <c>False</c> if it does not.</returns>
        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Create a directory at the specified path.
        /// </summary>
        /// <param name="path">Path for new directory.</param>
        /// <returns><b>True</b> if the directory was created, otherwise <b>False</b>.</returns>
        public bool CreateDirectory(string path)
        {
            // CreateDirectory returns the existing directory if there is one and throws on
            // failure, so this returns true whether the directory was created or was already
            // there.
            if (Directory.CreateDirectory(path) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Open an existing filePath for write access
        /// If needed, use OpenCreate to open or create and then open it
        /// </summary>
        /// <param name="filePath">FilePath or create it if the filePath does not exist</param>
        /// <returns>Filestream representing the filePath opened for write access</returns>
        public Stream OpenWrite(string filePath)
        {
            // File.OpenWrite creates the file if it is missing and does not truncate it. Writing
            // fewer bytes than the old content leaves the old tail in place.
            return File.OpenWrite(filePath);
        }

        public Stream Open(string filePath)
        {
            // Throws FileNotFoundException if the file is missing. The file is opened for both
            // read and write.
            return File.Open(filePath, FileMode.Open);
        }

        /// <summary>
        /// open filePath for read access, or throws FileNotFoundException if filePath doesn't exist.
        /// </summary>
        /// <param name="filePath">FilePath for read access</param>
        /// <returns>Filestream representing the filePath opened for read access</returns>
        public Stream OpenRead(string filePath)
        {
            return File.OpenRead(filePath);
        }

        /// <summary>
        /// Create or overwrite a filePath for read and write access
        /// </summary>
        /// <param name="filePath">FilePath for read and write access</param>
        public Stream OpenCreate(string filePath)
        {
            // FileMode.Create truncates an existing file to zero length.
            return File.Open(filePath, FileMode.Create);
        }

        public void DeleteFile(string path)
        {
            // No exception is thrown when the file does not exist.
            File.Delete(path);
        }

        /// <summary>
        /// Check if filePath exists
        /// </summary>
        /// <param name="filePath">FilePath of filePath to check</param>
        /// <returns><c>True</c> if the filePath exists, or <c>False</c> if it does not.</returns>
        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public void Copy(string sourceFilePath, string destinationFilePath)
        {
            // Throws if the destination already exists, since nothing is overwritten.
            File.Copy(sourceFilePath, destinationFilePath);
        }

        /// <summary>
        /// Reads all bytes from the given file.
        /// </summary>
        /// <returns>The all bytes.</returns>
        /// <param name="filePath">Filepath of the file to read</param>
        public byte[] ReadAllBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Reads all text from the given file.
        /// </summary>
        /// <returns>The all text.</returns>
        /// <param name="filePath">Filepath of the file to read.</param>
        public string ReadAllText(string filePath)
        {
            // FileShare.ReadWrite allows reading a file that another stream still holds open for
            // writing. The encoding comes from a byte order mark if present, otherwise UTF-8.
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public IEnumerable<string> GetFiles(string directory)
        {
            // Returns full paths of files directly inside the directory, without searching
            // subdirectories.
            return Directory.GetFiles(directory);
        }

        #endregion
    }
}
