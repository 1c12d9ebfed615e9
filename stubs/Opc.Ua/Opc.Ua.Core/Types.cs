// Stands in for the OPC UA .NET SDK's core assembly (Opc.Ua.Core, namespace Opc.Ua), which no
// registry serves here: the built-in types, node ids, status codes and well-known ids that the OPC
// connector (098) uses. The values travel to the OPC server stand-in (stubs/OpcServerStandIn) as text
// (see Bindings/UaTcpChannel.cs), not in the UA binary encoding.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Opc.Ua
{
    public enum IdType { Numeric = 0, String = 1, Guid = 2, Opaque = 3 }

    [Flags]
    public enum NodeClass
    {
        Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8, VariableType = 16,
        ReferenceType = 32, DataType = 64, View = 128
    }

    public enum BuiltInType
    {
        Null = 0, Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7, Int64 = 8,
        UInt64 = 9, Float = 10, Double = 11, String = 12, DateTime = 13, Guid = 14, ByteString = 15,
        XmlElement = 16, NodeId = 17, ExpandedNodeId = 18, StatusCode = 19, QualifiedName = 20,
        LocalizedText = 21, ExtensionObject = 22, DataValue = 23, Variant = 24, DiagnosticInfo = 25,
        Number = 26, Integer = 27, UInteger = 28, Enumeration = 29
    }

    public enum DeadbandType { None = 0, Absolute = 1, Percent = 2 }
    public enum DataChangeTrigger { Status = 0, StatusValue = 1, StatusValueTimestamp = 2 }
    public enum TimestampsToReturn { Source = 0, Server = 1, Both = 2, Neither = 3 }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }
    public enum FilterOperator { Equals = 0, IsNull = 1, GreaterThan = 2, LessThan = 3, OfType = 14, And = 10, Or = 11 }

    public class NodeId : IEquatable<NodeId>
    {
        public static readonly NodeId Null = new NodeId(0u, 0);

        public NodeId(uint value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.Numeric; }
        public NodeId(string value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.String; }
        public NodeId(Guid value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.Guid; }
        public NodeId(byte[] value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; IdType = IdType.Opaque; }

        public object Identifier { get; }
        public ushort NamespaceIndex { get; }
        public IdType IdType { get; }
        public bool IsNullNodeId => IdType == IdType.Numeric && (uint)Identifier == 0 && NamespaceIndex == 0;

        internal string IdentifierText =>
            IdType == IdType.Opaque ? Convert.ToBase64String((byte[])Identifier) : Convert.ToString(Identifier, CultureInfo.InvariantCulture);

        /// <summary>The standard text form: "ns=2;s=Boiler.Temperature", "i=2041".</summary>
        public override string ToString()
        {
            string prefix = IdType == IdType.Numeric ? "i=" : IdType == IdType.String ? "s=" : IdType == IdType.Guid ? "g=" : "b=";
            return (NamespaceIndex > 0 ? "ns=" + NamespaceIndex + ";" : "") + prefix + IdentifierText;
        }

        public static NodeId Parse(string text)
        {
            ushort ns = 0;
            if (text.StartsWith("ns=", StringComparison.Ordinal))
            {
                int semi = text.IndexOf(';');
                ns = ushort.Parse(text.Substring(3, semi - 3), CultureInfo.InvariantCulture);
                text = text.Substring(semi + 1);
            }
            string value = text.Length > 2 ? text.Substring(2) : "";
            switch (text.Substring(0, 2))
            {
                case "i=": return new NodeId(uint.Parse(value, CultureInfo.InvariantCulture), ns);
                case "s=": return new NodeId(value, ns);
                case "g=": return new NodeId(Guid.Parse(value), ns);
                case "b=": return new NodeId(Convert.FromBase64String(value), ns);
            }
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
        }

        public bool Equals(NodeId other) => !ReferenceEquals(other, null) && other.ToString() == ToString();
        public override bool Equals(object obj) => Equals(obj as NodeId);
        public override int GetHashCode() => ToString().GetHashCode();
        public static bool operator ==(NodeId a, NodeId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(NodeId a, NodeId b) => !(a == b);
        public static implicit operator NodeId(uint value) => new NodeId(value, 0);

        /// <summary>A node id's text form, or else a string identifier in namespace 0.</summary>
        public static implicit operator NodeId(string text)
        {
            if (text == null) return null;
            try { return Parse(text); }
            catch (Exception ex) when (ex is ServiceResultException || ex is FormatException || ex is OverflowException) { return new NodeId(text, 0); }
        }
    }

    /// <summary>A node id whose namespace is given by its URI or by its index.</summary>
    public class ExpandedNodeId
    {
        private readonly NodeId m_nodeId;

        public ExpandedNodeId(NodeId nodeId) { m_nodeId = nodeId; }
        public ExpandedNodeId(uint value, ushort namespaceIndex) : this(new NodeId(value, namespaceIndex)) { }
        public ExpandedNodeId(string value, ushort namespaceIndex) : this(new NodeId(value, namespaceIndex)) { }
        public ExpandedNodeId(byte[] value, ushort namespaceIndex) : this(new NodeId(value, namespaceIndex)) { }
        public ExpandedNodeId(uint value, string namespaceUri) : this(new NodeId(value, 0)) { NamespaceUri = namespaceUri; }
        public ExpandedNodeId(string value, string namespaceUri) : this(new NodeId(value, 0)) { NamespaceUri = namespaceUri; }
        public ExpandedNodeId(Guid value, string namespaceUri) : this(new NodeId(value, 0)) { NamespaceUri = namespaceUri; }
        public ExpandedNodeId(byte[] value, string namespaceUri) : this(new NodeId(value, 0)) { NamespaceUri = namespaceUri; }

        public string NamespaceUri { get; }
        public object Identifier => m_nodeId.Identifier;
        public ushort NamespaceIndex => m_nodeId.NamespaceIndex;
        public IdType IdType => m_nodeId.IdType;

        /// <summary>Null when the namespace URI is not in the server's table.</summary>
        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceTable)
        {
            if (nodeId == null) return null;
            if (nodeId.NamespaceUri == null) return nodeId.m_nodeId;
            int index = namespaceTable.GetIndex(nodeId.NamespaceUri);
            if (index < 0) return null;
            var id = nodeId.m_nodeId;
            switch (id.IdType)
            {
                case IdType.Numeric: return new NodeId((uint)id.Identifier, (ushort)index);
                case IdType.String: return new NodeId((string)id.Identifier, (ushort)index);
                case IdType.Guid: return new NodeId((Guid)id.Identifier, (ushort)index);
                default: return new NodeId((byte[])id.Identifier, (ushort)index);
            }
        }

        public static explicit operator NodeId(ExpandedNodeId nodeId) => nodeId?.NamespaceUri == null ? nodeId?.m_nodeId : null;
        public static implicit operator ExpandedNodeId(NodeId nodeId) => nodeId == null ? null : new ExpandedNodeId(nodeId);
        public override string ToString() => NamespaceUri == null ? m_nodeId.ToString() : "nsu=" + NamespaceUri + ";" + m_nodeId;
    }

    public class NamespaceTable
    {
        private readonly List<string> m_uris;
        public NamespaceTable(IEnumerable<string> uris) { m_uris = uris.ToList(); }
        public int Count => m_uris.Count;
        public string GetString(uint index) => index < m_uris.Count ? m_uris[(int)index] : null;
        public int GetIndex(string uri) => m_uris.IndexOf(uri);
    }

    public class QualifiedName
    {
        public QualifiedName(string name, ushort namespaceIndex = 0) { Name = name; NamespaceIndex = namespaceIndex; }
        public string Name { get; }
        public ushort NamespaceIndex { get; }

        /// <summary>"Severity", or "2:BoilerAlarm" outside namespace 0.</summary>
        public override string ToString() => NamespaceIndex > 0 ? NamespaceIndex + ":" + Name : Name;

        public static QualifiedName Parse(string text)
        {
            int colon = text.IndexOf(':');
            return colon > 0 && ushort.TryParse(text.Substring(0, colon), out ushort ns) ? new QualifiedName(text.Substring(colon + 1), ns) : new QualifiedName(text);
        }

        public static explicit operator QualifiedName(string text) => text == null ? null : Parse(text);
        public override bool Equals(object obj) => obj is QualifiedName q && q.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
        public static bool operator ==(QualifiedName a, QualifiedName b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(QualifiedName a, QualifiedName b) => !(a == b);
    }

    public class LocalizedText
    {
        public LocalizedText(string text) { Text = text; }
        public string Text { get; }
        public override string ToString() => Text;
    }

    public class ExtensionObject
    {
        public ExpandedNodeId TypeId { get; set; }
        public object Body { get; set; }
        public string Encoding => Body is byte[] ? "Binary" : Body is System.Xml.XmlElement ? "Xml" : "None";
        public override string ToString() => TypeId + ": " + Body;
    }

    public class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType) { BuiltInType = builtInType; }
        public BuiltInType BuiltInType { get; }
        public override string ToString() => BuiltInType.ToString();

        public static TypeInfo Construct(object value)
        {
            switch (value)
            {
                case null: return null;
                case bool _: return new TypeInfo(BuiltInType.Boolean);
                case sbyte _: return new TypeInfo(BuiltInType.SByte);
                case byte _: return new TypeInfo(BuiltInType.Byte);
                case short _: return new TypeInfo(BuiltInType.Int16);
                case ushort _: return new TypeInfo(BuiltInType.UInt16);
                case int _: return new TypeInfo(BuiltInType.Int32);
                case uint _: return new TypeInfo(BuiltInType.UInt32);
                case long _: return new TypeInfo(BuiltInType.Int64);
                case ulong _: return new TypeInfo(BuiltInType.UInt64);
                case float _: return new TypeInfo(BuiltInType.Float);
                case double _: return new TypeInfo(BuiltInType.Double);
                case string _: return new TypeInfo(BuiltInType.String);
                case DateTime _: return new TypeInfo(BuiltInType.DateTime);
                case Guid _: return new TypeInfo(BuiltInType.Guid);
                case byte[] _: return new TypeInfo(BuiltInType.ByteString);
                case NodeId _: return new TypeInfo(BuiltInType.NodeId);
                case QualifiedName _: return new TypeInfo(BuiltInType.QualifiedName);
                case LocalizedText _: return new TypeInfo(BuiltInType.LocalizedText);
                case ExtensionObject _: return new TypeInfo(BuiltInType.ExtensionObject);
                case StatusCode _: return new TypeInfo(BuiltInType.StatusCode);
            }
            return new TypeInfo(BuiltInType.Variant);
        }
    }

    public struct Variant
    {
        public Variant(object value) { Value = value; TypeInfo = TypeInfo.Construct(value); }
        public object Value { get; }
        public TypeInfo TypeInfo { get; }
        public override string ToString() => Value is byte[] b ? BitConverter.ToString(b).Replace("-", "") : Value is DateTime dt ? dt.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
    }

    public struct StatusCode
    {
        public StatusCode(uint code) { Code = code; }
        public uint Code { get; }
        public static bool IsBad(StatusCode code) => (code.Code & 0x80000000) != 0;
        public static bool IsGood(StatusCode code) => (code.Code & 0xC0000000) == 0;
        public static explicit operator StatusCode(uint code) => new StatusCode(code);
        public override string ToString() => StatusCodes.GetBrowseName(Code) ?? string.Format("0x{0:X8}", Code);
    }

    public class DataValue
    {
        public DataValue(Variant value) { WrappedValue = value; }
        public Variant WrappedValue { get; set; }
        public object Value => WrappedValue.Value;
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
    }

    public class ServiceResult
    {
        public ServiceResult(uint code, string text = null) { StatusCode = new StatusCode(code); Text = text; }
        public StatusCode StatusCode { get; }
        public uint Code => StatusCode.Code;
        public string Text { get; }
        public override string ToString() => StatusCode + (string.IsNullOrEmpty(Text) ? "" : " " + Text);
    }

    public class ServiceResultException : Exception
    {
        public ServiceResultException(uint statusCode) : this(statusCode, StatusCodes.GetBrowseName(statusCode)) { }
        public ServiceResultException(uint statusCode, string message) : base(message) { StatusCode = statusCode; }
        public ServiceResultException(string message, Exception innerException) : base(message, innerException) { StatusCode = StatusCodes.BadUnexpectedError; }
        public uint StatusCode { get; }
        public string AdditionalInfo { get; set; }
    }

    public static class StatusCodes
    {
        public const uint Good = 0;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadCertificateInvalid = 0x80120000;
        public const uint BadCertificateHostNameInvalid = 0x80160000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadSecurityModeRejected = 0x80540000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadServerNotConnected = 0x800D0000;
        public const uint BadMethodInvalid = 0x80750000;
        public const uint BadSubscriptionIdInvalid = 0x80280000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadNoCommunication = 0x80310000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadConnectionRejected = 0x80AC0000;
        public const uint BadDisconnect = 0x80AD0000;
        public const uint BadConnectionClosed = 0x80AE0000;

        public static string GetBrowseName(uint code)
        {
            var field = typeof(StatusCodes).GetFields().FirstOrDefault(f => f.IsLiteral && (uint)f.GetValue(null) == code);
            return field?.Name;
        }
    }

    public static class Attributes
    {
        public const uint NodeId = 1, NodeClass = 2, BrowseName = 3, EventNotifier = 12, Value = 13;
    }

    public static class ObjectIds
    {
        public static readonly NodeId ModellingRule_Mandatory = new NodeId(78u, 0);
        public static readonly NodeId ModellingRule_Optional = new NodeId(80u, 0);
        public static readonly NodeId Server = new NodeId(2253u, 0);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId BaseEventType = new NodeId(2041u, 0);
        public static readonly NodeId ConditionType = new NodeId(2782u, 0);
        public static readonly NodeId RefreshStartEventType = new NodeId(2787u, 0);
        public static readonly NodeId RefreshEndEventType = new NodeId(2788u, 0);
    }

    public static class MethodIds
    {
        public static readonly NodeId ConditionType_AddComment = new NodeId(9029u, 0);
        public static readonly NodeId AcknowledgeableConditionType_Acknowledge = new NodeId(9111u, 0);
        public static readonly NodeId AcknowledgeableConditionType_Confirm = new NodeId(9113u, 0);
        public static readonly NodeId ConditionType_ConditionRefresh = new NodeId(3875u, 0);
    }
}
