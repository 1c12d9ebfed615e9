// Stands in for the OPC Classic .NET API's COM wrapper (see Connection.cs): the Data Access and
// Alarms and Events servers and their subscriptions, each call one request to the server stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Opc;

namespace OpcCom
{
    public abstract class ServerBase : Opc.IServer
    {
        private static int s_lastHandle;

        internal ServerBase(Connection connection)
        {
            Connection = connection;
            connection.Lost += reason => ServerShutdown?.Invoke(reason);
        }

        internal Connection Connection { get; }
        internal static int NextHandle() => Interlocked.Increment(ref s_lastHandle);

        public event ServerShutdownEventHandler ServerShutdown;

        public string GetLocale() => CultureInfo.CurrentCulture.Name;
        public string[] GetSupportedLocales() => new[] { CultureInfo.CurrentCulture.Name };
        public string GetErrorText(string locale, ResultID resultId) => Connection.Ask("ERRORTEXT", resultId.Name?.Name ?? resultId.Code.ToString(CultureInfo.InvariantCulture))[0];

        public void Dispose() => Connection.Dispose();

        /// <summary>The server's state, vendor, version, start time and current time.</summary>
        internal T Status<T>(string command, Func<string, string, string, DateTime, DateTime, T> make)
        {
            string[] f = Connection.Ask(command);
            return make(f[0], f[1], f[2], Connection.ParseTime(f[3]), Connection.ParseTime(f[4]));
        }

        internal static Dictionary<string, string> Fields(IEnumerable<string> pairs) =>
            pairs.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(kv => kv[0], kv => kv.Length > 1 ? kv[1] : "");
    }
}

namespace OpcCom.Da
{
    using Opc.Da;

    public class Server : ServerBase, IServer
    {
        internal Server(Connection connection) : base(connection) { }

        public ServerStatus GetStatus() => Status("DA.STATUS", (state, vendor, version, start, now) => new ServerStatus
        {
            ServerState = (serverState)Enum.Parse(typeof(serverState), state), VendorInfo = vendor, ProductVersion = version, StartTime = start, CurrentTime = now, LastUpdateTime = now
        });

        /// <summary>The branch's children, four fields each: name, item name, is item, has children.</summary>
        public BrowseElement[] Browse(ItemIdentifier itemId, BrowseFilters filters, out BrowsePosition position)
        {
            position = null;
            string[] f = Connection.Ask("DA.BROWSE", itemId?.ItemName ?? "");
            var elements = new List<BrowseElement>();
            for (int i = 0; i + 3 < f.Length; i += 4)
            {
                var element = new BrowseElement { Name = f[i], ItemName = f[i + 1], IsItem = f[i + 2] == "1", HasChildren = f[i + 3] == "1" };
                if (filters == null || filters.BrowseFilter == browseFilter.all || (filters.BrowseFilter == browseFilter.item) == element.IsItem)
                    elements.Add(element);
            }
            return elements.ToArray();
        }

        public ISubscription CreateSubscription(SubscriptionState state) => new Subscription(this, state);

        public void CancelSubscription(ISubscription subscription) => subscription.Dispose();
    }

    public class Subscription : ISubscription
    {
        private readonly Server m_server;
        private readonly SubscriptionState m_state;
        private readonly int m_handle = ServerBase.NextHandle();
        private readonly Dictionary<string, Item> m_items = new Dictionary<string, Item>();

        internal Subscription(Server server, SubscriptionState state)
        {
            m_server = server;
            m_state = state;
            server.Connection.Pushed += OnPushed;
            server.Connection.Ask("DA.SUBSCRIBE", m_handle, state.UpdateRate, state.Deadband.ToString(CultureInfo.InvariantCulture));
        }

        public event DataChangedEventHandler DataChanged;

        public SubscriptionState GetState() => m_state;

        public ItemResult[] AddItems(Item[] items) => items.Select(item =>
        {
            var result = new ItemResult(item);
            try
            {
                result.ServerHandle = m_server.Connection.Ask("DA.ADD", m_handle, item.ItemName)[0];
                lock (m_items) m_items[item.ItemName] = item;
            }
            catch (ResultIDException ex)
            {
                result.ResultID = ex.Result;
                result.DiagnosticInfo = ex.Message;
            }
            return result;
        }).ToArray();

