using System;
using System.Threading;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// A module's plain queue connection (its configuration queue among them) hands each message
    /// that arrives on its in-queue to its handler.
    /// </summary>
    public class MessageQueueReceiveTests
    {
        static MSMQConnection Connection(string strName, MessageQueueHandlerLocations location, Action<CXMLMessage> handler)
        {
            return new MSMQConnection
            {
                MessageQueueName = strName,
                HandlerLocation = location,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true,
                MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage => { handler(xmlMessage); return MessageHandlerResults.MessageHandled; }
                }
            };
        }

        [Fact]
        public void AMessageSentByTheServerReachesTheModulesHandler()
        {
            string strName = "mmreceive" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string strReceived = null;
            var received = new ManualResetEvent(false);
            MSMQConnection module = Connection(strName, MessageQueueHandlerLocations.ServerSide, xmlMessage => { strReceived = xmlMessage.GetNodeValue("mm_message/mm_command/@name"); received.Set(); });
            MSMQConnection server = Connection(strName, MessageQueueHandlerLocations.ClientSide, xmlMessage => { });
            module.Init();
            server.Init();
            try
            {
                server.SendMessage(CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"), "//q:" + strName, "ConfigurationChanged"));
                Assert.True(received.WaitOne(20000), "the message never reached the handler");
                Assert.Equal("ConfigurationChanged", strReceived);
            }
            finally
            {
                module.Exit();
                server.Exit();
            }
        }
    }
}
