// Stands in for the OPC Classic .NET API's Alarms and Events types (see Opc.cs): an AE server, its
// categories, attributes, areas and sources, event subscriptions and condition acknowledgement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Opc.Ae
{
    public delegate void EventChangedEventHandler(EventNotification[] notifications, bool refresh, bool lastRefresh);

    [Flags]
    public enum EventType { Simple = 1, Tracking = 2, Condition = 4, All = 7 }

    [Flags]
    public enum FilterType { Event = 1, Category = 2, Severity = 4, Area = 8, Source = 16, All = 0xFFFF }

    public enum BrowseType { Area, Source }

    public enum ServerState { Running = 1, Failed, NoConfig, Suspended, Test, CommFault, Unknown }

    [Flags]
    public enum ConditionState { Enabled = 1, Active = 2, Acknowledged = 4 }

    public class ServerStatus
    {
        public string VendorInfo { get; set; }
        public string ProductVersion { get; set; }
        public ServerState ServerState { get; set; }
        public string StatusInfo { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DateTime CurrentTime { get; set; }
    }

    public class Category
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class Attribute
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Type DataType { get; set; } = typeof(string);
    }

    public class AttributeValue
    {
        public int ID { get; set; }
        public object Value { get; set; }
        public ResultID ResultID { get; set; }
    }

    public class Condition
    {
        public int State { get; set; }
        public string ActiveSubCondition { get; set; }
        public int Severity { get; set; }
        public string Message { get; set; }
        public DateTime ConditionLastActive { get; set; }
        public DateTime LastAckTime { get; set; }
        public string AcknowledgerID { get; set; }
        public string Comment { get; set; }
        public AttributeValue[] Attributes { get; set; } = new AttributeValue[0];
    }

    public class AttributeValueCollection : List<object> { }

    public class EventNotification
    {
        public object ClientHandle { get; set; }
        public string SourceID { get; set; }
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public EventType EventType { get; set; }
        public int EventCategory { get; set; }
        public int Severity { get; set; }
        public string ConditionName { get; set; }
        public string SubConditionName { get; set; }
        public int ChangeMask { get; set; }
        public int NewState { get; set; }
        public Opc.Da.Quality Quality { get; set; } = Opc.Da.Quality.Good;
        public bool AckRequired { get; set; }
        public DateTime ActiveTime { get; set; }
        public int Cookie { get; set; }
        public string ActorID { get; set; }
        public AttributeValueCollection Attributes { get; } = new AttributeValueCollection();
    }

    public class EventAcknowledgement
    {
        public EventAcknowledgement() { }

        public EventAcknowledgement(EventNotification notification)
        {
            SourceName = notification.SourceID;
            ConditionName = notification.ConditionName;
            ActiveTime = notification.ActiveTime;
            Cookie = notification.Cookie;
        }

        public string SourceName { get; set; }
        public string ConditionName { get; set; }
        public DateTime ActiveTime { get; set; }
        public int Cookie { get; set; }
    }

    public class BrowseElement
    {
        public string Name { get; set; }
        public string QualifiedName { get; set; }
        public BrowseType NodeType { get; set; }
    }

    public interface IBrowsePosition : IDisposable { }

    public class SubscriptionState
    {
        public string Name { get; set; }
        public object ClientHandle { get; set; }
        public bool Active { get; set; }
        public int BufferTime { get; set; }
        public int MaxSize { get; set; }
        public int KeepAlive { get; set; }
    }

    public class SubscriptionFilters
    {
        public int EventTypes { get; set; } = (int)EventType.All;
        public int HighSeverity { get; set; } = 1000;
        public int LowSeverity { get; set; } = 1;
        public List<int> Categories { get; } = new List<int>();
        public List<string> Areas { get; } = new List<string>();
        public List<string> Sources { get; } = new List<string>();
    }

    public interface IServer : Opc.IServer
    {
        ServerStatus GetStatus();
        ISubscription CreateSubscription(SubscriptionState state);
        int QueryAvailableFilters();
        Category[] QueryEventCategories(int eventType);
        string[] QueryConditionNames(int eventCategory);
        string[] QuerySubConditionNames(string conditionName);
        string[] QueryConditionNames(string sourceName);
        Attribute[] QueryEventAttributes(int eventCategory);
        BrowseElement[] Browse(string areaId, BrowseType browseType, string browseFilter);
        Condition GetConditionState(string sourceName, string conditionName, int[] attributeIDs);
        ResultID[] AcknowledgeCondition(string acknowledgerID, string comment, EventAcknowledgement[] conditions);
    }

    public interface ISubscription : IDisposable
    {
        event EventChangedEventHandler EventChanged;
        SubscriptionState GetState();
        void SetFilters(SubscriptionFilters filters);
        void SelectReturnedAttributes(int eventCategory, int[] attributeIDs);
        void Refresh();
        void CancelRefresh();
    }

    public class SubscriptionCollection : List<Subscription> { }

    public class Server : Opc.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url) { }

        public SubscriptionCollection Subscriptions { get; } = new SubscriptionCollection();
        public int AvailableFilters { get; private set; }

        public ServerStatus GetStatus() => Instance<IServer>().GetStatus();
        public ISubscription CreateSubscription(SubscriptionState state) => Instance<IServer>().CreateSubscription(state);
        public int QueryAvailableFilters() => AvailableFilters = Instance<IServer>().QueryAvailableFilters();
        public Category[] QueryEventCategories(int eventType) => Instance<IServer>().QueryEventCategories(eventType);
        public string[] QueryConditionNames(int eventCategory) => Instance<IServer>().QueryConditionNames(eventCategory);
        public string[] QueryConditionNames(string sourceName) => Instance<IServer>().QueryConditionNames(sourceName);
        public string[] QuerySubConditionNames(string conditionName) => Instance<IServer>().QuerySubConditionNames(conditionName);
        public Attribute[] QueryEventAttributes(int eventCategory) => Instance<IServer>().QueryEventAttributes(eventCategory);

        /// <summary>Browses at most maxElements at once; position is set when more remain.</summary>
        public BrowseElement[] Browse(string areaId, BrowseType browseType, string browseFilter, int maxElements, out IBrowsePosition position)
        {
            position = null;
            return Instance<IServer>().Browse(areaId, browseType, browseFilter);
        }

        public BrowseElement[] BrowseNext(int maxElements, ref IBrowsePosition position)
        {
            position = null;
            return new BrowseElement[0];
        }

        public Condition GetConditionState(string sourceName, string conditionName, int[] attributeIDs) =>
            Instance<IServer>().GetConditionState(sourceName, conditionName, attributeIDs);

        public ResultID[] AcknowledgeCondition(string acknowledgerID, string comment, EventAcknowledgement[] conditions) =>
            Instance<IServer>().AcknowledgeCondition(acknowledgerID, comment, conditions);
    }

    public class Subscription : IDisposable
    {
        private readonly Server m_server;

        public Subscription(Server server, ISubscription subscription, SubscriptionState state)
        {
            m_server = server;
            Instance = subscription;
            Name = state?.Name;
            server.Subscriptions.Add(this);
            subscription.EventChanged += (notifications, refresh, lastRefresh) => EventChanged?.Invoke(notifications, refresh, lastRefresh);
        }

        internal ISubscription Instance { get; }
        public string Name { get; }

        public event EventChangedEventHandler EventChanged;

        public void SetFilters(SubscriptionFilters filters) => Instance.SetFilters(filters);
        public void SelectReturnedAttributes(int eventCategory, int[] attributeIDs) => Instance.SelectReturnedAttributes(eventCategory, attributeIDs);
        public void Refresh() => Instance.Refresh();
        public void CancelRefresh() => Instance.CancelRefresh();

        public void Dispose()
        {
            m_server.Subscriptions.Remove(this);
            Instance.Dispose();
        }
    }
}
