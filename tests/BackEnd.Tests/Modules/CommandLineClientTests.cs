using System;
using System.Diagnostics;
using System.IO;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// CommandLineClient (069) as the README runs it: it hands a message to the server over the
    /// "mmcmdline" queues, prints the server's answer, and ends. The test answers as the server.
    /// </summary>
    public class CommandLineClientTests
    {
        [Fact]
        public void AMessageIsHandedToTheServerAndItsAnswerPrinted()
        {
            string strRequest = null;
            var server = new MSMQConnectionStored
            {
                MessageQueueName = "mmcmdline",
                HandlerLocation = MessageQueueHandlerLocations.ClientSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true
            };
            server.MessagingProcessor = new MessagingProcessor
            {
                XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                XmlMessageHandler = xmlMessage =>
                {
                    strRequest = xmlMessage.GetXml();
                    CXMLMessage xmlStatus = CXMLMessage.CreateStatusMessage(4711, "/SMS", "/CMDLINE", "transmitted", 0, "", DateTime.UtcNow,
                        int.Parse(xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid")), "");
                    server.SendMessage(xmlStatus);
                    return MessageHandlerResults.MessageHandled;
                }
            };
            server.Init();
            try
            {
                string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Evtaria.Modules.CommandLineClient.exe");
                var info = new ProcessStartInfo("mono", "\"" + strExe + "\" -service_to:/SMS -to:0815 -message:\"disk full\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                info.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
                using (Process process = Process.Start(info))
                {
                    string strOutput = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));
                    Assert.Contains("Message transmitted, message ID: 4711", strOutput);
                }
                Assert.Contains("disk full", strRequest);
                Assert.Contains("0815", strRequest);
            }
            finally
            {
                server.Exit();
            }
        }

        [Fact]
        public void AValueAfterASpaceKeepsItsColonsAndEqualsSigns()
        {
            var arguments = new Evtaria.Modules.CommandLineClient.Arguments(new[] { "-service_to:/SMS", "-message", "Meeting at 12:30", "-to", "a=b" });

            Assert.Equal("/SMS", arguments["service_to"]);
            Assert.Equal("Meeting at 12:30", arguments["message"]);
            Assert.Equal("a=b", arguments["to"]);
            Assert.Equal(3, arguments.GetParameters().Count);
        }
    }
}
