/*
 * Reads and edits service teams (MMESCGROUP rows), their memberships (MMESCALATION rows, where
 * GetTeamMembers uses ADMINLEVEL 0 and GetTeamManagers uses 1), business times, options and tags
 * through LINQ to SQL. Visibility is built from static query delegates: owner joins, same-tenant
 * table functions and membership joins. The GetTeamsQuery overloads choose among these by scope
 * and global-admin flags, and public readers add filtering, projection, ordering and paging on
 * top. Most public methods open and dispose their own context; overloads that take a context leave
 * its lifetime to the caller. Insert and update wrap their writes in a TransactionScope.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.ObjectModel;
using Evtaria.DataAccess.EA.Database;
using System.Transactions;
using System;
using Evtaria.Models.Schedules;
using Evtaria.DataAccess.EA.Accounts;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models;
using Evtaria.DataAccess.EA;
using Evtaria.Models.Teams;
using Evtaria.Models.OnCall;
using System.Data.Linq;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.Tags;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Common.Definitions.EnterpriseAlert;
using TeamOptions = Evtaria.Models.Teams.TeamOptions;

namespace Evtaria.DataAccess.EA.Teams
{
    public partial class ServiceTeamDataManager : BaseDataManager
    {
        /// <summary>
        /// Filled from TimeZoneInfo.GetSystemTimeZones on the first GetTimeZone call and reused by
        /// every later call in the process.
        /// </summary>
        private static ReadOnlyCollection<TimeZoneInfo> m_timeZones;

		/// <summary>
		/// Teams whose IDs OwnershipDataManager.QueryEntityIds returns for ownerId with the Team
		/// entity type; the inner join drops teams that have no matching ownership entry.
		/// </summary>
		private static Func<MMEADataContext, int, IQueryable<MMESCGROUP>> GetTeamsQueryOwner = (context, ownerId) =>
			from t in context.MMESCGROUPs
			join teamId in OwnershipDataManager.QueryEntityIds(context, ownerId, EntityTypes.Team) on t.ID equals teamId
			select t;

		/// <summary>
		/// Teams that the fn_GetEntityIdsOfSameTenant table function reports for the given entity
		/// and its type. The callers here pass a user as the entity for Tenant scope, or any entity
		/// for System scope.
		/// </summary>
		internal static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<MMESCGROUP>> GetTeamsQueryTenant = (context, entityId, entityType) =>
			from t in context.MMESCGROUPs
			join t2 in context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)EntityTypes.Team) on t.ID equals t2.EntityID
			select t;

		/// <summary>
		/// Same shape as GetTeamsQueryTenant, but passes both userId1 and the entity to
		/// fn_GetEntityIdsOfSameTenant2. Callers pass the manager as userId1.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<MMESCGROUP>> GetTeamsQueryTenant2 = (context, userId1, entityId, entityType) =>
			from t in context.MMESCGROUPs
			join tt in context.fn_GetEntityIdsOfSameTenant2(userId1, entityId, (int)entityType, (int)EntityTypes.Team) on t.ID equals tt.EntityID
			select t;

		/// <summary>
		/// Intersection of GetTeamsQueryOwner and the same-tenant teams of the entity, built as a
		/// join so both conditions must hold.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<MMESCGROUP>> GetTeamsQueryOwnerAndTenant = (context, ownerId, entityId, entityType) =>
			from t in GetTeamsQueryOwner(context, ownerId)
			join tt in context.fn_GetEntityIdsOfSameTenant(entityId, (int)entityType, (int)EntityTypes.Team) on t.ID equals tt.EntityID
			select t;

		/// <summary>
		/// Owned teams joined with the fn_GetEntityIdsOfSameTenant2 result for userId and the
		/// entity, so a team must pass both filters.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, int, EntityTypes, IQueryable<MMESCGROUP>> GetTeamsQueryOwnerAndTenant2 = (context, ownerId, userId, entityId, entityType) =>
			from t in GetTeamsQueryOwner(context, ownerId)
			join tt in context.fn_GetEntityIdsOfSameTenant2(userId, entityId, (int)entityType, (int)EntityTypes.Team) on t.ID equals tt.EntityID
			select t;

		/// <summary>
		/// Team IDs for the given tenants, optionally unioned with teams that have no tenant at
		/// all. With tenants and the flag it returns the union. With the flag and no tenants it
		/// returns only tenantless teams. Without the flag and with no tenants it returns an empty
		/// query.
		/// </summary>
		internal static readonly Func<MMEADataContext, int[], bool, IQueryable<int>> GetTeamIdsQueryTenants = (context, tenantIds, includeTeamsWithoutTenants) =>
		{
			// Built before branching but deferred, so no database call happens in branches that
			// don't return it.
			var queryTeamIdsOfTenants = TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.Team, tenantIds);

			if (includeTeamsWithoutTenants)
			{
				// A team counts as tenantless when no TenantEntities row of Team type carries its
				// ID.
				var queryTeamIdsWithoutTenant =
					from f in context.MMESCGROUPs
					let feIds = context.TenantEntities.Where(te => te.EntityType == (int)EntityTypes.Team).Select(te => te.EntityID)
					where !feIds.Any(feID => feID == f.ID)
					select f.ID;

				// A null or empty tenant list has nothing to union with, so only tenantless teams
				// come back.
				if (tenantIds == null || !tenantIds.Any())
				{
					return queryTeamIdsWithoutTenant;
				}

				return queryTeamIdsOfTenants.Union(queryTeamIdsWithoutTenant);
			}

			if (tenantIds == null || !tenantIds.Any())
			{
				// Empty IQueryable<int>: the always-false predicate keeps the result a server-side
				// query, so callers can still join on it.
				return context.SubscriptionUsers.Where(f => false).Select(f => f.ID);
			}

			return queryTeamIdsOfTenants;
		};

		/// <summary>
		/// Teams in which userId has a membership row. A null adminLevel accepts any level.
		/// Distinct is needed because one user can hold several rows in the same team, for example
		/// both levels.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int?, IQueryable<MMESCGROUP>> GetTeamsQueryMemberOf = (context, userId, adminLevel) =>
			(from e in context.MMESCALATIONs
			 join t in context.MMESCGROUPs on e.TeamID equals t.ID
			 where e.ProfileID == userId && (adminLevel == null || e.ADMINLEVEL == adminLevel)
			 select t).Distinct();

		/// <summary>
		/// Membership rows of one team at exactly adminLevel, joined to their profiles and sorted
		/// by HIERARCHY. In the result, ID is the membership row ID and ProfileID is the profile
		/// ID.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, IQueryable<ServiceTeamUser>> GetTeamMembersQuery = (context, teamId, adminLevel) =>
			from e in context.MMESCALATIONs
			join p in context.MMPROFILEs on e.ProfileID equals p.ID
			where e.TeamID == teamId && e.ADMINLEVEL == adminLevel
			orderby e.HIERARCHY
			select new ServiceTeamUser()
			{
				ID = e.ID,
				UserName = e.RECIPIENT,
				Options = e.OPTIONS,
				HierarchyPosition = e.HIERARCHY,
				ProfileID = p.ID,
				FullName = p.ADRNAME,
				Mobile = p.ADRMOBILE,
				Email = p.ADREMAIL,
				Role = p.SECURITYLEVEL,
				Status = p.PROFSTATUS,
				ProfileActive = p.PROFACTIVE
			};

		/// <summary>
		/// First membership of the profile in the team at any admin level. FirstOrDefault runs the
		/// query immediately and gives null when there is none. The query has no ordering, so when
		/// a profile holds several rows in the team, the query itself doesn't fix which one is
		/// returned.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, ProfileAndMembership> GetTeamMemberByProfileIdQuery = (context, teamId, profileId) =>
			(from e in context.MMESCALATIONs
			 join p in context.MMPROFILEs on e.ProfileID equals p.ID
			 where e.TeamID == teamId && e.ProfileID == profileId
			 select new ProfileAndMembership { Profile = p, Membership = e }).FirstOrDefault();

		/// <summary>
		/// Looks up by membership row ID and returns that row with its profile, or null.
		/// </summary>
		private static readonly Func<MMEADataContext, int, ProfileAndMembership> GetTeamMemberMembershipIdQuery = (context, membershipId) =>
			(from e in context.MMESCALATIONs
			 join p in context.MMPROFILEs on e.ProfileID equals p.ID
			 where e.ID == membershipId
			 select new ProfileAndMembership { Profile = p, Membership = e }).FirstOrDefault();

		/// <summary>
		/// As GetTeamsQueryMemberOf, but only teams of the user's tenants.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int?, IQueryable<MMESCGROUP>> GetTeamsQueryTenantAndMemberOf = (context, userId, adminLevel) =>
			from t in GetTeamsQueryMemberOf(context, userId, adminLevel)
			join tt in context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.Team) on t.ID equals tt.EntityID
			select t;

		/// <summary>
		/// As GetTeamMembersQuery, but only members of the user's (userId) tenants.
		/// </summary>
		private static readonly Func<MMEADataContext, int, int, int, IQueryable<ServiceTeamUser>> GetTeamMembersQueryTenant = (context, userId, teamId, adminLevel) =>
			from m in GetTeamMembersQuery(context, teamId, adminLevel)
			join pt in context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.User) on m.ProfileID equals pt.EntityID
			select m;

		/// <summary>
		/// The teams visible in the scope as ServiceTeam rows, filtered by name or description and
		/// by tag. Member counts are only read when bIncludeCounts is set; available members are
		/// the online ones.
		/// </summary>
		private static IQueryable<ServiceTeam> GetServiceTeamsQuery(MMEADataContext context, int profileID, ScopeTypes scope, bool isGSA, string filterText, string tag, bool bIncludeCounts)
		{
			// The four-argument GetTeamsQuery overload decides which teams the profile may see
			// under the scope.
			IQueryable<MMESCGROUP> teams = GetTeamsQuery(context, profileID, scope, isGSA);
			// A null or empty filter skips the substring match on name and description.
			if (!string.IsNullOrEmpty(filterText))
				teams = teams.Where(t => t.ESCGROUP.Contains(filterText) || t.DESCRIPTION.Contains(filterText));
			// A tag matches only on its exact name.
			if (!string.IsNullOrEmpty(tag))
				teams = teams.Where(t => t.TeamTags.Any(tt => tt.Tag.Name == tag));

			// Both counts are correlated subqueries on level-0 rows per team. When bIncludeCounts
			// is false they are the constant 0 and no counting runs.
			return from t in teams
				   select new ServiceTeam
				   {
					   ID = t.ID,
					   ServiceTeamName = t.ESCGROUP,
					   ServiceTeamDescription = t.DESCRIPTION,
					   GroupActive = t.GROUPACTIVE,
					   ADName = t.ADNAME,
					   ADDescription = t.ADDESCRIPTION,
					   DistName = t.DISTNAME,
					   Options = t.OPTIONS,
					   Role = t.ROLE,
					   TotalMembers = bIncludeCounts ? context.MMESCALATIONs.Count(e => e.TeamID == t.ID && e.ADMINLEVEL == 0) : 0,
					   AvailableMembers = bIncludeCounts ? (from e in context.MMESCALATIONs
															join p in context.MMPROFILEs on e.ProfileID equals p.ID
															where e.TeamID == t.ID && e.ADMINLEVEL == 0 && p.PROFSTATUS == (int)Common.Definitions.UserStatus.Online
															select e).Count() : 0
				   };
		}

		/// <summary>
		/// Pairs a profile row with one of its membership rows. The two FirstOrDefault queries
		/// return it, and callers turn it into a ServiceTeamUser.
		/// </summary>
		internal class ProfileAndMembership
		{
			public MMPROFILE Profile { get; set; }
			public MMESCALATION Membership { get; set; }
		}

		/// <summary>
		/// Joins the team to its TimeZones row and matches the stored ID against the cached system
		/// zones, ignoring case. Returns null when the team or time zone row is missing, when the
		/// stored ID is empty, or when no system zone has that ID.
		/// </summary>
		public static TimeZoneInfo GetTimeZone(MMEADataContext context, int nTeamId)
		{
			if (m_timeZones == null)
			{
				m_timeZones = TimeZoneInfo.GetSystemTimeZones();
			}

			var q =
				from t in context.MMESCGROUPs
				join tz in context.TimeZones on t.TimeZoneID equals tz.ID
				where t.ID == nTeamId
				select tz.TimeZoneID;

			var strTimeZoneId = q.FirstOrDefault();

			if (string.IsNullOrEmpty(strTimeZoneId))
				return null;

			return m_timeZones.FirstOrDefault(t => string.Equals(t.Id, strTimeZoneId, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Exact name match; returns 0, the default int, when no team has the name.
		/// </summary>
		public static int GetServiceTeamId(string strName)
		{
			using (var context = GetDataContext())
			{
				var q =
					from p in context.MMESCGROUPs
					where p.ESCGROUP == strName
					select p.ID;

				return q.FirstOrDefault();
			}
		}

		/// <summary>
		/// Returns null when no team has the ID.
		/// </summary>
		public static string GetServiceTeamName(int iID)
		{
			using (var context = GetDataContext())
			{
				var q =
					from p in context.MMESCGROUPs
					where p.ID == iID
					select p.ESCGROUP;

				return q.FirstOrDefault();
			}
		}

		/// <summary>
		/// Sorted by team name. Paging applies only when both nSkip and nTake are given; with just
		/// one of them, every row is returned.
		/// </summary>
		public static List<ServiceTeam> GetTeams(int profileID, ScopeTypes scope, bool isGSA, string filterText, string tag, int? nSkip, int? nTake, bool bIncludeCounts)
		{
			using (var context = GetDataContext())
			{
				IOrderedQueryable<ServiceTeam> q = GetServiceTeamsQuery(context, profileID, scope, isGSA, filterText, tag, bIncludeCounts).OrderBy(t => t.ServiceTeamName);

				if (nSkip != null && nTake != null)
				{
					return q.Skip(nSkip.Value).Take(nTake.Value).ToList();
				}
				else
				{
					return q.ToList();
				}
			}
		}

		/// <summary>
		/// A global admin sees every team the profile belongs to. Otherwise the teams are limited
		/// to those sharing a tenant with the profile. A null memberType matches any admin level.
		/// </summary>
		public static List<TeamBasicInfo> GetTeamsUserIsMemberOf(int profileID, bool isGSA, TeamUserTypes? memberType)
		{
			using (var context = GetDataContext())
			{
				// A nullable int is needed because GetTeamsQueryMemberOf treats null as "any
				// level".
				int? nMemberType = memberType != null ? (int)memberType.Value : (int?)null;

				var q = from t in
							(isGSA ?
								GetTeamsQueryMemberOf(context, profileID, nMemberType) : GetTeamsQueryTenantAndMemberOf(context, profileID, nMemberType)).OrderBy(t => t.ESCGROUP)
						select new TeamBasicInfo()
						{
							ID = t.ID,
							Name = t.ESCGROUP
						};

				return q.ToList();
			}
		}
		
		/// <summary>
		/// No tag filter applies here. Unlike GetTeams, skip and take work independently, and the
		/// result keeps only ID and name, so counts requested through includeCounts don't appear in
		/// it.
		/// </summary>
		public static List<TeamBasicInfo> GetTeamNames(int userId, ScopeTypes scope, bool isGSA, string filterText, int? skip, int? take, bool includeCounts)
		{
			using (var context = GetDataContext())
			{
				var q = GetServiceTeamsQuery(context, userId, scope, isGSA, filterText, null, includeCounts);
				q = q.OrderBy(t => t.ServiceTeamName);

				if (skip != null)
				{
					q = q.Skip(skip.Value);
				}

				if (take != null)
				{
					q = q.Take(take.Value);
				}

				var query = from t in q
							select new TeamBasicInfo()
							{
								ID = t.ID,
								Name = t.ServiceTeamName
							};

				return query.ToList();
			}
		}
		
		/// <summary>
		/// Same filters as GetTeams, but counts rows without per-team member counts and without
		/// paging.
		/// </summary>
		public static int GetTeamsCount(int profileID, ScopeTypes scope, bool isGSA, string filterText, string tag = null)
		{
			using (var context = GetDataContext())
			{
				return GetServiceTeamsQuery(context, profileID, scope, isGSA, filterText, tag, false).Count();
			}
		}
		
		/// <summary>
		/// Narrows the scope query to teams of the given tenants with a join. A null or empty
		/// tenantIds returns the scope query unchanged.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, int managerID, Evtaria.Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA, int[] tenantIds)
		{
			if (tenantIds != null && tenantIds.Any())
			{
				return from t in GetTeamsQuery(context, managerID, managerScope, isManagerGSA)
						join tid in TenantDataManager.QueryEntityIdsOfTenants(context, Common.Definitions.EnterpriseAlert.EntityTypes.Team, tenantIds) on t.ID equals tid
						select t;
			}

			return GetTeamsQuery(context, managerID, managerScope, isManagerGSA);
		}

		/// <summary>
		/// Teams listed in TenantEntitiesPublics with the Team entity type. Any scope other than
		/// None and Self, including unlisted values, gets the full public list.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetPublicTeamsQuery(MMEADataContext context, Evtaria.Models.AccessControl.ScopeTypes managerScope)
		{
			switch (managerScope)
			{
				// None and Self see no public teams; the always-false filter keeps the return type
				// a query.
				case Evtaria.Models.AccessControl.ScopeTypes.None:
				case Evtaria.Models.AccessControl.ScopeTypes.Self:
					return context.MMESCGROUPs.Where(t => false);
				default:
					return from t in context.MMESCGROUPs
							join tep in context.TenantEntitiesPublics on t.ID equals tep.EntityID
							where tep.EntityType == (int)EntityTypes.Team
							select t;
			}
		}
		
		/// <summary>
		/// Adds tenant filtering on top of the scope query and decides whether teams without any
		/// tenant are included. With tenants: teams of those tenants, plus tenantless ones when
		/// allowed. Without tenants: only tenantless ones when allowed, otherwise nothing.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, int managerID, Evtaria.Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA, int[] tenantIds, bool includeGSATeams)
		{
			// IDs of teams that have at least one tenant entry; a team is tenantless when its ID
			// is absent here.
			var queryTeamIdsWithAnyTenant = (from t in context.MMESCGROUPs
											join te in context.TenantEntities on t.ID equals te.EntityID
											where te.EntityType == (int)EntityTypes.Team
											select t.ID);

			var query = GetTeamsQuery(context, managerID, managerScope, isManagerGSA);

			// Tenantless teams are only ever added for a global-admin manager; for anyone else the
			// flag is forced to false.
			includeGSATeams &= isManagerGSA;

			if (tenantIds != null && tenantIds.Any())
			{
				var queryTeamIdsOfTenant = TenantDataManager.QueryEntityIdsOfTenants(context, Common.Definitions.EnterpriseAlert.EntityTypes.Team, tenantIds);

				if (includeGSATeams)
				{
					// Keeps a scope team when it belongs to a requested tenant or has no tenant at
					// all.
					return query.Where(t => queryTeamIdsOfTenant.Any(teID => teID == t.ID) || !queryTeamIdsWithAnyTenant.Contains(t.ID));
				}
				else
				{
					return query.Join(queryTeamIdsOfTenant, t => t.ID, tid => tid, (t, tid) => t);
				}
			}
			else
			{
				if (includeGSATeams)
				{
					return query.Where(t => !queryTeamIdsWithAnyTenant.Contains(t.ID)) ;
				}
				else
				{
					// No tenants and no tenantless teams allowed means nothing matches, so an
					// empty query is returned.
					return context.MMESCGROUPs.Where(t => false);
				}
			}
		}

		/// <summary>
		/// Core visibility switch that maps a manager's scope to a team query. Every branch returns
		/// a composable query, never null.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, int managerID, Evtaria.Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA)
		{
			switch (managerScope)
			{
				// None and Self see no teams.
				case Evtaria.Models.AccessControl.ScopeTypes.None:
				case Evtaria.Models.AccessControl.ScopeTypes.Self:
					{
						var q = context.MMESCGROUPs.Where(t => false);
						return q;
					}

				// Owned teams; a non-global-admin manager is further limited to owned teams that
				// share a tenant with himself.
				case Evtaria.Models.AccessControl.ScopeTypes.Owner:
					{
						if (isManagerGSA)
							return GetTeamsQueryOwner(context, managerID);
						else
							return GetTeamsQueryOwnerAndTenant(context, managerID, managerID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
					}

				// Teams the manager belongs to at any level, plus owned teams; Union removes teams
				// found by both queries.
				case Evtaria.Models.AccessControl.ScopeTypes.Team:
					{
						if (isManagerGSA)
						{
							return GetTeamsQueryMemberOf(context, managerID, null).Union(GetTeamsQueryOwner(context, managerID));
						}
						else
						{
							return GetTeamsQueryTenantAndMemberOf(context, managerID, null).Union(GetTeamsQueryOwnerAndTenant(context, managerID, managerID, Common.Definitions.EnterpriseAlert.EntityTypes.User));
						}
					}

				// Every team sharing a tenant with the manager, whatever the global-admin flag.
				case Evtaria.Models.AccessControl.ScopeTypes.Tenant:
					{
						return GetTeamsQueryTenant(context, managerID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
					}

				// System scope sees every team unfiltered.
				case Evtaria.Models.AccessControl.ScopeTypes.System:
					{
						return context.MMESCGROUPs;
					}

				// Any other scope value falls back to an empty query.
				default:
					{
						var q = context.MMESCGROUPs.Where(t => false);
						return q;
					}
			}
		}

		/// <summary>
		/// Teams the manager may see, restricted to a user's tenants unless that user is a global
		/// admin. Only Owner, Tenant and System scopes are handled; every other scope, including
		/// Team, returns null, which callers must check.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, int managerID, Evtaria.Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA, int userID, bool isUserGSA)
		{
			switch (managerScope)
			{
				case Evtaria.Models.AccessControl.ScopeTypes.Owner:
					{
						// Global-admin manager: owned teams, cut down to the user's tenants only
						// when the user isn't a global admin.
						if (isManagerGSA)
						{
							if (isUserGSA)
							{
								return GetTeamsQueryOwner(context, managerID);
							}
							else
							{
								return GetTeamsQueryOwnerAndTenant(context, managerID, userID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
							}
						}
						else
						{
							// For a non-global-admin manager, a global-admin user only adds the
							// manager's own tenant filter; otherwise the two-party tenant function
							// gets the manager as its user and the user as the entity.
							if (isUserGSA)
							{
								return GetTeamsQueryOwnerAndTenant(context, managerID, managerID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
							}
							else
							{
								return GetTeamsQueryOwnerAndTenant2(context, managerID, managerID, userID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
							}
						}
					}
				case Evtaria.Models.AccessControl.ScopeTypes.Tenant:
					{
						// A global-admin user leaves the manager's tenants as the filter;
						// otherwise the two-party function relates manager and user.
						if (isUserGSA)
						{
							return GetTeamsQueryTenant(context, managerID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
						}
						else
						{
							return GetTeamsQueryTenant2(context, managerID, userID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
						}
					}

				case Evtaria.Models.AccessControl.ScopeTypes.System:
					{
						// All teams for a global-admin user, otherwise teams sharing a tenant with
						// that user.
						if (isUserGSA)
						{
							return context.MMESCGROUPs;
						}
						else
						{
							return GetTeamsQueryTenant(context, userID, Common.Definitions.EnterpriseAlert.EntityTypes.User);
						}
					}
			}

			return null;
		}

		/// <summary>
		/// Like the user overload, but the tenant check is made against any entity and its type.
		/// Only Owner, Tenant and System are handled; any other scope returns null.
		/// </summary>
		internal static IQueryable<MMESCGROUP> GetTeamsQuery(MMEADataContext context, int managerID, Evtaria.Models.AccessControl.ScopeTypes managerScope, bool isManagerGSA, int entityId, Common.Definitions.EnterpriseAlert.EntityTypes entityType)
		{
			switch (managerScope)
			{
				case Evtaria.Models.AccessControl.ScopeTypes.Owner:
					{
						if (isManagerGSA)
						{
							// For a global-admin manager, owned teams sharing a tenant with the
							// entity; for any other manager, the two-party function with the
							// manager as user.
							return GetTeamsQueryOwnerAndTenant(context, managerID, entityId, entityType);
						}
						else
						{
							return GetTeamsQueryOwnerAndTenant2(context, managerID, managerID, entityId, entityType);
						}
					}
				case Evtaria.Models.AccessControl.ScopeTypes.Tenant:
					{
						return GetTeamsQueryTenant2(context, managerID, entityId, entityType);
					}

				case Evtaria.Models.AccessControl.ScopeTypes.System:
					{
						// System scope shows every team sharing a tenant with the entity, with no
						// owner condition.
						return GetTeamsQueryTenant(context, entityId, entityType);
					}
			}
			return null;
		}

		/// <summary>
		/// Loads the on-call information by default.
		/// </summary>
		public static ServiceTeam GetServiceTeam(int serviceTeamID)
		{
			return GetServiceTeam(serviceTeamID, true);
		}

		public static ServiceTeam GetServiceTeam(int serviceTeamID, bool bLoadOnCallInfos)
		{
			using (var context = GetDataContext())
			{
				return GetServiceTeam(context, serviceTeamID, bLoadOnCallInfos);
			}
		}

		/// <summary>
		/// FromMMESCGROUP receives this context, so the context must stay open while the query
		/// runs. Returns null when no team has the ID.
		/// </summary>
		public static ServiceTeam GetServiceTeam(MMEADataContext context, int serviceTeamID, bool bLoadOnCallInfos)
		{
			var q =
				from team in context.MMESCGROUPs
				where team.ID == serviceTeamID
				select ServiceTeam.FromMMESCGROUP(context, team, bLoadOnCallInfos);

			return q.FirstOrDefault();
		}

		public static ServiceTeam GetServiceTeam(string serviceTeamName)
		{
			return GetServiceTeam(serviceTeamName, true);
		}

		/// <summary>
		/// Exact name match in its own context; returns null when no team has the name.
		/// </summary>
		public static ServiceTeam GetServiceTeam(string serviceTeamName, bool bLoadOnCallInfos)
		{
			using (var context = GetDataContext())
			{
				var q =
					from team in context.MMESCGROUPs
					where team.ESCGROUP.Equals(serviceTeamName)
					select ServiceTeam.FromMMESCGROUP(context, team, bLoadOnCallInfos);

				return q.FirstOrDefault();
			}
		}

		/// <summary>
		/// Builds the holiday and exception-day intervals of the team's on-call plan in the date
		/// range, sorted by start. Returns an empty list when the team or its plan is missing, or
		/// when no matching time window entry exists.
		/// </summary>
		public static List<ExceptionTimeInfo> GetExceptionTimesByTeam(int nTeamId, DateTime dtStart, DateTime dtEnd)
		{
			using (var context = GetDataContext())
			{
				var infos = new List<ExceptionTimeInfo>();

				// The team is needed here for the null check and for the time zone ID copied onto
				// every interval.
				var team = GetServiceTeam(nTeamId);

				if (team == null)
					return infos;

				// Plan lookup for the team; without a plan there are no holidays or exception days
				// to read.
				var plan = OnCallDataManager.GetPlan(nTeamId, false);

				if (plan == null)
					return infos;

				var times = OnCallDataManager.GetTimes(plan.ID);

				var holidays = OnCallDataManager.GetHolidays(plan.ID, dtStart, dtEnd);

				// The first time entry flagged as holiday time supplies one window that applies to
				// every holiday in the range.
				var holidayTimes = times.FirstOrDefault(t => t.IsHolidayTime);

				if (holidays != null && holidays.Count > 0 && holidayTimes != null)
				{
					// A window of 0 to 0 seconds means the whole day. For example, a holiday at
					// midnight of day D spans D to D plus one day, while a window of 08:00 to
					// 12:00 spans D 08:00 to D 12:00 and is typed Holiday.
					var fullDay = holidayTimes.TimeStart.TotalSeconds == 0 && holidayTimes.TimeEnd.TotalSeconds == 0;

					infos.AddRange(holidays.Select(h => new ExceptionTimeInfo()
					{
						Start = fullDay ? h.Holiday : h.Holiday.Add(holidayTimes.TimeStart),
						End = fullDay ? h.Holiday.AddDays(1) : h.Holiday.Add(holidayTimes.TimeEnd),
						TimeZoneInfoId = team.TimeZoneInfo != null ? team.TimeZoneInfo.Id : null,
						Type = fullDay ? ExceptionTimeTypes.FullHoliday : ExceptionTimeTypes.Holiday
					}));
				}

				// Exception days come from the same plan and range and are appended after the
				// holidays.
				var exceptionDays = OnCallDataManager.GetExceptionDays(plan.ID, dtStart, dtEnd);

				// Exception days have no full-day case: their window is added as is, so a 0 to 0
				// window gives Start equal to End.
				var exceptionTimes = times.FirstOrDefault(t => t.IsExceptionDayTime);

				if (exceptionDays != null && exceptionDays.Count > 0 && exceptionTimes != null)
				{
					infos.AddRange(exceptionDays.Select(e => new ExceptionTimeInfo()
					{
						Start = e.ExceptionDay.Add(exceptionTimes.TimeStart),
						End = e.ExceptionDay.Add(exceptionTimes.TimeEnd),
						TimeZoneInfoId = team.TimeZoneInfo != null ? team.TimeZoneInfo.Id : null,
						Type = ExceptionTimeTypes.ExceptionDay
					}));
				}

				// The sort by start interleaves holidays and exception days into one timeline.
				return infos.OrderBy(i => i.Start).ToList();
			}
		}
				
		/// <summary>
		/// Level-0 members in hierarchy order. Global admins see all of them; other users see only
		/// members sharing a tenant with userId. Skip and take apply independently.
		/// </summary>
		public static List<ServiceTeamUser> GetTeamMembers(int userId, bool isGSA, int teamId, int? skip = null, int? take = null)
		{
			using (var context = GetDataContext())
			{
				var q = (isGSA ? GetTeamMembersQuery(context, teamId, 0) : GetTeamMembersQueryTenant(context, userId, teamId, 0));

				if (skip != null)
				{
					q = q.Skip(skip.Value);
				}

				if (take != null)
				{
					q = q.Take(take.Value);
				}

				return q.ToList();
			}
		}

		/// <summary>
		/// Checks level-0 membership only, with no tenant filter; a manager-only row doesn't count.
		/// </summary>
		public static bool IsTeamMember(int nTeamId, int nProfileId)
		{
			using (var context = GetDataContext())
			{
				var q =
					(from m in GetTeamMembersQuery(context, nTeamId, 0)
					 where m.ProfileID == nProfileId
					 select 1).Take(1);

				return q.Any();
			}
		}

		/// <summary>
		/// Level-1 rows in hierarchy order, tenant-filtered for non-global admins, without paging.
		/// </summary>
		public static List<ServiceTeamUser> GetTeamManagers(int userId, bool isGSA, int teamId)
		{
			using (var context = GetDataContext())
			{
				var q = (isGSA ? GetTeamMembersQuery(context, teamId, 1) : GetTeamMembersQueryTenant(context, userId, teamId, 1));

				return q.ToList();
			}
		}

		/// <summary>
		/// Checks level-1 rows only, with no tenant filter.
		/// </summary>
		public static bool IsTeamManager(int nTeamId, int nProfileId)
		{
			using (var context = GetDataContext())
			{
				var q =
					(from m in GetTeamMembersQuery(context, nTeamId, 1)
					 where m.ProfileID == nProfileId
					 select 1).Take(1);

				return q.Any();
			}
		}

		/// <summary>
		/// True when the user owns at least one team; for a non-global admin, only owned teams
		/// sharing the user's tenant count.
		/// </summary>
		public static bool IsTeamOwner(int userId, bool isGlobalAdmin)
		{
			using (var context = GetDataContext())
			{
				return isGlobalAdmin ? GetTeamsQueryOwner(context, userId).Any() : GetTeamsQueryOwnerAndTenant(context, userId, userId, Common.Definitions.EnterpriseAlert.EntityTypes.User).Any();
			}
		}

		/// <summary>
		/// Same rule as the overload above, applied to one team ID.
		/// </summary>
		public static bool IsTeamOwner(int userId, int teamId, bool isGlobalAdmin)
		{
			using (var context = GetDataContext())
			{
				return isGlobalAdmin ? GetTeamsQueryOwner(context, userId).Any(t => t.ID == teamId) : GetTeamsQueryOwnerAndTenant(context, userId, userId, Common.Definitions.EnterpriseAlert.EntityTypes.User).Any(t => t.ID == teamId);
			}
		}

		/// <summary>
		/// Names of teams visible through the tenant-aware GetTeamsQuery that contain the search
		/// text, ignoring case, and in which userId has no Member-level row.
		/// </summary>
		public static string[] GetAvailableServiceTeamNames(int managerId, ScopeTypes scope, bool isGSA, int userId, int[] tenantIds, bool includeGSATeams, string searchText, int count)
		{
			using (var context = GetDataContext())
			{
				if (!string.IsNullOrEmpty(searchText))
				{
					// Lowercased here because the name column is lowercased in the query, which
					// makes the comparison case-insensitive; trimming drops surrounding spaces
					// from the user input.
					searchText = searchText.Trim().ToLowerInvariant();
				}

				return (from team in GetTeamsQuery(context, managerId, scope, isGSA, tenantIds, includeGSATeams)
						 where team.ESCGROUP.ToLower().Contains(searchText) && !team.MMESCALATIONs.Any(m => m.ADMINLEVEL == (int)TeamUserTypes.Member && m.ProfileID == userId)
						 select team.ESCGROUP).ToArray();
			}
		}

		/// <summary>
		/// True when the team is among those visible through the tenant-aware query, so tenant and
		/// tenantless rules apply.
		/// </summary>
		public static bool IsTeamAvailableFor(int managerId, ScopeTypes scope, bool isGSA, int teamId, int[] tenantIds, bool includeGSATeams)
		{
			using (var context = GetDataContext())
			{
				return GetTeamsQuery(context, managerId, scope, isGSA, tenantIds, includeGSATeams).Any(t => t.ID == teamId);
			}
		}

		/// <summary>
		/// True when the team is among the plain scope query's results, without tenant narrowing.
		/// </summary>
		public static bool IsTeamAvailableFor(int managerId, ScopeTypes scope, bool isGSA, int teamId)
		{
			using (var context = GetDataContext())
			{
				return GetTeamsQuery(context, managerId, scope, isGSA).Any(t => t.ID == teamId);
			}
		}

		/// <summary>
		/// Counts level-1 rows through the shared private helper.
		/// </summary>
		public static int GetTeamManagersCount(int userId, bool isGSA, int teamId)
		{
			return GetTeamMembersCount(userId, isGSA, teamId, TeamUserTypes.Manager);
		}

		/// <summary>
		/// Counts Member-type rows through the shared private helper.
		/// </summary>
		public static int GetTeamMembersCount(int userId, bool isGSA, int teamId)
		{
			return GetTeamMembersCount(userId, isGSA, teamId, TeamUserTypes.Member);
		}

		/// <summary>
		/// Counts rows of the given type; non-global admins count only members sharing a tenant
		/// with userId.
		/// </summary>
		private static int GetTeamMembersCount(int userId, bool isGSA, int teamId, TeamUserTypes userType)
		{
			int nUserType = (int)userType;

			using (var context = GetDataContext())
			{
				return (isGSA ? GetTeamMembersQuery(context, teamId, nUserType) : GetTeamMembersQueryTenant(context, userId, teamId, nUserType)).Count();
			}
		}

		/// <summary>
		/// Highest HIERARCHY among rows with the team name and type; a null maximum gives 0.
		/// </summary>
		public static int GetMaxMemberHierarchyByType(string strTeamName, TeamUserTypes userType)
		{
			using (var context = GetDataContext())
			{
				int? nMaxHierarchy = context.MMESCALATIONs.Where(u => u.ESCGROUP.Equals(strTeamName)
					&& u.ADMINLEVEL == (int)userType).Max(m => m.HIERARCHY);

				return nMaxHierarchy ?? 0;
			}
		}

		/// <summary>
		/// Same as the name overload, but matches on TeamID.
		/// </summary>
		public static int GetMaxMemberHierarchyByType(int nTeamId, TeamUserTypes userType)
		{
			using (var context = GetDataContext())
			{
				int? nMaxHierarchy = context.MMESCALATIONs.Where(u => u.TeamID == nTeamId && u.ADMINLEVEL == (int)userType).Max(m => m.HIERARCHY);

				return nMaxHierarchy ?? 0;
			}
		}

		/// <summary>
		/// Yields five default entries for day values 1 through 5, each from 9:00 to 18:00 stored
		/// as seconds (32400 and 64800). The iterator is lazy, so rows are created only when the
		/// caller enumerates.
		/// </summary>
		internal static IEnumerable<TeamBusinessTime> GetDefaultBusinessTimes(int nTeamID)
		{
			var timeSpanStart = new TimeSpan(9, 0, 0);
			var timeSpanEnd = new TimeSpan(18, 0, 0);

			for (int i = 1; i < 6; i++)
			{
				var item = new TeamBusinessTime
				{
					TeamID = nTeamID,
					DayStart = i,
					DayEnd = i,
					TimeStart = (int)timeSpanStart.TotalSeconds,
					TimeEnd = (int)timeSpanEnd.TotalSeconds
				};

				yield return item;
			}
		}

		/// <summary>
		/// ORs the bits in, for example OPTIONS 4 with options 1 gives 5. A missing team changes
		/// nothing, although SubmitChanges still runs.
		/// </summary>
		public static void SetServiceTeamOptions(int nTeamID, TeamOptions options)
		{
			using (var context = GetDataContext())
			{
				var serviceTeam = context.MMESCGROUPs.FirstOrDefault(team => team.ID.Equals(nTeamID));

				if (serviceTeam != null)
				{
					serviceTeam.OPTIONS = serviceTeam.OPTIONS | (int)options;
				}

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Clears the bits, for example 5 with options 1 gives 4; bits not set stay cleared.
		/// </summary>
		public static void RemoveServiceTeamOptions(int nTeamID, TeamOptions options)
		{
			using (var context = GetDataContext())
			{
				var serviceTeam = context.MMESCGROUPs.FirstOrDefault(team => team.ID.Equals(nTeamID));

				if (serviceTeam != null)
				{
					serviceTeam.OPTIONS = serviceTeam.OPTIONS & ~(int)options;
				}

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Creates the team with its dependent rows in one transaction. Any exception before
		/// Complete rolls back both submits.
		/// </summary>
		public static void InsertServiceTeam(ServiceTeam team)
		{
			using (var context = GetDataContext())
			{
				using (var scope = new TransactionScope())
				{
					var mmEscGroup = new MMESCGROUP()
					{
						ESCGROUP = team.ServiceTeamName,
						DESCRIPTION = team.ServiceTeamDescription,
						OPTIONS = team.Options,
						GROUPACTIVE = team.IsActivated ? 1 : 0,
						TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, team.TimeZoneID, true)
					};

					context.MMESCGROUPs.InsertOnSubmit(mmEscGroup);
					// The first submit makes the database assign the team ID, which the scope,
					// business times, plan and publish addresses below all need.
					context.SubmitChanges();

					// Writes the new ID back so the caller's object points to the stored team.
					team.ID = mmEscGroup.ID;

					// A team scope entry for the default site is added only when such a site
					// exists.
					var siteId = RoleDataManager.GetDefaultSiteID(context, false);
					if (siteId != null)
						EntityScopeDataManager.AddScope<TeamScope>(context, new EntityScope(mmEscGroup.ID, ScopeTypes.Site, siteId.Value));

					// New teams start with the default business times from
					// GetDefaultBusinessTimes.
					context.TeamBusinessTimes.InsertAllOnSubmit(GetDefaultBusinessTimes(mmEscGroup.ID));

					OnCallDataManager.CreatePlan(context, mmEscGroup.ID);

					if (team.PublicChannelIDs != null)
					{
						foreach (int iPublishChannelID in team.PublicChannelIDs)
						{
							context.TeamPublishAddresses.InsertOnSubmit(new TeamPublishAddress { TeamID = mmEscGroup.ID, MediaTypeID = iPublishChannelID, Options = 0 });
						}
					}

					if (team.Tags != null)
					{
						// Duplicate tag names are collapsed and empty ones skipped; each name is
						// resolved to an existing Team tag or a new one.
						foreach (var tag in team.Tags.Distinct())
						{
							if (!string.IsNullOrEmpty(tag))
							{
								var entityTag = new TeamTag() { Tag = TagDataManager.GetOrCreateTag(context, tag, Tags.TagTypes.Team), Options = (int)TeamTagOptions.Unknown };

								mmEscGroup.TeamTags.Add(entityTag);
							}
						}
					}

					context.SubmitChanges();
					// Without Complete, disposing the scope rolls everything back.
					scope.Complete();
				}
			}

			// Runs after the transaction is committed and outside it.
			TimeZonesDataManager.CleanUpDisplayTimeZones();
		}

		/// <summary>
		/// Overwrites name, description, active flag, time zone and options of an existing team.
		/// Throws ArgumentException when the ID isn't found.
		/// </summary>
		public static void UpdateServiceTeam(ServiceTeam team)
		{
			using (var context = GetDataContext())
			{
				using (var scope = new TransactionScope())
				{
					var existingTeam = context.MMESCGROUPs.FirstOrDefault(t => t.ID.Equals(team.ID));
					if (existingTeam == null)
						throw new ArgumentException(string.Format("Can't update team. No team for ID='{0}' found.", team.ID));

					existingTeam.ESCGROUP = team.ServiceTeamName;
					existingTeam.DESCRIPTION = team.ServiceTeamDescription;
					existingTeam.GROUPACTIVE = team.IsActivated ? 1 : 0;
					existingTeam.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, team.TimeZoneID, true);
					existingTeam.OPTIONS = team.Options;

					// A null channel list leaves publish addresses untouched, while an empty list
					// removes them all.
					if (team.PublicChannelIDs != null)
					{
						context.TeamPublishAddresses.DeleteAllOnSubmit(context.TeamPublishAddresses.Where(a => a.TeamID == team.ID));

						foreach (int iPublishChannelID in team.PublicChannelIDs)
						{
							context.TeamPublishAddresses.InsertOnSubmit(new TeamPublishAddress { TeamID = team.ID, MediaTypeID = iPublishChannelID, Options = 0 });
						}
					}

					if (team.Tags != null)
					{
						// Deleting the rows and clearing the collection together keeps the loaded
						// entity from still listing the removed tags before the new ones are
						// added; a null Tags list keeps the current tags.
						context.TeamTags.DeleteAllOnSubmit(existingTeam.TeamTags);
						existingTeam.TeamTags.Clear();

						// Tags pass through TagDataManager.TrimTags before de-duplication.
						var tagsWithoutIDs = TagDataManager.TrimTags(team.Tags);

						foreach (var tag in tagsWithoutIDs.Distinct())
						{
							var entityTag = new TeamTag() { Tag = TagDataManager.GetOrCreateTag(context, tag, Tags.TagTypes.Team), Options = (int)TeamTagOptions.Unknown };

							existingTeam.TeamTags.Add(entityTag);
						}
					}

					context.SubmitChanges();
					scope.Complete();
				}
			}
		}

		/// <summary>
		/// Removes every level-1 row whose RECIPIENT equals the profile's PROFNAME, matching by
		/// name rather than by ProfileID.
		/// </summary>
		public static void DeleteManagerEntries(int iProfileID)
		{
			using (var context = GetDataContext())
			{
				var q =
						from p in context.MMPROFILEs
						join m in context.MMESCALATIONs on p.PROFNAME equals m.RECIPIENT
						where ((p.ID == iProfileID) && (m.ADMINLEVEL == 1))
						select m;

				List<MMESCALATION> listManagerPositionsToRemove = q.ToList();

				if (listManagerPositionsToRemove != null)
				{
					foreach (var currentManagerEntry in listManagerPositionsToRemove)
					{
						context.MMESCALATIONs.DeleteOnSubmit(currentManagerEntry);
					}
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// The team is only marked for deletion here. The helper then deletes and commits the
		/// members in its own context, before this context submits the team deletion, so members go
		/// first.
		/// </summary>
		public static void DeleteServiceTeam(int nTeamID)
		{
			using (var context = GetDataContext())
			{
				var serviceTeamToBeDeleted = context.MMESCGROUPs.FirstOrDefault(team => team.ID.Equals(nTeamID));

				if (serviceTeamToBeDeleted != null)
				{
					context.MMESCGROUPs.DeleteOnSubmit(serviceTeamToBeDeleted);
					DeleteAllMembersFromServiceTeam(serviceTeamToBeDeleted.ESCGROUP);
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Same as the ID overload, but finds the team by exact name.
		/// </summary>
		public static void DeleteServiceTeam(string strTeamName)
		{
			using (var context = GetDataContext())
			{
				var serviceTeamToBeDeleted = context.MMESCGROUPs.FirstOrDefault(team => team.ESCGROUP.Equals(strTeamName));

				if (serviceTeamToBeDeleted != null)
				{
					context.MMESCGROUPs.DeleteOnSubmit(serviceTeamToBeDeleted);
					DeleteAllMembersFromServiceTeam(serviceTeamToBeDeleted.ESCGROUP);
				}
				context.SubmitChanges();
			}
		}
		
		/// <summary>
		/// Matches members by the team name stored on each membership row, not by TeamID.
		/// </summary>
		private static void DeleteAllMembersFromServiceTeam(string strServiceTeamName)
		{
			using (var context = GetDataContext())
			{
				var servicteTeamMembers = context.MMESCALATIONs.Where(member => member.ESCGROUP.Equals(strServiceTeamName));

				foreach (var member in servicteTeamMembers)
				{
					context.MMESCALATIONs.DeleteOnSubmit(member);
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Deletes one membership by its row ID; a missing ID leaves the table as it is.
		/// </summary>
		public static void DeleteUserFromServiceTeam(int nEscaltionID)
		{
			using (var context = GetDataContext())
			{
				var member = context.MMESCALATIONs.FirstOrDefault(member2 => member2.ID.Equals(nEscaltionID));

				if (member != null)
				{
					context.MMESCALATIONs.DeleteOnSubmit(member);
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Resolves the user and team by ID, then matches the membership by PROFNAME, team name and
		/// admin level, deleting only the first match. Nothing happens when the user, team or
		/// membership is missing.
		/// </summary>
		public static void DeleteUserFromServiceTeam(int nUserID, int nTeamID, TeamUserTypes AdminLvel)
		{
			using (var context = GetDataContext())
			{
				var user = context.MMPROFILEs.FirstOrDefault(member => member.ID.Equals(nUserID));

				var team = context.MMESCGROUPs.FirstOrDefault(member => member.ID.Equals(nTeamID));

				if (user != null && team != null)
				{
					var member = context.MMESCALATIONs.Where(esc => esc.RECIPIENT.Equals(user.PROFNAME) && esc.ESCGROUP.Equals(team.ESCGROUP) && esc.ADMINLEVEL == (int)AdminLvel).FirstOrDefault();

					if (member != null)
					{
						context.MMESCALATIONs.DeleteOnSubmit(member);
					}
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Converts stored seconds to TimeSpan and day numbers to WeekDays; a null input gives
		/// null.
		/// </summary>
		private static TeamBusinessTimeInfo AsTeamBusinessTimeInfo(TeamBusinessTime time)
		{
			if (time == null)
			{
				return null;
			}

			return new TeamBusinessTimeInfo()
			{
				ID = time.ID,
				TeamID = time.TeamID,
				DayStart = (WeekDays)time.DayStart,
				DayEnd = (WeekDays)time.DayEnd,
				TimeStart = TimeSpan.FromSeconds(time.TimeStart),
				TimeEnd = TimeSpan.FromSeconds(time.TimeEnd),
				Options = time.Options
			};
		}

		/// <summary>
		/// Reverse of AsTeamBusinessTimeInfo. Convert.ToInt32 rounds half-way values to even, so
		/// 90.5 seconds is stored as 90.
		/// </summary>
		private static TeamBusinessTime AsTeamBusinessTime(Models.Teams.TeamBusinessTimeInfo timeInfo)
		{
			if (timeInfo == null)
			{
				return null;
			}

			return new TeamBusinessTime()
			{
				ID = timeInfo.ID,
				TeamID = timeInfo.TeamID,
				DayStart = (int)timeInfo.DayStart,
				DayEnd = (int)timeInfo.DayEnd,
				TimeStart = Convert.ToInt32(timeInfo.TimeStart.TotalSeconds),
				TimeEnd = Convert.ToInt32(timeInfo.TimeEnd.TotalSeconds),
				Options = timeInfo.Options
			};
		}

		/// <summary>
		/// Opens a context only to call the context overload.
		/// </summary>
		public static List<Models.Teams.TeamBusinessTimeInfo> GetBusinessTimes(int nTeamID)
		{
			using (var context = GetDataContext())
			{
				return GetBusinessTimes(context, nTeamID);
			}
		}

		/// <summary>
		/// AsTeamBusinessTimeInfo is a local method called on each row read from the team's
		/// business times.
		/// </summary>
		public static List<Models.Teams.TeamBusinessTimeInfo> GetBusinessTimes(MMEADataContext context, int nTeamID)
		{
			var yy = from t in context.TeamBusinessTimes
					 where t.TeamID == nTeamID
					 select AsTeamBusinessTimeInfo(t);

			return yy.ToList();
		}

		/// <summary>
		/// Replaces all of the team's business times in one submit. The new rows take TeamID from
		/// each item, not from nTeamID.
		/// </summary>
		public static void SetBusinessTimes(int nTeamID, List<Models.Teams.TeamBusinessTimeInfo> listTimes)
		{
			using (var context = GetDataContext())
			{
				var oldTimes = context.TeamBusinessTimes.Where(t => t.TeamID == nTeamID);

				context.TeamBusinessTimes.DeleteAllOnSubmit(oldTimes);

				context.TeamBusinessTimes.InsertAllOnSubmit(from t in listTimes
															select AsTeamBusinessTime(t));

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Materializes the context overload's query within a short-lived context.
		/// </summary>
		public static List<AccountInfo> GetBasicTeamInfosStartingWith(string strName, int? nSkip = null, int? nTake = null)
		{
			using (var context = GetDataContext())
			{
				return GetBasicTeamInfosStartingWith(context, strName, nSkip, nTake).ToList();
			}
		}

		/// <summary>
		/// Teams whose name starts with strName, sorted by name, as AccountInfo with an empty
		/// FullName. Paging applies only when both skip and take are given.
		/// </summary>
		internal static IQueryable<AccountInfo> GetBasicTeamInfosStartingWith(MMEADataContext context, string strName, int? nSkip = null, int? nTake = null)
		{
			var q =
				(from team in context.MMESCGROUPs
				 where team.ESCGROUP.StartsWith(strName)
				 orderby team.ESCGROUP
				 select
					 new AccountInfo
					 {
						 AccountType = AccountTypes.Team,
						 ID = team.ID,
						 Name = team.ESCGROUP,
						 FullName = "",
						 ItemType = null
					 });
			if (nSkip != null && nTake != null)
				q = q.Skip(nSkip.Value).Take(nTake.Value);
			return q;
		}

		/// <summary>
		/// Exact name matches in the same AccountInfo shape as the prefix search.
		/// </summary>
		internal static IQueryable<AccountInfo> GetBasicMatchingTeamInfos(MMEADataContext context, string strName)
		{
			return
				(from team in context.MMESCGROUPs
				 where team.ESCGROUP.Equals(strName)
				 orderby team.ESCGROUP
				 select
					 new AccountInfo
					 {
						 AccountType = AccountTypes.Team,
						 ID = team.ID,
						 Name = team.ESCGROUP,
						 FullName = "",
						 ItemType = null
					 });
		}

		/// <summary>
		/// Sets or clears bit value 8 of the membership options. A null OPTIONS is first treated as
		/// 0, so null with the flag on gives 8, and 12 with the flag off gives 4.
		/// </summary>
		public static void SetCanPlanOnCallOptionForMember(int nMemberID, bool bCanPlanOnCall)
		{
			using (var context = GetDataContext())
			{
				var member = context.MMESCALATIONs.Where(m => m.ID == nMemberID).FirstOrDefault();

				if (member != null)
				{
					member.OPTIONS = member.OPTIONS ?? 0;

					member.OPTIONS = bCanPlanOnCall ? member.OPTIONS | 8 : member.OPTIONS & ~8;
				}
				context.SubmitChanges();
			}
		}
		
		/// <summary>
		/// Level 0 rows.
		/// </summary>
		public static void ChangeMembersHierarchyPosition(string strTeamName, int nOldPosition, int nNewPosition)
		{
			ChangeTeamHierarchyPosition(strTeamName, 0, nOldPosition, nNewPosition);
		}

		/// <summary>
		/// Level 1 rows.
		/// </summary>
		public static void ChangeManagerHierarchyPosition(string strTeamName, int nOldPosition, int nNewPosition)
		{
			ChangeTeamHierarchyPosition(strTeamName, 1, nOldPosition, nNewPosition);
		}

		/// <summary>
		/// Positions are 1-based into the rows sorted by HIERARCHY. A position outside 1 to the row
		/// count makes the list access throw. For example, rows A,B,C,D with old position 4 and new
		/// position 2 become A,D,B,C and are renumbered 1 to 4; gaps such as 1,3,7 also become
		/// 1,2,3.
		/// </summary>
		private static void ChangeTeamHierarchyPosition(string strTeamName, int nAdminLevel, int nOldPosition, int nNewPosition)
		{
			using (var context = GetDataContext())
			{
				var memberQuery = context.MMESCALATIONs.Where(member =>
					member.ESCGROUP.Equals(strTeamName) && member.ADMINLEVEL == nAdminLevel).OrderBy(member => member.HIERARCHY);

				var memberList = memberQuery.ToList();

				var currentTeamMember = memberList[nOldPosition - 1];

				memberList.RemoveAt(nOldPosition - 1);

				memberList.Insert(nNewPosition - 1, currentTeamMember);

				int k = 0;

				// refresh all hierarchies
				foreach (var memeber in memberList)
				{
					memeber.HIERARCHY = ++k;
				}

				// Copies each renumbered position onto the rows returned by running the query
				// again, matched by ID, before the single submit.
				foreach (var member in memberQuery)
				{
					member.HIERARCHY = memberList.First(user => user.ID == member.ID).HIERARCHY;
				}
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Display names of profiles visible to the manager in scope whose login or address name
		/// contains the search text and who have no row at the given level in the team. A profile
		/// with an empty or null ADRNAME is sorted and shown by PROFNAME. At most maxAmount names
		/// are returned.
		/// </summary>
		public static List<string> GetAvailableUserNames(int managerID, Evtaria.Models.AccessControl.ScopeTypes scope, int teamID, TeamUserTypes type,
			string search, int maxAmount)
		{
			using (var context = GetDataContext())
			{
				var queryProfiles = UserDataManager.GetProfilesQuery(context, managerID, scope);
				var result =
					(from profile in
						 queryProfiles.Where(
							 profile =>
							 (profile.PROFNAME.Contains(search) || profile.ADRNAME.Contains(search)) &&
							 !context.MMESCALATIONs.Any(m => m.TeamID == teamID && m.ProfileID == profile.ID && m.ADMINLEVEL == (int)type))
					 orderby
						 profile.ADRNAME == null || profile.ADRNAME == "" ? profile.PROFNAME : profile.ADRNAME
					 select profile.ADRNAME == null || profile.ADRNAME == "" ? profile.PROFNAME : profile.ADRNAME);

				return result.Take(maxAmount).ToList();
			}
		}

		/// <summary>
		/// Same as the overload above, but the profile query also applies tenant filtering and the
		/// option to include global-admin users.
		/// </summary>
		public static List<string> GetAvailableUserNames(int managerID, Evtaria.Models.AccessControl.ScopeTypes scope, int teamID, TeamUserTypes type,
			int[] tenantIds, bool includeGSAUsers, string search, int maxAmount)
		{
			using (var context = GetDataContext())
			{
				var queryProfiles = UserDataManager.GetProfilesQuery(context, managerID, scope, tenantIds, includeGSAUsers);
				var result =
					(from profile in
						 queryProfiles.Where(
							 profile =>
							 (profile.PROFNAME.Contains(search) || profile.ADRNAME.Contains(search)) &&
							 !context.MMESCALATIONs.Any(m => m.TeamID == teamID && m.ProfileID == profile.ID && m.ADMINLEVEL == (int)type))
					 orderby
						 profile.ADRNAME == null || profile.ADRNAME == "" ? profile.PROFNAME : profile.ADRNAME
					 select profile.ADRNAME == null || profile.ADRNAME == "" ? profile.PROFNAME : profile.ADRNAME);

				return result.Take(maxAmount).ToList();
			}
		}

		/// <summary>
		/// True when the profile is among those visible through the tenant-aware profile query.
		/// </summary>
		public static bool IsUserAvailableFor(int managerID, Evtaria.Models.AccessControl.ScopeTypes scope, int userId, int teamId, int[] tenantIds, bool includeGSAUsers)
		{
			using (var context = GetDataContext())
			{
				return UserDataManager.GetProfilesQuery(context, managerID, scope, tenantIds, includeGSAUsers).Any(p => p.ID == userId);
			}
		}

		/// <summary>
		/// True when the profile is among those visible in the plain scope query.
		/// </summary>
		public static bool IsUserAvailableFor(int managerID, Evtaria.Models.AccessControl.ScopeTypes scope, int userId, int teamId)
		{
			using (var context = GetDataContext())
			{
				return UserDataManager.GetProfilesQuery(context, managerID, scope).Any(p => p.ID == userId);
			}
		}

		/// <summary>
		/// Appends the profile at the end of the team's list for that user type, for example after
		/// a maximum of 3 the new row gets 4, and with no rows it gets 1. Returns silently when the
		/// profile or team doesn't exist.
		/// </summary>
		public static void AddUserToServiceTeam(int nTeamId, TeamUserTypes userType, int nProfileId)
		{
			using (var context = GetDataContext())
			{
				var user = context.MMPROFILEs.FirstOrDefault(profile => profile.ID == nProfileId);

				if (user == null)
				{
					return;
				}

				var group = context.MMESCGROUPs.FirstOrDefault(t => t.ID == nTeamId);

				if (group == null)
				{
					return;
				}

				int nAdminLevel = (int)userType;

				// This call opens its own context, so the maximum reflects committed rows only.
				int nHierarchy = GetMaxMemberHierarchyByType(nTeamId, userType);

				context.MMESCALATIONs.InsertOnSubmit(new MMESCALATION
				{
					ESCGROUP = group.ESCGROUP,
					RECIPIENT = user.PROFNAME,
					ADMINLEVEL = nAdminLevel,
					HIERARCHY = nHierarchy + 1,
					OPTIONS = 0,
					MMPROFILE = user,
					MMESCGROUP = group
				});

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Case-insensitive match against both address name and login name; null or empty input
		/// gives false without a query.
		/// </summary>
		public static bool CheckUserNameExists(string strUserName)
		{
			if (string.IsNullOrEmpty(strUserName))
			{
				return false;
			}

			strUserName = strUserName.ToLower();

			using (var context = GetDataContext())
			{
				var q = context.MMPROFILEs.Where(profile => profile.ADRNAME.ToLower().Equals(strUserName)
					|| profile.PROFNAME.ToLower().Equals(strUserName)).FirstOrDefault();

				return q != null ? true : false;
			}
		}

		/// <summary>
		/// A name is unavailable when it equals a profile login name, a team name or an MMESCSGROUP
		/// name. Only the profile check lowercases the column, so case handling for the other two
		/// depends on the database comparison. A null name throws at ToLower.
		/// </summary>
		public static bool IsTeamNameAvailable(string strTeamName)
		{
			//check if the team name is not used by someone else

			strTeamName = strTeamName.ToLower();

			using (var context = GetDataContext())
			{
				int nUserTeamId = context.MMPROFILEs.Where(p => p.PROFNAME.ToLower().Equals(strTeamName)).Count();

				if (nUserTeamId > 0)
				{
					return false;
				}

				int nTeamId = context.MMESCGROUPs.Where(e => e.ESCGROUP.Equals(strTeamName)).Count();

				if (nTeamId > 0)
				{
					return false;
				}

				int subscriberTeamId = context.MMESCSGROUPs.Where(s => s.ESCSGROUP.Equals(strTeamName)).Count();

				if (subscriberTeamId > 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Every name must be available. The &amp;&amp; stops querying after the first unavailable
		/// name, and an empty list gives true.
		/// </summary>
		public static bool IsTeamNameAvailable(List<string> listTeamNames)
		{
			bool bResult = true;

			foreach (string currentTeam in listTeamNames)
			{
				bResult = bResult && IsTeamNameAvailable(currentTeam);
			}

			return bResult;
		}

		/// <summary>
		/// Handles each ID on its own submit and returns how many existing teams were deleted;
		/// unknown IDs are skipped.
		/// </summary>
		public static int DeleteServiceTeams(IList<int> listTeamIds)
		{
			using (var context = GetDataContext())
			{
				int nDeleteCount = 0;
				foreach (var teamId in listTeamIds)
				{
					var teamsToDelete = context.MMESCGROUPs.Where(t => t.ID == teamId);

					var teamToDelete = teamsToDelete.FirstOrDefault();

					if (teamToDelete != null)
					{
						// first delete all memebers because of integrity constraint
						// We don't need a join with the Profile table. see DeleteAllMembersFromServiceTeam

						var memebers = context.MMESCALATIONs.Where(m => m.ESCGROUP.Equals(teamToDelete.ESCGROUP));

						context.MMESCALATIONs.DeleteAllOnSubmit(memebers);

						context.MMESCGROUPs.DeleteOnSubmit(teamToDelete);

						context.SubmitChanges();

						nDeleteCount++;
					}
				}
				return nDeleteCount;
			}
		}

		/// <summary>
		/// Marks the team for an AD group update: sets AD_UpdateSynchronizedGroup, clears
		/// AD_Synchronized and stores the role. Returns false when the team is missing.
		/// </summary>
		public static bool SetADUpdateProperties(int nTeamId, int nRole)
		{
			using (var context = GetDataContext())
			{
				var team = context.MMESCGROUPs.Where(t => t.ID == nTeamId).FirstOrDefault();

				if (team == null)
				{
					return false;
				}

				TeamOptions options = (TeamOptions)team.OPTIONS;

				options |= TeamOptions.AD_UpdateSynchronizedGroup;
				options &= ~TeamOptions.AD_Synchronized;

				team.ROLE = nRole;
				team.OPTIONS = (int)options;

				context.SubmitChanges();

				return true;
			}
		}
		
		/// <summary>
		/// Any exception from the query is swallowed and reported as false.
		/// </summary>
		public static bool CheckTeamExists(int nTeamID)
		{
			using (var context = GetDataContext())
			{
				try
				{
					return context.MMESCGROUPs.Any(t => t.ID == nTeamID);
				}
				catch
				{
				}

				return false;
			}
		}

		/// <summary>
		/// Lowercases both sides for a case-insensitive name check; any exception gives false.
		/// </summary>
		public static bool CheckTeamExists(string strTeamName)
		{
			using (var context = GetDataContext())
			{
				try
				{
					return context.MMESCGROUPs.Any(t => (t.ESCGROUP.ToLower() == strTeamName.ToLower()));
				}
				catch
				{
				}

				return false;
			}
		}

		/// <summary>
		/// Returns null when the profile has no row in the team.
		/// </summary>
		public static ServiceTeamUser GetTeamMemberByProfileId(int nTeamId, int nProfileId)
		{
			using (var context = GetDataContext())
			{
				var profileAndMembership = GetTeamMemberByProfileIdQuery(context, nTeamId, nProfileId);
				return profileAndMembership != null ? ServiceTeamUser.FromMMESCALATION(profileAndMembership.Membership, profileAndMembership.Profile) : null;
			}
		}

		/// <summary>
		/// Returns null when no membership has the ID.
		/// </summary>
		public static ServiceTeamUser GetTeamMemberByMembershipId(int nMembershipId)
		{
			using (var context = GetDataContext())
			{
				var profileAndMembership = GetTeamMemberMembershipIdQuery(context, nMembershipId);
				return profileAndMembership != null ? ServiceTeamUser.FromMMESCALATION(profileAndMembership.Membership, profileAndMembership.Profile) : null;
			}
		}

		/// <summary>
		/// Distinct, sorted tag names of teams visible in scope, optionally narrowed by tenants,
		/// tag names and tag IDs, and limited to nTake. The query runs through
		/// ExecuteNonTableLocking with 180 as its second argument.
		/// </summary>
		public static string[] GetServiceTeamTagNames(int userId, ScopeTypes scope, bool isGSA, int[] tenantIds, string[] filterTags, int[] filterTagIds, int? nTake = null)
		{
			return ExecuteNonTableLocking(context =>
			{
				var q = GetTeamsQuery(context, userId, scope, isGSA).SelectMany(p => p.TeamTags).Distinct();

				if (tenantIds != null && tenantIds.Any())
				{
					// Passing false excludes tenantless teams, so only tags of teams in the given
					// tenants remain.
					q = q.Join(GetTeamIdsQueryTenants(context, tenantIds, false), t => t.TeamID, tid => tid, (t, tid) => t);
				}

				if (filterTags != null && filterTags.Any())
				{
					q = q.Where(t => filterTags.Contains(t.Tag.Name));
				}

				if (filterTagIds != null && filterTagIds.Any())
				{
					q = q.Where(t => filterTagIds.Contains(t.Tag.ID));
				}

				// The names are ordered after Distinct, so Take picks the first names.
				IQueryable<string> rq = q.Select(t => t.Tag.Name).Distinct().OrderBy(n => n);

				if (nTake != null)
				{
					rq = rq.Take(nTake.Value);
				}

				return rq.ToArray();
			}, 180);
		}
		/// <summary>
		/// Same tag listing without tenant or ID filters. An optional prefix is matched ignoring
		/// case by lowercasing both sides.
		/// </summary>
		public static string[] GetServiceTeamTagNames(int profileId, ScopeTypes scope, bool isGSA, string prefix = null, int? take = null)
		{
			return ExecuteNonTableLocking(context =>
			{
				IQueryable<TeamTag> q = GetTeamsQuery(context, profileId, scope, isGSA).SelectMany(p => p.TeamTags).Distinct();

				if (!String.IsNullOrEmpty(prefix))
				{
					q = q.Where(t => t.Tag.Name.ToLower().StartsWith(prefix.ToLower()));
				}

				IQueryable<string> rq = q.Select(t => t.Tag.Name).Distinct().OrderBy(n => n);

				if (take != null)
				{
					rq = rq.Take(take.Value);
				}

				return rq.ToArray();
			}, 180);
		}

		/// <summary>
		/// Removes Team-type tags that no team uses any more.
		/// </summary>
		public static void DeleteUnassignedTeamTags()
		{
			using (var context = GetDataContext())
			{
				context.Tags.DeleteAllOnSubmit(context.Tags.Where(t => t.Type == (int)Models.Tags.TagTypes.Team && t.TeamTags.Count == 0));
				context.SubmitChanges();
			}
		}
    }
}
