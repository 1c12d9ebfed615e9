using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.HttpConnectors
{
    /// <summary>
    /// Plays a remote HTTP system (a ServiceNow instance, an SMS finder gateway) on a loopback
    /// port: each request is recorded and answered by the test's handler.
    /// </summary>
    internal sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, Tuple<int, string>> m_handler;
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Authorizations = new List<string>();

        public LoopbackHttpServer(Func<HttpListenerRequest, string, Tuple<int, string>> handler)
        {
            m_handler = handler;
            int nPort;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + nPort + "/";
            m_listener.Prefixes.Add(Url);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch { return; }
                string strBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (Requests)
                {
                    Requests.Add(context.Request.HttpMethod + " " + Uri.UnescapeDataString(context.Request.RawUrl) + (strBody.Length > 0 ? " " + strBody : ""));
                    Authorizations.Add(context.Request.Headers["Authorization"]);
                }
                Tuple<int, string> answer = m_handler(context.Request, strBody);
                byte[] content = Encoding.UTF8.GetBytes(answer.Item2);
                context.Response.StatusCode = answer.Item1;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            }
        }

        public string[] Seen(string strStart)
        {
            lock (Requests)
                return Requests.Where(r => r.StartsWith(strStart)).ToArray();
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
