/*
 * Bridges the connector's subscription models and the OPC UA client library. Configured namespace,
 * identifier and id-type values become ExpandedNodeId or NodeId objects and event parameter names.
 * Monitored items are expanded into change records, with one copy for each duplicate subscription
 * node. Received DataValues and event fields are turned into plain strings, numbers or booleans.
 * For an event field, DecodeFieldValue passes an ExtensionObject to DecodeExtensionObject. That
 * method hands fields whose name contains "AssociatedValue" to DecodeAssociatedValue for binary
 * parsing, and falls back to XML or hex text for other fields.
 */
using Evtaria.Common.Logging;
using Evtaria.Models.Opc;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using Opc.Ua.Client;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal static class UaExtensions
    {
        #region DataValue
        /// <summary>
        /// Returns "" when there is no value. Float, double and decimal values use the invariant
        /// culture, so 1.5f gives "1.5" on any locale. Every other type goes through the Variant's
        /// own ToString.
        /// </summary>
        internal static string GetStringValue(this DataValue dataValue)
        {
            if (dataValue == null || dataValue.Value == null) return "";

            if (dataValue.Value is Single s) //float
            {
                return s.ToString(CultureInfo.InvariantCulture);
            }
            else if (dataValue.Value is double d)
            {
                return d.ToString(CultureInfo.InvariantCulture);
            }
            else if (dataValue.Value is decimal m)
            {
                return m.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return dataValue.WrappedValue.ToString();
            }
        }

        /// <summary>
        /// Convert.ToDecimal accepts numeric types and parsable strings. Any failure, such as a
        /// non-numeric string or double.NaN, yields null instead of an exception.
        /// </summary>
        internal static decimal? GetDecimalValue(this DataValue dataValue)
        {
            if (dataValue == null || dataValue.Value == null) return null;

            try
            {
                return Convert.ToDecimal(dataValue.Value);
            }
            catch { return null; }
        }

        /// <summary>
        /// Only a variant whose built-in type is Boolean gives a value. Numeric 0 or 1 and every
        /// other type return null rather than being coerced.
        /// </summary>
        public static bool? GetBooleanValue(this DataValue dataValue)
        {
            if (dataValue?.WrappedValue.TypeInfo == null || dataValue.WrappedValue.TypeInfo.BuiltInType != BuiltInType.Boolean)
                return null;

            try
            {
                return (bool)dataValue.Value;
            }
            catch { return null; }
        }

        internal static string ToDebugString(this DataValue dataValue, NodeId nodeId)
        {
            return ToDebugString(dataValue, nodeId.ToString());
        }
        internal static string ToDebugString(this DataValue dataValue, string nodeId)
        {
            // For a null DataValue, the interpolated Value part is empty.
            if (dataValue == null) return $"NodeId: {nodeId}, Value: {dataValue}";
            return $"NodeId: {nodeId}, Value: {dataValue.Value}, Wrapped: {dataValue.WrappedValue}, " +
                   $"Type: {dataValue.WrappedValue.TypeInfo}, StatusCode: {dataValue.StatusCode}, Server Time: {dataValue.ServerTimestamp}, Source Time: {dataValue.SourceTimestamp}";
        }
        #endregion
        #region NodeId
        /// <summary>
        /// A null NodeId gives an empty string rather than throwing.
        /// </summary>
        internal static string ToDetailedString(this NodeId nodeId)
        {
            string strNodeId = "";
            if (nodeId != null)
            {
                strNodeId = $"Identifier: {nodeId.Identifier}, NameSpaceIndex: {nodeId.NamespaceIndex}, " +
                            $"IDType: {nodeId.IdType}, IsNullNodeId: {nodeId.IsNullNodeId}.";
            }
            return strNodeId;
        }
        #endregion
        #region ExpandedNodeId

        internal static ExpandedNodeId GetExpandedNodeId(this OpcUaSubscriptionNode subscribedNode)
        {
           return GetExpandedNodeId(subscribedNode.Namespace, subscribedNode.NodeId, subscribedNode.NodeIdType);
        }
        internal static ExpandedNodeId GetExpandedNodeId(this OpcUaEventSubscriptionInfo eventInfo)
        {
            return GetExpandedNodeId(eventInfo.Namespace, eventInfo.NodeId, eventInfo.NodeIdType);
        }
        /// <summary>
        /// NumberStyles.None accepts only plain digits, so "2" becomes namespace index 2, while
        /// "-1", " 2" or any URI text is kept as a namespace URI. nodeIdType is compared with the
        /// IdType enum values, and any other value throws ApplicationException. Parse errors in
        /// nodeId, for example a non-numeric numeric id, are passed on to the caller.
        /// </summary>
        internal static ExpandedNodeId GetExpandedNodeId(string nodeNamespace, string nodeId, int nodeIdType)
        {
            if (ushort.TryParse(nodeNamespace, NumberStyles.None, CultureInfo.InvariantCulture, out var nsIndex))
            {
                switch (nodeIdType)
                {
                    case (int)IdType.Numeric:
                        return new ExpandedNodeId(uint.Parse(nodeId), nsIndex);
                    case (int)IdType.String:
                        return new ExpandedNodeId(nodeId, nsIndex);
                    case (int)IdType.Guid:
                        return new ExpandedNodeId(new NodeId(Guid.Parse(nodeId), nsIndex));
                    case (int)IdType.Opaque:
                        // The hex text has two leading characters that are skipped, and it yields
                        // Length/2 - 1 bytes. For example, "0x0AFF" has length 6, giving 2 bytes,
                        // 0x0A and 0xFF. A trailing odd character is ignored. Text shorter than
                        // two characters makes the array length negative, which throws.
                        var opaque = new byte[nodeId.Length / 2 - 1];

                        for (int i = 0; i < opaque.Length; i++)
                        {
                            opaque[i] = (byte)Convert.ToInt32(nodeId.Substring((i * 2) + 2, 2), 16);
                        }
                        return new ExpandedNodeId(opaque, nsIndex);
                    default:
                        throw new ApplicationException($"NodeId type {nodeIdType} not supoorted");
                }
            }
            else
            {
                // Mirrors the index branch, but keeps the namespace as a URI string inside the
                // ExpandedNodeId.
                switch (nodeIdType)
                {
                    case (int)IdType.Numeric:
                        return new ExpandedNodeId(uint.Parse(nodeId), nodeNamespace);
                    case (int)IdType.String:
                        return new ExpandedNodeId(nodeId, nodeNamespace);
                    case (int)IdType.Guid:
                        return new ExpandedNodeId(Guid.Parse(nodeId), nodeNamespace);
                    case (int)IdType.Opaque:
                        var opaque = new byte[nodeId.Length / 2 - 1];
                    
                        for (int i = 0; i < opaque.Length; i++)
                        {
                            opaque[i] = (byte)Convert.ToInt32(nodeId.Substring((i * 2) + 2, 2), 16);
                        }
                        return new ExpandedNodeId(opaque, nodeNamespace);
                    default:
                        throw new ApplicationException($"NodeId type {nodeIdType} not supoorted");
                }
            }
        }

        /// <summary>
        /// Builds the ExpandedNodeId from the node's configured fields, then resolves it against
        /// namespaceTable, which maps a namespace URI to the index that a NodeId needs.
        /// </summary>
        internal static NodeId GetNodeId(this OpcUaSubscriptionNode subscribedNode, NamespaceTable namespaceTable)
        {
            return ExpandedNodeId.ToNodeId(subscribedNode.GetExpandedNodeId(), namespaceTable);
        }

        /// <summary>
        /// Produces "namespace;type=id" from the trimmed namespace and the numeric id type. For
        /// example, namespace " 2 ", type 1 and id "Temp" give "2;1=Temp". With xmlEncode,
        /// SecurityElement.Escape turns characters such as '&lt;' into "&amp;lt;".
        /// </summary>
        internal static string GetEventParameterName(this OpcUaSubscriptionParameterInfo subscriptionParameter, 
            bool xmlEncode = false)
        {
            var eventParameter = new StringBuilder()
                .Append(subscriptionParameter.Namespace.Trim())
                .Append(";")
                .Append(subscriptionParameter.NodeIdType)
                .Append("=")
                .Append(subscriptionParameter.NodeId);
            return xmlEncode ? SecurityElement.Escape(eventParameter.ToString()) : eventParameter.ToString();
        }
        internal static string GetEventParameterName(this OpcUaNodeInfo node, bool xmlEncode = false)
        {
            // The stored EventParameter string is used as is, with no rebuilding from its parts.
            return xmlEncode ? SecurityElement.Escape(node.EventParameter) : node.EventParameter;
        }
        internal static string GetEventParameterName(this OpcUaSubscriptionNode node, bool xmlEncode = false)
        {
            // Dispatches on the runtime type to one of the two overloads above. A node of neither
            // type yields null.
            if (node is OpcUaSubscriptionParameterInfo subscriptionParameter)
                return subscriptionParameter.GetEventParameterName(xmlEncode);

            if (node is OpcUaNodeInfo sqlNode)
                return sqlNode.GetEventParameterName(xmlEncode);

            return null;
        }
        #endregion

        internal static List<UaNodeChangeInfo> ToChangeInfos(this List<UaClientMonitoredItem> monitoredItems)
        {
            var filteredItems = new List<UaNodeChangeInfo>();
            
            // Items without a SubscriptionNode are dropped before any record is built.
            var filtered = monitoredItems.Where(i => i.SubscriptionNode != null).ToList();

            foreach (var item in filtered)
            {
                // OldValue and Value both take LastValue, so each record describes the current
                // state. ValueChanged is left unset.
                var node = new UaNodeChangeInfo
                {
                    NodeId = item.Id,
                    OldValue = item.LastValue,
                    Value = item.LastValue,
                    SubscriptionNode = item.SubscriptionNode,
                };
                filteredItems.AddWithDuplicates(node, item.DuplicateSubscriptionNodes);
            }
            
            return filteredItems;
        }
        
        /// <summary>
        /// Adds the record, then one copy for each duplicate node. Each copy shares NodeId and
        /// values but points to its own SubscriptionNode, so an item with two duplicates yields
        /// three records. A null or empty duplicate list adds only the original.
        /// </summary>
        internal static void AddWithDuplicates(this List<UaNodeChangeInfo> nodeChanges, UaNodeChangeInfo nodeChangeInfo,
            List<OpcUaSubscriptionNode> duplicateNodes)
        {
            nodeChanges.Add(nodeChangeInfo);
            if (duplicateNodes?.Any() != true) return;

            nodeChanges
                .AddRange(duplicateNodes
                    .Select(n => new UaNodeChangeInfo
                    {
                        NodeId = nodeChangeInfo.NodeId,
                        OldValue = nodeChangeInfo.OldValue,
                        Value = nodeChangeInfo.Value,
                        ValueChanged = nodeChangeInfo.ValueChanged,
                        SubscriptionNode = n
                    }));
        }

        public static UaClientMonitoredItem GetItem(
            this List<UaClientMonitoredItem> monitoredItems, NodeId nodeId, MonitoredItemType type)
        {
            if (nodeId == null) return null;
            // Matching needs both NodeId equality and the same MonitoredItemType, so one node can
            // appear once per type. The first match is returned, or null if none.
            return monitoredItems.FirstOrDefault(m => m.Id.Equals(nodeId) && m.Type == type);
        }

        public static UaClientMonitoredItem GetItem(
            this List<UaClientMonitoredItem> monitoredItems, MonitoredItem monitoredItem)
        {
            if (monitoredItem == null) return null;
            // Compares by reference against the library's MonitoredItem instance.
            return monitoredItems.FirstOrDefault(m => m.MonitoredItem == monitoredItem);
        }

        /// <summary>
        /// Attempts to decode an extension object stored within a variant.
        /// </summary>
        public static object DecodeFieldValue(this Variant field, string name, CTraceLogger logger)
        {
            // Non-extension values, including null, are returned unchanged.
            return field.Value is ExtensionObject extensionObject
                ? DecodeExtensionObject(extensionObject, name, logger)
                : field.Value;
        }
        
        /// <summary>
        /// Attempts to decode an extension object.
        /// </summary>
        private static object DecodeExtensionObject(ExtensionObject extensionObject, string name, CTraceLogger logger)
        {
            // body can not be null
            if (extensionObject?.Body == null)
            {
                // try to use type id if applicable
                if (extensionObject?.TypeId != null)
                {
                    logger.LogDebug($"Type Id found in ExtensionObject \"{name}\": {extensionObject.TypeId}");
                    // Without a body, the TypeId itself becomes the field value.
                    return extensionObject.TypeId;
                }

                logger.LogDebug($"ExtensionObject \"{name}\" has no body.");
                return null; // nothing to do
            }

            if (extensionObject.Body is XmlElement bodyElement)
            {
                logger.LogDebug($"Xml body found in ExtensionObject \"{name}\": {bodyElement.OuterXml}");
                // An XML body is returned as its outer XML text.
                return bodyElement.OuterXml;
            }

            // This check runs before the byte[] check, so associated values get their binary body
            // parsed instead of hex-dumped. The match is a case-sensitive substring test on the
            // field name.
            if (name.Contains("AssociatedValue"))
            {
                return DecodeAssociatedValue(extensionObject, name, logger);
            }

            if (extensionObject.Body is byte[] bodyBytes)
            {
                // unfortunately binary decoding is not implemented in the library
                var binaryEncoded = Evtaria.Common.Conversion.Converter.BytesToHex(bodyBytes, true);
                logger.LogWarn($"Could not decode binary encoded ExtensionObject \"{name}\": {binaryEncoded}");
                // The hex text is returned so the field still carries a value.
                return binaryEncoded;
            }

            logger.LogWarn($"Could not decode {extensionObject.Encoding} encoded ExtensionObject \"{name}\": {extensionObject}");
            // The last fallback for other body types is the ExtensionObject's own text form.
            return extensionObject.ToString();
        }

        /// <summary>
        /// Reads the body as an Int32 type code followed by the value in OPC UA binary encoding,
        /// which is little-endian. For example, bytes 0B 00 00 00 followed by four float bytes
        /// select code 11 and return a float. Only the codes labelled below are read.
        /// </summary>
        private static object DecodeAssociatedValue(ExtensionObject extensionObject, string name, CTraceLogger logger)
        {
            if (extensionObject.Body == null)
            {
                logger.LogDebug($"\"{name}\" has no body.");
                return null;
            }

            // A body that is not binary is not parsed, and its text form is returned.
            if (extensionObject.Body is not byte[] body)
            {
                logger.LogWarn($"Could not decode {extensionObject.Encoding} encoded AssociatedValue \"{name}\": {extensionObject}");
                return extensionObject.ToString();
            }
            
            // An empty binary body counts as no value, like a missing body.
            if (body.Length == 0)
            {
                logger.LogDebug($"\"{name}\" has empty binary body.");
                return null;
            }

            try
            {
                // https://stackoverflow.com/questions/49133629/opc-ua-c-sharp-sdk-associatedvalue-binary-encoded-decode
                logger.LogDebug($"Decoding binary encoded \"{name}\": {Evtaria.Common.Conversion.Converter.BytesToHex(body, true)}");
                var decoder = new BinaryDecoder(body, ServiceMessageContext.GlobalContext);
                var type = decoder.ReadInt32(null);
                logger.LogDebug($"Type of \"{name}\" is {type}");
                
                object value = null;
                switch (type)
                {
                    // Boolean
                    case 2:
                        value = decoder.ReadBoolean(null);
                        break;
                    // Int16
                    case 3:
                        value = decoder.ReadInt16(null);
                        break;
                    // Int32
                    case 4:
                        value = decoder.ReadInt32(null);
                        break;
                    // SByte
                    case 6:
                        value = decoder.ReadSByte(null);
                        break;
                    // Byte
                    case 7:
                        value = decoder.ReadByte(null);
                        break;
                    // UInt16
                    case 8:
                        value = decoder.ReadUInt16(null);
                        break;
                    // UInt32
                    case 9:
                        value = decoder.ReadUInt32(null);
                        break;
                    // Float
                    case 11:
                        value = decoder.ReadFloat(null);
                        break;
                    // Double
                    case 12:
                        value = decoder.ReadDouble(null);
                        break;
                    // String
                    case 13:
                        value = decoder.ReadString(null);
                        break;
                    default:
                        // Any other code throws here and ends in the catch block below.
                        throw new NotSupportedException($"Type {type} is not supported.");
                }
                
                logger.LogDebug($"Value of \"{name}\" is " + (value == null ? "null" : $"{value} ({value.GetType()})"));
                return value;
            }
            catch (Exception e)
            {
                var hex = Evtaria.Common.Conversion.Converter.BytesToHex(body, true);
                logger.LogError($"Could not decode binary encoded AssociatedValue \"{name}\": {hex}\r\n" + logger.FormatExceptionLogString(e));
                return hex;
            }
        }

    }
}
