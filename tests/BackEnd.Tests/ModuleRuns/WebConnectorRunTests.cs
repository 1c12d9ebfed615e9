using BackEnd.Tests.Modules;
using BackEnd.Tests.Net;
using Evtaria.Modules;
using Evtaria.Modules.WebConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    /// <summary>
    /// The web connector's jobs as a user meets them: many events in a row to one server, and a
    /// message that waited in its queue while it was down.
    /// </summary>
    [Collection("WebConnectorMain")]
    public class WebConnectorRunTests
    {
        private static string Event(int nIndex, string strUrl)
        {
            return "<mm_message><mm_header type=\"event\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmwebconnector/EventProviderAPI/HTTP_EVENT/" + strUrl
                + "\" index=\"" + nIndex + "\" sessionid=\"0\" msg_options=\"0\"/><mm_event name=\"DiskFull\" type=\"Standard\"><param name=\"Host\"><value>srv1</value></param></mm_event></mm_message>";
        }

        [Fact]
        public void TenEventsInARowToOneServerAreAllPostedAndAnswered()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "accepted", "text/plain")))
            {
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(WebConnectorMain.Instance);
                SubService service = EAWebRequesterPredefinedHTTP.AllPredefinedWebRequesterHTTP[0];
                service.IsActive = true;
                service.StartService(true);
                try
                {
                    for (int i = 0; i < 10; i++)
                    {
                        service.AddMessage(new CXMLMessage(Event(7100 + i, server.BaseUrl + "events")));
                        CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status"
                            && m.GetNodeValue("mm_message/mm_header/@index") == (7100 + i).ToString(), 20000);
                        Assert.True(status != null, "no answer to event " + (i + 1));
                        Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                    }
                    Assert.Equal(10, server.Requests.Count);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void AMessageWaitingInItsQueueIsHandledOnceTheModuleHasStarted()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "accepted", "text/plain")))
            using (var run = new ModuleRun("105_Evtaria", "register-web-connector.sql", "mmwebconnector mmwebconnector-cfg mmevents"))
            {
                run.Type(Event(7201, server.BaseUrl + "waited"));
                run.Start("Evtaria.Modules.WebConnector.exe", "EAWebConnector");

                Assert.True(ModuleRun.WaitUntil(() => run.Output().Contains("status=\"transmitted\""), 120), run.Output());
                Assert.Equal("/waited", server.Requests[0].Url);
            }
        }
    }
}
