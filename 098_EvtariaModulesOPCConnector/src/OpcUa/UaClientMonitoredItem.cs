/*
 * Wraps a client MonitoredItem together with its node id, the last value received and the data or
 * event subscription it serves. Which of the two subscriptions is set decides the item Type.
 * Deadband support and the data type are both read from the built-in type of the last value.
 * UaNodeChangeInfo separately carries a node's new and old value and whether it changed.
 */
using System.Collections.Generic;
using Evtaria.Models.Opc;
using Opc.Ua;
using Opc.Ua.Client;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    /// <summary>
    /// Represents wrapper class for the OPC UA client MonitoredItem class.
    /// </summary>
    public class UaClientMonitoredItem
    {
        public ExpandedNodeId ExpandedId { get; set; }
        public NodeId Id { get; set; }
        public MonitoredItem MonitoredItem { get; set; }
        public DataValue LastValue { get; set; }
        public OpcUaSubscriptionNode SubscriptionNode { get; set; }
        public OpcUaEventSubscriptionInfo SubscriptionEvent { get; set; }

        public ServerCallResults CallResult { get; set; }
        /// <summary>
        /// Forbidden is counted as a successful call alongside OK; every other result counts as a
        /// failure.
        /// </summary>
        public bool IsLastServerCallOK
        {
            get
            {
                switch (CallResult)
                {
                    case ServerCallResults.OK:
                    case ServerCallResults.Forbidden:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns null until a value with type info has arrived. It returns false for the listed
        /// text, boolean, Guid and byte-string types, and true for every other built-in type, such
        /// as numbers.
        /// </summary>
        public bool? DeadbandSupported()
        {
            if (LastValue?.WrappedValue.TypeInfo == null)
                return null;
            switch (LastValue.WrappedValue.TypeInfo.BuiltInType)
            {
                case BuiltInType.ByteString:
                case BuiltInType.Boolean:
                case BuiltInType.Guid:
                case BuiltInType.QualifiedName:
                case BuiltInType.LocalizedText:
                case BuiltInType.String:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns null if no value exists or its TypeInfo is null, as DeadbandSupported does
        /// for that case.
        /// </summary>
        public string GetDataType()
        {
            return LastValue?.WrappedValue.TypeInfo?.ToString();
        }

        /// <summary>
        /// Takes the first non-null identifier in this order. For example, with Id null and
        /// SubscriptionNode.NodeId "ns=2;s=X", it returns "ns=2;s=X"; it returns null if none is
        /// set.
        /// </summary>
        public override string ToString()
        {
            return Id?.ToString()
                   ?? SubscriptionNode?.NodeId
                   ?? SubscriptionEvent?.NodeId
                   ?? MonitoredItem?.StartNodeId?.ToString()
                   ?? (ExpandedId != null ? ((NodeId)ExpandedId)?.ToString() : null);
        }

        /// <summary>
        /// An event subscription wins when both subscriptions are set; with neither set the type is
        /// None.
        /// </summary>
        public MonitoredItemType Type
        {
            get
            {
                if (SubscriptionEvent != null)
                    return MonitoredItemType.Event;
                return SubscriptionNode != null ? MonitoredItemType.DataUpdate : MonitoredItemType.None;
            }
        }

        /// <summary>
        /// Both lists start empty and cannot be replaced, only filled or cleared.
        /// </summary>
        public List<OpcUaSubscriptionNode> DuplicateSubscriptionNodes { get; } = new List<OpcUaSubscriptionNode>();
        public List<OpcUaEventSubscriptionInfo> DuplicateSubscriptionEvents { get; } = new List<OpcUaEventSubscriptionInfo>();
    }

    internal class UaNodeChangeInfo
    {
        public NodeId NodeId { get; set; }
        public DataValue Value { get; set; }
        public DataValue OldValue { get; set; }
        public OpcUaSubscriptionNode SubscriptionNode { get; set; }
        public bool ValueChanged { get; set; }
    }
}
