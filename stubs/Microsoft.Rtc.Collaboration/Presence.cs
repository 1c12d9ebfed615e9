// Stands in for the presence part of Microsoft's Unified Communications Managed API (UCMA,
// Microsoft.Rtc.Collaboration.Presence): publishing the endpoint's own presence and subscribing to
// other users' presence, both of which go through the server, so they are refused while the
// endpoint is not signed in (with no server here, always).
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Rtc.Signaling;

namespace Microsoft.Rtc.Collaboration
{
    public enum CollaborationSubscriptionState
    {
        Idle = 0,
        NotInCache = 1,
        Subscribing = 2,
        Subscribed = 3
    }
}

namespace Microsoft.Rtc.Collaboration.Presence
{
    public abstract class PresenceCategory
    {
        public abstract string Name { get; }
    }

    /// <summary>A presence category given by its name and its XML body.</summary>
    public class CustomPresenceCategory : PresenceCategory
    {
        private readonly string m_strName;

        public CustomPresenceCategory(string categoryName, string categoryXml)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                throw new ArgumentException("The category needs a name.", "categoryName");
            }
            // The body must be well-formed XML.
            new XmlDocument().LoadXml(categoryXml);
            m_strName = categoryName;
            CategoryXml = categoryXml;
        }

        public override string Name
        {
            get { return m_strName; }
        }

        public string CategoryXml { get; private set; }
    }

    /// <summary>A category as the server delivers it for a user, with its XML body.</summary>
    public class PresenceCategoryWithMetaData
    {
        private readonly string m_strInnerXml;

        public PresenceCategoryWithMetaData(string name, string innerXml)
        {
            Name = name;
            m_strInnerXml = innerXml;
        }

        public string Name { get; private set; }

        public string CreateInnerDataXml()
        {
            return m_strInnerXml;
        }
    }

    public class RemotePresentityNotificationData
    {
        public RemotePresentityNotificationData(string uri, IEnumerable<PresenceCategoryWithMetaData> categories)
        {
            Uri = uri;
            Categories = new List<PresenceCategoryWithMetaData>(categories);
        }

        public string Uri { get; private set; }
        public ICollection<PresenceCategoryWithMetaData> Categories { get; private set; }
    }

    public class RemotePresenceNotificationEventArgs : EventArgs
    {
        public RemotePresenceNotificationEventArgs(IEnumerable<RemotePresentityNotificationData> notifications)
        {
            Notifications = new List<RemotePresentityNotificationData>(notifications);
        }

        public ICollection<RemotePresentityNotificationData> Notifications { get; private set; }
    }

    public class RemotePresentitySubscriptionTarget
    {
        public RemotePresentitySubscriptionTarget(RealTimeAddress address, string presentityUri)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            Address = address;
        }

        public RealTimeAddress Address { get; private set; }
    }

    internal static class PresenceServer
    {
        internal static void CheckSignedIn(LocalEndpoint endpoint)
        {
            if (endpoint.State != LocalEndpointState.Established)
            {
                throw new InvalidOperationException("The endpoint is not established.");
            }
        }
    }

    public class LocalOwnerPresence
    {
        private readonly LocalEndpoint m_endpoint;

        internal LocalOwnerPresence(LocalEndpoint endpoint)
        {
            m_endpoint = endpoint;
        }

        public IAsyncResult BeginSubscribe(AsyncCallback userCallback, object state)
        {
            PresenceServer.CheckSignedIn(m_endpoint);
            return AsyncOperation.Begin(() => { }, userCallback, state);
        }

        public void EndSubscribe(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public IAsyncResult BeginPublishPresence(IEnumerable<PresenceCategory> categories, AsyncCallback userCallback, object state)
        {
            PresenceServer.CheckSignedIn(m_endpoint);
            return AsyncOperation.Begin(() => { }, userCallback, state);
        }

        public void EndPublishPresence(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public IAsyncResult BeginDeletePresence(IEnumerable<PresenceCategory> categories, AsyncCallback userCallback, object state)
        {
            PresenceServer.CheckSignedIn(m_endpoint);
            return AsyncOperation.Begin(() => { }, userCallback, state);
        }

        public void EndDeletePresence(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }
    }

    public class RemotePresence
    {
        private readonly LocalEndpoint m_endpoint;
        private readonly HashSet<string> m_setTargets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal RemotePresence(LocalEndpoint endpoint)
        {
            m_endpoint = endpoint;
        }

        public event EventHandler<RemotePresenceNotificationEventArgs> PresenceNotificationReceived;

        public CollaborationSubscriptionState GetCurrentSubscriptionState(string uri)
        {
            lock (m_setTargets)
            {
                return m_setTargets.Contains(uri) ? CollaborationSubscriptionState.Subscribed : CollaborationSubscriptionState.NotInCache;
            }
        }

        public IAsyncResult BeginAddTargets(IEnumerable<RemotePresentitySubscriptionTarget> targets, AsyncCallback userCallback, object state)
        {
            PresenceServer.CheckSignedIn(m_endpoint);
            return AsyncOperation.Begin(() =>
            {
                lock (m_setTargets)
                {
                    foreach (RemotePresentitySubscriptionTarget target in targets)
                    {
                        m_setTargets.Add(target.Address.Uri);
                    }
                }
            }, userCallback, state);
        }

        public void EndAddTargets(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public IAsyncResult BeginRemoveAllTargets(AsyncCallback userCallback, object state)
        {
            return AsyncOperation.Begin(() =>
            {
                lock (m_setTargets)
                {
                    m_setTargets.Clear();
                }
            }, userCallback, state);
        }

        public void EndRemoveAllTargets(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }
    }
}
