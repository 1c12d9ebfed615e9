/*
 * Reads and writes roles, role memberships, team-role links and role permissions through a LINQ to
 * SQL data context, and works out the permissions a user ends up with. Lookups of roles, user
 * roles and permission lists go through static in-process caches keyed by role ID, profile ID or
 * role type; writes such as SetRolesForUser, SetPermissions and DeleteRoles call ClearCaches after
 * SubmitChanges so later reads query again. Queries are kept as static delegates, many precompiled
 * with CompiledQuery, and methods that need the database and are not handed a context open one
 * with GetDataContext in a using block. Permission lookup runs from a profile to GetRolesForUser
 * and then to GetRolePermissions for each role. Administrator and SubscriptionUser roles get lists
 * derived from the full permission catalog, other roles read their stored RolePermissions rows,
 * and the lists of several roles are merged per permission ID.
 */
using Evtaria.Common.Collections;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;

namespace Evtaria.DataAccess.EA.AccessControl
{
    /// <summary>
    /// Every member except ExistsRoleName is static, so the caches and DefaultSite below are
    /// process-wide and shared by every caller.
    /// </summary>
    public class RoleDataManager : BaseDataManager
    {
        #region Fields

        /// <summary>
        /// The single key under which CacheAllRoles stores the complete role list, so that cache
        /// holds at most one entry.
        /// </summary>
        private const Int32 KeyAllRoles = -1;

        /// <summary>
        /// Upper bound for a generated copy name: GetAvailableRoleCopyName subtracts the format's
        /// literal characters plus 4 from it to get the room left for the copied role's name.
        /// </summary>
        private const Int32 MaxRoleNameLength = 255;

        /// <summary>
        /// Passed to the constructor of every KeyValueCache below, so all six caches are built with
        /// the same five-day TimeSpan.
        /// </summary>
        private static readonly TimeSpan TimespanCacheDuration = TimeSpan.FromDays(5);

