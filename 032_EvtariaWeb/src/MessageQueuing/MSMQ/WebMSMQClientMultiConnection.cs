/*
 * Shares one MSMQ connection per queue name among many web clients and routes each incoming XML
 * message to the right client. GetWebMSMQClient looks up or builds the connection for a queue in a
 * static dictionary, attaches a shared out connection to the "mmevents" queue, and hands back a
 * new web client from it. XmlMessageHandler reads the transaction ID of each received message. A
 * numeric ID selects a registered client in m_dictWebMSMQClients. A message without an ID goes to
 * the default handler once per connection instance; the proc_connection and expires header
 * attributes track this, and the message is put back on the in queue until it expires.
 */
using System;
using System.Collections.Generic;
using System.Web.SessionState;
using Evtaria.Common;
using Evtaria.MessageQueuing.MSMQ;
using Evtaria.Xml;

namespace Evtaria.Web.MessageQueuing.MSMQ
{
    /// <summary>
    /// Class to globally handle MSMQ messages from Alert Pages. (Derived from <seealso cref="CWebMSMQClientConnection"/>)
    /// </summary>
    [Obsolete("Use MSMQ2.WebMSMQClientConnection instead")]
    public class WebMSMQClientMultiConnection : CWebMSMQClientConnection
    {
        /// <summary>
        /// Static and so shared by every instance; the ServiceRootPath property reads and replaces
        /// it.
        /// </summary>
        private static string m_strServiceRootPath = "mm_servercfg/WebPortal";

        #region properties

        /// <summary>
        /// Expiry window in seconds: HasExpired builds a TimeSpan of this many seconds when it
        /// first stamps a message.
        /// </summary>
        public int TimeoutInterval { get; set; }

        /// <summary>
        /// Milliseconds passed to Thread.Sleep after each put-back, so the receiving thread pauses
        /// before reading again.
        /// </summary>
        public int PutBackSleepInterval { get; set; }

        /// <summary>
        /// Will return the <see cref="CMultiMSMQConnection"/>.
        /// </summary>
        protected CMultiMSMQConnection MultiConnection
        {
            // The as-cast yields null if m_msmqConnection is not a CMultiMSMQConnection; the
            // constructor always assigns one.
            get { return m_msmqConnection as CMultiMSMQConnection; }
        }

        /// <summary>
        /// Gets/sets the name of the service root path node (default: mm_servercfg/WebPortal).
        /// This path will be used to detect whether messages should be passed to the default message handler.
        /// </summary>
        public static string ServiceRootPath
        {
            get { return m_strServiceRootPath; }
            set { m_strServiceRootPath = value; }
        }
        #endregion

        #region lock objects

        /// <summary>
        /// Guards every read and write of m_dictQueueConnections.
        /// </summary>
        private static object m_dictQueueConnectionsLock = new object();

        #endregion

        #region collections

        /// <summary>
        /// Keyed by queue name. Values are typed as object because they hold
        /// WebMSMQClientMultiConnection instances and, under "mmevents", a plain CMSMQConnection.
        /// </summary>
        private static Dictionary<string, object> m_dictQueueConnections = new Dictionary<string, object>();
        #endregion
        #region constructors

        /// <summary>
        /// Constructor with special initilalization.
        /// </summary>
        private WebMSMQClientMultiConnection()
        {
            // Defaults: a message stays in circulation for 60 seconds, with a 200 ms pause after
            // each put-back.
            TimeoutInterval = 60;
            PutBackSleepInterval = 200;

            if (CMultiMSMQConnection.InternalDebug)
            {
                m_Logger.SetLogFilePath(@"C:\temp\MSMQ.log", true);
                m_Logger.EnableTrace = true;
                m_Logger.EnableLogging = true;
            }

            // Two separate connections are created here; GetWebMSMQClient later replaces the
            // events connection with the shared "mmevents" one, or with null.
            m_msmqConnection = new CMultiMSMQConnection();
            m_msmqConnectionEvents = new CMultiMSMQConnection();
        }
        #endregion

