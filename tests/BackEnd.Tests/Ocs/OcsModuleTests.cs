using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.Modules;
using Evtaria.Modules.OcsModule;
using Evtaria.Xml;
using Microsoft.Rtc.Signaling;
using Xunit;

namespace BackEnd.Tests.Ocs
{
    /// <summary>
    /// The OCS module signs in to an Office Communications Server / Lync front end, which can't be
    /// had here: its connection is built from the shipped configuration, tries the server and
    /// reports the failure, and a message meanwhile fails as the module's code reports it.
    /// </summary>
    [Collection("OcsMainModule")]
    public class OcsModuleTests
    {
        private static int ClosedTcpPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return nPort;
        }

        /// <summary>The first connection of the shipped OCSModule.xml, as the module reads it.</summary>
        private static OcsSubService ShippedConnection()
        {
            var xmlConfig = new CXMLMessage();
            Assert.True(xmlConfig.LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OCSModule.xml")));
            var moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlConfig);
            var connection = new OcsSubService { MainModule = OcsMainModule.Instance, IsActive = true };
            connection.Name = xmlConfig.GetConfigListItemString("OCSModule", "Services", 1, "Name");
            moduleConfig.WriteObjectPropertiesFromListMember(connection, "Services", 1);
            return connection;
        }

        private static object CallHidden(Type type, string strMethod, params object[] args)
        {
            try
            {
                return type.GetMethod(strMethod, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>The shipped connection, started against a port where no server listens.</summary>
        private static OcsSubService StartedConnection()
        {
            OcsSubService connection = ShippedConnection();
            connection.ServerPort = ClosedTcpPort();
            connection.StartService(true);
            for (int i = 0; i < 100 && connection.ServiceStatus.ServiceHealth != ServiceHealths.Error; i++)
                Thread.Sleep(100);
            return connection;
        }

        private static CXMLMessage UserMessage(string strIndex, string strMedia, string strHeader = "", string strMeta = "")
        {
            return new CXMLMessage("<mm_message><mm_header type=\"user\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmocsmodule/OCSModule/OCS Server\" index=\""
                + strIndex + "\" sessionid=\"0\" mediatype_to=\"" + strMedia + "\" to=\"alice@127.0.0.1\" subject=\"Disk\" priority=\"1\" msg_options=\"0\"" + strHeader + "/>"
                + strMeta + "<mm_body>Disk full on srv1</mm_body></mm_message>");
        }

        [Fact]
        public void TheSignInFailsAsNoServerAnswersAndAMessageMeanwhileFails()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(OcsMainModule.Instance);
            OcsSubService connection = StartedConnection();
            try
            {
                Assert.Equal("127.0.0.1", connection.ServerUri);
                Assert.Equal("sip:evtaria@127.0.0.1", connection.UserUri);
                Assert.Equal(ServiceHealths.Error, connection.ServiceStatus.ServiceHealth);
                Assert.Equal("SERVICE_STATUS_ERROR_CONNECTION", connection.ServiceStatus.MessageStringTableKey);
                CXMLMessage info = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/service_status/@status") == "Error");
                Assert.NotNull(info);
                Assert.Equal(OcsMainModule.Instance.ResourceManager.GetString("SERVICE_STATUS_ERROR_CONNECTION"), info.GetNodeValue("mm_message/mm_info/description"));
                // Not signed in: the module leaves messages for this connection in its queue.
                Assert.False(connection.CanHandleMessages);

                // One handed to the connection all the same is tried and reported as failed.
                connection.AddMessage(UserMessage("8801", "IM"));
                CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "8801", 30000);
                Assert.NotNull(status);
                Assert.Equal("failed", status.GetNodeValue("mm_message/mm_status/@status"));
                Assert.Equal(OcsMainModule.Instance.ResourceManager.GetString("ERROR_CALL_GENERAL_HANDLE"), status.GetNodeValue("mm_message/mm_status/description"));
            }
            finally
            {
                connection.StopService(true);
            }
        }

