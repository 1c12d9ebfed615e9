// A plain stand-in for an OPC server, a device's server that can't be had here. It serves the OPC UA
// client stand-in (stubs/Opc.Ua) on opc.tcp://127.0.0.1:4840 and the OPC Classic one
// (stubs/OpcNetApi, DA server "OpcServerStandIn.DA.1", AE server "OpcServerStandIn.AE.1") on
// 127.0.0.1:4841, over the text lines those stand-ins speak. Nodes, items, their values and events
// are typed into it, one a line ("help" lists the commands); it samples, filters and pushes them
// to the subscriptions as an OPC server would.
//   mono OpcServerStandIn.exe [UA port] [Classic port]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Opc.Ua;
using Opc.Ua.Bindings;

namespace OpcServerStandIn
{
    internal class UaNode
    {
        public NodeId Id;
        public NodeClass NodeClass;
        public QualifiedName BrowseName;
        public object Value;
        public DateTime SourceTime = DateTime.UtcNow;
        public NodeId SuperType;
        public readonly List<NodeId> Children = new List<NodeId>();
    }

    internal class Monitor
    {
        public Client Client;
        public string Subscription, Handle;
        public NodeId Node;
        public bool Events;
        public List<NodeId> EventTypes = new List<NodeId>();
        public DeadbandType DeadbandType;
        public double Deadband;
        public object LastSent;
    }

    internal class DaItem
    {
        public string Name;
        public object Value;
        public int Quality = 0xC0;
        public DateTime Time = DateTime.UtcNow;
    }

    internal class AeCondition
    {
        public string Source, Name, SubCondition, Message;
        public int Severity, Cookie, State, ChangeMask, Category = 1;
        public DateTime ActiveTime, Time;
        public string Acknowledger = "";
    }

    internal class AeSubscription
    {
        public Client Client;
        public string Handle;
        public int EventTypes = 7, Low = 1, High = 1000;
        public List<string> Sources = new List<string>();
    }

    internal class Client
    {
        private readonly StreamWriter m_out;

