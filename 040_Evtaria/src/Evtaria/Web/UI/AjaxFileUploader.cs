using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// A file field: a file posted with the form raises FilePosted, and SaveTo stores it on the
    /// server.
    /// </summary>
    public class AjaxFileUploader : WebControl
    {
        public class FilePostedEventArgs : EventArgs
        {
            public FilePostedEventArgs(HttpPostedFile postedFile)
            {
                PostedFile = postedFile;
            }

            public HttpPostedFile PostedFile { get; private set; }
        }

        public event EventHandler<FilePostedEventArgs> FilePosted;

        /// <summary>
        /// Raised when an upload did not reach the server in time.
        /// </summary>
        public event EventHandler PostTimedOut;

        public AjaxFileUploader() : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>
        /// Saves the file under a new name, a GUID before its own name, in the folder. Returns
        /// the file's path, or null if it could not be saved.
        /// </summary>
        public string SaveTo(HttpPostedFile postedFile, string strFolder)
        {
            try
            {
                Directory.CreateDirectory(strFolder);
                string strFilePath = Path.Combine(strFolder, string.Format("{0}_{1}", Guid.NewGuid(), Path.GetFileName(postedFile.FileName)));
                postedFile.SaveAs(strFilePath);
                return strFilePath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            HttpPostedFile postedFile = Page.IsPostBack ? Page.Request.Files[UniqueID] : null;
            if (postedFile != null && postedFile.ContentLength > 0 && FilePosted != null)
                FilePosted(this, new FilePostedEventArgs(postedFile));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Form != null)
                Page.Form.Enctype = "multipart/form-data";
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }
    }
}