        /// <summary>
        /// Writes only when the internal debug flag is on and a database logger exists. Records are
        /// tagged with this instance's hash code, and newlines are stripped from the XML so each
        /// record stays on one line.
        /// </summary>
        private void LogInternalMessage(string strMessage, CXMLMessage xmlMessage, bool bError)
        {
            if (CMultiMSMQConnection.InternalDebug && CMultiMSMQConnection.InternalDbLogger != null)
            {
                CMultiMSMQConnection.InternalDbLogger.Log("WebMSMQClientMultiConnection: " + GetHashCode(),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@current_msg_queue_id"),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@orig_msg_queue_id"),
                    strMessage,
                    xmlMessage.GetNodeValue("mm_message/mm_header/@expires"),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                    xmlMessage.GetXml().Replace("\n", "").Replace("\r", ""));
            }
        }

        /// <summary>
        /// Checks whether the XML message has already been processed by this connection class
        /// </summary>
        /// <param name="xmlMessage"></param>
        /// <returns></returns>
        private bool HasProcessed(CXMLMessage xmlMessage)
        {
            // proc_connection holds a semicolon-separated list of the hash codes of the
            // connections that have seen the message. For example, with header "123;456" and hash
            // 789, the method returns false and rewrites the header to "123;456;789"; the next
            // call by the same instance returns true. The method therefore mutates the message as
            // a side effect.
            int hash = GetHashCode();
            string strAddresses = xmlMessage.GetNodeValue("mm_message/mm_header/@proc_connection");

            // first check whether we have already sent this method
            string[] arrAddresses = null;
            if (!string.IsNullOrEmpty(strAddresses))
            {
                arrAddresses = strAddresses.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string strAddr in arrAddresses)
                {
                    int refAddr;
                    if (int.TryParse(strAddr, out refAddr) && refAddr == hash)
                        return true; // already processed
                }
            }

