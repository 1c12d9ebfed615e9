/*
 * Converts four data-layer OPC UA records (nodes, objects, object default properties and event
 * subscriptions) to their info models and back. Each To…Info method builds a new info object from
 * a record. Each Update method copies an info object's values onto an existing record and leaves
 * its ID unchanged, so the record keeps its key. A few fields change shape along the way: integer
 * option columns become enums, a missing node deadband type becomes 0, and delimited event lists
 * become string lists.
 */
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Opc;

namespace Evtaria.DataAccess.EA.OPC
{
    internal static class OpcUaObjectExtensions
    {
        public static OpcUaNodeInfo ToOpcUaNodeInfo(this OpcUaNode node)
        {
            // DeadbandType null is read as 0. SynchOptions and Options go through
            // EnumHelper.ParseToEnum, with None passed as the default.
            return new OpcUaNodeInfo
            {
                ID = node.ID,
                Namespace = node.Namespace,
                NodeIdType = node.NodeIdType,
                NodeId = node.NodeId,
                Deadband = node.Deadband,
                DeadbandType = node.DeadbandType ?? 0,
                GenerateEvents = node.GenerateEvents,
                AlertCondition = node.AlertCondition,
                ResetCondition = node.ResetCondition,
                EventParameter = node.EventParameter,
                EventGroup = node.EventGroup,
                Object = node.Object,
                ObjectType = node.ObjectType,
                ObjectProperty = node.ObjectProperty,
                SynchOptions = EnumHelper.ParseToEnum(node.SynchOptions, OpcUaNodeSynchOptions.None),
                ModuleServiceGuid = node.ModuleServiceGuid,
                Options = EnumHelper.ParseToEnum(node.Options, OpcUaNodeOptions.None),
            };
        }

        /// <summary>
        /// Copies every field except ID onto the record.
        /// </summary>
        public static void Update(this OpcUaNode node, OpcUaNodeInfo nodeInfo)
        {
            node.Namespace = nodeInfo.Namespace;
            node.NodeIdType = nodeInfo.NodeIdType;
            node.NodeId = nodeInfo.NodeId;
            node.Deadband = nodeInfo.Deadband;
            // Reverses the null-to-0 step in ToOpcUaNodeInfo. A deadband type of 0 is stored as
            // null and any other value is stored as its integer, so a null column survives a load
            // and save as null.
            node.DeadbandType = (int?)nodeInfo.DeadbandType != 0 ? (int?)nodeInfo.DeadbandType : null;
            node.GenerateEvents = nodeInfo.GenerateEvents;
            node.AlertCondition = nodeInfo.AlertCondition;
            node.ResetCondition = nodeInfo.ResetCondition;
            node.EventParameter = nodeInfo.EventParameter;
            node.EventGroup = nodeInfo.EventGroup;
            node.Object = nodeInfo.Object;
            node.ObjectType = nodeInfo.ObjectType;
            node.ObjectProperty = nodeInfo.ObjectProperty;
            // The enum values are stored as their integer values, which ToOpcUaNodeInfo parses
            // back.
            node.SynchOptions = (int)nodeInfo.SynchOptions;
            node.ModuleServiceGuid = nodeInfo.ModuleServiceGuid;
            node.Options = (int)nodeInfo.Options;
        }

        /// <summary>
        /// Options is copied as is here, unlike the enum parsing used for nodes and default
        /// properties.
        /// </summary>
        public static OpcUaObjectInfo ToOpcUaObjectInfo(this OpcUaObject obj)
        {
            return new OpcUaObjectInfo
            {
                ID = obj.ID,
                ObjectType = obj.ObjectType,
                ObjectName = obj.ObjectName,
                Namespace = obj.Namespace,
                NodeIdType = obj.NodeIdType,
                NodeId = obj.NodeId,
                ModuleServiceGuid = obj.ModuleServiceGuid,
                Options = obj.Options,
                ObjectKey = obj.ObjectKey
            };
        }

        /// <summary>
        /// ID is left unchanged, so only the descriptive fields are overwritten.
        /// </summary>
        public static void Update(this OpcUaObject obj, OpcUaObjectInfo objectInfo)
        {
            obj.ObjectType = objectInfo.ObjectType;
            obj.ObjectName = objectInfo.ObjectName;
            obj.Namespace = objectInfo.Namespace;
            obj.NodeIdType = objectInfo.NodeIdType;
            obj.NodeId = objectInfo.NodeId;
            obj.ModuleServiceGuid = objectInfo.ModuleServiceGuid;
            obj.Options = objectInfo.Options;
            obj.ObjectKey = objectInfo.ObjectKey;
        }