        /// <summary>
        /// Filled by GetRoles. CopyRoles appends new copies to the stored list when it is loaded
        /// and does not clear it.
        /// </summary>
        private static readonly KeyValueCache<Int32, List<RoleInfo>> CacheAllRoles =
            new KeyValueCache<Int32, List<RoleInfo>>(
                RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// Stored permission rows per custom role ID, filled by GetCustomRolePermissions; an empty
        /// list is a valid entry for a role with no rows.
        /// </summary>
        private static readonly KeyValueCache<Int32, List<PermissionInfo>> CacheCustomRolePermissions =
            new KeyValueCache<Int32, List<PermissionInfo>>(RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// One RoleInfo per role ID, filled by GetRole and also by GetRoles for every role it
        /// loads; a null entry counts as a miss.
        /// </summary>
        private static readonly KeyValueCache<Int32, RoleInfo> CacheRoles = new KeyValueCache<Int32, RoleInfo>(
            RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// Derived permission lists for the Administrator and SubscriptionUser role types.
        /// ClearCaches leaves this cache as it is, so these lists are rebuilt only on bForceRefresh
        /// or when the entry is absent or null.
        /// </summary>
        private static readonly KeyValueCache<RoleTypes, List<PermissionInfo>> CacheStaticRolePermissions =
            new KeyValueCache<RoleTypes, List<PermissionInfo>>(RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// Merged permissions per profile ID, stored by GetUserPermissions(Int32, Boolean).
        /// </summary>
        private static readonly KeyValueCache<Int32, List<PermissionInfo>> CacheUserPermissions =
            new KeyValueCache<Int32, List<PermissionInfo>>(RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// Roles per profile ID as returned by GetRolesForUser, with SubscriptionUser roles already
        /// filtered out.
        /// </summary>
        private static readonly KeyValueCache<Int32, List<ProfileRoleInfo>> CacheUserRoles =
            new KeyValueCache<Int32, List<ProfileRoleInfo>>(RoleDataManager.TimespanCacheDuration);

        /// <summary>
        /// The roles linked to a team through its TeamRoles rows, projected to RoleBasicInfo.
        /// </summary>
        public static Func<MMEADataContext, Int32, IQueryable<RoleBasicInfo>> GetRoleBasicInfosForTeamQuery =
            CompiledQuery.Compile((MMEADataContext context, Int32 nTeamID) =>
                context.TeamRoles.Where(tr => tr.TeamID == nTeamID)
                    .Select(tr => tr.Role)
                    .ToRoleBasicInfos());

        /// <summary>
        /// True when some role has the given name. With nRoleIdToExclude, that role is ignored:
        /// renaming role 7 to its current name gives false, while the same name on role 9 gives
        /// true.
        /// </summary>
        private static readonly Func<MMEADataContext, String, Int32?, Boolean> DoesRoleNameExist =
            CompiledQuery.Compile((MMEADataContext context, String strRoleName,
                    Int32? nRoleIdToExclude) =>
                nRoleIdToExclude.HasValue
                    ? context.Roles.Any(r => r.Name == strRoleName && r.ID != nRoleIdToExclude.Value)
                    : context.Roles.Any(r => r.Name == strRoleName));

        /// <summary>
        /// Every role, projected with ToRoleInfo and unfiltered; GetRoles caches the result.
        /// </summary>
        private static readonly Func<MMEADataContext, IQueryable<RoleInfo>> GetRoleInfosQuery =
            CompiledQuery.Compile((MMEADataContext context) => context.Roles.Select(r => r.ToRoleInfo()));

        /// <summary>
        /// Every role, with the member count passed to ToRoleInfo taken from
        /// GetRoleMembersCountTenantQuery, so only members who share a site with userId are
        /// counted.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, IQueryable<RoleInfo>> GetRoleInfosTenantQuery =
            CompiledQuery.Compile((MMEADataContext context, Int32 userId) =>
                context.Roles.Select(r =>
                    r.ToRoleInfo(RoleDataManager.GetRoleMembersCountTenantQuery(context, r.ID, userId))));

        /// <summary>
        /// The role with the ID as a RoleInfo, or null when there is none; GetRole caches that
        /// null.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, RoleInfo> GetRoleInfoById = CompiledQuery.Compile(
            (MMEADataContext context, Int32 nRoleId) => context.Roles.Where(r => r.ID == nRoleId)
                .Select(r => r.ToRoleInfo())
                .FirstOrDefault());

        /// <summary>
        /// The roles a profile holds through its ProfileRoles rows. It is a plain lambda, so each
        /// call builds the query anew.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, IQueryable<ProfileRoleInfo>> GetRoleInfosForUserQuery =
            (MMEADataContext context, Int32 nProfileId) =>
                context.ProfileRoles.Where(pr => pr.ProfileID == nProfileId)
                    .Select(pr => pr.Role)
                    .ToProfileRoleInfos();

        /// <summary>
        /// The Role entities themselves. DeleteRoles loads them all and filters the list in memory.
        /// </summary>
        private static readonly Func<MMEADataContext, IQueryable<Role>> GetRolesQuery =
            CompiledQuery.Compile((MMEADataContext context) => context.Roles);

        // The role, its members and its permissions read one after the other and put together
        // by Role.ToRoleDetails: the one query of IQueryable ToRoleDetails (a compiled query
        // calling it has "no supported translation to SQL"; run as C#, its nested lists fail to
        // materialize, "Specified cast is not valid").
        private static readonly Func<MMEADataContext, Int32, RoleDetails> GetRoleDetailsQuery =
            (MMEADataContext context, Int32 nRoleId) =>
                RoleDataManager.GetRoleQuery(context, nRoleId)?.ToRoleDetails(
                    RoleDataManager.GetRoleMembersQuery(context, nRoleId).ToList(),
                    RoleDataManager.GetRolePermissionInfosQuery(context, nRoleId).ToList());

        // Not compiled: ToRoleDetailsTenant builds the projection and must run as a C# call.

        private static readonly Func<MMEADataContext, Int32, Int32, RoleDetails> GetRoleDetailsTenantQuery =
            (MMEADataContext context, Int32 nRoleId, Int32 userId) =>
                context.Roles.Where(r => r.ID == nRoleId).ToRoleDetailsTenant(context, userId).FirstOrDefault();

        /// <summary>
        /// Members of a role: each profile joined to its ProfileRoles row for that role.
        /// IsSynchronized is true when the Synchronized bit is set in that row's Options.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, IQueryable<UserRoleInfo>> GetRoleMembersQuery =
            CompiledQuery.Compile((MMEADataContext context, Int32 nRoleId) =>
                from p in context.MMPROFILEs
                join r in context.ProfileRoles on p.ID equals r.ProfileID
                where r.RoleID == nRoleId
                select new UserRoleInfo
                {
                    // FullName comes from ADRNAME, the column GetRoleNonMembersQuery uses for
                    // LastName; GetRoleMembers sorts on it.
                    Id = p.ID,
                    Name = p.PROFNAME,
                    FullName = p.ADRNAME,
                    IsSynchronized = (r.Options & (Int32)ProfileRoleOptions.Synchronized) !=
                                     (Int32)ProfileRoleOptions.None
                });

        /// <summary>
        /// Same members as GetRoleMembersQuery, limited to profiles that share a site with userId.
        /// The filter needs a Site scope row whose EntityID is userId and a Site scope row of the
        /// member with the same ScopeID. If the user is in site 3, a member in sites 3 and 5 is
        /// listed and a member only in site 5 is not.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, Int32, IQueryable<UserRoleInfo>>
            GetRoleMembersTenantQuery =
                CompiledQuery.Compile((MMEADataContext context, Int32 nRoleId, Int32 userId) =>
                    from p in context.MMPROFILEs
                    join r in context.ProfileRoles on p.ID equals r.ProfileID
                    where r.RoleID == nRoleId
                          && context.ProfileScopes.Any(s =>
                              s.ScopeType == (Int32)ScopeTypes.Site &&
                              s.EntityID == userId && p.ProfileScopes.Any(ps => ps.ScopeType == (Int32)ScopeTypes.Site && ps.ScopeID == s.ScopeID))
                    select new UserRoleInfo
                    {
                        Id = p.ID,
                        Name = p.PROFNAME,
                        FullName = p.ADRNAME,
                        IsSynchronized = (r.Options & (Int32)ProfileRoleOptions.Synchronized) !=
                                         (Int32)ProfileRoleOptions.None
                    });

        /// <summary>
        /// Counts the same profiles that GetRoleMembersTenantQuery lists, with the same site rule.
        /// The test is an Any over ProfileRoles rather than a join, so each matching profile is
        /// counted once.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, Int32, Int32> GetRoleMembersCountTenantQuery =
            CompiledQuery.Compile((MMEADataContext context, Int32 nRoleId, Int32 userId) =>
                context.MMPROFILEs.Count(p =>
                    context.ProfileRoles.Any(m => m.RoleID == nRoleId && m.ProfileID == p.ID)
                    && context.ProfileScopes.Any(s =>
                        s.ScopeType == (Int32)ScopeTypes.Site &&
                        s.EntityID == userId && p.ProfileScopes.Any(ps => ps.ScopeType == (Int32)ScopeTypes.Site && ps.ScopeID == s.ScopeID))));

        /// <summary>
        /// Profiles with no ProfileRoles row for the role whose ID as text, PROFNAME or ADRNAME
        /// contains strSearch. GetRoleNonMembers may cap the number of results.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, String, IQueryable<UserBasicInfo>>
            GetRoleNonMembersQuery =
                CompiledQuery.Compile((MMEADataContext context, Int32 nRoleId,
                    String strSearch) =>
                    from p in context.MMPROFILEs
                    where (p.OPTIONS                &
                           (Int32)Profiles.ProfileOptions.None) ==
                          (Int32)Profiles.ProfileOptions.None
                          &&
                          (!context.ProfileRoles.Any(r =>
                              r.RoleID        ==
                              nRoleId
                              && r.ProfileID == p.ID))
                          && (p.ID.ToString().Contains(strSearch)
                              || p.PROFNAME.Contains(strSearch)
                              || p.ADRNAME.Contains(strSearch))
                    select new UserBasicInfo
                    {
                        // FirstName and LastName become empty strings when the columns are null;
                        // FullName keeps ADRNAME as it is, so it can be null.
                        Id        = p.ID,
                        Name      = p.PROFNAME,
                        FirstName = p.ADRFNAME ?? string.Empty,
                        LastName = p.ADRNAME ?? string.Empty,
                        FullName = p.ADRNAME
                    });

        /// <summary>
        /// Non-members of the role limited to profiles that share a site with userId, using the
        /// same Site scope rule as GetRoleMembersTenantQuery. Only Id, Name and FullName are filled
        /// here.
        /// </summary>
        private static readonly
            Func<MMEADataContext, Int32, Int32, String, IQueryable<UserBasicInfo>>
            GetRoleNonMembersTenantQuery =
                CompiledQuery.Compile((MMEADataContext context, Int32 roleId,
                        Int32 userId, String search) =>
                    context.MMPROFILEs.Where(p =>
                        !context.ProfileRoles.Any(pr => pr.ProfileID == p.ID && pr.RoleID == roleId) &&
                        context.ProfileScopes.Any(s =>
                            s.ScopeType == (Int32)ScopeTypes.Site && s.EntityID == userId &&
                            p.ProfileScopes.Any(ps => ps.ScopeType == (Int32)ScopeTypes.Site && ps.ScopeID == s.ScopeID)) &&
                        (p.ID.ToString().Contains(search) ||
                         p.PROFNAME.Contains(search) || p.ADRNAME.Contains(search)))
                        .Select(p => new UserBasicInfo
                        {
                            Id = p.ID, Name = p.PROFNAME, FullName = p.ADRNAME
                        }));

        /// <summary>
        /// The whole permission catalog, not tied to any role; GetBlankPermissions then gives each
        /// entry a default scope.
        /// </summary>
        private static readonly
            Func<MMEADataContext, IQueryable<PermissionInfo>>
            GetBlankPermissionsQuery =
                (MMEADataContext context) => context.Permissions.ToPermissionInfos();

        /// <summary>
        /// The Role entity itself, or null. UpdateRoleDetails and SetPermissions change it and then
        /// submit through the same context.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, Role>
            GetRoleQuery = CompiledQuery.Compile((MMEADataContext context, Int32 nRoleId) =>
                context.Roles.FirstOrDefault(r => r.ID == nRoleId));

        /// <summary>
        /// The stored RolePermissions rows of one role as PermissionInfo.
        /// </summary>
        private static readonly Func<MMEADataContext, Int32, IQueryable<PermissionInfo>>
            GetRolePermissionInfosQuery =
                (MMEADataContext context, Int32 nRoleId) =>
                    context.RolePermissions.Where(rp => rp.RoleID == nRoleId).ToPermissionInfos();

        /// <summary>
        /// True when any role of the profile is of the Administrator type, or has the EditTenants
        /// permission stored with System scope.
        /// </summary>
        internal static Func<MMEADataContext, Int32?, Boolean> IsGlobalAdminQuery =
            CompiledQuery.Compile((MMEADataContext context, Int32? nProfileID) =>
                context.ProfileRoles.Where(pr => pr.ProfileID == nProfileID)
                    .Select(pr => pr.Role)
                    .Any(r =>
                        r.Type == (Int32)RoleTypes.Administrator
                        || (
                            r.RolePermissions.Any(rp =>
                                rp.Permission   ==
                                (Int32)PermissionTypes.EditTenants
                                && rp.Scope == (Int32)ScopeTypes.System))));

        /// <summary>
        /// Same test as IsGlobalAdminQuery written as a left join. Each role of the profile is
        /// group-joined to its EditTenants/System permission rows, and DefaultIfEmpty keeps roles
        /// that have no such row, paired with null. Those roles can still match through the
        /// Administrator type.
        /// </summary>
        internal static Func<MMEADataContext, Int32?, Boolean> IsGlobalAdminQuery_WithLeftJoin
            =
            CompiledQuery.Compile((MMEADataContext context, Int32? nProfileID) =>
                context.ProfileRoles.Where(pr => pr.ProfileID == nProfileID)
                    .Join(context.Roles, pr => pr.Role, r => r,
                        (pr, r) => new
                        {
                            pr,
                            r
                        })
                    .GroupJoin(context.RolePermissions.Where(rp =>
                            rp.Permission == (Int32)PermissionTypes.EditTenants
                            && rp.Scope == (Int32)ScopeTypes.System),
                        trp => trp.r, rp => rp.Role,
                        (trp, rp) => new
                        {
                            trp,
                            rp
                        })
                    .SelectMany(t => t.rp.DefaultIfEmpty(),
                        (t, x) => new
                        {
                            t.trp.r,
                            Role = x
                        })
                    .Any(r =>
                        r.r.Type == (Int32)RoleTypes.Administrator
                        || r.Role.Permission == (Int32)PermissionTypes.EditTenants
                           && r.Role.Scope == (Int32)ScopeTypes.System));

        #endregion

        #region public methods

    #region CacheMethods

        /// <summary>
        ///     Clears the caches.
        /// </summary>
        private static void ClearCaches()
        {
            // Empties the five caches that hold roles, memberships and stored permissions. Callers
            // run this after SubmitChanges, so reads made afterwards go back to the database
            // instead of returning the old entries.
            RoleDataManager.CacheAllRoles.Clear();
            RoleDataManager.CacheRoles.Clear();
            RoleDataManager.CacheUserRoles.Clear();
            RoleDataManager.CacheUserPermissions.Clear();
            RoleDataManager.CacheCustomRolePermissions.Clear();
        }

    #endregion CacheMethods

    #region RoleMethods

        /// <summary>
        ///     Copies the roles.
        /// </summary>
        /// <param name="listRoleIds">The role ids.</param>
        /// <param name="strFormatCopyName">The format of the copy name.</param>
        /// <param name="nCreatedBy">Created by.</param>
        public static void CopyRoles(List<Int32> listRoleIds, String strFormatCopyName, Int32? nCreatedBy = null)
        {
            // One context serves the whole loop. Each copy is submitted twice: first alone so it
            // gets its generated ID, then together with permission rows that carry that ID.
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                // IDs that match no role are skipped without an error.
                foreach (Int32 nRoleId in listRoleIds)
                {
                    Role proleToCopy =
                        dataContext.Roles.FirstOrDefault(r => r.ID == nRoleId);
                    if (proleToCopy != null)
                    {
                        // The name is checked against committed rows. Copying "Sales" twice in one
                        // call gives "Sales (01)" and then "Sales (02)", because the first copy
                        // was already submitted when the second name is chosen.
                        String strCopyName = GetAvailableRoleCopyName(dataContext,
                            proleToCopy.Name, strFormatCopyName);

                        // The copy is always of the Custom type and never carries the DefaultRole
                        // bit.
                        Role prole = RoleDataManager.CreateRoleCopy(proleToCopy, strCopyName);
                        prole.CreatedBy = nCreatedBy;
                        dataContext.Roles.InsertOnSubmit(prole);
                        // After this submit prole.ID holds the generated key that the permission
                        // rows below use.
                        dataContext.SubmitChanges();

                        // Administrator permissions are derived, not stored. The Custom copy
                        // therefore gets the full derived administrator list written out as
                        // explicit rows, which GetCustomRolePermissions will later read.
                        if (proleToCopy.Type ==
                            (Int32)RoleTypes.Administrator)
                        {
                            // A null Scope in the derived list is stored as 0.
                            List<RolePermission> list = new List<RolePermission>();
                            foreach (PermissionInfo pinfo in
                                RoleDataManager.GetAdminPermissions(true))
                                list.Add(new RolePermission
                                    {
                                        RoleID = prole.ID,
                                        Scope = pinfo.Scope ?? 0,
                                        Permission = pinfo.PermissionID,
                                        Options = pinfo.PermissionOptionsRaw
                                    });

                            // GetAdminPermissions(true) above rebuilt the cached administrator
                            // list before it was copied.
                            prole.RolePermissions =
                                RoleDataManager.CreateRolePermissionsCopy(prole.ID,
                                    list);
                        }
                        else
                        {
                            prole.RolePermissions =
                                RoleDataManager.CreateRolePermissionsCopy(prole.ID,
                                    proleToCopy.RolePermissions);
                        }

                        // The second submit writes the permission rows attached to prole.
                        dataContext.SubmitChanges();
                        if (RoleDataManager.CacheAllRoles != null)
                        {
                            // The new role is added to the full role list only when that list is
                            // already cached; the other caches are left as they are.
                            if (RoleDataManager.CacheAllRoles.ContainsKey(
                                RoleDataManager.KeyAllRoles))
                            {
                                RoleDataManager
                                    .CacheAllRoles[RoleDataManager.KeyAllRoles].Add(prole.ToRoleInfo());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Deletes the roles.
        /// </summary>
        /// <param name="listRoleIDs">The role ids.</param>
        /// <returns></returns>
        public static Boolean DeleteRoles(List<Int32> listRoleIDs)
        {
            // All roles are loaded and filtered in memory; deletion then goes through one
            // SubmitChanges.
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                Boolean bResult = true;
                List<Role> listRolesToDelete =
                    RoleDataManager.GetRolesQuery(dataContext).ToList();
                // Administrator roles, SubscriptionUser roles and any role with the DefaultRole
                // bit are never deleted, and dropping them does not make the result false. A
                // request for [1, 5], where 1 is an Administrator role, considers only role 5.
                listRolesToDelete.RemoveAll(r =>
                    r.Type == (Int32)RoleTypes.Administrator ||
                    r.Type == (Int32)RoleTypes.SubscriptionUser ||
                    ((r.Options & (Int32)RoleOptions.DefaultRole) ==
                     (Int32)RoleOptions.DefaultRole));

                // Requested IDs that match no role are ignored.
                listRolesToDelete.RemoveAll(r => !listRoleIDs.Contains(r.ID));

                // Roles that still have members are kept and the result becomes false, but the
                // other requested roles are still deleted. For [5, 6] where role 6 has members,
                // role 5 is deleted and false is returned.
                if (listRolesToDelete.Any(r => r.ProfileRoles.Count > 0))
                {
                    listRolesToDelete.RemoveAll(r =>
                        r.ProfileRoles.Count > 0);
                    bResult = false;
                }

                dataContext.Roles.DeleteAllOnSubmit(listRolesToDelete);
                dataContext.SubmitChanges();

                RoleDataManager.ClearCaches();

                return bResult;
            }
        }

        /// <summary>
        ///     Gets the role.
        /// </summary>
        /// <param name="nRoleId">The n role id.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static RoleInfo GetRole(Int32 nRoleId, Boolean bForceRefresh = false)
        {
            // A miss is a forced refresh, an absent key or a null entry. An unknown ID caches null
            // and returns null, and because null counts as a miss, each later call queries again.
            if (bForceRefresh ||
                !RoleDataManager.CacheRoles.ContainsKey(nRoleId) ||
                RoleDataManager.CacheRoles[nRoleId] == null)
                using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
                {
                    RoleDataManager.CacheRoles[nRoleId] =
                        RoleDataManager.GetRoleInfoById(dataContext, nRoleId);
                }

            return RoleDataManager.CacheRoles[nRoleId];
        }

        /// <summary>
        ///     Gets all roles.
        /// </summary>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static List<RoleInfo> GetRoles(Boolean bForceRefresh = false)
        {
            // The full list is reloaded on a forced refresh or when the single KeyAllRoles entry
            // is missing or null.
            if (bForceRefresh ||
                !RoleDataManager.CacheAllRoles.ContainsKey(RoleDataManager
                    .KeyAllRoles) ||
                RoleDataManager
                    .CacheAllRoles[RoleDataManager.KeyAllRoles] == null)
            {
                using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
                {
                    List<RoleInfo> list =
                        RoleDataManager.GetRoleInfosQuery(dataContext)
                            .ToList();
                    // The cache keeps its own copy of the list, and every loaded role also primes
                    // CacheRoles, so GetRole finds it without a query.
                    RoleDataManager.CacheAllRoles[RoleDataManager.KeyAllRoles] =
                        list.ToList();
                    foreach (RoleInfo roleInfo in list)
                        RoleDataManager.CacheRoles[roleInfo.ID] = roleInfo;
                }
            }

            // A new list is returned on each call, so adding or removing items does not change the
            // cached list.
            return
                RoleDataManager.CacheAllRoles[RoleDataManager.KeyAllRoles]
                    .ToList();
        }

        /// <summary>
        ///     Get role infos with their number of members for the tenant
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<RoleInfo> GetRolesWithTenantsMembersCount(Int32 userId)
        {
            // Not cached: each call runs the tenant count query again.
            using (MMEADataContext dataContext = GetDataContext())
            {
                return GetRoleInfosTenantQuery(dataContext, userId).ToList();
            }
        }

        /// <summary>
        /// Taken from the cached full role list, keeping only roles of the SubscriptionUser type.
        /// </summary>
        public static List<RoleInfo> GetRolesForSubscriptionTeam()
        {
            return GetRoles()
                .Where(r => r.Type == RoleTypes.SubscriptionUser)
                .ToList();
        }

        /// <summary>
        /// Filters the cached role list to the SubscriptionUser type, reloading it first when
        /// bForceRefresh is true.
        /// </summary>
        public static List<RoleInfo> GetRolesForSubscriptionUser(
            Int32 nProfileID,
            Boolean bForceRefresh = false)
        {
            return GetRoles(bForceRefresh)
                .Where(r => r.Type == RoleTypes.SubscriptionUser)
                .ToList();
        }

        /// <summary>
        ///     Gets the roles for team.
        /// </summary>
        /// <param name="nTeamID">The team id.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static List<RoleBasicInfo> GetRolesForTeam(Int32 nTeamID,
            Boolean bForceRefresh = false)
        {
            // Not cached: the team's roles are read from the database on every call.
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                return
                    RoleDataManager.GetRoleBasicInfosForTeamQuery(dataContext,
                        nTeamID).ToList();
            }
        }

        /// <summary>
        ///     Gets the role infos for a user.
        /// </summary>
        /// <param name="nProfileID">the profile id of the user</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static List<ProfileRoleInfo> GetRolesForUser(Int32 nProfileID,
            Boolean bForceRefresh = false)
        {
            // Cached per profile. SubscriptionUser roles are filtered out before caching, so
            // IsAdmin and IsGlobalAdmin looked up by user ID only ever see the other role types.
            if (bForceRefresh ||
                !RoleDataManager.CacheUserRoles.ContainsKey(nProfileID) ||
                RoleDataManager.CacheUserRoles[nProfileID] == null)
            {
                using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
                {
                    List<ProfileRoleInfo> roles =
                        RoleDataManager.GetRoleInfosForUserQuery(dataContext,
                                nProfileID)
                            .Where(r => r.Type != RoleTypes.SubscriptionUser)
                            .ToList();
                    RoleDataManager.CacheUserRoles[nProfileID] = roles;
                }
            }

            return RoleDataManager.CacheUserRoles[nProfileID];
        }

        /// <summary>
        ///     Checks whether a role with the name exists.
        /// </summary>
        /// <param name="strRoleName">Name of the role.</param>
        /// <returns></returns>
        public static Boolean RoleNameExists(String strRoleName)
        {
            // Without an exclusion, any role with that name counts.
            return RoleDataManager.RoleNameExists(strRoleName, null);
        }

        /// <summary>
        ///     Checks whether a role with the name exists.
        /// </summary>
        /// <param name="strRoleName">Name of the role.</param>
        /// <param name="nRoleIdToExclude">Excluding the Role-ID</param>
        /// <returns></returns>
        public static Boolean RoleNameExists(String strRoleName,
            Int32? nRoleIdToExclude)
        {
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                // This runs on a fresh context, not the caller's, so it sees only rows that have
                // already been submitted.
                return RoleDataManager.DoesRoleNameExist(dataContext,
                    strRoleName, nRoleIdToExclude);
            }
        }

        /// <summary>
        ///     Sets the default role.
        /// </summary>
        /// <param name="nRoleId">The role id of the new default role.</param>
        /// <returns></returns>
        public static Boolean SetDefaultRole(Int32 nRoleId)
        {
            // The requested role and every role flagged as default are loaded. The target gets the
            // DefaultRole bit and the others lose it, so when role 4 is the default and 9 is
            // requested, 4 is cleared and 9 is set. If no role has the requested ID, the old
            // default is cleared and true is still returned.
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                foreach (Role role in dataContext.Roles.Where(role =>
                    role.ID  == nRoleId ||
                    ((role.Options & (Int32)RoleOptions.DefaultRole) == (Int32)RoleOptions.DefaultRole)))
                    if (role.ID == nRoleId)
                        role.Options |= (Int32)RoleOptions.DefaultRole;
                    else
                        role.Options &= ~(Int32)RoleOptions.DefaultRole;

                dataContext.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        ///     Sets the roles for team.
        /// </summary>
        /// <param name="nTeamID">The n team ID.</param>
        /// <param name="roles">The roles.</param>
        public static void SetRolesForTeam(Int32 nTeamID,
            List<RoleBasicInfo> roles)
        {
            // A null list is treated as empty, which removes every role from the team.
            List<Int32> roleIDs = roles != null
                ? roles.Select(r => r.ID).ToList()
                : new List<Int32>();

            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                // This is a deferred query; it runs against the database each time it is used
                // below.
                IQueryable<TeamRole> teamRoles =
                    dataContext.TeamRoles
                        .Where(pr => pr.TeamID == nTeamID);
                // Links whose role is not in the new list are marked for deletion.
                dataContext.TeamRoles.DeleteAllOnSubmit(teamRoles
                    .Where(pr => !roleIDs.Contains(pr.RoleID)));

                IQueryable<Int32> teamRoleIDs =
                    teamRoles.Select(pr => pr.RoleID);
                // Only role IDs not already linked to the team get a new TeamRole row with Options
                // 0. Existing links whose IDs are still requested stay unchanged.
                foreach (Int32 nRoleID in
                    roleIDs.Where(rid => !teamRoleIDs.Contains(rid)))
                    if (!teamRoleIDs.Contains(nRoleID))
                        dataContext.TeamRoles.InsertOnSubmit(new TeamRole
                        {
                            TeamID = nTeamID, RoleID = nRoleID, Options = 0
                        });

                dataContext.SubmitChanges();
            }

            // Runs after the context is disposed and the changes are submitted.
            RoleDataManager.ClearCaches();
        }

        /// <summary>
        ///     Sets the role for a user.
        /// </summary>
        /// <param name="nProfileID">The profile id.</param>
        /// <param name="roleIDs">The role ids.</param>
        /// <returns></returns>
        public static Boolean SetRolesForUser(Int32 nProfileID,
            IEnumerable<Int32> roleIDs)
        {
            using (MMEADataContext dataContext = RoleDataManager.GetDataContext())
            {
                // Copies the IDs to an array and uses the manual mode, where synchronized
                // memberships are left untouched.
                return RoleDataManager.SetRolesForUser(dataContext, nProfileID,
                    roleIDs.ToArray());
            }
        }

        /// <summary>
        /// Overload for a caller-supplied context, again in manual mode (bRolesAreSynchronized
        /// false).
        /// </summary>
        public static Boolean SetRolesForUser(MMEADataContext context,
            Int32 nProfileID, params Int32[] roleIDs)
        {
            return RoleDataManager.SetRolesForUser(context, nProfileID, false,
                roleIDs);
        }

        /// <summary>
        ///     Sets the role for the user.
        /// </summary>
        /// <param name="context">The data context.</param>
        /// <param name="nProfileID">The Profile-ID.</param>
        /// <param name="bRolesAreSynchronized">
        ///     Defines whether the added/removed
        ///     roles are set to synchronized.
        /// </param>
        /// <param name="roleIDs">The Role-IDs.</param>
        /// <returns></returns>
        public static Boolean SetRolesForUser(MMEADataContext context,
            Int32 nProfileID, Boolean bRolesAreSynchronized,
            params Int32[] roleIDs)
        {
            // An empty list means the default role: the first cached role with the DefaultRole bit
            // is used. With no default role, false is returned and nothing is changed.
            if (roleIDs.Length == 0)
            {
                RoleInfo defaultRole =
                    RoleDataManager.GetRoles()
                        .FirstOrDefault(r =>
                            (((Int32)r.Options & (Int32)RoleOptions.DefaultRole) !=
                             0));

                if (defaultRole != null)
                {
                    roleIDs = new[] { defaultRole.ID };
                }
                else
                {
                    return false;
                }
            }

            List<ProfileRole> profileRolesToRemove = new List<ProfileRole>();
            // Loaded once. This snapshot drives both the removal decisions below and the check
            // that skips role IDs the profile already holds.
            var profileRoles =
                context.ProfileRoles.Where(pr => pr.ProfileID == nProfileID)
                    .ToList();
            foreach (ProfileRole profileRole in profileRoles)
            {
                if (profileRole == null)
                    continue;

                // Options are read with ProfileRoleOptions.None as the fallback value.
                ProfileRoleOptions options =
                    EnumHelper.ConvertEnum(profileRole.Options,
                        ProfileRoleOptions.None);
                Boolean isSynchronized =
                    (options & ProfileRoleOptions.Synchronized) ==
                    ProfileRoleOptions.Synchronized;

                // In manual mode, synchronized memberships are neither removed nor changed.
                if (isSynchronized &&
                    !bRolesAreSynchronized)
                    continue;

                // In synchronized mode, manual memberships that are requested get the flag,
                // synchronized memberships that are not requested are removed, and manual
                // memberships that are not requested stay. Existing {2 manual, 3 synchronized}
                // with [2, 4] gives 2 flagged, 3 removed and 4 inserted as synchronized.
                if (bRolesAreSynchronized)
                {
                    //Set this role to synchronized if requested
                    if (!isSynchronized && roleIDs.Contains(profileRole.RoleID))
                    {
                        profileRole.Options =
                            (Int32)options | (Int32)ProfileRoleOptions.Synchronized;
                    }

                    //Set this role to unsynchronized and delete it (if desired)
                    if (isSynchronized && !roleIDs.Contains(profileRole.RoleID))
                    {
                        profileRolesToRemove.Add(profileRole);
                    }
                }
                else if (!isSynchronized && !roleIDs.Contains(profileRole.RoleID))
                {
                    profileRolesToRemove.Add(profileRole);
                }
            }

            // The memberships gathered above are deleted together, once, before any insert.
            context.ProfileRoles.DeleteAllOnSubmit(profileRolesToRemove);
            // This submit also writes the Options changes made to kept memberships in the loop.
            context.SubmitChanges();

            // IDs come from the snapshot taken before deletion, so a role the profile already
            // holds in either mode is never inserted again. In manual mode a requested role held
            // as synchronized keeps its Synchronized flag.
            IEnumerable<Int32> profileRoleIDs =
                profileRoles.Select(pr => pr.RoleID);
            foreach (Int32 roleID in roleIDs.Where(roleID =>
                !profileRoleIDs.Contains(roleID)))
                context.ProfileRoles.InsertOnSubmit(new ProfileRole
                {
                    ProfileID = nProfileID,
                    RoleID = roleID,
                    Options = (Int32)(bRolesAreSynchronized
                            ? ProfileRoleOptions.Synchronized
                            : ProfileRoleOptions.None)
                });

            context.SubmitChanges();

            // The caches are cleared for every caller, including callers that passed in their own
            // context.
            RoleDataManager.ClearCaches();
            return true;
        }

        /// <summary>
        /// Runs the same keep/flag/remove/insert rules as SetRolesForUser without writing anything
        /// and reports the outcome as three lists. Unlike SetRolesForUser, an empty roleIDs is not
        /// replaced by the default role.
        /// </summary>
        public static ValidateRolesResult ValidateRoles(Int32 nProfileID,
            Boolean bRolesAreSynchronized, params Int32[] roleIDs)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                ValidateRolesResult results = new ValidateRolesResult();

                var profileRoles =
                    context.ProfileRoles.Where(pr => pr.ProfileID == nProfileID)
                        .ToList();
                foreach (ProfileRole profileRole in profileRoles)
                    if (profileRole != null)
                    {
                        ProfileRoleOptions options =
                            EnumHelper.ConvertEnum(profileRole.Options,
                                ProfileRoleOptions.None);
                        Boolean isSynchronized =
                            (options & ProfileRoleOptions.Synchronized) ==
                            ProfileRoleOptions.Synchronized;

                        if (isSynchronized &&
                            !bRolesAreSynchronized)
                            continue;

                        if (bRolesAreSynchronized)
                        {
                            //Set this role to synchronized if requested
                            if (!isSynchronized &&
                                roleIDs.Contains(profileRole.RoleID))
                                results.Update.Add(profileRole.Role.ToRoleBasicInfo());

                            //Set this role to unsynchronized and delete it (if desired)
                            if (isSynchronized &&
                                !roleIDs.Contains(profileRole.RoleID))
                                results.Delete.Add(profileRole.Role.ToRoleBasicInfo());
                        }
                        else if (!isSynchronized &&
                                 !roleIDs.Contains(profileRole.RoleID))
                        {
                            results.Delete.Add(profileRole.Role.ToRoleBasicInfo());
                        }
                    }

                IEnumerable<Int32> profileRoleIDs =
                    profileRoles.Select(pr => pr.RoleID);
                foreach (Int32 roleID in
                    roleIDs.Where(roleID =>
                        !profileRoleIDs.Contains(roleID)))
                {
                    // Looked up through the GetRole cache; IDs that match no role are left out of
                    // Insert without notice.
                    RoleInfo role =
                        RoleDataManager.GetRole(roleID);
                    if (role != null)
                        results.Insert.Add(role);
                }

                return results;
            }
        }

        /// <summary>
        ///     Creates a copy of a role.
        /// </summary>
        /// <param name="roleOriginal"> the original role</param>
        /// <param name="strCopyName">The copy's name.</param>
        /// <returns></returns>
        private static Role CreateRoleCopy(Role roleOriginal,
            String strCopyName)
        {
            // Copies Name, Description, Enabled and Options, with the DefaultRole bit cleared. The
            // type is always Custom, and no ID or permissions are set here.
            return new Role
            {
                Name = strCopyName,
                Description = roleOriginal.Description,
                Type = (Int32)RoleTypes.Custom,
                Enabled = roleOriginal.Enabled,
                Options = (roleOriginal.Options &
                                   ~(Int32)RoleOptions.DefaultRole)
            };
        }

        /// <summary>
        ///     Creates a copy of the permissions in the specified list.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="originalPermissions">The original permissions.</param>
        /// <returns></returns>
        private static EntitySet<RolePermission> CreateRolePermissionsCopy(
            Int32 nRoleId, IEnumerable<RolePermission> originalPermissions)
        {
            // New, unattached rows carrying nRoleId; the Permission, Scope and Options values are
            // copied from each source row.
            EntitySet<RolePermission> copiedPermissions =
                new EntitySet<RolePermission>();
            foreach (RolePermission rp in originalPermissions)
                copiedPermissions.Add(new RolePermission
                {
                    RoleID = nRoleId,
                    Permission = rp.Permission,
                    Scope = rp.Scope,
                    Options = rp.Options
                });

            return copiedPermissions;
        }

        /// <summary>
        ///     Gets a role name for a copy, that isnt used yet.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <param name="strRoleName">Name of the role.</param>
        /// <param name="strFormat">The format of the copy name.</param>
        /// <returns></returns>
        private static String GetAvailableRoleCopyName(
            MMEADataContext dataContext, String strRoleName, String strFormat)
        {
            // An empty format, or one without %NAME%, becomes "%NAME% (%COUNT%)".
            if ((String.IsNullOrEmpty(strFormat)) ||
                (!strFormat.Contains("%NAME%")))
                strFormat = String.Format("{0} ({1})", "%NAME%", "%COUNT%");

            // A format without %COUNT% gets " %COUNT%" appended, so "Copy of %NAME%" becomes "Copy
            // of %NAME% %COUNT%".
            if (!strFormat.Contains("%COUNT%"))
                strFormat = String.Format("{0} {1}", strFormat, "%COUNT%");

            // Reserved length is 4 plus the format's literal characters. For "%NAME% (%COUNT%)"
            // the literal " ()" is 3 characters, so 7 are reserved and 248 remain for the name.
            Int32 iMaxLength = 0;
            iMaxLength += 4;
            iMaxLength += strFormat.Replace("%NAME%", String.Empty)
                .Replace("%COUNT%", String.Empty).Length;

            Int32 iMaxNameLength = RoleDataManager.MaxRoleNameLength - iMaxLength;

            // A longer name is cut to iMaxNameLength - 4 characters plus "...". With 248 that
            // gives 244 + 3 = 247 characters, so "name (01)" ends up 252 characters long.
            if (strRoleName.Length > iMaxNameLength)
                strRoleName = String.Format("{0}...",
                    strRoleName.Substring(0, iMaxNameLength - 4));

            Int32 iCount = 1;
            String strCopyName = String.Empty;
            strFormat = strFormat.Replace("%NAME%", strRoleName);

            // Counts up from 1, with one database query per attempt, until a name is free: "Sales
            // (01)", then "Sales (02)", and so on.
            do
            {
                // The "00" format pads to two digits: 1 gives "01", 12 gives "12", and 100 gives
                // "100".
                strCopyName = strFormat.Replace("%COUNT%", iCount.ToString("00"));
                iCount++;
            } while (RoleDataManager.RoleNameExists(strCopyName));

            return strCopyName;
        }

        /// <summary>
        ///     Gets the details of a role.
        /// </summary>
        /// <param name="nRoleId">The role id which is requested</param>
        /// <returns></returns>
        public static RoleDetails GetRoleDetails(Int32 nRoleId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                // Null when no role has the ID, because GetRoleDetailsQuery stops at the null
                // role.
                return RoleDataManager.GetRoleDetailsQuery(context, nRoleId);
            }
        }

        public static RoleDetails GetRoleDetailsTenant(Int32 nRoleId, Int32 userId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                return RoleDataManager.GetRoleDetailsTenantQuery(context, nRoleId, userId);
            }
        }
        
