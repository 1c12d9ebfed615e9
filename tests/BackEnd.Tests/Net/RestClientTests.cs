using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Evtaria.Net;
using Evtaria.Net.Authentication;
using Evtaria.Net.Rest;
using Xunit;

namespace BackEnd.Tests.Net
{
    public class Item
    {
        public string Name { get; set; }
    }

    public class ItemClient : RestClient
    {
        public Task<RestResponse<Item>> Send(HttpRequest request) => SendAsync<Item>(request);

        public Task<RestResponse<string>> Get(string strUrl, bool bIgnoreContentLength) => GetAsync(strUrl, bIgnoreContentLength);

        public Task<RestResponse<string>> GetSince(string strUrl, string strReferer, string strIfModifiedSince)
        {
            Referer = strReferer;
            return GetAsync<string>(strUrl, strIfModifiedSince);
        }

        public Task<RestResponse<string>> Post(string strUrl, string strContent) => PostAsync(strUrl, strContent, null);
    }

    public class RestClientTests
    {
        private static OAuthProvider OAuth(LoopbackServer server) =>
            new OAuthProvider(new OAuthSettings
            {
                TokenEndpoint = new Uri(server.BaseUrl + "token"),
                ClientId = "ea",
                ClientSecret = "secret",
                UserName = "user",
                UserPassword = "pw"
            });

        private static void AnswerToken(LoopbackServer.Request request, HttpListenerResponse response)
        {
            // The password grant gives A1/R1, the refresh with R1 gives A2.
            string strToken = request.Body.Contains("grant_type=password") ? "A1" : request.Body.Contains("refresh_token=R1") ? "A2" : null;
            if (strToken == null)
                LoopbackServer.Reply(response, 400, "{\"error\":\"invalid_grant\"}");
            else
                LoopbackServer.Reply(response, 200, "{\"access_token\":\"" + strToken + "\",\"refresh_token\":\"R1\",\"token_type\":\"Bearer\",\"expires_in\":3600}");
        }