        [Fact]
        public void AVoiceAlertIsRejectedAsADuplicateOrWhenNoLineIsLeftForIt()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(OcsMainModule.Instance);
            Func<string, int, int, CXMLMessage> voiceAlert = (strIndex, nIteration, nDestinationIteration) => UserMessage(strIndex, "VTS", " userid_to=\"4711\"",
                "<mm_meta><item name=\"EAUniqueTicketID\"><value>91</value></item><item name=\"EANotificationType\"><value>TicketMessage</value></item>"
                + "<item name=\"EAAlertIterationCount\"><value>" + nIteration + "</value></item><item name=\"EAAlertDestinationID\"><value>3</value></item>"
                + "<item name=\"EAAlertDestinationIterationCount\"><value>" + nDestinationIteration + "</value></item></mm_meta>");
            Func<string, CXMLMessage> statusOf = strIndex => recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == strIndex, 30000);
            OcsSubService connection = StartedConnection();
            try
            {
                // Alert 91, iteration 2/1, was delivered to user 4711.
                OcsMainModule.Instance.SendStatusMessage(voiceAlert("8810", 2, 1), "delivered", 0, "");

                connection.AddMessage(voiceAlert("8811", 2, 1));
                Assert.Equal("failed_final", statusOf("8811").GetNodeValue("mm_message/mm_status/@status"));
                Assert.Equal("-10001", statusOf("8811").GetNodeValue("mm_message/mm_status/@resultcode"));

                // A later iteration is called (and fails, with no server to call through).
                connection.AddMessage(voiceAlert("8812", 3, 0));
                Assert.Equal("failed", statusOf("8812").GetNodeValue("mm_message/mm_status/@status"));

                // Every line reserved for inbound calls: none is left for this one.
                connection.InboundCallsEnabled = true;
                connection.MaxParallelCalls = 2;
                connection.ReservedInboundLines = 2;
                connection.AddMessage(voiceAlert("8813", 4, 0));
                Assert.Equal("rejected", statusOf("8813").GetNodeValue("mm_message/mm_status/@status"));
            }
            finally
            {
                connection.StopService(true);
            }
        }

        [Fact]
        public void OutboundCallsGetTheLinesLeftAfterTheReservedInboundOnes()
        {
            var connection = new OcsSubService { MainModule = OcsMainModule.Instance, InboundCallsEnabled = true, MaxParallelCalls = 10, ReservedInboundLines = 2 };
            Assert.Equal(8, connection.CanHandleMessagesAtOnce);

            // More reserved than there are lines: all are reserved, and outbound gets at least 1.
            connection.ReservedInboundLines = 12;
            Assert.Equal(10, connection.ReservedInboundLines);
            Assert.Equal(1, connection.CanHandleMessagesAtOnce);

            // Without inbound calls nothing is reserved; -1 stays unlimited.
            connection.InboundCallsEnabled = false;
            Assert.Equal(10, connection.CanHandleMessagesAtOnce);
            connection.MaxParallelCalls = -1;
            Assert.Equal(-1, connection.CanHandleMessagesAtOnce);
        }

        [Fact]
        public void ARefusedSipResponseBecomesTheRecipientsOutcome()
        {
            Type instantMessage = typeof(OcsSubService).Assembly.GetType("Evtaria.Modules.OcsModule.InstantMessage");
            Func<int, string, Exception> refusal = (nCode, strText) => Assert.ThrowsAny<Exception>(() => CallHidden(instantMessage, "HandleFailureResponseException",
                new FailureResponseException("refused", new ResponseData(nCode, strText), null), "general error"));

            Exception busy = refusal(486, "Busy Here");
            Assert.Equal("ServiceInfoException", busy.GetType().Name);
            Assert.Equal(refusal(600, null).Message, busy.Message);

            // An unlisted code is read from its text; with no known word it stays an error.
            Assert.Equal(refusal(603, null).Message, refusal(499, "Call Declined by user").Message);
            Exception other = refusal(499, "Strange");
            Assert.Equal("ServiceOperationException", other.GetType().Name);
            Assert.Equal("general error | ResponseCode='499' Response='Strange'", other.Message);
        }

        [Fact]
        public void AlertPriorityAndPresenceCodesAreMappedToTheirNames()
        {
            Type convert = typeof(OcsSubService).Assembly.GetType("Evtaria.Modules.OcsModule.Common.Convert");
            Assert.Equal("Urgent", CallHidden(convert, "ToConversationPriority", "1"));
            Assert.Equal("Emergency", CallHidden(convert, "ToConversationPriority", "2"));
            Assert.Equal("Normal", CallHidden(convert, "ToConversationPriority", "7"));

            Assert.Equal("Online", CallHidden(convert, "ToUserPresenceState", 3500).ToString());
            Assert.Equal("Busy", CallHidden(convert, "ToUserPresenceState", 9500).ToString());
            Assert.Equal("Offline", CallHidden(convert, "ToUserPresenceState", 18000).ToString());
            Assert.Equal("Unknown", CallHidden(convert, "ToUserPresenceState", 3501).ToString());
        }
    }
}
