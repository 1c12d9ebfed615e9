// Stands in for the Enterprise Alert server's "Internal MQ Manager", which the modules ask for
// their settings on start and hand their events to; the server is not part of this code. A plain
// stand-in: on each module queue it is given it answers GetModuleSettings with the same settings
// (the MMEA database connection string, "Licensed" 0 and no licence), refuses every configuration
// request (no component stands behind it), and prints every other message a module hands on.
// Each line it reads from its standard input is a message the server sends to the first module
// queue (e.g. an event for a channel module to hand on). A queue given as "web:NAME" is a web
// service's: the web services are the client side of their queue, so the stand-in takes the
// server side there.
// The settings name $TMP/Attachments as the attachment directory. As the server keeps its
// instance alive, the stand-in marks this machine's row of Instances alive every 10 s while it runs.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Messaging;
using System.Threading;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;

namespace ServerStandIn
{
    static class Program
    {
        /// <summary>
        /// ServerStandIn.exe "DB connection string" queue [queue...], e.g. mmsnmpconnector mmevents
        /// or web:mmwebservice;
        /// runs until killed, sending each message that a line of its input holds.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ServerStandIn.exe <DB connection string> <module queue> [<module queue> ...]");
                return 2;
            }

            var listConnections = new List<MSMQConnectionStored>();
            for (int i = 1; i < args.Length; i++)
            {
                bool bWebService = args[i].StartsWith("web:");
                var connection = new MSMQConnectionStored
                {
                    MessageQueueName = bWebService ? args[i].Substring(4) : args[i],
                    HandlerLocation = bWebService ? MessageQueueHandlerLocations.ServerSide : MessageQueueHandlerLocations.ClientSide,
                    MessageQueueScope = MessageQueueScopes.Private,
                    MessageQueueType = MessageQueueTypes.InOut,
                    CreateQueueIfNotExists = true
                };
                connection.MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage => Handle(connection, xmlMessage, args[0])
                };
                connection.Init();
                // The module opens only queues that exist; Mono's RabbitMQ provider declares a queue
                // on its first use, so the one the module reads from is touched here.
                using (var queueOut = new MessageQueue(@".\Private$\" + connection.MessageQueueNameOut))
                {
                    try { queueOut.Peek(TimeSpan.Zero); }
                    catch (MessageQueueException) { }
                }
                listConnections.Add(connection);
                Console.WriteLine("Listening on {0} (reading {1}, answering into {2}).", args[i], connection.MessageQueueNameIn, connection.MessageQueueNameOut);
            }

            var timerAlive = new Timer(state => KeepInstanceAlive(args[0]), null, 0, 10000);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                if (strLine.Trim().Length > 0)
                    listConnections[0].SendMessage(new CXMLMessage(strLine));
            }

            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(timerAlive);
            return 0;
        }

        private static void KeepInstanceAlive(string strDBConnectionString)
        {
            try
            {
                using (var conn = new OdbcConnection(strDBConnectionString))
                using (var cmd = new OdbcCommand("UPDATE [Instances] SET [StatusInt] = 1, [LastAliveTimestamp] = UTC_TIMESTAMP(3) WHERE [HostName] = ?", conn))
                {
                    cmd.Parameters.Add("@HostName", OdbcType.VarChar, 255).Value = Environment.MachineName;
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Keeping the instance alive failed: {0}", ex.Message);
            }
        }

        private static MessageHandlerResults Handle(MSMQConnectionStored connection, CXMLMessage xmlMessage, string strDBConnectionString)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "command"
                && xmlMessage.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings")
            {
                string strModule = xmlMessage.GetNodeValue("mm_message/mm_header/@service_from");
                CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"), strModule, "ModuleSettings");
                xmlSettings.PutCommandParameter("DBConnectionString", strDBConnectionString);
                xmlSettings.PutCommandParameter("Licensed", "0");
                xmlSettings.PutCommandParameter("AttachmentDir", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Attachments"));
                connection.SendMessage(xmlSettings);
                Console.WriteLine("Module settings sent to {0}.", strModule);
            }
            else if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "config"
                && xmlMessage.GetNodeValue("mm_message/mm_config/@type") == "request")
            {
                // No component stands behind the stand-in: a configuration request (the portal's
                // licence information from "Internal Information Manager" among them) is refused.
                connection.SendMessage(CXMLMessage.CreateConfigResult(xmlMessage, "error", "The component is not available."));
                Console.WriteLine("Configuration request for {0} refused.", xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"));
            }
            else
            {
                Console.WriteLine(xmlMessage.GetXml());
            }
            return MessageHandlerResults.MessageHandled;
        }
    }
}
