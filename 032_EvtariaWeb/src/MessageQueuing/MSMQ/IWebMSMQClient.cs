/*
 * Contract for a web-side MSMQ client that sends CXMLMessage or plain-string messages and can
 * wait, up to a timeout, for one reply or for several replies handled through a
 * HandleReceivedMessageDelegate; it also exposes its connection and whether that connection is
 * valid.
 */
using System;
using System.Messaging;
using Evtaria.Xml;
namespace Evtaria.Web.MessageQueuing.MSMQ
{
    /// <summary>
    /// Obsolete without the error flag, so existing uses still compile and show a warning that
    /// points to the MSMQ2 interface.
    /// </summary>
    [Obsolete("Use MSMQ2.IWebMSMQClient instead")]
    public interface IWebMSMQClient
    {
        bool SendMessage(CXMLMessage xmlMessage);
        bool SendMessage(string strMessage);

        bool SendAndReceiveMessage(CXMLMessage xmlMessageIn, out CXMLMessage xmlMessageOut, TimeSpan timeout);
        bool SendAndReceiveMessages(CXMLMessage xmlMessageIn, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived, TimeSpan timeout);
        bool SendAndReceiveMessage(string strMessageIn, out string strMessageOut, TimeSpan timeout);

        void Unregister();

        bool IsConnectionValid { get; }
        CWebMSMQClientConnection WebMSMQClientConnection { get; }
    }
}
