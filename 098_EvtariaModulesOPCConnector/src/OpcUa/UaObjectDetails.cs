/*
 * Extends the object and property info models with definition hierarchies, property lists and a
 * built-in value type. The object constructor copies a fixed set of fields from an existing
 * OpcUaObjectInfo, and fields outside that set keep their defaults.
 */
using Evtaria.Models.Opc;
using System;
using System.Collections.Generic;
using Opc.Ua;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    public class UaObjectDetails : OpcUaObjectInfo
    {
        public List<string> DefinitionHierarchy { get; set; }
        public List<UaPropertyDetails> Properties { get; } = new List<UaPropertyDetails>();

        /// <summary>
        /// A null objectInfo throws a NullReferenceException on the first copy.
        /// </summary>
        public UaObjectDetails(OpcUaObjectInfo objectInfo)
        {
            ID = objectInfo.ID;
            ObjectName = objectInfo.ObjectName;
            ObjectType = objectInfo.ObjectType;
            NodeId = objectInfo.NodeId;
            Namespace = objectInfo.Namespace;
            NodeIdType = objectInfo.NodeIdType;
            ModuleServiceGuid = objectInfo.ModuleServiceGuid;
            Options = objectInfo.Options;
        }
    }

    public class UaPropertyDetails : OpcUaPropertyInfo
    {
        public BuiltInType ValueType { get; set; }
        public List<string> DefinitionHierarchy { get; set; }
        /// <summary>
        /// Links a property to the property it sits under; null marks a top-level property.
        /// </summary>
        public UaPropertyDetails Parent { get; set; }

        public override string ToString()
        {
            return NodeId;
        }
    }
}
