/*
 * Reads, filters, sorts, copies, creates, updates, activates and deletes alert policy rows through
 * a LINQ to SQL data context, and works out which policies a given user may see. Most public
 * methods open and dispose their own context, while overloads that take a context let callers
 * compose queries or share one unit of work. Visibility is built in GetPoliciesQuery from scope,
 * user ID and the isGSA flag, and the list, count, tag, availability and provider lookups all
 * start from it. The policy list is a chain of query stages: visibility, journal statistics,
 * display texts, sorting and paging, then the user's access entry, whose values are finally copied
 * onto the returned Policy entities.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Text;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tags;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.DataAccess.EA.Text;
using Evtaria.Models.AccessControl;
using static Evtaria.Models.Entity;
using Evtaria.Models.Policies;
using Evtaria.Models.Tags;
using Evtaria.Xml.Events;
using Policy = Evtaria.DataAccess.EA.Database.Policy;
using TagTypes = Evtaria.DataAccess.EA.Tags.TagTypes;

namespace Evtaria.DataAccess.EA.Policies
{
    public partial class PolicyDataManager : BaseDataManager
    {
        #region =========== Validation helpers ===========

        /// <summary>
        /// Upper bound on policy names; GetAvailablePolicyCopyName shortens the source name so that
        /// a generated copy name stays within it.
        /// </summary>
        public const int MAX_LENGTH_POLICY_NAME = 100;
        public const int MAX_LENGTH_POLICY_DESCRIPTION = 250;

        #endregion

        /// <summary>
        /// Returns the AccessControlItemID of the PolicyID
        /// </summary>
        /// <param name="iPolicyID"></param>
        /// <returns></returns>
        public static int? GetAclItemID(int iPolicyID)
        {
            using (MMEADataContext mmeaContext = GetDataContext())
            {
                // FirstOrDefault over the nullable projection yields null both when no policy has
                // this ID and when the policy has no access control item, so a caller cannot tell
                // the two apart.
                return mmeaContext.Policies.Where(policy => policy.ID == iPolicyID)
                    .Select(policy => policy.AccessControlItemID)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the ownerID of the PolicyID
        /// </summary>
        /// <param name="iPolicyID"></param>
        /// <returns></returns>
        public static int? GetOwnerID(int iPolicyID)
        {
            using (MMEADataContext mmeaContext = GetDataContext())
            {
                // Same shape as GetAclItemID: null means either no such policy or a policy whose
                // OwnerID is null.
                return mmeaContext.Policies.Where(policy => policy.ID == iPolicyID)
                    .Select(policy => policy.OwnerID)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this overload fails to compile.
        /// </summary>
        [Obsolete("", true)]
        public static bool IsPolicyOwner(MMEADataContext context, int nPolicyID, int nProfileID)
        {
            AccessControlItem aclItem = context.Policies.Where(policy => policy.ID == nPolicyID)
                .Select(policy => policy.AccessControlItem).FirstOrDefault();

            // A policy without an access control item, or with an empty access list, counts as
            // owned by any profile; an unknown policy ID also gives a null item here and so
            // returns true.
            if (aclItem == null || aclItem.AccessControlLists.Count == 0)
            {
                return true;
            }

            // Only the account ID is compared, so an entry of any account type with a matching ID
            // makes the profile an owner.
            return aclItem.AccessControlLists.Any(acl => acl.AccountID == nProfileID);
        }

        [Obsolete("", true)]
        public static bool IsPolicyOwner(int nPolicyID, int nProfileID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Runs the context overload inside a context that lives only for this one check.
                return IsPolicyOwner(context, nPolicyID, nProfileID);
            }
        }

        [Obsolete("", true)]
        public static IEnumerable<int> CheckPolicyOwnership(int nProfileID, List<int> policyIds)
        {
            // This is an iterator, so the context is opened only when enumeration starts and is
            // disposed when enumeration finishes or the enumerator is disposed; results must be
            // consumed before that.
            using (MMEADataContext context = GetDataContext())
            {
                // Loads the ID and access item of every policy into memory once, then looks up
                // each requested ID in that list instead of querying per ID.
                var policyItemIdKVPs = context.Policies.Select(p => new { p.ID, p.AccessControlItem }).ToList();
                foreach (int id in policyIds)
                {
                    var kvp = policyItemIdKVPs.FirstOrDefault(p => p.ID == id);
                    // Requested IDs with no matching policy, no access item or an empty access
                    // list fall through and are yielded as owned.
                    if (kvp != null && kvp.AccessControlItem != null &&
                        kvp.AccessControlItem.AccessControlLists != null && kvp.AccessControlItem.AccessControlLists.Count > 0)
                    {
                        // Only a non-empty access list without any entry for this account ID
                        // excludes the policy.
                        if (!kvp.AccessControlItem.AccessControlLists.Any(acl => acl.AccountID == nProfileID))
                        {
                            continue;
                        }
                    }

                    yield return id;
                }
            }
        }

        #region ======== basic retrieval ========

        /// <summary>
        /// Projection row for the statistics stage of the policy list; the two subclasses add the
        /// display and access stages, so each stage can copy the columns of the one before it.
        /// </summary>
        private class AlertPolicyStatInfo
        {
            public int ID { get; set; }

            public long? ExecutionCountTotal { get; set; }
            public DateTime? ExecutionLastTimestamp { get; set; }
            public int? ExecutionCountLast24h { get; set; }
        }

        /// <summary>
        /// Display stage row: raw texts for the source and destination columns, which
        /// SortAlertPolicies orders by and SetAlertPolicyInfo copies onto the entity.
        /// </summary>
        private class AlertPolicyBasicInfo : AlertPolicyStatInfo
        {
            public string Name { get; set; }

            public string GroupName { get; set; }
            public string ProviderText { get; set; }
            public string SubServiceText { get; set; }

            public string ParamText { get; set; }
            public string FullName { get; set; }
            public string Destination { get; set; }

            public int? DestinationID { get; set; }
            public int? DestinationType { get; set; }

            public int? AccessControlItemID { get; set; }
        }

        /// <summary>
        /// Final stage row carrying the tracked Policy entity plus the current user's access list
        /// entry, if one exists.
        /// </summary>
        private class AlertPolicyOverviewInfo : AlertPolicyBasicInfo
        {
            public Policy Policy { get; set; }

            public int? AccessItemID { get; set; }
            public int? AccessListID { get; set; }
            public int? Permission { get; set; }

            /// <summary>
            /// Number of all access list entries on the policy's access item, whatever account they
            /// belong to.
            /// </summary>
            public int? AccessListIDCount { get; set; }
        }

        /// <summary>
        /// Returns the number of alert policies that are activated.
        /// </summary>
        /// <returns>Returns the number of alert policies that are activated.</returns>
        public static int GetActivatedAlertPolicyCount()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Opens a short-lived context for the count; ChangePoliciesActiveState uses the
                // context overload so the count is taken inside its transaction.
                return GetActivatedAlertPolicyCount(context);
            }
        }

        /// <summary>
        /// Returns the number of alert policies that are activated.
        /// </summary>
        /// <param name="context">Database data context. Awaits open transaction.</param>
        /// <returns>Returns the number of alert policies that are activated.</returns>
        public static int GetActivatedAlertPolicyCount(MMEADataContext context)
        {
            // Counts policies that are of Normal type, active, have no callout ID and are not
            // remote-action destinations; a null destination type is counted.
            return context.Policies.Where(q =>
                ((q.DestinationType == null ||
                (q.DestinationType != null && q.DestinationType != (int) PolicyDestinationTypes.RemoteAction)) &&
                q.Type == (int) PolicyTypes.Normal
                && q.Active == true && q.CalloutID == null)).Count();
        }

        /// <summary>
        /// Get the provider IDs of all policies of the list.
        /// </summary>
        /// <param name="listPolicyIds"></param>
        /// <returns></returns>
        public static List<int> GetProviderIds(List<int> listPolicyIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Policies without a provider are skipped and duplicates are removed; the ID list
                // is sent as an IN list, so an empty list returns an empty result.
                return context.Policies.Where(policy => policy.EventProviderID != null && listPolicyIds.Contains(policy.ID)).Select(policy => policy.EventProviderID.Value).Distinct().ToList();
            }
        }

        public static bool PolicyExists(int nPolicyID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return PolicyExists(context, nPolicyID);
            }
        }

        public static bool PolicyExists(MMEADataContext context, int nPolicyID)
        {
            // Translates to an EXISTS test on the ID; no row is materialised.
            return context.Policies.Where(p => p.ID == nPolicyID).Any();
        }

        /// <summary>
        /// Returns the PolicyBasic with the specified Id accordingly to the user/scope parameters.
        /// Consider the scope and if the user is owner.
        /// </summary>
        /// <param name="queryParams">User and scope to be applied.</param>
        /// <param name="nPolicyID">ID of the Policy</param>
        /// <returns>Retrurns the corresponding PolicyBasic.</returns>
        public static PolicyBasic GetAlertPolicyBasic(QueryParameters queryParams, int nPolicyID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetAlertPolicyBasic(context, queryParams, nPolicyID);
            }
        }

        public static PolicyBasic GetAlertPolicyBasic(MMEADataContext context, QueryParameters queryParams, int nPolicyID)
        {
            // Visibility is applied first, so a policy the user may not see returns null exactly
            // like an ID that does not exist.
            var policies = GetPoliciesQuery(context, queryParams.UserId, queryParams.Scope, queryParams.IsGlobalAdmin);
            return policies.Where(p => p.ID == nPolicyID)
            .Select(p => new PolicyBasic
            {
                Id = p.ID,
                Name = p.Name,
                EventProviderId = p.EventProviderID,
                EventTypeId = p.EventTypeID
            }).FirstOrDefault();
        }

        /// <summary>
        /// Returns a list of alert policies basics for a specific event provider.
        /// Considers the scope and if a user is owner.
        /// </summary>
        /// <param name="queryParams">User, scope and paging to be applied.</param>
        /// <param name="nEventProviderID">Identifier of the event provider.</param>
        /// <param name="nEventTypeId">Identifier of the event type. Optional may be set to null.</param>
        /// <returns>Returns a list of the desired alert policies. Returns an empty list if no policies were found.</returns>
        public static List<PolicyBasic> GetAlertPoliciesBasicForEventProvider(QueryListParameters queryParams, int nEventProviderID, int? nEventTypeId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Ordering by name and paging are already part of the query from
                // GetAlertPoliciesQueryForEventProvider; only the four basic columns are selected.
                return GetAlertPoliciesQueryForEventProvider(context, queryParams, nEventProviderID, nEventTypeId)
                    .Select(p => new PolicyBasic
                    {
                        Id = p.ID,
                        Name = p.Name,
                        EventProviderId = p.EventProviderID,
                        EventTypeId = p.EventTypeID
                    }).ToList(); // Create list to close "info" connection.
            }
        }

        public static List<Policy> GetAllPoliciesForEventProvider(int eventProviderId, int? eventTypeId = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // System scope with user 0 and isGSA true resolves to every Normal-type policy,
                // independent of any user; a null eventTypeId matches every event type.
                return GetPoliciesQuery(context, 0, ScopeTypes.System, true)
                    .Where(p => p.EventProviderID == eventProviderId && (eventTypeId == null || p.EventTypeID == eventTypeId)).ToList();
            }
        }

        /// <summary>
        /// Returns the query for alert policies for a specific event provider.
        /// Considers the scope and if a user is owner.
        /// </summary>
        /// <param name="context">Database data context.</param>
        /// <param name="queryParams">User, scope and paging to be applied.</param>
        /// <param name="nEventProviderID">Identifier of the event provider.</param>
        /// <param name="nEventTypeId">Identifier of the event type. Optional may be set to null.</param>
        /// <returns>Returns the query with the the desired alert policies.</returns>
        public static IQueryable<Policy> GetAlertPoliciesQueryForEventProvider(MMEADataContext context,
            QueryListParameters queryParams, int nEventProviderID, int? nEventTypeId)
        {
            var policies = GetPoliciesQuery(context, queryParams.UserId, queryParams.Scope, queryParams.IsGlobalAdmin);
            // The event type filter is optional; when absent, every event type of the provider is
            // returned.
            if (nEventTypeId.HasValue)
            {
                policies = policies.Where(qq => qq.EventTypeID == nEventTypeId);
            }

            // Ordering by name happens before paging so pages follow a defined order.
            IQueryable<Policy> query = policies.Where(p => p.EventProviderID == nEventProviderID).OrderBy(p => p.Name);

            if (queryParams.Skip.HasValue)
            {
                // Skip is applied before Take, so Take counts rows after the skipped ones: Skip 20
                // and Take 10 give the 21st to 30th policies by name.
                query = query.Skip(queryParams.Skip.Value);
            }

            if (queryParams.Take.HasValue)
            {
                query = query.Take(queryParams.Take.Value);
            }

            return query;
        }

        /// <summary>
        /// Returns an IQueryable regarding the ownership and scope
        /// </summary>
        /// <param name="context">Data Base Context</param>
        /// <param name="scope">Scope to be applied.</param>
        /// <param name="nProfileId">User ID</param>
        /// <returns></returns>
        [Obsolete("Use GetPoliciesQuery(userId, scope, isGSA)", true)]
        internal static IQueryable<Policy> GetAlertPolicyByScope(MMEADataContext context, ScopeTypes scope, int nProfileId)
        {
            // Obsolete as an error; in this variant Tenant scope returns the same system query as
            // System scope.
            switch (scope)
            {
                case ScopeTypes.No:
                    // An empty in-memory queryable, which cannot be joined with database tables of
                    // the context.
                    return new List<Policy>().AsQueryable();
                case ScopeTypes.System:
                    return GetPoliciesQuerySystem(context);
                case ScopeTypes.Tenant:
                    return GetPoliciesQuerySystem(context);
                case ScopeTypes.Owner:
                    return GetPoliciesQueryOwner(context, nProfileId);
                default:
                    throw new UnsupportedScopeException(scope);
            }
        }

        internal static IQueryable<Policy> GetPoliciesQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
        {
            // Central visibility rule; every list, count, tag and availability query of this
            // manager starts from here.
            switch (scope)
            {
                case ScopeTypes.No:
                case ScopeTypes.Self:
                    // A query with an always-false predicate stays an IQueryable on the same
                    // context, so callers can keep composing and joining it while it returns no
                    // rows.
                    return context.Policies.Where(t => false);
                case ScopeTypes.System: // Only alert policies
                    // System scope sees every Normal-type policy, regardless of user.
                    return GetPoliciesQuerySystem(context);
                case ScopeTypes.Tenant:
                    // Tenant scope sees policies in the user's tenant, without those whose event
                    // provider is of the StandardAPIEventProvider type; this branch applies no
                    // Normal-type filter of its own.
                    return GetPoliciesQueryTenant(context, userId).Where(p => p.EventProvider.Type != (int)EventProviderTypes.StandardAPIEventProvider);
                case ScopeTypes.Owner:
                    // Owner scope without isGSA is limited to the user's tenant and excludes
                    // StandardAPIEventProvider policies; with isGSA it covers owned or listed
                    // Normal policies of every tenant.
                    if (!isGSA)
                    {
                        return GetPoliciesQueryOwnerAndTenant(context, userId).Where(p => p.EventProvider.Type != (int)EventProviderTypes.StandardAPIEventProvider);
                    }
                    return GetPoliciesQueryOwner(context, userId);
                default:
                    // Any other scope value throws rather than returning an empty result.
                    throw new UnsupportedScopeException(scope);
            }
        }

        /// <summary>
        /// Held as static delegates so the query shapes can be reused by several scopes and
        /// combined in GetPoliciesQueryOwnerAndTenant.
        /// </summary>
        internal static readonly Func<MMEADataContext, IQueryable<Policy>> GetPoliciesQuerySystem =
            context => context.Policies.Where(p => p.Type == (int)PolicyTypes.Normal);

        /// <summary>
        /// Joins policies to the rows of the fn_GetEntityIdsOfSameTenant table function by entity
        /// ID, passing the user and the user and policy entity type codes.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<Policy>> GetPoliciesQueryTenant =
            (context, userId) => context.Policies.Join(context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.Policy), p => p.ID, pt => pt.EntityID, (p, pt) => p);

        /// <summary>
        /// A Normal-type policy is the profile's when it is the owner or when a profile-type access
        /// entry on the policy's item carries that profile ID.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<Policy>> GetPoliciesQueryOwner = (context, nProfileId) =>
            from p in context.Policies
            where p.Type == (int)PolicyTypes.Normal
            let acl = from aclList in context.AccessControlLists
                      where aclList.AccessControlItemID == p.AccessControlItemID && aclList.AccountID == nProfileId && aclList.AccountType == (int)AccountType.Profile
                      select aclList.AccountID
            where p.OwnerID == nProfileId || acl.Contains(nProfileId)
            select p;

        /// <summary>
        /// Narrows the tenant query to policies the user owns or is listed on as a profile; unlike
        /// GetPoliciesQueryOwner it has no Normal-type filter.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, IQueryable<Policy>> GetPoliciesQueryOwnerAndTenant =
            (context, userId) => GetPoliciesQueryTenant(context, userId).Where(p => p.AccessControlItem.AccessControlLists.Any(acl => acl.AccountType == (int)AccountType.Profile && acl.AccountID == userId) || p.OwnerID == userId);

        /// <summary>
        /// Adds text, tag and destination filters on top of the scope query; the result is still an
        /// unexecuted query.
        /// </summary>
        internal static IQueryable<Policy> GetPoliciesQuery(MMEADataContext dataContext, int userId, ScopeTypes scope, bool isGSA, string filterText, string tag = null, bool includeRemoteActionPolicies = false)
        {
            var policies = GetPoliciesQuery(dataContext, userId, scope, isGSA);
            if (!string.IsNullOrEmpty(filterText))
            {
                // Both sides are lowercased, so matching ignores case whatever the database
                // collation is.
                filterText = filterText.ToLower();

                // Substring match on description or name: the filter "disk" matches a policy named
                // "Low Disk Space".
                policies = policies.Where(p => p.Description.ToLower().Contains(filterText) || p.Name.ToLower().Contains(filterText));
            }

            if (!string.IsNullOrEmpty(tag))
            {
                // Tags are matched by their whole name, case-insensitively, not by substring.
                tag = tag.ToLower();
                // A policy passes when at least one of its tag links points to a tag with that
                // name.
                policies = policies.Where(p => p.PolicyTags.Where(t => t.Tag.Name.ToLower().Equals(tag)).Count() > 0);
            }

            if (!includeRemoteActionPolicies)
            {
                // Remote-action policies are left out unless the caller asks for them; a null
                // destination type always passes.
                policies = policies.Where(p => p.DestinationType == null || (p.DestinationType != (int)PolicyDestinationTypes.RemoteAction));
            }

            // Callout event policies are always left out, whatever the flags say.
            policies = policies.Where(p => p.DestinationType == null || (p.DestinationType != (int)PolicyDestinationTypes.CalloutEvent));
            return policies;
        }

        public static bool IsPolicyAvailableFor(int policyId, int userID, ScopeTypes scope, bool isGSA)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Checks one policy against the same visibility rules as the lists, so the answer
                // matches what the user would see there.
                return GetPoliciesQuery(dataContext, userID, scope, isGSA).Any(p => p.ID == policyId);
            }
        }

        public static List<int> GetAvailablePolicyIds(List<int> policyIds, int userID, ScopeTypes scope, bool isGSA)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Returns the requested IDs that are visible; unknown or hidden IDs are dropped
                // and the order is whatever the database returns.
                return GetPoliciesQuery(dataContext, userID, scope, isGSA).Where(p => policyIds.Contains(p.ID)).Select(p => p.ID).ToList();
            }
        }

        #endregion

        #region ======== sorting ========

        private static IQueryable<AlertPolicyBasicInfo> SortAlertPolicies(
            IQueryable<AlertPolicyBasicInfo> policyQuery, PolicyColumns policyColumn, SortDirections sortDirection, string strUnknownSource, string strUnknownDestination)
        {
            // Any direction other than Ascending, including unknown values, sorts descending.
            if (sortDirection == SortDirections.Ascending)
            {
                switch (policyColumn)
                {
                    case PolicyColumns.Name:
                        policyQuery = policyQuery.OrderBy(p => p.Name);
                        break;
                    case PolicyColumns.Source:
                        // Sort key for the source column: sub-service text, else provider text,
                        // else group name, else the unknown-source placeholder; with no
                        // sub-service and provider text "Mail", the row sorts as "Mail".
                        policyQuery = policyQuery.OrderBy(p =>
                            p.SubServiceText != null && p.SubServiceText != string.Empty ?
                                p.SubServiceText :
                            p.ProviderText != null && p.ProviderText != string.Empty ?
                                p.ProviderText :
                            (p.GroupName == null || p.GroupName == string.Empty) ?
                                strUnknownSource :
                                p.GroupName);
                        break;
                    case PolicyColumns.Destination:
                        // Sort key for the destination column: parameter text, else user full
                        // name, else raw destination, else the unknown-destination placeholder.
                        policyQuery = policyQuery.OrderBy(p =>
                            p.ParamText != null && p.ParamText != string.Empty ?
                                p.ParamText :
                            p.FullName != null && p.FullName != string.Empty ?
                                p.FullName :
                            (p.Destination == null || p.Destination == string.Empty) ?
                                strUnknownDestination :
                            p.Destination);
                        break;
                    case PolicyColumns.LastExecutionTimeStamp:
                        // Policies that never ran have a null timestamp, which SQL Server places
                        // first in ascending order.
                        policyQuery = policyQuery.OrderBy(p => p.ExecutionLastTimestamp);
                        break;
                    case PolicyColumns.TotalExecutions:
                        policyQuery = policyQuery.OrderBy(p => p.ExecutionCountTotal);
                        break;
                    case PolicyColumns.ExecutionCountLast24Hours:
                        policyQuery = policyQuery.OrderBy(p => p.ExecutionCountLast24h);
                        break;
                    default:
                        // Unlisted columns fall back to ordering by name.
                        policyQuery = policyQuery.OrderBy(p => p.Name);
                        break;
                }
            }
            else
            {
                switch (policyColumn)
                {
                    case PolicyColumns.Name:
                        policyQuery = policyQuery.OrderByDescending(p => p.Name);
                        break;
                    case PolicyColumns.Source:
                        // Same source key as the ascending branch, ordered the other way.
                        policyQuery = policyQuery.OrderByDescending(p => p.SubServiceText != null && p.SubServiceText != string.Empty ? p.SubServiceText : p.ProviderText != null && p.ProviderText != string.Empty ? p.ProviderText : (p.GroupName == null || p.GroupName == string.Empty) ? strUnknownSource : p.GroupName);
                        break;
                    case PolicyColumns.Destination:
                        // Same destination key as the ascending branch, ordered the other way.
                        policyQuery = policyQuery.OrderByDescending(p => p.ParamText != null && p.ParamText != string.Empty ? p.ParamText : p.FullName != null && p.FullName != string.Empty ? p.FullName : (p.Destination == null || p.Destination == string.Empty) ? strUnknownDestination : p.Destination);
                        break;
                    case PolicyColumns.LastExecutionTimeStamp:
                        policyQuery = policyQuery.OrderByDescending(p => p.ExecutionLastTimestamp);
                        break;
                    case PolicyColumns.TotalExecutions:
                        policyQuery = policyQuery.OrderByDescending(p => p.ExecutionCountTotal);
                        break;
                    case PolicyColumns.ExecutionCountLast24Hours:
                        policyQuery = policyQuery.OrderByDescending(p => p.ExecutionCountLast24h);
                        break;
                    default:
                        policyQuery = policyQuery.OrderByDescending(p => p.Name);
                        break;
                }
            }

            return policyQuery;
        }

        /// <summary>
        /// Adds the execution statistics from the policy journal: total runs, the last run and
        /// the runs of the last 24 hours.
        /// </summary>
        private static IQueryable<AlertPolicyStatInfo> GetAlertPolicyQueryStats(IQueryable<Policy> policies, MMEADataContext context)
        {
            // The 24-hour cutoff is taken once, from UTC now, when the query is built, not when it
            // runs.
            DateTime dtLast24h = DateTime.UtcNow.AddDays(-1);
            // The journal subquery is correlated per policy; with no journal rows the counts are
            // zero and the latest timestamp is null.
            return from p in policies
                   let journal = context.PolicyExecutionJournals.Where(j => j.PolicyID == p.ID)
                   select new AlertPolicyStatInfo
                   {
                       ID = p.ID,
                       ExecutionCountTotal = journal.LongCount(),
                       ExecutionLastTimestamp = journal.Max(j => j.Timestamp),
                       ExecutionCountLast24h = journal.Count(j => j.Timestamp >= dtLast24h)
                   };
        }

        /// <summary>
        /// Adds what the policy list shows: the source as provider and service texts of the
        /// current language, the destination as parameter text or user full name.
        /// </summary>
        private static IQueryable<AlertPolicyBasicInfo> GetAlertPolicyQueryDisplayInfo(MMEADataContext context, IQueryable<AlertPolicyStatInfo> statQuery)
        {
            // The language is read once and sent as a query parameter, so texts come from the
            // language current at build time.
            int nLanguage = (int)TextDataManager.CurrentLanguage;
            // The statistics stage carries only the ID, so the policy row is joined again to reach
            // its columns.
            return from s in statQuery
                   join p in context.Policies on s.ID equals p.ID
                   select new AlertPolicyBasicInfo
                   {
                       ID = s.ID,
                       ExecutionCountTotal = s.ExecutionCountTotal,
                       ExecutionLastTimestamp = s.ExecutionLastTimestamp,
                       ExecutionCountLast24h = s.ExecutionCountLast24h,
                       Name = p.Name,
                       GroupName = p.EventProvider.Name,
                       ProviderText = context.Texts.Where(t => t.Language == nLanguage && t.Type == (int)TextTypes.Service && t.Key == p.EventProvider.Name).Select(t => t.TextValue).FirstOrDefault(),
                       SubServiceText = context.ModuleConfigurationItems.Where(m => m.ServiceID == p.ServiceID).Select(m => m.Name).FirstOrDefault(),
                       ParamText = p.DestinationType == (int)PolicyDestinationTypes.EventParam
                           ? context.Texts.Where(t => t.Language == nLanguage && t.Type == (int)TextTypes.EventProviderParameter && t.Key == p.Destination).Select(t => t.TextValue).FirstOrDefault()
                           : null,
                       FullName = p.DestinationType == (int)PolicyDestinationTypes.User
                           ? context.MMPROFILEs.Where(u => u.ID == p.DestinationID).Select(u => u.ADRNAME).FirstOrDefault()
                           : null,
                       Destination = p.Destination,
                       DestinationID = p.DestinationID,
                       DestinationType = p.DestinationType,
                       AccessControlItemID = p.AccessControlItemID
                   };
        }

        /// <summary>
        /// Adds the policy row and the user's access list entry on the policy.
        /// </summary>
        private static IQueryable<AlertPolicyOverviewInfo> GetAlertPolicyQueryAdditionalInfo(MMEADataContext context, IQueryable<AlertPolicyBasicInfo> basicQuery, int userId, ScopeTypes scope)
        {
            // Joins the policy entity once more so the tracked Policy object is returned with each
            // row.
            return from b in basicQuery
                   join p in context.Policies on b.ID equals p.ID
                   let acl = context.AccessControlLists.Where(a => a.AccessControlItemID == p.AccessControlItemID && a.AccountID == userId && a.AccountType == (int)AccountType.Profile).FirstOrDefault()
                   select new AlertPolicyOverviewInfo
                   {
                       // Earlier columns are copied one by one because each stage projects into a
                       // new object.
                       ID = b.ID,
                       ExecutionCountTotal = b.ExecutionCountTotal,
                       ExecutionLastTimestamp = b.ExecutionLastTimestamp,
                       ExecutionCountLast24h = b.ExecutionCountLast24h,
                       Name = b.Name,
                       GroupName = b.GroupName,
                       ProviderText = b.ProviderText,
                       SubServiceText = b.SubServiceText,
                       ParamText = b.ParamText,
                       FullName = b.FullName,
                       Destination = b.Destination,
                       DestinationID = b.DestinationID,
                       DestinationType = b.DestinationType,
                       AccessControlItemID = b.AccessControlItemID,
                       Policy = p,
                       AccessItemID = p.AccessControlItemID,
                       AccessListID = acl == null ? (int?)null : acl.ID,
                       Permission = acl == null ? (int?)null : acl.Permission,
                       AccessListIDCount = context.AccessControlLists.Count(a => a.AccessControlItemID == p.AccessControlItemID)
                   };
        }

        /// <summary>
        /// Moves the projected values onto the Policy entities, which are what GetPolicies returns.
        /// </summary>
        private static void SetAlertPolicyInfo(List<AlertPolicyOverviewInfo> listOverviewInfo)
        {
            foreach (AlertPolicyOverviewInfo info in listOverviewInfo)
            {
                // A missing total becomes 0; with no journal rows the statistics stage already
                // produces 0.
                info.Policy.ExecutionCountTotal = (!info.ExecutionCountTotal.HasValue) ? 0 : info.ExecutionCountTotal.Value;
                info.Policy.ExecutionLastTimestamp = info.ExecutionLastTimestamp;
                info.Policy.ExecutionCountLast24h = (!info.ExecutionCountLast24h.HasValue) ? 0 : info.ExecutionCountLast24h.Value;

                info.Policy.DestinationFullname = info.FullName;
                // Unlike the source sort key, this has no group name fallback: with no sub-service
                // and no provider text, SourceDisplay is null or empty.
                info.Policy.SourceDisplay = !String.IsNullOrEmpty(info.SubServiceText) ? info.SubServiceText : info.ProviderText;
                // Only event-parameter destinations get a display text here; other types get null.
                info.Policy.DestinationDisplay = info.ParamText;
            }
        }

        #endregion

        #region ======== Alert Policies ========

        /// <summary>
        /// Returns a list of policies regarding the user, scope and filters
        /// </summary>
        /// <param name="userId">ID of performing user</param>
        /// <param name="scope"></param>
        /// <param name="filterText"></param>
        /// <param name="tag"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <returns></returns>
        public static List<Policy> GetPolicies(int userId, ScopeTypes scope, bool isGSA, string filterText, string tag, bool includeRemoteActionPolicies,
            bool includeStats, PolicyColumns policyColumn, SortDirections sortDirection, string unknownSource, string unknownDestination, int? skip, int? take)
        {
            // The context is disposed at the end, so the returned entities are detached from it.
            using (MMEADataContext context = GetDataContext())
            {
                try
                {
                    // Opening the connection explicitly keeps one session for the whole context,
                    // so the isolation level set next also applies to the queries that follow.
                    context.Connection.Open();
                    // READ UNCOMMITTED lets these reads skip shared locks and may return
                    // uncommitted rows.
                    context.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;");

                    // Stage one: visibility and filters, then journal statistics per policy.
                    IQueryable<AlertPolicyStatInfo> policyQuery = GetAlertPolicyQueryStats(
                        GetPoliciesQuery(context, userId, scope, isGSA, filterText, tag, includeRemoteActionPolicies), context);
                    IQueryable<AlertPolicyBasicInfo> policyBasicQuery = GetAlertPolicyQueryDisplayInfo(context, policyQuery);
                    // Sorting is done before paging so that each page follows the chosen column.
                    policyBasicQuery = SortAlertPolicies(policyBasicQuery, policyColumn,
                        sortDirection, unknownSource, unknownDestination);

                    // Paging happens only when both values are given; with skip 0 and take 25 the
                    // first 25 sorted rows are returned, and with either one missing all rows are
                    // returned.
                    if (skip.HasValue && take.HasValue)
                    {
                        policyBasicQuery = policyBasicQuery.Skip(skip.Value).Take(take.Value);
                    }

                    // ToList runs the whole composed query and adds the current user's access
                    // entry per row.
                    var overViewPolicies = GetAlertPolicyQueryAdditionalInfo(context,
                        policyBasicQuery, userId, scope).ToList();
                    SetAlertPolicyInfo(overViewPolicies);

                    // Only the Policy entities leave this method, carrying the statistics and
                    // display values set just above.
                    return overViewPolicies.Select(p => p.Policy).ToList();
                }
                finally
                {
                    try
                    {
                        // Restores READ COMMITTED on the session; a failure here is ignored so it
                        // cannot replace the result or the original exception.
                        context.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ COMMITTED;");
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns the count of policies regarding the user, scope and filters
        /// </summary>
        /// <param name="userId">ID of performing user</param>
        /// <param name="scope"></param>
        /// <param name="filterText"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static int GetPoliciesCount(int userId, ScopeTypes scope, bool isGSA, string filterText = null, string tag = null)
        {
            // Uses a command timeout of 180 seconds; remote-action and callout policies are never
            // counted because the filtered query uses its default flag.
            return ExecuteNonTableLocking<int>(context =>
            {
                context.CommandTimeout = 180;
                return GetPoliciesQuery(context, userId, scope, isGSA, filterText, tag).Count();
            }, 180);
        }

        public static string[] GetPoliciesTagNames(int userId, ScopeTypes scope, bool isGSA, string prefix = null, int? take = null)
        {
            return ExecuteNonTableLocking<string[]>(context =>
            {
                // Collects the distinct tag links of all policies the user may see.
                IQueryable<PolicyTag> tagQuery = GetPoliciesQuery(context, userId, scope, isGSA).SelectMany(p => p.PolicyTags).Distinct();

                if (!String.IsNullOrEmpty(prefix))
                {
                    // Prefix match ignores case because both sides are lowercased.
                    tagQuery = tagQuery.Where(t => t.Tag.Name.ToLower().StartsWith(prefix.ToLower()));
                }
                if (take.HasValue)
                {
                    // Take limits tag links before names are reduced to distinct values, so the
                    // result can hold fewer names than take.
                    tagQuery = tagQuery.Take(take.Value);
                }
                // Names come back distinct and sorted alphabetically.
                return tagQuery.Select(t => t.Tag.Name).Distinct().OrderBy(t => t).ToArray();
            }, 180);
        }

        internal static IQueryable<PolicyTag> GetPoliciesTagsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, string prefix = null)
        {
            // Same tag selection as GetPoliciesTagNames, returned unexecuted so callers can add
            // paging or projections.
            IQueryable<PolicyTag> tagQuery = GetPoliciesQuery(context, userId, scope, isGSA).SelectMany(p => p.PolicyTags).Distinct();

            if (!String.IsNullOrEmpty(prefix))
            {
                tagQuery = tagQuery.Where(t => t.Tag.Name.ToLower().StartsWith(prefix.ToLower()));
            }

            return tagQuery;
        }

        /// <summary>
        /// Returns a Dictionary containing the policy IDs and their corresponding conditions.
        /// </summary>
        /// <param name="nProviderId">Optional parameter. May be NULL.
        /// If used, only the policies which are associated with 
        /// the used provider are extracted.</param>
        /// <returns></returns>
        public static Dictionary<int, string> GetPolicyConditions(int? nProviderId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // A null provider ID selects every policy; the dictionary is built in memory after
                // AsEnumerable, keyed by policy ID.
                return context.Policies.Where(policy => nProviderId == null || ((nProviderId != null) && (policy.EventProviderID == nProviderId.Value)))
                    .Select(policy => new { ID = policy.ID, Condition = policy.Condition })
                    .AsEnumerable()
                    .ToDictionary(kvp => kvp.ID, kvp => kvp.Condition);
            }
        }

        /// <summary>
        /// Deletes the policies with the specified policy IDs.
        /// </summary>
        /// <param name="listPolicyIds">The policy IDs to delete.</param>
        /// <returns>Returns true if successful.</returns>
        public static bool DeletePolicies(IList<int> listPolicyIds)
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // The IDs go into an array so Contains becomes an IN list in SQL.
                int[] arrayIds = listPolicyIds.ToArray();

                var policies = context.Policies.Where(policy => arrayIds.Contains(policy.ID));
                // LINQ to SQL loads the matching policies and issues one delete per entity at
                // SubmitChanges.
                context.Policies.DeleteAllOnSubmit(policies);
                context.SubmitChanges();
                // Without Complete the scope rolls back when it is disposed; the method returns
                // true whenever no exception is thrown.
                transaction.Complete();

                return true;
            }
        }

        /// <summary>
        /// Deletes the policy with the specified ID.
        /// </summary>
        /// <param name="nPolicyId">The policy ID to delete.</param>
        /// <returns>Returns true if successful.</returns>
        public static bool DeletePolicy(int nPolicyId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Loads the single policy by ID and deletes it without a transaction scope.
                var policy = context.Policies.FirstOrDefault(p => p.ID.Equals(nPolicyId));
                context.Policies.DeleteOnSubmit(policy);
                context.SubmitChanges();

                return true;
            }
        }

        public static bool DeletePolicyByActionID(int nActionID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Every policy with this action ID is deleted, not only the first.
                var policies = context.Policies.Where(p => p.ActionID.Equals(nActionID));
                context.Policies.DeleteAllOnSubmit(policies);
                context.SubmitChanges();

                return true;
            }
        }

        public static bool DeletePoliciesByActionID(IList<int> listActionIDs)
        {
            // An empty list returns true without opening a context.
            if (listActionIDs.Count <= 0)
            {
                return true;
            }

            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                foreach (int actionID in listActionIDs)
                {
                    // Only the first policy found for each action ID is removed.
                    Policy policy = context.Policies.FirstOrDefault(p => p.ActionID.Equals(actionID));
                    if (policy != null)
                    {
                        context.Policies.DeleteOnSubmit(policy);
                    }
                }
                // All deletions go out in one SubmitChanges inside the transaction.
                context.SubmitChanges();
                transaction.Complete();

                return true;
            }
        }

        /// <summary>
        /// Copies a policy with new parameters. Considers access control.
        /// </summary>
        /// <param name="context">Context, which has to be committed + submitted by callign method.</param>
        /// <param name="policyOriginal">Policy to be copied.</param>
        /// <param name="nCreatorId">ID of user copying the policy.</param>
        /// <param name="strName"></param>
        /// <param name="iActionID"></param>
        /// <param name="iAccessControlItemID"></param>
        /// <returns>Returns the newly created policy.</returns>
        public static Policy CopyPolicy(MMEADataContext context, Policy policyOriginal, int nCreatorId,
            string strName, int? iActionID, int? iAccessControlItemID)
        {
            // The copy depends on the context overload of InsertPolicy, which creates a new access
            // item for the creator and attaches the tags.
            Policy policy = new Policy();
            // A lazy sequence, evaluated when InsertPolicy reads it, while the original's tags are
            // still loaded.
            IEnumerable<string> tags = policyOriginal.PolicyTags.Select(t => t.Tag.Name);
            LinqHelper.CopyProperties(policyOriginal, policy);
            policy.Name = strName;
            policy.ActionID = iActionID;
            // Copies always start inactive, whatever the state of the original.
            policy.Active = false;
            if (iAccessControlItemID.HasValue)
            {
                policy.AccessControlItemID = iAccessControlItemID;
            }

            // Adds the copy with a new access item granting the creator full permissions, and
            // submits when tags are present.
            InsertPolicy(context, policy, nCreatorId, tags);

            // Copy access control list on own ACI
            if (iAccessControlItemID == null && policyOriginal.AccessControlItem != null && policyOriginal.AccessControlItem.AccessControlLists != null && policyOriginal.AccessControlItem.AccessControlLists.Count > 0)
            {
                // Only entries whose account type and ID are not already on the copy are added, so
                // the creator's entry added by InsertPolicy is not duplicated.
                List<AccessControlList> originalAccessControl = policyOriginal.AccessControlItem.AccessControlLists.ToList();
                List<AccessControlList> copyAccessControl = policy.AccessControlItem.AccessControlLists.ToList();
                List<AccessControlList> listToCopy = new List<AccessControlList>();

                foreach (AccessControlList access in originalAccessControl)
                {
                    if (copyAccessControl.Count(i => (i.AccountType == access.AccountType && i.AccountID == access.AccountID)) <= 0)
                    {
                        AccessControlList copyAccessControlList = new AccessControlList();
                        LinqHelper.CopyProperties(access, copyAccessControlList);
                        listToCopy.Add(copyAccessControlList);
                    }
                }

                policy.AccessControlItem.AccessControlLists.AddRange(listToCopy);
            }

            // Submitting here gives the copy its database ID, which the recommendation and
            // parameter rows below need.
            context.SubmitChanges();

            // Copy remote action recommendations
            foreach (var rar in (from recommended in context.RemoteActionsRecommendeds
                                 join action in context.RemoteActions on recommended.ActionID equals action.ID
                                 where recommended.PolicyID == policyOriginal.ID
                                 select recommended).ToList())
            {
                // Each recommendation of the original is recreated against the copy's ID, keeping
                // action, options, order and parameter mapping.
                RemoteActionsRecommended rarCopy = new RemoteActionsRecommended()
                {
                    ActionID = rar.ActionID,
                    Options = rar.Options,
                    OrderIndex = rar.OrderIndex,
                    PolicyID = policy.ID,
                    ParameterMapping = rar.ParameterMapping
                };

                // Queued only; the caller has to submit the context for these rows to be written.
                context.RemoteActionsRecommendeds.InsertOnSubmit(rarCopy);
            }

            // Copy event parameters displayed
            foreach (var param in context.EventParametersDisplayeds.Where(p => p.PolicyID == policyOriginal.ID).ToList())
            {
                // Each displayed event parameter of the original is recreated for the copy with
                // the same order and options.
                EventParametersDisplayed paramCopy = new EventParametersDisplayed()
                {
                    PolicyID = policy.ID,
                    ParameterID = param.ParameterID,
                    OrderIndex = param.OrderIndex,
                    Options = param.Options,
                    DisplayOptions = param.DisplayOptions
                };

                context.EventParametersDisplayeds.InsertOnSubmit(paramCopy);
            }

            return policy;
        }

        /// <summary>
        /// Copies the policies with the specified policy IDs.
        /// </summary>
        /// <param name="nCreatorId">User ID of the copier.</param>
        /// <param name="listPolicyIds">Policy IDs to copy.</param>
        /// <param name="strFormatCopyName">Format for the nu policies' title. *CSTM*</param>
        /// <returns>Returns true if successful.</returns>
        public static bool CopyPolicies(int nCreatorId, IList<int> listPolicyIds,
            string strFormatCopyName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Maps each original policy ID to its copy so tenants can later be read from the
                // original and applied to the copy.
                Dictionary<int, Policy> newPolicies = new Dictionary<int, Policy>();
                foreach (int nPolicyId in listPolicyIds)
                {
                    Policy policy = context.Policies.FirstOrDefault(p => p.ID == nPolicyId);
                    if (policy == null)
                    {
                        // IDs with no policy are skipped without error.
                        continue;
                    }

                    // Names are checked against the database; each copy is submitted inside
                    // CopyPolicy, so two copies of "Disk" in one call get "Disk (01)" and "Disk
                    // (02)".
                    string strPolicyName = GetAvailablePolicyCopyName(context, policy.Name, strFormatCopyName);
                    Policy polCopy = CopyPolicy(context, policy, nCreatorId, strPolicyName, policy.ActionID, null);
                    if (polCopy != null)
                    {
                        newPolicies[nPolicyId] = polCopy;
                    }
                }
                // Writes the recommendation and parameter rows queued by the copies.
                context.SubmitChanges();
                if (newPolicies.Count > 0)
                {
                    // Apply entity scopes
                    int? nSiteID = RoleDataManager.GetDefaultSiteID(context);
                    // When a default site exists, every copy gets a site scope for it.
                    if (nSiteID.HasValue)
                    {
                        foreach (Policy policy in newPolicies.Values)
                        {
                            EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(policy.ID, ScopeTypes.Site, nSiteID.Value));
                        }
                    }

                    context.SubmitChanges();

                    // Apply tenants
                    foreach (int nOldPolicyID in newPolicies.Keys)
                    {
                        // Tenants of the original are applied to the copy only when the original
                        // has any.
                        List<int> listTenantIDs = TenantDataManager.GetTenantIdsOfEntity(nOldPolicyID, EntityTypes.Policy);
                        if (listTenantIDs != null && listTenantIDs.Any())
                        {
                            TenantDataManager.SetTenantsOfEntity(newPolicies[nOldPolicyID].ID, EntityTypes.Policy, listTenantIDs);
                        }
                    }
                }
                // No transaction scope surrounds this method, so copies already submitted stay
                // when a later step throws.
                return true;
            }
        }

        public static int CopyPolicy(int nCreatorId, int nPolicyID, string strFormatCopyName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Policy policy = context.Policies.FirstOrDefault(p => p.ID == nPolicyID);
                if (policy == null)
                {
                    // Returns -1 when the source policy does not exist, and the new policy ID
                    // otherwise.
                    return -1;
                }

                string strPolicyName = GetAvailablePolicyCopyName(context, policy.Name, strFormatCopyName);
                Policy polCopy = CopyPolicy(context, policy, nCreatorId, strPolicyName, policy.ActionID, null);

                // Writes the copy's queued recommendation and parameter rows.
                context.SubmitChanges();

                // Apply entity scopes
                int? nSiteID = RoleDataManager.GetDefaultSiteID(context);
                if (nSiteID.HasValue)
                {
                    // The copy gets a site scope for the default site, when there is one.
                    EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(polCopy.ID, ScopeTypes.Site, nSiteID.Value));
                    context.SubmitChanges();
                }

                // Apply tenants
                List<int> listTenantIDs = TenantDataManager.GetTenantIdsOfEntity(nPolicyID, EntityTypes.Policy);
                // Tenants of the original are applied to the copy only when it has any.
                if (listTenantIDs != null && listTenantIDs.Any())
                {
                    TenantDataManager.SetTenantsOfEntity(polCopy.ID, EntityTypes.Policy, listTenantIDs);
                }

                return polCopy.ID;
            }
        }

        /// <summary>
        /// Determines the name of the policy copy.
        /// </summary>
        /// <param name="strPolicyName">Name of the old policy.</param>
        /// <param name="strFormat">Format. If not defined, a default format is set 
        /// replaced by >>"%NAME%" and " (%COUNT%)". *CSTM* see Format Parameters</param>
        /// <returns>Returns a name for the copied policy."</returns>
        private static string GetAvailablePolicyCopyName(MMEADataContext dataContext, string strPolicyName, string strFormat)
        {
            // Set default format.
            if (String.IsNullOrEmpty(strFormat) || !strFormat.Contains("%NAME%"))
            {
                // An empty format, or one without a name placeholder, is replaced by "%NAME%
                // (%COUNT%)".
                strFormat = string.Format("{0} ({1})", "%NAME%", "%COUNT%");
            }

            // Add %COUNT%.
            if (!strFormat.Contains("%COUNT%"))
            {
                // A format without a counter placeholder gets one appended after a space, so every
                // candidate name can vary.
                strFormat = string.Format("{0} {1}", strFormat, "%COUNT%");
            }

            // Length of name.
            int nMaxLengthName = 0;
            // Reserves four characters for the counter text; the next line adds the literal
            // characters of the format.
            nMaxLengthName += 4; // " (99)"
            // With the default format the literal part " ()" has 3 characters, giving 7 reserved
            // and a slice length of 93.
            nMaxLengthName +=
                strFormat.Replace("%NAME%", string.Empty).Replace("%COUNT%", string.Empty).Length; // other format characters

            int nSliceLength = MAX_LENGTH_POLICY_NAME - nMaxLengthName;
            if (strPolicyName.Length > nSliceLength)
            {
                // Too long names are cut and marked with "..."; a 120-character name becomes its
                // first 89 characters plus "...", 92 in all, and the copy "name (01)" has 97.
                strPolicyName = string.Format("{0}...", StringHelper.SafeSubstring(strPolicyName, 0, nSliceLength - 4));
            }

            // Determine new, valid name.
            int nCounter = 1;
            // The name is placed into the format once; only the counter changes in the loop.
            string strPolicyNameCopy = string.Empty;
            strFormat = strFormat.Replace("%NAME%", strPolicyName);

            do
            {
                // The counter is padded to two digits, 1 gives "01"; from 100 on it has three
                // digits.
                strPolicyNameCopy = strFormat.Replace("%COUNT%", nCounter.ToString("00"));
                nCounter++;
            }
            while (PolicyExists(dataContext, strPolicyNameCopy, null));

            // The loop stops at the first counter whose name no policy has: if "Disk (01)" exists,
            // "Disk (02)" is returned.
            return strPolicyNameCopy;
        }

        /// <summary>
        /// Checks wheter the passed policy name already exists or not.
        /// </summary>
        /// <param name="strName">Name of policy</param>
        /// <returns>Returns TRUE if the policy exists.
        /// Returns FALSE if it does not.</returns>
        public static bool PolicyExists(string strName)
        {
            int? iExcludePolicyID = null;
            // Checks the name against all policies, with none excluded.
            return PolicyExists(strName, iExcludePolicyID);
        }

        public static bool PolicyExists(string strName, int? iExcludePolicyID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return PolicyExists(dataContext, strName, iExcludePolicyID);
            }
        }

        private static bool PolicyExists(MMEADataContext dataContext, string strName, int? iExcludePolicyID)
        {
            // The name must match exactly as the database collation compares it; an excluded ID
            // lets a policy be checked against all others but itself.
            return dataContext.Policies.Count(p => p.Name.Equals(strName) &&
                (iExcludePolicyID == null || (iExcludePolicyID != null && p.ID != iExcludePolicyID))) > 0;
        }

        /// <summary>
        /// Inserts a new policy to the database.
        /// </summary>
        /// <param name="policy">Policy to be inserted.</param>
        /// <param name="nCreatorId">ID of the user performing the insert,
        /// aka the creator of the policy.</param>
        /// <param name="listTagNames">List of tag names which have to be associated to the policy.</param>
        /// <returns>Returns the id of the new policy.</returns>
        public static int InsertPolicy(Policy policy, int nCreatorId, IEnumerable<string> listTagNames)
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // Creates the access item, creator entry, owner and tags for the policy.
                InsertPolicy(context, policy, nCreatorId, listTagNames);
                // Submitting assigns policy.ID, which the entity scope below needs.
                context.SubmitChanges();

                // Create entity scope
                int? nSiteID = RoleDataManager.GetDefaultSiteID(context);
                // When a default site exists, the new policy gets a site scope for it.
                if (nSiteID.HasValue)
                {
                    EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(policy.ID, ScopeTypes.Site, nSiteID.Value));
                    context.SubmitChanges();
                }

                // Without Complete, the policy, its access item and scope are all rolled back when
                // the scope is disposed.
                transaction.Complete();
                return policy.ID;
            }
        }

        private static void InsertPolicy(MMEADataContext context, Policy policy, int nCreatorId, IEnumerable<string> listTagNames)
        {
            // The creator must exist as a profile; otherwise an exception is thrown before
            // anything is queued.
            MMPROFILE profile = context.MMPROFILEs.Where(p => p.ID == nCreatorId).FirstOrDefault();
            if (profile == null)
            {
                throw new ArgumentNullException(string.Format("Can't insert policy. No creator profile information for ID='{0}' found.", nCreatorId));
            }

            // Each policy inserted here gets its own new access control item for the policy
            // resource type.
            AccessControlItem aclItem = new AccessControlItem()
            {
                ResourceType = (int)ResourceType.Policy,
                Created = DateTime.UtcNow
            };

            // The creator is granted all permissions through a profile-type entry on that item.
            AccessControlList acl = new AccessControlList()
            {
                AccessControlItem = aclItem,
                AccountType = (int)AccountType.Profile,
                AccountID = nCreatorId,
                Permission = (int)Common.Definitions.Permissions.All
            };

            context.AccessControlItems.InsertOnSubmit(aclItem);
            context.AccessControlLists.InsertOnSubmit(acl);

            policy.AccessControlItem = aclItem;
            // The owner is the creator profile's ID.
            policy.OwnerID = profile.ID;

            // The provider entity is loaded so the association matches EventProviderID when the
            // policy is submitted.
            policy.EventProvider = (policy.EventProviderID.HasValue) ? context.EventProviders.FirstOrDefault(p => p.ID == policy.EventProviderID) : null;

            context.Policies.InsertOnSubmit(policy);

            // The tags are attached only when names are given, and this step submits the context
            // itself.
            if (listTagNames != null && listTagNames.Count() > 0)
            {
                //  It is necessary to remove duplicate,  otherwise an exception is raised on
                //  processing taking place within context.SubmitChanges().
                foreach (var strTagName in listTagNames.Distinct())
                {
                    // Empty or null tag names are skipped.
                    if (!String.IsNullOrEmpty(strTagName))
                    {
                        policy.PolicyTags.Add(new PolicyTag()
                        {
                            Tag = TagDataManager.GetOrCreateTag(context, strTagName, TagTypes.Policy), // Get/Create base Tag
                            Options = 0
                        });
                    }
                }
                // When tags are present the policy and its links are written here, before the
                // caller's own SubmitChanges.
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts a new remote action policy to the database.
        /// </summary>
        /// <param name="policy">Policy to be inserted.</param>
        public static void InsertRemoteActionPolicy(Policy policy)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // EventProvider has to be loaded which doesn't happen automatically
                policy.EventProvider = (policy.EventProviderID.HasValue) ? context.EventProviders.FirstOrDefault(p => p.ID == policy.EventProviderID) : null;

                // Remote action policies get no access item, owner or tags here, and no
                // transaction scope is used.
                context.Policies.InsertOnSubmit(policy);

                // Create entity scope
                context.SubmitChanges();
                // The default site scope needs the ID assigned by the submit just above.
                int? nSiteID = RoleDataManager.GetDefaultSiteID(context);
                if (nSiteID.HasValue)
                {
                    EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(policy.ID, ScopeTypes.Site, nSiteID.Value));
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Updates a policy.
        /// </summary>
        /// <param name="policy">Policy to be updated.</param>
        /// <param name="listTagNames">List of tag names which should be associated to the policy.</param>
        public static void UpdatePolicy(Policy policy, IEnumerable<string> listTagNames)
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // The stored policy must exist; otherwise an ArgumentException is thrown and
                // nothing changes.
                Policy polToUpdate = context.Policies.FirstOrDefault(p => p.ID == policy.ID);
                if (polToUpdate == null)
                {
                    throw new ArgumentException(string.Format("Can't update policy. No policy for ID='{0}' found.", policy.ID));
                }

                // Values of the passed policy are copied onto the tracked entity, which is then
                // saved.
                LinqHelper.CopyProperties(policy, polToUpdate);

                // Every existing tag link is deleted and the collection cleared, then the given
                // names are linked again; the tags themselves stay, and DeleteUnassignedPolicyTags
                // can remove ones left with no links.
                context.PolicyTags.DeleteAllOnSubmit<PolicyTag>(polToUpdate.PolicyTags);
                polToUpdate.PolicyTags.Clear();

                // A null or empty list leaves the policy with no tags.
                if (listTagNames != null && listTagNames.Count() > 0)
                {
                    //  It is necessary to remove duplicate,  otherwise an exception is raised on
                    //  processing taking place within context.SubmitChanges().
                    foreach (var strTagName in listTagNames.Distinct())
                    {
                        // Empty or null tag names are skipped.
                        if (!String.IsNullOrEmpty(strTagName))
                        {
                            polToUpdate.PolicyTags.Add(new PolicyTag()
                            {
                                Tag = TagDataManager.GetOrCreateTag(context, strTagName, TagTypes.Policy), // Get/Create base Tag
                                Options = 0
                            });
                        }
                    }
                }

                // Link deletions and new links are submitted together inside the transaction.
                context.SubmitChanges();
                transaction.Complete();
            }
        }

        public static void ClearServiceToForPoliciesWithoutProviders()
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // Clears ServiceTo on every policy that has no event provider.
                foreach (Policy policy in context.Policies.Where(p => p.EventProviderID == null).ToList())
                {
                    policy.ServiceTo = null;
                }

                context.SubmitChanges();
                transaction.Complete();
            }
        }

        public static void ClearEventProvider(int iEventProviderID)
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // Detaches every policy from the given provider and clears its ServiceTo as well.
                foreach (Policy policy in context.Policies.Where(p => p.EventProviderID != null && p.EventProviderID == iEventProviderID).ToList())
                {
                    policy.EventProviderID = null;
                    policy.ServiceTo = null;
                }

                context.SubmitChanges();
                transaction.Complete();
            }
        }

        public static void UpdatePolicy(Policy policy)
        {
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // The stored policy must exist; otherwise an ArgumentException is thrown.
                Policy policyToUpdate = context.Policies.FirstOrDefault(p => p.ID == policy.ID);
                if (policyToUpdate == null)
                {
                    throw new ArgumentException(string.Format("Can't update policy. No policy for ID='{0}' found.", policy.ID));
                }

                LinqHelper.CopyProperties(policy, policyToUpdate);
                // The provider entity is reloaded after the copy so the association matches the
                // copied EventProviderID.
                policyToUpdate.EventProvider = (policyToUpdate.EventProviderID.HasValue) ? context.EventProviders.FirstOrDefault(p => p.ID == policyToUpdate.EventProviderID) : null;

                context.SubmitChanges();
                transaction.Complete();
            }
        }

        /// <summary>
        /// Activate the policies with the ID specified in the list.
        /// </summary>
        /// <param name="nUserID">ID of the user performing the activation.</param>
        /// <param name="listPolicyIDs">IDs of the policies which have to be activated.</param>
        /// <param name="iMaxActivatedPolicies">Maximum amount of activated policies.</param>
        /// <returns>Returns a PolicyActivationResult object which contains information about the executed activation process.</returns>
        public static PolicyActivationResult ActivatePolicies(int nUserID, List<int> listPolicyIDs, int? iMaxActivatedPolicies)
        {
            // With a null maximum no limit is checked.
            return ChangePoliciesActiveState(nUserID, listPolicyIDs, true, iMaxActivatedPolicies);
        }

        public class PolicyActivationResult
        {
            /// <summary>
            /// Policies that end in the requested state, including ones that were already active
            /// when activating.
            /// </summary>
            public int ChangedCount { get; set; }
            /// <summary>
            /// Requested IDs that matched an existing policy.
            /// </summary>
            public int ChangeablePoliciesCount { get; set; }
            /// <summary>
            /// Matched policies not skipped as already active; when deactivating this includes
            /// policies that were already inactive.
            /// </summary>
            public int InactiveChangeablePoliciesCount { get; set; }
            /// <summary>
            /// Policies actually switched from inactive to active; stays 0 when deactivating.
            /// </summary>
            public int InactiveChangedPoliciesCount { get; set; }
        }

        /// <summary>
        /// Deactivates the policies with the ID specified in the list.
        /// </summary>
        /// <param name="nUserID">ID of the user performing the deactivation.</param>
        /// <param name="listPolicyIDs">IDs of the policies which have to be deactivated.</param>
        /// <returns>Returns a PolicyActivationResult object which contains information about the executed deactivation process.</returns>
        public static PolicyActivationResult DeactivatePolicies(int nUserID, List<int> listPolicyIDs)
        {
            // Deactivation never checks a limit.
            return ChangePoliciesActiveState(nUserID, listPolicyIDs, false, null);
        }

        private static PolicyActivationResult ChangePoliciesActiveState(int nUserID, List<int> listPolicyIDs, bool bActivate, int? iMaxActivatedPolicies)
        {
            PolicyActivationResult result = new PolicyActivationResult();
            using (MMEADataContext context = GetDataContext())
            using (TransactionScope transaction = new TransactionScope())
            {
                // The current active count is taken inside the transaction, and only when
                // activating with a limit.
                int? iActivatedPolicyCount = null;
                if (bActivate && iMaxActivatedPolicies != null)
                {
                    iActivatedPolicyCount = GetActivatedAlertPolicyCount(context);
                }

                // The policies are tracked entities, so setting Active below is saved by
                // SubmitChanges.
                var enumPolicies = context.Policies.Where(p => listPolicyIDs.Contains(p.ID))
                    .Select(p => new { Policy = p });
                foreach (var item in enumPolicies)
                {
                    result.ChangeablePoliciesCount++;

                    // Already active policies count as changed without being touched.
                    if (bActivate && item.Policy.Active)
                    {
                        result.ChangedCount++;
                        continue;
                    }

                    result.InactiveChangeablePoliciesCount++;

                    // check if the license is sufficient
                    if (bActivate && iMaxActivatedPolicies != null)
                    {
                        // With limit 10, 8 counted active and 3 inactive requested: 0+1+8 and
                        // 1+1+8 pass, 2+1+8 is 11 and that policy is skipped, leaving 2 activated.
                        if (result.ChangedCount + 1 + iActivatedPolicyCount > iMaxActivatedPolicies)
                        {
                            continue;
                        }
                    }

                    if (bActivate)
                    {
                        result.InactiveChangedPoliciesCount++;
                    }

                    result.ChangedCount++;

                    // When deactivating, this also runs for policies that were already inactive.
                    item.Policy.Active = bActivate;
                }

                // All state changes are saved together, and only when the transaction completes.
                context.SubmitChanges();
                transaction.Complete();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns the policy with the specified ID including tags, event provider and access control.
        /// </summary>
        /// <param name="iPolicyID">ID of the policy.</param>
        /// <returns>Returns the policy or null if it does not exist.</returns>
        public static Policy GetPolicyByID(int iPolicyID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The eager loads set in the context overload let tags, provider and access
                // entries be read after this context is disposed.
                return GetPolicyByID(context, iPolicyID);
            }
        }

        public static Policy GetPolicyByID(MMEADataContext context, int iPolicyID)
        {
            try
            {
                // Opening the connection explicitly keeps one session, so the isolation level set
                // next applies to the queries that follow.
                context.Connection.Open();
                context.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;");

                // LINQ to SQL rejects new load options once the context has returned query
                // results, so a passed context must not have been queried yet.
                var loadOptions = new DataLoadOptions();
                loadOptions.LoadWith<Policy>(p => p.PolicyTags);
                loadOptions.LoadWith<Policy>(p => p.EventProvider);
                loadOptions.LoadWith<PolicyTag>(t => t.Tag);
                loadOptions.LoadWith<Policy>(p => p.AccessControlItem);
                loadOptions.LoadWith<AccessControlItem>(acl => acl.AccessControlLists);
                context.LoadOptions = loadOptions;

                // Returns null for an unknown ID, after the isolation level has been reset.
                Policy policy = context.Policies.FirstOrDefault(p => p.ID == iPolicyID);
                if (policy != null)
                {
                    // The destination display is the raw destination unless a destination ID
                    // points to a user or subscription user, whose full name is used instead.
                    string strDestination = policy.Destination;
                    if (policy.DestinationID.HasValue)
                    {
                        if (policy.DestinationType == (int)PolicyDestinationTypes.User)
                        {
                            strDestination = ProfileDataManager.GetProfileFullname(policy.DestinationID.Value);
                        }
                        else if (policy.DestinationType == (int)PolicyDestinationTypes.SubscriptionUser)
                        {
                            strDestination = SubscriptionProfileDataManager.GetProfileFullname(policy.DestinationID.Value);
                        }
                    }

                    // Both display properties get the same value.
                    policy.DestinationDisplay = policy.DestinationFullname = strDestination;

                    if (!string.IsNullOrEmpty(policy.ServiceID))
                    {
                        // The service name comes from the module configuration item, or, if that
                        // yields nothing, from the name recorded for a deleted module service.
                        policy.ServiceName = ModuleDataManager.GetModuleConfigurationItemName(context, policy.ServiceID);
                        if (string.IsNullOrEmpty(policy.ServiceName))
                        {
                            policy.ServiceName = EntityDataManager.GetDeletedEntityNameByReferenceId(context, EntityTypes.ModuleService, policy.ServiceID);
                        }
                    }
                }

                return policy;
            }
            finally
            {
                try
                {
                    // Restores READ COMMITTED; a failure here is ignored so it cannot replace the
                    // result or the original exception.
                    context.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ COMMITTED;");
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the policy belonging to the specified action.
        /// </summary>
        /// <param name="nActionID">ID of the action.</param>
        /// <returns>Returns the policy or null if it does not exist.</returns>
        public static Policy GetPolicyByActionID(int nActionID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Tags and provider are loaded eagerly, but access entries are not, unlike
                // GetPolicyByID.
                var loadOptions = new DataLoadOptions();
                loadOptions.LoadWith<Policy>(p => p.PolicyTags);
                loadOptions.LoadWith<Policy>(p => p.EventProvider);
                loadOptions.LoadWith<PolicyTag>(t => t.Tag);
                context.LoadOptions = loadOptions;

                // Returns the first policy with this action ID, or null.
                return context.Policies.Where(p => p.ActionID == nActionID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the display name of a policy destination.
        /// </summary>
        /// <param name="destType">Type of the destination.</param>
        /// <param name="nDestID">ID of the destination.</param>
        /// <param name="strDestName">Name of the destination, used for event parameters and as fallback.</param>
        /// <returns>Returns the display name of the destination.</returns>
        public static string GetPolicyDestinationDisplay(PolicyDestinationTypes destType, int nDestID, string strDestName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                TextLanguages language = TextDataManager.CurrentLanguage;
                // Each destination type reads the name from its own table; an ID with no row gives
                // null.
                switch (destType)
                {
                    case PolicyDestinationTypes.User:
                        return context.MMPROFILEs.Where(prof => prof.ID == nDestID).Select(prof => prof.ADRNAME).FirstOrDefault();
                    case PolicyDestinationTypes.Group:
                    case PolicyDestinationTypes.EscalationChain:
                        return context.MMESCGROUPs.Where(team => team.ID == nDestID).Select(team => team.ESCGROUP).FirstOrDefault();
                    case PolicyDestinationTypes.SubscriptionFeed:
                        return context.SubscriptionTags.Where(feed => feed.ID == nDestID).Select(feed => feed.Name).FirstOrDefault();
                    case PolicyDestinationTypes.CloudTeam:
                        return context.CloudTeams.Where(team => team.ID == nDestID).Select(team => team.Name).FirstOrDefault();
                    case PolicyDestinationTypes.EventParam:
                        // Event parameter destinations are looked up as text of the current
                        // language keyed by the destination name, and give null when no text
                        // exists.
                        return context.Texts.Where(text => text.Language == (int)language && text.Type == (int)TextTypes.EventProviderParameter && text.Key == strDestName)
                            .Select(text => text.TextValue).FirstOrDefault();
                    default:
                        // Other destination types return the given name unchanged.
                        return strDestName;
                }
            }
        }

        /// <summary>
        /// Deletes all policy tags which are not assigned to any policy.
        /// </summary>
        public static void DeleteUnassignedPolicyTags()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Removes only policy-type tags that no policy links to.
                context.Tags.DeleteAllOnSubmit(context.Tags.Where(t => t.Type == (int)TagTypes.Policy && t.PolicyTags.Count == 0));
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns the policies that are new and have just been imported
        /// </summary>
        /// <returns>Returns a list containing the new policies.</returns>
        public static List<Policy> GetNewImportedPolicies()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Provider and its event parameters are loaded eagerly so callers can read them
                // after the context is disposed.
                var loadOptions = new DataLoadOptions();
                loadOptions.LoadWith<Policy>(p => p.EventProvider);
                loadOptions.LoadWith<EventProvider>(p => p.EventParameters);
                context.LoadOptions = loadOptions;
                // A policy counts as newly imported when it has no ServiceTo, no destination ID,
                // or a non-empty group name matching a provider name while no provider ID is set.
                return (from p in context.Policies
                        let ep = from e in context.EventProviders select e.Name
                        where p.ServiceTo == null || p.DestinationID == null || (p.Groupname != null && p.EventProviderID == null && p.Groupname != "" && ep.Contains(p.Groupname))
                        select p).ToList();
            }
        }

        /// <summary>
        /// Returns all policies that match the event
        /// </summary>
        /// <param name="eventId">ID of the event to evaluate.</param>
        /// <param name="eventSourceType">Source type of the event.</param>
        /// <returns></returns>
        public static List<PolicyTriggerInfo> GetTriggeredPolicies(int eventId, EventSourceTypes eventSourceType)
        {
            // User 0 with isGSA true disables the access filter, so every triggered policy is
            // returned.
            return GetTriggeredPolicies(0, true, eventId, eventSourceType);
        }

        /// <summary>
        /// Returns the policies that ran for the event, as the user may see them.
        /// </summary>
        public static List<PolicyTriggerInfo> GetTriggeredPolicies(int userId, bool isGSA, int eventId, EventSourceTypes eventSourceType)
        {
            // Wraps the single event ID into an array for the multi-event overload.
            return GetTriggeredPolicies(userId, isGSA, new[] { eventId }, eventSourceType);
        }

        /// <summary>
        /// Returns the policies that ran for any of the events, from the execution journal. A
        /// global admin sees every policy; any other user only those that list him in their access
        /// list.
        /// </summary>
        public static List<PolicyTriggerInfo> GetTriggeredPolicies(int userId, bool isGSA, int[] eventIds, EventSourceTypes eventSourceType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // One row per journal entry of the given event source type whose event ID is in
                // the list; a policy run twice for an event appears twice.
                var query = from pj in context.PolicyExecutionJournals
                            join p in context.Policies on pj.PolicyID equals p.ID
                            where pj.EventType == (int)eventSourceType && eventIds.Contains(pj.EventID)
                            select new
                            {
                                // Each row also carries the user's profile-type access entry on
                                // the policy, or null when there is none.
                                pj,
                                p,
                                acl = context.AccessControlLists.FirstOrDefault(a => a.AccessControlItemID == p.AccessControlItemID && a.AccountID == userId && a.AccountType == (int)AccountType.Profile)
                            };

                // The access filter runs in memory after all matching rows are loaded: isGSA keeps
                // every row, any other user only rows with an access entry.
                return query.ToList()
                    .Where(h => isGSA || h.acl != null)
                    .Select(h => h.pj.ToPolicyTriggerInfo(h.p, h.acl))
                    .ToList();
            }
        }
    }
}
