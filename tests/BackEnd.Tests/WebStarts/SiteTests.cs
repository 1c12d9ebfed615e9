using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.WebStarts
{
    /// <summary>
    /// The web sites started as the README starts them: the event provider web service (071),
    /// the mobile client API (038) and the web service proxy (080) in front of it.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// A site's first request starts its application and, for the mobile API, its module:
        /// on a busy machine that takes as long as a portal page's first request, so the client
        /// waits as long as the portal tests' clients do.
        /// </summary>
        private static HttpClient NewClient()
        {
            return new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
        }

        /// <summary>
        /// The site routes the REST API, the event connector handler and the pages to their
        /// code, which asks the server for its settings; with no licence in them, they refuse,
        /// and the start page shows no licensed interface.
        /// </summary>
        [Fact]
        public void TheEventProviderSiteRoutesItsApiHandlerAndPagesToTheLicenceCheck()
        {
            using (var site = new SiteHost(SiteHost.ProjectSite("071_Evtaria"), "web:mmwebservice", "web:mmhttpsvr"))
            using (HttpClient client = NewClient())
            {
                var raise = new HttpRequestMessage(HttpMethod.Post, site.Url("rest/events")) { Content = new StringContent(@"{""Title"":""Disk full""}", System.Text.Encoding.UTF8, "application/json") };
                raise.Headers.Authorization = new AuthenticationHeaderValue("ApiKey", "key");
                HttpResponseMessage response = client.SendAsync(raise).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains("not licensed", response.Content.ReadAsStringAsync().Result);

                foreach (string strPath in new[] { "EventConnectorServer.ashx", "EventProviderAPILicensed.aspx" })
                {
                    response = client.GetAsync(site.Url(strPath)).Result;
                    Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                    Assert.Contains("not licensed", response.Content.ReadAsStringAsync().Result);
                }

                response = client.GetAsync(site.Url("_default.aspx")).Result;
                string strPage = response.Content.ReadAsStringAsync().Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("<span id=\"m_labelHeadline\">Installed pages</span>", strPage);
                Assert.DoesNotContain("EventConnectorServer.ashx", strPage);
            }
        }

        /// <summary>
        /// A profile of MMEA signs in at the site's sign-in service with its password and gets
        /// a token; with it the API answers, without it the API refuses and says how to sign
        /// in. Through the proxy, each of ten requests in a row is forwarded and answered, and a
        /// request without the token gets the API's refusal as the API sent it.
        /// </summary>
        [Fact]
        public void AProfileSignsInAtTheMobileApiAndTheProxyForwardsItsRequests()
        {
            string strName = "mobile" + Guid.NewGuid().ToString("N").Substring(0, 8);
            BaseDataManager.SetDatabaseConnection(SiteHost.ODBC_CONNECTION, true);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // As the README starts the mobile API: this machine and the client API's module
                // registered, else the module's start looks for its server instance for 50 s.
                foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-client-api.sql"))
                    context.ExecuteCommand(strStatement);
                var profile = new MMPROFILE { PROFNAME = strName, ADRNAME = strName, PROFACTIVE = 1 };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                profile.PROFPWD = CryptHelper.ComputeHash(profile.ID, "secret");
                context.SubmitChanges();
            }

            // The proxy's routing entry points at the mobile API's port.
            string strProxySite = Path.Combine(Path.GetTempPath(), "proxy-" + Guid.NewGuid().ToString("N"));
            using (var mobile = new SiteHost(SiteHost.ProjectSite("038_EvtariaWebServiceEAClientAPIMobi"), "mmeaclientapi"))
            using (HttpClient client = NewClient())
            {
                Func<string, HttpResponseMessage> signIn = strPassword => client.PostAsync(mobile.Url("identity/connect/token"), new FormUrlEncodedContent(new Dictionary<string, string>
                    { { "grant_type", "password" }, { "username", strName }, { "password", strPassword }, { "scope", "api" } })).Result;

                HttpResponseMessage response = signIn("wrong");
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Contains("invalid_grant", response.Content.ReadAsStringAsync().Result);
                response = signIn("secret");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                string strToken = (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["access_token"];

                response = client.GetAsync(mobile.Url("version")).Result;
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                Assert.Equal("IdentityServer", response.Headers.GetValues("X-Evtaria-AuthenticationMode").Single());
                string strRefusal = response.Content.ReadAsStringAsync().Result;

                var version = new HttpRequestMessage(HttpMethod.Get, mobile.Url("version"));
                version.Headers.Authorization = new AuthenticationHeaderValue("Bearer", strToken);
                response = client.SendAsync(version).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                string strVersion = response.Content.ReadAsStringAsync().Result;
                Assert.Equal("1", (string)JObject.Parse(strVersion)["Version"]);

                string strProxyBuild = SiteHost.ProjectSite("080_EvtariaWebServiceProxy");
                foreach (string strFile in Directory.GetFiles(strProxyBuild, "*", SearchOption.AllDirectories))
                {
                    string strCopy = Path.Combine(strProxySite, strFile.Substring(strProxyBuild.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
                    File.Copy(strFile, strCopy);
                }
                string strConfig = Path.Combine(strProxySite, "Web.config");
                File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("127.0.0.1:8081", "127.0.0.1:" + mobile.Port));
                using (var proxy = new SiteHost(strProxySite))
                {
                    for (int i = 0; i < 10; i++)
                    {
                        var forward = new HttpRequestMessage(HttpMethod.Get, proxy.Url("mobile/version"));
                        forward.Headers.Authorization = new AuthenticationHeaderValue("Bearer", strToken);
                        forward.Headers.Add("X-Evtaria-DeviceType", "Android");
                        response = client.SendAsync(forward).Result;
                        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                        Assert.Equal(strVersion, response.Content.ReadAsStringAsync().Result);
                    }

                    var refused = new HttpRequestMessage(HttpMethod.Get, proxy.Url("mobile/version"));
                    refused.Headers.Add("X-Evtaria-DeviceType", "Android");
                    response = client.SendAsync(refused).Result;
                    Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                    Assert.Equal(strRefusal, response.Content.ReadAsStringAsync().Result);
                }
            }
            Directory.Delete(strProxySite, true);
        }

        /// <summary>
        /// An upstream answer sent in chunks, without a length, reaches the client through the
        /// proxy whole.
        /// </summary>
        [Fact]
        public void TheProxyForwardsAChunkedAnswer()
        {
            string strProxySite = Path.Combine(Path.GetTempPath(), "proxy-" + Guid.NewGuid().ToString("N"));
            string strBody = "{\"Version\":\"1\"}";
            using (var upstream = new Net.LoopbackServer((request, response) =>
            {
                response.SendChunked = true;
                byte[] bBody = System.Text.Encoding.UTF8.GetBytes(strBody);
                response.OutputStream.Write(bBody, 0, bBody.Length);
            }))
            using (HttpClient client = NewClient())
            {
                string strProxyBuild = SiteHost.ProjectSite("080_EvtariaWebServiceProxy");
                foreach (string strFile in Directory.GetFiles(strProxyBuild, "*", SearchOption.AllDirectories))
                {
                    string strCopy = Path.Combine(strProxySite, strFile.Substring(strProxyBuild.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
                    File.Copy(strFile, strCopy);
                }
                string strConfig = Path.Combine(strProxySite, "Web.config");
                File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("http://127.0.0.1:8081/", upstream.BaseUrl));
                using (var proxy = new SiteHost(strProxySite))
                {
                    var forward = new HttpRequestMessage(HttpMethod.Get, proxy.Url("mobile/version"));
                    forward.Headers.Add("X-Evtaria-DeviceType", "Android");
                    HttpResponseMessage response = client.SendAsync(forward).Result;
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal(strBody, response.Content.ReadAsStringAsync().Result);
                }
            }
            Directory.Delete(strProxySite, true);
        }
    }
}
