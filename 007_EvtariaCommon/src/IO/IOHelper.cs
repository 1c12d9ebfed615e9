/*
 * Static file-system helpers: create or delete directory trees, copy trees with overwrite rules
 * and wildcard filters, purge files by creation age, and change attributes across a tree. They
 * also clean up path and file names and pick the newer of two files. CopyDirectory turns its
 * directory flags into CopyFileFlags and hands each chosen file to CopyFile, handling
 * subdirectories before files; the other members work on their own.
 */
using System;
using System.IO;
using System.Linq;

using Evtaria.Common.Text;

namespace Evtaria.Common.IO
{
    /// <summary>
    /// Helper class for IO operations.
    /// </summary>
    public class IOHelper
    {
        /// <summary>
        /// Create the specified Directory, if not already existing
        /// </summary>
        /// <param name="strDir"></param>
        /// <returns></returns>
        public static string CreateDirectory(string strDir)
        {
            // Directory.CreateDirectory also creates missing parent directories. Returning the
            // input lets the call be used inline inside a path expression.
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }

            return strDir;
        }

        /// <summary>
        /// Deletes old files
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="iOlderThanNoHours"></param>
        public static void DeleteOldFiles(string strDirectory, int iOlderThanNoHours)
        {
            // Every exception is caught, both when listing and for each single file. A locked or
            // protected file is therefore skipped, the rest are still checked, and the method
            // never throws.
            try
            {
                if (!Directory.Exists(strDirectory))
                    return;

                // All subdirectories are scanned, but only files are removed; emptied directories
                // stay.
                foreach (string strFile in Directory.GetFiles(strDirectory, "*.*",
               SearchOption.AllDirectories))
                {
                    try
                    {
                        FileInfo fi = new FileInfo(strFile);
                        // Age comes from the local CreationTime, not the last write time. Example:
                        // with iOlderThanNoHours 24, a file created 30 hours ago gives creation
                        // plus 24h, six hours in the past, so it is deleted; a file created 10
                        // hours ago is kept.
                        if (fi.CreationTime.AddHours(iOlderThanNoHours) < DateTime.Now)
                            File.Delete(strFile);
                    }
                    catch
                    {
                        // do nothing, just continue
                    }
                }
            }
            catch
            {
                // do nothing...
            }
        }