        public IdentifiedResult[] RemoveItems(ItemIdentifier[] items) => items.Select(item =>
        {
            m_server.Connection.Ask("DA.REMOVE", m_handle, item.ItemName);
            lock (m_items) m_items.Remove(item.ItemName);
            return new IdentifiedResult(item);
        }).ToArray();

        public ItemValueResult[] Read(Item[] items) => items.Select(item => ValueResult(item, m_server.Connection.Ask("DA.READ", item.ItemName))).ToArray();

        /// <summary>The server sends every item's current value as a data change.</summary>
        public void Refresh() => m_server.Connection.Ask("DA.REFRESH", m_handle);

        /// <summary>"DA.DATA handle itemName value quality time".</summary>
        private void OnPushed(string[] f)
        {
            if (f[0] != "DA.DATA" || f[1] != m_handle.ToString(CultureInfo.InvariantCulture)) return;
            Item item;
            lock (m_items)
                if (!m_items.TryGetValue(f[2], out item)) return;
            DataChanged?.Invoke(m_state.ClientHandle, null, new[] { ValueResult(item, f.Skip(3).ToArray()) });
        }

        private static ItemValueResult ValueResult(Item item, string[] f) => new ItemValueResult(item)
        {
            Value = Connection.ParseValue(f[0]),
            Quality = new Quality(int.Parse(f[1], CultureInfo.InvariantCulture)),
            QualitySpecified = true,
            Timestamp = Connection.ParseTime(f[2]),
            TimestampSpecified = true
        };

        public void Dispose()
        {
            m_server.Connection.Pushed -= OnPushed;
            if (m_server.Connection.Open) m_server.Connection.Ask("DA.UNSUBSCRIBE", m_handle);
        }
    }
}

namespace OpcCom.Ae
{
    using Opc.Ae;

    public class Server : ServerBase, IServer
    {
        internal Server(Connection connection) : base(connection) { }

        public ServerStatus GetStatus() => Status("AE.STATUS", (state, vendor, version, start, now) => new ServerStatus
        {
            ServerState = (ServerState)Enum.Parse(typeof(ServerState), state), VendorInfo = vendor, ProductVersion = version, StartTime = start, CurrentTime = now, LastUpdateTime = now
        });

        public ISubscription CreateSubscription(SubscriptionState state) => new Subscription(this, state);

        public int QueryAvailableFilters() => int.Parse(Connection.Ask("AE.FILTERS")[0], CultureInfo.InvariantCulture);

        public Category[] QueryEventCategories(int eventType) =>
            Pairs(Connection.Ask("AE.CATEGORIES", eventType)).Select(p => new Category { ID = int.Parse(p.Key, CultureInfo.InvariantCulture), Name = p.Value }).ToArray();

        public string[] QueryConditionNames(int eventCategory) => Connection.Ask("AE.CONDITIONS", "category", eventCategory);
        public string[] QueryConditionNames(string sourceName) => Connection.Ask("AE.CONDITIONS", "source", sourceName);
        public string[] QuerySubConditionNames(string conditionName) => Connection.Ask("AE.SUBCONDITIONS", conditionName);

        public Opc.Ae.Attribute[] QueryEventAttributes(int eventCategory) =>
            Pairs(Connection.Ask("AE.ATTRIBUTES", eventCategory)).Select(p => new Opc.Ae.Attribute { ID = int.Parse(p.Key, CultureInfo.InvariantCulture), Name = p.Value }).ToArray();

        public BrowseElement[] Browse(string areaId, BrowseType browseType, string browseFilter) =>
            Pairs(Connection.Ask("AE.BROWSE", areaId ?? "", browseType)).Select(p => new BrowseElement { Name = p.Key, QualifiedName = p.Value, NodeType = browseType }).ToArray();

        public Condition GetConditionState(string sourceName, string conditionName, int[] attributeIDs)
        {
            var f = Fields(Connection.Ask("AE.CONDITION", sourceName, conditionName));
            return new Condition
            {
                State = int.Parse(f["NewState"], CultureInfo.InvariantCulture),
                ActiveSubCondition = f["SubConditionName"],
                Severity = int.Parse(f["Severity"], CultureInfo.InvariantCulture),
                Message = f["Message"],
                ConditionLastActive = Connection.ParseTime(f["ActiveTime"])
            };
        }

