/*
 * Reads and writes remote action rows through a LINQ to SQL data context. The internal query
 * builders compose IQueryable filters by tenant, user scope, executor type, excluded IDs, text and
 * tag, and return an empty but still composable query when nothing may be seen. The public methods
 * each open their own context, run a query or a change set, and dispose the context before
 * returning, so any data the caller needs later must be loaded before that point. Insert and
 * update copy fields from a caller-supplied RemoteAction into entities tracked by the context, add
 * access control rows and tags, and submit inside a TransactionScope. Parameter sync reconciles
 * stored parameters against a complete list from the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;
using Evtaria.DataAccess.EA.Database;
using System.Transactions;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public partial class ActionDataManager : BaseDataManager
    {
        public const int MAX_LENGTH_ACTION_NAME = 100;
        public const int MAX_LENGTH_ACTION_DESCRIPTION = 250;


        /// <summary>
        /// Returns a count of active remote actions
        /// </summary>
        public static int GetActiveRemoteActionsCount()
        {
            // The context is disposed when the using block ends, and Count runs before that, so
            // the query executes while the connection is still usable.
            using (MMEADataContext dc = GetDataContext())
            {
                // Only rows with Status 1 are counted, and the count is computed by the database
                // rather than in memory.
                return dc.RemoteActions.Where(q => q.Status == 1).Count();
            }
        }


        /// <summary>
        /// A tenant list that is null or contains -1 yields a query matching nothing. Otherwise the
        /// actions are restricted to IDs belonging to the given tenants, then optionally narrowed
        /// by executor type and exclusions.
        /// </summary>
        internal static IQueryable<RemoteAction> GetRemoteActionsQuery(MMEADataContext context, int[] tenantIds, int[] excludeRAIds = null, RemoteActionExecutorTypes? executorTypes = null)
        {
            if ((tenantIds != null) && (!tenantIds.Contains(-1)))
            {
                // An inner join on ID keeps only actions whose ID appears in the tenant entity
                // query. An ID returned more than once by that query produces one row per match.
                var q = context.RemoteActions.Join(TenantDataManager.QueryEntityIdsOfTenants(context, Common.Definitions.EnterpriseAlert.EntityTypes.RemoteAction, tenantIds),
                                                   ra => ra.ID,
                                                   tid => tid,
                                                   (ra, tid) => ra);

                if (executorTypes.HasValue)
                {
                    // The executor type is compared for equality with the stored integer, not as a
                    // bit test.
                    q = q.Where(ra => ra.ExecutorType == (int)executorTypes.Value);
                }

                if ((excludeRAIds != null) && excludeRAIds.Any())
                {
                    // The array Contains is translated into an SQL IN list. An empty array is
                    // skipped entirely, so it excludes nothing.
                    q = q.Where(ra => !excludeRAIds.Contains(ra.ID));
                }

                return q;
            }
            else
            {
                // A constant false condition gives a query with no rows that callers can still
                // chain further operators onto.
                return from t in context.RemoteActions
                       where false
                       select t;
            }
        }

        /// <summary>
        /// Unlike the tenant-only overload, a null tenant list or one containing -1 means no tenant
        /// restriction here. The scope-based query is then returned unjoined instead of an empty
        /// result.
        /// </summary>
        internal static IQueryable<RemoteAction> GetRemoteActionsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, int[] tenantIds, int[] excludeRAIds, RemoteActionExecutorTypes? executorTypes)
        {
            var qry = (tenantIds != null) && (!tenantIds.Contains(-1)) ? GetRemoteActionsQuery(context,
                                                                                                userId,
                                                                                                scope,
                                                                                                isGSA).Join(TenantDataManager.QueryEntityIdsOfTenants(context,
                                                                                                                                                      Common.Definitions.EnterpriseAlert.EntityTypes.RemoteAction,
                                                                                                                                                      tenantIds),
                                                                                                            ra => ra.ID,
                                                                                                            tid => tid,
                                                                                                            (ra, tid) => ra)
                                                                                         : GetRemoteActionsQuery(context,
                                                                                                                 userId,
                                                                                                                 scope,
                                                                                                                 isGSA);

            if (executorTypes.HasValue)
            {
                qry = qry.Where(ra => ra.ExecutorType == (int)executorTypes.Value);
            }

            if ((excludeRAIds != null) && excludeRAIds.Any())
            {
                qry = qry.Where(ra => !excludeRAIds.Contains(ra.ID));
            }

            return qry;
        }

        /// <summary>
        /// Maps the caller's scope to a base query. Self and No see nothing, Team chooses between
        /// two helpers by isGSA, and any other enum value throws UnsupportedScopeException.
        /// </summary>
        internal static IQueryable<RemoteAction> GetRemoteActionsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
        {
            switch (scope)
            {
                case ScopeTypes.Self:
                case ScopeTypes.No:
                    return from t in context.RemoteActions
                           where false
                           select t;
                case ScopeTypes.System:
                    return GetRemoteActionsQuerySystem(context);
                case ScopeTypes.Tenant:
                    return GetRemoteActionsQueryTenant(context, userId);
                case ScopeTypes.Team:
                    return isGSA ? GetRemoteActionsQueryOwner(context, userId) :
                                   GetRemoteActionsQueryOwnerAndTenant(context, userId);
                default:
                    throw new UnsupportedScopeException(scope);
            }
        }

        /// <summary>
        /// Builds on the scope query. A null or empty filterText or tag leaves that part of the
        /// filter off.
        /// </summary>
        internal static IQueryable<RemoteAction> GetRemoteActionsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, string filterText, string tag = null)
        {
            IQueryable<RemoteAction> remoteActionQuery = GetRemoteActionsQuery(context, userId, scope, isGSA);

            if (!String.IsNullOrEmpty(filterText))
            {
                // The search text is lowered once in memory so only the column side needs LOWER in
                // SQL. For example, "Restart" becomes "restart" and matches a name "Server
                // restart" through a LIKE containment test on either Name or Description.
                filterText = filterText.ToLower();
                remoteActionQuery = remoteActionQuery.Where(p => p.Description.ToLower().Contains(filterText) || p.Name.ToLower().Contains(filterText));
            }

            if (!String.IsNullOrEmpty(tag))
            {
                tag = tag.ToLower();
                // The tag must match a whole tag name ignoring case. A tag of "Linux" matches a
                // tag named "linux" but not "linux-servers". Count() > 0 keeps actions with at
                // least one such tag.
                remoteActionQuery = remoteActionQuery.Where(p => ((IEnumerable<RemoteActionTag>)p.RemoteActionTags).Where(t => t.Tag.Name.ToLower().Equals(tag)).Count() > 0);
            }

            return remoteActionQuery;
        }

        /// <summary>
        /// returns true if user with userId and remote actions assign role has access to remote action directly with its id
        /// </summary>
        public static bool IsRemoteActionAvailableFor(int remoteActionId, int userID, ScopeTypes scope, bool isGSA)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Any is evaluated by the database inside the same scope-filtered query, so an
                // action that exists but lies outside the user's scope returns false.
                return GetRemoteActionsQuery(context, userID, scope, isGSA).Any(p => p.ID == remoteActionId);
            }
        }

        /// <summary>
        /// returns a list of remote action id's from a given set that are available to an user and his roles
        /// </summary>
        public static List<int> GetAvailableRemoteActionIds(IEnumerable<int> remoteActionIds, int userID, ScopeTypes scope, bool isGSA)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The given IDs become an IN list. IDs outside the user's scope are dropped,
                // duplicates in the input do not repeat in the output, and no ordering is applied
                // to the result.
                return GetRemoteActionsQuery(context, userID, scope, isGSA).Where(r => remoteActionIds.Contains(r.ID)).Select(r => r.ID).ToList();
            }
        }

        /// <summary>
        /// gets one remote action with all details
        /// </summary>
        public static RemoteAction GetRemoteAction(int actionId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The returned entity outlives the context, so every association the caller may
                // touch is loaded eagerly here. Touching a deferred association after disposal
                // fails in LINQ to SQL.
                DataLoadOptions los = new DataLoadOptions();
                los.LoadWith((RemoteAction a) => a.RemoteActionParameters);
                los.LoadWith((RemoteAction a) => a.RemoteActionDefinition);
                los.LoadWith((RemoteAction a) => a.RemoteActionTags);
                los.LoadWith((RemoteAction a) => a.MMPROFILE);
                los.LoadWith((RemoteActionTag t) => t.Tag);
                los.LoadWith((RemoteActionDefinition d) => d.RemoteActionDefinitionParameters);
                // LoadOptions must be assigned before the first query on this context, which is
                // why it is set ahead of the lookup.
                context.LoadOptions = los;

                // Returns null when no action has this ID.
                return context.RemoteActions.Where(a => a.ID == actionId).FirstOrDefault();
            }
        }

        /// <summary>
        /// Loads a narrower graph than the overload above: the definition plus each parameter with
        /// its definition parameter, rather than tags and profile.
        /// </summary>
        public static RemoteAction GetRemoteAction(int nActionId, bool loadExecutionDetails)
        {
            using (MMEADataContext context = GetDataContext())
            {
                DataLoadOptions los = new DataLoadOptions();
                los.LoadWith((RemoteAction a) => a.RemoteActionDefinition);
                los.LoadWith((RemoteAction a) => a.RemoteActionParameters);
                los.LoadWith((RemoteActionParameter p) => p.RemoteActionDefinitionParameter);
                context.LoadOptions = los;

                var ra = context.RemoteActions.Where(a => a.ID == nActionId).FirstOrDefault();

                if ((ra != null) && loadExecutionDetails)
                {
                    // LoadDetails runs only for a found action and before the context is disposed,
                    // so anything it loads can still reach the database.
                    ra.LoadDetails(true);
                }

                return ra;
            }
        }
        
        /// <summary>
        /// Takes a list of remote action parameters and updates changes in the database and syncs the deltas.
        /// </summary>
        /// <param name="nActionId">The remote action id</param>
        /// <param name="listParameters">The list of all remote action parameters</param>
        public static void SyncRemoteActionParameters(int nActionId, List<RemoteActionParameter> listParameters)
        {
            // Parameters are matched by ActionDefinitionParameterID, not by their row ID. Stored
            // ones without a match are deleted, matched ones are overwritten, and items whose ID
            // is -1 are inserted, all in one SubmitChanges.
            using (MMEADataContext context = GetDataContext())
            {
                // abort if action was deleted meanwhile
                if (!context.RemoteActions.Any(ra => ra.ID == nActionId))
                {
                    // Returns without writing anything, and without an error, when the action no
                    // longer exists.
                    return;
                }

                // load all existing remote action parameters
                var parms = context.RemoteActionParameters.Where(rap => rap.ActionID == nActionId).ToList();

                // find modified parameters
                var changedParameters = new List<KeyValuePair<RemoteActionParameter, RemoteActionParameter>>();
                // Deletions are only queued here. Nothing reaches the database until SubmitChanges
                // at the end.
                foreach (var parm in parms)
                {
                    // If the caller's list holds two items with the same definition parameter ID,
                    // the first one wins.
                    var item = listParameters.FirstOrDefault(p => p.ActionDefinitionParameterID == parm.ActionDefinitionParameterID);
                    if (item == null)
                    {
                        // a remote action parameter was deleted
                        context.RemoteActionParameters.DeleteOnSubmit(parm);
                    }
                    else
                    {
                        // a remote action parameter was modified
                        changedParameters.Add(new KeyValuePair<RemoteActionParameter, RemoteActionParameter>(parm, item));
                    }
                }
                // Only these four fields are copied onto the tracked rows. Change tracking turns
                // the assignments into UPDATE statements at submit.
                foreach (var changedParameter in changedParameters)
                {
                    changedParameter.Key.DisplayName = changedParameter.Value.DisplayName;
                    changedParameter.Key.DefaultValue = changedParameter.Value.DefaultValue;
                    changedParameter.Key.Options = changedParameter.Value.Options;
                    changedParameter.Key.Values = changedParameter.Value.Values;
                }

                // find new parameters
                var parmsToInsert = listParameters.Where(p => p.ID == -1).ToList();
                // An ID of -1 marks a parameter not yet stored. With caller IDs 7 and -1, row 7 is
                // updated if its definition parameter matches a stored one, and the -1 item is
                // inserted with the ActionID taken from that caller item.
                foreach (var remoteActionParameter in parmsToInsert)
                {
                    RemoteActionParameter newParm = new RemoteActionParameter()
                    {
                        ActionDefinitionParameterID = remoteActionParameter.ActionDefinitionParameterID,
                        DisplayName = remoteActionParameter.DisplayName,
                        DefaultValue = remoteActionParameter.DefaultValue,
                        Options = remoteActionParameter.Options,
                        Values = remoteActionParameter.Values,
                        ActionID = remoteActionParameter.ActionID
                    };
                    // newParm is inserted, not the object passed in by the caller, so the caller's
                    // instance is not tracked by this context.
                    context.RemoteActionParameters.InsertOnSubmit(newParm);
                }

                // submit changes
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Runs the insert and its SubmitChanges in one transaction. An exception anywhere before
        /// Complete leaves the scope incomplete, so all queued rows, including access control and
        /// tags, are rolled back together.
        /// </summary>
        public static int InsertRemoteAction(RemoteAction remoteAction, int nCreatorId, IEnumerable<string> listTagNames, bool bInsertParameters)
        {
            if (remoteAction == null)
            {
                throw new ArgumentNullException("Can't insert remote action. The remote action is null.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                using (var tScope = new TransactionScope())
                {
                    // The helper only queues inserts on the context. This SubmitChanges is what
                    // writes them.
                    var insertedRemoteAction = InsertRemoteAction(context, remoteAction, nCreatorId, listTagNames, bInsertParameters);
                    context.SubmitChanges();
                    tScope.Complete();
                    // The ID is read only after SubmitChanges has written the row.
                    return insertedRemoteAction.ID;
                }
            }
        }

        private static RemoteAction InsertRemoteAction(MMEADataContext context, RemoteAction remoteAction, int nCreatorId, IEnumerable<string> listTagNames, bool bInsertParameters)
        {
            // Delegates with the caller's own name as the stored name.
            return InsertRemoteAction(context,
                remoteAction,
                nCreatorId,
                listTagNames,
                remoteAction.Name,  // because the name has to be unique inside the system, give it the same name
                bInsertParameters);
        }

        /// <summary>
        /// Queues, without submitting, an access control item, an entry giving the creator rights,
        /// the new action, and optionally copies of its parameters and its tags. The caller must
        /// call SubmitChanges for any of it to be written.
        /// </summary>
        private static RemoteAction InsertRemoteAction(MMEADataContext context, RemoteAction remoteAction, int nCreatorId, IEnumerable<string> listTagNames, string strName, bool bInsertParameters)
        {
            // check if creator id is not null and load creator profile
            var creator = context.MMPROFILEs.Where(p => p.ID == nCreatorId).FirstOrDefault();
            // An unknown creator ID throws before anything is queued, although the exception type
            // is ArgumentNullException rather than ArgumentException.
            if (creator == null)
            {
                throw new ArgumentNullException(string.Format("Can't insert remote action. No creator profile information for ID='{0}' found.", nCreatorId));
            }

            // create an access control object and rights for creator
            AccessControlItem aci = new AccessControlItem()
            {
                ResourceType = (int)AccessControl.ResourceType.Action,
                Created = DateTime.UtcNow
            };

            // The creator's rights are the bitwise OR of Add, Activate, Edit and Read, stored as
            // one integer permission value.
            AccessControlList acl = new AccessControlList()
            {
                AccessControlItem = aci,
                AccountType = (int)AccessControl.AccountType.Profile,
                AccountID = nCreatorId,
                Permission = (int)Common.Definitions.Permissions.Add | (int)Common.Definitions.Permissions.Activate | (int)Common.Definitions.Permissions.Edit | (int)Common.Definitions.Permissions.Read
            };
            // The action references aci as well, so LINQ to SQL orders the inserts so that aci's
            // key exists before the dependent rows are written.
            context.AccessControlItems.InsertOnSubmit(aci);
            context.AccessControlLists.InsertOnSubmit(acl);



            // create the remote action
            RemoteAction remAction = new RemoteAction()
            {
                Name = strName,
                Description = remoteAction.Description,
                ActionStatus = remoteAction.ActionStatus,
                ActionType = remoteAction.ActionType,
                ActionDefinitionID = remoteAction.ActionDefinitionID,
                Status = remoteAction.Status,
                StatusDescription = remoteAction.Description,
                AccessControlItem = aci,
                Options = remoteAction.Options,
                ExecutorType = remoteAction.ExecutorType,
                Created = DateTime.UtcNow,
                CreatedBy = creator.ID,
                CreatedByProfName = creator.PROFNAME,
                DashboardOptions = remoteAction.DashboardOptions
            };


            // set server id if specified
            if (remoteAction.ActionDefinitionID.HasValue)
            {
                // load action definition from db
                var actionDef = context.RemoteActionDefinitions.Where(d => d.ID == remoteAction.ActionDefinitionID.Value).FirstOrDefault();
                // A missing definition throws after inserts were queued. They are never submitted
                // because the context is discarded and the public caller's transaction is not
                // completed.
                if (actionDef == null)
                {
                    throw new ArgumentNullException(string.Format("Can't insert remote action. No action definition for ID='{0}' found.", remoteAction.ActionDefinitionID.Value));
                }

                remAction.ActionDefinitionID = actionDef.ID;
                // ServerID comes from the definition. Without a definition ID it keeps the new
                // entity's default.
                remAction.ServerID = actionDef.ServerID;
            }


            // add action to database
            context.RemoteActions.InsertOnSubmit(remAction);

            // insert parameters if they have to be added. We need parameters for editing remote actions
            if (bInsertParameters)
            {
                // New parameter objects are added to the new action's collection, so their
                // ActionID is filled in from the association at submit instead of coming from the
                // caller.
                foreach (RemoteActionParameter layoutRemoteActionParameter in remoteAction.RemoteActionParameters)
                {
                    remAction.RemoteActionParameters.Add(new RemoteActionParameter()
                    {
                        ActionDefinitionParameterID = layoutRemoteActionParameter.ActionDefinitionParameterID,
                        DisplayName = layoutRemoteActionParameter.DisplayName,
                        DefaultValue = layoutRemoteActionParameter.DefaultValue,
                        Options = layoutRemoteActionParameter.Options,
                        Values = layoutRemoteActionParameter.Values
                    });
                }
            }


            // insert tags if available
            if ((listTagNames != null) && (listTagNames.Count() > 0))
            {
                // Distinct uses ordinal string equality, so "Linux" and "linux" are both passed on
                // here. Null or empty names are skipped.
                foreach (var remoteActionTag in listTagNames.Distinct())
                {
                    if (!string.IsNullOrEmpty(remoteActionTag))
                    {
                        remAction.RemoteActionTags.Add(new RemoteActionTag()
                        {
                            Tag = GetOrCreateTag(context, remoteActionTag),
                            Options = 0
                        });
                    }
                }
            }

            return remAction;
        }

        /// <summary>
        /// Loads the stored action, checks any new definition, then overwrites its fields and
        /// replaces all of its tags in one transaction. The caller's object itself is never
        /// attached to the context.
        /// </summary>
        public static void UpdateRemoteAction(RemoteAction changedAction, IEnumerable<string> listTagNames)
        {
            if (changedAction == null)
            {
                throw new ArgumentNullException("Can't update remote action. The remote action is null.");
            }

            using (MMEADataContext context = GetDataContext())
            {
                // load existing remote action
                var dbRemoteAction = context.RemoteActions.Where(a => a.ID == changedAction.ID).FirstOrDefault();
                if (dbRemoteAction == null)
                {
                    // A missing action throws ArgumentException, unlike the ArgumentNullException
                    // thrown for a missing definition below.
                    throw new ArgumentException(string.Format("Can't update remote action. No remote action for ID='{0}' found.", changedAction.ID));
                }

                // if action definition id was changed, check if the new one is really available and get the server id
                int? nActionDefinitionId = null;
                int? nServerID = null;
                // These defaults apply when no definition ID is given: definition and server are
                // cleared and Status becomes -1. With a definition, Status takes the caller's
                // value and ServerID follows the definition.
                int nStatus = -1;
                if (changedAction.ActionDefinitionID.HasValue)
                {
                    var actionDef = context.RemoteActionDefinitions.Where(d => d.ID == changedAction.ActionDefinitionID.Value).FirstOrDefault();
                    if (actionDef == null)
                    {
                        throw new ArgumentNullException(string.Format("Can't update remote action. No action definition for ID='{0}' found.", changedAction.ActionDefinitionID.Value));
                    }

                    nActionDefinitionId = actionDef.ID;
                    nServerID = actionDef.ServerID;
                    nStatus = changedAction.Status;
                }

                // The reads above run outside this transaction. It covers only the writes made by
                // SubmitChanges.
                using (TransactionScope tScope = new TransactionScope())
                {
                    // update remote action fields
                    dbRemoteAction.ActionStatus = changedAction.ActionStatus;
                    dbRemoteAction.Name = changedAction.Name;
                    dbRemoteAction.Description = changedAction.Description;
                    dbRemoteAction.Options = changedAction.Options;
                    dbRemoteAction.ExecutorType = changedAction.ExecutorType;
                    dbRemoteAction.ActionDefinitionID = nActionDefinitionId;
                    dbRemoteAction.ServerID = nServerID;
                    dbRemoteAction.Status = nStatus;
                    dbRemoteAction.DashboardOptions = changedAction.DashboardOptions;

                    // delete all old tags and association from many to many table
                    context.RemoteActionTags.DeleteAllOnSubmit(dbRemoteAction.RemoteActionTags);
                    dbRemoteAction.RemoteActionTags.Clear();

                    // insert tags if available
                    if ((listTagNames != null) && (listTagNames.Count() > 0))
                    {
                        foreach (var remoteActionTag in listTagNames.Distinct())
                        {
                            if (!string.IsNullOrEmpty(remoteActionTag))
                            {
                                dbRemoteAction.RemoteActionTags.Add(new RemoteActionTag()
                                {
                                    Tag = GetOrCreateTag(context, remoteActionTag),
                                    Options = 0
                                });
                            }
                        }
                    }

                    // Field updates, tag deletions and tag inserts go out in this one submit. If
                    // it throws, Complete is skipped and everything rolls back.
                    context.SubmitChanges();
                    tScope.Complete();
                }
            }
        }
    }
}
