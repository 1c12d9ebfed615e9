/*
 * Reads and writes the OPC UA configuration tables (nodes, objects, object default properties and
 * event subscriptions), with each static method opening and disposing its own data context from
 * BaseDataManager. Reads return the rows of the given service plus shared rows whose
 * ModuleServiceGuid is null. Writes either update a row found by ID, insert only entries not yet
 * stored, or, in SetNodes, synchronise a service's node set. No state is kept between calls.
 */
using Evtaria.Common;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Opc;
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable CS1591

namespace Evtaria.DataAccess.EA.OPC
{
    public class OpcUaDataManager : BaseDataManager
    {
        /// <summary>
        /// Renames a namespace in both the object and node tables with raw SQL, and the {0} to {2}
        /// placeholders are passed as command parameters. Shared rows with a null ModuleServiceGuid
        /// are renamed too, so every service using them sees the change.
        /// </summary>
        public static void UpdateNodeNamespace(Guid serviceGuid, string namespaceOld, string namespaceNew)
        {
            using (var dc = GetDataContext())
            {
                dc.ExecuteCommand(@"
                    UPDATE [dbo].[OpcUaObjects] 
                        SET [Namespace] = {0} 
                        WHERE [Namespace] = {1} AND ([ModuleServiceGuid] IS NULL OR [ModuleServiceGuid] = {2})",
                    namespaceNew, namespaceOld, serviceGuid.ToString());

                dc.ExecuteCommand(@"
                    UPDATE [dbo].[OpcUaNodes] 
                        SET [Namespace] = {0} 
                        WHERE [Namespace] = {1} AND ([ModuleServiceGuid] IS NULL OR [ModuleServiceGuid] = {2})",
                    namespaceNew, namespaceOld, serviceGuid.ToString());
            }
        }

        public static List<OpcUaNodeInfo> GetNodes(Guid serviceGuid)
        {
            using (var dc = GetDataContext())
            {
                // ToList runs the query before the using block disposes the context.
                return dc.OpcUaNodes
                    .Where(n => n.ModuleServiceGuid == null || n.ModuleServiceGuid == serviceGuid)
                    .Select(n => n.ToOpcUaNodeInfo()).ToList();
            }
        }

        /// <summary>
        /// Makes the stored nodes for serviceGuid match the input in one SubmitChanges. For
        /// example, with stored service nodes A and B, shared node S, and input A and C, A is
        /// updated, C is inserted, B is deleted and S is kept. An empty list deletes all of the
        /// service's own nodes.
        /// </summary>
        public static void SetNodes(Guid serviceGuid, List<OpcUaNodeInfo> nodes)
        {
            using (var dc = GetDataContext())
            {
                var nodesExisting = dc.OpcUaNodes.Where(n => n.ModuleServiceGuid == null || n.ModuleServiceGuid == serviceGuid).ToList();
                foreach (var node in nodes)
                {
                    // A node is identified by ModuleServiceGuid, NodeId and NodeIdType together.
                    // An input node whose guid is neither null nor serviceGuid never matches and
                    // is inserted.
                    var nodeExisting = nodesExisting.FirstOrDefault(n => n.ModuleServiceGuid == node.ModuleServiceGuid && n.NodeId == node.NodeId && n.NodeIdType == node.NodeIdType);
                    if (nodeExisting == null)
                    {
                        nodeExisting = new OpcUaNode();
                        dc.OpcUaNodes.InsertOnSubmit(nodeExisting);
                    }
                    else
                    {
                        // Removing the match keeps it out of the delete list below. A later input
                        // node with the same key then finds nothing and is inserted as new.
                        nodesExisting.Remove(nodeExisting);
                    }
                    nodeExisting.Update(node);
                }
                // Shared nodes are only updated when matched here and are never deleted.
                nodesExisting.RemoveAll(n => n.ModuleServiceGuid == null);
                dc.OpcUaNodes.DeleteAllOnSubmit(nodesExisting);
                dc.SubmitChanges();
            }
        }

        public static List<OpcUaObjectInfo> GetObjects(Guid serviceGuid)
        {
            using (var dc = GetDataContext())
            {
                return dc.OpcUaObjects
                    .Where(o => o.ModuleServiceGuid == null || o.ModuleServiceGuid == serviceGuid)
                    .Select(o => o.ToOpcUaObjectInfo()).ToList();
            }
        }

