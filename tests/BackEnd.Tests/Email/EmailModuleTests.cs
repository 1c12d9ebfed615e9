using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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

namespace BackEnd.Tests.Email
{
    /// <summary>
    /// Plays a mail server on a loopback port: answers each line of a client with the reply the
    /// given function picks, and keeps every line it was sent.
    /// </summary>
    internal sealed class LoopbackMailServer : IDisposable
    {
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> m_listLines = new List<string>();

        public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;

        public LoopbackMailServer(string strGreeting, Func<string, StreamWriter, bool> answer)
        {
            m_listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = m_listener.AcceptTcpClient();
                        new Thread(() => Serve(client, strGreeting, answer)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client, string strGreeting, Func<string, StreamWriter, bool> answer)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    writer.WriteLine(strGreeting);
                    string strLine;
                    while ((strLine = reader.ReadLine()) != null)
                    {
                        lock (m_listLines)
                            m_listLines.Add(strLine);
                        if (!answer(strLine, writer))
                            break;
                    }
                }
                catch (IOException) { }
            }
        }

        public string[] Lines
        {
            get { lock (m_listLines) return m_listLines.ToArray(); }
        }

        public void Dispose()
        {
            m_listener.Stop();
        }
    }

    [Collection("EmailMainModule")]
    public class EmailModuleTests
    {
        private const string ODBC = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        /// <summary>
        /// A service loads its mail client into an application domain of its own, from the module
        /// assembly that this domain has loaded. Mono shares an assembly's resolved references
        /// between domains, so a reference that the client's domain resolves first binds to that
        /// domain's copy of the referenced assembly, in this domain too. The data layer's
        /// reference to Json.NET is resolved here, once, before a client is loaded.
        /// </summary>
        static EmailModuleTests()
        {
            new ConfigObject().ToJObject();
        }

        /// <summary>
        /// An SMTP server that takes every mail; the text of each mail is kept with the lines.
        /// </summary>
        private static LoopbackMailServer SmtpServer(string strRejectedRecipient = null)
        {
            bool bData = false;
            return new LoopbackMailServer("220 loopback ESMTP", (strLine, writer) =>
            {
                if (bData)
                {
                    if (strLine == ".")
                    {
                        bData = false;
                        writer.WriteLine("250 queued");
                    }
                    return true;
                }
                string strCommand = strLine.ToUpperInvariant();
                if (strCommand.StartsWith("EHLO"))
                    writer.Write("250-loopback\r\n250 AUTH LOGIN\r\n");
                else if (strCommand.StartsWith("DATA"))
                {
                    bData = true;
                    writer.WriteLine("354 go ahead");
                }
                else if (strRejectedRecipient != null && strLine == "RCPT TO:<" + strRejectedRecipient + ">")
                    writer.WriteLine("550 5.1.1 mailbox unknown");
                else if (strCommand.StartsWith("QUIT"))
                {
                    writer.WriteLine("221 bye");
                    return false;
                }
                else
                    writer.WriteLine("250 OK");
                return true;
            });
        }

        /// <summary>
        /// An internet mail service as its configuration would set it up, with its client loaded.
        /// </summary>
        private static EmailSubService Service(string strName, Dictionary<string, object> dictParams)
        {
            EmailMainModule.Instance.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EmailMainModule.Instance.ModuleSettings.DBConnectionString = ODBC;
            var service = new EmailSubService { MainModule = EmailMainModule.Instance, Name = strName, IsActive = true };
            service.ConnectionType = ConnectionTypes.InternetMail;
            ConfigObject config = service.ClientConfig;
            var dictValues = new Dictionary<string, object>
            {
                ["InternetMailAddress"] = "alerts@example.org", ["InternetMailUserName"] = "alerts", ["InternetMailPassword"] = "secret",
                ["ServerResponseTimeout"] = 2000, ["SmtpSendingType"] = InternetSendTypes.Off, ["SmtpServer"] = "", ["SmtpDefRcptDomain"] = "example.org",
                ["SmtpDefaultBodyEncoding"] = "utf-8", ["SmtpDefaultSubjectEncoding"] = "utf-8", ["SmtpSendMailWithHighPriority"] = SendWithHighPriority.Never,
                ["InternetMailReceivingProtocol"] = MailProtocols.Off, ["InternetMailReceivingServer"] = "", ["InternetMailReceivingIncludeAttachments"] = true,
                ["POP3Interval"] = 1, ["IMAPInterval"] = 1, ["IMAPFolder"] = "INBOX"
            };
            foreach (var param in dictParams)
                dictValues[param.Key] = param.Value;
            foreach (ConfigParam param in config.Parameters.Where(p => dictValues.ContainsKey(p.Name)))
                param.Value = dictValues[param.Name];
            // As the module does once the configuration is read: the client takes its parameters.
            typeof(EmailSubService).GetMethod("AfterConfigure", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { true });
            return service;
        }

        private static void WaitForHealth(EmailSubService service, ServiceHealths health)
        {
            for (int i = 0; i < 300 && service.ServiceStatus.ServiceHealth != health; i++)
                Thread.Sleep(100);
            Assert.Equal(health, service.ServiceStatus.ServiceHealth);
        }

        /// <summary>
        /// Waits for the end of the service's start, a little after its health is OK: a message
        /// handed to it before is answered "failed" (not initialized).
        /// </summary>
        internal static void WaitForStart(EmailSubService service)
        {
            FieldInfo initialized = typeof(EmailSubService).GetField("m_bInitialized", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 100 && !(bool)initialized.GetValue(service); i++)
                Thread.Sleep(100);
        }

        private static CXMLMessage UserMessage(string strService, int nIndex, string strTo)
        {
            return new CXMLMessage("<mm_message><mm_header type=\"user\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmemailmodule/E-mailModule/" + strService
                + "\" index=\"" + nIndex + "\" sessionid=\"0\" mediatype_to=\"Email\" to=\"" + strTo + "\" subject=\"Disk full\" msg_options=\"0\"/>"
                + "<mm_body>Disk full on srv1</mm_body></mm_message>");
        }

        [Fact]
        public void AMessageIsSentThroughTheSmtpRelay()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            using (LoopbackMailServer smtp = SmtpServer())
            {
                EmailSubService service = Service("SMTP " + smtp.Port, new Dictionary<string, object>
                {
                    ["SmtpSendingType"] = InternetSendTypes.SMTPRelay, ["SmtpServer"] = "127.0.0.1:" + smtp.Port
                });
                service.StartService(true);
                try
                {
                    WaitForHealth(service, ServiceHealths.OK);
                    // The start tests the relay: greeting, HELO and QUIT.
                    Assert.Contains(smtp.Lines, l => l.StartsWith("HELO "));

                    WaitForStart(service);
                    service.AddMessage(UserMessage(service.Name, 4101, "bob; cc:carol@example.net"));

                    CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "4101"
                        && m.GetNodeValue("mm_message/mm_status/@status") != "buffered", 30000);
                    Assert.NotNull(status);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    string[] lines = smtp.Lines;
                    Assert.Contains(lines, l => l == "MAIL FROM:<alerts@example.org>");
                    // A recipient without a domain gets the default one.
                    Assert.Contains(lines, l => l == "RCPT TO:<bob@example.org>");
                    Assert.Contains(lines, l => l == "RCPT TO:<carol@example.net>");
                    Assert.Contains(lines, l => l.StartsWith("Subject:") && l.Contains("Disk full"));
                    // The text goes base64 encoded in the configured UTF-8.
                    Assert.Contains(lines, l => l == Convert.ToBase64String(Encoding.UTF8.GetBytes("Disk full on srv1")));
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }
        /// <summary>
        /// Starts a relay service on the loopback SMTP server, sends one message to the given
        /// recipients and returns the status it was answered with.
        /// </summary>
        private static CXMLMessage SendThroughRelay(LoopbackMailServer smtp, int nIndex, string strTo)
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            EmailSubService service = Service("SMTP " + smtp.Port, new Dictionary<string, object>
            {
                ["SmtpSendingType"] = InternetSendTypes.SMTPRelay, ["SmtpServer"] = "127.0.0.1:" + smtp.Port
            });
            service.StartService(true);
            try
            {
                WaitForHealth(service, ServiceHealths.OK);
                WaitForStart(service);
                service.AddMessage(UserMessage(service.Name, nIndex, strTo));
                return recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString()
                    && m.GetNodeValue("mm_message/mm_status/@status") != "buffered", 30000);
            }
            finally
            {
                service.StopService(true);
            }
        }

        [Fact]
        public void AMessageWithoutRecipientsFailsWithoutAConnection()
        {
            using (LoopbackMailServer smtp = SmtpServer())
            {
                CXMLMessage status = SendThroughRelay(smtp, 4102, " ; ");
                Assert.Equal("failed", status.GetNodeValue("mm_message/mm_status/@status"));
                Assert.DoesNotContain(smtp.Lines, l => l.StartsWith("MAIL FROM"));
            }
        }

        [Fact]
        public void AnAssignedSubjectAndNotificationAreReadBack()
        {
            var message = new Evtaria.Modules.EmailModule.Common.XMLExtendedMessage(CXMLMessage.CreateUserMessage());
            message.XMLMessage.PutNode("mm_message/mm_header/@subject", "Disk full");
            Assert.Equal("Disk full", message.Subject);
            message.Subject = "Disk cleared";
            Assert.Equal("Disk cleared", message.Subject);

            message.MessageOptions = (int)XMLMessageOptions.NOTIFICATION;
            message.DeliveryNotification = false;
            Assert.False(message.DeliveryNotification);
        }

        [Fact]
        public void ARecipientTheRelayRejectsFailsTheMessage()
        {
            using (LoopbackMailServer smtp = SmtpServer("nobody@example.org"))
            {
                CXMLMessage status = SendThroughRelay(smtp, 4103, "nobody@example.org");
                Assert.Equal("failed", status.GetNodeValue("mm_message/mm_status/@status"));
                Assert.DoesNotContain(smtp.Lines, l => l == "DATA");
            }
        }

        [Fact]
        public void ARelayThatDoesNotAnswerLeavesTheServiceInError()
        {
            RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            int nPort;
            using (LoopbackMailServer closed = SmtpServer())
                nPort = closed.Port;
            EmailSubService service = Service("SMTP closed " + nPort, new Dictionary<string, object>
            {
                ["SmtpSendingType"] = InternetSendTypes.SMTPRelay, ["SmtpServer"] = "127.0.0.1:" + nPort
            });
            service.StartService(true);
            try
            {
                WaitForHealth(service, ServiceHealths.Error);
                Assert.Equal("SERVICE_STATUS_ERROR_CONNECTION", service.ServiceStatus.MessageStringTableKey);
            }
            finally
            {
                service.StopService(true);
            }
        }

        /// <summary>
        /// A POP3 server holding one mail, which it hands out and deletes as asked.
        /// </summary>
        private static LoopbackMailServer Pop3Server(string strUid, string strMail)
        {
            return new LoopbackMailServer("+OK loopback POP3 ready", (strLine, writer) =>
            {
                string strCommand = strLine.ToUpperInvariant();
                if (strCommand == "UIDL")
                    writer.Write("+OK\r\n1 " + strUid + "\r\n.\r\n");
                else if (strCommand == "RETR 1")
                    writer.Write("+OK " + strMail.Length + " octets\r\n" + strMail + "\r\n.\r\n");
                else if (strCommand == "QUIT")
                {
                    writer.WriteLine("+OK bye");
                    return false;
                }
                else
                    writer.WriteLine("+OK");
                return true;
            });
        }

        [Fact]
        public void AMailInThePop3MailboxIsHandedOnToTheServer()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(EmailMainModule.Instance);
            string strAccount = "pop" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string strUid = "uid-" + Guid.NewGuid().ToString("N");
            // The mailbox was read before, so new mails are handed on (a first reading only
            // remembers what is there).
            BaseDataManager.SetDatabaseConnection(ODBC, true);
            MailBox mailBox = MailManager.CreateMailBox(strAccount, (int)MailProtocols.POP3, "INBOX", 0);
            mailBox.LastReadReceived = DateTime.Now.Date.AddDays(-1);
            MailManager.UpdateMailBox(mailBox);
            string strMail = "From: Carol <carol@example.net>\r\nTo: alerts@example.org\r\nSubject: Printer jammed\r\n"
                + "Date: Sun, 13 Dec 2026 10:00:00 +0000\r\nMessage-ID: <" + strUid + "@example.net>\r\nContent-Type: text/plain; charset=us-ascii\r\n\r\n"
                + "Printer 3 on floor 2 is jammed.";
            using (LoopbackMailServer pop3 = Pop3Server(strUid, strMail))
            {
                EmailSubService service = Service("POP3 " + pop3.Port, new Dictionary<string, object>
                {
                    ["InternetMailUserName"] = strAccount, ["InternetMailReceivingProtocol"] = MailProtocols.POP3,
                    ["InternetMailReceivingServer"] = "127.0.0.1:" + pop3.Port
                });
                service.StartService(true);
                try
                {
                    WaitForHealth(service, ServiceHealths.OK);
                    // The mailbox is read once a minute.
                    CXMLMessage inbound = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@subtype") == "inbound"
                        && m.GetNodeValue("mm_message/mm_header/@subject") == "Printer jammed", 120000);
                    Assert.NotNull(inbound);
                    Assert.Equal("carol@example.net", inbound.GetNodeValue("mm_message/mm_header/@from"));
                    Assert.Equal("alerts@example.org", inbound.GetNodeValue("mm_message/mm_header/@to"));
                    Assert.Contains("Printer 3 on floor 2 is jammed.", inbound.GetNodeValue("mm_message/mm_body"));
                    Assert.Equal(service.ServiceID.ToString(), inbound.GetNodeValue("mm_message/mm_header/@service_from_guid"));
                    // The mail is remembered once handed on, so the next reading leaves it.
                    for (int i = 0; i < 50 && !MailManager.MessageExists(mailBox.ID, strUid); i++)
                        Thread.Sleep(100);
                    Assert.True(MailManager.MessageExists(mailBox.ID, strUid));
                    Assert.DoesNotContain(pop3.Lines, l => l.StartsWith("DELE"));
                }
                finally
                {
                    service.StopService(true);
                    MailManager.DeleteMessages(mailBox);
                    MailManager.DeleteMailbox(mailBox);
                }
            }
        }
    }
}