            // add hash
            List<string> lstAddr = new List<string>();
            if (!string.IsNullOrEmpty(strAddresses))
            {
                // arrAddresses is non-null here because the same condition filled it above.
                lstAddr.AddRange(arrAddresses);
            }
            lstAddr.Add(hash.ToString());
            strAddresses = string.Join(";", lstAddr.ToArray());
            xmlMessage.PutNode("mm_message/mm_header/@proc_connection", strAddresses);
            return false; // has not been processed
        }

        /// <summary>
        /// The expires attribute holds UTC DateTime ticks. On first sight it is stamped with now
        /// plus TimeoutInterval seconds and false is returned so the caller puts the message back.
        /// Later calls compare the stamp against UtcNow, and a value that cannot be parsed counts
        /// as expired.
        /// </summary>
        private bool HasExpired(CXMLMessage xmlMessage)
        {
            string strExpires = xmlMessage.GetNodeValue("mm_message/mm_header/@expires");
            long lngExpires;
            if (!string.IsNullOrEmpty(strExpires))
            {
                if (long.TryParse(strExpires, out lngExpires))
                {
                    if (new DateTime(lngExpires) < DateTime.UtcNow)
                    {
                        // expired
                        LogInternalMessage("(to be discarded) The message has expired", xmlMessage, false);
                        return true;
                    }
                    else
                    {
                        // not yet expired
                        LogInternalMessage("(put back) The message has not expired, and will be put back on to the queue", xmlMessage, false);
                        return false;
                    }
                }
                else
                {
                    // unable to parse expires date
                    LogInternalMessage("(to be discarded) Unable to parse expires", xmlMessage, false);
                    return true;
                }
            }
            else
            {
                // not set, set it
                DateTime dtExpires = DateTime.UtcNow.Add(new TimeSpan(0, 0, TimeoutInterval));
                xmlMessage.PutNode("mm_message/mm_header/@expires", dtExpires.Ticks.ToString());
                LogInternalMessage(string.Format("(put back) Setting expires : {0}", dtExpires.ToString()), xmlMessage, false);
                return false;
            }
        }

        protected void XmlMessageHandler(CMultiMSMQConnection.XmlMessageQueueParameters parms)
        {
            CXMLMessage xmlMessage = parms.XmlMessage;
            string strMMWebClientID = GetTransactionID(xmlMessage);
            int webMSMQClientID;

            // With no default handler, control falls through to the conversion below. There an
            // empty or blank ID makes Convert.ToInt32 throw, so the message is logged and dropped,
            // while a null ID converts to 0 and is looked up as client 0.
            if (strMMWebClientID == null || strMMWebClientID.Trim() == string.Empty)
            {
                // if there's no handler, discard the message
                if (m_DefaultXmlMessageHandler != null)
                {
                    // This instance has already dispatched the message to its default handler, so
                    // it only keeps the message circulating until expiry. Expired messages are
                    // simply not put back.
                    if (HasProcessed(xmlMessage))
                    {
                        if (!HasExpired(xmlMessage))
                        {
                            m_msmqConnection.PutXmlMessageBackToInQueue(xmlMessage);
                            System.Threading.Thread.Sleep(PutBackSleepInterval);
                        }
                        return;
                    }

                    m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                        "receive message with empty web client ID. Default message handler will handle the message.");

                    // we need to create a copy and dispatch
                    // the default message handler might consume it altering it, and then causing the
                    // put back to fail due to the alteration
                    CXMLMessage dispatch = new CXMLMessage();
                    // The copy has no link to the original, so changes made by the handler cannot
                    // reach the message that is put back. By this point the original carries this
                    // instance's hash in proc_connection.
                    dispatch.SetXml(xmlMessage.GetXml());

                    m_DefaultXmlMessageHandler(dispatch);

                    // On the first pass this call also stamps expires on the original before it is
                    // put back, so the circulation time is counted from here.
                    if (!HasExpired(xmlMessage))
                    {
                        m_msmqConnection.PutXmlMessageBackToInQueue(xmlMessage);
                        System.Threading.Thread.Sleep(PutBackSleepInterval);
                    }
                    return;
                }
            }
            webMSMQClientID = -1;
            try
            {
                // Any conversion failure, such as a non-numeric or out-of-range ID, is caught
                // below; the message is logged as an error and dropped without being put back.
                webMSMQClientID = Convert.ToInt32(strMMWebClientID);
            }
            catch (Exception)
            {
                m_Logger.LogError(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName, "receive message for web client "
                    + strMMWebClientID + ". Could not convert to int!");
                return;
            }
            lock (m_dictWebMSMQClients)
            {
                // An ID with no registered client is put back on the in queue until it expires
                // rather than being dropped at once.
                if (!m_dictWebMSMQClients.ContainsKey(webMSMQClientID))
                {
                    LogInternalMessage("Message not intented for this client", xmlMessage, false);
                    if (!HasExpired(xmlMessage))
                    {
                        m_msmqConnection.PutXmlMessageBackToInQueue(xmlMessage);
                        System.Threading.Thread.Sleep(PutBackSleepInterval);
                    }
                    return; // target no longer available
                }
                CWebMSMQClient webClient = (CWebMSMQClient)m_dictWebMSMQClients[webMSMQClientID];
                m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName, "receive message for web client " + strMMWebClientID);
                // The result is only logged; the message is not put back whatever the client
                // returns.
                bool bForwardMessage = webClient.HandleReceivedMessage(xmlMessage);
                m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName, "Forward message to web client " + strMMWebClientID + " Result: " + bForwardMessage.ToString());
            }
        }

        /// <summary>
        /// Initialize the connection to the message queue.
        /// </summary>
        /// <param name="strMessageQueue">The message queue to connect to.</param>
        /// <param name="bServerSide">Indicates whether the handler will be located on the server</param>
        protected override bool Init(string strMessageQueue, bool bServerSide)
        {
            m_Logger.LogDebug(this, "Init", strMessageQueue, "called");
            // Already initialized and valid means nothing to do. An invalid connection is shut
            // down with Exit first, and configuration happens only when IsInitalized is false;
            // otherwise the method returns false.
            if (IsInitalized && IsValid)
                return true;
            if (!IsValid)
                Exit();
            if (!IsInitalized)
            {
                // Both handlers must be wired before Init so received messages reach this
                // instance. The queue is private, InOut and on the local machine (".").
                m_msmqConnection.TextMessageHandler = TextMessageHandler;
                (m_msmqConnection as CMultiMSMQConnection).XmlMessageHandler = XmlMessageHandler;
                m_msmqConnection.MessageQueueName = strMessageQueue;
                m_msmqConnection.MachineName = ".";
                m_msmqConnection.MessageQueueHandlerLocation = (bServerSide ? CMSMQConnection.EMessageQueueHandlerLocation.ServerSide : CMSMQConnection.EMessageQueueHandlerLocation.ClientSide);
                m_msmqConnection.MessageQueueScope = CMSMQConnection.EMessageQueueScope.Private;
                m_msmqConnection.MessageQueueType = CMSMQConnection.EMessageQueueType.InOut;
                return m_msmqConnection.Init();
            }
            return false;
        }

        #region static methods
        /// <summary>
        /// Gets a <see cref="CWebMSMQClient"/> using the Out Queue specified by the given <paramref name="strMessageQueue"/>.
        /// </summary>
        /// <param name="strMessageQueue">The name of the Out Queue to use.</param>
        /// <param name="bServerSide">Indicates whether the handler will be located on the server</param>
        /// <returns><see cref="CWebMSMQClient"/> instance using the given Out Queue.</returns>
        public static IWebMSMQClient GetWebMSMQClient(string strMessageQueue, bool bServerSide)
        {
            // Only the empty string is rejected here. A null name reaches Dictionary.TryGetValue,
            // which throws ArgumentNullException.
            if (strMessageQueue == "")
                throw new ArgumentException("strMessageQueue must not be empty");
            WebMSMQClientMultiConnection webMSMQClientConnectionTemp = null;
            object objectTemp = null;
            // The lock is held only for dictionary access. Init runs outside the lock, so the
            // store rechecks the dictionary and keeps a connection that another caller stored first.
            lock (m_dictQueueConnectionsLock)
            {
                m_dictQueueConnections.TryGetValue(strMessageQueue, out objectTemp);
            }
            if (objectTemp is WebMSMQClientMultiConnection)
                webMSMQClientConnectionTemp = objectTemp as WebMSMQClientMultiConnection;
            if (webMSMQClientConnectionTemp == null)
            {
                webMSMQClientConnectionTemp = new WebMSMQClientMultiConnection();
                // A connection that fails Init is never cached, so the next call tries again.
                if (!webMSMQClientConnectionTemp.Init(strMessageQueue, bServerSide))
                    return null;
                lock (m_dictQueueConnectionsLock)
                {
                    object objectExisting = null;
                    // Another caller stored a connection for this queue while ours was
                    // initializing. Ours is shut down with Exit and theirs is used, so each queue
                    // name keeps a single shared connection.
                    if (m_dictQueueConnections.TryGetValue(strMessageQueue, out objectExisting) && objectExisting is WebMSMQClientMultiConnection)
                    {
                        webMSMQClientConnectionTemp.Exit();
                        webMSMQClientConnectionTemp = objectExisting as WebMSMQClientMultiConnection;
                    }
                    else
                        m_dictQueueConnections[strMessageQueue] = webMSMQClientConnectionTemp;
                }
            }
            // An invalid cached connection is evicted so the next call builds a fresh one.
            if (!webMSMQClientConnectionTemp.IsValid)
            {
                lock (m_dictQueueConnectionsLock)
                {
                    m_dictQueueConnections.Remove(strMessageQueue);
                }
                return null;
            }

            CMSMQConnection eventConnection = null;
            object eventConnectionObj = null;
            lock (m_dictQueueConnectionsLock)
            {
                // One out connection to "mmevents" is shared by every queue's connection and
                // cached under that name in the same dictionary.
                m_dictQueueConnections.TryGetValue("mmevents", out eventConnectionObj);
            }
            if (eventConnectionObj != null && eventConnectionObj is CMSMQConnection)
                eventConnection = eventConnectionObj as CMSMQConnection;
            if (eventConnection == null)
            {
                eventConnection = new CMSMQConnection();
                eventConnection.MachineName = ".";
                eventConnection.MessageQueueHandlerLocation = CMSMQConnection.EMessageQueueHandlerLocation.ClientSide;
                eventConnection.MessageQueueScope = CMSMQConnection.EMessageQueueScope.Private;
                eventConnection.MessageQueueType = CMSMQConnection.EMessageQueueType.Out;
                // An empty out suffix is set explicitly on this connection before Init.
                eventConnection.MessageQueueSuffixOut = "";
                eventConnection.MessageQueueName = "mmevents";
                // Init failure or any exception leaves eventConnection null and caches nothing.
                // Init runs outside the lock, so two callers may both create a connection; the
                // later store overwrites the earlier entry.
                try
                {
                    if (!eventConnection.Init())
                        eventConnection = null;
                    else
                    {
                        lock (m_dictQueueConnectionsLock)
                        {
                            m_dictQueueConnections["mmevents"] = eventConnection;
                        }
                    }
                }
                catch
                {
                }
            }
            // Replaces the events connection made in the constructor, possibly with null when
            // "mmevents" could not be opened.
            webMSMQClientConnectionTemp.m_msmqConnectionEvents = eventConnection;
            return webMSMQClientConnectionTemp.GetNewWebClient();
        }
        #endregion
    }
}
