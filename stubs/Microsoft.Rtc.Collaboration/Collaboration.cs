// Stands in for the collaboration part of Microsoft's Unified Communications Managed API (UCMA,
// Microsoft.Rtc.Collaboration), which is not served here. A plain stand-in: no Office
// Communications Server / Lync server can be had, so an endpoint that signs in tries to reach the
// server it is given and fails with ConnectionFailureException; conversations and calls on an
// endpoint that is not established are refused as UCMA refuses them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;

namespace Microsoft.Rtc.Collaboration
{
    public class ClientPlatformSettings
    {
        public ClientPlatformSettings(string applicationUserAgent, SipTransportType transport)
        {
            ApplicationUserAgent = applicationUserAgent;
            Transport = transport;
        }

        public string ApplicationUserAgent { get; private set; }
        public SipTransportType Transport { get; private set; }
    }

    public enum PlatformState
    {
        Idle = 0,
        Started = 1,
        Terminated = 2
    }

    public class CollaborationPlatform
    {
        public CollaborationPlatform(ClientPlatformSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            Settings = settings;
            AllowedAuthenticationProtocol = SipAuthenticationProtocols.Ntlm | SipAuthenticationProtocols.Kerberos;
        }

        public SipAuthenticationProtocols AllowedAuthenticationProtocol { get; set; }
        public PlatformState State { get; private set; }
        internal ClientPlatformSettings Settings { get; private set; }

        public IAsyncResult BeginStartup(AsyncCallback userCallback, object state)
        {
            return AsyncOperation.Begin(() =>
            {
                if (State != PlatformState.Idle)
                {
                    throw new InvalidOperationException("The platform has already been started.");
                }
                State = PlatformState.Started;
            }, userCallback, state);
        }

        public void EndStartup(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public IAsyncResult BeginShutdown(AsyncCallback userCallback, object state)
        {
            return AsyncOperation.Begin(() => State = PlatformState.Terminated, userCallback, state);
        }

        public void EndShutdown(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }
    }

    public enum LocalEndpointState
    {
        Idle = 0,
        Establishing = 1,
        Established = 2,
        Terminating = 3,
        Terminated = 4
    }

    public class UserEndpointSettings
    {
        /// <summary>Port 5061 is the server's TLS port, the one UCMA takes when none is given.</summary>
        public UserEndpointSettings(string ownerUri, string serverFqdn) : this(ownerUri, serverFqdn, 5061) { }

        public UserEndpointSettings(string ownerUri, string serverFqdn, int serverPort)
        {
            new RealTimeAddress(ownerUri);
            OwnerUri = ownerUri;
            ServerFqdn = serverFqdn;
            ServerPort = serverPort;
        }

        public string OwnerUri { get; private set; }
        public string ServerFqdn { get; private set; }
        public int ServerPort { get; private set; }
        public NetworkCredential Credential { get; set; }
    }

    public delegate void IncomingCallDelegate<TCall>(object sender, CallReceivedEventArgs<TCall> e) where TCall : Call;

    public abstract class LocalEndpoint
    {
        private readonly List<Conversation> m_listConversations = new List<Conversation>();

        protected LocalEndpoint(CollaborationPlatform platform, string ownerUri)
        {
            if (platform == null)
            {
                throw new ArgumentNullException("platform");
            }
            Platform = platform;
            OwnerUri = ownerUri;
            LocalOwnerPresence = new LocalOwnerPresence(this);
            RemotePresence = new RemotePresence(this);
        }

        public CollaborationPlatform Platform { get; private set; }
        public string OwnerUri { get; private set; }
        public LocalEndpointState State { get; protected set; }
        public LocalOwnerPresence LocalOwnerPresence { get; private set; }
        public RemotePresence RemotePresence { get; private set; }

        public IAsyncResult BeginEstablish(AsyncCallback userCallback, object state)
        {
            if (State != LocalEndpointState.Idle)
            {
                throw new InvalidOperationException("The endpoint is not idle.");
            }
            if (Platform.State != PlatformState.Started)
            {
                throw new InvalidOperationException("The platform has not been started.");
            }
            State = LocalEndpointState.Establishing;
            return AsyncOperation.Begin(() =>
            {
                try
                {
                    Establish();
                    State = LocalEndpointState.Established;
                }
                catch
                {
                    State = LocalEndpointState.Terminated;
                    throw;
                }
            }, userCallback, state);
        }

