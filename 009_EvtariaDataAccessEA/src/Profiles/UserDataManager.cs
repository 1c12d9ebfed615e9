/*
 * Builds LINQ to SQL queries over the MMPROFILE table and runs them to look up, list, count, check
 * and delete user profiles. A small set of static query delegates, one per ScopeTypes value, limit
 * the profiles that a given user may see: all of them, those sharing a tenant, those sharing an
 * escalation team, or only the user. GetProfilesQuery picks one of these delegates, and its
 * overloads add tenant restriction, text search, ordering and paging on top. The public methods
 * each open their own data context, compose one of these queries, and run it with FirstOrDefault,
 * ToList, Count or Any before the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.DataAccess.EA.Tenants;
using System.Data.Linq;

namespace Evtaria.DataAccess.EA.Profiles
{
	/// <summary>
	/// Database access for user management.
	/// </summary>
	public class UserDataManager : BaseDataManager
	{
        /// <summary>
        /// Query parameters for profile listing that add a free-text Search value to the base list
        /// parameters; the base is always called with false as its third argument.
        /// </summary>
        protected internal class GetProfilesParams : QueryListParameters
        {
            public GetProfilesParams(ScopeTypes scope, UserInfo userInfo)
                : base(userInfo, scope, false)
            {
                
            }


            public string Search { get; set; }
        }

		/// <summary>
		/// Unfiltered query over every profile; the single-user lookups below use it directly, so
		/// they ignore any caller scope.
		/// </summary>
		static readonly Func<MMEADataContext, IQueryable<MMPROFILE>> GetProfilesQuerySystem
            = (context) => context.MMPROFILEs.Select(p => p);

        /// <summary>
        /// Returns the user, the entity itself when entityType is User, and every user ID that
        /// TenantDataManager reports as sharing a tenant with them; Distinct removes profiles
        /// reached by more than one branch.
        /// </summary>
        private static IQueryable<MMPROFILE> GetProfilesQueryTenant2(MMEADataContext context, int userId, int entityId, EntityTypes entityType)
        {
            var tenantUserIds = GetProfileIdsQueryTenant2.Invoke(context, userId, entityId, entityType);
            // The three conditions are ORed, so a profile qualifies by any one of them.
            return context.MMPROFILEs.Where(p => p.ID == userId || (entityType == EntityTypes.User && p.ID == entityId) || tenantUserIds.Contains(p.ID)).Distinct();
        }

        /// <summary>
        /// Tenant-scope query: self-joins TenantEntities on TenantID to find every user entity that
        /// shares at least one tenant with the given entity.
        /// </summary>
        internal static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMPROFILE>> GetProfilesQueryTenant
            = (context, entityId, entityType) =>
              {
                  // Example: if entity 5 (type User) is in tenants 1 and 2, every pair whose t2
                  // side is user 5 yields the user IDs of t in tenants 1 and 2, including 5
                  // itself.
                  var tenantUsers = context.TenantEntities.Join(
                        context.TenantEntities, 
                        t => t.TenantID, 
                        t2 => t2.TenantID, 
                        (t, t2) => new { t, t2 })
                        .Where(pair => pair.t2.EntityType == (int)entityType 
                        && pair.t2.EntityID == entityId 
                        && pair.t.EntityType == (int)EntityTypes.User)                        
                        .Select(pair => pair.t.EntityID);
                  
                  // When the anchor is a user, it is also matched directly, so it is returned even
                  // if it belongs to no tenant.
                  return context.MMPROFILEs
                    .Where(p => (entityType == EntityTypes.User && p.ID == entityId) || tenantUsers.Contains(p.ID)).Distinct();

              };

        /// <summary>
        /// Returns only user IDs, always passing EntityTypes.User as the type of entity to look
        /// for.
        /// </summary>
        private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<int>> GetProfileIdsQueryTenant2
            = (context, userId, entityId, entityType) => TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(context, userId, entityId, entityType, EntityTypes.User);

        /// <summary>
        /// Team-scope query: first collects the distinct TeamIDs of escalations that reference the
        /// given profile, then keeps that profile plus every profile with an escalation in one of
        /// those teams.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<MMPROFILE>> GetProfilesQueryTeam
             = (context, nProfileId) => context.MMPROFILEs.Select(p => new
            {
                p,
                teamIds = context.MMESCALATIONs.Where(t => t.MMPROFILE != null && t.MMPROFILE.ID == nProfileId).Select(t => t.TeamID).Distinct()
            }).Where(p => p.p.ID == nProfileId || p.p.MMESCALATIONs.Any(e => p.teamIds.Any(id => id == e.TeamID))).Select(p => p.p).Distinct();

		/// <summary>
		/// Self-scope query: at most the one profile whose ID matches.
		/// </summary>
		static readonly Func<MMEADataContext, int, IQueryable<MMPROFILE>> GetProfilesQuerySelf
			= (context, nProfileId) => context.MMPROFILEs.Where(p => p.ID == nProfileId).Distinct();

        /// <summary>
        /// Returns user IDs belonging to the given tenants, optionally extended with global system
        /// admins from the database function.
        /// </summary>
        internal static readonly Func<MMEADataContext, int[], bool, IQueryable<int>> GetProfileIdsQueryTenants
            = (context, tenantIds, includeGSAUsers) =>
            {
                var profilesQuery = TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.User, tenantIds);
                if (includeGSAUsers)
                {
                    var globalAdmins = context.fn_GetGlobalSystemAdminIDs().Select(e => e.ProfileID);
                    // With no tenant IDs and admins requested, the result is only the global
                    // admins, not the tenant users.
                    if (tenantIds == null || !tenantIds.Any())
                        return globalAdmins;
                    return profilesQuery.Union(globalAdmins);
                }
                else
                {
                    // With no tenant IDs and no admins, an always-false filter gives an empty but
                    // still composable IQueryable<int>, so callers can join on it.
                    if (tenantIds == null || !tenantIds.Any())
                        return context.MMPROFILEs.Where(f => false).Select(f => f.ID);
                    return profilesQuery;
                }
 
            };

        /// <summary>
        /// Return all users depending on scope.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="userId"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        internal static IQueryable<MMPROFILE> GetProfilesQuery(MMEADataContext context, int userId, ScopeTypes scope)
        {
                // Only the context is checked; userId is used as given.
                if (context == null)
                {
                    throw new ArgumentNullException("context");
                }

                switch (scope)
                {
                    // None scope yields an empty query rather than throwing, so callers can still
                    // compose and count it.
                    case ScopeTypes.None:
                        return context.MMPROFILEs.Where(p => false);
                    case ScopeTypes.System:
                        return GetProfilesQuerySystem(context);
                    case ScopeTypes.Tenant:
                        // Tenant scope anchors on the user itself, so the result is the user plus
                        // all users sharing any of their tenants.
                        return GetProfilesQueryTenant(context, userId, EntityTypes.User);
                    case ScopeTypes.Team:
                        return GetProfilesQueryTeam(context, userId);
                    case ScopeTypes.Self:
                        return GetProfilesQuerySelf(context, userId);
                    default:
                        // Any scope value not listed here raises UnsupportedScopeException.
                        throw new UnsupportedScopeException(scope);
                }
        }

        /// <summary>
        /// Return all users depending on scope and tenant ids.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="userId"></param>
        /// <param name="scope"></param>
        /// <param name="tenantIds"></param>
        /// <returns></returns>
        internal static IQueryable<MMPROFILE> GetProfilesQuery(MMEADataContext context, int userId, ScopeTypes scope, int[] tenantIds, bool includeGSAUsers)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // A null tenantIds means no tenant restriction; an empty but non-null array still
            // takes the join path and is resolved by GetProfileIdsQueryTenants.
            if (tenantIds != null)
            {
                // The inner join keeps only profiles that are both in scope and in the tenant ID
                // set, so the result is the intersection of the two.
                return GetProfilesQuery(context, userId, scope)
                    .Join(
                        GetProfileIdsQueryTenants.Invoke(context, tenantIds, includeGSAUsers),
                        p => p.ID, pId => pId, (p, pId) => p);
            }
            else
            {
                return GetProfilesQuery(context, userId, scope);
            }
        }

        /// <summary>
        /// Scoped query with optional case-insensitive search and paging; shared by the listing and
        /// count methods so both see the same filter.
        /// </summary>
        private static IQueryable<MMPROFILE> GetProfilesQuery(MMEADataContext context, int userId, ScopeTypes scope, string search, int? skip = null, int? take = null)
        {
            var profiles = GetProfilesQuery(context, userId, scope);
            // Null or empty search skips filtering entirely.
            if (!string.IsNullOrEmpty(search))
            {
                // The term and every compared column are lowercased, making the substring match
                // case-insensitive regardless of database collation.
                search = search.ToLower();
                profiles = profiles.Where(p =>
                    p.PROFNAME.ToLower().Contains(search)
                    || p.ADRNAME.ToLower().Contains(search)
                    || p.ADRDEPARTMENT.ToLower().Contains(search)
                    || p.COSTCENTER.ToLower().Contains(search)
                    || p.ADREMAIL.ToLower().Contains(search)
                    || p.ADRFAX.ToLower().Contains(search)
                    || p.ADRMOBILE.ToLower().Contains(search)
                    || p.ADRPHONE.ToLower().Contains(search)
                    || p.ADRPAGER.ToLower().Contains(search)
                    || p.ADRSIP.ToLower().Contains(search)
                    || p.ProfileContactAddresses.Any(ca => ca.Device == null && ca.Address.ToLower().Contains(search))
                );
            }
            // Ordering is applied before Skip/Take so pages follow ADRNAME order; e.g. skip 20,
            // take 10 returns the 21st to 30th profiles by ADRNAME.
            profiles = profiles.OrderBy(p => p.ADRNAME);

            // Skip and Take are independent; either may be omitted.
            if (skip.HasValue)
            {
                profiles = profiles.Skip(skip.Value);
            }
            if (take.HasValue)
            {
                profiles = profiles.Take(take.Value);
            }

            return profiles;
        }

		/// <summary>
		/// Gets basic information about a user.
		/// </summary>
		/// <param name="strUsername">The name of the user.</param>
		/// <param name="bActiveOnly">Return users only when they are active.</param>
		/// <returns>Information about the user or null if the user isn't found.</returns>
		public static UserBasicInfo GetUserBasicInfo(string strUsername, bool bActiveOnly)
		{
			using (MMEADataContext context = GetDataContext())
			{
                // FirstOrDefault runs the query while the context is still open; the conversion to
                // UserBasicInfo also happens inside the using block.
                return GetProfilesQuerySystem(context).FirstOrDefault(p => p.PROFNAME == strUsername && (bActiveOnly == false || p.PROFACTIVE == 1)).ToUserBasicInfo();
			}

		}

        /// <summary>
        /// Gets partial information about a user.
        /// </summary>
        /// <param name="strUsername">The name of the user.</param>
        /// <param name="bActiveOnly">Return users only when they are active.</param>
        /// <returns>Information about the user or null if the user isn't found.</returns>
        public static UserBasicInfo GetUserBasicInfoLike(string strUsername, bool bActiveOnly)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // StartsWith gives a prefix match; with no ordering, which of several matching
                // profiles is returned is left to the database.
                return GetProfilesQuerySystem(context).FirstOrDefault(p => p.PROFNAME.StartsWith(strUsername) && (bActiveOnly == false || p.PROFACTIVE == 1)).ToUserBasicInfo();
            }
        }

		/// <summary>
		/// Gets all information of a user.
		/// </summary>
		/// <param name="nUserId">User ID.</param>
		/// <returns>User details.</returns>
		public static UserInfo GetUserInfo(int nUserId, bool loadAddresses = false)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Looks up by ID across all profiles; loadAddresses is passed to the conversion
				// and the conversion runs before the context is disposed.
				return GetProfilesQuerySystem(context).FirstOrDefault(p => p.ID == nUserId).ToUserInfo(loadAddresses);
			}
		}

		/// <summary>
		/// Gets all information of a user.
		/// </summary>
		/// <param name="ids">User Ids.</param>
        /// <param name="loadAddresses">bool.</param>
		/// <returns>User details.</returns>
		public static List<UserInfo> GetUserInfos(int[] ids, string[] userNames, bool loadAddresses = false)
		{
            // When neither list has entries, returns an empty list without opening a context.
            if ((ids == null || !ids.Any()) && (userNames == null || !userNames.Any()) )
				return new List<UserInfo>();

            using (MMEADataContext context = GetDataContext())
			{
			    var profiles = GetProfilesQuerySystem(context);

                // With both lists present the filters are ORed; e.g. ids {3,7} and names {"ops"}
                // returns profiles with ID 3 or 7 or PROFNAME "ops".
                if (ids != null && ids.Any() && userNames != null && userNames.Any())
                    profiles = profiles.Where(p => ids.Contains(p.ID) || userNames.Contains(p.PROFNAME));
			    else if (ids != null && ids.Any())
                    profiles = profiles.Where(p => ids.Contains(p.ID));
                else if(userNames != null && userNames.Any())
                    profiles = profiles.Where(p => userNames.Contains(p.PROFNAME));

                // ToList forces execution and conversion inside the using block, so the returned
                // list does not depend on the context.
                return profiles.Select(p => p.ToUserInfo(loadAddresses)).ToList();
			}
		}

        /// <summary>
        /// Gets all information of a user.
        /// </summary>
        /// <param name="strUserName">User Name.</param>
        /// <param name="loadAddresses">bool.</param>
        /// <returns>User details.</returns>
        public static UserInfo GetUserInfo(string strUserName, bool loadAddresses = false)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetProfilesQuerySystem(context).FirstOrDefault(p => p.PROFNAME == strUserName).ToUserInfo(loadAddresses);
            }
        }

        /// <summary>
        /// Get user info by email.
        /// </summary>
        /// <param name="email">email address.</param>
        /// <param name="loadAddresses">bool.</param>
        /// <returns>User details.</returns>
        public static UserInfo GetUserInfoByEmail(string email, bool loadAddresses = false)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetProfilesQuerySystem(context).FirstOrDefault(p => p.ADREMAIL == email).ToUserInfo(loadAddresses);
            }
        }

		/// <summary>
		/// Gets all users that are in the specified scope
		/// and that comply the specified filter.
		/// </summary>
		/// <param name="userId">User ID.</param>
		/// <param name="scope">The scope.</param>
		/// <param name="search">The filter.</param>
        /// <param name="skip">The amount of users to skip.</param>
        /// <param name="take">The amount of users to return.</param>
		/// <returns>Values containing the ID and the Name of users.</returns>
		public static List<UserInfo> GetUserInfos(int userId, ScopeTypes scope, string search = null, int? skip = null, int? take = null)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Conversion passes false for loadAddresses, so listed users are returned without
				// addresses.
				return GetProfilesQuery(context, userId, scope, search, skip, take).Select(u => u.ToUserInfo(false)).ToList();
			}
		}

        /// <summary>
        /// Get the total amount of users which comply the filter.
        /// </summary>
        /// <param name="userId">User ID.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="search">The filter.</param>
        /// <returns>The amount of users.</returns>
        public static int GetUserCount(int userId, ScopeTypes scope, string search = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Uses the same scope and search filter as GetUserInfos but no paging, so the
                // count is the total across all pages; e.g. 45 matches with take 10 gives 5 pages.
                return GetProfilesQuery(context, userId, scope, search).Count();
            }
        }

		/// <summary>
		/// Checks whether the user is inside the tenants of another user.
		/// </summary>
		/// <param name="userId">User ID to check.</param>
		/// <param name="managerID">User ID to show tenants of.</param>
        /// <param name="scope"></param>
		/// <returns>True if the user is inside the tenants of the manager ID.</returns>
		public static bool IsUserAvailableFor(int userId, int managerID, ScopeTypes scope)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// managerID is the scope anchor and userId is the profile sought; Any stops at the
				// first match.
				return GetProfilesQuery(context, managerID, scope).Any(t => t.ID == userId);
			}
		}

        /// <summary>
        /// Gets the IDs of the given users that are inside the tenants of another user.
        /// </summary>
        /// <param name="managerID">User ID to show tenants of.</param>
        /// <param name="scope"></param>
        /// <param name="userIds">User IDs to check.</param>
        /// <returns>The IDs of the users that are inside the tenants of the manager ID.</returns>
        public static List<int> GetUserIdsAvailableFor(int managerID, ScopeTypes scope, IEnumerable<int> userIds)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // IDs that are out of scope or have no profile are dropped from the result without
                // error.
                return GetProfilesQuery(context, managerID, scope).Where(p => userIds.Contains(p.ID)).Select(p => p.ID).ToList();
            }
        }

		/// <summary>
		/// Gets basic information about a user.
		/// </summary>
		/// <param name="strName"></param>
		/// <param name="strPassword"></param>
		/// <returns></returns>
        public static UserInfo GetUserInfoByCredentials(string strName, string strPassword)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Matches name and password by equality and requires PROFACTIVE == 1, so inactive
                // users never match.
                return GetProfilesQuerySystem(context).FirstOrDefault(u => u.PROFNAME == strName
                                                                                        && u.PROFPWD == strPassword
                                                                                        && u.PROFACTIVE == 1).ToUserInfo();
            }
        }

        /// <summary>
		/// Gets basic information about a user.
		/// </summary>
		/// <param name="userID"></param>
		/// <returns></returns>
        public static UserInfo GetUserInfoById(int userID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetProfilesQuerySystem(context).FirstOrDefault(u => u.ID == userID).ToUserInfo();
            }
        }

        public static UserInfo GetUserInfoLikeName(string strUsername, bool bActiveOnly)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The active filter is applied before the prefix match; as with
                // GetUserBasicInfoLike, the first match among several is not ordered.
                return GetProfilesQuerySystem(context).Where(u => !bActiveOnly || u.PROFACTIVE == 1)
                                                                                    .FirstOrDefault(u => u.PROFNAME.StartsWith(strUsername)).ToUserInfo();
            }
        }

        public static UserInfo GetUserInfoByName(string strUsername, bool bActiveOnly)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Same as GetUserInfoLikeName but with exact name equality.
                return GetProfilesQuerySystem(context).Where(u => !bActiveOnly || u.PROFACTIVE == 1)
                                                                                    .FirstOrDefault(u => u.PROFNAME == strUsername).ToUserInfo();
            }
        }

		/// <summary>
		/// Deletes a list of users.
		/// </summary>
		/// <param name="listIDs">The IDs of the users to delete.</param>
        public static void DeleteUsers(IEnumerable<int> listIDs)
        {
            // Null or empty input returns without opening a context.
            if (listIDs == null || !listIDs.Any())
                return;
            using (MMEADataContext context = GetDataContext())
            {
                // Selects only IDs present in the table; IDs with no profile are skipped.
                var profiles = GetProfilesQuerySystem(context).Where(u => listIDs.Contains(u.ID));
                
                // Deletions are only queued here; nothing is written until SubmitChanges on the
                // next line.
                context.MMPROFILEs.DeleteAllOnSubmit(profiles);
                context.SubmitChanges();
            }
        }
	}
}
