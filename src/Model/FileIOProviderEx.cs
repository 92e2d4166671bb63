/*
 * Adds extension methods to IFileIOProvider: four aliases that forward to OpenFileForRead and
 * EnumerateFilesInFolder, and a helper that replaces each character the provider reports as
 * invalid in a file name with a chosen character.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cascade.Model
{
    public static class FileIOProviderEx
    {
        // Other names callers use for the provider's members.
        public static Stream GetFileStream(this IFileIOProvider fileIOProvider, string path) => fileIOProvider.OpenFileForRead(path);
        public static Stream LoadFile(this IFileIOProvider fileIOProvider, string path) => fileIOProvider.OpenFileForRead(path);
        public static IEnumerable<string> GetFileList(this IFileIOProvider fileIOProvider, string folderPath, string searchPattern) => fileIOProvider.EnumerateFilesInFolder(folderPath, searchPattern);
        public static IEnumerable<string> EnumerateFiles(this IFileIOProvider fileIOProvider, string folderPath, string searchPattern) => fileIOProvider.EnumerateFilesInFolder(folderPath, searchPattern);

        public static string RemoveInvalidCharsFromFileName(this IFileIOProvider fileIOProvider, string fileName,
            char replaceWith)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // Empty input returns at once, before replaceWith is checked, so an invalid
            // replacement is not rejected here.
            if (fileName.Length == 0)
            {
                return "";
            }
            {
                HashSet<char> invalidCharSet =
                    new HashSet<char>(fileIOProvider.GetInvalidFileNameChars());
                // Rejecting an invalid replaceWith keeps the output free of invalid characters.
                if (invalidCharSet.Contains(replaceWith))
                    throw new ArgumentException("ReplaceWith can not be an invalid char");
                // Output has the same length as the input, one character per position: if ':' is
                // in the provider's set, "a:b" with '_' becomes "a_b".
                char[] result = new char[fileName.Length];
                for (int i = 0; i < fileName.Length; i++)
                {
                    char ch = fileName[i];
                    bool contains = invalidCharSet.Contains(ch);
                    if (contains)
                    {
                        result[i] = replaceWith;
                    }
                    else
                    {
                        result[i] = ch;
                    }
                }

                return new string(result);
            }
        }
    }
}
