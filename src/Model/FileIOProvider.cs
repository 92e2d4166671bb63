using System.Collections.Generic;
using System.IO;
using Cascade.ViewModel;

namespace Cascade.Model
{
    /// <summary>
    /// Thin wrapper over System.IO so file access can be replaced through IFileIOProvider.
    /// </summary>
    public class FileIOProvider : IFileIOProvider
    {
        public static FileIOProvider GetInstance() => new FileIOProvider();

        /// <summary>
        /// The provider holds nothing open, so closing it has nothing to release.
        /// </summary>
        public void Close() { }

        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string FileReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public bool FolderExists(string path)
        {
            return Directory.Exists(path);
        }

        public Stream OpenFileForRead(string path)
        {
            return File.OpenRead(path);
        }

        /// <summary>
        /// Create truncates an existing file, so writing fewer bytes than the file already held
        /// leaves none of the old trailing bytes in place.
        /// </summary>
        public Stream OpenFileForWrite(string path)
        {
            return System.IO.File.Open(path, System.IO.FileMode.Create);
        }

        public char[] GetInvalidFileNameChars()
        {
            return Path.GetInvalidFileNameChars();
        }

        /// <summary>
        /// Only the folder itself is searched, not subfolders; enumeration is lazy, so I/O errors
        /// can surface while iterating.
        /// </summary>
        public IEnumerable<string> EnumerateFilesInFolder(string folderPath, string searchPattern)
        {
            var files = Directory.EnumerateFiles(folderPath, searchPattern, SearchOption.TopDirectoryOnly);
            return files;
        }

        public string GetExePath()
        {
            return System.AppContext.BaseDirectory;
        }
    }
}
