/*
 * Provides the same messaging contract over the MSMQ2 web client library. Queue name, handler
 * side, logger and the unregister flag all live in one WebMSMQConnectionSettings object, which the
 * library uses to look up the shared connection and its clients. Logger, MessageQueue and
 * ServerSide read and write that settings object directly, so it must exist before they are used;
 * the constructor creates it first. Each send gets a client for those settings and unregisters it
 * when done. A reply that does not arrive within RequestTimeout becomes a TimeoutException. Unlike
 * ModuleCommunicator, no HTTP request context is required.
 */
using System;
using System.Web;

using Evtaria.Common.Logging;


using Evtaria.MessageQueuing.MSMQ2;

using Evtaria.Web.MessageQueuing;
using Evtaria.Web.MessageQueuing.MSMQ2;

using Evtaria.Xml;



namespace Evtaria.Web.Services.WebService.Communication
{
    public class ModuleCommunicator2 : IModuleCommunicator 
    {
        
        #region Attributes

        internal static readonly TimeSpan REQUEST_TIMEOUT = new TimeSpan(0, 0, 30);
        internal const bool UNREG_FROM_APP_IF_NO_CLIENT_IS_REGISTERED = false;

        #endregion

        #region Properties

        public CTraceLogger Logger
        {
            get
            {
                return this.ConnectionSettings.Logger;
            }
            set
            {
                this.ConnectionSettings.Logger = value;
            }
        }

        /// <summary>
        /// Replacing this object redirects later calls to whatever connection the library returns
        /// for the new settings. Setting it to null makes Logger, MessageQueue and ServerSide
        /// throw.
        /// </summary>
        public WebMSMQConnectionSettings ConnectionSettings
        {
            get;
            set;
        }

        public string MessageQueue
        {
            get
            {
                return this.ConnectionSettings.MessageQueueName;
            }
            set
            {
                this.ConnectionSettings.MessageQueueName = value;
            }
        }

        /// <summary>
        /// Maps the bool onto HandlerLocation: true becomes ServerSide and false becomes
        /// ClientSide. The getter reports true only for ServerSide.
        /// </summary>
        public bool ServerSide
        {
            get
            {
                return this.ConnectionSettings.HandlerLocation == MessageQueueHandlerLocations.ServerSide;
            }
            set
            {
                this.ConnectionSettings.HandlerLocation = value ? MessageQueueHandlerLocations.ServerSide : MessageQueueHandlerLocations.ClientSide;
            }
        }

        public TimeSpan RequestTimeout
        {
            get;
            set;
        }

        #endregion

        #region Add / Remove Methods

        #endregion

        #region Constructor, Destructor

        public ModuleCommunicator2()
        {
            // Settings are created before any property is touched, because the delegating
            // properties dereference them.
            this.ConnectionSettings = new WebMSMQConnectionSettings();

            this.ConnectionSettings.UnregFromAppIfNoClientRegistered = UNREG_FROM_APP_IF_NO_CLIENT_IS_REGISTERED;

            this.RequestTimeout = REQUEST_TIMEOUT;
        }

        #endregion

        #region Init / Exit 

        
        public void Exit()
        {
            // unregister handler
            RegisterDefaultMessageHandler(null);
        }

        #endregion

        #region Communication


        /// <summary>
        /// Updates the machine list on the shared connection for these settings, then copies the
        /// resulting list back so this object's settings match the connection's.
        /// </summary>
        public void UpdateConnectedMachines(string[] aMachines)
        {
            WebMSMQClientConnection oClientConnection = WebMSMQClientConnection.GetWebMSMQConnection(this.ConnectionSettings);
            oClientConnection.UpdateConnectedMachines(aMachines);
            this.ConnectionSettings.MessageQueueMachines = oClientConnection.ConnectionSettings.MessageQueueMachines;
        }


        public void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            xmlResponse = null;

            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();

            // The timeout is read once into a local, so this wait uses the value in effect when
            // the call began.
            TimeSpan reqTimeout = this.RequestTimeout;
            if (!pMSMQClient.SendAndReceiveMessage(xmlRequest, out xmlResponse, reqTimeout))
            {
                DestroyWebMSMQClient(pMSMQClient);
                throw new TimeoutException(StringTable.ERROR_MESSAGEMASTER_RESPONSE_TIMEOUT);
            }

            DestroyWebMSMQClient(pMSMQClient);
        }

        /// <param name="xmlRequest"></param>
        /// <param name="delegateHandleReceivedMessage"></param>
        /// <param name="aXMLMessagesReceived"></param>
        public void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived)
        {
            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();

            TimeSpan reqTimeout = this.RequestTimeout;
            if (!pMSMQClient.SendAndReceiveMessages(xmlRequest, delegateHandleReceivedMessage, out aXMLMessagesReceived, reqTimeout))
            {
                DestroyWebMSMQClient(pMSMQClient);
                throw new TimeoutException(StringTable.ERROR_MESSAGEMASTER_RESPONSE_TIMEOUT);
            }

            DestroyWebMSMQClient(pMSMQClient);
        }

        public void SendMessage(CXMLMessage xmlRequest)
        {
            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();

            if (pMSMQClient == null)
                throw new ApplicationException(String.Format(StringTable.ERROR_CONNECT_MSMQ, MessageQueue));

            pMSMQClient.SendMessage(xmlRequest);

            DestroyWebMSMQClient(pMSMQClient);
        }

        #endregion           

        #region Register / Unregister methods

        public void RegisterDefaultMessageHandler(XmlMessageHandlerDelegate xmlMessageHandler)
        {
            // Sets the handler on the shared connection without creating and unregistering a
            // client. Passing null, as Exit does, clears it.
            WebMSMQClientConnection.GetWebMSMQConnection(this.ConnectionSettings).DefaultXmlMessageHandler = xmlMessageHandler;
        }

        #endregion

        #region Protected methods

        protected IWebMSMQClient CreateWebMSMQClient()
        {
            //
            // get WebMSMQ client
            //
            IWebMSMQClient webMSMQClient = WebMSMQClientConnection.GetWebMSMQClient(this.ConnectionSettings);
            // A null client from the lookup becomes an ApplicationException naming the queue.
            if (webMSMQClient == null)
                throw new ApplicationException(String.Format(StringTable.ERROR_CONNECT_MSMQ, MessageQueue));

            return webMSMQClient;
        }

        /// <param name="webMSMQClient"></param>
        protected void DestroyWebMSMQClient(IWebMSMQClient webMSMQClient)
        {
            if (webMSMQClient == null)
                return;

            webMSMQClient.Unregister();
            webMSMQClient = null;
        }



        #endregion       
    }
}
