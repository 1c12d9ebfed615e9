using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;
using Evtaria.Models.Messages;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;
using Evtaria.Xml.Xsl;
using Evtaria.Models.Tags;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    /// <summary>
    /// Data access for remote actions
    /// </summary>
    public partial class ActionDataManager : BaseDataManager
    {
        /// <summary>
        /// Parameters for GetRemoteActions
        /// </summary>
        public class QueryRemoteActionsParameters : QueryListParameters
        {
            /// <summary>
            /// Use this constructor to start a fresh parameter set for a user and scope.
            /// </summary>
            public QueryRemoteActionsParameters(UserInfo user, ScopeTypes scope, bool isGSA)
                : base(user, scope, isGSA)
            {
            }

            /// <summary>
            /// Copies the generic list settings, leaving the remote-action-specific filters unset.
            /// </summary>
            public QueryRemoteActionsParameters(QueryListParameters queryParams)
                : base(queryParams)
            {
            }

            /// <summary>
            /// The text to search for
            /// </summary>
            public string SearchText { get; set; }

            /// <summary>
            /// A list of tenant IDs that should be included in the result, or null
            /// to include all tenants
            /// </summary>
            /// <remarks>
            /// A list of IDs, or an empty list, means that only those
            /// remote actions should be included that are referencing any of these
            /// IDs.
            /// A null value cancels any filtering based on tenants.
            /// -1 in this list has a special meaning: It means that
            /// only remote actions OWNED by the same tenant as the currently active user
            /// should be returned. This is used in multi-tenant mode for the first query,
            /// to show all actions owned by the currently active tenant. The next visible query,
            /// specifying "all tenants", shows a combination of this list and all global tenants.
            /// </remarks>
            public int[] TenantIds { get; set; }

            /// <summary>
            /// A list of IDs that should not be returned
            /// </summary>
            public int[] ExcludeActionIds { get; set; }

            /// <summary>
            /// When set, only actions carrying a tag with exactly this name are returned.
            /// </summary>
            public string Tag { get; set; }

            public RemoteActionExecutorTypes? ExecutorTypes { get; set; }
        }

        /// <summary>
        /// Unwrapped IQueryable for the search for a list of remote actions, for use with custom paging.
        /// </summary>
        internal static readonly Func<MMEADataContext, IQueryable<RemoteAction>>
            GetRemoteActionsQuerySystem =
                (MMEADataContext context) =>
                    context.RemoteActions;

        /// <summary>
        /// Gets remote actions visible to a user who is member of any tenants.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteAction>>
            GetRemoteActionsQueryTenant =
                (MMEADataContext context, int userId) =>
                    from r in context.RemoteActions
                    join rt in context.fn_GetEntityIdsOfSameTenant(userId, (int)Evtaria.Tenants.TenantEntityTypes.RemoteAction, 512) on r.ID equals rt.EntityID
                    select r;

        /// <summary>
        /// Visible only when the user has a direct user-type ACL entry on the action's access
        /// control item; group or role entries are not matched here.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteAction>>
            GetRemoteActionsQueryOwner =
                (context, userId) =>
                    from r in context.RemoteActions
                    from acl in context.AccessControlLists
                    where
                        acl.AccessControlItemID == r.AccessControlItemID &&
                        acl.AccountID == userId &&
                        acl.AccountType == (int)AccessControl.AccountType.Profile
                    select r;

        /// <summary>
        /// Requires both a user ACL entry and membership in the user's tenant set, so this is the
        /// intersection of the owner and tenant queries, not their union.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteAction>>
            GetRemoteActionsQueryOwnerAndTenant =
                (context, userId) =>
                    from r in context.RemoteActions
                    from acl in context.AccessControlLists
                    join rt in context.fn_GetEntityIdsOfSameTenant(userId, (int)Evtaria.Tenants.TenantEntityTypes.RemoteAction, 512) on r.ID equals rt.EntityID
                    where
                        acl.AccessControlItemID == r.AccessControlItemID &&
                        acl.AccountID == userId &&
                        acl.AccountType == (int)AccessControl.AccountType.Profile
                    select r;

        /// <summary>
        /// Unwrapped IQueryable for the search for a list of remote job history entries, for use with custom paging.
        /// </summary>
        internal static readonly Func<MMEADataContext, IQueryable<RemoteJobsHistory>>
            GetJobHistoryQuerySystem =
                (MMEADataContext context) =>
                    context.RemoteJobsHistories;

        /// <summary>
        /// Gets history entries of remote actions visible to a user who is member of any tenants.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteJobsHistory>>
            GetJobHistoryQueryTenant =
                (MMEADataContext context, int userId) =>
                    from h in context.RemoteJobsHistories
                    join rt in context.fn_GetEntityIdsOfSameTenant(userId, (int)Evtaria.Tenants.TenantEntityTypes.RemoteAction, 512) on (int?)h.RemoteActionsHistory.ActionID equals rt.EntityID
                    select h;

        /// <summary>
        /// Reaches the owning action through RemoteActionsHistory.RemoteAction, so ownership is
        /// judged on the action's current ACL item.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteJobsHistory>>
            GetJobHistoryQueryOwner =
                (context, userId) =>
                    from h in context.RemoteJobsHistories
                    from acl in context.AccessControlLists
                    where
                        acl.AccessControlItemID == h.RemoteActionsHistory.RemoteAction.AccessControlItemID &&
                        acl.AccountID == userId &&
                        acl.AccountType == (int)AccessControl.AccountType.Profile
                    select h;

        /// <summary>
        /// Intersection of ownership and tenant membership, joined through the history's action
        /// record as in the owner-and-tenant action query.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<RemoteJobsHistory>>
            GetJobHistoryQueryOwnerAndTenant =
                (context, userId) =>
                    from h in context.RemoteJobsHistories
                    from acl in context.AccessControlLists
                    join rt in context.fn_GetEntityIdsOfSameTenant(userId, (int)Evtaria.Tenants.TenantEntityTypes.RemoteAction, 512) on (int?)h.RemoteActionsHistory.ActionID equals rt.EntityID
                    where
                        acl.AccessControlItemID == h.RemoteActionsHistory.RemoteAction.AccessControlItemID &&
                        acl.AccountID == userId &&
                        acl.AccountType == (int)AccessControl.AccountType.Profile
                    select h;

        /// <summary>
        /// Helper for GetRemoteActions
        /// </summary>
        internal static IQueryable<RemoteActionBasic> GetActionBasicsQuery(MMEADataContext dataContext,
            int userId, ScopeTypes scope, bool isGSA,
            int[] tenantIds, string strSearch, string strTag,
            int? nSkip, int? nTake, int[] exludeActionIds, RemoteActionExecutorTypes? executorTypes)
        {
            // Expect security verification by caller
            if (scope == ScopeTypes.Self || scope == ScopeTypes.Team)
                return new List<RemoteActionBasic>().AsQueryable();

            // Get the query for actions per user
            IQueryable<RemoteAction> rs;
            // -1 anywhere in the list means "owned by the active tenant", so the explicit
            // tenant-list overload is used only when every entry is a real tenant ID; otherwise
            // the user and scope decide visibility and the tenant list is not passed on.
            if (tenantIds != null && !tenantIds.Contains(-1))
                rs = GetRemoteActionsQuery(dataContext, tenantIds, exludeActionIds, executorTypes);
            else
                rs = GetRemoteActionsQuery(dataContext, userId, scope, isGSA, null, exludeActionIds, executorTypes);

            // Search is a substring match on the name only; null or empty applies no filter.
            if (!string.IsNullOrEmpty(strSearch))
            {
                rs = rs.Where(a => a.Name.Contains(strSearch));
            }

            if (!string.IsNullOrEmpty(strTag))
            {
                // Tag match is by exact name; an action qualifies when any one of its tags
                // matches.
                rs = rs.Where(a => a.RemoteActionTags.Any(t => t.Tag.Name == strTag));
            }

            // Ordering by name happens before paging so Skip and Take give stable pages.
            IQueryable<RemoteActionBasic> actions =
                from a in rs.OrderBy(a => a.Name)
                select new RemoteActionBasic()
                {
                    ID = a.ID,
                    Name = a.Name,
                    Description = a.Description,
                };

            // Paging applies only when both skip and take are given; if either is missing, all
            // matching rows are returned.
            if (nSkip.HasValue && nTake.HasValue)
                actions = actions.Skip(nSkip.Value).Take(nTake.Value);
            return actions;
        }

        /// <summary>
        /// Counts from an activation change, split into all changeable actions and the inactive
        /// ones among them.
        /// </summary>
        public class RemoteActionActivationResult
        {
            public int ChangedCount { get; set; }
            public int ChangeableRemoteActionCount { get; set; }
            public int InactiveChangeableRemoteActionCount { get; set; }
            public int InactiveChangedRemoteActionCount { get; set; }
        }

        /// <summary>
        /// The parameters of a recommended remote action, each with the raw value that the stored
        /// mapping (written by UpdateAlertPolicyMappings) gives it; null for an unknown ID.
        /// </summary>
        public static RemoteActionPolicyMappings GetAlertPolicyMappings(int nRecommendedRemoteActionId)
        {
            using (var c = GetDataContext())
            {
                RemoteActionsRecommended recommended = c.RemoteActionsRecommendeds.FirstOrDefault(r => r.ID == nRecommendedRemoteActionId);
                if (recommended == null)
                {
                    return null;
                }
                RemoteAction action = c.RemoteActions.FirstOrDefault(a => a.ID == recommended.ActionID);
                XslDocument xslDoc = null;
                if (!string.IsNullOrEmpty(recommended.ParameterMapping))
                {
                    xslDoc = new XslDocument();
                    xslDoc.SetXml(recommended.ParameterMapping);
                }
                var mappings = new RemoteActionPolicyMappings()
                {
                    RecommendedRemoteActionId = recommended.ID,
                    RemoteActionId = recommended.ActionID,
                    RemoteActionName = action == null ? null : action.Name,
                    PolicyId = recommended.PolicyID,
                    DefinitionId = action == null ? null : action.ActionDefinitionID,
                    ParameterMapping = recommended.ParameterMapping,
                    Parameters = new List<RemoteActionPolicyMappingParameter>()
                };
                foreach (var parameter in c.RemoteActionParameters.Where(p => p.ActionID == recommended.ActionID).OrderBy(p => p.Order).ToList())
                {
                    var valueNode = xslDoc == null ? null : xslDoc.SelectSingleNode(string.Format(
                        "xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id=\"{0}\"]/value", parameter.ID));
                    string strRawValue = valueNode == null ? null : valueNode.InnerXml;
                    mappings.Parameters.Add(new RemoteActionPolicyMappingParameter()
                    {
                        ParameterId = parameter.ID,
                        ParameterDefinitionId = parameter.ActionDefinitionParameterID,
                        DisplayName = parameter.DisplayName,
                        IsMapped = strRawValue != null,
                        RawValue = strRawValue
                    });
                }
                return mappings;
            }
        }

        public static void UpdateAlertPolicyMappings(RemoteActionPolicyMappings mappings)
        {
            using (var c = GetDataContext())
            {
                // An unknown recommended action ID is ignored silently; nothing is written.
                RemoteActionsRecommended recommendedRemoteAction = c.RemoteActionsRecommendeds.FirstOrDefault(r => r.ID == mappings.RecommendedRemoteActionId);
                if (recommendedRemoteAction == null)
                {
                    return;
                }

                // Special case: This mapping doesn't use any parameters
                if (mappings.Parameters == null || mappings.Parameters.Count == 0 || !mappings.Parameters.Any(p => p.IsMapped))
                {
                    // With no mapped parameters, the stored mapping is cleared rather than saved
                    // as an empty transform.
                    recommendedRemoteAction.ParameterMapping = null;
                    c.SubmitChanges();
                    return;
                }

                XslDocument xslDoc = XslDocument.CreateRuleTransformDocument();
                // The generated transform yields an mm_message whose header type is "command" and
                // which holds a CreateRemoteJob command.
                xslDoc.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"type\"]", "command");
                xslDoc.AddNodeRecursive(string.Format("xsl:stylesheet/xsl:template/mm_message/mm_command[@name=\"{0}\"]", "CreateRemoteJob"));
                foreach(var parameter in mappings.Parameters)
                {
                    // Parameters without an ID or not marked as mapped are skipped.
                    if (parameter.ParameterId.HasValue && parameter.IsMapped)
                    {
                        // For example, parameter ID 7 gives the path ending in
                        // param[@id="7"]/value.
                        var sParameterValuePath = string.Format(
                            "xsl:stylesheet/xsl:template/mm_message/mm_command/param[@id=\"{0}\"]/value",
                            parameter.ParameterId.Value.ToString());
                        // The parameter's raw XML is written only when the value node was actually
                        // added; if AddNodeRecursive returns false for this path, that parameter
                        // is left out of the mapping.
                        if (xslDoc.AddNodeRecursive(sParameterValuePath, string.Empty))
                            xslDoc.PutRawXml(sParameterValuePath, parameter.RawValue);
                    }
                }
                // The whole stylesheet text is stored in ParameterMapping, replacing any earlier
                // mapping.
                var parameterMapping = xslDoc.ToString();
                recommendedRemoteAction.ParameterMapping = parameterMapping;
                c.SubmitChanges();
            }
        }
    }
}
