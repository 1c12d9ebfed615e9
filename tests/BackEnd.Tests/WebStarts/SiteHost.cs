using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.WebStarts
{
    /// <summary>
    /// A site folder as a project's build leaves it, served by the web host stand-in as the
    /// README starts it, and the server's side of the site's queues, answering the settings
    /// requests with the database and no licence, and keeping every other message.
    /// </summary>
    internal sealed class SiteHost : IDisposable
    {
        internal const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private readonly Process m_Host;
        private readonly MSMQConnectionStored[] m_Servers;

        /// <summary>
        /// The output folder of a project of the tree, e.g. 038_EvtariaWebServiceEAClientAPIMobi.
        /// </summary>
        internal static string ProjectSite(string strFolder)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", strFolder, "bin", "Debug", "net48"));
        }

        /// <summary>
        /// Queues given as "web:NAME" are a web service's (the server side is taken), others a
        /// module's.
        /// </summary>
        internal SiteHost(string strSite, params string[] aQueues)
        {
            m_Servers = new MSMQConnectionStored[aQueues.Length];
            for (int i = 0; i < aQueues.Length; i++)
            {
                bool bWebService = aQueues[i].StartsWith("web:");
                var server = new MSMQConnectionStored
                {
                    MessageQueueName = bWebService ? aQueues[i].Substring(4) : aQueues[i],
                    HandlerLocation = bWebService ? MessageQueueHandlerLocations.ServerSide : MessageQueueHandlerLocations.ClientSide,
                    MessageQueueScope = MessageQueueScopes.Private,
                    MessageQueueType = MessageQueueTypes.InOut,
                    CreateQueueIfNotExists = true
                };
                server.MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage =>
                    {
                        if (xmlMessage.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings")
                        {
                            CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                                xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"), "ModuleSettings");
                            xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                            server.SendMessage(xmlSettings);
                        }
                        else
                            Received.Enqueue(xmlMessage);
                        return MessageHandlerResults.MessageHandled;
                    }
                };
                server.Init();
                m_Servers[i] = server;
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebHostStandIn.exe"), strSite, Port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            m_Host = Process.Start(info);
            Assert.Contains("Serving", m_Host.StandardOutput.ReadLine());
        }

        internal int Port { get; private set; }

        internal readonly ConcurrentQueue<CXMLMessage> Received = new ConcurrentQueue<CXMLMessage>();

        internal string Url(string strPath)
        {
            return string.Format("http://127.0.0.1:{0}/{1}", Port, strPath);
        }

        public void Dispose()
        {
            m_Host.Kill();
            m_Host.WaitForExit(10000);
            foreach (var server in m_Servers)
                server.Exit();
        }
    }
}
