using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Mail;
using Evtaria.Modules;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.EmailModule;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.EmailExchange
{
    [Collection("EmailMainModule")]
    public class ExchangeClientTests
    {
        private const string ODBC = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        /// <summary>
        /// The client runs in an application domain of its own; the data layer's reference to
        /// Json.NET is resolved here first (see the e-mail module's tests).
        /// </summary>
        static ExchangeClientTests()
        {
            new ConfigObject().ToJObject();
        }

        /// <summary>
        /// An Exchange service on the stand-in's mailbox of strAddress, as its configuration would
        /// set it up, with its client loaded; the mailbox was read before, so new mails are handed on.
        /// </summary>
        private static EmailSubService Service(string strAddress, Dictionary<string, object> dictParams, out MailBox mailBox)
        {
            BaseDataManager.SetDatabaseConnection(ODBC, true);
            mailBox = MailManager.CreateMailBox(strAddress, (int)MailProtocols.Exchange, "Inbox", 0);
            mailBox.LastReadReceived = DateTime.Now.Date.AddDays(-1);
            MailManager.UpdateMailBox(mailBox);
            EmailMainModule.Instance.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EmailMainModule.Instance.ModuleSettings.DBConnectionString = ODBC;
            var service = new EmailSubService { MainModule = EmailMainModule.Instance, Name = "Exchange " + strAddress, IsActive = true };
            service.ConnectionType = ConnectionTypes.Exchange;
            ConfigObject config = service.ClientConfig;
            var dictValues = new Dictionary<string, object>
            {
                ["EwsVersion"] = 1, ["EwsCredentialsType"] = 0, ["EwsAddress"] = strAddress, ["EwsUserName"] = "alerts", ["EwsPassword"] = "secret",
                ["EwsServer"] = "localhost", ["EwsDefRcptDomain"] = "example.org", ["EwsEmailFolder"] = "Inbox", ["EwsReadMethod"] = 1,
                ["EwsReadInterval"] = 1, ["EwsFrequency"] = 1, ["EwsPushTimeout"] = 30, ["EwsAfterMailReceived"] = 1, ["EwsSaveCopy"] = true
            };
            foreach (var param in dictParams)
                dictValues[param.Key] = param.Value;
            foreach (ConfigParam param in config.Parameters.Where(p => dictValues.ContainsKey(p.Name)))
                param.Value = dictValues[param.Name];
            typeof(EmailSubService).GetMethod("AfterConfigure", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { true });
            return service;
        }

        private static string Inbox(string strAddress)
        {
            string strInbox = Path.Combine(Path.GetTempPath(), "ExchangeStandIn", strAddress, "Inbox");
            Directory.CreateDirectory(strInbox);
            return strInbox;
        }

        private static void WaitForHealth(EmailSubService service, ServiceHealths health)
        {
            for (int i = 0; i < 300 && service.ServiceStatus.ServiceHealth != health; i++)
                Thread.Sleep(100);
            Assert.True(health == service.ServiceStatus.ServiceHealth, service.ServiceStatus.MessageStringTableKey + " " + service.ServiceStatus.LastException);
        }

        private static CXMLMessage WaitForInbound(RecordingCommunicator recorder, string strSubject)
        {
            return recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@subtype") == "inbound"
                && m.GetNodeValue("mm_message/mm_header/@subject") == strSubject, 30000);
        }

        [Fact]
        public void MailsInTheInboxAreHandedOnAndAMessageIsSentThroughExchange()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            string strAddress = "alerts-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
            string strBob = "bob-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.WriteAllText(Path.Combine(Inbox(strAddress), "disk.eml"), "From: Carol <carol@example.net>\nTo: " + strAddress + "\nSubject: Disk full\n\nDisk C: on srv1 is full.");
            EmailSubService service = Service(strAddress, new Dictionary<string, object>(), out MailBox mailBox);
            service.StartService(true);
            try
            {
                WaitForHealth(service, ServiceHealths.OK);
                // The mail there at the start is read at once, one put there later by the polling.
                CXMLMessage inbound = WaitForInbound(recorder, "Disk full");
                Assert.NotNull(inbound);
                Assert.Equal("carol@example.net", inbound.GetNodeValue("mm_message/mm_header/@from"));
                Assert.Contains("Disk C: on srv1 is full.", inbound.GetNodeValue("mm_message/mm_body"));
                File.WriteAllText(Path.Combine(Inbox(strAddress), "printer.eml"), "From: dave@example.net\nTo: " + strAddress + "\nSubject: Printer jammed\n\nPrinter 3 is jammed.");
                Assert.NotNull(WaitForInbound(recorder, "Printer jammed"));
                // Each mail handed on is marked read in the mailbox.
                Assert.Contains("X-Read: True", File.ReadAllText(Path.Combine(Inbox(strAddress), "disk.eml")));

                // Messages are taken once the start has finished, a little after the health is OK.
                Email.EmailModuleTests.WaitForStart(service);
                service.AddMessage(new CXMLMessage("<mm_message><mm_header type=\"user\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmemailmodule/E-mailModule/" + service.Name
                    + "\" index=\"4201\" sessionid=\"0\" mediatype_to=\"Email\" to=\"" + strBob + "\" subject=\"Server down\" msg_options=\"0\"/><mm_body>srv2 is down</mm_body></mm_message>"));
                CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "4201"
                    && m.GetNodeValue("mm_message/mm_status/@status") != "buffered", 30000);
                Assert.True("transmitted" == status.GetNodeValue("mm_message/mm_status/@status"), status.ToString());
                // Delivered to the recipient (with the default domain), a copy in Sent Items.
                string strSent = File.ReadAllText(Directory.GetFiles(Inbox(strBob + "@example.org"), "*.eml").Single());
                Assert.Contains("From: " + strAddress, strSent);
                Assert.Contains("srv2 is down", strSent);
                Assert.Single(Directory.GetFiles(Path.Combine(Path.GetTempPath(), "ExchangeStandIn", strAddress, "Sent Items"), "*.eml"));
            }
            finally
            {
                service.StopService(true);
                MailManager.DeleteMessages(mailBox);
                MailManager.DeleteMailbox(mailBox);
                Directory.Delete(Path.GetDirectoryName(Inbox(strAddress)), true);
                Directory.Delete(Path.GetDirectoryName(Inbox(strBob + "@example.org")), true);
            }
        }

        [Fact]
        public void PlainTextGoesIntoTheHtmlTemplateAsText()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            string strAddress = "alerts-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
            string strBob = "bob-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string strTemplate = Path.Combine(Path.GetTempPath(), strBob + ".html");
            File.WriteAllText(strTemplate, "<html><body><h1>{Subject}</h1><p>{Text}</p></body></html>");
            EmailSubService service = Service(strAddress, new Dictionary<string, object>
            {
                ["EwsReadMethod"] = 0, ["EwsHtmlFormattingEnabled"] = true, ["EwsHtmlTemplateFile"] = strTemplate
            }, out MailBox mailBox);
            service.StartService(true);
            try
            {
                WaitForHealth(service, ServiceHealths.OK);
                Email.EmailModuleTests.WaitForStart(service);
                service.AddMessage(new CXMLMessage("<mm_message><mm_header type=\"user\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmemailmodule/E-mailModule/" + service.Name
                    + "\" index=\"4202\" sessionid=\"0\" mediatype_to=\"Email\" to=\"" + strBob + "\" subject=\"Free &lt; 5%\" msg_options=\"0\"/><mm_body>Load &gt; 90% &amp; rising on &lt;srv2&gt;</mm_body></mm_message>"));
                CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "4202"
                    && m.GetNodeValue("mm_message/mm_status/@status") != "buffered", 30000);
                Assert.True("transmitted" == status.GetNodeValue("mm_message/mm_status/@status"), status.ToString());
                string strSent = File.ReadAllText(Directory.GetFiles(Inbox(strBob + "@example.org"), "*.eml").Single());
                Assert.Contains("<h1>Free &lt; 5%</h1><p>Load &gt; 90% &amp; rising on &lt;srv2&gt;</p>", strSent);
            }
            finally
            {
                service.StopService(true);
                MailManager.DeleteMessages(mailBox);
                MailManager.DeleteMailbox(mailBox);
                File.Delete(strTemplate);
                Directory.Delete(Path.GetDirectoryName(Inbox(strAddress)), true);
                Directory.Delete(Path.GetDirectoryName(Inbox(strBob + "@example.org")), true);
            }
        }

        [Fact]
        public void ANewMailIsPushedToTheListenerAndHandedOn()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            string strAddress = "alerts-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int nPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            EmailSubService service = Service(strAddress, new Dictionary<string, object>
            {
                ["EwsReadMethod"] = 2, ["EwsPushListeningPort"] = nPort, ["EwsPushListeningPublicAddress"] = "http://127.0.0.1:" + nPort + "/Notification"
            }, out MailBox mailBox);
            service.StartService(true);
            try
            {
                // The start waits for the server's first notification.
                WaitForHealth(service, ServiceHealths.OK);
                File.WriteAllText(Path.Combine(Inbox(strAddress), "ups.eml"), "From: erin@example.net\nTo: " + strAddress + "\nSubject: UPS on battery\n\nThe UPS runs on battery.");
                CXMLMessage inbound = WaitForInbound(recorder, "UPS on battery");
                Assert.NotNull(inbound);
                Assert.Equal("erin@example.net", inbound.GetNodeValue("mm_message/mm_header/@from"));
            }
            finally
            {
                // Mono aborts a WCF listener thread that hasn't ended 500 ms after its host was
                // closed, and an abort just after a call brings the process down: the last
                // notification settles first.
                Thread.Sleep(2000);
                service.StopService(true);
                MailManager.DeleteMessages(mailBox);
                MailManager.DeleteMailbox(mailBox);
                Directory.Delete(Path.GetDirectoryName(Inbox(strAddress)), true);
            }
        }
    }
}
