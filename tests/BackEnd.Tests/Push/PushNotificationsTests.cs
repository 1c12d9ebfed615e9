using System;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using BackEnd.Tests.Modules;
using BackEnd.Tests.HttpConnectors;
using Evtaria.DataAccess.EA;
using Evtaria.Modules;
using Evtaria.Modules.PushNotifications;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Push
{
    /// <summary>
    /// The push notification module's sub service against loopback push servers: a BlackBerry
    /// Enterprise Server's MDS push endpoint and a WNS channel. Each push request is sent the way
    /// its device type takes it, and its outcome goes to the server as the message's status.
    /// </summary>
    [Collection("PushNotificationsModule")]
    public class PushNotificationsTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static SubService NewService(out RecordingCommunicator recorder, int nPushDevice, params object[] properties)
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            PushNotificationsModuleMain module = PushNotificationsModuleMain.Instance;
            recorder = RecordingCommunicator.InstallInto(module);

            Type type = typeof(PushNotificationsModuleMain).Assembly.GetType("Evtaria.Modules.PushNotifications.PushNotificationsSubService");
            var service = (SubService)Activator.CreateInstance(type, true);
            service.MainModule = module;
            service.Name = "Push " + Guid.NewGuid().ToString("N");
            service.IsActive = true;
            type.GetProperty("PushDevice").SetValue(service, nPushDevice);
            for (int i = 0; i < properties.Length; i += 2)
                type.GetProperty((string)properties[i]).SetValue(service, properties[i + 1]);
            return service;
        }

        private static void Handle(SubService service, CXMLMessage xmlMessage)
        {
            typeof(SubService).GetMethod("HandleMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { xmlMessage });
        }

        /// <summary>
        /// A push request as the server hands it on; the server has stored it as outbound message.
        /// </summary>
        private static CXMLMessage PushRequest(int nIndex, string strTo)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateUserMessage();
            xmlMessage.PutNode("mm_message/mm_header/@index", nIndex.ToString());
            xmlMessage.PutNode("mm_message/mm_header/@service_from", "/Routing");
            xmlMessage.PutNode("mm_message/mm_header/@to", strTo);
            xmlMessage.PutNode("mm_message/mm_header/@subject", "Disk full");
            xmlMessage.PutNode("mm_message/mm_header/@username_to", "pushtester");
            xmlMessage.PutNode("mm_message/mm_body", "Disk C: on srv01 is full");
            Sql("INSERT INTO MMOUTBOUND (MSGINDEX, MSGDATA, LASTTIMESTAMP) VALUES (?, ?, UTC_TIMESTAMP(3))", nIndex, xmlMessage.GetXml());
            return xmlMessage;
        }

        private static void Sql(string strSql, params object[] values)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                var command = new OdbcCommand(strSql, connection);
                foreach (object value in values)
                    command.Parameters.AddWithValue("p" + command.Parameters.Count, value);
                command.ExecuteNonQuery();
            }
        }

        private static void Forget(params int[] indexes)
        {
            foreach (int nIndex in indexes)
                Sql("DELETE FROM MMOUTBOUND WHERE MSGINDEX = ?", nIndex);
        }

        private static CXMLMessage StatusOf(RecordingCommunicator recorder, int nIndex, string strStatus = null)
        {
            return recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString()
                && (strStatus == null || m.GetNodeValue("mm_message/mm_status/@status") == strStatus), 30000);
        }

        [Fact]
        public void ABlackBerryPushGoesToTheMdsServerAndIsReportedTransmitted()
        {
            using (var mds = new LoopbackHttpServer((request, body) => Tuple.Create(200, "")))
            {
                SubService service = NewService(out RecordingCommunicator recorder, 1,
                    "BlackBerryServerType", 2, "BlackBerryMdsAdress", new Uri(mds.Url).Authority, "BlackBerryDevicePort", (int?)100,
                    "BESAuthenticationRequired", true, "BESUsername", "ab", "BESPassword", "cd");
                service.StartService(true);
                try
                {
                    Handle(service, PushRequest(9310001, "2100000A"));

                    CXMLMessage status = StatusOf(recorder, 9310001);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("0", status.GetNodeValue("mm_message/mm_status/@resultcode"));
                    string strPush = mds.Seen("POST /push?DESTINATION=2100000A&PORT=100&REQUESTURI=/").Single();
                    Assert.Contains("<command>notification</command>", strPush);
                    Assert.Contains("<text><![CDATA[Disk C: on srv01 is full]]></text>", strPush);
                    Assert.Equal("Basic YWI6Y2Q=", mds.Authorizations.Single());
                }
                finally
                {
                    service.StopService(true);
                    Forget(9310001);
                }
            }
        }

        [Fact]
        public void AnMdsErrorFailsThePushAndAnInvalidTokenIsNotSent()
        {
            using (var mds = new LoopbackHttpServer((request, body) => Tuple.Create(503, "")))
            {
                SubService service = NewService(out RecordingCommunicator recorder, 1,
                    "BlackBerryServerType", 2, "BlackBerryMdsAdress", new Uri(mds.Url).Authority);
                service.StartService(true);
                try
                {
                    Handle(service, PushRequest(9310002, "2100000B"));
                    CXMLMessage failed = StatusOf(recorder, 9310002);
                    Assert.Equal("failed", failed.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("-1", failed.GetNodeValue("mm_message/mm_status/@resultcode"));
                    Assert.StartsWith("Failed to deliver push message. Error: ", failed.GetNodeValue("mm_message/mm_status/description"));
                    Assert.Contains("503", failed.GetNodeValue("mm_message/mm_status/description"));

                    // A PIN is 8 characters: a token of another length is refused before sending.
                    Handle(service, PushRequest(9310003, "2100000"));
                    CXMLMessage refused = StatusOf(recorder, 9310003);
                    Assert.Equal("failed", refused.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Contains("Xml message values are invalid", refused.GetNodeValue("mm_message/mm_status/description"));
                    Assert.Single(mds.Seen("POST"));
                }
                finally
                {
                    service.StopService(true);
                    Forget(9310002, 9310003);
                }
            }
        }

        [Fact]
        public void ABB10PushGoesAsJsonToTheBarePin()
        {
            using (var mds = new LoopbackHttpServer((request, body) => Tuple.Create(202, "")))
            {
                SubService service = NewService(out RecordingCommunicator recorder, 1,
                    "BlackBerryServerType", 2, "BlackBerryMdsAdress", "http://" + new Uri(mds.Url).Authority);
                service.StartService(true);
                try
                {
                    Handle(service, PushRequest(9310004, "bb10-2100000C"));

                    Assert.Equal("transmitted", StatusOf(recorder, 9310004).GetNodeValue("mm_message/mm_status/@status"));
                    string strPush = mds.Seen("POST /push?DESTINATION=2100000C&PORT=100").Single();
                    Assert.Contains("\"msgid\":9310004", strPush);
                    Assert.Contains("\"msgtxt\":\"Disk C: on srv01 is full\"", strPush);
                }
                finally
                {
                    service.StopService(true);
                    Forget(9310004);
                }
            }
        }

        [Fact]
        public void AWindowsPushGoesToItsChannelAndAFailureCarriesTheWnsStatus()
        {
            using (var wns = new LoopbackHttpServer((request, body) => Tuple.Create(request.Url.AbsolutePath == "/gone" ? 410 : 200, "")))
            {
                SubService service = NewService(out RecordingCommunicator recorder, 2);
                service.StartService(true);
                try
                {
                    Handle(service, PushRequest(9310005, wns.Url + "channel"));
                    Assert.Equal("transmitted", StatusOf(recorder, 9310005).GetNodeValue("mm_message/mm_status/@status"));
                    string strPush = wns.Seen("POST /channel").Single();
                    Assert.Contains("\"msgid\":9310005", strPush);
                    Assert.Contains("\"msgsub\":\"Disk full\"", strPush);

                    Handle(service, PushRequest(9310006, wns.Url + "gone"));
                    CXMLMessage failed = StatusOf(recorder, 9310006);
                    Assert.Equal("failed", failed.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Contains("HTTP Status: Gone", failed.GetNodeValue("mm_message/mm_status/description"));
                }
                finally
                {
                    service.StopService(true);
                    Forget(9310005, 9310006);
                }
            }
        }

        [Fact]
        public void AnAndroidPushIsBufferedThenReportedByTheGcmAnswer()
        {
            using (var gcm = new LoopbackHttpServer((request, body) => Tuple.Create(200, body.Contains("\"unregistered\"")
                ? "{\"multicast_id\":1,\"success\":0,\"failure\":1,\"results\":[{\"error\":\"NotRegistered\"}]}"
                : "{\"multicast_id\":1,\"success\":1,\"failure\":0,\"results\":[{\"message_id\":\"0:1\"}]}")))
            {
                SubService service = NewService(out RecordingCommunicator recorder, 4, "AndroidNotificationUrl", gcm.Url + "fcm/send");
                service.StartService(true);
                try
                {
                    Handle(service, PushRequest(9310007, "registration-token-7"));
                    Assert.NotNull(StatusOf(recorder, 9310007, "buffered"));
                    Assert.NotNull(StatusOf(recorder, 9310007, "transmitted"));
                    string strPush = gcm.Seen("POST /fcm/send").Single();
                    Assert.Contains("\"registration_ids\":[\"registration-token-7\"]", strPush);
                    Assert.Contains("\"msgtxt\":\"Disk C: on srv01 is full\"", strPush);
                    Assert.Equal("key=YOUR_V1_FCM_SERVER_KEY", gcm.Authorizations.Single());

                    Handle(service, PushRequest(9310008, "unregistered"));
                    CXMLMessage failed = StatusOf(recorder, 9310008, "failed");
                    Assert.NotNull(failed);
                    Assert.Equal("Failed to deliver push message. | Response: An error occurred while sending the notification. | NotRegistered", failed.GetNodeValue("mm_message/mm_status/description"));
                }
                finally
                {
                    service.StopService(true);
                    Forget(9310007, 9310008);
                }
            }
        }
    }
}
