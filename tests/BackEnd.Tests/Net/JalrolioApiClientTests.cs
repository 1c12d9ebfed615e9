using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Models.V2.Alerts;
using Xunit;

namespace BackEnd.Tests.Net
{
    public class JalrolioApiClientTests
    {
        private static PublicApiClient Client(LoopbackServer server) =>
            new PublicApiClient(new HttpClient(new ApiClientHttpHandlerApiKey("key1")) { BaseAddress = new Uri(server.BaseUrl) });

        [Fact]
        public async Task AlertDetailsAreReadWithTheirTimelineEntryTypes()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200,
                "{\"id\":\"a1\",\"lastModified\":\"2026-01-02T03:04:05Z\",\"status\":{\"statusCode\":2}," +
                "\"timelineEntries\":[{\"id\":\"t1\",\"userId\":\"u2\"},{\"id\":\"t2\",\"annotationtype\":1,\"text\":\"hi\"}," +
                "{\"id\":\"t3\",\"entrytype\":17,\"creatorId\":\"u3\",\"remoteActionId\":\"r1\",\"remoteJobId\":\"j1\"}]}")))
            {
                var result = await Client(server).Alerts.GetAlertDetails("a1", "u1");

                Assert.True(result.IsSuccessful);
                Assert.Equal("a1", result.Result.Id);
                Assert.Equal(AlertStatusCodes.Acknowledged, result.Result.Status.StatusCode);
                Assert.Equal("u2", Assert.IsType<TimelineEntryUser>(result.Result.TimelineEntries[0]).UserId);
                Assert.Equal("hi", Assert.IsType<TimelineEntryAnnotation>(result.Result.TimelineEntries[1]).Text);
                Assert.Equal("j1", Assert.IsType<TimelineEntryRemoteAction>(result.Result.TimelineEntries[2]).RemoteJobId);
                var sent = server.Requests.Single();
                Assert.Equal("/api/v2/alerts/a1/details?userId=u1", sent.Url);
                Assert.Equal("key1", sent.Headers["X-S4-Api-Key"]);
            }
        }

        [Fact]
        public async Task SystemAcknowledgePostsTheChangeInfo()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "{\"id\":\"a1\",\"status\":{\"statusCode\":2}}")))
            {
                var result = await Client(server).Alerts.AcknowledgeAlertBySystem("a1",
                    new ChangeAlertStatusBySystemRequestInfo { Description = "done in EA", UpdateEscalatedAlerts = true });

                Assert.Equal(AlertStatusCodes.Acknowledged, result.Result.Status.StatusCode);
                var sent = server.Requests.Single();
                Assert.Equal("POST", sent.Method);
                Assert.Equal("/api/v2/alerts/a1/acknowledgeBySystem", sent.Url);
                Assert.Equal("{\"descr\":\"done in EA\",\"updateEscalatedAlerts\":true}", sent.Body);
            }
        }

        [Fact]
        public async Task TheBulkDeleteFiltersByTheWholeExternalId()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "{}")))
            {
                await Client(server).RemoteActions.DeleteEARemoteActions("R&D_7");

                Assert.EndsWith("?externalId=R%26D_7", server.Requests.Single().Url);
            }
        }

        [Fact]
        public async Task FailuresAreReportedInTheResult()
        {
            using (var server = new LoopbackServer((request, response) =>
            {
                if (request.Url.Contains("/gone/"))
                    LoopbackServer.Reply(response, 404, "{\"code\":12,\"message\":\"Alert not found\",\"details\":\"gone\"}");
                else if (request.Url.Contains("/locked/"))
                {
                    response.AddHeader("WWW-Authenticate", "ApiKey");
                    LoopbackServer.Reply(response, 401, "{\"code\":3,\"message\":\"ignored\"}");
                }
                else
                    LoopbackServer.Reply(response, 200, "not json");
            }))
            {
                var client = Client(server);

                var missing = await client.Alerts.GetAlertDetails("gone");
                Assert.False(missing.IsSuccessful);
                Assert.Equal(404, missing.HttpStatusCode);
                Assert.Equal(12, missing.ErrorCode);
                Assert.Equal("Alert not found", missing.ErrorMessage);
                Assert.Equal("gone", missing.ErrorDetails);
                Assert.Equal("Alert not found", Assert.Throws<ApiResultException>(() => missing.ThrowIfError()).Message);

                var locked = await client.Alerts.GetAlertDetails("locked");
                Assert.Equal(401, locked.HttpStatusCode);
                Assert.Equal("ApiKey", locked.ErrorDetails);
                Assert.NotEqual("ignored", locked.ErrorMessage);

                var garbled = await client.Alerts.GetAlertDetails("garbled");
                Assert.False(garbled.IsSuccessful);
                Assert.Null(garbled.Result);
                Assert.Equal("Error deserializing successful request result.", garbled.ErrorMessage);
            }
        }
    }
}
