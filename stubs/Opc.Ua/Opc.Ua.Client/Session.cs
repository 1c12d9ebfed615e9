// Stands in for the OPC UA .NET SDK's client assembly (Opc.Ua.Client), which no registry serves
// here: a session with an OPC UA server, its subscriptions and monitored items, browsing and the
// type tree, over the text channel of stubs/Opc.Ua/Opc.Ua.Core (UaTcpChannel.cs) to the OPC server
// stand-in (stubs/OpcServerStandIn). Only the members that the OPC connector (098) uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Opc.Ua.Bindings;

namespace Opc.Ua.Client
{
    public delegate void KeepAliveEventHandler(Session session, KeepAliveEventArgs e);
    public delegate void NotificationEventHandler(Session session, NotificationEventArgs e);
    public delegate void PublishErrorEventHandler(Session session, PublishErrorEventArgs e);
    public delegate IUserIdentity RenewUserIdentityEventHandler(Session session, IUserIdentity identity);

    public class KeepAliveEventArgs : EventArgs
    {
        public ServerState CurrentState { get; internal set; }
        public ServiceResult Status { get; internal set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public Subscription Subscription { get; internal set; }
        public NotificationMessage NotificationMessage { get; internal set; }
    }

    public class PublishErrorEventArgs : EventArgs
    {
        public ServiceResult Status { get; internal set; }
    }

    public class Node
    {
        public NodeId NodeId { get; internal set; }
        public NodeClass NodeClass { get; internal set; }
        public QualifiedName BrowseName { get; internal set; }
    }

    public class ReferenceDescription
    {
        public ExpandedNodeId NodeId { get; internal set; }
        public QualifiedName BrowseName { get; internal set; }
        public NodeClass NodeClass { get; internal set; }
    }

    public class ReferenceDescriptionCollection : List<ReferenceDescription> { }

    /// <summary>The server's type hierarchy, asked for on demand.</summary>
    public class TypeTable
    {
        private readonly Session m_session;
        internal TypeTable(Session session) { m_session = session; }

        public NodeId FindSuperType(NodeId typeId)
        {
            string[] fields = m_session.Channel.Call("SUPERTYPE", typeId);
            return fields.Length == 0 || fields[0] == "" ? null : NodeId.Parse(fields[0]);
        }

        public IList<NodeId> FindSubTypes(NodeId typeId) => m_session.Channel.Call("SUBTYPES", typeId).Select(NodeId.Parse).ToList();
    }

    public class Session : IDisposable
    {
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();
        private Timer m_keepAliveTimer;
        private int m_keepAliveInterval = 5000;

        private Session(UaTcpChannel channel, NamespaceTable namespaceUris)
        {
            Channel = channel;
            NamespaceUris = namespaceUris;
            TypeTree = new TypeTable(this);
            channel.Notification += OnNotification;
            channel.Closed += () => RaiseKeepAlive(ServerState.CommunicationFault, StatusCodes.BadConnectionClosed);
            m_keepAliveTimer = new Timer(_ => CheckServerState(), null, m_keepAliveInterval, m_keepAliveInterval);
        }

        internal UaTcpChannel Channel { get; }

        public NamespaceTable NamespaceUris { get; }
        public TypeTable TypeTree { get; }
        public bool Connected => Channel.IsOpen;
        public bool KeepAliveStopped { get; private set; }
        public int OperationTimeout { get => Channel.OperationTimeout; set => Channel.OperationTimeout = value; }

        public int KeepAliveInterval
        {
            get => m_keepAliveInterval;
            set { m_keepAliveInterval = value; m_keepAliveTimer?.Change(value, value); }
        }

        public IEnumerable<Subscription> Subscriptions => m_subscriptions.ToList();
        public int SubscriptionCount => m_subscriptions.Count;

        public event KeepAliveEventHandler KeepAlive;
        public event NotificationEventHandler Notification;
        public event PublishErrorEventHandler PublishError;
        public event RenewUserIdentityEventHandler RenewUserIdentity;
        public event EventHandler SessionClosing;
        public event EventHandler SubscriptionsChanged;

