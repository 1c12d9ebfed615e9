// Stands in for the OPC Classic .NET API's Data Access types (see Opc.cs): a DA server, its
// address space browsing, subscriptions of items and their value changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Da
{
    public delegate void DataChangedEventHandler(object subscriptionHandle, object requestHandle, ItemValueResult[] values);

    public enum serverState { running = 1, failed, noConfig, suspended, test, commFault, unknown }
    public enum browseFilter { all, branch, item }

    public class ServerStatus
    {
        public string VendorInfo { get; set; }
        public string ProductVersion { get; set; }
        public serverState ServerState { get; set; }
        public string StatusInfo { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DateTime CurrentTime { get; set; }
    }

    public class Quality
    {
        public Quality(int code) { Code = code; }
        public int Code { get; }
        public qualityBits QualityBits => (qualityBits)(Code & 0xFC);
        public limitBits LimitBits => (limitBits)(Code & 0x03);
        public byte VendorBits => (byte)(Code >> 8);
        public static readonly Quality Good = new Quality(0xC0);
        public override string ToString() => QualityBits + (LimitBits == limitBits.none ? "" : "[" + LimitBits + "]");
    }

    public enum qualityBits { bad = 0x00, badConfigurationError = 0x04, badNotConnected = 0x08, badDeviceFailure = 0x0C, uncertain = 0x40, good = 0xC0 }
    public enum limitBits { none = 0, low = 1, high = 2, constant = 3 }

    public struct PropertyID
    {
        public PropertyID(int code, string name) { Code = code; Name = new System.Xml.XmlQualifiedName(name); }
        public int Code { get; }
        public System.Xml.XmlQualifiedName Name { get; }
    }

    public class ItemProperty
    {
        public PropertyID ID { get; set; }
        public string Description { get; set; }
        public object Value { get; set; }
        public ResultID ResultID { get; set; }
    }

    public class BrowseElement
    {
        public string Name { get; set; }
        public string ItemName { get; set; }
        public string ItemPath { get; set; }
        public bool IsItem { get; set; }
        public bool HasChildren { get; set; }
        public ItemProperty[] Properties { get; set; } = new ItemProperty[0];
    }

    public class BrowseFilters
    {
        public browseFilter BrowseFilter { get; set; }
        public string ElementNameFilter { get; set; }
        public int MaxElementsReturned { get; set; }
        public bool ReturnAllProperties { get; set; }
        public bool ReturnPropertyValues { get; set; }
    }

    /// <summary>Where a browse left off; the stand-in server answers every browse whole.</summary>
    public class BrowsePosition : IDisposable
    {
        public void Dispose() { }
    }

    public class Item : ItemIdentifier
    {
        public Item() { }
        public Item(ItemIdentifier item) : base(item) { }
    }

    public class ItemResult : Item
    {
        public ItemResult(ItemIdentifier item) : base(item) { }
        public ResultID ResultID { get; set; } = ResultID.S_OK;
        public string DiagnosticInfo { get; set; }
    }

    public class ItemValueResult : ItemIdentifier
    {
        public ItemValueResult() { }
        public ItemValueResult(ItemIdentifier item) : base(item) { }
        public object Value { get; set; }
        public Quality Quality { get; set; }
        public bool QualitySpecified { get; set; }
        public DateTime Timestamp { get; set; }
        public bool TimestampSpecified { get; set; }
        public ResultID ResultID { get; set; } = ResultID.S_OK;
        public string DiagnosticInfo { get; set; }
    }

    public class SubscriptionState
    {
        public string Name { get; set; }
        public object ClientHandle { get; set; }
        public object ServerHandle { get; set; }
        public bool Active { get; set; }
        public int UpdateRate { get; set; }
        public int KeepAlive { get; set; }
        public float Deadband { get; set; }
        public string Locale { get; set; }
    }

    public interface IServer : Opc.IServer
    {
        ServerStatus GetStatus();
        BrowseElement[] Browse(ItemIdentifier itemId, BrowseFilters filters, out BrowsePosition position);
        ISubscription CreateSubscription(SubscriptionState state);
        void CancelSubscription(ISubscription subscription);
    }

    public interface ISubscription : IDisposable
    {
        event DataChangedEventHandler DataChanged;
        SubscriptionState GetState();
        ItemResult[] AddItems(Item[] items);
        IdentifiedResult[] RemoveItems(ItemIdentifier[] items);
        ItemValueResult[] Read(Item[] items);
        void Refresh();
    }

    public class SubscriptionCollection : List<Subscription> { }

    public class Server : Opc.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url) { }

        public SubscriptionCollection Subscriptions { get; } = new SubscriptionCollection();
        public int Filters { get; set; }

        public ServerStatus GetStatus() => Instance<IServer>().GetStatus();

        public BrowseElement[] Browse(ItemIdentifier itemId, BrowseFilters filters, out BrowsePosition position) =>
            Instance<IServer>().Browse(itemId, filters, out position);

        public BrowseElement[] BrowseNext(ref BrowsePosition position)
        {
            position = null;
            return new BrowseElement[0];
        }

        public ISubscription CreateSubscription(SubscriptionState state) => Instance<IServer>().CreateSubscription(state);

        public void CancelSubscription(ISubscription subscription)
        {
            Subscriptions.RemoveAll(s => s.Instance == subscription);
            Instance<IServer>().CancelSubscription(subscription);
        }
    }

    public class Subscription : IDisposable
    {
        private readonly Server m_server;
        private readonly List<Item> m_items = new List<Item>();

        public Subscription(Server server, ISubscription subscription)
        {
            m_server = server;
            Instance = subscription;
            server.Subscriptions.Add(this);
            subscription.DataChanged += (s, r, values) => DataChanged?.Invoke(s, r, values);
        }

        internal ISubscription Instance { get; }
        public string Name => Instance.GetState().Name;
        public object ClientHandle => Instance.GetState().ClientHandle;
        public Item[] Items => m_items.ToArray();

        public event DataChangedEventHandler DataChanged;

        public SubscriptionState GetState() => Instance.GetState();

        /// <summary>Adds the items the server knows; the others come back with their failure.</summary>
        public ItemResult[] AddItems(Item[] items)
        {
            ItemResult[] results = Instance.AddItems(items);
            m_items.AddRange(results.Where(r => r.ResultID.Succeeded()).Select(r => items.First(i => i.ItemName == r.ItemName)));
            return results;
        }

        public IdentifiedResult[] RemoveItems(ItemIdentifier[] items)
        {
            m_items.RemoveAll(i => items.Any(r => r.ItemName == i.ItemName));
            return Instance.RemoveItems(items);
        }

        public ItemValueResult[] Read(Item[] items) => Instance.Read(items);
        public void Refresh() => Instance.Refresh();

        public void Dispose()
        {
            m_server.Subscriptions.Remove(this);
            Instance.Dispose();
        }
    }
}
