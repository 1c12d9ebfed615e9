/*
 * Shares one MSMQ connection per local private queue name among many web clients and routes
 * replies back to the client that sent the request. GetWebMSMQClient looks up or creates a
 * connection in a static dictionary keyed by queue name, links it to a shared outgoing "mmevents"
 * queue and hands out a new client registered under its hash code. Outgoing XML messages are
 * stamped with that hash as a transaction id, either in the sender address or in the session id.
 * Incoming messages have the id read back by GetTransactionID and go to the matching client, or to
 * a default handler when no id is present. Text messages carry the id in the label instead, and
 * with UnregFromAppIfNoClientRegistered set, removing the last client closes the queue and drops
 * it from the static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Messaging;
using Evtaria.Common.Logging;
using Evtaria.MessageQueuing.MSMQ;
using Evtaria.Xml;
namespace Evtaria.Web.MessageQueuing.MSMQ
{
    [Obsolete("Use MSMQ2.WebMSMQClientConnection instead")]
    public class CWebMSMQClientConnection
    {
        /// <summary>
        /// Registered clients of this connection, keyed by each client's GetHashCode(); the
        /// dictionary object is also the lock for every read and write of it, including message
        /// dispatch.
        /// </summary>
        protected Dictionary<int, IWebMSMQClient> m_dictWebMSMQClients;
        protected CMSMQConnection m_msmqConnection = default(CMSMQConnection);
        /// <summary>
        /// Placeholder from the constructor; GetWebMSMQClient replaces it with the shared
        /// "mmevents" connection, or with null when that queue could not be initialized.
        /// </summary>
        protected CMSMQConnection m_msmqConnectionEvents = default(CMSMQConnection);
        protected CTraceLogger m_Logger = default(CTraceLogger);
        /// <summary>
        /// Selects where AddTransactionID writes the client id and where GetTransactionID reads it
        /// back; replies are parsed under the mode current when they arrive, not the one used when
        /// the request was sent.
        /// </summary>
        protected TransactionIDHandling m_TransactionIDHandling;
        /// <summary>
        /// When true, UnregisterWebClient closes and unregisters the connection once the last
        /// client is removed, unless a default handler is set.
        /// </summary>
        protected bool m_bUnregFromAppIfNoClientRegistered;
        /// <summary>
        /// Receives incoming XML messages that carry no client id; while set, it also keeps the
        /// connection from being unregistered when the client count drops to zero.
        /// </summary>
        protected XmlMessageHandlerDelegate m_DefaultXmlMessageHandler = null;
        private static object m_dictQueueConnectionsLock = new object();
        /// <summary>
        /// Process-wide map from queue name to its shared CWebMSMQClientConnection; it also holds
        /// the shared CMSMQConnection under "mmevents", so every reader checks the entry type.
        /// </summary>
        private static Dictionary<string, object> m_dictQueueConnections = new Dictionary<string, object>();
        /// <summary>
        /// Last id handed out; it is only changed inside the lock on m_dictWebMSMQClients.
        /// </summary>
        private volatile int m_nLastClientId = 0;
        public TransactionIDHandling TransactionIDHandling
        {
            get
            {
                return m_TransactionIDHandling;
            }
            set
            {
                m_TransactionIDHandling = value;
            }
        }
        public bool UnregFromAppIfNoClientRegistered
        {
            get
            {
                return m_bUnregFromAppIfNoClientRegistered;
            }
            set
            {
                m_bUnregFromAppIfNoClientRegistered = value;
            }
        }
        public XmlMessageHandlerDelegate DefaultXmlMessageHandler
        {
            set
            {
                m_DefaultXmlMessageHandler = value;
            }
        }
        /// <summary>
        /// These pass-through properties read the main queue connection.
        /// </summary>
        public string MachineName
        {
            get
            {
                return m_msmqConnection.MachineName;
            }
        }
        public CBaseMSMQConnection.EMessageQueueType MessageQueueType
        {
            get
            {
                return m_msmqConnection.MessageQueueType;
            }
        }
        public CBaseMSMQConnection.EMessageQueueHandlerLocation MessageQueueHandlerLocation
        {
            get
            {
                return m_msmqConnection.MessageQueueHandlerLocation;
            }
        }
        public CBaseMSMQConnection.EMessageQueueScope MessageQueueScope
        {
            get
            {
                return m_msmqConnection.MessageQueueScope;
            }
        }
        public string MessageQueueSuffixIn
        {
            get
            {
                return m_msmqConnection.MessageQueueSuffixIn;
            }
        }
        public string MessageQueueSuffixOut
        {
            get
            {
                return m_msmqConnection.MessageQueueSuffixOut;
            }
        }
        public bool IsInitalized
        {
            get
            {
                return m_msmqConnection.IsInitialized;
            }
        }
        public bool IsValid
        {
            get
            {
                return m_msmqConnection.IsValid;
            }
        }
        /// <summary>
        /// Closes and unregisters every shared web connection; the "mmevents" entry is not a
        /// CWebMSMQClientConnection and stays in the dictionary.
        /// </summary>
        public static void StopAllMSMQConnections()
        {
            // Entries are copied out under the lock first because Unregister removes from the same
            // dictionary, and changing a Dictionary while enumerating its Keys throws
            // InvalidOperationException.
            List<CWebMSMQClientConnection> listConnections = new List<CWebMSMQClientConnection>();
            lock (m_dictQueueConnectionsLock)
            {
                foreach (string strKey in m_dictQueueConnections.Keys)
                {
                    object objValue = m_dictQueueConnections[strKey];
                    if (objValue is CWebMSMQClientConnection)
                    {
                        listConnections.Add(objValue as CWebMSMQClientConnection);
                    }
                }
            }
            foreach (CWebMSMQClientConnection webMSMQClientConnection in listConnections)
            {
                webMSMQClientConnection.Unregister();
            }
        }
        /// <summary>
        /// Returns a new client on the shared connection for the named local private queue,
        /// creating and initializing that connection on first use. Returns null when Init fails or
        /// the connection is not valid; an invalid connection is also removed from the map so the
        /// next call builds a fresh one.
        /// </summary>
        public static IWebMSMQClient GetWebMSMQClient(string strMessageQueue, bool bServerSide)
        {
            if (strMessageQueue == "")
            {
                throw new System.ArgumentException("strMessageQueue must not be empty");
            }
            CWebMSMQClientConnection webMSMQClientConnection = null;
            object objValue = null;
            lock (m_dictQueueConnectionsLock)
            {
                // The lookup and the later insert use separate lock scopes. The insert therefore
                // rechecks the dictionary and keeps a connection that another caller stored first.
                m_dictQueueConnections.TryGetValue(strMessageQueue, out objValue);
            }
            if (objValue is CWebMSMQClientConnection)
            {
                webMSMQClientConnection = objValue as CWebMSMQClientConnection;
            }
            // A failed Init returns before anything is stored, so the map never holds a connection
            // whose Init returned false.
            if (webMSMQClientConnection == null)
            {
                webMSMQClientConnection = new CWebMSMQClientConnection();
                if (!webMSMQClientConnection.Init(strMessageQueue, bServerSide))
                {
                    return null;
                }
                lock (m_dictQueueConnectionsLock)
                {
                    object objExisting = null;
                    if (m_dictQueueConnections.TryGetValue(strMessageQueue, out objExisting) && objExisting is CWebMSMQClientConnection)
                    {
                        // Another caller stored a connection between the two locks; the one just
                        // opened is closed and the stored one is used.
                        webMSMQClientConnection.Exit();
                        webMSMQClientConnection = objExisting as CWebMSMQClientConnection;
                    }
                    else
                    {
                        m_dictQueueConnections[strMessageQueue] = webMSMQClientConnection;
                    }
                }
            }
            // Covers a stored connection that has become invalid since it was added to the map.
            if (!webMSMQClientConnection.IsValid)
            {
                lock (m_dictQueueConnectionsLock)
                {
                    m_dictQueueConnections.Remove(strMessageQueue);
                }
                return null;
            }
            
            // get msmqConnectionEvents
            CMSMQConnection msmqWebMSMQClientEvents = null;
            // The events connection is a single shared outgoing queue named "mmevents" on the
            // local machine, created by the first caller that finds none stored.
            object objMSMQWebMSMQClientEvents = null;
            lock (m_dictQueueConnectionsLock)
            {
                m_dictQueueConnections.TryGetValue("mmevents", out objMSMQWebMSMQClientEvents);
            }
            if (objMSMQWebMSMQClientEvents != null && objMSMQWebMSMQClientEvents is CMSMQConnection)
            {
                msmqWebMSMQClientEvents = objMSMQWebMSMQClientEvents as CMSMQConnection;
            }
            // If Init returns false the variable becomes null; if Init throws, the exception is
            // swallowed and the uninitialized object is kept but not stored, which SendMessage
            // passes over because it checks IsInitialized.
            if (msmqWebMSMQClientEvents == null)
            {
                msmqWebMSMQClientEvents = new CMSMQConnection();
                msmqWebMSMQClientEvents.MachineName = ".";
                msmqWebMSMQClientEvents.MessageQueueHandlerLocation = CBaseMSMQConnection.EMessageQueueHandlerLocation.ClientSide;
                msmqWebMSMQClientEvents.MessageQueueScope = CBaseMSMQConnection.EMessageQueueScope.Private;
                msmqWebMSMQClientEvents.MessageQueueType = CBaseMSMQConnection.EMessageQueueType.Out;
                msmqWebMSMQClientEvents.MessageQueueSuffixOut = "";
                msmqWebMSMQClientEvents.MessageQueueName = "mmevents";    
                
                try
                {
                    
                    if (!msmqWebMSMQClientEvents.Init())
                    {
                        msmqWebMSMQClientEvents = null;
                    }
                    else
                    {
                        lock (m_dictQueueConnectionsLock)
                        {
                            m_dictQueueConnections["mmevents"] = msmqWebMSMQClientEvents;
                        }
                    }
                }
                catch {}
                
            }         
            
            // link msmConnectionEvents and msmConnection
            webMSMQClientConnection.m_msmqConnectionEvents = msmqWebMSMQClientEvents;            
            // The events link set just above is overwritten on every call, so all clients of this
            // shared connection use the latest value; a new client is then registered and
            // returned.
            return webMSMQClientConnection.GetNewWebClient();
        }
        /// <summary>
        /// Instances come from GetWebMSMQClient, which shares them per queue name; the logger
        /// writes trace output with logging disabled.
        /// </summary>
        protected CWebMSMQClientConnection()
        {
            this.m_dictWebMSMQClients = new Dictionary<int, IWebMSMQClient>();
            this.m_msmqConnection = new CMSMQConnection();
            this.m_msmqConnectionEvents = new CMSMQConnection();
            this.m_Logger = new CTraceLogger();
            this.m_Logger.EnableTrace = true;
            this.m_Logger.EnableLogging = false;
        }
        /// <summary>
        /// Returns true at once for a connection that is already initialized and valid. An invalid
        /// one is exited first; if it is then no longer initialized, the main connection is
        /// configured and the result of its Init is returned, while one still initialized after
        /// Exit yields false.
        /// </summary>
        protected virtual bool Init(string strMessageQueue, bool bServerSide)
        {
            m_Logger.LogDebug(this, "Init", strMessageQueue, "called");
            if (IsInitalized && IsValid)
            {
                return true;
            }
            if (!IsValid)
            {
                Exit();
            }
            if (!IsInitalized)
            {
                m_msmqConnection.TextMessageHandler = new CBaseMSMQConnection.TextMessageHandlerDelegate(this.TextMessageHandler);
                m_msmqConnection.XmlMessageHandler = new CBaseMSMQConnection.XmlMessageHandlerDelegate(this.XmlMessageHandler);
                m_msmqConnection.MessageQueueName = strMessageQueue;
                m_msmqConnection.MachineName = ".";
                // bServerSide picks the handler location; the queue type is InOut so requests and
                // replies use this one connection, and incoming messages reach XmlMessageHandler
                // and TextMessageHandler.
                m_msmqConnection.MessageQueueHandlerLocation = (bServerSide == true) ? CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide : CBaseMSMQConnection.EMessageQueueHandlerLocation.ClientSide;
                m_msmqConnection.MessageQueueScope = CBaseMSMQConnection.EMessageQueueScope.Private;
                m_msmqConnection.MessageQueueType = CBaseMSMQConnection.EMessageQueueType.InOut;
                return m_msmqConnection.Init();
            }
            return false;
        }
        /// <summary>
        /// Closes the main queue and removes the map entry under its queue name, so the next
        /// GetWebMSMQClient for that name builds a new connection.
        /// </summary>
        protected void Unregister()
        {
            Exit();
            m_Logger.LogDebug(this, "UnregisterFromApplicationState", m_msmqConnection.MessageQueueName, "called");
            lock (m_dictQueueConnectionsLock)
            {
                m_dictQueueConnections.Remove(m_msmqConnection.MessageQueueName);
            }
        }
        protected bool Exit()
        {
            return m_msmqConnection.Exit();
        }
        /// <summary>
        /// Hands out ids upward from 1 and wraps before int.MaxValue: with m_nLastClientId at
        /// int.MaxValue - 1 the increment reaches int.MaxValue, is reset to 1, and the loop then
        /// skips any id still present as a key. SendMessage and both handlers look clients up by
        /// GetHashCode().
        /// </summary>
        protected IWebMSMQClient GetNewWebClient()
        {
            lock (m_dictWebMSMQClients)
            {
                m_nLastClientId++;
                if (m_nLastClientId == int.MaxValue)
                {
                    m_nLastClientId = 1;
                }
                while (m_dictWebMSMQClients.ContainsKey(m_nLastClientId))
                {
                    m_nLastClientId++;
                }
                CWebMSMQClient webMSMQClient = new CWebMSMQClient(this, m_nLastClientId);
                m_dictWebMSMQClients.Add(webMSMQClient.GetHashCode(), webMSMQClient);
                m_Logger.LogDebug(this, "GetNewWebClient", m_msmqConnection.MessageQueueName, "Register webclient with id=" + webMSMQClient.GetHashCode());
                return webMSMQClient;
            }
        }
        /// <summary>
        /// Removes the client; with UnregFromAppIfNoClientRegistered set and no default handler,
        /// the connection is unregistered if no client remains when the count is checked under the
        /// lock.
        /// </summary>
        internal void UnregisterWebClient(CWebMSMQClient webMSMQClient)
        {
            lock (m_dictWebMSMQClients)
            {
                m_dictWebMSMQClients.Remove(webMSMQClient.GetHashCode());
            }
            if (m_bUnregFromAppIfNoClientRegistered)
            {
                // A default handler still needs the queue for messages without a client id, so the
                // connection stays open.
                if (m_DefaultXmlMessageHandler != null)
                {
                    return;
                }
                lock (m_dictWebMSMQClients)
                {
                    if (m_dictWebMSMQClients.Count == 0)
                    {
                        Unregister();
                    }
                }
            }
        }
        /// <summary>
        /// Messages whose header type is "info" go to the events queue when it is initialized; they
        /// skip the registration check and get no transaction id. If that send fails or the events
        /// queue is missing, the message falls through to the main queue like any other.
        /// </summary>
        internal bool SendMessage(CWebMSMQClient webMSMQClient, CXMLMessage xmlMessage)
        {            
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "info" 
                && m_msmqConnectionEvents != null 
                && m_msmqConnectionEvents.IsInitialized
                && m_msmqConnectionEvents.SendXmlMessage(xmlMessage) == true){
                return true;
            }
             
            // Throws InvalidOperationException for a client that is no longer registered, so
            // nothing is sent on its behalf.
            lock (m_dictWebMSMQClients)
            {
                if (!m_dictWebMSMQClients.ContainsKey(webMSMQClient.GetHashCode()))
                {
                    throw new System.InvalidOperationException(
                    string.Format("No client with id={0} registered.", webMSMQClient.GetHashCode()));
                }
            }
            // The client's hash becomes the transaction id that GetTransactionID reads back from
            // the reply.
            AddTransactionID(xmlMessage, webMSMQClient.GetHashCode().ToString());
            return m_msmqConnection.SendXmlMessage(xmlMessage);
        }
        /// <summary>
        /// Writes the id into the header according to TransactionIDHandling; any other mode leaves
        /// the message unchanged. With id "42": AppendToServiceAddress turns service_from
        /// "/mod/svc" into "/mod/svc/42" without doubling a trailing slash, OverrideSubService
        /// rebuilds it as "/" + module name + "/42", and OverrideSessionID writes "42" into
        /// sessionid.
        /// </summary>
        private void AddTransactionID(CXMLMessage xmlMessage, string strTransactionID)
        {
            TransactionIDHandling txidHandling = this.TransactionIDHandling;
            switch (txidHandling)
            {
                case TransactionIDHandling.AppendToServiceAddress:
                    {
                        string strService = xmlMessage.GetNodeValue("mm_message/mm_header/@service_from");
                        if (!strService.EndsWith("/"))
                        {
                            strService += "/";
                        }
                        string strNewService = strService + strTransactionID;
                        xmlMessage.PutNode("mm_message/mm_header/@service_from", strNewService);
                        break;
                    }
                case TransactionIDHandling.OverrideSubService:
                    {
                        string strServiceModule = xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from");
                        string strService = "/" + strServiceModule + "/" + strTransactionID;
                        xmlMessage.PutNode("mm_message/mm_header/@service_from", strService);
                        break;
                    }
                case TransactionIDHandling.OverrideSessionID:
                    {
                        string strSender = xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from");
                        xmlMessage.PutNode("mm_message/mm_header/@sessionid", strTransactionID);
                        break;
                    }
            }
        }
        /// <summary>
        /// Reads the id from a reply in the matching mode, looking at service_to rather than
        /// service_from; an unlisted mode gives an empty string.
        /// </summary>
        protected string GetTransactionID(CXMLMessage xmlMessage)
        {
            TransactionIDHandling txidHandling = this.TransactionIDHandling;
            switch (txidHandling)
            {
                case TransactionIDHandling.OverrideSubService:
                    {
                        return xmlMessage.GetServiceServiceName("mm_message/mm_header/@service_to");
                    }
                case TransactionIDHandling.AppendToServiceAddress:
                    {
                        string strTo = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
                        // Takes the text after the last slash, so "/mod/svc/42" gives "42"; a
                        // slash only at index 0, no slash at all, or a trailing slash gives an
                        // empty string.
                        int nLastIndex = strTo.LastIndexOf('/');
                        if (nLastIndex > 0)
                        {
                            return strTo.Substring(nLastIndex + 1);
                        }
                        else
                        {
                            return "";
                        }
                    }
                case TransactionIDHandling.OverrideSessionID:
                    {
                        return xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid");
                    }
                default:
                    {
                        return "";
                    }
            }
        }
        /// <summary>
        /// Text messages carry the client hash in the message label instead of the body;
        /// TextMessageHandler parses that label back into the dictionary key.
        /// </summary>
        internal bool SendMessage(CWebMSMQClient webMSMQClient, string strMessage)
        {
            lock (m_dictWebMSMQClients)
            {
                if (!m_dictWebMSMQClients.ContainsKey(webMSMQClient.GetHashCode()))
                {
                    throw new System.InvalidOperationException(
                    string.Format("No client with id={0} registered.", webMSMQClient.GetHashCode()));
                }
            }
            return m_msmqConnection.SendMessage(strMessage, webMSMQClient.GetHashCode().ToString());
        }
        /// <summary>
        /// Sends for no particular client: there is no registration check and no transaction id is
        /// added. "info" messages are routed to the events queue as in the client overload.
        /// </summary>
        public bool SendMessage(CXMLMessage xmlMessage)
        {
            
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "info" 
                && m_msmqConnectionEvents != null 
                && m_msmqConnectionEvents.IsInitialized
                && m_msmqConnectionEvents.SendXmlMessage(xmlMessage) == true){
                return true;
            }
             
            return m_msmqConnection.SendXmlMessage(xmlMessage);
        }
        public bool SendMessage(string strMessage)
        {
            return m_msmqConnection.SendMessage(strMessage, "NOMIME");
        }
        /// <summary>
        /// Dispatches an incoming XML message by its transaction id. An empty id goes to the
        /// default handler when one is set; without one, the empty id reaches Convert.ToInt32,
        /// which throws FormatException, and the message is logged as an error and dropped.
        /// </summary>
        protected void XmlMessageHandler(CXMLMessage xmlMessage)
        {
            string strTransactionID = GetTransactionID(xmlMessage);
            if (strTransactionID == null || strTransactionID.Trim() == string.Empty)
            {
                if (m_DefaultXmlMessageHandler != null)
                {
                    m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                       "receive message with empty web client ID! Default message handler will handle the message.");
                    m_DefaultXmlMessageHandler(xmlMessage);
                    return;
                }
            }
            int hash = -1;
            try
            {
                hash = System.Convert.ToInt32(strTransactionID);
            }
            catch (System.Exception)
            {
                m_Logger.LogError(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                "receive message for web client " + strTransactionID + ". Could not convert to int!");
                return;
            }
            
            // HandleReceivedMessage runs while the client map is locked, so registering,
            // unregistering and sending for any client of this connection wait until it returns.
            lock (m_dictWebMSMQClients)
            {
                if (!m_dictWebMSMQClients.ContainsKey(hash))
                {
                    m_Logger.LogError(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                        "receive message for web client " + strTransactionID + ". Client not registered!");
                    return;
                }
                CWebMSMQClient webClient = (CWebMSMQClient)m_dictWebMSMQClients[hash];
                m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                                   "receive message for web client " + strTransactionID);  
                bool bRes = webClient.HandleReceivedMessage(xmlMessage);                
                m_Logger.LogDebug(this, "XmlMessageHandler", m_msmqConnection.MessageQueueName,
                    "Forward message to web client " + strTransactionID + " Result: " + bRes);
            }
        }
        /// <summary>
        /// Dispatches an incoming text message by its label, which the client overload of
        /// SendMessage set to the client hash. A non-numeric label is logged as an error and
        /// dropped; an unknown client is only logged at debug level.
        /// </summary>
        protected void TextMessageHandler(string strTextMessage, string strLabel)
        {
            string strTransactionID = strLabel;
            int hash = -1;
            try
            {
                hash = System.Convert.ToInt32(strTransactionID);
            }
            catch (System.Exception)
            {
                m_Logger.LogError(this, "TextMessageHandler", m_msmqConnection.MessageQueueName,
                "receive message for web client " + strTransactionID + ". Could not convert to int!");
                return;
            }
            
            lock (m_dictWebMSMQClients)
            {
                if (!m_dictWebMSMQClients.ContainsKey(hash))
                {
                    m_Logger.LogDebug(this, "TextMessageHandler", m_msmqConnection.MessageQueueName,
                        "receive message for web client " + strTransactionID + ". Client not registered!");
                    return;
                }
                bool bRes = ((CWebMSMQClient)m_dictWebMSMQClients[hash]).HandleReceivedMessage(strTextMessage);
                m_Logger.LogDebug(this, "TextMessageHandler", m_msmqConnection.MessageQueueName,
                                    "Forward message to web client " + strTransactionID + " Result: " + bRes);
            }
            // Reached only after the message has been handed to a registered client.
            m_Logger.LogDebug(this, "TextMessageHandler", m_msmqConnection.MessageQueueName,
                "receive message for web client " + strTransactionID);
        }
    }
}
