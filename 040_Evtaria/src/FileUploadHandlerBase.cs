using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Evtaria.Web.UI;
using Resources;

/// <summary>
/// Abstract base class for all HTTP Handler which handles uploaded files from the client.
/// </summary>
public abstract class FileUploadHandlerBase : IHttpHandler, IRequiresSessionState
{
    /// <summary>
    /// Determines wether the file handler can handle the uploaded file
    /// </summary>
    /// <param name="postedFile">The posted file</param>
    /// <param name="content">Uploaded content from the file</param>
    /// <returns>
    /// 	<c>true</c> if the file handler can handle the file. Otherwise <c>false</c>.
    /// </returns>
    protected abstract bool CanHandleFile(System.Web.HttpPostedFile postedFile, byte[] content);

    /// <summary>
    /// Gets the error description for unsupported files.
    /// </summary>
    /// <value>The error description for unsupported files.</value>
    protected virtual string ErrorDescriptionUnsupportedFile
    {
        get { return "Uploaded file type is not supported."; }
    }

    /// <summary>
    /// Gets the server file path where to save the uploaded content.
    /// </summary>
    /// <param name="postedFile">The posted file.</param>
    /// <returns>The file path where to store the uploaded content on the server.</returns>
    protected virtual string GetServerFilePath(HttpPostedFile postedFile)
    {
        // FileInfo is used only to take the bare file name from a name that may include a client
        // path.
        FileInfo fi = new FileInfo(postedFile.FileName);

        // A new GUID prefix keeps two uploads with the same name from overwriting each other, e.g.
        // "<guid>_report.csv".
        return FileContentsManager.GetTempFilePath(string.Format("{0}_{1}", Guid.NewGuid().ToString(), fi.Name));
    }

    /// <summary>
    /// Saves the uploaded file to the given target file.
    /// </summary>
    private void SaveFile(string strFilePath, byte[] content)
    {
        File.WriteAllBytes(strFilePath, content);

    }

    /// <summary>
    /// Reads completely the content of the uploaded file.
    /// </summary>
    private byte[] ReadUploadedFile(HttpPostedFile postedFile)
    {
        using (Stream sourceStream = postedFile.InputStream)
        {
            byte[] content = new byte[sourceStream.Length];
            // Read is repeated until the whole buffer is filled; streams longer than int.MaxValue
            // bytes cannot be held in it.
            int offset = 0;
            while (offset < content.Length)
            {
                int read = sourceStream.Read(content, offset, content.Length - offset);
                if (read <= 0)
                {
                    break;
                }
                offset += read;
            }
            return content;
        }
    }

    #region IHttpHandler Members

    public void ProcessRequest(HttpContext context)
    {
        // Exceptions and status are handled by PerformWebMethodAction, so the client always gets
        // an AjaxResult in JSON with either the result or the error text.
        PageMethodResult result = BasePageSlim.PerformWebMethodAction(
            () => {
                return OnProcessRequest(context);
            }, true);

        if (result.Status == "OK")
        {
            context.Response.Write(
                new AjaxResult(AjaxResultTypes.OK, result.Result).ToString());
        }
        else
        {
            context.Response.Write(
                new AjaxResult(AjaxResultTypes.Error, result.StatusDescription).ToString());
        }
    }

    private PageMethodResult OnProcessRequest(HttpContext context)
    {
        // Exactly one file is accepted; zero files or several files give the generic upload error.
        if (context.Request.Files.Count == 1)
        {
            HttpPostedFile postedFile = context.Request.Files[0];
            string strServerFilePath = GetServerFilePath(postedFile);

            // The whole content is read before CanHandleFile runs, so subclasses can inspect the
            // bytes, and rejected files are never written to disk.
            byte[] content = ReadUploadedFile(postedFile);

            if (!CanHandleFile(postedFile, content))
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, ErrorDescriptionUnsupportedFile);
            }

            SaveFile(strServerFilePath, content);

            UploadedFile file = new UploadedFile(strServerFilePath);
            // Every query string pair is copied onto the uploaded file's parameters, so callers
            // can pass context through the upload URL.
            foreach(string strKey in context.Request.QueryString.Keys)
            {
                string strValue = context.Request.QueryString[strKey];
                file.Parameters.Add(strKey, strValue);
            }

            return new PageMethodResult(PageMethodStatusTypes.OK){ Result = new {file, message = StringTable.FILEUPLOAD_SUCCESS}};
            
        }

        return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.FILEUPLOAD_ERROR);
    }

    public bool IsReusable
    {
        // A new handler instance is used for each request.
        get { return false; }
    }

    #endregion
}
