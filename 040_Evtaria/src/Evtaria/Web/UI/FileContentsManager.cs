/*
 * Keeps working files in an "EnterpriseAlert" folder under the system temp path and creates that
 * folder on demand. Each helper builds its path through GetTempDirectoryPath, so each call checks
 * that the folder exists. Unique names are GUID strings with an optional extension, and files are
 * written, tested and read by name inside that folder.
 */
using System;
using System.IO;
using System.Text;

namespace Evtaria.Web.UI
{
    public class FileContentsManager
    {
        public static string GetTempDirectoryPath()
        {
            string directoryPath = Path.Combine(Path.GetTempPath(), "EnterpriseAlert");
            // CreateDirectory also succeeds when the folder exists; the Exists check just skips
            // that call.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            return directoryPath;
        }

        public static string GetTempFilePath(string name)
        {
            return Path.Combine(GetTempDirectoryPath(), name);
        }

        public static string GetUniqueTempFilePath(string extension = null)
        {
            return GetTempFilePath(GetUniqueTempFileName(extension));
        }

        public static string GetUniqueTempFileName(string extension = null)
        {
            // A name looks like 36 characters of hex digits and hyphens, so collisions between
            // callers are not expected.
            string fileName = Guid.NewGuid().ToString();
            if (string.IsNullOrWhiteSpace(extension))
            {
                return fileName;
            }

            extension = extension.Trim();
            // "txt" becomes ".txt" and " .pdf " becomes ".pdf"; a null or blank extension leaves
            // the bare GUID.
            if (!extension.StartsWith("."))
            {
                extension = extension.Insert(0, ".");
            }
            return fileName + extension;
        }

        public static string SaveTempFile(string name, string content)
        {
            string filePath = Path.Combine(GetTempDirectoryPath(), name);
            // Any existing file with the same name is overwritten; Encoding.UTF8 writes a byte
            // order mark first.
            File.WriteAllText(filePath, content, Encoding.UTF8);
            return filePath;
        }

        public static string SaveTempFile(string name, byte[] content)
        {
            string filePath = Path.Combine(GetTempDirectoryPath(), name);
            File.WriteAllBytes(filePath, content);
            return filePath;
        }

        public static bool TempFileExists(string name)
        {
            return File.Exists(Path.Combine(GetTempDirectoryPath(), name));
        }

        public static byte[] LoadTempFile(string name)
        {
            return File.ReadAllBytes(Path.Combine(GetTempDirectoryPath(), name));
        }

        public static string LoadTempFileText(string name)
        {
            // ReadAllText detects a byte order mark, so text saved by SaveTempFile reads back
            // without the mark.
            return File.ReadAllText(Path.Combine(GetTempDirectoryPath(), name));
        }
    }
}