        /// <summary>
        /// Returns false without writing when no object has obj.ID; otherwise it copies obj onto
        /// the row and saves.
        /// </summary>
        public static bool UpdateObject(OpcUaObjectInfo obj)
        {
            using (var dc = GetDataContext())
            {
                var objectExisting = dc.OpcUaObjects.Where(o => o.ID == obj.ID).FirstOrDefault();
                if (objectExisting == null)
                {
                    return false;
                }
                objectExisting.Update(obj);
                dc.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// Creates nodes for an object's properties that have no node yet, taking their settings
        /// from the default property of the same name. A property is skipped if it has no default,
        /// if its default is marked Ignore, or if an existing node of this object already uses its
        /// name.
        /// </summary>
        public static void AddNewObjectProperties(OpcUaObjectInfo obj, List<OpcUaPropertyInfo> properties, List<OpcUaObjectDefaultPropertyInfo> defaultProperties)
        {
            using (var dc = GetDataContext())
            {
                // Nodes count as existing only when they are scoped like obj, meaning both guids
                // are null or the guids are equal.
                var nodesExisting = dc.OpcUaNodes.Where(n => n.ObjectType == obj.ObjectType && n.Object == obj.ObjectName && (n.ModuleServiceGuid == null && obj.ModuleServiceGuid == null || n.ModuleServiceGuid == obj.ModuleServiceGuid)).ToList();
                var nodesToAdd = properties.Join(defaultProperties, p => p.Name, d => d.Property, (p, d) => new { p, d }).Where(a => !nodesExisting.Any(n => n.ObjectProperty == a.p.Name) && !a.d.Ignore).Select(a => new OpcUaNode
                {
                    Namespace = a.p.Namespace,
                    NodeId = a.p.NodeId,
                    NodeIdType = a.p.NodeIdType,
                    Deadband = a.d.Deadband,
                    DeadbandType = a.d.DeadbandType,
                    GenerateEvents = a.d.GenerateEvents,
                    AlertCondition = a.d.AlertCondition,
                    ResetCondition = a.d.ResetCondition,
                    EventParameter = a.d.EventParameter,
                    EventGroup = a.d.EventGroup,
                    Object = obj.ObjectName,
                    ObjectType = obj.ObjectType,
                    ObjectProperty = a.p.Name,
                    SynchOptions = 127,
                    ModuleServiceGuid = obj.ModuleServiceGuid,
                    Options = (int)a.d.Options
                }).ToList();
                dc.OpcUaNodes.InsertAllOnSubmit(nodesToAdd);
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// A null objectType returns the defaults for all object types.
        /// </summary>
        public static List<OpcUaObjectDefaultPropertyInfo> GetObjectDefaultProperties(string objectType)
        {
            using (var dc = GetDataContext())
            {
                return dc.OpcUaObjectDefaultProperties.Where(p => objectType == null || p.ObjectType == objectType)
                    .Select(p => p.ToOpcUaObjectDefaultPropertyInfo()).ToList();
            }
        }

        /// <summary>
        /// Inserts defaults for objectType that are not stored yet, after dropping input entries of
        /// other types. An entry counts as stored when its ID or its Property name matches an
        /// existing row of that type, so existing rows are never changed.
        /// </summary>
        public static void AddNewObjectDefaultProperties(string objectType, List<OpcUaObjectDefaultPropertyInfo> defaultProperties)
        {
            defaultProperties = defaultProperties.Where(p => p.ObjectType == objectType).ToList();

            using (var dc = GetDataContext())
            {
                var propsExisting = dc.OpcUaObjectDefaultProperties.Where(p => p.ObjectType == objectType).ToList();
                var propsToAdd = defaultProperties.Where(d => !propsExisting.Any(p => p.ID == d.ID || p.Property == d.Property)).Select(d => new OpcUaObjectDefaultProperty
                {
                    Property = d.Property,
                    ObjectType = d.ObjectType,
                    Deadband = d.Deadband,
                    DeadbandType = d.DeadbandType,
                    GenerateEvents = d.GenerateEvents,
                    AlertCondition = d.AlertCondition,
                    ResetCondition = d.ResetCondition,
                    EventParameter = d.EventParameter,
                    EventGroup = d.EventGroup,
                    Ignore = d.Ignore,
                    Options = (int)d.Options
                }).ToList();
                dc.OpcUaObjectDefaultProperties.InsertAllOnSubmit(propsToAdd);
                dc.SubmitChanges();
            }
        }

        public static List<OpcUaEventSubscriptionInfo> GetEvents(Guid serviceGuid)
        {
            using (var dc = GetDataContext())
            {
                return dc.OpcUaEventSubscriptions
                    .Where(e => e.ModuleServiceGuid == null || e.ModuleServiceGuid == serviceGuid)
                    .Select(e => e.ToOpcUaEventSubscriptionInfo()).ToList();
            }
        }

        /// <summary>
        /// Like UpdateObject, it returns false if no subscription has evnt.ID; otherwise it updates
        /// and saves the row.
        /// </summary>
        public static bool UpdateEvent(OpcUaEventSubscriptionInfo evnt)
        {
            using (var dc = GetDataContext())
            {
                var eventExisting = dc.OpcUaEventSubscriptions.Where(e => e.ID == evnt.ID).FirstOrDefault();
                if (eventExisting == null)
                {
                    return false;
                }
                eventExisting.Update(evnt);
                dc.SubmitChanges();
                return true;
            }
        }
    }
}
