/*
 * Copies a node record from the node service and its SNMP configuration from the SNMP service into
 * one object whose public properties are read-only. FromNode and FromConfig fill separate groups
 * of properties, so either can be called alone, or both in any order; properties in the other
 * group keep their defaults. An optional value guarded by a Specified flag becomes null in
 * FromNode, but zero or false in FromConfig. After FromConfig runs, the nullable SNMP numbers and
 * the proxy flag are therefore never null.
 */
using System;
using System.Collections.Specialized;
using Evtaria.Modules.HpNnmConnector.NodeBeanWebService;
using Evtaria.Modules.HpNnmConnector.SnmpBeanWebService;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    public class NodeNnm9
    {
        public DateTime? Created { get; private set; }
        public NameValueCollection CustomAttributes { get; private set; }
        public string DeviceCategory { get; private set; }
        public string DeviceDescription { get; private set; }
        public string DeviceFamily { get; private set; }
        public string DeviceModel { get; private set; }
        public string DeviceVendor { get; private set; }
        public discoveryState? DiscoveryState { get; private set; }
        public bool EndNode { get; private set; }
        public bool IPv4Router { get; private set; }
        public string ID { get; private set; }
        public bool LanSwitch { get; private set; }
        public string LongName { get; private set; }
        public managementMode? ManagementMode { get; private set; }
        public DateTime? Modified { get; private set; }
        public string Name { get; private set; }
        public string Notes { get; private set; }
        public bool SnmpSupported { get; private set; }
        public string SnmpVersion { get; private set; }
        public status? Status { get; private set; }
        public string SystemContact { get; private set; }
        public string SystemDescription { get; private set; }
        public string SystemLocation { get; private set; }
        public string SystemName { get; private set; }
        public string SystemObjectId { get; private set; }
        public string Uuid { get; private set; }

        /// <summary>
        /// This SNMP configuration group is set only by FromConfig and stays null until it runs.
        /// </summary>
        public string Hostname { get; private set; }
        public string ManagementAddress { get; private set; }
        public int? MsTimeout { get; private set; }
        public int? Retries { get; private set; }
        public int? SnmpPort { get; private set; }
        public string SnmpProxyAddress { get; private set; }
        public int? SnmpProxyPort { get; private set; }
        public bool? SnmpProxyTargetVarbindEnabled { get; private set; }

        /// <summary>
        /// Overwrites every node property and starts a fresh CustomAttributes collection, so
        /// calling it again does not carry over attributes from an earlier node.
        /// </summary>
        public void FromNode(node n)
        {
            Created = n.createdSpecified ? n.created : (DateTime?)null;
            CustomAttributes = new NameValueCollection();
            // A node with no custom attributes still ends up with an empty collection, never null.
            if (n.customAttributes != null)
            {
                // The indexer setter replaces any existing entry, so if an attribute name repeats,
                // only its last value is kept.
                foreach (customAttribute ca in n.customAttributes)
                        CustomAttributes[ca.name] = ca.value;
            }
            DeviceCategory = n.deviceCategory;
            DeviceDescription = n.deviceDescription;
            DeviceFamily = n.deviceFamily;
            DeviceModel = n.deviceModel;
            DeviceVendor = n.deviceVendor;
            // If discoveryStateSpecified is false the property is null, not the enum's first
            // member; Created, ManagementMode, Modified and Status follow the same rule.
            DiscoveryState = n.discoveryStateSpecified ? n.discoveryState : (discoveryState?)null;
            // These booleans are copied without any Specified check.
            EndNode = n.endNode;
            IPv4Router = n.IPv4Router;
            ID = n.id;
            LanSwitch = n.lanSwitch;
            LongName = n.longName;
            ManagementMode = n.managementModeSpecified ? n.managementMode : (managementMode?)null;
            Modified = n.modifiedSpecified ? n.modified : (DateTime?)null;
            Name = n.name;
            Notes = n.notes;
            SnmpSupported = n.snmpSupported;
            SnmpVersion = n.snmpVersion;
            Status = n.statusSpecified ? n.status : (status?)null;
            SystemContact = n.systemContact;
            SystemDescription = n.systemDescription;
            SystemLocation = n.systemLocation;
            SystemName = n.systemName;
            SystemObjectId = n.systemObjectId;
            Uuid = n.uuid;
        }

        /// <summary>
        /// An unspecified number becomes 0 and an unspecified proxy-target flag becomes false, so a
        /// 0 here can mean either an unspecified value or a real zero.
        /// </summary>
        public void FromConfig(snmpConfigResponse nodeConfig)
        {
            Hostname = nodeConfig.hostname;
            ManagementAddress = nodeConfig.managementAddress;
            MsTimeout = nodeConfig.msTimeoutSpecified ? nodeConfig.msTimeout : 0;
            Retries = nodeConfig.retriesSpecified ? nodeConfig.retries : 0;
            SnmpPort = nodeConfig.snmpPortSpecified ? nodeConfig.snmpPort : 0;
            SnmpProxyAddress = nodeConfig.snmpProxyAddress;
            SnmpProxyPort = nodeConfig.snmpProxyPortSpecified ? nodeConfig.snmpProxyPort : 0;
            SnmpProxyTargetVarbindEnabled = nodeConfig.snmpProxyTargetVarbindEnabledSpecified ? nodeConfig.snmpProxyTargetVarbindEnabled : false;
        }
    }
}
