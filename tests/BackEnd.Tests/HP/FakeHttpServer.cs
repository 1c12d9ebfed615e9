using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.HP
{
    /// <summary>
    /// Plays an HP server on loopback: each request is recorded and answered by the given handler
    /// with a status code and a body.
    /// </summary>
    internal sealed class FakeHttpServer : IDisposable
    {
        public sealed class Request
        {
            public string Method;
            public string PathAndQuery;
            public string Authorization;
            public string SoapAction;
            public string Body;
        }

        private readonly HttpListener m_listener = new HttpListener();
        private readonly Func<Request, Tuple<int, string>> m_handler;
        private readonly List<Request> m_listRequests = new List<Request>();

        public int Port { get; }

        public FakeHttpServer(Func<Request, Tuple<int, string>> handler, string strContentType = "application/json")
        {
            m_handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            m_listener.Start();
            new Thread(() => Serve(strContentType)) { IsBackground = true }.Start();
        }

        private void Serve(string strContentType)
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Authorization = context.Request.Headers["Authorization"],
                    SoapAction = context.Request.Headers["SOAPAction"],
                };
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    request.Body = reader.ReadToEnd();
                lock (m_listRequests)
                    m_listRequests.Add(request);
                Tuple<int, string> answer = m_handler(request);
                byte[] body = Encoding.UTF8.GetBytes(answer.Item2 ?? "");
                context.Response.StatusCode = answer.Item1;
                context.Response.ContentType = strContentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public Request[] Requests
        {
            get { lock (m_listRequests) return m_listRequests.ToArray(); }
        }

        public void Dispose()
        {
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
