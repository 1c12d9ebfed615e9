using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.Net
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that records each request and answers it through a handler.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        internal sealed class Request
        {
            public string Method;
            public string Url;
            public NameValueCollection Headers;
            public string Body;
        }

        private readonly HttpListener m_listener = new HttpListener();
        private readonly Action<Request, HttpListenerResponse> m_handler;
        public readonly List<Request> Requests = new List<Request>();
        public readonly string BaseUrl;

        public LoopbackServer(Action<Request, HttpListenerResponse> handler)
        {
            m_handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + nPort + "/";
            m_listener.Prefixes.Add(BaseUrl);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = new Request
            {
                Method = context.Request.HttpMethod,
                Url = context.Request.RawUrl,
                Headers = new NameValueCollection(context.Request.Headers),
                Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()
            };
            lock (Requests) Requests.Add(request);
            try
            {
                m_handler(request, context.Response);
                context.Response.Close();
            }
            catch
            {
                // The client may have given up on the request already.
            }
        }

        public static void Reply(HttpListenerResponse response, int nStatus, string strBody, string strContentType = "application/json")
        {
            response.StatusCode = nStatus;
            response.ContentType = strContentType;
            var bBody = Encoding.UTF8.GetBytes(strBody ?? "");
            response.ContentLength64 = bBody.Length;
            response.OutputStream.Write(bBody, 0, bBody.Length);
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
