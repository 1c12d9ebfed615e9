/*
 * Turns an attachment reference into an Attachment whose FileData holds Base64 content. Create
 * resolves the reference under the configured attachment folder and, if the file is missing, asks
 * FileContentsDataManager to write it. It then reads the file as a scaled image or a size-capped
 * text file. A reference with no file that parses as a URI becomes a link attachment instead. Each
 * file read first checks that the resolved path stays inside the folder, and Create logs failures
 * instead of throwing them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Logging;

namespace Evtaria.WebService.EAClientAPI.Models.Attachments
{
    public static class AttachmentManager
    {
        private static CTraceLogger Logger
        {
            get
            {
                return LogManager.Logger;
            }
        }

        /// <summary>
        /// Limit compared against the number of characters read from a text attachment, where -1
        /// removes the limit. Being static, it applies to every request, and the static constructor
        /// sets it to 20000.
        /// </summary>
        public static long MaximumTextFileBytes { get; set; }

        static AttachmentManager()
        {
            MaximumTextFileBytes = 20000;
        }

        /// <summary>
        /// Always returns an attachment. IsValid becomes true only when no exception escapes the
        /// steps below. The finally block sets Name and OriginalFilename to the file-name part even
        /// after a failure, overwriting any Name the readers set.
        /// </summary>
        public static Attachment Create(string strAttachment)
        {
            Attachment attachment = new Attachment();
            string strFile = null;
            try
            {
                strFile = Path.GetFileName(strAttachment);
                attachment.Size = 0;
                attachment.Type = AttachmentType.Unknown;
                bool bInsideAttachmentPath = IsWithinAttachmentPath(strAttachment);
                // The folder and reference are joined by plain string concatenation with no
                // separator added, and the same join is used for every file access in this class.
                FileInfo fileInfo = bInsideAttachmentPath ? new FileInfo(Toolbox.AttachmentPath + strAttachment) : null;
                attachment.FileExists = bInsideAttachmentPath && fileInfo.Exists;
                // Short-circuiting means the copy is attempted only for a reference inside the
                // folder whose file is absent. When the copy reports success, the file is looked
                // up again.
                bool bCopyFromContents = bInsideAttachmentPath && !attachment.FileExists && FileContentsDataManager.CopyAttachmentContentsToFile(Toolbox.AttachmentPath + strAttachment, strAttachment);
                if (bCopyFromContents)
                {
                    fileInfo = new FileInfo(Toolbox.AttachmentPath + strAttachment);
                    attachment.FileExists = fileInfo.Exists;
                }
                // An existing file that is neither a loadable image nor a .txt file keeps FileData
                // null, with only Size set and Type left Unknown.
                if (attachment.FileExists)
                {
                    attachment.Size = fileInfo.Length;
                    if (IsValidImage(strAttachment))
                    {
                        ReadImage(ref attachment, strAttachment);
                    }
                    else if (IsValidTextFile(strAttachment))
                    {
                        ReadTextFile(ref attachment, strAttachment);
                    }
                }
                else if (IsValidUrl(strAttachment))
                {
                    // Reached for any reference without a file, including one outside the folder,
                    // so such a string can still become a link attachment.
                    ReadUrl(ref attachment, strAttachment);
                }
                attachment.IsValid = true;
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to create attachment. Exception: " + ex.Message + "\r\n" + ex.StackTrace);
            }
            finally
            {
                attachment.OriginalFilename = strFile;
                attachment.Name = strFile;
            }
            return attachment;
        }

        /// <summary>
        /// Reads 4096-character chunks until the file ends or the count reaches
        /// MaximumTextFileBytes, keeping the whole last chunk. With the 20000 default, five full
        /// reads give 20480 characters and the loop stops. A line break and three dots are appended
        /// when the count exceeds the limit.
        /// </summary>
        internal static void ReadTextFile(ref Attachment attachment, string strAttachment)
        {
            Logger.LogInfoFormat("Type: {0}", AttachmentType.Text);

            if (!IsWithinAttachmentPath(strAttachment))
            {
                throw new ArgumentException("The attachment is not located in the attachment folder.", "strAttachment");
            }

            StringBuilder sb = new StringBuilder();
            char[] buffer = new char[4096];
            // The true argument lets StreamReader detect the encoding from a byte order mark.
            using (StreamReader reader = new StreamReader(Toolbox.AttachmentPath + strAttachment, true))
            {
                long nMaxBytes = MaximumTextFileBytes;
                int nBytesRead = 0;
                int nCharsRead;
                do
                {
                    nCharsRead = reader.Read(buffer, 0, 4096);
                    if (nCharsRead > 0)
                    {
                        sb.Append(buffer, 0, nCharsRead);
                        nBytesRead += nCharsRead;
                    }
                }
                while (nCharsRead > 0 && (nMaxBytes == -1 || nBytesRead < nMaxBytes));
                Logger.LogDebugFormat("Total read: {0}", nBytesRead);
                Logger.LogDebug(sb.ToString());

                string strText = sb.ToString();
                if (nMaxBytes != -1 && nBytesRead > nMaxBytes)
                {
                    strText = strText + "\r\n...";
                }
                Encoding enc;
                // Little-endian UTF-16 (Encoding.Unicode) and UTF-32 text is re-encoded as UTF-8,
                // and any other detected encoding is kept. Its header name tells the client how to
                // decode FileData.
                if (reader.CurrentEncoding.Equals(Encoding.Unicode) || reader.CurrentEncoding.Equals(Encoding.UTF32))
                {
                    enc = Encoding.UTF8;
                }
                else
                {
                    enc = reader.CurrentEncoding;
                }
                byte[] buf = enc.GetBytes(strText);
                attachment.AttachmentEncoding = enc.HeaderName;
                attachment.FileData = Convert.ToBase64String(buf);
                attachment.Name = Path.GetFileName(strAttachment);
                // Size becomes the encoded byte count of the possibly shortened text, replacing
                // the file length Create set.
                attachment.Size = buf.Length;
                attachment.Type = AttachmentType.Text;
            }
        }

        /// <summary>
        /// Decides by extension alone: only a case-insensitive .txt passes, and a path GetExtension
        /// rejects counts as not text.
        /// </summary>
        internal static bool IsValidTextFile(string strFilePath)
        {
            try
            {
                string ext = Path.GetExtension(strFilePath);
                return ext != null && strFilePath != null && ext.Equals(".txt", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Errors here, including a path outside the folder, are logged and swallowed, so Create
        /// still marks the attachment valid with FileData unset.
        /// </summary>
        internal static void ReadImage(ref Attachment attachment, string strPath)
        {
            Logger.LogInfoFormat("Type: {0}", AttachmentType.Image);
            try
            {
                if (!IsWithinAttachmentPath(strPath))
                {
                    throw new ArgumentException("The attachment is not located in the attachment folder.", "strPath");
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    Size size;
                    using (Image fromFile = Image.FromFile(Toolbox.AttachmentPath + strPath))
                    {
                        // Images within 360 by 360 pixels are re-saved unchanged in their own
                        // format.
                        if (fromFile.Width <= 360 && fromFile.Height <= 360)
                        {
                            size = new Size(fromFile.Width, fromFile.Height);
                            fromFile.Save(ms, fromFile.RawFormat);
                        }
                        else
                        {
                            int width = fromFile.Width;
                            int height = fromFile.Height;
                            // A wide image is scaled to 360 pixels wide with its aspect ratio
                            // kept, e.g. 720 by 400 gives ratio 0.5 and becomes 360 by 200. The
                            // height is capped only when the width fits, e.g. 200 by 720 becomes
                            // 100 by 360.
                            if (fromFile.Width > 360)
                            {
                                double ratio = 360.0 / ((double)fromFile.Width);
                                height = (int)(((double)fromFile.Height) * ratio);
                                width = 360;
                            }
                            else if (fromFile.Height > 360)
                            {
                                double ratio2 = 360.0 / ((double)fromFile.Height);
                                width = (int)(fromFile.Width * ratio2);
                                height = 360;
                            }
                            size = new Size(width, height);
                            using (Bitmap myBitmap = new Bitmap(fromFile, size))
                            {
                                myBitmap.Save(ms, fromFile.RawFormat);
                            }
                        }
                        byte[] buffer = ms.ToArray();
                        attachment.FileData = Convert.ToBase64String(buffer);
                        // Size is the byte length of the re-saved image, not of the file on disk.
                        attachment.Size = (long)buffer.Length;
                        attachment.Name = Path.GetFileName(strPath);
                        attachment.Type = AttachmentType.Image;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error on creating image. Exception: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Tests by fully loading the file with Image.FromFile and disposing it at once. Any load
        /// failure, or a path outside the folder, means not an image, and ReadImage loads the file
        /// again afterwards.
        /// </summary>
        internal static bool IsValidImage(string strFilePath)
        {
            try
            {
                if (!IsWithinAttachmentPath(strFilePath))
                {
                    return false;
                }

                using (Image.FromFile(Toolbox.AttachmentPath + strFilePath))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the folder and the folder-plus-reference to absolute paths, which removes . and
        /// .. segments. It accepts the reference only if the result begins with the folder path,
        /// ignoring case. A null or empty folder resolves to the current directory. Example: folder
        /// C:\att\ with reference ..\x.txt resolves to C:\x.txt, which is rejected.
        /// </summary>
        private static bool IsWithinAttachmentPath(string strAttachment)
        {
            string strBase = Toolbox.AttachmentPath ?? string.Empty;
            try
            {
                string strFullBase = Path.GetFullPath(strBase.Length == 0 ? "." + Path.DirectorySeparatorChar : strBase);
                string strFullPath = Path.GetFullPath(strBase + strAttachment);
                return strFullPath.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // A string that cannot be resolved as a path is treated as outside the folder.
                return false;
            }
        }

        /// <summary>
        /// True when the string parses as an absolute Uri and WebRequest.Create accepts its scheme.
        /// The request is only created for this test and never sent.
        /// </summary>
        internal static bool IsValidUrl(string strUrl)
        {
            try
            {
                System.Net.WebRequest.Create(new Uri(strUrl));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The link text itself, as UTF-8 bytes in Base64, becomes the attachment content.
        /// </summary>
        internal static void ReadUrl(ref Attachment attachment, string strUrl)
        {
            try
            {
                strUrl = AttachmentManager.StraitUrl(strUrl);
                byte[] buffer = Encoding.UTF8.GetBytes(strUrl);
                attachment.FileData = Convert.ToBase64String(buffer);
                attachment.Size = buffer.Length;
                attachment.Name = "URL.link";
                attachment.Type = AttachmentType.URL;
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error on creating link. Exception: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        internal static string StraitUrl(string strUrl)
        {
            var isHTTP = strUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
            var isHTTPS = strUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            var isWeb = strUrl.StartsWith("www.", StringComparison.OrdinalIgnoreCase);

            if (!isHTTP && !isHTTPS && isWeb)
            {
                strUrl = "http://" + strUrl;
            }

            return strUrl;
        }
    }
}
