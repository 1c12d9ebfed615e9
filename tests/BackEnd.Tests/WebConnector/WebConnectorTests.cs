using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using BackEnd.Tests.Modules;
using BackEnd.Tests.Net;
using Evtaria.Modules;
using Evtaria.Modules.WebConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.WebConnector
{
    [Collection("WebConnectorMain")]
    public class WebConnectorTests
    {
        private static CXMLMessage EventMessage(int nIndex, string strServiceTo, string strValidity = null)
        {
            var xmlMessage = new CXMLMessage("<mm_message><mm_header type=\"event\" service_from=\"//q:mmevents/Kernel\" service_to=\"" + strServiceTo
                + "\" index=\"" + nIndex + "\" sessionid=\"0\" strref=\"ref" + nIndex + "\" msg_options=\"0\"/>"
                + "<mm_event name=\"DiskFull\" type=\"Standard\"><param name=\"Host\"><value>srv1</value></param></mm_event>"
                + "<mm_meta><item name=\"EATicketStatus\"><value>open</value></item></mm_meta></mm_message>");
            if (strValidity != null)
                xmlMessage.PutNode("mm_message/mm_header/@validity", strValidity);
            return xmlMessage;
        }

        private static CXMLMessage StatusOf(RecordingCommunicator recorder, int nIndex, int nTimeoutMs = 10000)
        {
            return recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString(), nTimeoutMs);
        }

        private static SubService StartedHttpEvent(out RecordingCommunicator recorder)
        {
            recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
            SubService service = EAWebRequesterPredefinedHTTP.AllPredefinedWebRequesterHTTP[0];
            service.IsActive = true;
            service.StartService(true);
            return service;
        }

        [Fact]
        public void AnEventIsPostedToTheTargetInItsServiceAddressAndReportedTransmitted()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "accepted", "text/plain")))
            {
                SubService service = StartedHttpEvent(out RecordingCommunicator recorder);
                try
                {
                    service.AddMessage(EventMessage(5101, "//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + server.BaseUrl + "events"));

                    CXMLMessage status = StatusOf(recorder, 5101);
                    Assert.NotNull(status);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("accepted", status.GetNodeValue("mm_message/mm_status/description"));
                    Assert.Equal("//q:mmevents/Kernel", status.GetNodeValue("mm_message/mm_header/@service_to"));

                    LoopbackServer.Request posted = server.Requests[0];
                    Assert.Equal("POST", posted.Method);
                    Assert.Equal("/events", posted.Url);
                    Assert.StartsWith("multipart/form-data", posted.Headers["Content-Type"]);
                    Assert.Contains("name=\"EventName\"\r\n\r\nDiskFull\r\n", posted.Body);
                    Assert.Contains("name=\"EP_Host\"\r\n\r\nsrv1\r\n", posted.Body);
                    Assert.Contains("name=\"TP_EATicketStatus\"\r\n\r\nopen\r\n", posted.Body);
                    Assert.Contains("name=\"HTTPRequestType\"\r\n\r\nHTTP_EVENT\r\n", posted.Body);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void FailedTargetsExpiredMessagesAndOtherTypesAreReported()
        {
            using (var good = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "ok", "text/plain")))
            using (var missing = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 404, "", "text/plain")))
            {
                SubService service = StartedHttpEvent(out RecordingCommunicator recorder);
                try
                {
                    // One of two targets fails: still transmitted, with the failure named.
                    service.AddMessage(EventMessage(5102, "//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + good.BaseUrl + ";" + missing.BaseUrl));
                    CXMLMessage partly = StatusOf(recorder, 5102);
                    Assert.Equal("transmitted", partly.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.StartsWith("1 of 2 requests succeeded", partly.GetNodeValue("mm_message/mm_status/description"));

                    // Every target fails: the HTTP status is the result code.
                    service.AddMessage(EventMessage(5103, "//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + missing.BaseUrl));
                    CXMLMessage failed = StatusOf(recorder, 5103);
                    Assert.Equal("failed", failed.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("404", failed.GetNodeValue("mm_message/mm_status/@resultcode"));

                    // Past its validity an event is not sent at all, and an error is reported.
                    int nBefore = good.Requests.Count;
                    service.AddMessage(EventMessage(5104, "//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + good.BaseUrl, DateTime.UtcNow.AddHours(-1).ToString("s")));
                    Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "10004"));
                    Assert.Null(StatusOf(recorder, 5104, 500));
                    Assert.Equal(nBefore, good.Requests.Count);

                    // Only events go out as HTTP_EVENT.
                    CXMLMessage user = EventMessage(5105, "//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + good.BaseUrl);
                    user.PutNode("mm_message/mm_header/@type", "user");
                    service.AddMessage(user);
                    CXMLMessage rejected = StatusOf(recorder, 5105);
                    Assert.Equal("failed", rejected.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Contains("Only event messages", rejected.GetNodeValue("mm_message/mm_status/description"));
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void WsEventCallsTheEventHandlerServiceAndReportsItsResult()
        {
            const string RESPONSE = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<HandleEAEventResponse xmlns=\"http://evtaria.com/EAEventHandler\"><HandleEAEventResult><Result>0</Result><ErrorMsg>handled</ErrorMsg></HandleEAEventResult></HandleEAEventResponse>"
                + "</soap:Body></soap:Envelope>";
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, RESPONSE, "text/xml; charset=utf-8")))
            {
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
                SubService service = EAWebRequesterPredefinedWS.AllPredefinedWebRequesterWS[0];
                service.IsActive = true;
                service.StartService(true);
                try
                {
                    service.AddMessage(EventMessage(5108, "//q:mmwebconnector/EventProviderAPI/WS_EVENT/" + server.BaseUrl + "handler.asmx"));

                    CXMLMessage status = StatusOf(recorder, 5108);
                    Assert.NotNull(status);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("handled", status.GetNodeValue("mm_message/mm_status/description"));

                    LoopbackServer.Request posted = server.Requests[0];
                    Assert.Equal("/handler.asmx", posted.Url);
                    Assert.Contains("HandleEAEvent", posted.Headers["SOAPAction"]);
                    Assert.Contains("<ID>5108</ID>", posted.Body);
                    Assert.Contains("<Name>DiskFull</Name>", posted.Body);
                    Assert.Contains("<Name>Host</Name><Value>srv1</Value>", posted.Body);
                    Assert.Contains("<Name>EATicketStatus</Name><Value>open</Value>", posted.Body);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        // Turns an event into form parameters, and the server's reply into a status message.
        private const string XSL_REQUESTER =
            "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
            + "<xsl:template match=\"/mm_message\"><mm_webRequest method=\"post\" xslResultFormat=\"Params\">"
            + "<param name=\"name\"><value><xsl:value-of select=\"mm_event/@name\"/></value></param>"
            + "<param name=\"host\"><value><xsl:value-of select=\"mm_event/param[@name='Host']/value\"/></value></param>"
            + "<urlParam name=\"ref\"><value><xsl:value-of select=\"mm_header/@strref\"/></value></urlParam>"
            + "</mm_webRequest></xsl:template>"
            + "<xsl:template match=\"/mm_webResponse\"><mm_message><mm_header type=\"status\"/>"
            + "<mm_status status=\"transmitted\" resultcode=\"0\"><description><xsl:value-of select=\"reply/@id\"/></description></mm_status>"
            + "</mm_message></xsl:template></xsl:stylesheet>";

        private static WebRequesterCustom CustomRequester(string strName, string strDefinition, string strTargetURL)
        {
            var service = new WebRequesterCustom(WebConnectorMain.Instance) { Name = strName };
            var properties = new NameValueCollection { { "Name", strName }, { "Active", "1" }, { "TargetURL", strTargetURL }, { "RequestTimeout", "10" }, { "ResendAttempts", "0" }, { "HttpRequester", strDefinition } };
            typeof(WebRequesterCustom).GetMethod("SetProperties", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { properties });
            return service;
        }

        [Fact]
        public void AnXslRequesterSendsTheTemplatesRequestAndTurnsTheReplyIntoAStatus()
        {
            string strFile = "WebConnectorTests-" + Guid.NewGuid().ToString("N") + ".xsl";
            string strPath = WebConnectorMain.Instance.CustomWebRequesterDirectory + strFile;
            Directory.CreateDirectory(WebConnectorMain.Instance.CustomWebRequesterDirectory);
            File.WriteAllText(strPath, XSL_REQUESTER);
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "<reply id=\"T-77\"/>", "text/xml")))
            {
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
                WebRequesterCustom service = CustomRequester("Custom XSL", strFile, server.BaseUrl + "in");
                service.StartService(true);
                try
                {
                    Assert.Equal(ServiceHealths.OK, service.ServiceStatus.ServiceHealth);
                    service.AddMessage(EventMessage(5106, "//q:mmwebconnector/WebConnector/Custom XSL"));

                    CXMLMessage status = StatusOf(recorder, 5106);
                    Assert.NotNull(status);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    Assert.Equal("T-77", status.GetNodeValue("mm_message/mm_status/description"));
                    Assert.Equal("//q:mmevents/Kernel", status.GetNodeValue("mm_message/mm_header/@service_to"));
                    Assert.Equal("event", status.GetNodeValue("mm_message/mm_status/@reftype"));

                    LoopbackServer.Request posted = server.Requests[0];
                    Assert.Equal("/in?ref=ref5106", posted.Url);
                    Assert.Equal("name=DiskFull&host=srv1", posted.Body);
                }
                finally
                {
                    service.StopService(true);
                    File.Delete(strPath);
                }
            }
        }

        [Fact]
        public void AnXslGetRequesterSendsEachUrlParamOnce()
        {
            string strFile = "WebConnectorTests-" + Guid.NewGuid().ToString("N") + ".xsl";
            string strPath = WebConnectorMain.Instance.CustomWebRequesterDirectory + strFile;
            Directory.CreateDirectory(WebConnectorMain.Instance.CustomWebRequesterDirectory);
            File.WriteAllText(strPath, XSL_REQUESTER.Replace("method=\"post\"", "method=\"get\""));
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "<reply id=\"T-78\"/>", "text/xml")))
            {
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
                WebRequesterCustom service = CustomRequester("Custom XSL get", strFile, server.BaseUrl + "in");
                service.StartService(true);
                try
                {
                    service.AddMessage(EventMessage(5109, "//q:mmwebconnector/WebConnector/Custom XSL get"));

                    Assert.NotNull(StatusOf(recorder, 5109));
                    Assert.Equal("GET", server.Requests[0].Method);
                    Assert.Equal("/in?ref=ref5109&name=DiskFull&host=srv1", server.Requests[0].Url);
                }
                finally
                {
                    service.StopService(true);
                    File.Delete(strPath);
                }
            }
        }

        [Fact]
        public void AnXslRequesterTurnsAnErrorStatusReplyIntoAStatus()
        {
            string strFile = "WebConnectorTests-" + Guid.NewGuid().ToString("N") + ".xsl";
            string strPath = WebConnectorMain.Instance.CustomWebRequesterDirectory + strFile;
            Directory.CreateDirectory(WebConnectorMain.Instance.CustomWebRequesterDirectory);
            File.WriteAllText(strPath, XSL_REQUESTER);
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 500, "<reply id=\"E-1\"/>", "text/xml")))
            {
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
                WebRequesterCustom service = CustomRequester("Custom XSL error", strFile, server.BaseUrl + "in");
                service.StartService(true);
                try
                {
                    service.AddMessage(EventMessage(5107, "//q:mmwebconnector/WebConnector/Custom XSL error"));

                    CXMLMessage status = StatusOf(recorder, 5107);
                    Assert.NotNull(status);
                    Assert.Equal("E-1", status.GetNodeValue("mm_message/mm_status/description"));
                }
                finally
                {
                    service.StopService(true);
                    File.Delete(strPath);
                }
            }
        }

        [Fact]
        public void ARequesterThatCannotBeFoundFailsTheServiceStart()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
            WebRequesterCustom service = CustomRequester("Custom missing", "NoSuch.Requester", "http://127.0.0.1:9/");

            Assert.Throws<ModuleException>(() => service.StartService(true));
            Assert.Equal(ServiceHealths.Error, service.ServiceStatus.ServiceHealth);
            Assert.Null(service.CustomWebRequesterInstance);
            CXMLMessage error = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "4202"
                && m.GetNodeValue("mm_message/mm_header/@service_from").EndsWith("/Custom missing"));
            Assert.Equal("No web requester 'NoSuch.Requester' was found.", error.GetNodeValue("mm_message/mm_info/description"));
        }
    }
}
