using System.Collections.Generic;
using System.IO;

namespace Reach.ElvoVia.Contracts
{
    public interface IFileSystem
    {
        bool DirectoryExists(string path);

        /// <summary>
        /// According to the remarks below, OpenWrite uses Create mode and empties an existing file,
        /// while Open and OpenCreate keep the file's contents.
        /// </summary>
        bool CreateDirectory(string path);

        /// <summary>
        /// Opens a file stream with write access.
        /// </summary>
        /// <remarks>Create()</remarks>
        Stream OpenWrite(string filePath);

        /// <summary>
        /// creates or opens a file for reading and write.
        /// </summary>
        /// <remarks>OpenOrCreate()</remarks>
        Stream Open(string filePath);

        /// <summary>
        /// Opens a file stream with read access.
        /// </summary>
        /// <remarks>Open()</remarks>
        Stream OpenRead(string filePath);

        /// <summary>
        /// Creates a file stream.
        /// </summary>
        /// <remarks>OpenOrCreate()</remarks>
        Stream OpenCreate(string filePath);

        void DeleteFile(string path);

        bool FileExists(string filePath);

        /// <summary>
        /// Both arguments are full file paths; the destination is not a directory.
        /// </summary>
        void Copy(string sourceFilePath, string destinationFilePath);

        byte[] ReadAllBytes(string filePath);

        string ReadAllText(string filePath);

        IEnumerable<string> GetFiles(string directory);
    }
}
