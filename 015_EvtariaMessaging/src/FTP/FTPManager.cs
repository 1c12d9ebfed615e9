/*
 * Wraps FtpWebRequest to list, download, upload, delete and rename files on an FTP server, with
 * optional SSL and client certificates. Each operation builds its request through the instance
 * CreateFTPRequest, which copies the shared Username, Password, EnableSsl and Timeout settings, so
 * those must be set before any call. Upload streams a local file in 1 MB blocks. After about 20 MB
 * it closes the transfer and reopens it with an append command, retrying failed connects with
 * growing pauses. The host and time of the last confirmed upload are kept in two fields, and these
 * decide whether a failing first connect is retried. FTPProgress carries the counters handed to
 * the caller's progress callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using System.Linq;

namespace Evtaria.Messaging.FTP
{
    /// <summary>
    /// Exception that keeps the FTP status code behind a failed operation; the one-argument
    /// constructor uses the code's enum name as the message text.
    /// </summary>
    public class FtpException : Exception
    {
        public FtpStatusCode FtpStatusCode { get; set; }

        public FtpException(FtpStatusCode errorCode) : base(errorCode.ToString())
        {
            FtpStatusCode = errorCode;
        }

        public FtpException(string strMessage, FtpStatusCode errorCode) : base(strMessage)
        {
            FtpStatusCode = errorCode;
        }

        public FtpException(string strMessage, FtpStatusCode errorCode, Exception exInner) : base(strMessage, exInner)
        {
            FtpStatusCode = errorCode;
        }
    }

    /// <summary>
    /// One entry parsed from a detailed directory listing; Size is 0 for directories, and ToString
    /// gives only Name.
    /// </summary>
    public class FtpFileInfo
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime Modified { get; set; }
        public long Size { get; set; }
        public bool IsDirectory { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class FTPManager : IFtpManager
    {
        public CTraceLogger Logger { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool EnableSsl { get; set; }
        /// <summary>
        /// Certificates in this collection are attached to a request only while EnableSsl is true;
        /// LoadCertificatesFromStore fills it.
        /// </summary>
        public X509CertificateCollection ClientCertificates { get; private set; }
        /// <summary>
        /// Serves as both the connect timeout and the read/write timeout, converted to whole
        /// milliseconds, so the default becomes 30000.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Host and time of the last upload whose server reply confirmed a finished data transfer;
        /// Upload retries a failed first connect only when that same host succeeded less than a
        /// minute ago.
        /// </summary>
        private DateTime m_dtlastSuccessLogin = DateTime.MinValue;
        private string m_strLastSuccessFTPServer;

        public FTPManager(string strUserName, string strPassword)
        {
            Username = strUserName;
            Password = strPassword;
            ClientCertificates = new X509CertificateCollection();
            Logger = CTraceLogger.GetDefaultLogger();
        }

        /// <summary>
        /// Opens the personal (My) store at the given location read-only and appends all its
        /// certificates, so calling twice adds them twice.
        /// </summary>
        public void LoadCertificatesFromStore(StoreLocation location)
        {
            X509Store x509store = new X509Store(location);
            x509store.Open(OpenFlags.ReadOnly);
            ClientCertificates.AddRange(x509store.Certificates);
            x509store.Close();
        }

        /// <summary>
        /// Layers the instance settings on top of the bare request. With SSL on, it also attaches
        /// the client certificates and replaces
        /// ServicePointManager.ServerCertificateValidationCallback, a process-wide static, so
        /// ValidateServerCertificate then judges server certificates for other requests in the
        /// process as well.
        /// </summary>
        private FtpWebRequest CreateFTPRequest(string strURL, string strFtpMethod)
        {
            var objFileReq = CreateFTPRequest(strURL, strFtpMethod, Username, Password);

            objFileReq.EnableSsl = EnableSsl;
            objFileReq.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
            objFileReq.Timeout = (int)Timeout.TotalMilliseconds;
            if (EnableSsl)
            {
                objFileReq.ClientCertificates.AddRange(ClientCertificates);
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
            }
            return objFileReq;
        }

        private static FtpWebRequest CreateFTPRequest(string strURL, string strFtpMethod, string strUsername, string strPassword)
        {
            var objFileReq = (FtpWebRequest)WebRequest.Create(strURL);
            objFileReq.Method = strFtpMethod;
            objFileReq.Credentials = new NetworkCredential(strUsername, strPassword);

            return objFileReq;
        }

        public string[] GetFiles(string strURLDirectory)
		{
			var objFileResp = (FtpWebResponse)CreateFTPRequest(strURLDirectory, WebRequestMethods.Ftp.ListDirectory).GetResponse();
			string response;
			//Create a stream from ftp
			using (var objStream = new StreamReader(objFileResp.GetResponseStream())) {
				response = objStream.ReadToEnd();
				objStream.Close();
			}
			objFileResp.Close();

			// Accepts only 2xx codes (CommandOK is 200) and turns anything else into an
			// FtpException; StatusCode still holds the reply's value after Close.
			if (objFileResp.StatusCode < FtpStatusCode.CommandOK || objFileResp.StatusCode > (FtpStatusCode)299) {
				throw new FtpException(objFileResp.StatusCode);
			}

			// Splitting on Environment.NewLine with empty entries dropped means an empty directory
			// yields an empty array.
			string[] output = response.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Logger.LogDebugFormat("Ftp status: {0}", objFileResp.StatusDescription.TrimEnd('\r', '\n'));

			return output;
		}

		/// <summary>
		/// Reads the whole file as text using StreamReader's default handling: UTF-8 unless a byte
		/// order mark names another encoding.
		/// </summary>
		public string DownloadTextFile(string strURL)
		{
			var objFileReq = CreateFTPRequest(strURL, WebRequestMethods.Ftp.DownloadFile);
			var objFileResp = (FtpWebResponse)objFileReq.GetResponse();
			//Create a stream from ftp
			var objFileStream = objFileResp.GetResponseStream();
			string response = "";
			using (var objStream = new StreamReader(objFileStream)) {
				response = objStream.ReadToEnd();
				objStream.Close();
			}
			objFileStream.Close();
			objFileResp.Close();

            if (objFileResp.StatusCode < FtpStatusCode.CommandOK || objFileResp.StatusCode > (FtpStatusCode)299)
            {
                throw new FtpException(objFileResp.StatusCode);
            }
            Logger.LogDebugFormat("Ftp status: {0}", objFileResp.StatusDescription.TrimEnd('\r', '\n'));
            return response;
		}
		
		/// <summary>
		/// The request stream must be written and closed before GetResponse, since the transfer
		/// result is only available after the data connection ends; the status check matches
		/// GetFiles.
		/// </summary>
		public void UploadTextFile(string strURL, string strContent, Encoding encoding)
		{
			var objFileReq = CreateFTPRequest(strURL, WebRequestMethods.Ftp.UploadFile);
			//Create a stream from ftp
			var objFileStream = objFileReq.GetRequestStream();
			using (var objStream = new StreamWriter(objFileStream, encoding))
			{
				objStream.Write(strContent);
				objStream.Close();
			}
			objFileStream.Close();
			var resp = (FtpWebResponse)objFileReq.GetResponse();
			resp.Close();

			if (resp.StatusCode < FtpStatusCode.CommandOK || resp.StatusCode > (FtpStatusCode)299) {
				throw new FtpException(resp.StatusCode);
			}
			Logger.LogDebugFormat("Ftp status: {0}", resp.StatusDescription.TrimEnd('\r', '\n'));
		}

		/// <summary>
		/// Sends a delete for the single file at strURL and applies the same 2xx check as the other
		/// text operations.
		/// </summary>
		public void DeleteFile(string strURL)
		{
			var objFileReq = CreateFTPRequest(strURL, WebRequestMethods.Ftp.DeleteFile);
			var objFileResp = (FtpWebResponse)objFileReq.GetResponse();
			objFileResp.Close();
			
			if (objFileResp.StatusCode < FtpStatusCode.CommandOK || objFileResp.StatusCode > (FtpStatusCode)299) {
				throw new FtpException(objFileResp.StatusCode);
			}
			Logger.LogDebugFormat("Ftp status: {0}", objFileResp.StatusDescription.TrimEnd('\r', '\n'));
		}

		/// <summary>
		/// strDestFilePath is the full FTP URL of the target file, and progress is called after
		/// every block and every retry. Cancellation stops further blocks but still closes the
		/// transfer and checks the reply, so the server keeps the bytes already sent. If
		/// cancellation happens during the first connect, the method returns without sending
		/// anything.
		/// </summary>
		public void Upload(string strSrcFilePath, string strDestFilePath, Action<FTPProgress> progress = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var strFileName = Path.GetFileName(strSrcFilePath);

            int BUFFER_SIZE = 1048576;					  // Load buffer on 1 MB
            var BUFFER_MAX = 1024l * 1024l * 20l;		// Reconnect if 20MB transferred.
			using (FileStream fs = new FileStream(strSrcFilePath, FileMode.Open))
			{
			byte[] rgbBytes = new byte[BUFFER_SIZE];

			long lFileSize = fs.Length;
			// Example: a 2621440-byte file gives 2 full 1 MB loads and a tail of 524288 bytes.
			long iTotalLoads = lFileSize / BUFFER_SIZE;						// Count of full cycles
			int iTailLoad = Convert.ToInt32(lFileSize - (iTotalLoads * BUFFER_SIZE));	// Tail (last small cycle)
			long lSentMB = lFileSize / 1024 / 1024;								// For logging

			FtpWebRequest ftpUpload = null;
            Stream stmFTPUpload = null;
			var dtStart = DateTime.UtcNow;

			// Retries counts reconnect attempts from both retry loops.
			var progressData = new FTPProgress() { FileSize = lFileSize, Transmitted = 0, Retries = 0 };

			// We need to try connect many times, if an error will occur
			for (int i = 0; ; i++)
			{
				try
				{
					ftpUpload = CreateFTPRequest(strDestFilePath, WebRequestMethods.Ftp.UploadFile);

					ftpUpload.Method = WebRequestMethods.Ftp.UploadFile;
                    ftpUpload.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
                    ftpUpload.Timeout = (int)Timeout.TotalMilliseconds;
                    ftpUpload.UsePassive = true;
                    ftpUpload.KeepAlive = false;
                    ftpUpload.Credentials = new NetworkCredential(Username, Password);
                    ftpUpload.ConnectionGroupName = "kay";
					stmFTPUpload = ftpUpload.GetRequestStream();
                    stmFTPUpload.WriteTimeout = (int)Timeout.TotalMilliseconds;
                }
                catch (Exception)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						iTailLoad = 0;
						break;
					}
					// A failure on the very first attempt is rethrown unless this host accepted a
					// full transfer less than a minute ago; with such a recent success the error
					// is treated as passing and retried.
					if (i == 0 && (m_strLastSuccessFTPServer != ftpUpload.RequestUri.Host || m_dtlastSuccessLogin.AddMinutes(1) < DateTime.UtcNow))
					{
						throw;
					}
					// Failures at i = 0..9 are retried after i*5 seconds (0 s, then 5 s up to 45
					// s); the failure at i = 10, the eleventh attempt, is rethrown.
					if (i > 9)
					{
						throw;
					}
					Thread.Sleep(i * 5000);
					progressData.Retries++;
					// Transmitted is reset because a new upload command starts the remote file
					// again from zero.
					progressData.Transmitted = 0;
					progress?.Invoke(progressData);
					continue;
				}
				break;
			}

            // The stream can only be null here when cancellation ended the connect loop, and in
            // that case nothing has been sent.
            if (stmFTPUpload == null)
            {
                return;
            }

            long lRoundUpload = 0;
            FtpWebResponse response = null;
            // Each pass reads and sends one full 1 MB block; the tail smaller than a block is sent
            // after the loop.
            for (int i = 0; i < iTotalLoads; i++)
            {
                fs.Read(rgbBytes, 0, rgbBytes.Length);
                stmFTPUpload.Write(rgbBytes, 0, rgbBytes.Length);
                lRoundUpload += rgbBytes.Length;

				progressData.Transmitted += rgbBytes.Length;
				progress?.Invoke(progressData);

				if (cancellationToken.IsCancellationRequested)
				{
					iTailLoad = 0;
					break;
				}
				// lRoundUpload counts bytes since the last (re)connect and only exceeds 20 MB
				// after the 21st block, so each FTP command carries 22020096 bytes before the
				// transfer is closed and resumed.
				if (lRoundUpload > BUFFER_MAX)
                {
					// It is a hack, but it works!!!
					// I hate "ProtocolError"...

					if (i < iTotalLoads || iTailLoad > 0)
					{
						// Closing current FTP stream and WebResonse
						stmFTPUpload.Close();
						// Closing the request stream ends this transfer. The server must answer
						// ClosingData (226), or an ApplicationException carries the server's
						// status text.
						response = (FtpWebResponse)ftpUpload.GetResponse();
						if (response.StatusCode != FtpStatusCode.ClosingData)
						{
							throw new ApplicationException(response.StatusDescription);
						}
						// Recording the success here lets a later Upload to this host retry a
						// failing first connect.
						m_dtlastSuccessLogin = DateTime.UtcNow;
						m_strLastSuccessFTPServer = ftpUpload.RequestUri.Host;

						// Create new FTP web request and continuing transmission
						for (int n = 0; ; n++)
						{
							try
							{                        
                                // Continues the same remote file with an append command; fs keeps
                                // its position, so the next block follows the bytes the server
                                // already has.
                                ftpUpload = CreateFTPRequest(strDestFilePath, WebRequestMethods.Ftp.AppendFile);
                                ftpUpload.Method = WebRequestMethods.Ftp.AppendFile;
                                ftpUpload.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
                                ftpUpload.Timeout = (int)Timeout.TotalMilliseconds;
                                ftpUpload.UsePassive = true;
                                ftpUpload.KeepAlive = false;
                                ftpUpload.Credentials = new NetworkCredential(Username, Password);
                                stmFTPUpload = ftpUpload.GetRequestStream();
                                stmFTPUpload.WriteTimeout = (int)Timeout.TotalMilliseconds;
                            }
                            catch (Exception)
							{
								if (cancellationToken.IsCancellationRequested)
								{
									iTailLoad = 0;
									break;
								}
								// Same backoff as the first connect loop, up to n = 10, but with
								// no first-attempt rule and no reset of Transmitted, because
								// appended bytes stay on the server.
								if (n > 9)
								{
									throw;
								}
								Thread.Sleep(n * 5000);
								progressData.Retries++;
								progress?.Invoke(progressData);
								continue;
							}
							break;
						}
						if (cancellationToken.IsCancellationRequested)
						{
							iTailLoad = 0;
							break;
						}
					}

					lRoundUpload = 0;
                }
            }


            // Sends the remaining bytes shorter than a block; iTailLoad is set to 0 on
            // cancellation, so nothing more is written then.
            if (iTailLoad > 0)
            {
                fs.Read(rgbBytes, 0, iTailLoad);
                stmFTPUpload.Write(rgbBytes, 0, iTailLoad);
				
				progressData.Transmitted += iTailLoad;
				progress?.Invoke(progressData);
            }

            fs.Close();
            stmFTPUpload.Close();
            response = (FtpWebResponse)ftpUpload.GetResponse();

            // The final transfer must also end with ClosingData (226) before the success is
            // recorded.
            if (response.StatusCode != FtpStatusCode.ClosingData)
            {
                throw new ApplicationException(response.StatusDescription);
            }

            m_dtlastSuccessLogin = DateTime.UtcNow;
            m_strLastSuccessFTPServer = ftpUpload.RequestUri.Host;
            }
        }

        /// <summary>
        /// Parses a detailed listing whose lines hold a date, a time with AM/PM, then &lt;DIR&gt;
        /// or a size, then the name. Lines in other layouts, such as Unix-style listings, fail the
        /// regex and are skipped, which can give an empty list.
        /// </summary>
        public List<FtpFileInfo> GetFileInfos(string ftpDirPath, string filePattern = null)
        {
            var objFileReq = CreateFTPRequest(ftpDirPath, WebRequestMethods.Ftp.ListDirectoryDetails);

            objFileReq.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            objFileReq.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
            objFileReq.Timeout = (int)Timeout.TotalMilliseconds;
            objFileReq.UsePassive = true;
            objFileReq.KeepAlive = false;
            objFileReq.Credentials = new NetworkCredential(Username, Password);
            objFileReq.ConnectionGroupName = "kay";
            var list = new List<FtpFileInfo>();

            using (var objWebResponse = (FtpWebResponse)objFileReq.GetResponse())
            {
                // Accepts 1xx and 2xx codes and throws ApplicationException otherwise, unlike the
                // 2xx-only check in GetFiles.
                if ((int)objWebResponse.StatusCode < 100 || (int)objWebResponse.StatusCode >= 300)
                {
                    throw new ApplicationException(objWebResponse.StatusDescription);
                }

                using (var objStream = new StreamReader(objWebResponse.GetResponseStream()))
                {
                    // Group 1 is the date and time, group 2 is <DIR> or the size in bytes, and
                    // group 3 is the rest of the line taken as the name, so names may contain
                    // spaces.
                    var regex = new Regex(@"^(\d+-\d+-\d+\s+\d+:\d+(?:AM|PM))\s+(<DIR>|\d+)\s+(.+)$");

                    // List all the files and directories; format: 03-20-12   02:21PM       31177 report.pdf
                    var culture = System.Globalization.CultureInfo.GetCultureInfo("en-us");

                    while (!objStream.EndOfStream)
                    {
                        // Read the file name
                        var line = objStream.ReadLine();
                        var match = regex.Match(line);
                        if (match.Success)
                        {
                            var name = match.Groups[3].Value;

                            if (!string.IsNullOrEmpty(filePattern))
                            {
                                // Turns the wildcard into an anchored, case-insensitive regex:
                                // "*.csv" becomes "^.*[.]csv$", and "?" matches exactly one
                                // character.
                                var rx = new Regex("^" + filePattern.Replace(".", @"[.]").Replace("*", ".*").Replace("?", ".") + "$", RegexOptions.IgnoreCase);

                                if (!rx.IsMatch(name))
                                {
                                    continue;
                                }
                            }

                            // Expects a two-digit year and a 12-hour time with an AM/PM marker
                            // read with en-US designators; a line that matches the regex but not
                            // this exact format throws FormatException.
                            var modified = DateTime.ParseExact(match.Groups[1].Value, "MM-dd-yy  hh:mmtt", culture, System.Globalization.DateTimeStyles.None);
                            var isDirectory = match.Groups[2].Value == "<DIR>";
                            var size = isDirectory ? 0 : long.Parse(match.Groups[2].Value);

                            var fileInfo = new FtpFileInfo()
                            {
                                Name = name,
                                Path = PathCombine(ftpDirPath, name),
                                Modified = modified,
                                IsDirectory = isDirectory,
                                Size = size
                            };
                            list.Add(fileInfo);
                        }
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Sends a rename for PathCombine(ftpDirPath, fileName); fileNameNew goes unchanged into
        /// RenameTo, and 1xx or 2xx replies count as success.
        /// </summary>
        public void RenameFile(string ftpDirPath, string fileName, string fileNameNew)
        {
            var objFileReq = CreateFTPRequest(PathCombine(ftpDirPath, fileName), WebRequestMethods.Ftp.Rename);

            objFileReq.Method = WebRequestMethods.Ftp.Rename;
            objFileReq.RenameTo = fileNameNew;
            objFileReq.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
            objFileReq.Timeout = (int)Timeout.TotalMilliseconds;
            objFileReq.UsePassive = true;
            objFileReq.KeepAlive = false;
            objFileReq.Credentials = new NetworkCredential(Username, Password);
            objFileReq.ConnectionGroupName = "kay";

            using (var objWebResponse = (FtpWebResponse)objFileReq.GetResponse())
            {
                if ((int)objWebResponse.StatusCode < 100 || (int)objWebResponse.StatusCode >= 300)
                {
                    throw new ApplicationException(objWebResponse.StatusDescription);
                }
            }
        }

        /// <summary>
        /// Logs the first chain status entry when it reports an error, then returns true only when
        /// sslPolicyErrors is None.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if(chain != null && chain.ChainStatus != null && chain.ChainStatus.Length > 0 && chain.ChainStatus[0].Status != X509ChainStatusFlags.NoError)
            {
                Logger.LogWarn(chain.ChainStatus[0].StatusInformation.TrimEnd('\r', '\n'));
            }
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                Logger.LogWarn("Server certificate rejected: " + sslPolicyErrors);
                return false;
            }
            Logger.LogInfo("Server certificate accepted.");
            return true;
        }

        public static string PathCombine(string strPath1, string strPath2)
        {
            // Ftp fails to log in if using windows \\ backslashes.
            return Path.Combine(strPath1, strPath2).Replace(Path.DirectorySeparatorChar, '/');
        }
    }

    /// <summary>
    /// Counters for one Upload call, passed by reference to the callback and updated in place
    /// between calls.
    /// </summary>
    public class FTPProgress
    {
        public long FileSize { get; set; }
        public long Transmitted { get; set; }
        public int Retries { get; set; }

        public double Percentages
        {
            get
            {
                // Long integer division done before converting to double, so 3 of 8 bytes gives
                // 300/8 = 37, not 37.5; a FileSize of 0 throws DivideByZeroException.
                return ((Transmitted * 100) / FileSize);
            }
        }
    }
}
