using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Mobile.Common;
using Evtaria.Net.Authentication;
using Evtaria.WebService.EAClientAPI.Mobile.Auth;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.ClientAPIMobile
{
    /// <summary>
    /// The mobile client API (038), its controllers hosted in memory by Web API as the site would
    /// host them: routes from the controllers' attributes and by controller name.
    /// </summary>
    public class ClientAPIMobileTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        /// <summary>
        /// Signs each request in with the given claims, as the bearer token middleware would.
        /// </summary>
        private class SignInHandler : DelegatingHandler
        {
            public Claim[] Claims;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (Claims != null)
                    request.GetRequestContext().Principal = new ClaimsPrincipal(new ClaimsIdentity(Claims, "Bearer"));
                return base.SendAsync(request, cancellationToken);
            }
        }

        private static int InsertProfile(string strName)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var profile = new MMPROFILE { PROFNAME = strName, ADRNAME = strName };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                return profile.ID;
            }
        }

        private static void DeleteProfile(int nProfileId)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.ExecuteCommand("DELETE FROM [ProfilesExtensions] WHERE [ID] = {0}", nProfileId);
                context.ExecuteCommand("DELETE FROM [MMPROFILES] WHERE [ID] = {0}", nProfileId);
            }
        }

        private static HttpClient NewClient(params System.Web.Http.Filters.IFilter[] filters)
        {
            return NewClient(null, filters);
        }

        private static HttpClient NewClient(SignInHandler signIn, params System.Web.Http.Filters.IFilter[] filters)
        {
            // Web API finds controllers in the assemblies already loaded: the API's is loaded first.
            System.Reflection.Assembly.Load(typeof(Evtaria.WebService.EAClientAPI.Mobile.Controllers.VersionController).Assembly.GetName());
            var config = new HttpConfiguration();
            // ... and only there: the Service Manager console commands' WPF types don't load under Mono
            config.Services.Replace(typeof(System.Web.Http.Dispatcher.IAssembliesResolver),
                new WebStarts.EventProviderRestApiTests.ApiAssemblies(typeof(Evtaria.WebService.EAClientAPI.Mobile.Controllers.VersionController).Assembly));
            config.MapHttpAttributeRoutes();
            config.Routes.MapHttpRoute("Default", "{controller}/{id}", new { id = RouteParameter.Optional });
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            foreach (var filter in filters)
                config.Filters.Add(filter);
            if (signIn != null)
                config.MessageHandlers.Add(signIn);
            config.EnsureInitialized();
            return new HttpClient(new HttpServer(config)) { BaseAddress = new System.Uri("http://127.0.0.1/") };
        }

        /// <summary>
        /// The version answer carries the base features, and the conferencing flag once the
        /// stored setting is "1"; an anonymous caller gets no permission-bound flags.
        /// </summary>
        [Fact]
        public async Task TheVersionAnswerCarriesTheFeaturesTheSettingsTurnOn()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            KeyValueCollectionManager.UpdateValue("MobileAPI", "VoiceConferencingEnabled", null, "1");
            try
            {
                using (var client = NewClient())
                {
                    HttpResponseMessage response = await client.GetAsync("version");

                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    var version = JObject.Parse(await response.Content.ReadAsStringAsync());
                    Assert.Equal("1", (string)version["Version"]);
                    var features = (EAFeatures)(int)version["Features"];
                    Assert.Equal(EAFeatures.VersionInfo | EAFeatures.Rooms | EAFeatures.MobileSharing | EAFeatures.Conference, features);
                }
            }
            finally
            {
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                    context.ExecuteCommand("DELETE FROM [KeyValueCollections] WHERE [Component] = {0} AND [Key] = {1}", "MobileAPI", "VoiceConferencingEnabled");
            }
        }

        [Fact]
        public void AVersionWithAHigherNumberRanksHigherWhateverItsDigits()
        {
            Assert.True(new VersionInfo("10", "0", "0", EAFeatures.VersionInfo).CompareTo(new VersionInfo("9", "0", "0", EAFeatures.VersionInfo)) > 0);
            Assert.True(new VersionInfo("1", "2", "9", EAFeatures.VersionInfo).CompareTo(new VersionInfo("1", "2", "10", EAFeatures.VersionInfo)) < 0);
        }

        /// <summary>
        /// A request without a signed-in identity is refused with 401 and the headers that tell
        /// the app how to sign in; blank endpoints are left out.
        /// </summary>
        [Fact]
        public async Task AnUnsignedRequestIsRefusedWithTheSignInHeaders()
        {
            var options = new AuthorizeAttributeOptions { AuthenticationMode = AuthenticationModes.Adfs, AuthorityEndpoint = "https://127.0.0.1/adfs/oauth2/authorize" };
            using (var client = NewClient(new Evtaria.WebService.EAClientAPI.Mobile.Auth.AuthorizeAttribute(options)))
            {
                HttpResponseMessage response = await client.GetAsync("version");

                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                Assert.Equal(@"Bearer realm=""Identity Server""", response.Headers.GetValues("WWW-Authenticate").Single());
                Assert.Equal("Adfs", response.Headers.GetValues("X-Evtaria-AuthenticationMode").Single());
                Assert.Equal(options.AuthorityEndpoint, response.Headers.GetValues("X-Evtaria-AuthorityUri").Single());
                Assert.False(response.Headers.Contains("X-Evtaria-EndSessionUri"));
            }
        }
    
        /// <summary>
        /// A signed-in identity passes only when its claims lead to a stored profile: the
        /// profile ID claim first, then the name claim.
        /// </summary>
        [Fact]
        public async Task ASignedInIdentityPassesOnlyWithAStoredProfile()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strName = "mapitest" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            int nProfileId = InsertProfile(strName);
            try
            {
                var options = new AuthorizeAttributeOptions { AuthenticationMode = AuthenticationModes.IdentityServer, ClaimsForProfileID = new[] { "sub" }, ClaimsForProfileName = new[] { "name" } };
                var signIn = new SignInHandler();
                using (var client = NewClient(signIn, new Evtaria.WebService.EAClientAPI.Mobile.Auth.AuthorizeAttribute(options)))
                {
                    signIn.Claims = new[] { new Claim("sub", nProfileId.ToString()) };
                    Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("version")).StatusCode);

                    // A device type the API doesn't know signs in all the same.
                    var request = new HttpRequestMessage(HttpMethod.Get, "version");
                    request.Headers.Add("X-Evtaria-DeviceType", "Toaster");
                    Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(request)).StatusCode);

                    signIn.Claims = new[] { new Claim("sub", "999999999"), new Claim("name", strName) };
                    Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("version")).StatusCode);

                    signIn.Claims = new[] { new Claim("sub", "999999999"), new Claim("name", strName + "x") };
                    Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("version")).StatusCode);
                }
            }
            finally
            {
                DeleteProfile(nProfileId);
            }
        }

        /// <summary>
        /// The claim types are tried in their configured order, and a claim that names no profile
        /// leaves the next type to be tried.
        /// </summary>
        [Fact]
        public async Task TheFirstConfiguredClaimTypeThatNamesAProfileSignsIn()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strName = "mapitest" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            int nProfileId = InsertProfile(strName);
            try
            {
                var options = new AuthorizeAttributeOptions { AuthenticationMode = AuthenticationModes.IdentityServer, ClaimsForProfileID = new[] { "profile_id", "sub" }, ClaimsForProfileName = new[] { "preferred_username", "name" } };
                var signIn = new SignInHandler();
                using (var client = NewClient(signIn, new Evtaria.WebService.EAClientAPI.Mobile.Auth.AuthorizeAttribute(options)))
                {
                    signIn.Claims = new[] { new Claim("sub", System.Guid.NewGuid().ToString()), new Claim("profile_id", nProfileId.ToString()) };
                    Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("version")).StatusCode);

                    signIn.Claims = new[] { new Claim("name", "Jane Doe"), new Claim("preferred_username", strName) };
                    Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("version")).StatusCode);
                }
            }
            finally
            {
                DeleteProfile(nProfileId);
            }
        }

        /// <summary>
        /// A file sent as a multipart stream is stored as the file's own bytes.
        /// </summary>
        [Fact]
        public async Task AnUploadedStreamIsStoredAsTheFileItself()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            var file = new FileContent { Content = "", ContentBinary = new byte[0], Encoding = 2, MimeType = "image/png", Name = "", Options = 0, Path = "", Timestamp = System.DateTime.UtcNow };
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.FileContents.InsertOnSubmit(file);
                context.SubmitChanges();
            }
            try
            {
                using (var client = NewClient())
                {
                    var content = new MultipartFormDataContent();
                    content.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "photo.png");
                    HttpResponseMessage response = await client.PostAsync("files/uploadStream/" + file.ID, content);

                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal(new byte[] { 1, 2, 3 }, FileContentsDataManager.GetAttachmentById(file.ID).ContentBinary.ToArray());
                }
            }
            finally
            {
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                    context.ExecuteCommand("DELETE FROM [FileContents] WHERE [ID] = {0}", file.ID);
            }
        }

        /// <summary>
        /// A "not modified" answer is not served from the cache to a later request of the path.
        /// </summary>
        [Fact]
        public async Task ANotModifiedAnswerIsNotCached()
        {
            var cache = new Evtaria.WebService.EAClientAPI.Mobile.Caching.ApiUserResponseCacheAttribute(60, true);
            string strUrl = "http://127.0.0.1/files/imageStream/" + System.Guid.NewGuid().ToString("N");
            var first = new System.Web.Http.Controllers.HttpActionContext { ControllerContext = new System.Web.Http.Controllers.HttpControllerContext { Request = new HttpRequestMessage(HttpMethod.Get, strUrl) } };
            await cache.OnActionExecutedAsync(new System.Web.Http.Filters.HttpActionExecutedContext(first, null) { Response = new HttpResponseMessage(HttpStatusCode.NotModified) }, CancellationToken.None);

            var later = new System.Web.Http.Controllers.HttpActionContext { ControllerContext = new System.Web.Http.Controllers.HttpControllerContext { Request = new HttpRequestMessage(HttpMethod.Get, strUrl) } };
            await cache.OnActionExecutingAsync(later, CancellationToken.None);
            Assert.Null(later.Response);
        }

        /// <summary>
        /// A remote action request is refused before any job is stored: 400 without a body, 404
        /// for an action that doesn't exist.
        /// </summary>
        [Fact]
        public async Task ARemoteActionRequestForNoActionStoresNoJob()
        {
            Evtaria.WebService.EAClientAPI.Data.DataManager.SetConnectionString(ODBC_CONNECTION, true);
            int nProfileId = InsertProfile("mapitest" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                var options = new AuthorizeAttributeOptions { AuthenticationMode = AuthenticationModes.IdentityServer, ClaimsForProfileID = new[] { "sub" } };
                var signIn = new SignInHandler { Claims = new[] { new Claim("sub", nProfileId.ToString()) } };
                using (var client = NewClient(signIn, new Evtaria.WebService.EAClientAPI.Mobile.Auth.AuthorizeAttribute(options)))
                {
                    HttpResponseMessage response = await client.PostAsync("remoteactions/execute", new StringContent("", System.Text.Encoding.UTF8, "application/json"));
                    Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);

                    response = await client.PostAsync("remoteactions/execute/v2", new StringContent(@"{""actionid"":999999999,""pin"":""""}", System.Text.Encoding.UTF8, "application/json"));
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                    Assert.Contains("No action with ID '999999999'", await response.Content.ReadAsStringAsync());
                }
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                    Assert.Equal(0, context.ExecuteQuery<int>("SELECT COUNT(*) FROM [RemoteJobs] WHERE [ProfileID] = {0}", nProfileId).Single());
            }
            finally
            {
                DeleteProfile(nProfileId);
            }
        }
}
}