        public static OpcUaObjectDefaultPropertyInfo ToOpcUaObjectDefaultPropertyInfo(this OpcUaObjectDefaultProperty prop)
        {
            // DeadbandType is copied directly, with none of the null-to-0 mapping used for nodes.
            // Only Options is parsed into an enum.
            return new OpcUaObjectDefaultPropertyInfo
            {
                ID = prop.ID,
                ObjectType = prop.ObjectType,
                Property = prop.Property,
                Deadband = prop.Deadband,
                DeadbandType = prop.DeadbandType,
                GenerateEvents = prop.GenerateEvents,
                AlertCondition = prop.AlertCondition,
                ResetCondition = prop.ResetCondition,
                EventParameter = prop.EventParameter,
                EventGroup = prop.EventGroup,
                Ignore = prop.Ignore,
                Options = EnumHelper.ParseToEnum(prop.Options, OpcUaNodeOptions.None),
            };
        }

        public static void Update(this OpcUaObjectDefaultProperty prop, OpcUaObjectDefaultPropertyInfo propInfo)
        {
            // Copies every field except ID. Options is stored as the enum's integer value.
            prop.ObjectType = propInfo.ObjectType;
            prop.Property = propInfo.Property;
            prop.Deadband = propInfo.Deadband;
            prop.DeadbandType = propInfo.DeadbandType;
            prop.GenerateEvents = propInfo.GenerateEvents;
            prop.AlertCondition = propInfo.AlertCondition;
            prop.ResetCondition = propInfo.ResetCondition;
            prop.EventParameter = propInfo.EventParameter;
            prop.EventGroup = propInfo.EventGroup;
            prop.Ignore = propInfo.Ignore;
            prop.Options = (int)propInfo.Options;
        }

        public static OpcUaEventSubscriptionInfo ToOpcUaEventSubscriptionInfo(this OpcUaEventSubscription evnt)
        {
            // For EventTypes and EventFields, null, empty or "*" gives an empty list. Any other
            // text is split on commas and semicolons, empty pieces are dropped and duplicates
            // removed. For example, "A,B;;A" becomes [A, B]. Pieces are not trimmed, so "A, B"
            // yields "A" and " B".
            return new OpcUaEventSubscriptionInfo
            {
                ID = evnt.ID,
                ObjectName = evnt.ObjectName,
                Namespace = evnt.Namespace,
                NodeIdType = evnt.NodeIdType,
                NodeId = evnt.NodeId,
                EventTypes = string.IsNullOrEmpty(evnt.EventTypes) || evnt.EventTypes == "*" ? new System.Collections.Generic.List<string>() : evnt.EventTypes.Split(new[] { ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries).Distinct().ToList(),
                EventFields = string.IsNullOrEmpty(evnt.EventFields) || evnt.EventFields == "*" ? new System.Collections.Generic.List<string>() : evnt.EventFields.Split(new[] { ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries).Distinct().ToList(),
                ExternalId = evnt.ExternalId,
                AlertCondition = evnt.AlertCondition,
                ResetCondition = evnt.ResetCondition,
                ModuleServiceGuid = evnt.ModuleServiceGuid,
                Options = evnt.Options,
            };
        }

        /// <summary>
        /// Copies every field except ID. Empty event lists are stored as "*", the form
        /// ToOpcUaEventSubscriptionInfo reads back as an empty list.
        /// </summary>
        public static void Update(this OpcUaEventSubscription evnt, OpcUaEventSubscriptionInfo eventInfo)
        {
            evnt.ObjectName = eventInfo.ObjectName;
            evnt.Namespace = eventInfo.Namespace;
            evnt.NodeIdType = eventInfo.NodeIdType;
            evnt.NodeId = eventInfo.NodeId;
            // A null or empty list is saved as "*". Otherwise the entries are joined with
            // semicolons, so [A, B] is stored as "A;B". A column that held an empty string
            // therefore reads back as "*" after one load and save.
            evnt.EventTypes = eventInfo.EventTypes?.Any() == true ? string.Join(";", eventInfo.EventTypes) : "*";
            evnt.EventFields = eventInfo.EventFields?.Any() == true ? string.Join(";", eventInfo.EventFields) : "*";
            evnt.ExternalId = eventInfo.ExternalId;
            evnt.AlertCondition = eventInfo.AlertCondition;
            evnt.ResetCondition = eventInfo.ResetCondition;
            evnt.ModuleServiceGuid = eventInfo.ModuleServiceGuid;
            evnt.Options = eventInfo.Options;
        }
    }
}
