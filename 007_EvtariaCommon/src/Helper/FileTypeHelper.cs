/*
 * Maps file extensions to MIME types and back using a table read from the MimeTypes text resource,
 * and sorts MIME types into families by prefix or suffix. The table is parsed once, on the first
 * access to FileTypes, and every lookup scans it in resource order. Lookups fall back to a default
 * given by the caller when the input is blank or has no entry.
 */
using Evtaria.Common.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Common.Helper
{
    public static class FileTypeHelper
    {
        private class FileType
        {
            public string FileExtension { get; set; }
            public string MimeType { get; set; }
        }
        private static List<FileType> _FileTypes;
        private static List<FileType> FileTypes
        {
            get
            {
                // Filled on first use and then kept for the life of the process; the resource is
                // not read again.
                if (_FileTypes == null)
                {
                    _FileTypes = new List<FileType>();
                    // Line endings are normalized so splitting on line feeds leaves no stray
                    // carriage returns. Each line is an extension, a tab and a MIME type, split at
                    // the first tab only; lines without a tab or with an empty field are skipped,
                    // and a leading dot on the extension is trimmed.
                    var lines = Resources.Resources.MimeTypes.Replace("\r\n", "\n").Split('\n');
                    foreach (var line in lines)
                    {
                        var fields = line.Split(new char[] { '\t' }, 2);
                        if (fields.Length > 1)
                        {
                            var fileExtension = fields[0].Trim(' ', '\r', '\n', '\t', '.');
                            var mimeType = fields[1].Trim(' ', '\r', '\n', '\t');
                            if (!string.IsNullOrEmpty(fileExtension) && !string.IsNullOrEmpty(mimeType))
                            {
                                _FileTypes.Add(new FileType() { FileExtension = fileExtension, MimeType = mimeType });
                            }
                        }
                    }
                }
                return _FileTypes;
            }
        }

        public static string GetMimeTypeByFileName(string fileName, string strDefault = "application/octet-stream")
        {
            // GetExtension returns the dot and extension, such as ".PDF" for "report.PDF", or an
            // empty string when there is none, which maps to strDefault.
            var fileExtension = System.IO.Path.GetExtension(fileName);
            return GetMimeTypeByFileExtension(fileExtension, strDefault);
        }

        public static string GetMimeTypeByFileExtension(string fileExtension, string strDefault = "application/octet-stream")
        {
            if (string.IsNullOrWhiteSpace(fileExtension)) { return strDefault; }
            fileExtension = fileExtension.Trim(' ', '.');
            // Case is ignored, so "PDF" finds an entry stored as "pdf"; when an extension appears
            // twice, the first entry wins.
            FileType fileTypeFound = FileTypes.FirstOrDefault(ft => ft.FileExtension.Equals(fileExtension, StringComparison.CurrentCultureIgnoreCase));
            return fileTypeFound?.MimeType ?? strDefault;
        }

        public static string GetFileExtensionByMimeType(string mimeType, string strDefault = "")
        {
            if (string.IsNullOrWhiteSpace(mimeType)) { return strDefault; }
            mimeType = mimeType.Trim();
            // Several extensions can share one MIME type; the first in the table is returned,
            // without a dot.
            FileType fileTypeFound = FileTypes.FirstOrDefault(ft => ft.MimeType.Equals(mimeType, StringComparison.CurrentCultureIgnoreCase));
            return fileTypeFound?.FileExtension ?? strDefault;
        }

        public static bool IsImageFile(string mimeType)
        {
            if (string.IsNullOrWhiteSpace(mimeType)) { return false; }
            // Matches the family only, so any "image/..." subtype counts.
            return mimeType.StartsWith("image/", StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsAudioFile(string mimeType)
        {
            if (string.IsNullOrWhiteSpace(mimeType)) { return false; }
            return mimeType.StartsWith("audio/", StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsVideoFile(string mimeType)
        {
            if (string.IsNullOrWhiteSpace(mimeType)) { return false; }
            return mimeType.StartsWith("video/", StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool IsPdfFile(string mimeType) { return mimeType.Equals("application/pdf", StringComparison.CurrentCultureIgnoreCase); }

        public static bool IsRtfFile(string mimeType) { return mimeType.Equals("application/rtf", StringComparison.CurrentCultureIgnoreCase); }

        public static bool IsScriptFile(string mimeType)
        {
            if (string.IsNullOrWhiteSpace(mimeType)) { return false; }
            // True for any family with these subtypes, such as "text/javascript" or
            // "application/javascript".
            return mimeType.EndsWith("/javascript", StringComparison.CurrentCultureIgnoreCase) || mimeType.EndsWith("/vbscript", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
