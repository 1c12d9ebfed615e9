/*
 * Sends messages through a shared CWebMSMQClientConnection and, for the request/reply methods,
 * blocks until a reply arrives or the timeout passes. Replies come in through the public
 * HandleReceivedMessage overloads, which store the payload and signal an AutoResetEvent that the
 * waiting send method is blocked on. XML replies are kept both as the latest message and in a
 * locked queue, so one exchange can collect several replies; text replies only overwrite one
 * field. Each request/reply method resets its event, and the XML methods also empty the queue,
 * before sending, so a reply left from an earlier exchange does not end the new wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.Common;
using System.Threading;

namespace Evtaria.Web.MessageQueuing.MSMQ
{
  [Obsolete("Use MSMQ2.WebMSMQClient instead")]
	internal class CWebMSMQClient : IWebMSMQClient
	{

		#region properties

		#region ID
		/// <summary>
		/// Returned by GetHashCode, so it is also the identifier written into the log entries of
		/// the request/reply methods.
		/// </summary>
		public int ID { get; private set; }
		#endregion //ID
			
		#region Logger
		protected CTraceLogger Logger {
			get {
				return m_Logger;
			}

			set {
				m_Logger = value;
			}
		}
		#endregion //Logger
			
		#region WebMSMQClientConnection
		public CWebMSMQClientConnection WebMSMQClientConnection {
			get {
				return m_WebMSMQClientConnection;
			}

			set {
				m_WebMSMQClientConnection = value;
			}
		}
		#endregion //WebMSMQClientConnection

		#endregion //properties

		#region private fields

		#region m_eventReceiveTextMessage
		/// <summary>
		/// Set by HandleReceivedMessage(string); as an AutoResetEvent it releases one waiter and
		/// then returns to unsignaled by itself.
		/// </summary>
		private AutoResetEvent m_eventReceiveTextMessage;
		#endregion //m_eventReceiveTextMessage
			
		#region m_eventReceiveXmlMessage
		private AutoResetEvent m_eventReceiveXmlMessage;
		#endregion //m_eventReceiveXmlMessage

		#region m_xmlReceivedMessage
		/// <summary>
		/// Latest XML reply, read only by the single-reply SendAndReceiveMessage; it is written
		/// under the queue lock.
		/// </summary>
		protected CXMLMessage m_xmlReceivedMessage;
		#endregion //m_xmlReceivedMessage

		#region m_queueReceivedXmlMessages
		/// <summary>
		/// Holds every XML reply not yet taken by SendAndReceiveMessages; the queue object itself
		/// is also the lock for it and for m_xmlReceivedMessage.
		/// </summary>
		private readonly Queue<CXMLMessage> m_queueReceivedXmlMessages = new Queue<CXMLMessage>();
		#endregion //m_queueReceivedXmlMessages
		
		#region m_strReceivedMessage
		protected string m_strReceivedMessage = "";
		#endregion //m_strReceivedMessage
		
		#region m_Logger
		private CTraceLogger m_Logger;
		#endregion //m_Logger
			
		#region m_WebMSMQConnectionID
    protected CWebMSMQClientConnection m_WebMSMQClientConnection;
		#endregion //m_WebMSMQConnectionID

		#endregion //private fields

		#region CWebMSMQClient constructor

		/// <summary>
		/// Throws if the connection is null; tracing is enabled and logging disabled, and both
		/// events start unsignaled.
		/// </summary>
		public CWebMSMQClient(CWebMSMQClientConnection webMSMQClientConnection, int nID)
		{
			if (webMSMQClientConnection == null) {
				throw new ArgumentNullException("The WebMSMQClientConnection must not be null.");
			}

			m_WebMSMQClientConnection = webMSMQClientConnection;
			this.ID = nID;
			m_Logger = new CTraceLogger();
			m_Logger.EnableTrace = true;
			m_Logger.EnableLogging = false;
			m_eventReceiveTextMessage = new AutoResetEvent(false);
			m_eventReceiveXmlMessage = new AutoResetEvent(false);
		}

		#endregion //CWebMSMQApplication constructor
 
		#region SendMessage
		/// <summary>
		/// One-way send that does not pass this client to the connection; the result is the
		/// connection's result, logged as an error or a debug entry.
		/// </summary>
		public bool SendMessage(CXMLMessage xmlMessage) {
			if (!m_WebMSMQClientConnection.SendMessage(xmlMessage)) {
				m_Logger.LogError(this, "SendMessage", "", "Error at sending message");
				return false;
			}
			m_Logger.LogDebug(this, "SendMessage", "", "Message sent");
			return true;
		}

		public bool SendMessage(string strMessage) {
			if (!m_WebMSMQClientConnection.SendMessage(strMessage)) {
				m_Logger.LogError(this, "SendMessage", "", "Error at sending message");
				return false;
			}
			m_Logger.LogDebug(this, "SendMessage", "", "Message sent");
			return true;
		}
		#endregion //SendMessage

		#region SendAndReceiveMessage

		/// <summary>
		/// Returns false when sending fails or no reply comes within timeout, and xmlMessageOut is
		/// then null. On success it returns m_xmlReceivedMessage, which is whichever reply was
		/// stored last, not the head of the queue.
		/// </summary>
		public bool SendAndReceiveMessage(CXMLMessage xmlMessageIn, out CXMLMessage xmlMessageOut, TimeSpan timeout)
		{
			xmlMessageOut = null;
			m_eventReceiveXmlMessage.Reset();
			lock (m_queueReceivedXmlMessages) {
				m_queueReceivedXmlMessages.Clear();
			}
			bool bRetVal = m_WebMSMQClientConnection.SendMessage(this, xmlMessageIn);
			if (!bRetVal) {
				m_Logger.LogError(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Error at sending message");
			}
			else {
				m_Logger.LogDebug(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Message sent");
				bRetVal = m_eventReceiveXmlMessage.WaitOne(timeout, false);
				if (!bRetVal) {
					// timeout
					m_Logger.LogError(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Timeout on receiving");
				}
				else {
					xmlMessageOut = m_xmlReceivedMessage;
					m_Logger.LogDebug(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Message received");
				}
			}
			return bRetVal;
		}

		/// <summary>
		/// The timeout applies to each wait, not to the whole exchange. Each reply is passed to the
		/// delegate, and receiving goes on while it returns ReceiveMore. Example: ReceiveMore,
		/// ReceiveMore, then any other value gives three messages and true.
		/// </summary>
		public bool SendAndReceiveMessages(CXMLMessage xmlMessageIn, 
			HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived, 
			TimeSpan timeout)
		{
			aXMLMessagesReceived = new CXMLMessage[0];

			System.Collections.Generic.List<CXMLMessage> listXMLMessagesReceived = new System.Collections.Generic.List<CXMLMessage>();
			m_eventReceiveXmlMessage.Reset();
			lock (m_queueReceivedXmlMessages) {
				m_queueReceivedXmlMessages.Clear();
			}
			bool bRetVal = m_WebMSMQClientConnection.SendMessage(this, xmlMessageIn);
			if (!bRetVal) {
				m_Logger.LogError(this, "SendAndReceiveMessages", GetHashCode().ToString(), "Error at sending message");
			}
			else {
				m_Logger.LogDebug(this, "SendAndReceiveMessages", GetHashCode().ToString(), "Message sent");
				
				HandleReceivedMessageResult handleReceivedMessageResult = HandleReceivedMessageResult.ReceiveMore;
				while (handleReceivedMessageResult == HandleReceivedMessageResult.ReceiveMore) {

					CXMLMessage xmlMessageReceived;
					// The queue is checked before every wait because one Set can stand for several
					// enqueued replies; after each wake-up the queue is checked again.
					while (!TryDequeueReceivedXmlMessage(out xmlMessageReceived)) {
						bRetVal = m_eventReceiveXmlMessage.WaitOne(timeout, false);
						if (!bRetVal) {
							break;
						}
					}
					if (!bRetVal) {
						// timeout
						m_Logger.LogError(this, "SendAndReceiveMessages", GetHashCode().ToString(), "Timeout on receiving");
						break;
					}
					else {
						listXMLMessagesReceived.Add(xmlMessageReceived);
						m_Logger.LogDebug(this, "SendAndReceiveMessages", GetHashCode().ToString(), "Message received");
						handleReceivedMessageResult = delegateHandleReceivedMessage(xmlMessageReceived);
					}
				}
			}

			// All replies gathered so far are returned even when the result is false because of a
			// timeout.
			aXMLMessagesReceived = new CXMLMessage[listXMLMessagesReceived.Count];
			listXMLMessagesReceived.CopyTo(aXMLMessagesReceived);

			return bRetVal;
		}

		private bool TryDequeueReceivedXmlMessage(out CXMLMessage xmlMessage)
		{
			lock (m_queueReceivedXmlMessages) {
				if (m_queueReceivedXmlMessages.Count > 0) {
					xmlMessage = m_queueReceivedXmlMessages.Dequeue();
					return true;
				}
			}
			xmlMessage = null;
			return false;
		}

		#region IsConnectionValid
		/// <summary>
		/// False when no connection is set, or when it is not both initialized and valid.
		/// </summary>
		public bool IsConnectionValid {
			get {
				if (m_WebMSMQClientConnection == null) {
					return false;
				}
				return (m_WebMSMQClientConnection.IsInitalized && m_WebMSMQClientConnection.IsValid);
			}
		}
		#endregion // IsConnectionValid

		/// <summary>
		/// Text replies are not queued, so only the latest stored string is returned; strMessageOut
		/// stays empty on failure or timeout.
		/// </summary>
		public bool SendAndReceiveMessage(string strMessageIn, out string strMessageOut, TimeSpan timeout) {
			strMessageOut = "";
			m_eventReceiveTextMessage.Reset();
			bool bRetVal = m_WebMSMQClientConnection.SendMessage(this, strMessageIn);
			if (!bRetVal) {
				m_Logger.LogError(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Error at sending message");
			}
			else {
				m_Logger.LogDebug(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Message sent");
				bRetVal = m_eventReceiveTextMessage.WaitOne(timeout, false);
				if (!bRetVal) {
					// timeout
					m_Logger.LogError(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Timeout on receiving");
				}
				else {
					strMessageOut = m_strReceivedMessage;
					m_Logger.LogDebug(this, "SendAndReceiveMessage", GetHashCode().ToString(), "Message received");
				}
			}
			return bRetVal;
		}
		#endregion // SendAndReceiveMessage
		
		#region Unregister

		public void Unregister()
		{
			m_Logger.LogDebug(this, "Unregister", GetHashCode().ToString(), "unregister Client from Msmq client connection.");
			m_WebMSMQClientConnection.UnregisterWebClient(this);
		}
		#endregion
    
		#region HandleReceivedMessage
		/// <summary>
		/// Latest message and queue are updated under one lock so both readers see them together;
		/// the event is set after the lock is released. Always returns true.
		/// </summary>
		public bool HandleReceivedMessage(CXMLMessage xmlMessage)
    {
			lock (m_queueReceivedXmlMessages) {
				m_xmlReceivedMessage = xmlMessage;
				m_queueReceivedXmlMessages.Enqueue(xmlMessage);
			}
      m_eventReceiveXmlMessage.Set();
      return true;
    }

    public bool HandleReceivedMessage(string strMessage)
    {
			m_strReceivedMessage = strMessage;
      m_eventReceiveTextMessage.Set();
      return true;
    }
		#endregion //HandleReceivedMessage
    
		#region GetHashCode
		/// <summary>
		/// Two clients with the same ID have equal hash codes.
		/// </summary>
		public override int GetHashCode() {
			return ID;
		}
		#endregion //GetHashCode
	}
}
