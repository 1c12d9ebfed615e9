using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.WebServices
{
    /// <summary>
    /// The event provider web service (071's EventProviderAPIWS.asmx on 093's module base) hosted
    /// as the README hosts it, and RemoteCLI (063) calling it. The test answers the service's
    /// settings request as the server does; with no licence in the settings the service refuses
    /// every call, and RemoteCLI reports the refusal.
    /// </summary>
    public class EventProviderWebServiceTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static string BaseDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return nPort;
        }

        /// <summary>
        /// Runs RemoteCLI from its own folder (it reads RemoteCLI.exe.config from there) and
        /// returns its exit code as the shell sees it.
        /// </summary>
        private static int RunRemoteCli(string strArguments, out string strOutput)
        {
            var info = new ProcessStartInfo("mono", "RemoteCLI.exe " + strArguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = BaseDirectory
            };
            using (Process process = Process.Start(info))
            {
                strOutput = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000));
                return process.ExitCode;
            }
        }

        /// <summary>
        /// The site as the web host serves it: the pages and Web.config at the top, the
        /// assemblies in bin/.
        /// </summary>
        private static string CreateSite()
        {
            string strSite = Path.Combine(Path.GetTempPath(), "eaws-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strSite, "bin"));
            foreach (string strFile in Directory.GetFiles(BaseDirectory, "*.dll"))
                File.Copy(strFile, Path.Combine(strSite, "bin", Path.GetFileName(strFile)));
            foreach (string strFile in new[] { "EventProviderAPIWS.asmx", "Web.config" })
                File.Copy(Path.Combine(BaseDirectory, strFile), Path.Combine(strSite, strFile));
            return strSite;
        }

        [Fact]
        public void RemoteCliCallsTheHostedServiceWhichAsksTheServerAndRefusesWithoutLicence()
        {
            string strSettingsRequest = null;
            var server = new MSMQConnectionStored
            {
                MessageQueueName = "mmwebservice",
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true
            };
            server.MessagingProcessor = new MessagingProcessor
            {
                XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                XmlMessageHandler = xmlMessage =>
                {
                    if (xmlMessage.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings")
                    {
                        strSettingsRequest = xmlMessage.GetXml();
                        CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                            xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"), "ModuleSettings");
                        xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                        server.SendMessage(xmlSettings);
                    }
                    return MessageHandlerResults.MessageHandled;
                }
            };
            server.Init();

            string strSite = CreateSite();
            int nPort = FreePort();
            var info = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(BaseDirectory, "WebHostStandIn.exe"), strSite, nPort))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            Process host = Process.Start(info);
            try
            {
                string strUrl = string.Format("http://127.0.0.1:{0}/EventProviderAPIWS.asmx", nPort);
                Assert.Contains("Serving", host.StandardOutput.ReadLine());

                // The service describes the operations that RemoteCLI's contract names, in the
                // namespace that contract uses.
                string strWsdl;
                using (var client = new WebClient())
                    strWsdl = client.DownloadString(strUrl + "?WSDL");
                Assert.Contains("targetNamespace=\"http://evtaria.com/WebInterface/EnterpriseAlert\"", strWsdl);
                Assert.Contains("name=\"RaiseEvent\"", strWsdl);
                Assert.Contains("name=\"GetAlertStatus\"", strWsdl);

                // Settings that did not arrive would keep the service waiting for its 30 seconds'
                // request timeout; received, the licence check refuses at once.
                string strOutput;
                Stopwatch watch = Stopwatch.StartNew();
                int nExitCode = RunRemoteCli("ABOUT -url:" + strUrl, out strOutput);
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));

                Assert.Contains("not licensed", strOutput);
                Assert.Contains("Error (ErrorCode: -1)", strOutput);
                Assert.Equal(255, nExitCode);
                Assert.NotNull(strSettingsRequest);
                Assert.Contains("EventProviderAPI", strSettingsRequest);
            }
            finally
            {
                host.Kill();
                host.WaitForExit(10000);
                server.Exit();
                Directory.Delete(strSite, true);
            }
        }

        /// <summary>
        /// RemoteCLI's own checks, before and at the call: each gives its exit code (shown as the
        /// shell sees the negative ones) and says why.
        /// </summary>
        [Theory]
        [InlineData("?", 0, "Usage: RemoteCLI COMMAND")]
        [InlineData("FOO", 253, "")]
        [InlineData("RAISE -user:a -password:b", 251, "The provider is required")]
        [InlineData("CLOSE -user:a -password:b -provider:p -id:x", 251, "The id must be a number")]
        [InlineData("GETSTATUS -user:a -password:b -event -extid:4711", 251, "The provider is required")]
        public void ArgumentsAreCheckedBeforeAnyCall(string strArguments, int nExitCode, string strText)
        {
            string strOutput;
            Assert.Equal(nExitCode, RunRemoteCli(strArguments, out strOutput));
            Assert.Contains(strText, strOutput);
        }

        [Fact]
        public void AnUnreachableServiceGivesHostUnreachable()
        {
            string strOutput;
            int nExitCode = RunRemoteCli(string.Format("ABOUT -url:http://127.0.0.1:{0}/EventProviderAPIWS.asmx", FreePort()), out strOutput);

            Assert.Equal(256 + (int)-8, nExitCode);
            Assert.Contains("Error (ErrorCode: -8)", strOutput);
        }
    }
}
