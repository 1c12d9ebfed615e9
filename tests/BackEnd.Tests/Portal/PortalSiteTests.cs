using System;
using System.Data.Linq;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Xunit;

namespace BackEnd.Tests.Portal
{
    /// <summary>
    /// The portal (040) hosted as the README hosts it: its site folder (Web.config, Global.asax,
    /// the pages' markup) with the built assemblies in bin, in the web host stand-in, beside the
    /// server's stand-in on the portal's queue (settings with "Licensed" 0). The portal's setup data
    /// (register-portal.sql) is in MMEA, and a profile of its own is created there with its
    /// password hashed as HashPWD hashes it, holding the administrator role.
    /// </summary>
    public class PortalSite : IDisposable
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        public const string PASSWORD = "Secret12";

        public string UserName { get; } = "portal" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public string BaseUrl { get; }

        private readonly string m_strSite = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));

        private readonly Process m_server;

        private readonly Process m_host;

        public PortalSite()
        {
            string strRoot = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strRoot, "BackEnd.sln")))
                strRoot = Path.GetDirectoryName(strRoot.TrimEnd(Path.DirectorySeparatorChar));
            string strSource = Path.Combine(strRoot, "040_Evtaria", "src");
            foreach (string strFile in Directory.GetFiles(strSource, "*", SearchOption.AllDirectories))
            {
                string strRelative = strFile.Substring(strSource.Length + 1);
                if (strFile.EndsWith(".cs") || strRelative.StartsWith("bin") || strRelative.StartsWith("obj") || strRelative.StartsWith("Logs"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(m_strSite, strRelative)));
                File.Copy(strFile, Path.Combine(m_strSite, strRelative));
            }
            Directory.CreateDirectory(Path.Combine(m_strSite, "Logs"));
            Directory.CreateDirectory(Path.Combine(m_strSite, "bin"));
            foreach (string strFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (strFile.EndsWith(".dll") || strFile.EndsWith(".exe"))
                    File.Copy(strFile, Path.Combine(m_strSite, "bin", Path.GetFileName(strFile)));
            }

            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-portal.sql"))
                    context.ExecuteCommand(strStatement);
                var profile = new MMPROFILE { PROFNAME = UserName, PROFACTIVE = 1, ADRNAME = "Portal Test" };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                profile.PROFPWD = CryptHelper.ComputeHash(profile.ID, PASSWORD);
                context.ProfileRoles.InsertOnSubmit(new ProfileRole { RoleID = context.Roles.First(r => r.Type == 1).ID, ProfileID = profile.ID, Options = 0 });
                // an email channel, registered as the channel host registers its service, so that
                // the pages list email addresses whether or not a channel host ran before
                context.ExecuteCommand("INSERT INTO [Modules] ([QueueName], [ModuleName], [MediaTypes], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status]) VALUES ('mmchannelhost', {0}, 'Email', 1, 0, 0, 1)", UserName);
                context.SubmitChanges();
            }

            m_server = Start(Path.Combine(strRoot, "stubs", "ServerStandIn", "bin", "Debug", "net48", "ServerStandIn.exe"), "\"" + ODBC_CONNECTION + "\" web:mmserver-cfg");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            m_host = Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebHostStandIn.exe"), "\"" + m_strSite + "\" " + nPort);
            BaseUrl = string.Format("http://127.0.0.1:{0}/pages/", nPort);
            Assert.Contains("Serving", m_host.StandardOutput.ReadLine());
        }

        private static Process Start(string strExe, string strArguments)
        {
            var info = new ProcessStartInfo("mono", "\"" + strExe + "\" " + strArguments) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            return Process.Start(info);
        }

        public void Dispose()
        {
            foreach (Process process in new[] { m_host, m_server })
            {
                process.Kill();
                process.WaitForExit(10000);
            }
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.ProfileRoles.DeleteAllOnSubmit(context.ProfileRoles.Where(pr => pr.MMPROFILE.PROFNAME == UserName));
                context.MMPROFILEs.DeleteAllOnSubmit(context.MMPROFILEs.Where(p => p.PROFNAME == UserName));
                context.SubmitChanges();
                context.ExecuteCommand("DELETE FROM [Modules] WHERE [ModuleName] = {0}", UserName);
            }
            Directory.Delete(m_strSite, true);
        }
    }

    public class PortalSiteTests : IClassFixture<PortalSite>
    {
        private readonly PortalSite m_site;

        private readonly CookieContainer m_cookies = new CookieContainer();

        public PortalSiteTests(PortalSite site)
        {
            m_site = site;
        }

        /// <summary>
        /// A GET, or a POST of the body; a page method is called with JSON. The cookies are kept,
        /// a redirect is not followed.
        /// </summary>
        private HttpStatusCode Send(string strPage, string strJson, out string strAnswer, bool bPageMethod = false)
        {
            var request = (HttpWebRequest)WebRequest.Create(m_site.BaseUrl + strPage);
            request.CookieContainer = m_cookies;
            request.AllowAutoRedirect = false;
            request.Timeout = 300000;
            if (bPageMethod || strJson != null)
                request.ContentType = "application/json; charset=utf-8";
            if (strJson != null)
            {
                request.Method = "POST";
                byte[] body = Encoding.UTF8.GetBytes(strJson);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                strAnswer = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        private string CompleteLogin(string strPassword)
        {
            string strAnswer;
            Send("Login.aspx/CompleteLogin", string.Format("{{\"strUsername\":\"{0}\",\"strPassword\":\"{1}\"}}", m_site.UserName, strPassword), out strAnswer);
            return strAnswer;
        }

        private bool IsSignedIn()
        {
            string strAnswer;
            Send("Default.aspx/RefreshLogin", null, out strAnswer, true);
            return strAnswer.Contains("true");
        }

        [Fact]
        public void SignInOnTheLoginPageThenTheLicenceIsRefusedAndLogoutSignsOut()
        {
            string strPage;
            Assert.Equal(HttpStatusCode.OK, Send("Login.aspx", null, out strPage));
            Assert.Contains("name=\"m_inputName\"", strPage);

            Assert.Contains("\"Status\":\"OK\"", CompleteLogin(PortalSite.PASSWORD));
            Assert.True(IsSignedIn());

            // The server's settings say "not licensed": once the portal has them, the login
            // sends the user to the licence page.
            DateTime dtUntil = DateTime.Now.AddSeconds(60);
            string strAnswer;
            while (!(strAnswer = CompleteLogin(PortalSite.PASSWORD)).Contains("License.aspx") && DateTime.Now < dtUntil)
                Thread.Sleep(1000);
            Assert.Contains("\"RedirectTo\":\"License.aspx\"", strAnswer);

            // The licence page sends the file to License.ashx and confirms it there: a file that is
            // no key is refused, and confirming installs nothing.
            Assert.Equal(HttpStatusCode.OK, Send("License.aspx", null, out strPage));
            Assert.Contains("sendLicense('License.ashx', data)", strPage);
            Assert.Contains("sendLicense('License.ashx/ConfirmUpload'", strPage);
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("NOT A KEY")), "file", "licence.txt");
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = m_cookies }))
                Assert.Equal("{\"mMessage\":\"The file is not a valid license file.\",\"mMessageType\":3}", client.PostAsync(m_site.BaseUrl + "License.ashx", form).Result.Content.ReadAsStringAsync().Result);
            Send("License.ashx/ConfirmUpload", "{}", out strAnswer);
            Assert.Contains("\"Message\":\"The license is empty.\"", strAnswer);

            // Behind it the home page shows the administrator's menu: the pages the role's
            // permissions allow, the "Personal" entry with the user's name.
            Assert.Equal(HttpStatusCode.OK, Send("Start.aspx", null, out strPage));
            Assert.Contains("\"Name\":\"Users.aspx\"", strPage);
            Assert.Contains("\"Url\":\"License.aspx?view=status\"", strPage);
            Assert.Contains("\"Text\":\"Portal Test\"", strPage);

            Assert.Equal(HttpStatusCode.Redirect, Send("Login.aspx?action=Logout", null, out strPage));
            Assert.False(IsSignedIn());
        }

        [Fact]
        public void TheLoginPagesLicenceCheckTakesTheServersAnswerBesideTheComponentManager()
        {
            string strPage;
            Send("Login.aspx", null, out strPage);
            Assert.Contains("\"Status\":\"OK\"", CompleteLogin(PortalSite.PASSWORD));
            Send("Login.aspx?action=Logout", null, out strPage);

            // The sign-in had the component manager ask the server on its queue; the login page's
            // licence check then asks there too and has the server's refusal at once, where a
            // connection that the component manager kept open took it and the check waited 20 s.
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(HttpStatusCode.OK, Send("Login.aspx", null, out strPage));
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "the login page took " + watch.Elapsed);
        }

        [Fact]
        public void TheLoginPageRefusesAWrongPasswordWithItsMessage()
        {
            string strPage;
            Send("Login.aspx", null, out strPage);

            string strAnswer = CompleteLogin("wrong");

            Assert.Contains("\"Status\":\"ERROR\"", strAnswer);
            Assert.Contains("MembershipProviderEA", strAnswer);
            Assert.Contains("ForgotPassword.aspx?Username=" + m_site.UserName, strAnswer);
            Assert.False(IsSignedIn());
        }

        [Fact]
        public void TheMessengersRecipientSearchFindsAUserByName()
        {
            string strAnswer;
            Send("Login.aspx", null, out strAnswer);
            Assert.Contains("\"Status\":\"OK\"", CompleteLogin(PortalSite.PASSWORD));

            // The search box's page method, called by GET; Mono's handler takes the query's values
            // as they stand, where ASP.NET reads each as JSON.
            string strSearch = "Messenger.aspx/GetElementsFromSearch?searchText={0}&searchType=user&nExtraInfoType=0&entityId=0&entityType=0";
            Assert.Equal(HttpStatusCode.OK, Send(string.Format(strSearch, m_site.UserName), null, out strAnswer, true));
            Assert.Contains("\"UserName\":\"" + m_site.UserName + "\",\"FullName\":\"Portal Test\",\"Type\":\"user\"", strAnswer);

            Send(string.Format(strSearch, "nobody" + Guid.NewGuid().ToString("N")), null, out strAnswer, true);
            Assert.Equal("{\"d\":[]}", strAnswer);
        }

        [Fact]
        public void FileHandlerServesAnAttachmentStoredInTheDatabase()
        {
            var file = new FileContent { Name = "note.txt", Path = "", MimeType = "text/plain", ContentBinary = new Binary(Encoding.UTF8.GetBytes("stored text")), IsAttachment = true, Length = 11 };
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.FileContents.InsertOnSubmit(file);
                context.SubmitChanges();
            }
            int nId = file.ID;
            try
            {
                // Only a signed-in user is served.
                string strAnswer;
                Assert.Equal(HttpStatusCode.InternalServerError, Send("FileHandler.ashx?id=" + nId, null, out strAnswer));

                Send("Login.aspx", null, out strAnswer);
                Assert.Contains("\"Status\":\"OK\"", CompleteLogin(PortalSite.PASSWORD));
                Assert.Equal(HttpStatusCode.OK, Send("FileHandler.ashx?id=" + nId, null, out strAnswer));
                Assert.Equal("stored text", strAnswer);

                Assert.Equal(HttpStatusCode.NotFound, Send("FileHandler.ashx?id=" + (nId + 1000), null, out strAnswer));
            }
            finally
            {
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                {
                    context.FileContents.DeleteAllOnSubmit(context.FileContents.Where(f => f.ID == nId));
                    context.SubmitChanges();
                }
            }
        }
    }
}