        [Fact]
        public async Task SendBuildsTheRequestAndReadsTheJsonResult()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "{\"Name\":\"answer\"}")))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl + "api/"),
                    new BasicAuthProvider(new BasicAuthSettings { Username = "ab", Password = "cd" }));
                client.Headers["X-Trace"] = "t1";

                var result = await client.Send(new HttpRequest("/items/7") { RequestMethod = RequestMethods.POST, ContentObject = new Item { Name = "question" } });

                Assert.Equal(HttpStatusCode.OK, result.StatusCode);
                Assert.Equal("answer", result.Result.Name);
                var sent = server.Requests.Single();
                Assert.Equal("POST", sent.Method);
                Assert.Equal("/api/items/7", sent.Url);
                Assert.Equal("Basic YWI6Y2Q=", sent.Headers["Authorization"]);
                Assert.Equal("no-cache", sent.Headers["Cache-Control"]);
                Assert.Equal("t1", sent.Headers["X-Trace"]);
                Assert.StartsWith("application/json", sent.Headers["Content-Type"]);
                Assert.Equal("{\"Name\":\"question\"}", sent.Body);
            }
        }

        [Fact]
        public async Task AStringIsPostedAsTheBody()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "done")))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl));

                Assert.Equal("done", (await client.Post("items", "{\"Name\":\"question\"}")).Result);
                Assert.Equal("{\"Name\":\"question\"}", server.Requests.Single().Body);
            }
        }

        [Fact]
        public async Task ErrorStatusComesBackAsValueAndNoServerThrows()
        {
            string strUrl;
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 500, "{\"Name\":\"broken\"}")))
            {
                strUrl = server.BaseUrl;
                var client = RestClient.Create<ItemClient>(new Uri(strUrl));

                var result = await client.Send("items");

                Assert.Equal(HttpStatusCode.InternalServerError, result.StatusCode);
                Assert.Null(result.Result);
                Assert.Null(result.ResponseContents);
            }

            var orphan = RestClient.Create<ItemClient>(new Uri(strUrl));
            await Assert.ThrowsAsync<WebException>(() => orphan.Send("items"));
        }

        [Fact]
        public async Task UnauthorizedRefreshesTheTokenAndSendsAgain()
        {
            using (var server = new LoopbackServer((request, response) =>
            {
                if (request.Url == "/token")
                    AnswerToken(request, response);
                else if (request.Headers["Authorization"] == "Bearer A2")
                    LoopbackServer.Reply(response, 200, "{\"Name\":\"in\"}");
                else
                    LoopbackServer.Reply(response, 401, "");
            }))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl), OAuth(server));

                var result = await client.Send("items");

                Assert.Equal(HttpStatusCode.OK, result.StatusCode);
                Assert.Equal("in", result.Result.Name);
                var sent = server.Requests.Select(r => r.Url == "/token" ? (r.Body.Contains("grant_type=password") ? "password" : "refresh") : r.Headers["Authorization"]).ToArray();
                Assert.Equal(new[] { "password", "Bearer A1", "refresh", "Bearer A2" }, sent);
            }
        }

        [Fact]
        public async Task ARefusedSignInOrRefreshKeepsTheLastToken()
        {
            bool bRefuse = true;
            using (var server = new LoopbackServer((request, response) =>
            {
                if (bRefuse)
                    LoopbackServer.Reply(response, 400, "{\"error\":\"invalid_grant\"}");
                else
                    AnswerToken(request, response);
            }))
            {
                var provider = OAuth(server);
                Assert.False(await provider.RefreshAuthenticationResources());
                Assert.Null(provider.Token);

                bRefuse = false;
                Assert.True(await provider.RefreshAuthenticationResources());
                bRefuse = true;
                Assert.False(await provider.RefreshAuthenticationResources());
                Assert.Equal("R1", provider.Token.RefreshToken);
            }
        }

        [Fact]
        public async Task RetriesAreBoundedByTheProvider()
        {
            using (var server = new LoopbackServer((request, response) =>
            {
                if (request.Url == "/token")
                    AnswerToken(request, response);
                else
                    LoopbackServer.Reply(response, 401, "");
            }))
            {
                var oauthClient = RestClient.Create<ItemClient>(new Uri(server.BaseUrl + "oauth/"), OAuth(server));
                var basicClient = RestClient.Create<ItemClient>(new Uri(server.BaseUrl + "basic/"),
                    new BasicAuthProvider(new BasicAuthSettings { Username = "u", Password = "p" }));

                Assert.Equal(HttpStatusCode.Unauthorized, (await oauthClient.Send("items")).StatusCode);
                Assert.Equal(HttpStatusCode.Unauthorized, (await basicClient.Send("items")).StatusCode);

                Assert.Equal(3, server.Requests.Count(r => r.Url.StartsWith("/oauth/")));
                Assert.Equal(1, server.Requests.Count(r => r.Url.StartsWith("/basic/")));
            }
        }

        [Fact]
        public async Task TimeoutAbortsWithRestException()
        {
            using (var server = new LoopbackServer((request, response) =>
            {
                Thread.Sleep(3000);
                LoopbackServer.Reply(response, 200, "{}");
            }))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl));
                client.Timeout = 300;

                var ex = await Assert.ThrowsAsync<RestException>(() => client.Send("slow"));

                Assert.Equal(RestErrorCodes.Timeout, ex.ErrorCode);
            }
        }

        [Fact]
        public async Task BodyWithoutContentLengthIsReadOnlyWhenAsked()
        {
            using (var server = new LoopbackServer((request, response) =>
            {
                response.SendChunked = true;
                var bBody = System.Text.Encoding.UTF8.GetBytes("chunked text");
                response.OutputStream.Write(bBody, 0, bBody.Length);
            }))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl));

                Assert.Null((await client.Get("text", false)).Result);
                Assert.Equal("chunked text", (await client.Get("text", true)).Result);
            }
        }

        [Fact]
        public async Task AConditionalGetSendsIfModifiedSinceAndReferer()
        {
            using (var server = new LoopbackServer((request, response) => LoopbackServer.Reply(response, 200, "new")))
            {
                var client = RestClient.Create<ItemClient>(new Uri(server.BaseUrl));

                Assert.Equal("new", (await client.GetSince("text", "http://portal/", "Tue, 15 Nov 1994 12:45:26 GMT")).Result);
                Assert.Equal("Tue, 15 Nov 1994 12:45:26 GMT", server.Requests.Single().Headers["If-Modified-Since"]);
                Assert.Equal("http://portal/", server.Requests.Single().Headers["Referer"]);
            }
        }
    }
}
