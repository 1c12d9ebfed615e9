/*
 * Rebuilds an incoming ASP.NET request as an outgoing HttpWebRequest and relays the upstream
 * answer into the current response. The constructor copies method, length, type and unrestricted
 * headers, and it already sends the body, so ForwardRequestAndDigestResponse only fetches and
 * relays the response. Both directions pass through CopyStreamData, which buffers the whole body
 * in memory before writing it. At DEBUG level it also logs that body as text.
 */
#region Using - Namespaces

using System;
using System.Web;
using System.Net;
using System.IO;

using Evtaria.Common.Logging;
using System.IO.Compression;
using System.Text;

#endregion

namespace Evtaria.WebService.Proxy.Http
{
    public class HTTPRequest
    {

        #region Variables (2) 

        /// <summary>
        /// Chunk size for reads when the content length is not known.
        /// </summary>
        private const int STREAM_BUFFER_SIZE = 8096;
        private WebRequest m_WebRequest;
        #endregion Variables 

        #region Properties (1) 

        public WebRequest WebRequest
        {
            get { return m_WebRequest; }
            set { m_WebRequest = value; }
        }

        #endregion Properties 

        #region Constructors (1) 

        public HTTPRequest(HttpRequest incomingRequest, string strTargetUrl)
        {
            Evtaria.WebService.Proxy.LogManager.Logger.LogDebugFormat("Creating request for {0}", strTargetUrl);
            m_WebRequest = WebRequest.Create(strTargetUrl);

            HttpWebRequest myHttpWebRequest = (HttpWebRequest)m_WebRequest;
            myHttpWebRequest.Method = incomingRequest.HttpMethod;
            myHttpWebRequest.ContentLength = incomingRequest.ContentLength;
            myHttpWebRequest.ContentType = incomingRequest.ContentType;
            myHttpWebRequest.UserAgent = incomingRequest.UserAgent;
            myHttpWebRequest.Accept = incomingRequest.Headers["Accept"];
            myHttpWebRequest.Referer = incomingRequest.Headers["Referer"];

            string strConnection = incomingRequest.Headers["Connection"];
            // Connection is a restricted header and cannot be added in the loop below, so its
            // Keep-Alive value is mapped onto the property here.
            if (!String.IsNullOrEmpty(strConnection) && strConnection.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
            {
                myHttpWebRequest.KeepAlive = true;
            }

            Evtaria.WebService.Proxy.LogManager.Logger.LogDebugFormat("Request headers: {0}", HttpUtility.UrlDecode(incomingRequest.Headers.ToString()));

            // add all custom TargetReceiverHeaders if possible
            foreach (string strHeader in incomingRequest.Headers.Keys)
            {
                // Restricted headers such as Host, Content-Type, User-Agent, Accept, Referer and
                // Connection cannot go through Headers.Add. The ones the proxy needs are set
                // through properties above, and all other restricted headers are dropped except
                // If-Modified-Since; Host therefore comes from the target URL.
                if (WebHeaderCollection.IsRestricted(strHeader))
                {
                    Evtaria.WebService.Proxy.LogManager.Logger.LogDebugFormat("Restricted header: {0}", strHeader);
                    if (strHeader.Equals("If-Modified-Since", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // DateTime.Parse throws on a malformed date. The exception leaves the
                        // constructor and is turned into a 500 response by the catch in
                        // IISHandler.ProcessRequest.
                        myHttpWebRequest.IfModifiedSince = DateTime.Parse(incomingRequest.Headers[strHeader]);
                    }
                }
                else
                {
                    m_WebRequest.Headers.Add(strHeader, incomingRequest.Headers[strHeader]);
                }
            }

            // add post body if necessary
            if (m_WebRequest.ContentLength > 0)
            {
                LogManager.Logger.LogDebug("Transferring old request stream to proxy stream...");

                Stream sourceStream = incomingRequest.InputStream;
                Stream destinationStream = m_WebRequest.GetRequestStream();
                // The body is written here, before GetResponse is ever called. The copy is bounded
                // by the declared length, so a 1200-byte body is read with one 1200-byte buffer.
                CopyStreamData(ref sourceStream, ref destinationStream, m_WebRequest.ContentLength, false);
                
                LogManager.Logger.LogDebug("Proxy request complete");
            }
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (1) 

        public void ForwardRequestAndDigestResponse(ref HttpContext context)
        {
            // Sends the prepared request and writes the upstream answer into the current response:
            // status, content type, filtered headers and body. Error statuses such as 404 or 500
            // are relayed like successes.
            WebResponse myHttpWebResponse = null;

            // get the proxy response
            try
            {
                LogManager.Logger.LogDebug("Getting proxy response");
                myHttpWebResponse = m_WebRequest.GetResponse();
            }
            catch (WebException webex)
            {
                // An HTTP error status arrives as a WebException that still carries the response.
                // Connection failures, timeouts and rejected certificates carry none, which leaves
                // null.
                myHttpWebResponse = webex.Response;
            }

            // write the proxy response back to the original reponse
            if (myHttpWebResponse as HttpWebResponse != null)
            {
                HttpWebResponse proxyResponse = (HttpWebResponse)myHttpWebResponse;

                // set basic attributes
                context.Response.StatusCode = (int)proxyResponse.StatusCode;
                context.Response.StatusDescription = proxyResponse.StatusDescription;
                context.Response.ContentType = proxyResponse.ContentType;

                LogManager.Logger.LogDebugFormat("Response for proxy request: StatusCode - {0}; StatusDescription - {1}; ContentType - {2}",
                    proxyResponse.StatusCode, proxyResponse.StatusDescription, proxyResponse.ContentType);

                // Tracks a gzip Content-Encoding only for the debug dump in CopyStreamData. The
                // body itself is relayed unchanged and the header passes through, so the client
                // does the decompressing.
                bool bResponseCompressed = false;

                // set headers
                foreach (string strHeader in proxyResponse.Headers.Keys)
                {
                    // compare case insensitive so headers like x-powered-by and X-Powered-By are treated the same
                    if (WebHeaderCollection.IsRestricted(strHeader, true) || strHeader.Equals("server", StringComparison.OrdinalIgnoreCase) || strHeader.Equals("x-powered-by", StringComparison.OrdinalIgnoreCase))
                    {
                        // Restricted response headers are left for ASP.NET to produce. Server and
                        // X-Powered-By are withheld so the upstream's server identification does
                        // not reach the client.
                        LogManager.Logger.LogDebugFormat("Not transmitting header {0} - {1}", strHeader, proxyResponse.Headers[strHeader]);
                        continue;
                    }

                    // compare case insensitive so headers like content-encoding and Content-Encoding are treated the same
                    if (strHeader != null && strHeader.Equals("Content-Encoding", StringComparison.InvariantCultureIgnoreCase))
                        bResponseCompressed = ((proxyResponse.Headers[strHeader] != null) &&
                            (proxyResponse.Headers[strHeader].Equals("gzip", StringComparison.InvariantCultureIgnoreCase)));

                    LogManager.Logger.LogDebugFormat("Transmitting header {0} - {1}", strHeader, proxyResponse.Headers[strHeader]);

                    
                    context.Response.Headers.Add(strHeader, proxyResponse.Headers[strHeader]);
                }

                // set body if necessary
                if (proxyResponse.ContentLength != 0)
                {
                    // ContentLength is -1 when the upstream sends no length, as with chunked
                    // transfer. Such bodies still reach this branch and are read until the stream
                    // ends.
                    LogManager.Logger.LogDebug("Copying proxy content to response stream");

                    Stream sourceStream = proxyResponse.GetResponseStream();
                    Stream destinationStream = context.Response.OutputStream;
                    CopyStreamData(ref sourceStream, ref destinationStream, proxyResponse.ContentLength, bResponseCompressed);
                }
                else
                {
                    LogManager.Logger.LogError("No body response to transmit.");
                }
                }
            else
            {
                LogManager.Logger.LogError("No response received for proxy request.");
            }

            // The upstream response keeps its connection until it is closed.
            if (myHttpWebResponse != null)
            {
                myHttpWebResponse.Close();
            }
        }

        // Private Methods (1) 

        private void CopyStreamData(ref Stream streamSource, ref Stream streamDest, long lContentLen, bool bResponseCompressed)
        {
            // Picks one buffer size for the whole copy. A known length of 1500 gives a 1500-byte
            // buffer read once, and an unknown length of -1 gives 8096-byte reads. A length above
            // int.MaxValue is clamped to int.MaxValue.
            int iStreamBuffSize = STREAM_BUFFER_SIZE;
            if (lContentLen > int.MaxValue)
                iStreamBuffSize = int.MaxValue;
            else if (lContentLen >= 0)
                iStreamBuffSize = Convert.ToInt32(lContentLen);

            byte[] data = null;
            using (MemoryStream tempStream = new MemoryStream())
            {
                int iRead = 0;
                long lTotalRead=0;
                
                // stream read is not guaranteed to read all data from stream, solution: always read same (calculated) amount of bytes in loop

                do
                {
                    byte[] byteBuffer = new byte[iStreamBuffSize];
                    iRead = streamSource.Read(byteBuffer, 0, iStreamBuffSize);
                    tempStream.Write(byteBuffer, 0, iRead);

                    // The loop stops when the total equals the declared length or when Read
                    // returns 0. With a length of -1 the total never matches, so only the end of
                    // the stream ends it; short reads simply cost more passes, and nothing reaches
                    // the destination until all bytes are held in tempStream.
                    lTotalRead += iRead;
                }
                while (lTotalRead!=lContentLen && streamSource.CanRead && iRead > 0);

                data = tempStream.ToArray();
            }

            // When the destination refuses writes, the buffered body is discarded after logging.
            // The caller carries on as if the body had been copied.
            if(!streamDest.CanWrite)
            {
                LogManager.Logger.LogError("Destination stream cannot be written to.");
                return;
            }

            // The body dump runs only at DEBUG level. Any failure in it is logged and swallowed,
            // so it never stops the write below.
            if (LogManager.Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
            {
                try
                {
                    
                    if (bResponseCompressed)
                    {
                        LogManager.Logger.LogDebug("Response is compressed. Decompressing...");
                        using (MemoryStream memStreamDecompressed = new MemoryStream())
                        { 
                            using (MemoryStream ms = new MemoryStream(data)) 
                            { 
                                ms.Position=0;
                                // Decompression works on a copy of the buffer for logging only.
                                // The data array keeps the gzip bytes, and those are what get
                                // written out.
                                using (Stream decompressionStream = new GZipStream(ms, CompressionMode.Decompress)) 
                                { 
                                    byte[] buffer = new byte[1024]; 
                                    int nRead; 
                                    while ((nRead = decompressionStream.Read(buffer, 0, buffer.Length)) > 0) 
                                        memStreamDecompressed.Write(buffer, 0, nRead);
                                }
                            }
                            memStreamDecompressed.Position=0;
                            string strContent = Encoding.UTF8.GetString(memStreamDecompressed.ToArray());
                            LogManager.Logger.LogDebugFormat("Stream details: {0}", strContent);
                        }
                    }
                    else
                    {
                        string strContent = Encoding.UTF8.GetString(data);
                        LogManager.Logger.LogDebugFormat("Stream details: {0}", strContent);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Logger.LogErrorFormat("Error getting stream info: {0}", LogManager.Logger.FormatExceptionLogString(ex));
                }
            }

            // Writes the buffered body in one call. On the request side this fills the upstream
            // request stream; on the response side it fills the ASP.NET output stream.
            streamDest.Write(data, 0, data.Length);
        }

        #endregion Methods 


    }
}