        /// <summary>
        /// Inserts the role and then reads its details back on the same context, using the ID that
        /// the private overload wrote into roleDetails.
        /// </summary>
        public static RoleDetails InsertRoleDetails(RoleDetails roleDetails,
            Int32? nCreatedBy = null)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                RoleDataManager.InsertRoleDetails(context, roleDetails, nCreatedBy);
                return RoleDataManager.GetRoleDetailsQuery(context, roleDetails.ID);
            }
        }
        
        /// <summary>
        /// Insert role for the tenant in the database
        /// </summary>
        /// <param name="roleDetails">details of the role</param>
        /// <param name="createdBy">Id of the creator</param>
        /// <returns></returns>
        public static RoleDetails InsertRoleDetailsTenant(RoleDetails roleDetails, Int32 createdBy)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                // createdBy serves both as the creator and as the user whose sites limit the
                // details that are read back.
                RoleDataManager.InsertRoleDetails(context, roleDetails, createdBy);
                return RoleDataManager.GetRoleDetailsTenantQuery(context, roleDetails.ID, createdBy);
            }
        }

        /// <summary>
        /// Shared by both insert paths; the caller's roleDetails object is changed, since its ID is
        /// overwritten.
        /// </summary>
        private static void InsertRoleDetails(MMEADataContext context, RoleDetails roleDetails,
            Int32? nCreatedBy = null)
        {
            Role role = new Role();
            role.Update(roleDetails, nCreatedBy);

            context.Roles.InsertOnSubmit(role);
            // Submitting here gives role.ID a generated key before permission rows that refer to
            // it are written.
            context.SubmitChanges();

            roleDetails.ID = role.ID;

            // Administrator and SubscriptionUser roles get no stored permission rows, because
            // their permissions are derived when they are read.
            if (!RoleDataManager.IsSystemRole(role.Type))
                RoleDataManager.SetPermissions(context, role,
                    roleDetails.Permissions);
        }

        public static RoleDetails UpdateRoleDetails(RoleDetails roleDetails)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                // Null details or an unknown role ID write nothing; the read that follows returns
                // the role as stored.
                RoleDataManager.UpdateRoleDetails(context, roleDetails);
                return RoleDataManager.GetRoleDetailsQuery(context, roleDetails.ID);
            }
        }

        /// <summary>
        /// Update role in the database based on the userId
        /// </summary>
        /// <param name="roleDetails">Detail of the role</param>
        /// <param name="userId">Id of the user</param>
        /// <returns></returns>
        public static RoleDetails UpdateRoleDetailsTenant(RoleDetails roleDetails, int userId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                RoleDataManager.UpdateRoleDetails(context, roleDetails);
                return RoleDataManager.GetRoleDetailsTenantQuery(context, roleDetails.ID, userId);
            }
        }

        private static void UpdateRoleDetails(MMEADataContext context,
            RoleDetails roleDetails)
        {
            if (roleDetails == null)
                return;

            Role role =
                RoleDataManager.GetRoleQuery(context, roleDetails.ID);

            if (role == null)
                return;

            role.Update(roleDetails);
            // The role row is submitted before SetPermissions opens its TransactionScope, so a
            // failure while setting permissions leaves the updated role row in place.
            context.SubmitChanges();

            // The type is checked after Update, so it is the type as updated that decides whether
            // stored permissions are written.
            if (!RoleDataManager.IsSystemRole(role.Type))
                RoleDataManager.SetPermissions(context, role,
                    roleDetails.Permissions);
        }

        /// <summary>
        /// A null or empty name returns false without a query; otherwise this is the same name test
        /// as DoesRoleNameExist, built per call.
        /// </summary>
        public Boolean ExistsRoleName(String strRoleName,
            Int32? nExcludeRoleId = null)
        {
            if (String.IsNullOrEmpty(strRoleName))
                return false;

            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                return nExcludeRoleId.HasValue
                    ? context.Roles.Any(r =>
                        r.Name     == strRoleName
                        && r.ID != nExcludeRoleId.Value)
                    : context.Roles.Any(r => r.Name == strRoleName);
            }
        }

        /// <summary>
        /// The role, the profile and the membership are checked in three separate queries. A
        /// missing role or profile, or an existing membership, makes this a silent no-op. The new
        /// membership is manual, so a synchronized SetRolesForUser will not remove it.
        /// </summary>
        public static void AddRoleMember(Int32 nRoleId, Int32 nProfileId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                Boolean isRoleAvailable = context.Roles.Any(r => r.ID == nRoleId);
                Boolean isProfileAvailable =
                    context.MMPROFILEs.Any(p => p.ID == nProfileId);
                Boolean isUserInRole =
                    context.ProfileRoles.Any(m =>
                        m.RoleID == nRoleId && m.ProfileID == nProfileId);

                if (isRoleAvailable &&
                    isProfileAvailable &&
                    !isUserInRole)
                {
                    context.ProfileRoles.InsertOnSubmit(new ProfileRole
                    {
                        RoleID = nRoleId,
                        ProfileID = nProfileId,
                        Options = (Int32)ProfileRoleOptions.None
                    });
                    context.SubmitChanges();

                    RoleDataManager.ClearCaches();
                }
            }
        }

        /// <summary>
        ///     Gets the role members.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <returns></returns>
        public static List<UserRoleInfo> GetRoleMembers(Int32 nRoleId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                // Members are sorted by FullName, which holds ADRNAME.
                return RoleDataManager.GetRoleMembersQuery(context, nRoleId)
                    .OrderBy(x => x.FullName)
                    .ToList();
            }
        }

        /// <summary>
        ///     Gets the role members while the user is logged in as tenant
        /// </summary>
        /// <param name="nRoleId">Id of the role</param>
        /// <param name="userId">Id of the user</param>
        /// <returns></returns>
        public static List<UserRoleInfo> GetRoleMembersTenant(Int32 nRoleId, Int32 userId)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                return RoleDataManager.GetRoleMembersTenantQuery(context, nRoleId, userId)
                    .OrderBy(x => x.FullName)
                    .ToList();
            }
        }

        /// <summary>
        ///     Gets the role non members.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="strSearch"></param>
        /// <param name="nMaxResults"></param>
        /// <returns></returns>
        public static List<UserBasicInfo> GetRoleNonMembers(Int32 nRoleId,
            String strSearch,
            Int32? nMaxResults)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                IQueryable<UserBasicInfo> result =
                    RoleDataManager.GetRoleNonMembersQuery(context, nRoleId,
                        strSearch);

                // Without nMaxResults every match is returned.
                if (nMaxResults.HasValue)
                    result = result.Take(nMaxResults.Value);

                return result.ToList();
            }
        }

        /// <summary>
        ///     Get role members which are in the database for a logged in user
        /// </summary>
        /// <param name="roleId">Id of the role</param>
        /// <param name="userId">Id of the user</param>
        /// <param name="search">thing to search for</param>
        /// <param name="maxResults">number of maximal returned members</param>
        /// <returns></returns>
        public static List<UserBasicInfo> GetRoleNonMembersTenant(Int32 roleId,
            Int32 userId, String search, Int32? maxResults)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                var result = RoleDataManager.GetRoleNonMembersTenantQuery(context, roleId,
                    userId, search);

                if (maxResults.HasValue)
                    result = result.Take(maxResults.Value);

                return result.ToList();
            }
        }

        /// <summary>
        ///     Removes the role member.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="nProfileId"></param>
        /// <returns></returns>
        public static Boolean RemoveRoleMember(Int32 nRoleId,
            Int32 nProfileId)
        {
            // Delegates with no replacement role, so it can only delete the membership.
            return RoleDataManager.RemoveRoleMember(nRoleId, nProfileId, null);
        }

        /// <summary>
        ///     Removes the role member.
        /// </summary>
        /// <param name="nRoleId"></param>
        /// <param name="nProfileId"></param>
        /// <param name="newRoleID"></param>
        /// <returns></returns>
        public static Boolean RemoveRoleMember(Int32 nRoleId,
            Int32 nProfileId, Int32? newRoleID = null)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                IQueryable<ProfileRole> profileRoles =
                    context.ProfileRoles.Where(x => x.ProfileID == nProfileId);

                // A replacement is used only when newRoleID is given and that role exists; an
                // unknown newRoleID falls through to the delete path below.
                Role newRole = newRoleID != null
                    ? context.Roles.FirstOrDefault(r => r.ID == newRoleID)
                    : null;

                // Each of the profile's rows for nRoleId is pointed at the new role, so profile 8
                // in role 3 with newRoleID 5 ends up in role 5. True is returned even when the
                // profile held no row for nRoleId.
                if (newRole != null)
                {
                    List<ProfileRole> profileRolesToModify =
                        profileRoles
                            .Where(r => r.RoleID == nRoleId)
                            .ToList();
                    for (var i = 0; i < profileRolesToModify.Count; i++)
                        profileRolesToModify[i].Role = newRole;

                    context.SubmitChanges();
                    RoleDataManager.ClearCaches();
                    return true;
                }

                // Deletes only when the profile holds some other role, so it never removes a
                // profile's last role; in that case false is returned and nothing changes. A
                // profile in roles 3 and 4 loses role 3 and true is returned.
                if (profileRoles.Any(r => r.RoleID != nRoleId)) // remove only this selected role
                {
                    context.ProfileRoles.DeleteAllOnSubmit(
                        profileRoles.Where(r => r.RoleID == nRoleId));
                    context.SubmitChanges();
                    RoleDataManager.ClearCaches();
                    return true;
                }

                return false;
            }
        }

    #endregion RoleMethods

    #region PermissionMethods

        /// <summary>
        ///     Gets the blank permissions.
        /// </summary>
        /// <returns></returns>
        public static List<PermissionInfo> GetBlankPermissions()
        {
            // Each catalog entry's Scope is set to the first allowed scope in GetLowestScope's
            // order, so AllowedScopes of Site|Team gives Site.
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                var permissions =
                    RoleDataManager.GetBlankPermissionsQuery(context).ToList();
                foreach (PermissionInfo p in permissions)
                    p.Scope = (Int32)RoleDataManager.GetLowestScope(p.AllowedScopes);

                return permissions;
            }
        }

        /// <summary>
        ///     Gets the role permissions.
        /// </summary>
        /// <param name="nRoleId">The n role id.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static List<PermissionInfo> GetRolePermissions(Int32 nRoleId,
            Boolean bForceRefresh = false)
        {
            // bForceRefresh applies both to loading the role and to loading its permissions.
            return RoleDataManager.GetRolePermissions(RoleDataManager.GetRole(nRoleId, bForceRefresh),
                bForceRefresh);
        }

        /// <summary>
        ///     Gets the role permissions.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        public static List<PermissionInfo> GetRolePermissions(
            RoleBasicInfo role, Boolean bForceRefresh = false)
        {
            // Administrator and SubscriptionUser roles ignore stored rows and use derived, cached
            // lists; every other type reads its stored rows by role ID. The lists returned are the
            // cached instances.
            switch (role.Type)
            {
                case RoleTypes.Administrator:
                    return RoleDataManager.GetAdminPermissions(
                        bForceRefresh);

                case RoleTypes.SubscriptionUser:
                    return RoleDataManager.GetSubscriptionUserPermissions(
                        bForceRefresh);

                default:
                    return RoleDataManager.GetCustomRolePermissions(role.ID,
                        bForceRefresh);
            }
        }

        /// <summary>
        /// User entities resolve through their roles, SubscriptionUser entities get the fixed
        /// subscription set without any role lookup, and null input or any other entity type
        /// returns null.
        /// </summary>
        public static List<PermissionInfo> GetUserPermissions(UserInfo userInfo,
            Boolean bForceRefresh = false)
        {
            if (userInfo == null)
                return null;

            switch (userInfo.EntityType)
            {
                case EntityTypes.User:
                    return GetUserPermissions(userInfo.Id, bForceRefresh);

                case EntityTypes.SubscriptionUser:
                    return RoleDataManager.GetSubscriptionUserPermissions(
                        userInfo.IsInternalSubscriptionUser,
                        bForceRefresh);
            }

            return null;
        }

        /// <summary>
        ///     Sets the permissions.
        /// </summary>
        /// <param name="nRoleId">The n role id.</param>
        /// <param name="permissionInfos">The permission infos.</param>
        public static void SetPermissions(Int32 nRoleId,
            List<PermissionInfo> permissionInfos)
        {
            // Unknown roles and system roles are left unchanged without an error.
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                Role role =
                    RoleDataManager.GetRoleQuery(context, nRoleId);
                if (role == null)
                    return;

                if (RoleDataManager.IsSystemRole(role.Type))
                    return;

                RoleDataManager.SetPermissions(context, role, permissionInfos);
            }
        }

        /// <summary>
        ///     Gets the administrator permissions.
        /// </summary>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        private static List<PermissionInfo> GetAdminPermissions(
            Boolean bForceRefresh = false)
        {
            // Built once from the catalog and kept under the Administrator key until a forced
            // refresh or until the entry is missing or null.
            if (bForceRefresh ||
                !RoleDataManager.CacheStaticRolePermissions.ContainsKey(
                    RoleTypes.Administrator) ||
                RoleDataManager.CacheStaticRolePermissions[
                    RoleTypes.Administrator] == null)
            {
                List<PermissionInfo> permissionsAllRoleTypes =
                    RoleDataManager.GetBlankPermissions()
                        .ToList();

                foreach (PermissionInfo pInfo in permissionsAllRoleTypes)
                {
                    // When AllowedScopes parses to a ScopeTypes value, ScopeType becomes the first
                    // allowed scope in GetHighestScope's order; with Site|Team|Owner that is
                    // Owner. Entries that fail to parse stay as GetBlankPermissions left them.
                    ScopeTypes scopeType = ScopeTypes.System;
                    if (EnumHelper.TryParseToEnum(pInfo.AllowedScopes, 
                        out scopeType))
                        pInfo.ScopeType = RoleDataManager.GetHighestScope(scopeType);
                }

                RoleDataManager.CacheStaticRolePermissions[
                        RoleTypes.Administrator] =
                    permissionsAllRoleTypes;
            }

            // The cached list itself is returned, not a copy.
            return RoleDataManager.CacheStaticRolePermissions[
                RoleTypes.Administrator];
        }

        /// <summary>
        ///     Gets the role permissions.
        /// </summary>
        /// <param name="nRoleId">The role id.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        private static List<PermissionInfo> GetCustomRolePermissions(
            Int32 nRoleId, Boolean bForceRefresh = false)
        {
            // Cached per role ID; a role with no rows caches an empty list, which is not null, so
            // it is not queried again.
            if (bForceRefresh ||
                !RoleDataManager.CacheCustomRolePermissions.ContainsKey(nRoleId) ||
                RoleDataManager.CacheCustomRolePermissions[nRoleId] == null)
                using (MMEADataContext context = RoleDataManager.GetDataContext())
                {
                    RoleDataManager.CacheCustomRolePermissions[nRoleId] =
                        RoleDataManager.GetRolePermissionInfosQuery(context,
                            nRoleId).ToList();
                }

            return RoleDataManager.CacheCustomRolePermissions[nRoleId];
        }

        /// <summary>
        /// True when every bit of scopeToCheckFor is set in scope: Site|Team checked for Team gives
        /// true.
        /// </summary>
        private static Boolean IsScopeSet(ScopeTypes scope,
            ScopeTypes scopeToCheckFor)
        {
            return (scope & scopeToCheckFor) == scopeToCheckFor;
        }

        /// <summary>
        /// The stored integer is converted with System as the fallback value before the flag test.
        /// </summary>
        private static ScopeTypes GetLowestScope(Int32 nScope)
        {
            return GetLowestScope(EnumHelper.ConvertEnum((Int32?)nScope, ScopeTypes.System));
        }

        /// <summary>
        /// None gives System. Otherwise this returns the first set flag in the order System,
        /// Tenant, Site, Team, Owner, Self, No, Public, and Yes when none of those is set. For
        /// example, Team|Self gives Team.
        /// </summary>
        public static ScopeTypes GetLowestScope(ScopeTypes scope)
        {
            if (scope == ScopeTypes.None)
                return ScopeTypes.System;

            if (IsScopeSet(scope, ScopeTypes.System))
                return ScopeTypes.System;

            if (IsScopeSet(scope, ScopeTypes.Tenant))
                return ScopeTypes.Tenant;

            if (IsScopeSet(scope, ScopeTypes.Site))
                return ScopeTypes.Site;

            if (IsScopeSet(scope, ScopeTypes.Team))
                return ScopeTypes.Team;

            if (IsScopeSet(scope, ScopeTypes.Owner))
                return ScopeTypes.Owner;

            if (IsScopeSet(scope, ScopeTypes.Self))
                return ScopeTypes.Self;

            if (IsScopeSet(scope, ScopeTypes.No))
                return ScopeTypes.No;

            if (IsScopeSet(scope, ScopeTypes.Public))
                return ScopeTypes.Public;

            return ScopeTypes.Yes;
        }

        /// <summary>
        /// Tests the flags in the reverse order, from Yes down to Tenant, and falls back to System.
        /// For example, Team|Self gives Self.
        /// </summary>
        public static ScopeTypes GetHighestScope(ScopeTypes scope)
        {
            if (IsScopeSet(scope, ScopeTypes.Yes))
                return ScopeTypes.Yes;

            if (IsScopeSet(scope, ScopeTypes.Public))
                return ScopeTypes.Public;

            if (IsScopeSet(scope, ScopeTypes.No))
                return ScopeTypes.No;

            if (IsScopeSet(scope, ScopeTypes.Self))
                return ScopeTypes.Self;

            if (IsScopeSet(scope, ScopeTypes.Owner))
                return ScopeTypes.Owner;

            if (IsScopeSet(scope, ScopeTypes.Team))
                return ScopeTypes.Team;

            if (IsScopeSet(scope, ScopeTypes.Site))
                return ScopeTypes.Site;

            if (IsScopeSet(scope, ScopeTypes.Tenant))
                return ScopeTypes.Tenant;

            return ScopeTypes.System;
        }

        /// <summary>
        ///     Gets the subscription user permissions.
        /// </summary>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        private static List<PermissionInfo> GetSubscriptionUserPermissions(
            Boolean bForceRefresh = false)
        {
            // Gives the external variant, which is the cached list with the five fixed scopes
            // below.
            return RoleDataManager.GetSubscriptionUserPermissions(false, bForceRefresh);
        }

        /// <summary>
        ///     Gets the subscription user permissions.
        /// </summary>
        /// <param name="bIsInternalSubscriptionUser">
        ///     if set to <c>true</c> [b is internal subscription
        ///     user].
        /// </param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns></returns>
        private static List<PermissionInfo> GetSubscriptionUserPermissions(
            Boolean bIsInternalSubscriptionUser, Boolean bForceRefresh = false)
        {
            // Built once from the catalog under the SubscriptionUser key. Five permissions get
            // fixed scopes: ViewRole and EditRoleMemberships get Site, ViewTeam and
            // EditTeamMemberships get Tenant, and ViewSystemStatus gets Public. All other entries
            // stay as GetBlankPermissions returned them.
            if (bForceRefresh ||
                !RoleDataManager.CacheStaticRolePermissions.ContainsKey(
                    RoleTypes.SubscriptionUser) ||
                RoleDataManager.CacheStaticRolePermissions[
                    RoleTypes.SubscriptionUser] == null)
            {
                List<PermissionInfo> permissionsAllRoleTypes =
                    RoleDataManager.GetBlankPermissions()
                        .ToList();

                foreach (PermissionInfo permInfo in permissionsAllRoleTypes)
                    switch (permInfo.Permission)
                    {
                        case PermissionTypes.ViewRole:
                            permInfo.ScopeType = ScopeTypes.Site;
                            break;
                        case PermissionTypes.EditRoleMemberships:
                            permInfo.ScopeType = ScopeTypes.Site;
                            break;

                        case PermissionTypes.ViewTeam:
                            permInfo.ScopeType = ScopeTypes.Tenant;
                            break;
                        case PermissionTypes.EditTeamMemberships:
                            permInfo.ScopeType = ScopeTypes.Tenant;
                            break;

                        case PermissionTypes.ViewSystemStatus:
                            permInfo.ScopeType = ScopeTypes.Public;
                            break;
                    }

                RoleDataManager.CacheStaticRolePermissions[RoleTypes.SubscriptionUser]
                    = permissionsAllRoleTypes;
            }

            // Both subscription variants share one cache entry keyed by RoleTypes.SubscriptionUser;
            // the internal variant is derived from it rather than cached separately.
            var subUserpermissions = RoleDataManager.CacheStaticRolePermissions[
                RoleTypes.SubscriptionUser];

            // The external variant returns the cached list itself.
            if (!bIsInternalSubscriptionUser)
                return subUserpermissions;

            // The internal variant changes clones, so the cached subscription list keeps its scopes.
            subUserpermissions = subUserpermissions.Select(p => (PermissionInfo)p.Clone()).ToList();
            // Internal subscription users lose role viewing and role membership editing: both
            // permissions get the No scope.
            foreach (PermissionInfo pInfo in subUserpermissions)
                switch (pInfo.Permission)
                {
                    case PermissionTypes.ViewRole:
                        pInfo.ScopeType = ScopeTypes.No;
                        break;

                    case PermissionTypes.EditRoleMemberships:
                        pInfo.ScopeType = ScopeTypes.No;
                        break;
                }

            return subUserpermissions;
        }

        /// <summary>
        ///     Gets the user permissions.
        /// </summary>
        /// <param name="nProfileId">The n profile id.</param>
        /// <param name="bForceRefresh">if set to <c>true</c> [b force refresh].</param>
        /// <returns>
        ///     A list of all permissions for the user.
        /// </returns>
        public static List<PermissionInfo> GetUserPermissions(Int32 nProfileId,
            Boolean bForceRefresh = false)
        {
            // Cached per profile. A profile with no roles caches null, which counts as a miss, so
            // its roles are queried again on every call.
            if (bForceRefresh ||
                !RoleDataManager.CacheUserPermissions.ContainsKey(nProfileId) ||
                RoleDataManager.CacheUserPermissions[nProfileId] == null)
            {
                // forceRefresh passes through to the role lookup and to each role's permission
                // lookup.
                List<ProfileRoleInfo> roles =
                    RoleDataManager.GetRolesForUser(nProfileId, bForceRefresh);
                RoleDataManager.CacheUserPermissions[nProfileId] =
                    RoleDataManager.GetRolePermissions(roles, bForceRefresh);
            }

            return RoleDataManager.CacheUserPermissions[nProfileId];
        }

        /// <summary>
        ///     Determines the available permissions for a set of roles.
        /// </summary>
        /// <param name="roles">The roles.</param>
        /// <param name="forceRefresh"></param>
        /// <returns>
        ///     The list of available permissions.
        /// </returns>
        public static List<PermissionInfo> GetRolePermissions(
            IEnumerable<RoleBasicInfo> roles, Boolean forceRefresh = false)
        {
            // Null or empty input gives null, not an empty list.
            if (roles == null || !roles.Any())
                return null;

            // A single role returns its list directly, which for every role type is a cached
            // instance, so changes made by the caller reach the cache. Several roles produce
            // clones.
            if (roles.Count() == 1)
                return RoleDataManager.GetRolePermissions(roles.First(), forceRefresh);

            // Merges by PermissionID: the first occurrence of a permission is cloned, and later
            // occurrences widen the clone's ScopeType.
            List<PermissionInfo> permissions = new List<PermissionInfo>();
            foreach (RoleBasicInfo role in roles)
            foreach (PermissionInfo permission in
                RoleDataManager.GetRolePermissions(role, forceRefresh))
            {
                PermissionInfo pinfo =
                    permissions.FirstOrDefault(p =>
                        p.PermissionID == permission.PermissionID);

                if (pinfo == null)
                {
                    permissions.Add((PermissionInfo)permission.Clone());
                    continue;
                }

                // The scopes are combined and then narrowed to one flag. If role A gives ViewTeam
                // Site and role B gives ViewTeam Team, Site|Team becomes Team, because
                // GetHighestScope tests Team before Site.
                pinfo.ScopeType |= permission.ScopeType;
                pinfo.ScopeType = RoleDataManager.GetHighestScope(pinfo.ScopeType);
            }

            return permissions;
        }

    #endregion PermissionMethods

    #region GeneralMethods

        /// <summary>
        ///     Determines whether the specified role type is a system role.
        /// </summary>
        /// <param name="roleType">Type of the role.</param>
        /// <returns></returns>
        private static Boolean IsSystemRole(Int32 roleType)
        {
            // Only these two types have derived permissions; SetPermissions is skipped for them.
            return roleType == (Int32)RoleTypes.Administrator ||
                   roleType == (Int32)RoleTypes.SubscriptionUser;
        }

        /// <summary>
        ///     Sets the permissions.
        /// </summary>
        /// <param name="context">The data context.</param>
        /// <param name="role">The role.</param>
        /// <param name="permissionInfos">The permission infos.</param>
        private static void SetPermissions(MMEADataContext context, Role role,
            List<PermissionInfo> permissionInfos)
        {
            // The submit runs inside a TransactionScope, and Complete commits it when the scope is
            // disposed. The caller's permissionInfos list is changed: each entry that matches an
            // existing row is removed from it.
            using (TransactionScope scope = new TransactionScope())
            {
                List<RolePermission> permissionsToRemove =
                    new List<RolePermission>();
                List<RolePermission> permissionsToInsert =
                    new List<RolePermission>();

                // First, check for existing permissions
                foreach (RolePermission permission in role.RolePermissions)
                {
                    PermissionInfo pinfo = permissionInfos.FirstOrDefault(p =>
                        p.PermissionID == permission.Permission);

                    // A stored row is deleted when the input has no entry for that permission or
                    // the entry's Scope is null; otherwise its Scope is changed in place and
                    // written on submit.
                    if ((pinfo == null) ||
                        (!pinfo.Scope.HasValue))
                        permissionsToRemove.Add(permission);
                    else
                        permission.Scope = pinfo.Scope.Value;

                    // Matched entries are taken out so the second loop sees only new permissions;
                    // when pinfo is null nothing is removed.
                    permissionInfos.Remove(pinfo);
                }

                // Second, add new permissions
                foreach (PermissionInfo pinfo in permissionInfos)
                    if ((pinfo != null) && (pinfo.Scope.HasValue))
                        permissionsToInsert.Add(new RolePermission
                        {
                            Permission = pinfo.PermissionID,
                            RoleID = role.ID,
                            Scope = pinfo.Scope.Value
                        });

                // Deletes, inserts and scope changes go to the database in one SubmitChanges
                // inside the transaction.
                context.RolePermissions.DeleteAllOnSubmit(permissionsToRemove);
                context.RolePermissions.InsertAllOnSubmit(permissionsToInsert);
                context.SubmitChanges();

                scope.Complete();

                RoleDataManager.ClearCaches();
            }
        }

        /// <summary>
        /// The active profiles (PROFACTIVE 1) that hold an administrator role, leaving out the
        /// given profiles (those about to be deleted), so 0 means none would be left.
        /// </summary>
        public static Int32 GetActiveAdminCount(IEnumerable<Int32> excludedProfileIDs = null)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                // Distinct profile IDs, so a profile with two administrator roles counts once.
                var admins = context.ProfileRoles
                    .Where(pr => context.Roles.Any(r => r.ID == pr.RoleID && r.Type == (Int32)RoleTypes.Administrator))
                    .Select(pr => pr.ProfileID)
                    .Distinct()
                    .Where(id => context.MMPROFILEs.Any(p => p.ID == id && p.PROFACTIVE == 1));
                if (excludedProfileIDs != null)
                {
                    var listIDs = excludedProfileIDs.ToList();
                    // If admins are {1, 2, 3} and [2] is excluded, the count is 2.
                    admins = admins.Where(id => !listIDs.Contains(id));
                }
                return admins.Count();
            }
        }

        /// <summary>
        /// Uses the roles already on userInfo when they are set; otherwise it looks them up through
        /// the per-profile cache. Only the Administrator type counts, never permissions.
        /// </summary>
        public static Boolean IsAdmin(UserInfo userInfo)
        {
            if (userInfo == null)
                return false;

            if (userInfo.Roles == null)
                return RoleDataManager.IsAdmin(userInfo.Id);

            return RoleDataManager.IsAdmin(userInfo.Roles);
        }

        /// <summary>
        /// The user's cached roles, with SubscriptionUser roles already filtered out.
        /// </summary>
        public static Boolean IsAdmin(Int32 userId)
        {
            return RoleDataManager.IsAdmin(GetRolesForUser(userId));
        }

        /// <summary>
        /// Null or empty role lists give false.
        /// </summary>
        public static Boolean IsAdmin(IEnumerable<RoleBasicInfo> roles)
        {
            if (roles == null || !roles.Any())
                return false;

            return roles.Any(r => r.Type == RoleTypes.Administrator);
        }

        /// <summary>
        /// Same choice as IsAdmin(UserInfo): roles on userInfo first, otherwise the cached lookup
        /// by ID.
        /// </summary>
        public static Boolean IsGlobalAdmin(UserInfo userInfo)
        {
            if (userInfo == null)
                return false;

            if (userInfo.Roles == null)
                return RoleDataManager.IsGlobalAdmin(userInfo.Id);

            return RoleDataManager.IsGlobalAdmin(userInfo.Roles);
        }

        public static Boolean IsGlobalAdmin(Int32 userId)
        {
            return RoleDataManager.IsGlobalAdmin(GetRolesForUser(userId));
        }

        /// <summary>
        /// IDs are matched against the cached full role list, and IDs that match no role are
        /// dropped; null gives false.
        /// </summary>
        public static Boolean IsGlobalAdmin(IEnumerable<Int32> roleIDs)
        {
            if (roleIDs == null)
                return false;

            return
                RoleDataManager.IsGlobalAdmin(
                    GetRoles().Where(r => roleIDs.Contains(r.ID)));
        }

        /// <summary>
        /// The Administrator type is enough. Otherwise the permissions of all roles are merged, and
        /// the result is true only when EditTenants has ScopeType Public.
        /// </summary>
        public static Boolean IsGlobalAdmin(IEnumerable<RoleBasicInfo> roles)
        {
            if (roles == null || !roles.Any())
                return false;

            if (roles.Any(r => r.Type == RoleTypes.Administrator))
                return true;

            var permissions =
                RoleDataManager.GetRolePermissions(roles);
            if (permissions == null)
                return false;

            return permissions.Any(p =>
                p.Permission == PermissionTypes.EditTenants
                && p.ScopeType == ScopeTypes.Public);
        }

        #endregion GeneralMethods

        #region Defaults

        /// <summary>
        /// The Site entity is kept across contexts and calls and is replaced only when it is null
        /// or bForceRefresh is true.
        /// </summary>
        private static Site DefaultSite { get; set; }

        /// <summary>
        ///     Gets the ID of the default Site/company
        /// </summary>
        /// <param name="context"></param>
        /// <param name="bForceRefresh"></param>
        /// <returns></returns>
        public static Int32? GetDefaultSiteID(MMEADataContext context,
            Boolean bForceRefresh = false)
        {
            // The first site whose Options equal exactly 1; when there is none the property stays
            // null, so the next call queries again.
            if ((RoleDataManager.DefaultSite == null) || (bForceRefresh))
                RoleDataManager.DefaultSite =
                    context.Sites.FirstOrDefault(t => t.Options == 1);

            return RoleDataManager.DefaultSite != null
                ? RoleDataManager.DefaultSite.ID
                : (Int32?)null;
        }

        /// <summary>
        ///     Gets the user's Site ID.
        /// </summary>
        /// <param name="nProfileID"></param>
        /// <returns></returns>
        public static Int32? GetUserSiteID(Int32 nProfileID)
        {
            using (MMEADataContext context = RoleDataManager.GetDataContext())
            {
                return RoleDataManager.GetUserSiteID(context, nProfileID);
            }
        }

        /// <summary>
        ///     Gets the user Site ID
        /// </summary>
        /// <param name="context"></param>
        /// <param name="nProfileID"></param>
        /// <returns></returns>
        public static Int32? GetUserSiteID(MMEADataContext context,
            Int32? nProfileID)
        {
            // The profile's first Site-type scope row; a null profile ID skips the query.
            ProfileScope profileScopes =
                nProfileID.HasValue
                    ? context.ProfileScopes.FirstOrDefault(ps =>
                        ps.EntityID        ==
                        nProfileID.Value &&
                        ps.ScopeType ==
                        (Int32)ScopeTypes.Site)
                    : null;
            // Without a site of its own the profile falls back to the default site ID, which is
            // null when there is no default site.
            return profileScopes != null
                ? profileScopes.ScopeID
                : RoleDataManager.GetDefaultSiteID(context);
        }

        #endregion Defaults

        #endregion

        #region Embedded class

        /// <summary>
        /// Outcome of ValidateRoles. The constructor creates all three lists, so they are non-null
        /// until a caller sets them; Insert holds RoleInfo objects from GetRole.
        /// </summary>
        public class ValidateRolesResult
        {
            public ValidateRolesResult()
            {
                Delete = new List<RoleBasicInfo>();
                Insert = new List<RoleBasicInfo>();
                Update = new List<RoleBasicInfo>();
            }

            public List<RoleBasicInfo> Delete { get; set; }

            public List<RoleBasicInfo> Insert { get; set; }

            public List<RoleBasicInfo> Update { get; set; }
        }

        #endregion Embedded class
    }
}