        /// <summary>Each acknowledgement's result: S_OK, S_ALREADYACKED or the server's failure.</summary>
        public ResultID[] AcknowledgeCondition(string acknowledgerID, string comment, EventAcknowledgement[] conditions) =>
            conditions.Select(c =>
            {
                try
                {
                    return ResultID.Parse(Connection.Ask("AE.ACK", c.SourceName, c.ConditionName, c.Cookie, acknowledgerID, comment)[0]);
                }
                catch (ResultIDException ex)
                {
                    return ex.Result;
                }
            }).ToArray();

        private static IEnumerable<KeyValuePair<string, string>> Pairs(string[] f)
        {
            for (int i = 0; i + 1 < f.Length; i += 2)
                yield return new KeyValuePair<string, string>(f[i], f[i + 1]);
        }
    }

    public class Subscription : ISubscription
    {
        private readonly Server m_server;
        private readonly SubscriptionState m_state;
        private readonly int m_handle = ServerBase.NextHandle();
        private readonly Dictionary<int, int[]> m_attributes = new Dictionary<int, int[]>();

        internal Subscription(Server server, SubscriptionState state)
        {
            m_server = server;
            m_state = state;
            server.Connection.Pushed += OnPushed;
            server.Connection.Ask("AE.SUBSCRIBE", m_handle, state.Active ? 1 : 0);
        }

        public event EventChangedEventHandler EventChanged;

        public SubscriptionState GetState() => m_state;

        public void SetFilters(SubscriptionFilters filters) =>
            m_server.Connection.Ask("AE.FILTER", m_handle, filters.EventTypes, filters.LowSeverity, filters.HighSeverity,
                string.Join(",", filters.Categories), string.Join(",", filters.Areas), string.Join(",", filters.Sources));

        public void SelectReturnedAttributes(int eventCategory, int[] attributeIDs)
        {
            lock (m_attributes) m_attributes[eventCategory] = attributeIDs;
        }

        /// <summary>The server sends every active or unacknowledged condition again, the last one marked.</summary>
        public void Refresh() => m_server.Connection.Ask("AE.REFRESH", m_handle);

        public void CancelRefresh() { }

        /// <summary>"AE.EVENT handle refresh lastRefresh Name=value..." with attributes as "attr.ID=value".</summary>
        private void OnPushed(string[] f)
        {
            if (f[0] != "AE.EVENT" || f[1] != m_handle.ToString(CultureInfo.InvariantCulture)) return;
            var values = ServerBase.Fields(f.Skip(4));
            var notification = new EventNotification
            {
                ClientHandle = m_state.ClientHandle,
                SourceID = values["Source"],
                Time = Connection.ParseTime(values["Time"]),
                Message = values["Message"],
                EventType = (EventType)int.Parse(values["EventType"], CultureInfo.InvariantCulture),
                EventCategory = int.Parse(values["EventCategory"], CultureInfo.InvariantCulture),
                Severity = int.Parse(values["Severity"], CultureInfo.InvariantCulture),
                ConditionName = values["ConditionName"],
                SubConditionName = values["SubConditionName"],
                ChangeMask = int.Parse(values["ChangeMask"], CultureInfo.InvariantCulture),
                NewState = int.Parse(values["NewState"], CultureInfo.InvariantCulture),
                AckRequired = values["AckRequired"] == "1",
                ActiveTime = Connection.ParseTime(values["ActiveTime"]),
                Cookie = int.Parse(values["Cookie"], CultureInfo.InvariantCulture),
                ActorID = values["ActorID"]
            };
            int[] selected;
            lock (m_attributes)
                m_attributes.TryGetValue(notification.EventCategory, out selected);
            foreach (int id in selected ?? new int[0])
                notification.Attributes.Add(values.TryGetValue("attr." + id, out string v) ? Connection.ParseValue(v) : null);
            EventChanged?.Invoke(new[] { notification }, f[2] == "1", f[3] == "1");
        }

        public void Dispose()
        {
            m_server.Connection.Pushed -= OnPushed;
            if (m_server.Connection.Open) m_server.Connection.Ask("AE.UNSUBSCRIBE", m_handle);
        }
    }
}
