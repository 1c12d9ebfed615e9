using System;
using System.Collections.Generic;
using System.Threading;
using Evtaria.MessageQueuing.MSMQ;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Statuses
{
    /// <summary>
    /// Sends through the message queue layer and receives through its stored readers. Needs the
    /// local RabbitMQ broker (rabbitmq-server on 127.0.0.1:5672, guest account) that Mono's
    /// System.Messaging talks to through its RabbitMQ provider.
    /// </summary>
    public class MessageQueueReceiveTests
    {
        public MessageQueueReceiveTests()
        {
            if (Environment.GetEnvironmentVariable("MONO_MESSAGING_PROVIDER") == null)
                Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER",
                    "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
        }

        static string QueueName()
        {
            return "statuses_" + Guid.NewGuid().ToString("N");
        }

        static CXMLMessage Xml(string strText)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            Assert.True(xmlMessage.SetXml("<mm_message><mm_body>" + strText + "</mm_body></mm_message>"));
            return xmlMessage;
        }

        static void WaitFor(Func<bool> condition)
        {
            DateTime dtEnd = DateTime.UtcNow.AddSeconds(40);
            while (!condition() && DateTime.UtcNow < dtEnd)
                Thread.Sleep(100);
        }

        [Fact]
        public void StoredConnectionReceivesAndLeavesUnhandledMessagesForLater()
        {
            string strName = QueueName();
            List<string> listHandled = new List<string>();
            int nLaterChecks = 0;

            MessagingProcessor processor = new MessagingProcessor();
            processor.XmlMessageChecker = (xml) =>
            {
                if (xml.GetNodeValue("mm_message/mm_body") != "later")
                    return MessageHandlerCheckResults.CanHandleMessage;
                Interlocked.Increment(ref nLaterChecks);
                return MessageHandlerCheckResults.CannotHandleMessageNow;
            };
            processor.XmlMessageHandler = (xml) =>
            {
                lock (listHandled)
                    listHandled.Add(xml.GetNodeValue("mm_message/mm_body"));
                return MessageHandlerResults.MessageHandled;
            };

            MSMQConnection sender = new MSMQConnection(strName, MessageQueueTypes.Out, MessageQueueHandlerLocations.ClientSide);
            sender.ThrowSendingExceptions = true;
            sender.CreateQueueIfNotExists = true;
            MSMQConnectionStored receiver = new MSMQConnectionStored(strName, MessageQueueTypes.In, MessageQueueHandlerLocations.ServerSide);
            receiver.MessagingProcessor = processor;
            receiver.CreateQueueIfNotExists = true;
            try
            {
                sender.Init();
                Assert.True(sender.SendMessage(Xml("later")));
                Assert.True(sender.SendMessage(Xml("first")));
                Assert.True(sender.SendMessage(Xml("second")));
                receiver.Init();

                WaitFor(() => { lock (listHandled) return listHandled.Count == 2 && nLaterChecks >= 2; });

                lock (listHandled)
                    Assert.Equal(new[] { "first", "second" }, listHandled.ToArray());
                // The message its checker refused stays queued and is offered again on the next pass.
                Assert.True(nLaterChecks >= 2);
            }
            finally
            {
                receiver.Exit();
                sender.Exit();
            }
        }

        [Fact]
        public void StoreConnectionRemovesHandledAndRejectedMessagesOnly()
        {
            string strName = QueueName();
            List<string> listSeen = new List<string>();

            CStoreMSMQConnection receiver = new CStoreMSMQConnection(strName, CBaseMSMQConnection.EMessageQueueType.In,
                CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide,
                (xml, nPosition) =>
                {
                    string strBody = xml.GetNodeValue("mm_message/mm_body");
                    lock (listSeen)
                        listSeen.Add(strBody);
                    if (strBody == "handled")
                        return CStoreMSMQConnection.MessageHandlerResult.MessageHandled;
                    if (strBody == "rejected")
                        return CStoreMSMQConnection.MessageHandlerResult.MessageRejected;
                    return CStoreMSMQConnection.MessageHandlerResult.NoMatch;
                });
            receiver.XmlMessageHandler = (xml) => { };
            CBaseMSMQConnection sender = new CBaseMSMQConnection(strName, CBaseMSMQConnection.EMessageQueueType.Out,
                CBaseMSMQConnection.EMessageQueueHandlerLocation.ClientSide);
            try
            {
                Assert.True(sender.Init());
                Assert.True(sender.SendXmlMessage(Xml("kept")));
                Assert.True(sender.SendXmlMessage(Xml("handled")));
                Assert.True(sender.SendXmlMessage(Xml("rejected")));
                Assert.True(receiver.Init());

                // Each pass walks the queue; removed messages are not offered again, the kept one is.
                WaitFor(() => { lock (listSeen) return listSeen.FindAll(s => s == "kept").Count >= 2; });

                lock (listSeen)
                {
                    Assert.True(listSeen.FindAll(s => s == "kept").Count >= 2);
                    Assert.Single(listSeen.FindAll(s => s == "handled"));
                    Assert.Single(listSeen.FindAll(s => s == "rejected"));
                }
            }
            finally
            {
                receiver.Exit();
                sender.Exit();
            }
        }
    }
}