        public void EndEstablish(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        protected abstract void Establish();

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            State = LocalEndpointState.Terminating;
            return AsyncOperation.Begin(() => State = LocalEndpointState.Terminated, userCallback, state);
        }

        public void EndTerminate(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        /// <summary>No call ever arrives: nothing signs in to deliver one.</summary>
        public void RegisterForIncomingCall<TCall>(IncomingCallDelegate<TCall> incomingCallHandler) where TCall : Call
        {
            if (incomingCallHandler == null)
            {
                throw new ArgumentNullException("incomingCallHandler");
            }
        }

        public ICollection<Conversation> GetConversations()
        {
            lock (m_listConversations)
            {
                return m_listConversations.ToList();
            }
        }

        internal void AddConversation(Conversation conversation)
        {
            lock (m_listConversations)
            {
                m_listConversations.Add(conversation);
            }
        }
    }

    public class UserEndpoint : LocalEndpoint
    {
        public UserEndpoint(CollaborationPlatform platform, UserEndpointSettings settings)
            : base(platform, settings == null ? null : settings.OwnerUri)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            Settings = settings;
        }

        internal UserEndpointSettings Settings { get; private set; }

        /// <summary>
        /// Signing in needs the Office Communications Server: the server's port is tried, and as no
        /// such server is there (and this stand-in speaks none of its protocol), it fails.
        /// </summary>
        protected override void Establish()
        {
            if (string.IsNullOrEmpty(Settings.ServerFqdn))
            {
                throw new ConnectionFailureException("No server was given and none can be looked up for " + OwnerUri + ".", null);
            }

            try
            {
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(Settings.ServerFqdn, Settings.ServerPort).Wait(10000))
                    {
                        throw new SocketException((int)SocketError.TimedOut);
                    }
                }
            }
            catch (Exception ex)
            {
                Exception inner = ex is AggregateException ? ex.InnerException : ex;
                throw new ConnectionFailureException(string.Format("Unable to connect to the server {0}:{1}. {2}",
                    Settings.ServerFqdn, Settings.ServerPort, inner.Message), inner);
            }

            throw new ConnectionFailureException(string.Format("The server {0}:{1} does not answer as an Office Communications Server.",
                Settings.ServerFqdn, Settings.ServerPort), null);
        }
    }

    public enum ConversationState
    {
        Idle = 0,
        Establishing = 1,
        Active = 2,
        Terminating = 3,
        Terminated = 4
    }

    public class ConversationSettings
    {
        public string Priority { get; set; }
        public string Subject { get; set; }
    }

    public class ConversationParticipant
    {
        public ConversationParticipant(string uri, string displayName)
        {
            Uri = uri;
            DisplayName = displayName;
        }

        public string Uri { get; private set; }
        public string DisplayName { get; private set; }
    }

    public class ParticipantEndpoint
    {
        public ParticipantEndpoint(ConversationParticipant participant)
        {
            Participant = participant;
        }

        public ConversationParticipant Participant { get; private set; }
    }

    public class Conversation
    {
        internal readonly List<Call> m_listCalls = new List<Call>();

        public Conversation(LocalEndpoint endpoint, ConversationSettings settings)
        {
            if (endpoint == null)
            {
                throw new ArgumentNullException("endpoint");
            }
            Endpoint = endpoint;
            Settings = settings ?? new ConversationSettings();
            endpoint.AddConversation(this);
        }

        public Conversation(LocalEndpoint endpoint) : this(endpoint, null) { }

        public LocalEndpoint Endpoint { get; private set; }
        public ConversationSettings Settings { get; private set; }
        public ConversationState State { get; internal set; }

        public ICollection<ConversationParticipant> RemoteParticipants
        {
            get { return new List<ConversationParticipant>(); }
        }

        public ICollection<Call> Calls
        {
            get
            {
                lock (m_listCalls)
                {
                    return m_listCalls.ToList();
                }
            }
        }
    }
}
