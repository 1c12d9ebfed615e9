/*
 * Declares the contract for exchanging CXMLMessage requests with a message queue, which
 * ModuleCommunicator and ModuleCommunicator2 implement over two different queueing libraries.
 */
using System;

using Evtaria.Common.Logging;

using Evtaria.Web.MessageQueuing;

using Evtaria.Xml;


namespace Evtaria.Web.Services.WebService.Communication
{
    public interface IModuleCommunicator
    {
        CTraceLogger Logger
        {
            get;
            set;
        }

        string MessageQueue
        {
            get;
            set;
        }

        bool ServerSide
        {
            get;
            set;
        }
        
        /// <summary>
        /// Bounds how long the send-and-receive calls wait for a reply; both implementations
        /// default it to 30 seconds.
        /// </summary>
        TimeSpan RequestTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// In both implementations Exit clears the default message handler by registering null.
        /// </summary>
        void Exit();

        void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse);
        void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived);
        void SendMessage(CXMLMessage xmlRequest);

        void RegisterDefaultMessageHandler(XmlMessageHandlerDelegate xmlMessageHandler);
    }
}
