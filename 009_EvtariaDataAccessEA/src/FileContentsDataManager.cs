using System;
using System.Data.Linq;
using System.IO;
using System.Linq;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA
{
    public class FileContentsDataManager : BaseDataManager
    {
        /// <summary>
        /// Inserts (or updates existing) attachment
        /// </summary>
        /// <param name="fileBytes">File Bytes</param>
        /// <param name="strFileName">File Name</param>
        /// <param name="strRelativeFileName">Relative File Name</param>
        /// <param name="fileType">File Type</param>
        /// <param name="nReferenceID">ID of referenced item (e.g. CalendarEventID)</param>
        public static void InsertAttachment(byte[] fileBytes, string strFileName, string strRelativeFileName, FileContentTypes fileType, int? nReferenceID)
        {
            // Wraps the context overload with its own context and commit, so one call is one unit
            // of work.
            using (MMEADataContext context = GetDataContext())
            {
                InsertAttachment(context, fileBytes, strFileName, strRelativeFileName, fileType, nReferenceID);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts (or updates existing) attachment and removes older attachments referencing the same item with the same file type
        /// </summary>
        /// <param name="fileBytes">File Bytes</param>
        /// <param name="strFileName">File Name</param>
        /// <param name="strRelativeFileName">Relative File Name</param>
        /// <param name="fileType">File Type</param>
        /// <param name="nReferenceID">ID of referenced item (e.g. CalendarEventID)</param>
        /// <param name="nOlderThanDays">If more than 0. Delete older attachments with the same </param>
        public static void InsertAttachmentAndClearPrevious(byte[] fileBytes, string strFileName, string strRelativeFileName, FileContentTypes fileType, int? nReferenceID, int nOlderThanDays)
        {
            using (MMEADataContext context = GetDataContext())
            {
                InsertAttachment(context, fileBytes, strFileName, strRelativeFileName, fileType, nReferenceID);
                // The new attachment is submitted before the clear procedure runs, so the clear
                // works on data that already includes it.
                context.SubmitChanges();

                // Runs on the database at once, outside SubmitChanges; only the file type and day
                // count are passed, not the reference ID.
                context.sp_AttachmentsClear((int)fileType, nOlderThanDays);
            }
        }

        /// <summary>
        /// Inserts (or updates existing) attachment
        /// </summary>
        /// <param name="context">data context</param>
        /// <param name="fileBytes">File Bytes</param>
        /// <param name="strFileName">File Name</param>
        /// <param name="strRelativeFileName">Relative File Name</param>
        /// <param name="fileType">File Type</param>
        /// <param name="nReferenceID">ID of referenced item (e.g. CalendarEventID)</param>
        public static void InsertAttachment(MMEADataContext context, byte[] fileBytes, string strFileName, string strRelativeFileName, FileContentTypes fileType, int? nReferenceID)
        {
            // Unknown extensions fall back to the generic binary MIME type.
            string strMimeType = FileTypeHelper.GetMimeTypeByFileName(strFileName, "application/octet-stream");
            
            Binary fileContents = new Binary(fileBytes);
            // The procedure gets only the last segment of strFileName; any directory part is
            // dropped. The timestamp is UTC with milliseconds removed. The length is the byte
            // count, and a null fileBytes throws there.
            context.sp_AttachmentInsert(
                Path.GetFileName(strFileName), 
                strRelativeFileName, 
                (int)fileType, 
                2, 
                strMimeType, 
                DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow) ,
                null,
                fileContents,
                fileBytes.Length,
                nReferenceID,
                 0);

        }

        public static int? CreateEmptyFileContent(
            MMEADataContext context, 
            FileContentTypes referenceType, 
            int referenceId,
            string mimeType,
            int size,
            string fileName = null)
        {
            // Placeholder row with an empty binary; SetContentForReferenceFile later finds it by
            // that zero length and fills it in. Length records the expected size, not the present
            // content.
            FileContent fileContent = new FileContent()
            {
                Content = "",
                ContentBinary = new byte[0],
                Encoding = 2,
                MimeType = mimeType,
                Name = "",
                Options = 0,
                Path = "",
                Timestamp = DateTime.UtcNow,
                Type = (int)referenceType,
                Length = size,
            };

            // The reference holds the content through its association, so inserting the reference
            // alone also inserts the content row.
            FileContentReference fileReference = new FileContentReference()
            {
                Options = 0,
                FileContent = fileContent,
                ReferenceID = referenceId,
                Type = (int)referenceType,
            };

            context.FileContentReferences.InsertOnSubmit(fileReference);

            // The name is set after queueing but before submit, so it is still stored.
            if (!string.IsNullOrEmpty(fileName))
            {
                fileContent.Name = fileName;
            }

            // Submitting fills in the database-generated ID read below.
            context.SubmitChanges();

            return fileContent.ID;
        }

        public static IQueryable<FileContent> GetFilesByReference(
            MMEADataContext context,
            FileContentTypes referenceType,
            int referenceId)
        {
            // Distinct keeps a content linked twice under the same type and reference from showing
            // up twice.
            return context.FileContentReferences
                .Where(fcr => fcr.Type == (int)referenceType && fcr.ReferenceID == referenceId)
                .Select(fcr => fcr.FileContent)
                .Distinct();
        }

        public static IQueryable<FileContent> GetFilesByReference(
            FileContentTypes referenceType,
            int referenceId)
        {
            // The query is run before the context is disposed on return, so the result holds
            // loaded entities.
            using (MMEADataContext context = GetDataContext())
            {
                return context.FileContentReferences
                .Where(fcr => fcr.Type == (int)referenceType && fcr.ReferenceID == referenceId)
                .Select(fcr => fcr.FileContent)
                .Distinct()
                .ToList()
                .AsQueryable();            
            }            
        }

        public static int SetContentForReferenceFile(
            string content,
            FileContentTypes referenceType,
            int referenceId,
            string mimeType,
            string fileName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Takes the first placeholder with empty content for the reference, filled in the
                // way CreateEmptyFileContent leaves it.
                var file = GetFilesByReference(
                    context,
                    referenceType,
                    referenceId)
                    .Where(f => f.ContentBinary.Length == 0)
                    .FirstOrDefault();

                if (file != null)
                {
                    // content is expected as base64; invalid input throws FormatException before
                    // anything changes.
                    byte[] fileBytes = Convert.FromBase64String(content);
                    file.ContentBinary = fileBytes;
                    file.MimeType = mimeType;
                    file.Name = fileName;
                    file.Timestamp = DateTime.UtcNow;
                }

                context.SubmitChanges();
                // file is null when no empty placeholder exists, so this line throws
                // NullReferenceException after a submit with no changes.
                return file.ID;
            }
        }

        public static void SetContentForFile(int id, byte[] content)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Throws NullReferenceException when no row has this ID.
                GetAttachmentById(context, id).ContentBinary = content;
                context.SubmitChanges();
            }            
        }

        /// <summary>
        /// Copies stored content of an attachment and copies it to a file with a given relative path
        /// </summary>
        /// <param name="strAttachmentPath">Path of the attachment to copy - Caller is responsible for entering a valid absolute path</param>
        /// <param name="strRelativePath">Relative to copy to - Caller is responsible for entering a valid relative path</param>
        /// <returns>True, if copy of the attachment to the file was a success, otherwise false</returns>
        public static bool CopyAttachmentContentsToFile(string strAttachmentPath, string strRelativePath)
        {
            // Returns false when the target file already exists; it never overwrites.
            if (File.Exists(strAttachmentPath) == true)
                return false;

            int nId = GetAttachmentId(strRelativePath);
            // GetAttachmentId returns 0 when no attachment has this path.
            if (nId <= 0)
                return false;

            return CopyAttachmentContentsToFile(strAttachmentPath, nId);
        }

        public static string GetAttachmentsPath(int nId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                var fileContent = dataContext.FileContents.Where(f => f.ID == nId).Select(f => new
                {
                    Id = f.ID, 
                    Path = f.Path
                }).FirstOrDefault();

                if (fileContent == null)
                {
                    return null;
                }

                // null means the ID is unknown; an empty string means the row exists with no path.
                return fileContent.Path ?? "";
            }
        }

        /// <summary>
        /// Copies stored content of an attachment and copies it to a file with the provided absolute path
        /// </summary>
        /// <param name="strAttachmentPath">Path to save to- Caller is responsible for entering a valid path - including directory</param>
        /// <param name="nId">ID of Attachment to copy contents from</param>
        /// <returns>True, if copy of the attachment to the file was a success, otherwise false</returns>
        public static bool CopyAttachmentContentsToFile(string strAttachmentPath, int nId)
        {
            byte[] arrContent = GetAttachmentContentsBinary(nId);
            // Empty content counts as failure, so no zero-byte file is ever written.
            if ((arrContent == null) || (arrContent.Length == 0))
            {
                return false;
            }

            // GetDirectoryName returns null for a root path, and CreateDirectory then throws.
            string strPath = Path.GetDirectoryName(strAttachmentPath);
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            // File.Create overwrites any existing file at this path.
            using (FileStream fs = File.Create(strAttachmentPath))
            {
                fs.Write(arrContent, 0, arrContent.Length);
            }

            return true;
        }

        /// <summary>
        /// Returns, if an attachment with a matching path is existing
        /// </summary>
        /// <param name="strPath">Attachment Path</param>
        /// <returns>True, attachment exists, otherwise false</returns>
        public static bool AttachmentExists(string strPath)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return AttachmentExists(dataContext, strPath);
            }
        }

        /// <summary>
        /// Returns, if an attachment with a matching path is existing
        /// </summary>
        /// <param name="context">data context</param>
        /// <param name="strPath">Attachment Path</param>
        /// <returns>True, attachment exists, otherwise false</returns>
        public static bool AttachmentExists(MMEADataContext context, string strPath)
        {
            return context.FileContents.Any(f => f.Path == strPath);
        }

        /// <summary>
        /// Returns the attachment ID of the attachment with the given path
        /// </summary>
        /// <param name="strPath">Attachment Path</param>
        /// <returns>ID of the first occurence of an attachmet with the given path. If no attachment exists, 0 is returned</returns>
        public static int GetAttachmentId(string strPath)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // FirstOrDefault on an int projection gives 0 when nothing matches; with duplicate
                // paths the row picked depends on database order.
                return dataContext.FileContents.Where(f => f.Path == strPath).Select(f=>f.ID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns an attachment with the given path
        /// </summary>
        /// <param name="strPath">Attachment Path</param>
        /// <returns>Single attachment, otherwise null; If
        /// more than one attachment is found with the same path, an error is thrown</returns>
        public static FileContent GetAttachment(string strPath)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // SingleOrDefault throws InvalidOperationException when more than one row shares
                // the path.
                return dataContext.FileContents.SingleOrDefault(f => f.Path == strPath);
            }
        }

        public static FileContent GetAttachmentById(int id)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The entity is returned after its context is disposed, so lazily loaded
                // associations cannot be loaded from it.
                return GetAttachmentById(context, id);
            }
        }

        public static FileContent GetAttachmentById(MMEADataContext context, int id)
        {
            return context.FileContents.SingleOrDefault(f => f.ID == id);
        }

        /// <summary>
        /// Returns the content (binary) of an attachment having the given path
        /// </summary>
        /// <param name="strPath">Attachment Path</param>
        /// <returns>Array of bytes if content is found, otherwise null</returns>
        public static byte[] GetAttachmentContentsBinary(string strPath)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Only the binary column is selected, so the other columns are not loaded.
                Binary binContent = dataContext.FileContents.Where(f => f.Path == strPath).Select(f => f.ContentBinary).FirstOrDefault();
                if (binContent != null)
                {
                    // ToArray copies the bytes, so the array stays valid after the context is
                    // disposed.
                    return binContent.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the content (binary) of an attachment identified by its ID
        /// </summary>
        /// <param name="nId">Attachment ID</param>
        /// <returns>Array of bytes if content is found, otherwise null</returns>
        public static byte[] GetAttachmentContentsBinary(int nId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // A null result covers both an unknown ID and a row with null content.
                Binary binContent = dataContext.FileContents.Where(f => f.ID == nId).Select(f => f.ContentBinary).FirstOrDefault();
                if (binContent != null)
                {
                    return binContent.ToArray();
                }
            }
            return null;
        }        
    }
}
