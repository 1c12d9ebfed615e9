using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.FaxModule;
using Evtaria.Xml;
using FAXCOMEXLib;
using Xunit;

namespace BackEnd.Tests.Fax
{
    /// <summary>
    /// The fax module against the fax server stand-in (a folder per server name under
    /// $TMP/FaxServerStandIn): user messages become faxes whose status is followed and reported,
    /// received faxes are handed on.
    /// </summary>
    [Collection("Working directory")]
    public class FaxModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static CXMLMessage UserMessage(int nIndex, string strTo, string strBody, params string[] attachments)
        {
            var xmlMessage = new CXMLMessage("<mm_message><mm_header type=\"user\" subtype=\"outbound\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmfaxmodule/FaxModule/Fax\""
                + " index=\"" + nIndex + "\" sessionid=\"0\" to=\"" + strTo + "\" subject=\"Disk full\" msg_options=\"0\"/><mm_body>" + strBody + "</mm_body></mm_message>");
            if (attachments.Length > 0)
                xmlMessage.PutAttachments(attachments.Select(a => new XmlAttachment(a)));
            return xmlMessage;
        }

        private static CXMLMessage Status(RecordingCommunicator recorder, int nIndex, string strStatus, int nTimeoutMs = 20000)
        {
            return recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString()
                && (strStatus == null || m.GetNodeValue("mm_message/mm_status/@status") == strStatus), nTimeoutMs);
        }

        private static string Description(CXMLMessage xmlStatus)
        {
            return xmlStatus.GetNodeValue("mm_message/mm_status/description");
        }

        private static string ServerFolder(string strServerName)
        {
            return Path.Combine(Path.GetTempPath(), "FaxServerStandIn", strServerName);
        }

        /// <summary>
        /// Registers the module as setup does and starts it, answering its settings requests as the
        /// server does: the database and, where given, the attachment directory. Set the returned
        /// event to stop answering.
        /// </summary>
        internal static ManualResetEvent Start(MainModule module, RecordingCommunicator recorder, string strQueue, string strModule, string strAttachmentDir)
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == strQueue && m.ModuleName == strModule))
                    dc.Modules.InsertOnSubmit(new Evtaria.DataAccess.EA.Database.Module { QueueName = strQueue, ModuleName = strModule, QueueServerSide = true });
                dc.SubmitChanges();
            }
            var stop = new ManualResetEvent(false);
            new Thread(() =>
            {
                int nAnswered = 0;
                while (!stop.WaitOne(100))
                {
                    CXMLMessage[] requests = recorder.All(m => m.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings");
                    for (; nAnswered < requests.Length; nAnswered++)
                    {
                        CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"), "//q:" + strQueue + "/" + strModule, "ModuleSettings");
                        xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                        if (strAttachmentDir != null)
                            xmlSettings.PutCommandParameter("AttachmentDir", strAttachmentDir);
                        module.HandleXMLMessage(xmlSettings);
                    }
                }
            }).Start();
            var started = new ManualResetEvent(false);
            module.OnModuleStarted += m => started.Set();
            new Thread(() => module.StartModule()).Start();
            if (!started.WaitOne(120000))
            {
                stop.Set();
                Assert.Fail("module not started");
            }
            return stop;
        }

        [Fact]
        public void TheModuleSendsAFaxReportsItSentAndHandsAReceivedFaxOn()
        {
            // the module reads FaxModule.xml from its working directory
            string strServer = "fax-" + Guid.NewGuid().ToString("N");
            string strDir = Path.Combine(Path.GetTempPath(), strServer);
            string strAttachments = Path.Combine(strDir, "Attachments");
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, "FaxModule.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FaxModule.xml"))
                .Replace("<param name=\"ServerName\"><value></value></param>", "<param name=\"ServerName\"><value>" + strServer + "</value></param>")
                .Replace("<param name=\"StatusCheckInterval\"><value>5000</value></param>", "<param name=\"StatusCheckInterval\"><value>500</value></param>"));
            string strOldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = strDir;

            var module = new FaxModuleMain();
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            ManualResetEvent stop = null;
            try
            {
                stop = Start(module, recorder, "mmfaxmodule", "FaxModule", strAttachments);
                module.HandleXMLMessage(UserMessage(9101, "+49 30 1234567", "Disk full on srv1"));
                // reported outgoing once submitted, then sent
                CXMLMessage xmlOutgoing = Status(recorder, 9101, "buffered");
                Assert.NotNull(xmlOutgoing);
                Assert.StartsWith("Outgoing.", Description(xmlOutgoing));
                CXMLMessage xmlSent = Status(recorder, 9101, "delivered");
                Assert.NotNull(xmlSent);
                Assert.Equal("Nachricht gesendet.", Description(xmlSent));
                // the fax server sent the body as a text document to the number
                string strJob = Directory.GetFiles(Path.Combine(ServerFolder(strServer), "Sent"), "*.xml").Single();
                Assert.Contains("<recipientNumber>+49 30 1234567</recipientNumber>", File.ReadAllText(strJob));
                Assert.Equal("Disk full on srv1", File.ReadAllText(Path.ChangeExtension(strJob, ".txt")));

                // a fax received by the server is handed on with the fax as its attachment
                File.WriteAllText(Path.Combine(ServerFolder(strServer), "Inbox", "+4930999888.tif"), "II*fax page");
                CXMLMessage xmlReceived = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "user"
                    && m.GetNodeValue("mm_message/mm_header/@subtype") == "inbound", 20000);
                Assert.NotNull(xmlReceived);
                Assert.Equal("+4930999888", xmlReceived.GetNodeValue("mm_message/mm_header/@from"));
                Assert.Equal("Fax", xmlReceived.GetNodeValue("mm_message/mm_header/@mediatype_from"));
                XmlAttachment attachment = xmlReceived.GetAttachments().Single();
                Assert.Equal("II*fax page", File.ReadAllText(strAttachments + attachment.Value));
                // the module deletes the fax from the server once it has handed it on
                Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(Path.Combine(ServerFolder(strServer), "Inbox")).Length == 0, 5000));
            }
            finally
            {
                module.StopModule();
                stop?.Set();
                Environment.CurrentDirectory = strOldDir;
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmfaxmodule");
                Directory.Delete(strDir, true);
                Directory.Delete(ServerFolder(strServer), true);
            }
        }

        [Fact]
        public void AMessageIsFaxedAsItsOneSupportedAttachmentOrItsBodyAndIsRefusedOtherwise()
        {
            var module = new FaxModuleMain();
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            string strServer = "fax-" + Guid.NewGuid().ToString("N");
            string strAttachments = Path.Combine(Path.GetTempPath(), strServer + "-attachments");
            Directory.CreateDirectory(strAttachments);
            typeof(FaxModuleMain).GetField("m_strAttachmentsPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(module, strAttachments);
            File.WriteAllText(Path.Combine(strAttachments, "page.gif"), "GIF89a");
            File.WriteAllText(Path.Combine(strAttachments, "page.pdf"), "%PDF");
            File.WriteAllText(Path.Combine(strAttachments, "empty.jpg"), "");
            var service = new FaxSubService { MainModule = module, Name = "Fax", IsActive = true, ServerName = strServer, StatusCheckInterval = 300 };
            service.StartService(true);
            try
            {
                // an image attachment (a path relative to the attachment directory) is the fax; the body is ignored
                service.AddMessage(UserMessage(9201, "+49 30 1234567", "Disk full", "\\page.gif"));
                Assert.Equal("Nachricht gesendet, der Textkörper der Nachricht wurde ignoriert (gif,jpeg,jpg,txt).", Description(Status(recorder, 9201, "delivered")));
                Assert.Equal("GIF89a", File.ReadAllText(Directory.GetFiles(Path.Combine(ServerFolder(strServer), "Sent"), "*.gif").Single()));

                // a number without a digit can't be dialled: the fax fails at the server
                service.AddMessage(UserMessage(9202, "SALES", "Disk full"));
                string strFailed = Description(Status(recorder, 9202, "failed"));
                Assert.Contains("Fehlgeschlagen, Ungültige Telefonnummer", strFailed);

                // refused by the module, before the server
                service.AddMessage(UserMessage(9203, "", "Disk full"));
                Assert.StartsWith("Ungültige Faxnummer für Empfänger gefunden", Description(Status(recorder, 9203, "failed")));
                service.AddMessage(UserMessage(9204, "+49 30 1234567", "Disk full", Path.Combine(strAttachments, "page.pdf")));
                Assert.StartsWith("Anhang Typ nicht unterstützt gefunden", Description(Status(recorder, 9204, "failed")));
                service.AddMessage(UserMessage(9205, "+49 30 1234567", "Disk full", "\\page.gif", "\\page.pdf"));
                Assert.StartsWith("Multiple Anlagen gefundet", Description(Status(recorder, 9205, "failed")));
                service.AddMessage(UserMessage(9206, "+49 30 1234567", "Disk full", "\\empty.jpg"));
                Assert.StartsWith("Kein Senable Inhalt im anhang gefunden", Description(Status(recorder, 9206, "failed")));
                service.AddMessage(UserMessage(9207, "+49 30 1234567", " "));
                Assert.StartsWith("Kein Anhang gefunden", Description(Status(recorder, 9207, "failed")));
                Assert.Single(Directory.GetFiles(Path.Combine(ServerFolder(strServer), "Sent"), "*.xml"));
            }
            finally
            {
                service.StopService(true);
                Directory.Delete(strAttachments, true);
                Directory.Delete(ServerFolder(strServer), true);
            }
        }

        [Fact]
        public void ASubmittedFaxIsFollowedByItsHexadecimalJobIdAndAnUnknownIdIsAnError()
        {
            string strServer = "fax-" + Guid.NewGuid().ToString("N");
            string strDocument = Path.Combine(Path.GetTempPath(), strServer + ".txt");
            File.WriteAllText(strDocument, "Disk full");
            try
            {
                using (var server = new Evtaria.Modules.FaxModule.FaxServer(strServer))
                {
                    var document = new Evtaria.Modules.FaxModule.FaxDocument("+49 30 1234567", "Bob", strDocument);
                    Assert.Null(document.FaxDocumentStatus);
                    string strId = document.SendFax(server);
                    // the server answers the job id in decimal; the module keeps it in lowercase hexadecimal, as the queue names it
                    Assert.Matches("^[0-9a-f]+$", strId);
                    Assert.Equal(strId, server.GetOutgoingQueueFaxes().Cast<FaxOutgoingJob>().Single().Id);
                    Assert.Equal(FaxDocumentStatus.STATUS_ENUM.OUTGOING, document.FaxDocumentStatus.Status);

                    Thread.Sleep(2500);
                    document.RefreshStatus(server);
                    Assert.Equal(FaxDocumentStatus.STATUS_ENUM.OK, document.FaxDocumentStatus.Status);

                    FaxDocumentStatus unknown = server.GetFaxDocumentStatus("abc");
                    Assert.True(unknown.HasFatalError);
                    Assert.StartsWith("Faxnachricht konnte nicht abgerufen werden: ", unknown.ToString());
                }
            }
            finally
            {
                File.Delete(strDocument);
                Directory.Delete(ServerFolder(strServer), true);
            }
        }

        [Fact]
        public void AJobsStatusIsConvertedToTheReportedStatus()
        {
            // a failed, canceled or retries-exceeded job, or a fatal extended status, is an error whatever else is set
            Assert.True(new FaxDocumentStatus(FAX_JOB_STATUS_ENUM.fjsRETRYING | FAX_JOB_STATUS_ENUM.fjsRETRIES_EXCEEDED, FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE, "", "").HasFatalError);
            Assert.True(new FaxDocumentStatus(FAX_JOB_STATUS_ENUM.fjsINPROGRESS, FAX_JOB_EXTENDED_STATUS_ENUM.fjesFATAL_ERROR, "", "").HasFatalError);
            // a delayed call is still outgoing
            Assert.False(new FaxDocumentStatus(FAX_JOB_STATUS_ENUM.fjsPENDING, FAX_JOB_EXTENDED_STATUS_ENUM.fjesCALL_DELAYED, "", "").HasFatalError);
            var outgoing = new FaxDocumentStatus(FAX_JOB_STATUS_ENUM.fjsPENDING | FAX_JOB_STATUS_ENUM.fjsPAUSED, FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE, "", "");
            Assert.Equal(FaxDocumentStatus.STATUS_ENUM.OUTGOING, outgoing.Status);
            Assert.Equal("Outgoing. Warten, pausiert, Ohne Angabe ", outgoing.ToString());
            Assert.Equal("Ausgehend, der Textkörper der Nachricht wurde ignoriert (gif,jpeg,jpg,txt). Warten, pausiert, Ohne Angabe ", outgoing.GetStatusDescription(true));
            // combinations other than the paused and no-line ones have no text
            Assert.Equal("", FaxDocumentStatus.GetStatusString(FAX_JOB_STATUS_ENUM.fjsINPROGRESS | FAX_JOB_STATUS_ENUM.fjsPAUSED));

            // an error's own description wins over the job's status
            var failed = new FaxDocumentStatus(FAX_JOB_STATUS_ENUM.fjsFAILED, FAX_JOB_EXTENDED_STATUS_ENUM.fjesBUSY, "", "");
            Assert.Equal(FaxDocumentStatus.STATUS_ENUM.ERROR, failed.Status);
            Assert.EndsWith(" Fehlgeschlagen, Leitung besetzt ", failed.ToString());
            Assert.Equal("No line", new FaxDocumentStatus("No line").ToString());

            var sent = new FaxDocumentStatus(FaxDocumentStatus.STATUS_ENUM.OK, FAX_JOB_STATUS_ENUM.fjsCOMPLETED, FAX_JOB_EXTENDED_STATUS_ENUM.fjesNONE, "", "");
            Assert.False(sent.HasFatalError);
            Assert.Equal("Nachricht gesendet.", sent.ToString());
        }
    }
}
