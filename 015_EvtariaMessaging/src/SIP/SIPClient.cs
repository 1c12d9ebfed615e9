using System;
using System.Net;
using System.Threading;

using Evtaria.Common.Logging;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.SIP.Transactions;
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.SIP
{
    /// <summary>
    /// A SIP user agent on one transport to one server: it receives on that transport, registers
    /// the user when asked, answers OPTIONS and hands new INVITEs to OnIncomingInvite. Requests of
    /// running dialogs are claimed by their sessions before they reach it.
    /// </summary>
    public class SIPClient
    {
        public delegate void IncomingInviteDelegate(SIPServerTransactionInvite transaction);

        /// <summary>
        /// Milliseconds between two polls of the receiver when no data came in.
        /// </summary>
        private const int RECEIVE_INTERVAL = 10;

        protected SIPStack m_SipStack = new();

        private Timer m_RegisterTimer;
        private Exception m_LastRegisterException;

        public CTraceLogger Logger { get; set; }

        /// <summary>
        /// The transport to the server, as given to the constructor.
        /// </summary>
        public Transport SIPTransport { get; private set; }

        /// <summary>
        /// Polls the SIP transport and the RTP transports of the sessions on one thread.
        /// </summary>
        public SynchronousDataReceiver SynchronousDataReceiver { get; private set; }

        public NetworkCredential Credential { get; set; }

        /// <summary>
        /// The user this client acts for; its host is the server's.
        /// </summary>
        public SIPUserAddress UserAddress { get; set; }

        public string UserAgent
        {
            get { return m_SipStack.UserAgent; }
            set { m_SipStack.UserAgent = value; }
        }

        public bool UseCompactSIPHeaders
        {
            get { return m_SipStack.UseCompactSIPHeaders; }
            set { m_SipStack.UseCompactSIPHeaders = value; }
        }

        /// <summary>
        /// Address put into Contact, Via and SDP instead of the local one, for a client behind NAT.
        /// Empty means the local address towards the server.
        /// </summary>
        public string LocalPublicAddress { get; set; }

        public bool IsRegistrationRequired { get; set; }

        public bool IsRegistered { get; private set; }

        /// <summary>
        /// Seconds a registration lasts. Register sets it to what the registrar granted.
        /// </summary>
        public int RegisterExpireTime { get; set; }

        public bool IsConnected
        {
            get { return SIPTransport.IsConnected; }
        }

        public IncomingInviteDelegate OnIncomingInvite { get; set; }

        public SIPClient(Transport transport)
        {
            SIPTransport = transport;
            Logger = CTraceLogger.GetDefaultLogger();
            SynchronousDataReceiver = new();
            RegisterExpireTime = 3600;
        }

        #region Start / Stop

        public virtual void Start()
        {
            m_SipStack.Logger = Logger;
            SynchronousDataReceiver.Logger = Logger;
            if (SIPTransport.Logger == null)
                SIPTransport.Logger = Logger;

            SIPTransport.DefaultReceiveDataHandler = HandleNewRequest;
            SIPTransport.BindAndConnect();
            SynchronousDataReceiver.AddTransport(SIPTransport, false);
            SynchronousDataReceiver.StartReceivingData(RECEIVE_INTERVAL);
        }

        public virtual void Stop()
        {
            StopRegisterTimer();
            SynchronousDataReceiver.StopReceivingData();
            SynchronousDataReceiver.RemoveTransport(SIPTransport);
            SIPTransport.DefaultReceiveDataHandler = null;
            try { SIPTransport.Disconnect(); }
            catch (Exception e) { Logger.LogWarn(this, nameof(Stop), "", $"Error disconnecting transport: {e.Message}"); }
        }

        #endregion

        #region Registration

        /// <summary>
        /// Registers UserAddress at the server and keeps it registered until UnRegister. A failure
        /// is kept for ThrowLastRegisterException and thrown: a refusal as
        /// UnauthorizedAccessException, no answer as TimeoutException.
        /// </summary>
        public void Register()
        {
            SIPRegisterArgs registerArgs = CreateRegisterArgs(RegisterExpireTime);
            SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(SIPTransport, SIPTransport.RemoteEndPoint, "REGISTER: " + registerArgs.CallID.ToString());
            try
            {
                transaction.Register(registerArgs);

                // The registrar may shorten the time; its answer is in Expires or in the Contact.
                SIPResponse response = transaction.LastResponse;
                if (response != null && response.Expires > 0)
                    RegisterExpireTime = response.Expires;
                else if (response?.Contact != null && response.Contact.Length > 0 && response.Contact[0].Expires > 0)
                    RegisterExpireTime = response.Contact[0].Expires;

                m_LastRegisterException = null;
                IsRegistered = true;
                Logger.LogInfo(this, nameof(Register), transaction.Identifier, "{0} registered for {1} s.", UserAddress.ToString(), RegisterExpireTime);
            }
            catch (Exception e)
            {
                IsRegistered = false;
                m_LastRegisterException = e;
                throw;
            }
            finally
            {
                CleanUpAfterTransaction(transaction);
            }

            // Renewed at half the granted time, so one lost renewal still leaves time for the next.
            int nRenewInMS = Math.Max(1, RegisterExpireTime / 2) * 1000;
            StopRegisterTimer();
            m_RegisterTimer = new Timer(RenewRegistration, null, nRenewInMS, nRenewInMS);
        }

        private void RenewRegistration(object state)
        {
            try
            {
                Register();
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(RenewRegistration), "", $"Renewing the registration failed: {Logger.FormatExceptionLogString(e)}");
            }
        }

        public void UnRegister()
        {
            StopRegisterTimer();
            SIPRegisterArgs registerArgs = CreateRegisterArgs(0);
            SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(SIPTransport, SIPTransport.RemoteEndPoint, "UNREGISTER: " + registerArgs.CallID.ToString());
            try
            {
                transaction.Unregister(registerArgs);
            }
            finally
            {
                IsRegistered = false;
                CleanUpAfterTransaction(transaction);
            }
        }

        /// <summary>
        /// Throws the error of the last failed registration again; does nothing after a successful
        /// one.
        /// </summary>
        public void ThrowLastRegisterException()
        {
            if (m_LastRegisterException != null)
                throw m_LastRegisterException;
        }

        private void StopRegisterTimer()
        {
            Timer timer = Interlocked.Exchange(ref m_RegisterTimer, null);
            timer?.Dispose();
        }

        private SIPRegisterArgs CreateRegisterArgs(int nExpires)
        {
            return new SIPRegisterArgs(SIPTransport)
            {
                UserAddress = UserAddress,
                ContactUserAddress = CreateContactAddress(),
                RemoteEndPoint = SIPTransport.RemoteEndPoint,
                Expires = nExpires
            };
        }

        #endregion

        /// <summary>
        /// Sends OPTIONS to the server. Any answer, even a refusal, shows the server is reachable;
        /// no answer throws TimeoutException.
        /// </summary>
        public void TestConnection()
        {
            SIPRegisterArgs optionsArgs = CreateRegisterArgs(0);
            SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(SIPTransport, SIPTransport.RemoteEndPoint, "OPTIONS: " + optionsArgs.CallID.ToString());
            try
            {
                transaction.SendOptions(optionsArgs);
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.LogInfo(this, nameof(TestConnection), transaction.Identifier, "Server answered OPTIONS with {0}.", e.Message);
            }
            finally
            {
                CleanUpAfterTransaction(transaction);
            }
        }

        #region Transports and transactions

        /// <summary>
        /// The transport new outgoing transactions use: the client's own, connected again if it
        /// was lost.
        /// </summary>
        protected Transport GetClientTransport()
        {
            if (!SIPTransport.IsConnected)
                SIPTransport.Reconnect();

            return SIPTransport;
        }

        /// <summary>
        /// Releases a transport taken for a call. The client's own transport stays open.
        /// </summary>
        protected void CleanUpTransport(Transport transport)
        {
            if (transport == null || transport == SIPTransport)
                return;

            SynchronousDataReceiver.RemoveTransport(transport);
            try { transport.Disconnect(); }
            catch { }
        }

        protected SIPClientTransactionNonInvite CreateClientTransactionNonInvite(Transport transport, IPEndPoint remoteEndPoint, string strIdentifier)
        {
            return new SIPClientTransactionNonInvite(transport, m_SipStack)
            {
                Credential = Credential,
                Logger = Logger,
                Identifier = strIdentifier,
                RemoteEndPoint = remoteEndPoint
            };
        }

        /// <summary>
        /// A finished client transaction stays registered on its transport until its completion
        /// timer ends; nothing else is held for it.
        /// </summary>
        protected void CleanUpAfterTransaction(SIPClientTransactionNonInvite transaction)
        {
        }

        /// <summary>
        /// The local address a remote side can reach this client at: LocalPublicAddress if set,
        /// else the local address used towards the transport's remote end.
        /// </summary>
        protected void GetLocalAddressAndPortForRemoteSide(Transport transport, out string strAddress, out int nPort)
        {
            IPEndPoint localEndPoint = transport.GetLocalEndpointForRemoteSite();
            strAddress = string.IsNullOrEmpty(LocalPublicAddress) ? localEndPoint.Address.ToString() : LocalPublicAddress;
            nPort = transport.LocalEndPoint.Port;
        }

        /// <summary>
        /// The user as reachable at this client: UserAddress with the local address and port.
        /// </summary>
        protected SIPUserAddress CreateContactAddress()
        {
            GetLocalAddressAndPortForRemoteSide(SIPTransport, out string strAddress, out int nPort);
            SIPUserAddress contactAddress = new(UserAddress);
            contactAddress.Address.HostorIP = strAddress;
            contactAddress.Address.Port = nPort;
            if (!(SIPTransport is TransportUDP))
                contactAddress.Address.Transport = SIPStack.SIPTransportToString(SIPTransport).ToLower();
            return contactAddress;
        }

        #endregion

        #region Incoming requests

        /// <summary>
        /// Takes requests that no dialog or transaction claimed. New INVITEs go to
        /// OnIncomingInvite (busy when nobody listens); other requests to HandleNonInviteRequest,
        /// and those it leaves are answered 481.
        /// </summary>
        private bool HandleNewRequest(ReceivedDataArgs args)
        {
            SIPServerTransaction transaction = SIPServerTransaction.CreateNewServerTransaction(args.Transport, m_SipStack, args.Data);
            if (transaction == null)
                return false;

            transaction.Logger = Logger;

            if (transaction is SIPServerTransactionInvite inviteTransaction)
            {
                inviteTransaction.Start();
                IncomingInviteDelegate onIncomingInvite = OnIncomingInvite;
                if (onIncomingInvite == null)
                {
                    inviteTransaction.Decline(SIPStatusCodes.Busy_Here);
                    return true;
                }

                inviteTransaction.SendTrying();
                onIncomingInvite(inviteTransaction);
                return true;
            }

            SIPServerTransactionNonInvite nonInviteTransaction = (SIPServerTransactionNonInvite)transaction;
            if (HandleNonInviteRequest(args, nonInviteTransaction))
                return true;

            // An ACK gets no answer.
            if (nonInviteTransaction.InitialRequest.Method != SIPMethods.ACK)
            {
                nonInviteTransaction.Start();
                nonInviteTransaction.SendError(SIPStatusCodes.Call_Transaction_Does_Not_Exist);
            }
            return true;
        }

        /// <summary>
        /// Answers OPTIONS; returns false for every other request.
        /// </summary>
        public virtual bool HandleNonInviteRequest(ReceivedDataArgs args, SIPServerTransactionNonInvite serverTransaction)
        {
            if (serverTransaction.InitialRequest.Method != SIPMethods.OPTIONS)
                return false;

            serverTransaction.Start();
            serverTransaction.SendFinalResponse(CreateOptionsResponse(serverTransaction.InitialRequest));
            return true;
        }

        public virtual SIPResponse CreateOptionsResponse(SIPRequest request)
        {
            SIPResponse response = SIPResponse.CreateResponse(request, new SIPStatus(SIPStatusCodes.Ok, SIPStatusText.GetText(SIPStatusCodes.Ok)));
            response.UseCompactSIPHeaders = m_SipStack.UseCompactSIPHeaders;
            response.Allow = m_SipStack.Allows;
            response.UserAgent = m_SipStack.UserAgent;
            return response;
        }

        #endregion
    }
}
