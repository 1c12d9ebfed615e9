/*
 * Serves file downloads chosen by the query string. A `special` value picks a bundled licence
 * document, `scriptfile` names a file in a temporary folder, `id` looks up a stored attachment,
 * and `path` names a file under the attachment directory. ProcessRequest runs the dispatch inside
 * BasePageSlim.PerformWebMethodAction, with permissions chosen from the query, and turns a non-OK
 * result into a plain-text error. Each branch ends in ResponseFile, ResponseBinary or
 * ResponseError, and each of these clears the response, writes it and ends it. When a `width` is
 * given and the content is an image, ResizeImage scales it first, and the unscaled bytes are sent
 * if that fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using Evtaria.Common.Conversion;
using Evtaria.Web.UI.Roles;
using System.Net;
using Evtaria.Common.Helper;
using System.Drawing;
using Evtaria.DataAccess.EA.Database;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

/// <summary>
/// Summary description for FileHandler
/// </summary>
public class FileHandler : IHttpHandler, IRequiresSessionState
{
    /// <summary>
    /// Parsed from the `special` query value; the zero value is treated as "no special file" by
    /// OnProcessRequest.
    /// </summary>
    private enum SpecialFiles
    {
        ThirdPartyLicenses = 1
    }

    /// <summary>
    /// Returning false means the handler instance is not reused for another request.
    /// </summary>
    public bool IsReusable
    {
        get { return false; }
    }
    /// <summary>
    /// File names looked up under KernelDirectory\Documents by ResponseSpecialFile; the second is
    /// used when the default language string starts with "de".
    /// </summary>
    private const String THIRD_PARTY_LICENSES_FILE = "Enterprise Alert® - Open Source Software and 3rd Party Licenses.rtf";
    private const String THIRD_PARTY_LICENSES_FILE_DE = "Enterprise Alert® - Open Source Software und Drittanbieterlizenzen.rtf";

    #region IHttpHandler implementation

    /// <summary>
    /// OnProcessRequest returns OK on every branch because it writes its own errors, so the non-OK
    /// handling here only sees results produced by PerformWebMethodAction itself.
    /// </summary>
    public void ProcessRequest(HttpContext context)
    {
        var result = BasePageSlim.PerformWebMethodAction(() =>
        {
            return OnProcessRequest(context);
        }, GetRequiresPermissions(context));

        if (result.Status != "OK")
        {
            // When the wrapper reports an HttpStatusCode as its Result, that code is sent; any
            // other failure becomes a 500 with the wrapper's description.
            if (result.Result is HttpStatusCode)
            {
                var statusCode = (HttpStatusCode)result.Result;
                ResponseError(context, statusCode, result.StatusDescription);
            }
            else
            {
                ResponseError(context, HttpStatusCode.InternalServerError, result.StatusDescription);
            }
        }
    }

    /// <summary>
    /// Only temporary script file requests carry a requirement (EditScriptingHost); every other
    /// request passes null, and the wrapper decides what null means.
    /// </summary>
    private PermissionRequirement[] GetRequiresPermissions(HttpContext context)
    {
        if (!String.IsNullOrEmpty(context.Request.QueryString["scriptfile"]))
        {
            return PermissionRequirements.EditScriptingHost;
        }
        return null;
    }

    /// <summary>
    /// Checks the query in a fixed order (special, scriptfile, id, path) and serves the first one
    /// present, so "?id=5&amp;path=a.png" serves attachment 5 and ignores the path.
    /// </summary>
    private PageMethodResult OnProcessRequest(HttpContext context)
    {
        SpecialFiles specialFile;
        // A value that parses to zero falls through to the later checks instead of being served.
        if (EnumHelper.TryParseToEnum(context.Request.QueryString["special"], out specialFile)
            && specialFile != 0)
        {
            ResponseSpecialFile(context, specialFile);
            return new PageMethodResult(PageMethodStatusTypes.OK);
        }

        String strTempScriptFile = context.Request.QueryString["scriptfile"];
        if (!String.IsNullOrEmpty(strTempScriptFile))
        {
            ResponseTempScriptFile(context, strTempScriptFile);
            return new PageMethodResult(PageMethodStatusTypes.OK);
        }

        // The width applies only to the id and path branches; when it has no value, no resizing
        // happens.
        int? nResizeImageWidth = Converter.GetInt(context.Request.QueryString["width"]);
        
        int nFileID = 0;
        // A non-numeric id such as "abc" fails the parse and the request falls through to the
        // `path` check.
        if (int.TryParse(context.Request.QueryString["id"], out nFileID))
        {
            ProcessAttachmentFileByIDRequest(context, nFileID, nResizeImageWidth);
            return new PageMethodResult(PageMethodStatusTypes.OK);
        }
        
        String strRelativePath = context.Request.QueryString["path"];
        if (String.IsNullOrEmpty(strRelativePath))
        {
            // No id and no path: the request names nothing to serve.
            ResponseError(context, HttpStatusCode.NotFound, "File not found.");
            return new PageMethodResult(PageMethodStatusTypes.OK);
        }
        else
        {
            ProcessAttachmentFileByPathRequest(context, strRelativePath, nResizeImageWidth);
            return new PageMethodResult(PageMethodStatusTypes.OK);
        }
    }

    /// <summary>
    /// GetAttachmentsPath distinguishes three cases: null means the id is unknown (404), an empty
    /// string means the content is held only in the database and is sent from memory, and any other
    /// value is a relative path that goes through the same directory checks as a `path` request.
    /// </summary>
    private void ProcessAttachmentFileByIDRequest(HttpContext context, int nFileID, int? nWidth)
    {
        var path = Evtaria.DataAccess.EA.FileContentsDataManager.GetAttachmentsPath(nFileID);
        if (path == null)
        {
            ResponseError(context, HttpStatusCode.NotFound, "File not found.");
        }
        else if (path == String.Empty) // content without file (SQL storage)
        {
            var fileContent = Evtaria.DataAccess.EA.FileContentsDataManager.GetAttachmentById(nFileID);
            if (fileContent == null)
            {
                ResponseError(context, HttpStatusCode.NotFound, "File not found.");
            }
            else
            {
                ResponseBinary(context, fileContent.Name, fileContent.Path, fileContent.MimeType, fileContent.ContentBinary.ToArray(), nWidth);
            }
        }
        else
        {
            ProcessAttachmentFileByPathRequest(context, path, nWidth);
        }
    }

    /// <summary>
    /// Normalises and confines the relative path to the attachment directory, serves the file from
    /// disk if it exists, and otherwise fetches the content from the database, either sending it
    /// straight from memory or first writing it to disk.
    /// </summary>
    private void ProcessAttachmentFileByPathRequest(HttpContext context, string strRelativePath, int? nWidth)
    {
        var settings = ComponentManagerProxy.Instance.GetModuleSettings();
        if (settings == null)
        {
            ResponseError(context, HttpStatusCode.InternalServerError, "The Web portal is unable to contact the Enterprise Alert Server (Module settings are null).");
            return;
        }

        // Converting forward slashes before the ".." test means "../x" is caught as well as
        // "..\x".
        strRelativePath = strRelativePath.Replace("/", "\\");
        if (strRelativePath.Contains(@"..\"))
        {
            ResponseError(context, HttpStatusCode.NotFound, "File not found.");
            return;
        }
        
        String strPath = settings.AttachmentDirectory;
        // Leading backslashes and spaces are trimmed because Path.Combine discards the first
        // argument when the second is rooted; "\sub\a.png" would otherwise escape the attachment
        // directory.
        String strRelPath2 = strRelativePath.TrimStart('\\', ' ');
        // Example: directory C:\att and "sub\a.png" resolve to C:\att\sub\a.png, which starts with
        // C:\att and passes; the comparison ignores case. A web.config at the top of the directory
        // is refused as well.
        String strCheckPath = Path.GetFullPath(Path.Combine(strPath, strRelPath2));
        if (!strCheckPath.StartsWith(Path.GetFullPath(strPath), StringComparison.InvariantCultureIgnoreCase)
            || strCheckPath.Equals(Path.Combine(strPath, "web.config"), StringComparison.CurrentCultureIgnoreCase))
        {
            ResponseError(context, HttpStatusCode.NotFound, "File not found.");
            return;
        }
    
        // A file already on disk is served directly; the database is consulted only when it is
        // missing.
        bool fileCreated = File.Exists(strCheckPath);
        if (!fileCreated)
        {
            // The lookup uses the path after slash conversion but before the leading-character
            // trim.
            var fileContent = Evtaria.DataAccess.EA.FileContentsDataManager.GetAttachment(strRelativePath);
            if (fileContent == null)
            {
                ResponseError(context, HttpStatusCode.NotFound, "File not found.");
                return;
            }
            // Content that is not flagged as an attachment is sent from memory and never written
            // to disk.
            if (!fileContent.IsAttachment)
            {
                ResponseBinary(context, fileContent.Name, fileContent.Path, fileContent.MimeType, fileContent.ContentBinary.ToArray(), nWidth);
                return;
            }

            // Both the copy result and the file's presence afterwards must hold; once written,
            // later requests for the same path are served from disk.
            fileCreated = FileContentsDataManager.CopyAttachmentContentsToFile(strCheckPath, strRelativePath)
                && File.Exists(strCheckPath);
        }
        if (!fileCreated)
        {
            ResponseError(context, HttpStatusCode.NotFound, "File not found.");
            return;
        }

        ResponseFile(context, strCheckPath, nWidth);
    }

    /// <summary>
    /// Clear discards any output buffered so far, so the description is the whole body, and End
    /// stops the request once the status is set.
    /// </summary>
    private void ResponseError(HttpContext context, HttpStatusCode statusCode, String strDescription)
    {
        context.Response.Clear();
        context.Response.ContentType = "text/plain";

        context.Response.Write(strDescription);
        context.Response.StatusCode = (int)statusCode;
        context.Response.StatusDescription = strDescription;

        context.Response.End();
    }

    /// <summary>
    /// Only ThirdPartyLicenses is recognised; any other value gets a 404. Missing module settings
    /// or an empty KernelDirectory give a 500, since the documents folder cannot be located.
    /// </summary>
    private void ResponseSpecialFile(HttpContext context, SpecialFiles specialFile)
    {
        if (specialFile == SpecialFiles.ThirdPartyLicenses)
        {
            String kernelDirectory = ComponentManagerProxy.Instance.GetModuleSettings()?.KernelDirectory;
            if (String.IsNullOrEmpty(kernelDirectory))
            {
                ResponseError(context, HttpStatusCode.InternalServerError, "The Web portal is unable to contact the Enterprise Alert Server (Module settings are null).");
                return;
            }
            // Example: a default language of "de-DE" selects the German file name, and "en-US"
            // selects the English one.
            String strFileName = (((LanguageDisplayManager.GetDefaultLanguageString().StartsWith("de", StringComparison.CurrentCultureIgnoreCase)) ? THIRD_PARTY_LICENSES_FILE_DE : THIRD_PARTY_LICENSES_FILE));
            String strPath = Path.Combine(kernelDirectory, "Documents", strFileName);
            if (!File.Exists(strPath))
            {
                ResponseError(context, HttpStatusCode.NotFound, "File not found.");
                return;
            }

            // Passing no width means the document is never resized.
            ResponseFile(context, strPath, null);
            return;
        }

        ResponseError(context, HttpStatusCode.NotFound, "File not found.");
        return;
    }

    /// <summary>
    /// Path.GetFileName drops any directory part, so "..\x\run.log" becomes "run.log"; only files
    /// directly inside the EAScriptingHost folder under the user's temp path can be served.
    /// </summary>
    private void ResponseTempScriptFile(HttpContext context, String fileName)
    {
        fileName = Path.GetFileName(fileName);
        String strPath = Path.Combine(Path.GetTempPath(), "EAScriptingHost", fileName);
        if (File.Exists(strPath))
        {
            ResponseFile(context, strPath, null);
            return;
        }

        ResponseError(context, HttpStatusCode.NotFound, "File not found.");
        return;
    }

    /// <summary>
    /// Determines the MIME type from the file name, with octet-stream as the fallback, and decides
    /// whether it is an image before HTML and script types are downgraded to octet-stream. The
    /// response is always marked as an attachment, so browsers download it rather than render it.
    /// The file is resized only for images with a width, and it is streamed unchanged when resizing
    /// yields nothing.
    /// </summary>
    private void ResponseFile(HttpContext context, string strFilePath, int? nWidth)
    {
        context.Response.Clear();
        
        string strMimeType = FileTypeHelper.GetMimeTypeByFileName(strFilePath, "application/octet-stream");
        bool bImageFile = FileTypeHelper.IsImageFile(strMimeType);
        if (strMimeType == "text/html" || FileTypeHelper.IsScriptFile(strMimeType))
        {
            strMimeType = "application/octet-stream";
        }
        context.Response.ContentType = strMimeType;
        
        context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(strFilePath) + "\"");

        byte[] resizedBytes = null;
        if (bImageFile && nWidth.HasValue)
        {
            using (FileStream fileStream = File.OpenRead(strFilePath))
            {
                var resizedFile = ResizeImage(fileStream, nWidth.Value);
                if (resizedFile != null)
                {
                    resizedBytes = resizedFile;
                }
            }
        }
        if (resizedBytes == null)
        {
            context.Response.WriteFile(strFilePath);
        }
        else
        {
            context.Response.BinaryWrite(resizedBytes);
        }

        context.Response.End();
    }

    /// <summary>
    /// Builds a download name and MIME type for in-memory content. A missing name becomes "File". A
    /// name without an extension gets one derived from the MIME type, and a missing MIME type is
    /// derived from the extension. Example: name "report" with a known MIME type becomes "report"
    /// plus that type's extension.
    /// </summary>
    private void ResponseBinary(HttpContext context, string strName, string strPath, string strMimeType, byte[] contents, int? nWidth)
    {
        context.Response.Clear();

        string strFileName = strName;
        if (String.IsNullOrEmpty(strFileName))
        {
            strFileName = "File";
        }
        // The extension is taken before any extension is appended; it is only used for the lookup
        // below when the MIME type is empty, and in that case nothing was appended.
        string strExtension = Path.GetExtension(strFileName);
        if (String.IsNullOrEmpty(strExtension) && !String.IsNullOrEmpty(strMimeType))
        {
            strFileName = (strFileName + FileTypeHelper.GetFileExtensionByMimeType(strMimeType, ""));
        }

        if (String.IsNullOrEmpty(strMimeType))
        {
            strMimeType = FileTypeHelper.GetMimeTypeByFileExtension(strExtension, "application/octet-stream");
        }
        var bImageFile = FileTypeHelper.IsImageFile(strMimeType);
        if (strMimeType == "text/html" || FileTypeHelper.IsScriptFile(strMimeType))
        {
            strMimeType = "application/octet-stream";
        }
        // Plain text is labelled UTF-8 so that the browser decodes the stored bytes consistently.
        if (strMimeType.Equals("text/plain", StringComparison.CurrentCultureIgnoreCase))
        {
            strMimeType += "; charset=utf-8";
        }
        context.Response.ContentType = strMimeType;

        context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + strFileName + "\"");

        // If the resize fails, the original bytes are left in contents and are sent unchanged.
        if (bImageFile && nWidth.HasValue)
        {
            using (var stream = new MemoryStream(contents))
            {
                stream.Position = 0;
                var resizedFile = ResizeImage(stream, nWidth.Value);
                if (resizedFile != null)
                {
                    contents = resizedFile;
                }
            }
        }
        
        context.Response.BinaryWrite(contents);

        context.Response.End();
    }

    /// <summary>
    /// Scales to the requested width and keeps the aspect ratio, rounding the height up. Example:
    /// 800×600 at width 200 gives 600×0.25 = 150; 1000×333 at width 100 gives 33.3, rounded up to
    /// 34. The result is saved in the source image's own format. Any exception, such as a stream
    /// that is not an image or a width that Bitmap rejects, yields null, so callers fall back to
    /// the original bytes.
    /// </summary>
    private byte[] ResizeImage(Stream stream, int nWidth)
    {
        try
        {
            using (var image = Image.FromStream(stream))
            {
                int nHeight = (int)Math.Ceiling(image.Height * ((float)nWidth / (float)image.Width));

                using (var resizedImage = new Bitmap(nWidth, nHeight))
                {
                    using (var g = Graphics.FromImage(resizedImage))
                    {

                        g.DrawImage(image, 0, 0, nWidth, nHeight);
                        using (var byteStream = new MemoryStream())
                        {
                            resizedImage.Save(byteStream, image.RawFormat);
                            return byteStream.ToArray();
                        }
                    }
                }
            }
        }
        catch
        {
            return null;
        }
    }

    #endregion
}
