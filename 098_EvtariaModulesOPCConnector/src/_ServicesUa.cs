/*
 * Keeps the stored OPC UA subscription nodes of one connector sub-service in line with its
 * configured subscription parameters, and turns a batch of changed node values into one connector
 * event message. RefreshSubscriptionNodes matches each configured parameter to the nodes stored
 * under the sub-service's UniqueID, reusing or creating a record for each. It syncs that list back
 * to the store and rereads the store for its result. RaiseEAEvents stamps the message with a value
 * timestamp, adds one parameter per node and passes the message to the main module.
 * SubscriptionStatus only holds counts and name lists for nodes, events and objects.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Evtaria.DataAccess.EA.OPC;
using Evtaria.Modules.EA;
using Evtaria.Modules.OPCConnector.OpcUa;
using Evtaria.Xml;
using static Evtaria.Xml.XmlEventParameterTypes;
using Evtaria.Models.Opc;
using Opc.Ua;
using Opc.Ua.Client;

#endregion

namespace Evtaria.Modules.OPCConnector
{
    internal class OpcServiceUaV1 : OpcServiceUaBase
    {
        public OpcServiceUaV1(OPCConnectorSubService subService) : base(subService)
        {
        }

        [ConfigurationParam] public SubscriptionParameterConfig[] SubscriptionParameter { get; set; }

        /// <summary>
        /// Returns null without touching the store when no parameters are configured; otherwise the
        /// result is whatever the store holds after the sync.
        /// </summary>
        protected override List<OpcUaSubscriptionNode> RefreshSubscriptionNodes()
        {
            if (SubscriptionParameter == null)
                return null;

            var subscribedNodes = OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);
            if (OpcConnection != null)
            {
                OpcConnection.UpdateNamespaces(SubscriptionParameter);
            }

            var nodesToStore = new List<OpcUaSubscriptionParameterInfo>();
            foreach (var configParam in SubscriptionParameter)
            { //see the Entry is already configured
                // Builds the stored parameter name from namespace, numeric node id type and node
                // id; for example, namespace "ns", type 1 and id "Temp" give "ns;1=Temp".
                var parameterName = $"{configParam.NameSpace};{(int) configParam.NodeIDType}={configParam.NodeID}";

                OpcUaSubscriptionParameterInfo subscribedNode = null;

                if (subscribedNodes != null)
                {
                    // A match on OldNameSpace lets a stored node survive a namespace change. With
                    // duplicates, the first match wins.
                    subscribedNode = subscribedNodes.FirstOrDefault(n =>
                        (n.Namespace == configParam.NameSpace || n.Namespace == configParam.OldNameSpace) &&
                        n.NodeId == configParam.NodeID);
                    if (subscribedNode != null)
                    {
                        // ConfigurationChanged decides whether a configured display name overrides
                        // the stored one. The chosen name is copied back to the configuration so
                        // both sides agree.
                        subscribedNode.DisplayName = GetSubscriptionNodeDisplayName(configParam, subscribedNode,
                            ConfigurationChanged);
                        configParam.NodeDisplayName = subscribedNode.DisplayName;

                        subscribedNode.Deadband = configParam.DeadBand;
                        nodesToStore.Add(subscribedNode);

                        // The stored namespace and name are rewritten only for nodes that already
                        // have an event parameter ID, since 0 is what newly created records carry.
                        if (!string.IsNullOrEmpty(configParam.OldNameSpace) &&
                            subscribedNode.EventParameterID != 0)
                        {
                            OpcSubscriptionDataManager.UpdateNodeNamespace(SubService.UniqueID,
                                subscribedNode.EventParameterID, configParam.NameSpace, parameterName);
                        }
                    }
                }

                if (subscribedNode == null)
                {
                    // Here subscribedNode is still null, so the display name comes from the
                    // configuration or from the NodeID fallback.
                    subscribedNode = new OpcUaSubscriptionParameterInfo
                    {
                        Namespace = configParam.NameSpace,
                        Deadband = configParam.DeadBand,
                        DeadbandType = (int) DeadbandType.Absolute,
                        NodeIdType = (int) configParam.NodeIDType,
                        NodeId = configParam.NodeID,
                        GenerateEvents = true,
                        UniqueConnectionID = SubService.UniqueID,
                        DisplayName = GetSubscriptionNodeDisplayName(configParam, subscribedNode,
                            ConfigurationChanged),
                        EventParameterID = 0,
                        EventParameterName = parameterName
                    };
                    nodesToStore.Add(subscribedNode);
                }
            }

            // The list holds every configured parameter, both reused and new records.
            OpcSubscriptionDataManager.SyncSubscribedNodes(SubService.UniqueID, nodesToStore);

            // Rereading returns the store's state after the sync rather than the in-memory list.
            subscribedNodes = OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);

            return subscribedNodes?.ToList<OpcUaSubscriptionNode>();
        }

        /// <summary>
        /// Precedence runs from the configured name (only when preferred and not blank), to the
        /// stored name, to the NodeID with the namespace in parentheses, e.g. "Temp (ns)".
        /// </summary>
        private string GetSubscriptionNodeDisplayName(SubscriptionParameterConfig configParam,
            OpcUaSubscriptionParameterInfo subscribedNode, bool preferConfigParam)
        {
            if (preferConfigParam && !string.IsNullOrWhiteSpace(configParam.NodeDisplayName))
                return configParam.NodeDisplayName;

            if (subscribedNode != null && !string.IsNullOrWhiteSpace(subscribedNode.DisplayName))
                return subscribedNode.DisplayName;

            var displayName = configParam.NodeID;
            if (!string.IsNullOrEmpty(configParam.NameSpace))
                displayName = string.Format("{0} ({1})", displayName, configParam.NameSpace);

            return displayName;
        }

        protected internal override void RaiseEAEvents(List<UaNodeChangeInfo> nodeValues, ReadValueType readValueType)
        {
            // Takes the server timestamp of the value with the latest source timestamp. If no node
            // has a value, including an empty batch, it falls back to the current UTC time with a
            // warning.
            var lastvalue =
                nodeValues.Where(m => m.Value != null).OrderByDescending(m => m.Value.SourceTimestamp).FirstOrDefault();
            var timestamp = System.DateTime.UtcNow;
            if (lastvalue == null)
                Logger.LogWarn("A timestamp could not be retrieved for generating an event");
            else
                timestamp = lastvalue.Value.ServerTimestamp;

            var msg = CXMLMessage.CreateEventMessage();
            msg.SetTimestamp(timestamp);
            msg.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService));
            // The header copy of the timestamp is cut to whole seconds, while SetTimestamp
            // receives the full value.
            msg.PutNode("mm_message/mm_header/@timestamp", timestamp.ToString("yyyy-MM-dd HH:mm:ss"));
            msg.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
            msg.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");
            msg.PutEventParameter("ReadType", readValueType.ToString());

            var ev = new XmlEventParameterCollection();
            foreach (var node in nodeValues)
            {
                var paramName = node.SubscriptionNode.GetEventParameterName(true);

                // Values whose runtime type is DateTime are stored as typed DateTime parameters.
                // All other values go in as their string form.
                if (node.Value != null && node.Value.Value != null && node.Value.Value.GetType() == typeof(DateTime))
                    ev.SetParamIfHasValue(paramName, (System.DateTime?) node.Value.Value, XmlEventParameterTypes.DateTime);
                else
                    ev.SetParamIfNotEmpty(paramName, node.Value.GetStringValue());
            }

            msg.PutEventParameters(ev, true);

            // The GUID is added after the event parameters, just before the message is sent with
            // the same timestamp.
            msg.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
            SubService.MainModule.SendMessage(msg, timestamp, SubService, "SendMessage", true);
        }
    }

    /// <summary>
    /// Holds counts of nodes, events and objects, with name lists for the invalid entries.
    /// </summary>
    internal class SubscriptionStatus
    {
        public int Nodes { get; set; }
        public int NodesSubscribed { get; set; }
        public int Events { get; set; }
        public int EventsSubscribed { get; set; }
        public List<string> NodesInvalid { get; set; }
        public List<string> EventsInvalid { get; set; }

        public int Objects { get; set; }
        public List<string> ObjectsInvalid { get; set; }
    }
}