        public Client(TcpClient tcp) { m_out = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" }; }

        public void Send(IEnumerable<object> fields)
        {
            lock (m_out)
            {
                try { m_out.WriteLine(UaTcpChannel.Join(fields)); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }
    }

    /// <summary>A request the server refuses: its status code (UA) or result name (Classic).</summary>
    internal class Refused : Exception
    {
        public Refused(string code, string message) : base(message) { Code = code; }
        public string Code { get; }
    }

    internal static class Program
    {
        private const string DaServerName = "OpcServerStandIn.DA.1", AeServerName = "OpcServerStandIn.AE.1";
        private static readonly object s_lock = new object();
        private static readonly Dictionary<NodeId, UaNode> s_nodes = new Dictionary<NodeId, UaNode>();
        private static readonly List<Monitor> s_monitors = new List<Monitor>();
        private static readonly Dictionary<string, DaItem> s_items = new Dictionary<string, DaItem>();
        private static readonly List<AeCondition> s_conditions = new List<AeCondition>();
        private static readonly List<AeSubscription> s_aeSubscriptions = new List<AeSubscription>();
        private static readonly Dictionary<Tuple<Client, string>, List<string>> s_daSubscriptions = new Dictionary<Tuple<Client, string>, List<string>>();
        private static readonly string[] s_namespaces = { "http://opcfoundation.org/UA/", "urn:OpcServerStandIn", "urn:OpcServerStandIn:Plant" };
        private static readonly DateTime s_start = DateTime.UtcNow;
        private static int s_nextSubscription, s_nextCookie;
        private static int s_uaPort;
        private static string s_certificate;

        private static int Main(string[] args)
        {
            s_uaPort = args.Length > 0 ? int.Parse(args[0]) : 4840;
            int classicPort = args.Length > 1 ? int.Parse(args[1]) : 4841;
            s_certificate = Convert.ToBase64String(CertificateFactory.CreateCertificate("urn:OpcServerStandIn", "OpcServerStandIn", "CN=OpcServerStandIn, DC=" + Dns.GetHostName(), null, 1024, 12).RawData);
            AddTypes();
            Listen(s_uaPort, HandleUa);
            Listen(classicPort, HandleClassic);
            Console.WriteLine("OPC server stand-in: UA on opc.tcp://127.0.0.1:{0}, DA {1} and AE {2} on 127.0.0.1:{3}. Type \"help\" for the commands.", s_uaPort, DaServerName, AeServerName, classicPort);

            for (string line = Console.In.ReadLine(); line != null; line = Console.In.ReadLine())
            {
                if (line.Trim().Length == 0) continue;
                try
                {
                    lock (s_lock) Console.WriteLine(Command(line.Trim()));
                }
                catch (Exception ex) when (ex is Refused || ex is FormatException || ex is ServiceResultException || ex is ArgumentException || ex is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + ex.Message);
                }
            }
            // Without a console (started in the background) the server keeps serving.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void AddTypes()
        {
            var baseEvent = Add(ObjectTypeIds.BaseEventType, NodeClass.ObjectType, "BaseEventType", null);
            foreach (var (id, name, value) in new (uint, string, object)[] { (2042, "EventId", new byte[0]), (2043, "EventType", NodeId.Null), (2044, "SourceNode", NodeId.Null),
                (2045, "SourceName", ""), (2046, "Time", DateTime.MinValue), (2047, "ReceiveTime", DateTime.MinValue), (2050, "Message", new LocalizedText("")), (2051, "Severity", (ushort)0) })
                baseEvent.Children.Add(Add(new NodeId(id, 0), NodeClass.Variable, name, value).Id);
            Add(ObjectTypeIds.ConditionType, NodeClass.ObjectType, "ConditionType", null).SuperType = baseEvent.Id;
            Add(ObjectIds.Server, NodeClass.Object, "Server", null);
        }

        private static UaNode Add(NodeId id, NodeClass nodeClass, string browseName, object value)
        {
            var node = new UaNode { Id = id, NodeClass = nodeClass, BrowseName = new QualifiedName(browseName, id.NamespaceIndex), Value = value };
            s_nodes[id] = node;
            return node;
        }

        private static void Listen(int port, Func<Client, string, string[], IEnumerable<object>> handler)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp, handler)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Answers each request line with OK and the handler's fields, or BAD and the refusal.</summary>
        private static void Serve(TcpClient tcp, Func<Client, string, string[], IEnumerable<object>> handler)
        {
            var client = new Client(tcp);
            try
            {
                var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    string[] f = UaTcpChannel.Split(line);
                    IEnumerable<object> answer;
                    try
                    {
                        lock (s_lock) answer = new object[] { f[0], "OK" }.Concat(handler(client, f[1], f.Skip(2).ToArray()).ToList());
                    }
                    catch (Refused ex)
                    {
                        answer = new object[] { f[0], "BAD", ex.Code, ex.Message };
                    }
                    catch (Exception ex) when (ex is FormatException || ex is KeyNotFoundException || ex is InvalidOperationException || ex is IndexOutOfRangeException || ex is ArgumentException)
                    {
                        answer = new object[] { f[0], "BAD", handler == HandleUa ? StatusCodes.BadUnexpectedError.ToString("X8") : "E_FAIL", ex.Message };
                    }
                    client.Send(answer);
                }
            }
            catch (IOException) { }
            lock (s_lock)
            {
                s_monitors.RemoveAll(m => m.Client == client);
                s_aeSubscriptions.RemoveAll(s => s.Client == client);
                foreach (var key in s_daSubscriptions.Keys.Where(k => k.Item1 == client).ToList()) s_daSubscriptions.Remove(key);
            }
            tcp.Close();
        }

        private static UaNode Node(string id)
        {
            NodeId nodeId;
            try { nodeId = NodeId.Parse(id); }
            catch (ServiceResultException) { throw new Refused(StatusCodes.BadNodeIdInvalid.ToString("X8"), "Invalid node id: " + id); }
            if (!s_nodes.TryGetValue(nodeId, out UaNode node))
                throw new Refused(StatusCodes.BadNodeIdUnknown.ToString("X8"), "The node " + id + " is unknown.");
            return node;
        }

        private static IEnumerable<object> HandleUa(Client client, string command, string[] a)
        {
            switch (command)
            {
                case "ENDPOINTS":
                    return new object[] { "opc.tcp://" + Dns.GetHostName() + ":" + s_uaPort, MessageSecurityMode.None, 0, s_certificate };
                case "ACTIVATE":
                case "STATE":
                    return command == "STATE" ? new object[] { ServerState.Running } : s_namespaces;
                case "READ":
                {
                    var node = Node(a[0]);
                    if (node.NodeClass != NodeClass.Variable) throw new Refused(StatusCodes.BadAttributeIdInvalid.ToString("X8"), a[0] + " has no value.");
                    return new object[] { VariantText.Format(node.Value), node.SourceTime.ToString("o"), DateTime.UtcNow.ToString("o") };
                }
                case "NODE":
                {
                    var node = Node(a[0]);
                    return new object[] { node.NodeClass, node.BrowseName };
                }
                case "BROWSE":
                    return Node(a[0]).Children.SelectMany(c => new object[] { c, s_nodes[c].BrowseName, s_nodes[c].NodeClass });
                case "SUPERTYPE":
                    return new object[] { Node(a[0]).SuperType?.ToString() ?? "" };
                case "SUBTYPES":
                    return s_nodes.Values.Where(n => n.SuperType == NodeId.Parse(a[0])).Select(n => (object)n.Id);
                case "CALL":
                    Node(a[0]);
                    return new object[0];
                case "SUBSCRIBE":
                    return new object[] { ++s_nextSubscription };
                case "UNSUBSCRIBE":
                    s_monitors.RemoveAll(m => m.Client == client && m.Subscription == a[0]);
                    return new object[0];
                case "MONITOR":
                {
                    // sub handle node attribute VALUE deadbandType deadband | EVENTS types
                    var node = Node(a[2]);
                    var monitor = new Monitor { Client = client, Subscription = a[0], Handle = a[1], Node = node.Id, Events = a[4] == "EVENTS" };
                    if (monitor.Events)
                        monitor.EventTypes = a[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(NodeId.Parse).ToList();
                    else if (node.NodeClass != NodeClass.Variable)
                        throw new Refused(StatusCodes.BadAttributeIdInvalid.ToString("X8"), a[2] + " has no value.");
                    else
                    {
                        monitor.DeadbandType = (DeadbandType)Enum.Parse(typeof(DeadbandType), a[5]);
                        monitor.Deadband = double.Parse(a[6], CultureInfo.InvariantCulture);
                    }
                    s_monitors.Add(monitor);
                    if (!monitor.Events) Sample(monitor, node);
                    return new object[0];
                }
                case "UNMONITOR":
                    s_monitors.RemoveAll(m => m.Client == client && m.Subscription == a[0] && m.Handle == a[1]);
                    return new object[0];
                case "CLOSE":
                    s_monitors.RemoveAll(m => m.Client == client);
                    return new object[0];
            }
            throw new Refused(StatusCodes.BadUnexpectedError.ToString("X8"), "Unknown request " + command);
        }

        /// <summary>Sends the node's value when it moved past the item's absolute deadband.</summary>
        private static void Sample(Monitor monitor, UaNode node)
        {
            if (monitor.LastSent != null && monitor.DeadbandType == DeadbandType.Absolute && IsNumber(node.Value) && IsNumber(monitor.LastSent)
                && Math.Abs(Convert.ToDouble(node.Value) - Convert.ToDouble(monitor.LastSent)) <= monitor.Deadband)
                return;
            monitor.LastSent = node.Value;
            monitor.Client.Send(new object[] { 0, "DATA", monitor.Subscription, monitor.Handle, VariantText.Format(node.Value), node.SourceTime.ToString("o"), DateTime.UtcNow.ToString("o") });
        }

        private static bool IsNumber(object value) => value is IConvertible && !(value is string) && !(value is bool) && !(value is DateTime);

        private static IEnumerable<object> HandleClassic(Client client, string command, string[] a)
        {
            switch (command)
            {
                case "SERVERS":
                    return new object[] { a[0] == "opcae" ? AeServerName : DaServerName };
                case "OPEN":
                    if (a[1] != (a[0] == "opcae" ? AeServerName : DaServerName))
                        throw new Refused("E_FAIL", "No server " + a[1] + " is registered here.");
                    return new object[0];
                case "ERRORTEXT":
                    return new object[] { a[0] == "E_UNKNOWN_ITEM_NAME" ? "The item name is not in the server's address space." : a[0] };
                case "DA.STATUS":
                case "AE.STATUS":
                    return new object[] { command == "DA.STATUS" ? "running" : "Running", "OPC server stand-in", "1.0", s_start.ToString("o"), DateTime.UtcNow.ToString("o") };
                case "DA.BROWSE":
                    return a[0] != "" ? new object[0] : s_items.Keys.SelectMany(n => new object[] { n, n, 1, 0 });
                case "DA.SUBSCRIBE":
                    s_daSubscriptions[Tuple.Create(client, a[0])] = new List<string>();
                    return new object[0];
                case "DA.UNSUBSCRIBE":
                    s_daSubscriptions.Remove(Tuple.Create(client, a[0]));
                    return new object[0];
                case "DA.ADD":
                    if (!s_items.ContainsKey(a[1])) throw new Refused("E_UNKNOWN_ITEM_NAME", "The item " + a[1] + " is unknown.");
                    s_daSubscriptions[Tuple.Create(client, a[0])].Add(a[1]);
                    return new object[] { a[1] };
                case "DA.REMOVE":
                    s_daSubscriptions[Tuple.Create(client, a[0])].Remove(a[1]);
                    return new object[0];
                case "DA.READ":
                    if (!s_items.TryGetValue(a[0], out DaItem read)) throw new Refused("E_UNKNOWN_ITEM_NAME", "The item " + a[0] + " is unknown.");
                    return DaValue(read);
                case "DA.REFRESH":
                    foreach (string name in s_daSubscriptions[Tuple.Create(client, a[0])])
                        client.Send(new object[] { 0, "DA.DATA", a[0], name }.Concat(DaValue(s_items[name])));
                    return new object[0];
                case "AE.FILTERS":
                    return new object[] { (int)(Opc.Ae.FilterType.Event | Opc.Ae.FilterType.Category | Opc.Ae.FilterType.Severity | Opc.Ae.FilterType.Source) };
                case "AE.CATEGORIES":
                    return int.Parse(a[0]) == 4 ? new object[] { 1, "Level" } : new object[0];
                case "AE.ATTRIBUTES":
                    return new object[0];
                case "AE.CONDITIONS":
                    return s_conditions.Where(c => a[0] == "category" || c.Source == a[1]).Select(c => c.Name).Distinct();
                case "AE.SUBCONDITIONS":
                    return s_conditions.Where(c => c.Name == a[0]).Select(c => c.SubCondition).Distinct();
                case "AE.BROWSE":
                    return a[1] == "Area" ? new object[0] : s_conditions.Select(c => c.Source).Distinct().SelectMany(s => new object[] { s, s });
                case "AE.CONDITION":
                    return AeFields(Condition(a[0], a[1]));
                case "AE.SUBSCRIBE":
                    s_aeSubscriptions.Add(new AeSubscription { Client = client, Handle = a[0] });
                    return new object[0];
                case "AE.FILTER":
                {
                    var subscription = s_aeSubscriptions.First(s => s.Client == client && s.Handle == a[0]);
                    subscription.EventTypes = int.Parse(a[1]);
                    subscription.Low = int.Parse(a[2]);
                    subscription.High = int.Parse(a[3]);
                    subscription.Sources = a[6].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    return new object[0];
                }
                case "AE.REFRESH":
                {
                    var subscription = s_aeSubscriptions.First(s => s.Client == client && s.Handle == a[0]);
                    var open = s_conditions.Where(c => (c.State & 2) != 0 || (c.State & 4) == 0).ToList();
                    for (int i = 0; i < open.Count; i++)
                        SendAe(subscription, open[i], true, i == open.Count - 1);
                    return new object[0];
                }
                case "AE.UNSUBSCRIBE":
                    s_aeSubscriptions.RemoveAll(s => s.Client == client && s.Handle == a[0]);
                    return new object[0];
                case "AE.ACK":
                {
                    // source condition cookie acknowledger comment
                    var condition = Condition(a[0], a[1]);
                    if (condition.Cookie.ToString(CultureInfo.InvariantCulture) != a[2]) throw new Refused("E_INVALIDARG", "The cookie " + a[2] + " is not the condition's.");
                    if ((condition.State & 4) != 0) return new object[] { "S_ALREADYACKED" };
                    condition.State |= 4;
                    condition.ChangeMask = 0x10;
                    condition.Acknowledger = a[3];
                    condition.Time = DateTime.UtcNow;
                    Console.WriteLine("AE: {0} {1} acknowledged by {2}: {3}", a[0], a[1], a[3], a[4]);
                    PublishAe(condition);
                    return new object[] { "S_OK" };
                }
            }
            throw new Refused("E_FAIL", "Unknown request " + command);
        }

        private static AeCondition Condition(string source, string name) =>
            s_conditions.FirstOrDefault(c => c.Source == source && c.Name == name) ?? throw new Refused("E_INVALIDARG", "No condition " + name + " on " + source + ".");

        private static object[] DaValue(DaItem item) => new object[] { VariantText.Format(item.Value), item.Quality, item.Time.ToString("o") };

        private static IEnumerable<object> AeFields(AeCondition c) => new object[]
        {
            "Source=" + c.Source, "Time=" + c.Time.ToString("o"), "Message=" + c.Message, "EventType=4", "EventCategory=" + c.Category,
            "Severity=" + c.Severity, "ConditionName=" + c.Name, "SubConditionName=" + c.SubCondition, "ChangeMask=" + c.ChangeMask,
            "NewState=" + c.State, "AckRequired=" + ((c.State & 6) == 2 ? 1 : 0), "ActiveTime=" + c.ActiveTime.ToString("o"),
            "Cookie=" + c.Cookie, "ActorID=" + c.Acknowledger
        };

        private static void PublishAe(AeCondition condition)
        {
            foreach (var subscription in s_aeSubscriptions.ToList())
                if ((subscription.EventTypes & 4) != 0 && condition.Severity >= subscription.Low && condition.Severity <= subscription.High
                    && (subscription.Sources.Count == 0 || subscription.Sources.Contains(condition.Source)))
                    SendAe(subscription, condition, false, false);
        }

        private static void SendAe(AeSubscription subscription, AeCondition condition, bool refresh, bool lastRefresh) =>
            subscription.Client.Send(new object[] { 0, "AE.EVENT", subscription.Handle, refresh ? 1 : 0, lastRefresh ? 1 : 0 }.Concat(AeFields(condition)));

        private const string Help =
            "node NODEID TYPE VALUE         a UA variable, e.g. node ns=2;s=Boiler1.Temperature Double 20\n" +
            "set NODEID VALUE               a new value of a UA variable, sent to its monitored items\n" +
            "event NODEID SEVERITY MESSAGE  a UA event of the notifier node (i=2253 is the Server object)\n" +
            "da ITEM TYPE VALUE             a DA item, e.g. da Tank1.Level Double 40\n" +
            "daset ITEM VALUE               a new value of a DA item\n" +
            "ae SOURCE CONDITION SEVERITY MESSAGE   an AE condition becomes active\n" +
            "aeclear SOURCE CONDITION       the AE condition becomes inactive\n" +
            "show                           the nodes, items and conditions";

        /// <summary>One line typed into the stand-in; the answer is printed.</summary>
        private static string Command(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "help":
                    return Help;
                case "node":
                {
                    var id = NodeId.Parse(w[1]);
                    var node = Add(id, NodeClass.Variable, Convert.ToString(id.Identifier, CultureInfo.InvariantCulture), VariantText.Parse((BuiltInType)Enum.Parse(typeof(BuiltInType), w[2]), w[3]));
                    return "UA node " + id + " = " + VariantText.Format(node.Value);
                }
                case "set":
                {
                    var node = Node(w[1]);
                    string text = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2];
                    node.Value = VariantText.Parse(TypeInfo.Construct(node.Value).BuiltInType, text);
                    node.SourceTime = DateTime.UtcNow;
                    var monitors = s_monitors.Where(m => !m.Events && m.Node == node.Id).ToList();
                    monitors.ForEach(m => Sample(m, node));
                    return "UA node " + node.Id + " = " + VariantText.Format(node.Value) + " (" + monitors.Count + " monitored items)";
                }
                case "event":
                {
                    var notifier = Node(w[1]);
                    var now = DateTime.UtcNow;
                    var fields = new Dictionary<string, object>
                    {
                        ["EventId"] = Guid.NewGuid().ToByteArray(), ["EventType"] = ObjectTypeIds.BaseEventType, ["SourceNode"] = notifier.Id,
                        ["SourceName"] = notifier.BrowseName.Name, ["Time"] = now, ["ReceiveTime"] = now,
                        ["Message"] = new LocalizedText(w[3]), ["Severity"] = ushort.Parse(w[2], CultureInfo.InvariantCulture)
                    };
                    var monitors = s_monitors.Where(m => m.Events && m.Node == notifier.Id && (m.EventTypes.Count == 0 || m.EventTypes.Contains(ObjectTypeIds.BaseEventType))).ToList();
                    foreach (var m in monitors)
                        m.Client.Send(new object[] { 0, "EVENT", m.Subscription, m.Handle }.Concat(fields.Select(kv => (object)(kv.Key + "=" + VariantText.Format(kv.Value)))));
                    return "UA event of " + notifier.Id + " (" + monitors.Count + " monitored items)";
                }
                case "da":
                    s_items[w[1]] = new DaItem { Name = w[1], Value = VariantText.Parse((BuiltInType)Enum.Parse(typeof(BuiltInType), w[2]), w[3]) };
                    return "DA item " + w[1] + " = " + VariantText.Format(s_items[w[1]].Value);
                case "daset":
                {
                    if (!s_items.TryGetValue(w[1], out DaItem item)) throw new Refused("E_UNKNOWN_ITEM_NAME", "The item " + w[1] + " is unknown.");
                    item.Value = VariantText.Parse(TypeInfo.Construct(item.Value).BuiltInType, line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2]);
                    item.Time = DateTime.UtcNow;
                    int sent = 0;
                    foreach (var subscription in s_daSubscriptions.Where(s => s.Value.Contains(item.Name)))
                    {
                        subscription.Key.Item1.Send(new object[] { 0, "DA.DATA", subscription.Key.Item2, item.Name }.Concat(DaValue(item)));
                        sent++;
                    }
                    return "DA item " + item.Name + " = " + VariantText.Format(item.Value) + " (" + sent + " subscriptions)";
                }
                case "ae":
                {
                    string[] p = line.Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
                    var condition = s_conditions.FirstOrDefault(c => c.Source == p[1] && c.Name == p[2]);
                    if (condition == null) s_conditions.Add(condition = new AeCondition { Source = p[1], Name = p[2], SubCondition = p[2] });
                    condition.Severity = int.Parse(p[3], CultureInfo.InvariantCulture);
                    condition.Message = p.Length > 4 ? p[4] : p[2];
                    condition.ActiveTime = condition.Time = DateTime.UtcNow;
                    condition.State = 1 | 2;
                    condition.ChangeMask = 0x02;
                    condition.Cookie = ++s_nextCookie;
                    PublishAe(condition);
                    return "AE condition " + condition.Name + " of " + condition.Source + " active (cookie " + condition.Cookie + ")";
                }
                case "aeclear":
                {
                    var condition = Condition(w[1], w[2]);
                    condition.State &= ~2;
                    condition.ChangeMask = 0x02;
                    condition.Time = DateTime.UtcNow;
                    PublishAe(condition);
                    return "AE condition " + condition.Name + " of " + condition.Source + " inactive";
                }
                case "show":
                    return string.Join("\n", s_nodes.Values.Where(n => n.NodeClass == NodeClass.Variable && n.Id.NamespaceIndex > 0).Select(n => "UA " + n.Id + " = " + VariantText.Format(n.Value))
                        .Concat(s_items.Values.Select(i => "DA " + i.Name + " = " + VariantText.Format(i.Value)))
                        .Concat(s_conditions.Select(c => "AE " + c.Source + " " + c.Name + " state " + c.State + " severity " + c.Severity)));
            }
            throw new Refused("", "Unknown command; type \"help\".");
        }
    }
}
