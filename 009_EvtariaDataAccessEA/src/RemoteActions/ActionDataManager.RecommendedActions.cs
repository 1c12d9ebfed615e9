/*
 * Reads and maintains the remote actions that policies recommend, and lists the actions that could
 * still be recommended. Public methods without a data context open one with GetDataContext and
 * pass it to an overload that takes one. They run the query with ToList or FirstOrDefault inside
 * the using block, so it executes before the context is disposed. Recommendation queries join
 * RemoteActionsRecommendeds rows to RemoteActions to add the action's name and description. The
 * list queries also keep only actions with Status 1 and ExecutorType 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public partial class ActionDataManager : BaseDataManager
    {
        /// <summary>
        /// Looks the row up by the recommendation's own ID, not its ActionID. Because of the inner
        /// join, it also returns null when the referenced action row is missing. Unlike the list
        /// queries, it applies no status, executor type or scope filter.
        /// </summary>
        public static RemoteActionRecommended GetRecommendeRemoteActionById(MMEADataContext dataContext, int nID)
        {
            return (from rar in dataContext.RemoteActionsRecommendeds
                join a in dataContext.RemoteActions on rar.ActionID equals a.ID
                where rar.ID == nID
                select new RemoteActionRecommended
                {
                    ID = rar.ID,
                    PolicyID = rar.PolicyID,
                    OrderIndex = rar.OrderIndex,
                    ActionID = rar.ActionID,
                    ActionName = a.Name,
                    ActionDescription = a.Description,
                    ParameterMapping = rar.ParameterMapping,
                    Options = (RemoteActionRecommendedOptions)rar.Options
                }).FirstOrDefault();
        }

        /// <summary>
        /// nRaID is compared with ActionID, so the caller passes an action ID, not a recommendation
        /// row ID.
        /// </summary>
        public static RemoteActionRecommended GetRecommendedRemoteAction(int nAlertID, int nRaID)
        {
            using (var dataContext = GetDataContext())
            {
                return GetRecommendedRemoteAction(dataContext, nAlertID, nRaID);
            }
        }

        /// <summary>
        /// Changes only the Options column; the stored int is the enum value. Returns false and
        /// writes nothing when no row has this ID.
        /// </summary>
        public static bool UpdateRecommendedRemoteActionOptions(int nId,
            RemoteActionRecommendedOptions options)
        {
            using (var dataContext = GetDataContext())
            {
                var ra = dataContext.RemoteActionsRecommendeds.FirstOrDefault(r => r.ID == nId);
                
                if (ra == null)
                {
                    return false;
                }
                
                ra.Options = (int)options;
                
                dataContext.SubmitChanges();
                
                return true;
            }
        }

        /// <summary>
        /// Paging is applied only when both nSkip and nTake are given.
        /// </summary>
        public static List<RemoteActionBasic> GetActionBasicsForRecommendedActions(int userId, ScopeTypes scope, bool isGSA, int[] tenantIds,
            string strSearch, string strTag, int? nSkip, int? nTake, int? nExludeActionsInPolicy)
        {
            using (var dataContext = GetDataContext())
            {
                return GetActionBasicsForRecommendedActionsQuery(dataContext, userId, scope, isGSA, tenantIds, strSearch, strTag, nSkip, nTake, nExludeActionsInPolicy).ToList();
            }
        }

        public static RemoteActionBasic GetActionBasicById(int nActionID)
        {
            using (var dataContext = GetDataContext())
            {
                return GetActionBasicById(dataContext, nActionID);
            }
        }

        /// <summary>
        /// Returns only ID and Name, or null for an unknown ID, with no status or scope filtering.
        /// </summary>
        public static RemoteActionBasic GetActionBasicById(MMEADataContext dataContext, int nActionID)
        {
            return (from a in dataContext.RemoteActions
                    where a.ID == nActionID
                    select new RemoteActionBasic
                    {
                        ID = a.ID,
                        Name = a.Name,
                    }).FirstOrDefault();
        }   
        
        /// <summary>
        /// Passes no paging, so this yields the first matching candidate in name order.
        /// </summary>
        public static RemoteActionBasic GetActionBasicForRecommendedAction(MMEADataContext dataContext, int userId, ScopeTypes scope, bool isGSA, int[] tenantIds,
            string strSearch, string strTag, int? nExludeActionsInPolicy)
        {
            return GetActionBasicsForRecommendedActionsQuery(dataContext, userId, scope, isGSA, tenantIds, strSearch, strTag, null, null, nExludeActionsInPolicy).
                FirstOrDefault();
        }

        public static IQueryable<RemoteActionBasic> GetActionBasicsForRecommendedActionsQuery(MMEADataContext dataContext, int userId, ScopeTypes scope, bool isGSA, int[] tenantIds,
            string strSearch, string strTag, int? nSkip, int? nTake, int? nExludeActionsInPolicy)
        {
            // None and Self scopes get an empty in-memory queryable, so callers compose over LINQ
            // to Objects rather than SQL and always get no rows.
            if(scope == ScopeTypes.None || scope == ScopeTypes.Self)
            {
                return new List<RemoteActionBasic>().AsQueryable();
            }

            // A non-empty tenantIds array overrides the user-based scope. A null or empty array
            // falls back to userId, scope and isGSA.
            var actionsQuery = tenantIds != null && tenantIds.Any() ? 
                GetRemoteActionsQuery(dataContext, tenantIds, null, null) : 
                GetRemoteActionsQuery(dataContext, userId, scope, isGSA);

            // Contains makes this a substring match on the name.
            if (!string.IsNullOrEmpty(strSearch))
            {
                actionsQuery = actionsQuery.Where(a => a.Name.Contains(strSearch));
            }

            if (!string.IsNullOrEmpty(strTag))
            {
                // The tag must match a tag name exactly; an action with several tags passes if any
                // one matches.
                actionsQuery = actionsQuery.Where(a => a.RemoteActionTags.Any(t => t.Tag.Name == strTag));
            }

            // Drops actions the given policy already recommends; for example, if policy 5
            // recommends actions 3 and 7, those two no longer appear. Pairing each action with the
            // policy's ActionID subquery keeps the exclusion inside the same query.
            if (nExludeActionsInPolicy != null)
            {
                actionsQuery = actionsQuery
                    .Select(a => new
                    {
                        a,
                        rar = dataContext.RemoteActionsRecommendeds.Where(r => r.PolicyID == nExludeActionsInPolicy).Select(r => r.ActionID)

                    })
                    .Where(pair => !pair.rar.Contains(pair.a.ID))
                    .Select(pair => pair.a);
            }

            // Sorting by name before Skip/Take makes the pages follow name order.
            var basicQuery = actionsQuery.Where(a => a.Status == 1 && a.ExecutorType == 0).OrderBy(a => a.Name)
                     .Select(a => new RemoteActionBasic()
                     {
                         ID = a.ID,
                         Name = a.Name
                     });

            // For example, nSkip 20 and nTake 10 return the 21st to 30th candidates by name. If
            // only one of the two is set, no paging is applied.
            if (nSkip != null && nTake != null)
            {
                basicQuery = basicQuery.Skip((int)nSkip).Take((int)nTake);
            }

            return basicQuery;
        }

        /// <summary>
        /// True if the policy already has a recommendation row for this action, so a duplicate can
        /// be detected before adding one.
        /// </summary>
        public static bool IsRecommendedRemoteActionAdded(MMEADataContext dataContext, int nPolicyID, int nActionID)
        {
            return dataContext.RemoteActionsRecommendeds.Any(r => r.PolicyID == nPolicyID && r.ActionID == nActionID);
        }

        public static void DeleteRecommendedRemoteAction(int nRecommendedRemoteActionID)
        {
            using (var dataContext = GetDataContext())
            {
                var recommendedAction =
                    dataContext.RemoteActionsRecommendeds.FirstOrDefault(r => r.ID == nRecommendedRemoteActionID);

                // An unknown ID is ignored silently.
                if (recommendedAction == null)
                {
                    return;
                }

                // The policy ID is read before the row is deleted, because the reordering step
                // needs it afterwards.
                var nPolicyID = recommendedAction.PolicyID;

                dataContext.RemoteActionsRecommendeds.DeleteOnSubmit(recommendedAction);

                // The deletion is submitted first, so it is already persisted when
                // EnsureRecommendedRemoteActionOrder runs for the same policy on this context.
                dataContext.SubmitChanges();

                EnsureRecommendedRemoteActionOrder(dataContext, nPolicyID);
            }
        }

        public static List<RemoteActionRecommended> GetRecommendedRemoteActions(int userId, ScopeTypes scope, bool isGSA, int nPolicyID)
        {
            using (var context = GetDataContext())
            {
                return GetRecommendedRemoteActions(context, userId, scope, isGSA, nPolicyID).ToList();
            }
        }

        /// <summary>
        /// Starts from the actions visible to the user's scope. Because of the inner join,
        /// recommendations whose action is outside that set, inactive or not ExecutorType 0 are
        /// left out. Results are ordered by OrderIndex.
        /// </summary>
        public static IQueryable<RemoteActionRecommended> GetRecommendedRemoteActions(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, int nPolicyID)
        {
            var actionsQuery = GetRemoteActionsQuery(context, userId, scope, isGSA);

            return (from a in actionsQuery
                    join rar in context.RemoteActionsRecommendeds on a.ID equals rar.ActionID
                    where rar.PolicyID == nPolicyID && a.Status == 1 && a.ExecutorType == 0
                    orderby rar.OrderIndex
                    select new RemoteActionRecommended
                    {
                        ID = rar.ID,
                        PolicyID = rar.PolicyID,
                        OrderIndex = rar.OrderIndex,
                        ActionID = rar.ActionID,
                        ActionName = a.Name,
                        ActionDescription = a.Description,
                        ParameterMapping = rar.ParameterMapping,
                        Options = (RemoteActionRecommendedOptions)rar.Options
                    });
        }

        public static List<RemoteActionRecommended> GetRecommendedRemoteActionsForAlert(int nAlertID)
        {
            using (var dataContext = GetDataContext())
            {
                return GetRecommendedRemoteActionsForAlert(dataContext, nAlertID).ToList();
            }
        }

        /// <summary>
        /// The recommended actions of the policy that raised the alert, active and run by the
        /// server (ExecutorType 0), in their order.
        /// </summary>
        internal static IQueryable<RemoteActionRecommended> GetRecommendedRemoteActionsForAlert(MMEADataContext context, int nAlertID)
        {
            // Cross-joins the alert with all recommendations and keeps those whose PolicyID equals
            // the alert's PolicyID. An unknown alert ID therefore yields an empty result.
            return from ad in context.AlertDetails
                   from rar in context.RemoteActionsRecommendeds
                   join a in context.RemoteActions on rar.ActionID equals a.ID
                   where ad.ID == nAlertID && ad.PolicyID == rar.PolicyID && a.Status == 1 && a.ExecutorType == 0
                   orderby rar.OrderIndex
                   select new RemoteActionRecommended
                   {
                       ID = rar.ID,
                       PolicyID = rar.PolicyID,
                       OrderIndex = rar.OrderIndex,
                       ActionID = rar.ActionID,
                       ActionName = a.Name,
                       ActionDescription = a.Description,
                       ParameterMapping = rar.ParameterMapping,
                       Options = (RemoteActionRecommendedOptions)rar.Options
                   };
        }

        /// <summary>
        /// The recommended action nRaID for the alert, or null when the alert's policy does not
        /// recommend it.
        /// </summary>
        internal static RemoteActionRecommended GetRecommendedRemoteAction(MMEADataContext context, int nAlertID, int nRaID)
        {
            // Works on the ordered alert query, so if the policy recommends the same action twice,
            // the row with the lowest OrderIndex is returned.
            return GetRecommendedRemoteActionsForAlert(context, nAlertID).FirstOrDefault(r => r.ActionID == nRaID);
        }

        /// <summary>
        /// Unpacks the parameter object, including excluded action IDs and executor types, and runs
        /// the query inside the context's lifetime.
        /// </summary>
        public static List<RemoteActionBasic> GetActionBasics(QueryRemoteActionsParameters queryParameters)
        {
            using (var dataContext = GetDataContext())
            {
                return GetActionBasicsQuery(dataContext, queryParameters.UserId, queryParameters.Scope,
                    queryParameters.IsGlobalAdmin, queryParameters.TenantIds, queryParameters.SearchText, queryParameters.Tag,
                    queryParameters.Skip, queryParameters.Take, queryParameters.ExcludeActionIds, queryParameters.ExecutorTypes)
                    .ToList();
            }
        }
    }
}
