/*
 * Client contract for sending CXMLMessage objects over MSMQ and waiting, up to a timeout, for one
 * reply or for several replies handled through a HandleReceivedMessageDelegate; unlike
 * MSMQ.IWebMSMQClient it has no plain-string overloads.
 */
using System;
using System.Messaging;
using Evtaria.Xml;

namespace Evtaria.Web.MessageQueuing.MSMQ2
{
    public interface IWebMSMQClient
    {
        bool SendMessage(CXMLMessage xmlMessage);

        bool SendAndReceiveMessage(CXMLMessage xmlMessageIn, out CXMLMessage xmlMessageOut, TimeSpan timeout);
        bool SendAndReceiveMessages(CXMLMessage xmlMessageIn, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived, TimeSpan timeout);

        void Unregister();

        bool IsConnectionValid { get; }
        WebMSMQClientConnection WebMSMQClientConnection { get; }
    }
}