        /// <summary>
        /// Copies all files in a source directory to a target directory. Subdirectories are processed if the Recursive flag is set.
        /// </summary>
        /// <param name="strSrcDir"></param>
        /// <param name="strTargetDir"></param>
        /// <param name="flags"></param>
        /// <param name="filePattern"></param>
        public static void CopyDirectory(string strSrcDir, string strTargetDir, CopyDirectoryFlags flags, string[] filePattern = null)
        {
            if (!Directory.Exists(strTargetDir))
            {
                Directory.CreateDirectory(strTargetDir);
            }

            // A trailing separator is ensured so that names can be appended below by plain
            // concatenation.
            if (!strTargetDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strTargetDir = strTargetDir + Path.DirectorySeparatorChar.ToString();

            // Processes subdirs
            if ((flags & CopyDirectoryFlags.Recursive) == CopyDirectoryFlags.Recursive)
            {
                // Subdirectories are copied before this directory's files. Each recursion gets the
                // original pattern list, negatives included, because filePattern is only split
                // further down.
                foreach (string strSubDir in Directory.GetDirectories(strSrcDir))
                    CopyDirectory(strSubDir, strTargetDir + Path.GetFileName(strSubDir), flags, filePattern);
            }

            // File copy flags
            CopyFileFlags copyFileFlags = 0;
            // Both file flags can end up set here; CopyFile then treats the pair as always
            // overwrite.
            if ((flags & CopyDirectoryFlags.OverwriteAllFiles) == CopyDirectoryFlags.OverwriteAllFiles)
                copyFileFlags |= CopyFileFlags.OverwriteAlways;
            if ((flags & CopyDirectoryFlags.OverwriteOlderFiles) == CopyDirectoryFlags.OverwriteOlderFiles)
                copyFileFlags |= CopyFileFlags.OverwriteIfOlder;

            // Process files
            string[] files = Directory.GetFiles(strSrcDir);
            // Patterns are matched against the full path that GetFiles returns, and a "!" prefix
            // marks an exclusion. Example: {"*.txt", "!*old*"} keeps files matching *.txt that do
            // not match *old*. {"!*old*"} alone keeps every file not matching *old*.
            if (filePattern?.Any() ?? false)
            {
                // negative match patterns
                var negPattern = filePattern.Where(p => p.StartsWith("!")).Select(p => p.TrimStart('!'));
                // negPattern already holds the original array as its source. Reassigning
                // filePattern here leaves the exclusions intact, while the filter below sees only
                // the positive patterns.
                filePattern = filePattern.Where(p => !p.StartsWith("!")).ToArray();

                files = files.Where(f =>
                {
                    if (filePattern.Any())
                    {
                        if (!filePattern.Any(p => StringHelper.WildCardMatch(p, f, true)))
                        {
                            return false;
                        }
                    }
                    return !negPattern.Any(p => StringHelper.WildCardMatch(p, f, true));
                }).ToArray();
            }

            foreach (string strSrcFile in files)
            {
                string strDestFile = strTargetDir + Path.GetFileName(strSrcFile);
                CopyFile(strSrcFile, strDestFile, copyFileFlags);
            }
        }

        /// <summary>
        /// Copy a file
        /// </summary>
        /// <param name="strSrcFile"></param>
        /// <param name="strDestFile"></param>
        /// <param name="flags"></param>
        public static void CopyFile(string strSrcFile, string strDestFile, CopyFileFlags flags)
        {
            // With neither overwrite flag set, File.Copy throws IOException if the destination
            // already exists.
            if ((flags & (CopyFileFlags.OverwriteAlways | CopyFileFlags.OverwriteIfOlder)) == 0)
            { 
                File.Copy(strSrcFile, strDestFile); 
            }
            else if ((flags & CopyFileFlags.OverwriteAlways) == CopyFileFlags.OverwriteAlways)
            {
                // OverwriteAlways is tested before OverwriteIfOlder, so it wins when both are set.
                File.Copy(strSrcFile, strDestFile, true);
            }
            else
            {
                FileInfo fileInfoSource = new FileInfo(strSrcFile);
                FileInfo fileInfoDest = new FileInfo(strDestFile);

                // A copy happens only when the destination is missing or the source was written
                // strictly later; equal timestamps leave the destination untouched. Example:
                // source 10:05 and destination 10:00 is copied, both at 10:00 is skipped.
                if (!fileInfoDest.Exists || fileInfoSource.LastWriteTime.CompareTo(fileInfoDest.LastWriteTime) > 0)
                {
                    File.Copy(strSrcFile, strDestFile, true);
                }
            }
        }

        /// <summary>
        /// Copies all files and subdirectories in a source directory to a target directory. Deprecated!
        /// </summary>
        /// <param name="strSrcDir"></param>
        /// <param name="strTargetDir"></param>
        /// <param name="bOverrideExitingFiles"></param>
        [Obsolete("Use CopyDirectory(string strSrcDir, string strTargetDir, CopyDirectoryFlags flags)")]
        public static void CopyDirectory(string strSrcDir, string strTargetDir, bool bOverrideExitingFiles)
        {
            // Always recursive and never filtered. bOverrideExitingFiles goes straight to
            // File.Copy, so false throws on any existing destination file.
            if (!Directory.Exists(strTargetDir))
            {
                Directory.CreateDirectory(strTargetDir);
            }

            if (!strTargetDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strTargetDir = strTargetDir + Path.DirectorySeparatorChar.ToString();

            // Copy files and recurse subdirs.
            foreach (string srcSubDir in Directory.GetDirectories(strSrcDir))
                CopyDirectory(srcSubDir, strTargetDir + Path.GetFileName(srcSubDir), bOverrideExitingFiles);

            foreach (string srcFile in Directory.GetFiles(strSrcDir))
                File.Copy(srcFile, strTargetDir + Path.GetFileName(srcFile), bOverrideExitingFiles);
        }

        /// <summary>
        /// Delete a directory recursive
        /// </summary>
        /// <param name="target_dir"></param>
        public static void DeleteDirectory(string target_dir)
        {
            // Files are deleted before recursing, and each one first gets Normal attributes
            // because File.Delete fails on read-only files. The directory itself is removed
            // non-recursively, which only works once its contents are gone.
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (string dir in dirs)
                DeleteDirectory(dir);

            Directory.Delete(target_dir, false);
        }

        /// <summary>
        /// Adds the specified file attributes to all files (recursive) in the specified directory.
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="fileAttributesToAdd"></param>
        public static void AddFileAttributesToAllFilesInDirectory(string strDirectory, FileAttributes fileAttributesToAdd)
        {
            // add file attributes recursive to all files in sub dirs
            foreach (string dir in Directory.GetDirectories(strDirectory))
                AddFileAttributesToAllFilesInDirectory(dir, fileAttributesToAdd);

            // Subdirectories are handled before this directory's files. Example: a file with
            // ReadOnly | Archive and Hidden to add becomes ReadOnly | Archive | Hidden; bits
            // already set stay unchanged.
            foreach (string file in Directory.GetFiles(strDirectory))
            {
                FileAttributes fileAttributes = File.GetAttributes(file);
                fileAttributes = fileAttributes | fileAttributesToAdd;
                File.SetAttributes(file, fileAttributes);
            }
        }

        /// <summary>
        /// Removes the specified file attributes from all files (recursive) in the specified directory.
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="fileAttributesToRemove"></param>
        public static void RemoveFileAttributesFromAllFilesInDirectory(string strDirectory, FileAttributes fileAttributesToRemove)
        {
            // remove file attributes recursive from all files in sub dirs
            foreach (string dir in Directory.GetDirectories(strDirectory))
                RemoveFileAttributesFromAllFilesInDirectory(dir, fileAttributesToRemove);

            foreach (string file in Directory.GetFiles(strDirectory))
            {
                FileAttributes fileAttributes = File.GetAttributes(file);
                // Bits are cleared by AND with the complement. Example: ReadOnly | Archive with
                // ReadOnly removed becomes Archive; bits that are not present are ignored.
                fileAttributes = fileAttributes & ~fileAttributesToRemove;
                File.SetAttributes(file, fileAttributes);
            }
        }

        /// <summary>
        /// Makes a path valid by substituting invalid chars with specified char
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="cReplacementChar"></param>
        /// <returns></returns>
        public static string MakePathValid(string strPath, char cReplacementChar)
        {
            // GetInvalidPathChars does not contain directory separators, so separators are kept.
            // The set of invalid characters depends on the platform.
            char[] invalidPathChars = Path.GetInvalidPathChars();

            foreach (char c in invalidPathChars)
                strPath = strPath.Replace(c, cReplacementChar);

            // Spaces and replacement chars are trimmed from both ends only. A replacement at an
            // edge disappears, while inner ones stay.
            return strPath.Trim(new char[] { ' ', cReplacementChar });
        }

        /// <summary>
        /// Makes a filename valid by substituting invalid chars with specified char
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="cReplacementChar"></param>
        /// <returns></returns>
        public static string MakeFileNameValid(string strFileName, char cReplacementChar)
        {
            // Separators count as invalid in file names, so they are replaced too. Example: "a/b/"
            // with '_' becomes "a_b_", and the trim then yields "a_b".
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidFileNameChars)
                strFileName = strFileName.Replace(c, cReplacementChar);

            return strFileName.Trim(new char[] { ' ', cReplacementChar });
        }

        /// <summary>
        /// Returns a valid file path (path and filename)
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="strFileName"></param>
        /// <param name="cReplacementChar"></param>
        /// <returns></returns>
        public static string CreateValidFilePath(string strPath, string strFileName, char cReplacementChar)
        {
            // substitute invalid chars first
            strPath = MakePathValid(strPath, cReplacementChar);
            // If strPath is empty after cleaning, the result is the file name preceded by a lone
            // separator.
            strFileName = MakeFileNameValid(strFileName, cReplacementChar);

            // add path separator if not existing
            if (!strPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                strPath = strPath + Path.DirectorySeparatorChar;

            return strPath + strFileName;
        }

        /// <summary>
        /// Return the newer file or the second file if the first does not exist
        /// </summary>
        /// <param name="strPath1"></param>
        /// <param name="strPath2"></param>
        /// <returns></returns>
        public static string GetNewerFilePath(string strPath1, string strPath2)
        {
            // Empty arguments are checked before existence. If neither file exists, strPath1 is
            // returned; if only one exists, that one wins.
            if (string.IsNullOrEmpty(strPath2))
                return strPath1;

            if (string.IsNullOrEmpty(strPath1))
                return strPath2;

            if (!File.Exists(strPath2))
                return strPath1;

            if (!File.Exists(strPath1))
                return strPath2;

            FileInfo fi1 = new FileInfo(strPath1);
            FileInfo fi2 = new FileInfo(strPath2);

            // Ties go to strPath1 because the comparison uses >= 0.
            if (fi1.LastWriteTime.CompareTo(fi2.LastWriteTime) >= 0)
                return strPath1;
            else
                return strPath2;
        }
    }
}