        /// <summary>
        /// Opens the endpoint, checks the server's certificate against the configuration's trust
        /// and activates the session with the user's name and password (anonymous without).
        /// </summary>
        public static Session Create(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
        {
            var description = endpoint.Description;
            if (description.ServerCertificate?.Length > 0)
            {
                var certificate = new X509Certificate2(description.ServerCertificate);
                configuration.CertificateValidator.Validate(certificate);
                if (checkDomain && !certificate.Subject.Contains(endpoint.EndpointUrl.DnsSafeHost))
                    throw new ServiceResultException(StatusCodes.BadCertificateHostNameInvalid, "The server certificate does not name " + endpoint.EndpointUrl.DnsSafeHost + ".");
            }

            var channel = UaTcpChannel.Open(endpoint.EndpointUrl, endpoint.Configuration.OperationTimeout);
            try
            {
                string[] uris = channel.Call("ACTIVATE", sessionName, UserIdentity.GetToken(identity), string.Join(",", preferredLocales ?? new List<string>()));
                return new Session(channel, new NamespaceTable(uris));
            }
            catch
            {
                channel.Dispose();
                throw;
            }
        }

        private void CheckServerState()
        {
            if (!Channel.IsOpen) return;
            try
            {
                var state = (ServerState)Enum.Parse(typeof(ServerState), Channel.Call("STATE")[0]);
                RaiseKeepAlive(state, StatusCodes.Good);
            }
            catch (ServiceResultException ex)
            {
                RaiseKeepAlive(ServerState.Unknown, ex.StatusCode);
            }
        }

        private void RaiseKeepAlive(ServerState state, uint status)
        {
            KeepAliveStopped = state != ServerState.Running;
            KeepAlive?.Invoke(this, new KeepAliveEventArgs { CurrentState = state, Status = new ServiceResult(status) });
        }

        private void OnNotification(string[] fields)
        {
            uint subscriptionId = uint.Parse(fields[1], CultureInfo.InvariantCulture);
            m_subscriptions.FirstOrDefault(s => s.Id == subscriptionId)?.Queue(fields);
        }

        internal void RaiseNotification(Subscription subscription, NotificationMessage message) =>
            Notification?.Invoke(this, new NotificationEventArgs { Subscription = subscription, NotificationMessage = message });

        internal void RaisePublishError(uint status) => PublishError?.Invoke(this, new PublishErrorEventArgs { Status = new ServiceResult(status) });

        public bool AddSubscription(Subscription subscription)
        {
            if (m_subscriptions.Contains(subscription)) return false;
            subscription.Session = this;
            m_subscriptions.Add(subscription);
            SubscriptionsChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool RemoveSubscriptions(IEnumerable<Subscription> subscriptions)
        {
            foreach (var subscription in subscriptions.ToList())
            {
                if (subscription.Created) subscription.Delete(true);
                m_subscriptions.Remove(subscription);
            }
            SubscriptionsChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public DataValue ReadValue(NodeId nodeId)
        {
            string[] fields = Channel.Call("READ", nodeId);
            return new DataValue(new Variant(VariantText.Parse(fields[0])))
            {
                SourceTimestamp = DateTime.Parse(fields[1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
                ServerTimestamp = DateTime.Parse(fields[2], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
            };
        }

        public Node ReadNode(NodeId nodeId)
        {
            string[] fields = Channel.Call("NODE", nodeId);
            return new Node { NodeId = nodeId, NodeClass = (NodeClass)Enum.Parse(typeof(NodeClass), fields[0]), BrowseName = QualifiedName.Parse(fields[1]) };
        }

        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args) =>
            Channel.Call("CALL", new object[] { objectId, methodId }.Concat(args.Select(VariantText.Format)).ToArray()).Select(VariantText.Parse).ToList();

        public void Close()
        {
            SessionClosing?.Invoke(this, EventArgs.Empty);
            m_keepAliveTimer?.Dispose();
            m_keepAliveTimer = null;
            try
            {
                if (Channel.IsOpen) Channel.Call("CLOSE");
            }
            catch (ServiceResultException) { }
            Channel.Dispose();
        }

        public void Dispose()
        {
            m_keepAliveTimer?.Dispose();
            m_keepAliveTimer = null;
            Channel.Dispose();
        }
    }

    public class Browser
    {
        private readonly Session m_session;
        public Browser(Session session) { m_session = session; }

        /// <summary>The node's forward references: each as node id, browse name and node class.</summary>
        public ReferenceDescriptionCollection Browse(NodeId nodeId)
        {
            string[] fields = m_session.Channel.Call("BROWSE", nodeId);
            var references = new ReferenceDescriptionCollection();
            for (int i = 0; i + 2 < fields.Length; i += 3)
                references.Add(new ReferenceDescription
                {
                    NodeId = NodeId.Parse(fields[i]),
                    BrowseName = QualifiedName.Parse(fields[i + 1]),
                    NodeClass = (NodeClass)Enum.Parse(typeof(NodeClass), fields[i + 2])
                });
            return references;
        }
    }
}
