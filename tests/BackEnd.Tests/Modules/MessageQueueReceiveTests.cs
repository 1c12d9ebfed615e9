using System;
using System.Messaging;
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

        /// <summary>
        /// Receives nothing, so what its Exit puts back stays in its in-queue.
        /// </summary>
        class NotReceivingConnection : MSMQConnection
        {
            protected override void InitSpecific()
            {
            }
        }

        [Fact]
        public void AMessageBufferedForExitIsPutBackOnlyOnce()
        {
            string strName = "mmputback" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var module = new NotReceivingConnection
            {
                MessageQueueName = strName,
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true,
                MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage => MessageHandlerResults.MessageHandled
                }
            };
            module.Init();
            module.BufferMessageToPutBackToQueueOnExit(CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"), "//q:" + strName, "ConfigurationChanged"), TimeSpan.FromMinutes(5));
            module.Exit();
            // Started and stopped again, as after a lost connection.
            module.Init();
            module.Exit();

            using (var queue = new MessageQueue(@".\Private$\" + module.MessageQueueNameIn))
            {
                Assert.NotNull(queue.Receive(TimeSpan.FromSeconds(10)));
                Assert.Throws<MessageQueueException>(() => queue.Receive(TimeSpan.FromSeconds(2)));
            }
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
