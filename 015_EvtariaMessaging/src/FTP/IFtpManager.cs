using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Xml;


namespace Evtaria.Messaging.FTP
{

    public interface IFtpManager
    {
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        CTraceLogger Logger { get; set; }

        /// <summary>
        /// Timeout for request in milliseconds.
        /// </summary>
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// Each operation takes a full FTP URL or directory path and is bounded by Timeout.
        /// </summary>
        void DeleteFile(string strURL);

        /// <summary>
        /// Retrieves the file from the specified url, read and return contents.
        /// </summary>
        /// <param name="strURL">File url to download.</param>
        string DownloadTextFile(string strURL);

        /// <summary>
        /// A null pattern applies no name filter.
        /// </summary>
        List<FtpFileInfo> GetFileInfos(string ftpDirPath, string filePattern = null);

        string[] GetFiles(string strURLDirectory);

        void RenameFile(string ftpDirPath, string fileName, string fileNameNew);

        /// <summary>
        /// Progress is reported through the optional callback, and the token may cancel the upload
        /// part way.
        /// </summary>
        void Upload(string strSrcFilePath, string strDestFilePath, Action<FTPProgress> progress = null, CancellationToken cancellationToken = default(CancellationToken));

        void UploadTextFile(string strURL, string strContent, Encoding encoding);
    }
}
