/*
 * Sends XML messages through a shared WebMSMQClientConnection and collects the replies for one
 * client, identified by its ID. Replies arrive through HandleReceivedMessage, which stores them
 * under a lock and signals an auto-reset event. The send-and-receive methods clear old replies and
 * signals before sending, then wait on that event. SendAndReceiveMessage returns the latest reply.
 * SendAndReceiveMessages drains the queue and asks a delegate whether to keep receiving.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Web.MessageQueuing.MSMQ2
{
	/// <summary>
	///  Represents a MSMQ Client type for web-applications.
	/// </summary>
    internal class WebMSMQClient : IWebMSMQClient
    {
        #region private members

        private AutoResetEvent m_eventReceiveTextMessage;
        /// <summary>
        /// Auto-reset event set on each delivered reply. One successful WaitOne consumes the
        /// signal, so several replies enqueued before a wait may leave only one signal.
        /// </summary>
        private AutoResetEvent m_eventReceiveXmlMessage;

        /// <summary>
        /// Shared between the delivering thread and the waiting thread. Every access locks on the
        /// queue itself.
        /// </summary>
        private readonly Queue<CXMLMessage> m_queueReceivedXmlMessages = new Queue<CXMLMessage>();

        /// <summary>
        /// Most recent delivered reply. SendAndReceiveMessage reads this field rather than
        /// dequeuing, so if two replies arrive before it wakes, it returns the second.
        /// </summary>
        protected CXMLMessage m_xmlReceivedMessage;

        private CTraceLogger m_Logger;

        protected WebMSMQClientConnection m_WebMSMQClientConnection = null;

        #endregion

        public int ID { get; private set; }

        protected CTraceLogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }

        public WebMSMQClientConnection WebMSMQClientConnection
        {
            get { return m_WebMSMQClientConnection; }
            set { m_WebMSMQClientConnection = value; }
        }

        #region constructors/destructors

        /// <summary>
        /// Throws ArgumentNullException for a null connection. The logger is taken from the
        /// connection, so every later log call uses the connection's logger.
        /// </summary>
        public WebMSMQClient(WebMSMQClientConnection webMSMQClientConnection, int nID)
        {
            if (webMSMQClientConnection == null)
            {
                throw new ArgumentNullException("The WebMSMQClientConnection must not be null.");
            }
            else
            {
                m_WebMSMQClientConnection = webMSMQClientConnection;
                ID = nID;
            }

            m_Logger = webMSMQClientConnection.Logger;
            m_eventReceiveTextMessage = new AutoResetEvent(false);
            m_eventReceiveXmlMessage = new AutoResetEvent(false);
        }

        #endregion

        #region protected members

        protected string m_strReceivedMessage = "";        

        #endregion

        #region public methods

        /// <summary>
        /// Uses the connection overload without this client. The result is logged and returned;
        /// false means the connection reported a failed send.
        /// </summary>
        public bool SendMessage(CXMLMessage xmlMessage)
        {
            if (!m_WebMSMQClientConnection.SendMessage(xmlMessage))
            {
                m_Logger.LogError(this, "SendMessage", "", "Error at sending message");
                return false;
            }

            m_Logger.LogDebug(this, "SendMessage", "", "Message sent");
            return true;
        }

        public bool SendAndReceiveMessage(CXMLMessage xmlMessageIn, out CXMLMessage xmlMessageOut, TimeSpan timeout)
        {
            xmlMessageOut = null;

            // Reset and Clear run before sending, so a signal or reply left from an earlier
            // request is not taken as the answer. They must also come before the send, since the
            // reply may arrive before WaitOne starts.
            m_eventReceiveXmlMessage.Reset();
            lock (m_queueReceivedXmlMessages) { m_queueReceivedXmlMessages.Clear(); }

            bool fSuccessful = m_WebMSMQClientConnection.SendMessage(this, xmlMessageIn);
            if (!fSuccessful)
            {
                m_Logger.LogError(this, "SendAndReceiveMessage", ToString(), "Error at sending message");
            }
            if (fSuccessful)
            {
                m_Logger.LogDebug(this, "SendAndReceiveMessage", ToString(), "Message sent");

                fSuccessful = m_eventReceiveXmlMessage.WaitOne(timeout, false);
                if (!fSuccessful)
                {
                    m_Logger.LogError(this, "SendAndReceiveMessage", ToString(), "Timeout on receiving");
                }
            }
            // On timeout or send failure, xmlMessageOut stays null and false is returned.
            if (fSuccessful)
            {
                xmlMessageOut = m_xmlReceivedMessage;
                m_Logger.LogDebug(this, "SendAndReceiveMessage", ToString(), "Message received");
            }

            return fSuccessful;
        }

        /// <summary>
        /// Each empty-queue wait gets the full timeout, so the total time can exceed it. For
        /// example, if three replies come and the delegate returns ReceiveMore, ReceiveMore, then
        /// another value, three messages are returned with true. A timeout returns the messages
        /// gathered so far with false.
        /// </summary>
        public bool SendAndReceiveMessages(CXMLMessage xmlMessageIn, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived, TimeSpan timeout)
        {
            aXMLMessagesReceived = new CXMLMessage[0];
            List<CXMLMessage> listXMLMessagesReceived = new List<CXMLMessage>();

            m_eventReceiveXmlMessage.Reset();
            lock (m_queueReceivedXmlMessages) { m_queueReceivedXmlMessages.Clear(); }

            bool fSuccessful = m_WebMSMQClientConnection.SendMessage(this, xmlMessageIn);
            if (!fSuccessful)
            {
                m_Logger.LogError(this, "SendAndReceiveMessages", ToString(), "Error at sending message");
            }
            if (fSuccessful)
            {
                m_Logger.LogDebug(this, "SendAndReceiveMessages", ToString(), "Message sent");

                HandleReceivedMessageResult recvResult = HandleReceivedMessageResult.ReceiveMore;
                while (recvResult == HandleReceivedMessageResult.ReceiveMore)
                {
                    CXMLMessage xmlMessageReceived = null;
                    bool fHaveMessage = false;
                    lock (m_queueReceivedXmlMessages)
                    {
                        if (m_queueReceivedXmlMessages.Count > 0)
                        {
                            xmlMessageReceived = m_queueReceivedXmlMessages.Dequeue();
                            fHaveMessage = true;
                        }
                    }
                    if (!fHaveMessage)
                    {
                        fSuccessful = m_eventReceiveXmlMessage.WaitOne(timeout, false);
                        if (!fSuccessful)
                        {
                            m_Logger.LogError(this, "SendAndReceiveMessages", ToString(), "Timeout on receiving");
                            break;
                        }
                        // After a signal the loop rechecks the queue instead of trusting the
                        // event. Since one signal can stand for several replies, draining the
                        // queue is what keeps them from being skipped.
                        continue;
                    }

                    listXMLMessagesReceived.Add(xmlMessageReceived);
                    m_Logger.LogDebug(this, "SendAndReceiveMessages", ToString(), "Message received");

                    recvResult = delegateHandleReceivedMessage(xmlMessageReceived);
                }
            }

            // Runs on failure too, so callers still get partial results.
            aXMLMessagesReceived = new CXMLMessage[listXMLMessagesReceived.Count];
            listXMLMessagesReceived.CopyTo(aXMLMessagesReceived);

            return fSuccessful;
        }

        #endregion

        #region implementation of IWebMSMQClient Overrides

        public bool IsConnectionValid
        {
            // False when no connection is set; otherwise the connection must be both initialized
            // and valid.
            get { return (m_WebMSMQClientConnection == null) ? false : (m_WebMSMQClientConnection.IsInitialized && m_WebMSMQClientConnection.IsValid); }
        }

        public void Unregister()
        {
            m_Logger.LogDebug(this, "Unregister", ToString(), "unregister Client from Msmq client connection.");
            m_WebMSMQClientConnection.UnregisterWebClient(this);
        }

        /// <summary>
        /// Both the latest-reply field and the queue are updated under the lock before Set. That
        /// way a woken waiter finds the reply in place. Always returns true.
        /// </summary>
        public bool HandleReceivedMessage(CXMLMessage xmlMessage)
        {
            lock (m_queueReceivedXmlMessages)
            {
                m_xmlReceivedMessage = xmlMessage;
                m_queueReceivedXmlMessages.Enqueue(xmlMessage);
            }
            m_eventReceiveXmlMessage.Set();
            return true;
        }

        #endregion

        public override string ToString()
        {
            // Joins the connection's MSMQConnection text with the ID returned by GetHashCode.
            return m_WebMSMQClientConnection.MSMQConnection + "_" + GetHashCode();
        }

        public override int GetHashCode()
        {
            // Hash equals ID, so clients sharing an ID hash alike.
            return ID;
        }        
    }
}
