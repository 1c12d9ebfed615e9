/*
 * Reads and writes the subscription rows of an OPC UA server, where each row in
 * OPCSubscriptionParameters is keyed to its server by UniqueConnectionID and linked to one
 * EventParameter by EventParameterID. Every method opens its own data context, works inside it and
 * disposes it, so no tracked state is shared between calls. GetSubscribedNodesForService returns
 * the joined rows as info objects, and SyncSubscribedNodes takes such a list back. It deletes
 * missing rows, updates kept rows, inserts nodes whose EventParameterID is 0, commits, then
 * removes EventParameters that no row references any more. The obsolete methods work on the raw
 * entity type instead of the info objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Opc;
using System.Data.Linq;

namespace Evtaria.DataAccess.EA.OPC
{
    /// <summary>
    /// Declares no fields, so each static method works only on the context it opens itself.
    /// </summary>
    public class OpcSubscriptionDataManager : BaseDataManager
    {
        /// <summary>
        /// Get all subscribed nodes for an OPC service
        /// </summary>
        /// <param name="serviceGuid">ID for the service</param>
        /// <returns>List of all subscribed nodes including data from EventParameter</returns>
        public static List<OpcUaSubscriptionParameterInfo> GetSubscribedNodesForService(Guid serviceGuid)
        {
            // The query is materialised with ToList inside the using block, because a deferred
            // LINQ to SQL query enumerated after the context is disposed would throw.
            using (var ctx = GetDataContext())
            {
                // The inner join drops subscription rows whose EventParameterID has no matching
                // EventParameter. GenerateEvents is stored as an int, and only the value 1 maps to
                // true.
                return ctx.OPCSubscriptionParameters
                    .Join(
                    ctx.EventParameters,
                    o => o.EventParameterID,
                    e => e.ID,
                    (o, e) => new { o, e })
                    .Where(h => h.o.UniqueConnectionID == serviceGuid)
                    .Select(h => new OpcUaSubscriptionParameterInfo()
                    {
                        Deadband = h.o.Deadband,
                        DeadbandType = h.o.DeadbandTyp,
                        DisplayName = h.e.DisplayName,
                        EventParameterID = h.e.ID,
                        EventParameterName = h.e.Name,
                        GenerateEvents = (h.o.GenerateEvents == 1),
                        Namespace = h.o.NameSpace,
                        NodeId = h.o.NodeId,
                        NodeIdType = h.o.NodeIdTyp,
                        UniqueConnectionID = h.o.UniqueConnectionID,
                    })
                    .ToList<OpcUaSubscriptionParameterInfo>();
            }
        }

        /// <summary>
        /// Rename the relict of a subscribed node
        /// </summary>
        /// <param name="serviceGuid">No effect. Will be deprecated</param>
        /// <param name="nEventParameterId">ID of the node that should be renamed</param>
        /// <param name="strNamespace">new name space</param>
        /// <param name="strName">new name of the event parameter</param>
        public static void UpdateNodeNamespace(Guid serviceGuid, int nEventParameterId, string strNamespace, string strName)
        {
            // serviceGuid is not used, so both edits are found by the event parameter ID alone.
            using (var ctx = GetDataContext())
            {
                {
                    // If no EventParameter has this ID, the name is left unchanged and no error is
                    // raised.
                    EventParameter oldEventParameter = ctx.EventParameters.FirstOrDefault(e => e.ID == nEventParameterId);
                    if (oldEventParameter != null)
                    {
                        oldEventParameter.Name = strName;
                    }
                }
                
                {
                    // FirstOrDefault edits only the first subscription row that references this
                    // event parameter; any further rows keep their namespace.
                    OPCSubscriptionParameter oldOpcParameter = ctx.OPCSubscriptionParameters.FirstOrDefault(e => e.EventParameterID == nEventParameterId);
                    if (oldOpcParameter != null)
                    {
                        oldOpcParameter.NameSpace = strNamespace;
                    }
                }
                // Both edits are committed together by this single SubmitChanges call.
                ctx.SubmitChanges();
            }
        }

        /// <summary>
        /// To detect unique connection id of an already known OPC UA server we need to persist the last server id. This function sets the new server id as static one
        /// </summary>
        /// <param name="serviceGuidOld">server id of deprecated UA server that should in future get the new id</param>
        /// <param name="serviceGuidNew">new server id</param>
        public static void UpdateUniqueConnectionID(Guid serviceGuidOld, Guid serviceGuidNew)
        {
            using (var ctx = GetDataContext())
            {
                // ExecuteCommand runs at once without SubmitChanges, and {0} and {1} are passed as
                // query parameters rather than spliced into the text. Every row of the old server
                // moves to the new ID; if none exist, nothing changes.
                ctx.ExecuteCommand(@"
                    UPDATE [dbo].[OPCSubscriptionParameter] 
                        SET [UniqueConnectionID] = {0} 
                        WHERE [UniqueConnectionID] = {1}", serviceGuidNew.ToString(), serviceGuidOld.ToString());
            }
        }
        
        /// <summary>
        /// Synchronize the persisted list of all subscribed nodes for a given UA server with a new list.
        /// 
        /// That function does:
        /// - removing all known nodes from the list that have been deleted
        /// - editing all known  nodes that exist and persisted
        /// - adding all new nodes
        /// - removes all EventParameter whos parameters has been deleted
        /// </summary>
        /// <param name="serviceGuid"></param>
        /// <param name="listSubscribedNodes"></param>
        public static void SyncSubscribedNodes(Guid serviceGuid, List<OpcUaSubscriptionParameterInfo> listSubscribedNodes)
        {
            using (var ctx = GetDataContext())
            {
                // If no provider named "OPCConnector" exists, FirstOrDefault yields 0 and new
                // EventParameters get ProviderID 0.
                int iProviderId = (from p in ctx.EventProviders where p.Name == "OPCConnector" select p.ID).FirstOrDefault();
                // AsEnumerable runs the join on the server and builds the pairs in memory, so both
                // entities in each pair are tracked by ctx and later edits to them are saved.
                List<KeyValuePair<OPCSubscriptionParameter, EventParameter>> listCurrent =
                    (from o in ctx.OPCSubscriptionParameters
                        join e in ctx.EventParameters on o.EventParameterID equals e.ID
                        where o.UniqueConnectionID.Equals(serviceGuid)
                        select new { o, e }).AsEnumerable().Select(h => new KeyValuePair<OPCSubscriptionParameter, EventParameter>(h.o, h.e)).ToList(); 

                // Pairs that also appear in the incoming list; only these are updated below.
                List<KeyValuePair<OPCSubscriptionParameter, EventParameter>> listPersistent = new List<KeyValuePair<OPCSubscriptionParameter, EventParameter>>();

                // Event parameters that lost a subscription row in this pass; whether they are
                // still referenced is checked only after the first commit.
                List<int> listEventParameterToDelete= new List<int>();
                // sync
                // deleting
                foreach (KeyValuePair<OPCSubscriptionParameter, EventParameter> param in listCurrent)
                {
                    // Matching is by EventParameterID only. Example: current rows reference 5 and
                    // 7, incoming IDs are 5 and 0, so the row for 7 is deleted, 5 is kept and the
                    // 0 entry is inserted later.
                    if (!listSubscribedNodes.Any(p => p.EventParameterID == param.Value.ID))
                    {
                        ctx.OPCSubscriptionParameters.DeleteOnSubmit(param.Key);
                        // Several rows can share one event parameter, so its ID is recorded once.
                        if (!listEventParameterToDelete.Contains(param.Value.ID))
                        {
                            listEventParameterToDelete.Add(param.Value.ID);
                        }
                    }
                    else
                    {
                        listPersistent.Add(param);
                    }
                }
                // filling up contents of persistent nodes
                foreach (var param in listPersistent)
                {
                    // Cannot fail, since the check above guaranteed a match; with duplicate IDs in
                    // the incoming list, only the first one is applied.
                    OpcUaSubscriptionParameterInfo node = listSubscribedNodes.First(n => (n.EventParameterID == param.Value.ID));
                    param.Key.Deadband = node.Deadband;
                    param.Key.DeadbandTyp = node.DeadbandType;
                    param.Key.GenerateEvents = node.GenerateEvents ? 1 : 0;
                    param.Key.NameSpace = node.Namespace;
                    param.Key.NodeId = node.NodeId;
                    param.Key.NodeIdTyp = node.NodeIdType;
                    // The row takes the node's UniqueConnectionID, so a node that carries another
                    // server's ID moves the row to that server.
                    param.Key.UniqueConnectionID = node.UniqueConnectionID;
                    // Only DisplayName is copied to the linked EventParameter; its Name stays as
                    // stored.
                    param.Value.DisplayName = node.DisplayName;
                }

                // new nodes
                foreach (var newNode in listSubscribedNodes.Where(n => (n.EventParameterID == 0)).ToList())
                {
                    // Reuses an existing parameter of the same provider and name. A row deleted
                    // above whose node is re-added under the same name therefore links to the same
                    // EventParameter again, and the orphan check finds it in use and keeps it.
                    EventParameter oldEventParameter = ctx.EventParameters.FirstOrDefault(ep => (ep.ProviderID == iProviderId) && (ep.Name == newNode.EventParameterName));
                    if (oldEventParameter != null)
                    {
                        // update old EventParameter with new DisplayName
                        oldEventParameter.DisplayName = newNode.DisplayName;
                    }
                    else
                    {
                        // there is no EventParameter, maybe we need a new one
                        // new EventParameter
                        oldEventParameter = new EventParameter()
                        {
                            ProviderID = iProviderId,
                            Name = newNode.EventParameterName,
                            DisplayName = newNode.DisplayName,
                            XPath = "",
                            Description = "",
                            Options = 0,
                            ForbiddenEvaluations = 0
                        };
                    }


                    // Setting the EventParameter association makes LINQ to SQL insert a new
                    // EventParameter together with the row and fill EventParameterID on submit.
                    OPCSubscriptionParameter nodeNew = new OPCSubscriptionParameter()
                    {
                        EventParameter = oldEventParameter,
                        Deadband = newNode.Deadband,
                        DeadbandTyp = newNode.DeadbandType,
                        GenerateEvents = newNode.GenerateEvents ? 1 : 0,
                        NameSpace = newNode.Namespace,
                        NodeIdTyp = newNode.NodeIdType,
                        NodeId = newNode.NodeId,
                        UniqueConnectionID = newNode.UniqueConnectionID
                    };

                    ctx.OPCSubscriptionParameters.InsertOnSubmit(nodeNew);
                }
                // Deletes, updates and inserts are committed before the orphan check, so the
                // queries below see the stored state, including rows of other servers.
                ctx.SubmitChanges();


                // delete unused EventParameter if nobody links them
                foreach (int nId in listEventParameterToDelete)
                {
                    // Any reference from any server keeps the event parameter.
                    bool bIsInUse = ctx.OPCSubscriptionParameters.Any(o => o.EventParameterID == nId);
                    if (!bIsInUse)
                    {
                        EventParameter oldEventParameter = ctx.EventParameters.FirstOrDefault(e => e.ID == nId);
                        if (oldEventParameter != null)
                        {
                            ctx.EventParameters.DeleteOnSubmit(oldEventParameter);
                        }
                    }
                }
                // This second commit is separate, so if it fails, the changes from the first
                // commit stay in place.
                ctx.SubmitChanges();
            }
        }

        [Obsolete]
        public static List<OPCSubscriptionParameter> GetSubscribedNodes(Guid iUniqueConnectionId)
        {
            using (var ctx = GetDataContext())
            {
                // Returns bare rows without a join, so rows whose EventParameter is missing are
                // included.
                return (from OPCSubscriptionParameter o in ctx.OPCSubscriptionParameters
                        where o.UniqueConnectionID == iUniqueConnectionId
                        select o).ToList();
            }
        }

        [Obsolete]
        public static void DeleteSubscribedNodes(Guid iUniqueConnectionId)
        {
            using (var ctx = GetDataContext())
            {
                List<OPCSubscriptionParameter> oldOpcParameter = (from OPCSubscriptionParameter o in ctx.OPCSubscriptionParameters 
                                                                  where o.UniqueConnectionID == iUniqueConnectionId
                                                                  select o).ToList();
                // Contains on the in-memory ID list is turned into an IN condition in SQL.
                List<EventParameter> oldEventParameter = (from EventParameter e in ctx.EventParameters
                                                          where oldOpcParameter.Select(x => x.EventParameterID).Contains(e.ID)
                                                          select e).ToList();

                if (oldOpcParameter != null && oldEventParameter != null)
                {
                    ctx.OPCSubscriptionParameters.DeleteAllOnSubmit(oldOpcParameter);
                    ctx.EventParameters.DeleteAllOnSubmit(oldEventParameter);
                    ctx.SubmitChanges();
                }
            }
        }

        [Obsolete]
        public static void AddSubscribedNodes(List<OPCSubscriptionParameter> listNewNodes)
        {
            List<OPCSubscriptionParameter> listNodes = new List<OPCSubscriptionParameter>();

            using (var ctx = GetDataContext())
            {
                // Same provider lookup as in SyncSubscribedNodes, with 0 when the provider is
                // missing.
                int iProviderId = (from p in ctx.EventProviders where p.Name == "OPCConnector" select p.ID).FirstOrDefault();

                foreach (OPCSubscriptionParameter node in listNewNodes)
                {
                    // Example: NodeId "Temp" with NameSpace "2" gives the display name "Temp (2)";
                    // with an empty namespace it stays "Temp".
                    string displayName = node.NodeId;
                    if (!String.IsNullOrEmpty(node.NameSpace))
                        displayName = String.Format("{0} ({1})", displayName, node.NameSpace);

                    // A new EventParameter is always created here, with no reuse of an existing
                    // one by name.
                    EventParameter eventparam = new EventParameter()
                    {
                        ProviderID = iProviderId,
                        Name = node.NameSpace + ';' + node.NodeIdTyp + '=' + node.NodeId,
                        DisplayName = displayName,
                        XPath = "",
                        Description = "",
                        Options = 0,
                        ForbiddenEvaluations = 0
                    };

                    // Copies the input into a fresh entity instead of inserting the caller's
                    // objects, which could belong to another context.
                    OPCSubscriptionParameter opcnode = new OPCSubscriptionParameter()
                    {
                        EventParameter = eventparam,
                        Deadband = node.Deadband,
                        DeadbandTyp = node.DeadbandTyp,
                        GenerateEvents = node.GenerateEvents,
                        NameSpace = node.NameSpace,
                        NodeIdTyp = node.NodeIdTyp,
                        NodeId = node.NodeId,
                        UniqueConnectionID = node.UniqueConnectionID
                    };

                    listNodes.Add(opcnode);
                }

                // All rows and their linked EventParameters are inserted by one SubmitChanges
                // call.
                ctx.OPCSubscriptionParameters.InsertAllOnSubmit(listNodes);
                ctx.SubmitChanges();
            }
        }
    }
}
