using System.Collections.Generic;
using System.IO;

namespace Cascade.Model
{
    /// <summary>
    /// abstraktni prace se soubory, aby bylo mozne pouzit jak na win tak na LINUX platforme
    /// </summary>
    public interface IFileIOProvider
    {
        /// <summary>
        /// Reads a whole file as one string, where OpenFileForRead hands back a Stream. Streams
        /// from the Open members are IDisposable and belong to the caller to dispose.
        /// GetInvalidFileNameChars lets callers check names against the platform in use instead of
        /// assuming one rule set.
        /// </summary>
        string FileReadAllText(string path);
        /// <summary>
        /// zda existuje zadana cesta k souboru
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        bool FolderExists(string path);
        /// <summary>
        /// zda existuje zadany soubor v ceste
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        bool FileExists(string path);
        /// <summary>
        /// vytvori nove adresarove misto
        /// </summary>
        /// <param name="path"></param>
        void CreateFolder(string path);
        /// <summary>
        /// otevre soubor v ceste na cteni
        /// </summary>
        /// <param name="path"></param>
        Stream OpenFileForRead(string path);
        /// <summary>
        /// otevre soubor v ceste na zapis
        /// </summary>
        /// <param name="path"></param>
        Stream OpenFileForWrite(string path);
        /// <summary>
        /// vraci zakazane znaky pro nazev souboru
        /// </summary>
        /// <returns></returns>
        char[] GetInvalidFileNameChars();
        /// <summary>
        /// prohledava zadanou cestu a vraci seznam souboru v ceste vyhovujici stanovenemu vyhledavacimu vzoru
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="searchPattern"></param>
        /// <returns></returns>
        IEnumerable<string> EnumerateFilesInFolder(string folderPath, string searchPattern);
        /// <summary>
        /// slozka, ze ktere program bezi
        /// </summary>
        /// <returns></returns>
        string GetExePath();
    }
}
