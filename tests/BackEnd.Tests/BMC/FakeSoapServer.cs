using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BackEnd.Tests.BMC
{
    /// <summary>
    /// Plays a BMC server's SOAP web services on a free loopback port: each request's SOAPAction
    /// and body are kept, and the answer is what the test's function returns for them.
    /// </summary>
    internal sealed class FakeSoapServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Func<string, string, string> m_answer;
        private readonly List<string> m_listBodies = new List<string>();

        public int Port { get; }

        public FakeSoapServer(Func<string, string, string> answer)
        {
            m_answer = answer;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string[] Bodies
        {
            get { lock (m_listBodies) return m_listBodies.ToArray(); }
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                string strBody;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    strBody = reader.ReadToEnd();
                lock (m_listBodies) m_listBodies.Add(strBody);
                string strAction = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                string strAnswer = m_answer(strAction, strBody);
                // a SOAP fault goes back with status 500, as the server sends it
                context.Response.StatusCode = strAnswer.Contains(":Fault>") ? 500 : 200;
                context.Response.ContentType = "text/xml; charset=utf-8";
                // each request comes on a connection of its own, so a TLS front checks each one
                context.Response.KeepAlive = false;
                byte[] answer = Encoding.UTF8.GetBytes(strAnswer);
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public static string Envelope(string strBody)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>"
                + strBody + "</soapenv:Body></soapenv:Envelope>";
        }

        public static string Fault(string strMessage)
        {
            return Envelope("<soapenv:Fault><faultcode>soapenv:Server.userException</faultcode><faultstring>" + strMessage + "</faultstring></soapenv:Fault>");
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
