/*
 * Sends XML messages through the Web MSMQ client library. Each call fetches a client for the
 * configured queue name and server or client side, and unregisters that client afterwards.
 * CreateWebMSMQClient requires a current HTTP request context. It also copies the unregister flag
 * and TransactionIDHandling onto the shared client connection every time, so property changes take
 * effect on the next call. Receiving calls wait up to RequestTimeout, which the constructor sets
 * to 30 seconds, and turn a failed wait into a TimeoutException. The default message handler lives
 * on the client connection rather than on this object, and Exit clears it.
 */
using System;
using System.Web;

using Evtaria.Common.Logging;

using Evtaria.Web.MessageQueuing;
using Evtaria.Web.MessageQueuing.MSMQ;

using Evtaria.Xml;


namespace Evtaria.Web.Services.WebService.Communication
{
    public class ModuleCommunicator : IModuleCommunicator
    {
        
        #region Attributes

        /// <summary>
        /// Default wait for replies: new TimeSpan(0, 0, 30) is 0 hours, 0 minutes, 30 seconds.
        /// </summary>
        internal static readonly TimeSpan REQUEST_TIMEOUT = new TimeSpan(0, 0, 30);
        internal const bool UNREG_FROM_APP_IF_NO_CLIENT_IS_REGISTERED = false;

        #endregion

        #region Properties

        public CTraceLogger Logger
        {
            get;
            set;
        }

        public string MessageQueue
        {
            get;
            set;
        }

        public bool ServerSide
        {
            get;
            set;
        }

        public Evtaria.Web.MessageQueuing.MSMQ.TransactionIDHandling TransactionIDHandling
        {
            get;
            set;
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

        public ModuleCommunicator()
        {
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
        /// Fetches a configured client and waits up to RequestTimeout for one reply. The client is
        /// unregistered on both the success path and the timeout path before the method returns or
        /// throws. xmlResponse starts as null so it holds null if no reply is produced.
        /// </summary>
        public virtual void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            xmlResponse = null;

            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();            

            if (!pMSMQClient.SendAndReceiveMessage(xmlRequest, out xmlResponse, RequestTimeout))
            {
                DestroyWebMSMQClient(pMSMQClient);
                throw new TimeoutException(StringTable.ERROR_MESSAGEMASTER_RESPONSE_TIMEOUT);
            }

            DestroyWebMSMQClient(pMSMQClient);
        }

        /// <param name="xmlRequest"></param>
        /// <param name="delegateHandleReceivedMessage"></param>
        /// <param name="aXMLMessagesReceived"></param>
        public virtual void SendAndReceiveMessages(CXMLMessage xmlRequest, HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived)
        {
            // Follows the same pattern as SendAndReceiveMessage, except that the handler delegate
            // is handed to the client together with the timeout, and the received messages come
            // back in aXMLMessagesReceived.
            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();

            if (!pMSMQClient.SendAndReceiveMessages(xmlRequest, delegateHandleReceivedMessage, out aXMLMessagesReceived, RequestTimeout))
            {
                DestroyWebMSMQClient(pMSMQClient);
                throw new TimeoutException(StringTable.ERROR_MESSAGEMASTER_RESPONSE_TIMEOUT);
            }

            DestroyWebMSMQClient(pMSMQClient);
        }

        public virtual void SendMessage(CXMLMessage xmlRequest)
        {
            // Tries the connection lookup directly first. A client obtained this way skips both
            // the HTTP context check and the connection settings that CreateWebMSMQClient applies;
            // only a null result falls back to CreateWebMSMQClient.
            IWebMSMQClient pMSMQClient = CWebMSMQClientConnection.GetWebMSMQClient(MessageQueue, ServerSide);

            if (pMSMQClient == null)
                pMSMQClient = CreateWebMSMQClient();                

            if (pMSMQClient == null)
                throw new ApplicationException(String.Format(StringTable.ERROR_CONNECT_MSMQ, MessageQueue));

            pMSMQClient.SendMessage(xmlRequest);

            DestroyWebMSMQClient(pMSMQClient);
        }

        #endregion           

        #region Register / Unregister methods

        /// <summary>
        /// Creates a client only to reach its shared connection, sets the default handler there (or
        /// clears it when given null), then unregisters the client; the handler stays on the
        /// connection.
        /// </summary>
        public void RegisterDefaultMessageHandler(XmlMessageHandlerDelegate xmlMessageHandler)
        {
            IWebMSMQClient pMSMQClient = CreateWebMSMQClient();
            pMSMQClient.WebMSMQClientConnection.DefaultXmlMessageHandler = xmlMessageHandler;
            DestroyWebMSMQClient(pMSMQClient);
        }


        #endregion

        #region Protected methods

        protected IWebMSMQClient CreateWebMSMQClient()
        {
            // Get the current HTTP context
            HttpContext oContext = HttpContext.Current;
            // Fails fast outside an ASP.NET request, where HttpContext.Current is null.
            if (oContext == null)
                throw new ApplicationException(StringTable.ERROR_INVALID_HTTP_CONTEXT);

            // 
            // get WebMSMQ client
            //
            IWebMSMQClient webMSMQClient = CWebMSMQClientConnection.GetWebMSMQClient(MessageQueue, ServerSide);            

            if (webMSMQClient == null)
                throw new ApplicationException(String.Format(StringTable.ERROR_CONNECT_MSMQ, MessageQueue));
			
            //
            // configure...
            //            
            webMSMQClient.WebMSMQClientConnection.UnregFromAppIfNoClientRegistered = UNREG_FROM_APP_IF_NO_CLIENT_IS_REGISTERED;
            webMSMQClient.WebMSMQClientConnection.TransactionIDHandling = TransactionIDHandling;

            return webMSMQClient;
        }

        /// <param name="webMSMQClient"></param>
        protected void DestroyWebMSMQClient(IWebMSMQClient webMSMQClient)
        {
            // Null is ignored so callers can pass whatever the lookup returned.
            if (webMSMQClient == null)
                return;

            webMSMQClient.Unregister();
            webMSMQClient = null;
        }



        #endregion       




    }
}
