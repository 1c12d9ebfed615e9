// Stands in for IIS, which hosts the web services (xsp4 from Debian fails under this Mono: the TLS
// types it names were removed from Mono.Security). A plain stand-in: it hosts one ASP.NET site
// folder (pages and Web.config at the top, assemblies in bin/) on a loopback address; an
// HttpListener takes each request and hands it to ASP.NET's HttpRuntime in the site's domain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHostStandIn
{
    static class Program
    {
        /// <summary>
        /// WebHostStandIn.exe SITEFOLDER PORT; runs until killed.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: WebHostStandIn.exe <site folder> <port>");
                return 2;
            }
            string strRoot = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // ASP.NET loads the host type in the site's domain from the site's bin folder.
            string strSelf = typeof(Program).Assembly.Location;
            string strSelfInBin = Path.Combine(strRoot, "bin", Path.GetFileName(strSelf));
            if (!string.Equals(Path.GetFullPath(strSelf), Path.GetFullPath(strSelfInBin)))
            {
                File.Copy(strSelf, strSelfInBin, true);
            }

            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", strRoot);
            string strPrefix = string.Format("http://127.0.0.1:{0}/", args[1]);
            host.Listen(strPrefix, strRoot);
            Console.WriteLine("Serving {0} on {1}", strRoot, strPrefix);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>
    /// Lives in the site's domain and hands each request to HttpRuntime.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        private HttpListener m_Listener;

        public void Listen(string strPrefix, string strRoot)
        {
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(strPrefix);
            m_Listener.Start();
            new Thread(() =>
            {
                while (m_Listener.IsListening)
                {
                    HttpListenerContext context = m_Listener.GetContext();
                    // Each request runs on a thread of its own. Mono keeps a thread's abort state
                    // past the request: once a caught exception has set the point up to which an
                    // abort is raised again, a catch below it swallows Response.End's abort, which
                    // then stays pending; on a pool thread it went off in a later request, whose
                    // page then failed ("Unable to reset abort because no abort was requested").
                    new Thread(() => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context, strRoot))) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// One request: read from the listener's request, the response kept until the end and then
    /// written whole.
    /// </summary>
    class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext m_Context;
        private readonly string m_strRoot;
        private readonly MemoryStream m_Body = new MemoryStream();
        private readonly List<KeyValuePair<string, string>> m_listHeaders = new List<KeyValuePair<string, string>>();
        private int m_nStatus = 200;
        private string m_strStatus = "OK";

        public ListenerWorkerRequest(HttpListenerContext context, string strRoot)
        {
            m_Context = context;
            m_strRoot = strRoot;
        }

        private HttpListenerRequest Request { get { return m_Context.Request; } }

        public override string GetUriPath() { return Request.Url.AbsolutePath; }
        public override string GetQueryString() { return Request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return Request.RawUrl; }
        public override string GetHttpVerbName() { return Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + Request.ProtocolVersion; }
        public override string GetRemoteAddress() { return Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return Request.LocalEndPoint.Port; }
        public override string GetServerName() { return Request.Url.Host; }
        public override string GetAppPath() { return "/"; }
        public override string GetAppPathTranslated() { return m_strRoot; }
        public override string GetFilePath() { return GetUriPath().Substring(0, PathInfoStart()); }
        public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
        public override string GetPathInfo() { return GetUriPath().Substring(PathInfoStart()); }

        /// <summary>
        /// Where the path info begins: after the first part of the path that is a file of the site
        /// ("/pages/Login.aspx/CompleteLogin": a page method of Login.aspx); the path's end if none is.
        /// </summary>
        private int PathInfoStart()
        {
            string strPath = GetUriPath();
            for (int nSlash = strPath.IndexOf('/', 1); nSlash > 0; nSlash = strPath.IndexOf('/', nSlash + 1))
            {
                if (File.Exists(MapPath(strPath.Substring(0, nSlash))))
                    return nSlash;
            }
            return strPath.Length;
        }
        public override string MapPath(string strVirtualPath)
        {
            return Path.Combine(m_strRoot, strVirtualPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string strName)
        {
            return Request.Headers[strName];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var listHeaders = new List<string[]>();
            foreach (string strName in Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(strName) < 0)
                    listHeaders.Add(new string[] { strName, Request.Headers[strName] });
            }
            return listHeaders.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return null; }
        public override bool IsEntireEntityBodyIsPreloaded() { return false; }
        public override int GetTotalEntityBodyLength() { return (int)Math.Max(0, Request.ContentLength64); }
        public override int ReadEntityBody(byte[] buffer, int size) { return Request.InputStream.Read(buffer, 0, size); }
        public override int ReadEntityBody(byte[] buffer, int offset, int size) { return Request.InputStream.Read(buffer, offset, size); }

        public override void SendStatus(int nStatusCode, string strStatusDescription)
        {
            m_nStatus = nStatusCode;
            m_strStatus = strStatusDescription;
        }

        public override void SendKnownResponseHeader(int index, string strValue)
        {
            m_listHeaders.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), strValue));
        }

        public override void SendUnknownResponseHeader(string strName, string strValue)
        {
            m_listHeaders.Add(new KeyValuePair<string, string>(strName, strValue));
        }

        public override void SendResponseFromMemory(byte[] data, int length) { m_Body.Write(data, 0, length); }

        public override void SendResponseFromFile(string strFileName, long offset, long length)
        {
            using (FileStream fs = File.OpenRead(strFileName))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                byte[] data = new byte[length];
                SendResponseFromMemory(data, fs.Read(data, 0, data.Length));
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException();
        }

        public override void FlushResponse(bool bFinalFlush) { }

        public override void EndOfRequest()
        {
            HttpListenerResponse response = m_Context.Response;
            try
            {
                response.StatusCode = m_nStatus;
                response.StatusDescription = m_strStatus;
                // A response flushed before its end was sent chunked: the listener frames the
                // body itself, so only the chunks' data is kept.
                byte[] body = m_Body.ToArray();
                if (m_listHeaders.Exists(header => header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                                                   && header.Value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0))
                    body = Unchunk(body);
                foreach (var header in m_listHeaders)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = header.Value;
                    else if (!header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                             && !header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                        response.AppendHeader(header.Key, header.Value);    // each cookie a Set-Cookie of its own
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (ObjectDisposedException)
            {
                // The listener answered the request itself already (411 for a body without a
                // length).
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// The data of a chunked body: each chunk is its size in hex, CRLF, the data and CRLF; the
        /// chunk of size 0 ends it.
        /// </summary>
        private static byte[] Unchunk(byte[] chunked)
        {
            var data = new MemoryStream();
            int nPos = 0;
            while (nPos < chunked.Length)
            {
                while (nPos < chunked.Length && (chunked[nPos] == '\r' || chunked[nPos] == '\n'))
                    nPos++;
                int nLineEnd = Array.IndexOf(chunked, (byte)'\r', nPos);
                if (nLineEnd < 0)
                    break;
                int nSize = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(chunked, nPos, nLineEnd - nPos).Split(';')[0].Trim(), 16);
                if (nSize == 0)
                    break;
                nPos = nLineEnd + 2;
                data.Write(chunked, nPos, Math.Min(nSize, chunked.Length - nPos));
                nPos += nSize;
            }
            return data.ToArray();
        }
    }
}
