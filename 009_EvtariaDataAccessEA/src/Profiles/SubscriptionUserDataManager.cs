/*
 * Reads and writes subscription users through a LINQ to SQL data context, with every public method
 * opening its own context for one call. Read paths go through GetQuery, which picks a base query
 * from the caller's scope and kind (subscription user or manager), then optionally adds search,
 * ordering and paging before counting, projecting or testing membership. Writes copy UserInfo,
 * Profile or entity fields onto a tracked SubscriptionUser and submit. Insert runs several steps
 * in order: store the user, grant a default site scope if one exists, then set the password hash
 * by user name.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Configuration;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.Profiles
{
    public class SubscriptionUserDataManager : BaseDataManager
    {
        /// <summary>
        /// Yields the subscription users whose IDs appear among the entity IDs of type
        /// SubscriptionUser linked to the given user's tenants; the join keeps a user only when its
        /// ID matches one of those IDs.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<SubscriptionUser>> GetSubscriptionUsersQueryTenant = (context, userId) =>
            context.SubscriptionUsers.Join(
                TenantDataManager.QueryEntityIdsOfUser(context, userId, EntityTypes.SubscriptionUser),
                su => su.ID,
                tuId => tuId,
                (su, tuId) => su
            );

        private static readonly Func<MMEADataContext, int, IQueryable<SubscriptionUser>> GetSubscriptionUsersQuerySelf = (context, subUserId) =>
            context.SubscriptionUsers.Where(su => su.ID == subUserId);

        /// <summary>
        /// Builds an ID query for four cases. With includeSubUsersWithoutTenants and no tenant IDs,
        /// only users with no SubscriptionUser tenant-entity row are returned. With the flag and
        /// tenant IDs, those users are unioned with the tenants' users. Without the flag, given
        /// tenant IDs return just the tenants' users, and no tenant IDs return nothing.
        /// </summary>
        internal static readonly Func<MMEADataContext, int[], bool, IQueryable<int>> GetSubscriptionUserIdsQueryTenants = (context, tenantIds, includeSubUsersWithoutTenants) =>
        {
            var tenantEntityIds = TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.SubscriptionUser, tenantIds);

            if (includeSubUsersWithoutTenants)
            {
                // A user counts as tenant-less when no TenantEntities row of type SubscriptionUser
                // carries its ID.
                var subUsersWithoutTenants =
                    context.SubscriptionUsers.
                    Select(f => new { f, feIds = context.TenantEntities.Where(te => te.EntityType == (int)EntityTypes.SubscriptionUser).Select(te => te.EntityID) }).
                    Where(x => !x.feIds.Any(feID => feID == x.f.ID)).
                    Select(h => h.f.ID);

                return (tenantIds == null || !tenantIds.Any()) ? subUsersWithoutTenants : tenantEntityIds.Union(subUsersWithoutTenants);
            }
            else
            {
                // Where(f => false) gives an empty result that is still a context query of the
                // same element type, so callers can compose it like the other branches.
                return (tenantIds == null || !tenantIds.Any()) ? context.SubscriptionUsers.Where(f => false).Select(f => f.ID) : tenantEntityIds;
            }
        };

        /// <summary>
        /// Maps scope to a base query. A subscription user may see only itself (Self); any other
        /// account sees users of its tenants (Tenant) or all users (Site). Scopes not listed for
        /// that kind of caller throw UnsupportedScopeException.
        /// </summary>
        private static IQueryable<SubscriptionUser> GetQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isSubUser)
        {
            if (context == null)
            {
                throw new ArgumentNullException("Data context is null.");
            }

            if (isSubUser)
            {
                switch (scope)
                {
                    case ScopeTypes.None:
                    case ScopeTypes.No:
                        // An empty in-memory queryable lets callers still apply Count, Any or
                        // Where without touching the database.
                        return new List<SubscriptionUser>().AsQueryable();
                    case ScopeTypes.Self:
                        return GetSubscriptionUsersQuerySelf(context, userId);
                    default:
                        throw new UnsupportedScopeException(scope);
                }
            }
            else
            {
                switch (scope)
                {
                    case ScopeTypes.None:
                    case ScopeTypes.No:
                        return new List<SubscriptionUser>().AsQueryable();
                    case ScopeTypes.Tenant:
                        return GetSubscriptionUsersQueryTenant(context, userId);
                    case ScopeTypes.Site:
                        return context.SubscriptionUsers;
                    default:
                        throw new UnsupportedScopeException(scope);
                }
            }
        }

        /// <summary>
        /// Adds filtering and paging to the scoped query; an empty or null search skips filtering
        /// entirely.
        /// </summary>
        private static IQueryable<SubscriptionUser> GetQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isSubUser, string search, int? skip = null, int? take = null)
        {
            if (context == null)
            {
                throw new ArgumentNullException("Data context is null.");
            }

            var query = GetQuery(context, userId, scope, isSubUser);

            // Filter by the search pattern
            if (!string.IsNullOrEmpty(search))
            {
                // Both sides are lowercased so the match ignores case, e.g. "SMI" finds a user
                // named "Smith".
                search = search.ToLower();
                // Contact addresses only match when they have no Device attached.
                query = query.Where(p => p.Name.ToLower().Contains(search) ||
                                         p.UserName.ToLower().Contains(search) ||
                                         p.EmailAddress.ToLower().Contains(search) ||
                                         p.FaxNumber.ToLower().Contains(search) ||
                                         p.MobileNumber.ToLower().Contains(search) ||
                                         p.PagerNumber.ToLower().Contains(search) ||
                                         p.PhoneNumber.ToLower().Contains(search) ||
                                         p.SubscriptionUserContactAddresses.Any(ca => (ca.Device == null && ca.Address.ToLower().Contains(search))));
            }

            // Ensure that they are in alphabetical order
            query = query.OrderBy(p => p.Name);

            // If applicable, set the skipping amount
            if (skip.HasValue) query = query.Skip(skip.Value);

            // If applicable, set the take amount
            if (take.HasValue) query = query.Take(take.Value);

            return query;
        }

        /// <summary>
        /// Counts the scoped, searched users; no paging is passed, so the count covers every match.
        /// </summary>
        public static int GetCount(int userId, ScopeTypes scope, bool isSubUser, string search = null)
        {
            using (var context = GetDataContext())
            {
                return GetQuery(context, userId, scope, isSubUser, search).Count();
            }
        }

        /// <summary>
        ///     Gets the user infos
        /// </summary>
        /// <param name="userId">The ID of the actualy logged in user</param>
        /// <param name="isSubUser">the userId is a ID of a subscription user</param>
        /// <param name="skip">Defaults to Null</param>
        /// <param name="take">Defaults to Null</param>
        public static List<UserInfo> GetUserInfos(int userId, ScopeTypes scope, bool isSubUser, string search = null, int? skip = null, int? take = null)
        {
            using (var context = GetDataContext())
            {
                // Paging and search are applied in the query, and each row is then projected
                // without loading addresses.
                return GetQuery(context, userId, scope, isSubUser, search, skip, take).Select(su => su.ToUserInfo(false)).ToList();
            }
        }

        /// <summary>
        /// Looks up one user by ID and converts it, loading addresses only when bLoadAdresses is
        /// true.
        /// </summary>
        public static UserInfo GetUserInfo(int subUserId, bool bLoadAdresses)
        {
            using (var context = GetDataContext())
            {
                var user = context.SubscriptionUsers.Where(su => su.ID == subUserId).FirstOrDefault();

                return user.ToUserInfo(bLoadAdresses);
            }
        }

        /// <summary>
        /// True when the subscription user with ID teamId lies within the caller's scope.
        /// </summary>
        public static bool IsSubscriptionUserAvailableFor(int teamId, int userID, ScopeTypes scope, bool isSubUser)
        {
            using (var context = GetDataContext())
            {
                return GetQuery(context, userID, scope, isSubUser).Any(t => t.ID == teamId);
            }
        }

        /// <summary>
        /// Returns the subset of userIds that the manager's scope covers; IDs outside the scope or
        /// not present are dropped.
        /// </summary>
        public static List<int> GetSubscriptionUserIdsAvailableFor(int managerID, ScopeTypes scope, bool isSubUser, IEnumerable<int> userIds)
        {
            using (var context = GetDataContext())
            {
                return GetQuery(context, managerID, scope, isSubUser).
                    Where(p => userIds.Contains(p.ID)).Select(p => p.ID).
                    ToList();
            }
        }

        /// <summary>
        /// Returns the new user's ID from UpdatePWD, or -1 if no user with that name is found
        /// there.
        /// </summary>
        public static int Insert(UserInfo userInfo)
        {
            using (var context = GetDataContext())
            {
                var user = new SubscriptionUser();

                // Copies the UserInfo fields onto the new entity before it is stored.
                Update(ref user, userInfo);
                // Starts with an empty password field; the hashed value is written by UpdatePWD at
                // the end.
                user.Password = string.Empty;

                if (!string.IsNullOrEmpty(userInfo.MediaChain))
                    user.MediaChain = userInfo.MediaChain;

                // Unlike Update, the time zone is always resolved here, even when TimeZoneID is
                // empty.
                user.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, userInfo.TimeZoneID, true);

                context.SubscriptionUsers.InsertOnSubmit(user);
                // The scope below is built from user.ID, so the user is submitted first.
                context.SubmitChanges();

                var defaultSiteId = RoleDataManager.GetDefaultSiteID(context, false);
                // When no default site ID is returned, the user gets no site scope.
                if (defaultSiteId != null)
                {
                    EntityScopeDataManager.AddScope<SubscriptionUserScope>(context, new EntityScope(user.ID, ScopeTypes.Site, defaultSiteId.Value));
                    context.SubmitChanges();
                }
            }

            // Sets the password to the hash of an empty string, finding the user by userInfo.Name,
            // which Update copied into UserName.
            return UpdatePWD(userInfo.Name, string.Empty);
        }

        /// <summary>
        /// Returns false when no user has userInfo.Id; otherwise overwrites its fields and saves.
        /// </summary>
        public static bool Update(UserInfo userInfo)
        {
            using (var context = GetDataContext())
            {
                var user = context.SubscriptionUsers.FirstOrDefault(p => p.ID == userInfo.Id);

                if (user == null)
                {
                    return false;
                }

                Update(ref user, userInfo);

                // An empty TimeZoneID keeps the stored time zone.
                if (!string.IsNullOrEmpty(userInfo.TimeZoneID))
                    user.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, userInfo.TimeZoneID, true);

                context.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Copies UserInfo onto an entity; returns without change if either argument is null.
        /// </summary>
        internal static void Update(ref SubscriptionUser user, UserInfo userInfo)
        {
            if (user == null || userInfo == null)
            {
                return;
            }

            user.ID = userInfo.Id;
            user.UserName = userInfo.Name;
            // Name falls back to the login name when FullName is empty.
            user.Name = string.IsNullOrEmpty(userInfo.FullName) ? userInfo.Name : userInfo.FullName;
            user.Description = userInfo.Description;
            user.Status = (int)userInfo.SubscriptionUserStatus;
            // A missing Options value is stored as 0.
            user.Options = (userInfo.Options.HasValue ? userInfo.Options.Value : 0);
            user.MediaChain = userInfo.MediaChain;

            // Without Addresses the stored e-mail, phone, mobile, pager and fax values stay as
            // they are.
            if (userInfo.Addresses != null)
            {
                user.EmailAddress = userInfo.Addresses.EMail;
                user.MobileNumber = userInfo.Addresses.Mobile;
                user.PhoneNumber = userInfo.Addresses.VoiceWork;
                user.PagerNumber = userInfo.Addresses.Pager;
                user.FaxNumber = userInfo.Addresses.Fax;
            }
        }

        /// <summary>
        /// A null or empty list returns at once, so no context is opened.
        /// </summary>
        public static void DeleteSubscriptionUsers(IEnumerable<int> listIDs)
        {
            if (listIDs == null || !listIDs.Any())
            {
                return;
            }

            using (var context = GetDataContext())
            {
                // Deletes every user whose ID is in the list; IDs with no row are ignored.
                var list = context.SubscriptionUsers.Where(u => listIDs.Contains(u.ID));
                context.SubscriptionUsers.DeleteAllOnSubmit(list);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns null for a null or empty name, otherwise the first user with that exact UserName
        /// or null.
        /// </summary>
        public static SubscriptionUser GetByUsername(string strUsername)
        {
            if (string.IsNullOrEmpty(strUsername))
            {
                return null;
            }

            using (var context = GetDataContext())
            {
                var user = from p in context.SubscriptionUsers where p.UserName == strUsername select p;

                return user.FirstOrDefault();
            }
        }

        public static int GetCount()
        {
            return ExecuteNonTableLocking(context => context.SubscriptionUsers.Count());
        }

        public static SubscriptionUser GetById(int iID)
        {
            using (var context = GetDataContext())
            {
                var user = from p in context.SubscriptionUsers where p.ID == iID select p;

                return user.FirstOrDefault();
            }
        }

        public static SubscriptionUser GetByEmail(string email)
        {
            using (var context = GetDataContext())
            {
                var user = from p in context.SubscriptionUsers where p.EmailAddress == email select p;

                return user.FirstOrDefault();
            }
        }

        /// <summary>
        /// Copies every property except ID from the given entity onto the stored one; if no stored
        /// row matches, the submit has nothing to save.
        /// </summary>
        public static void Update(SubscriptionUser user)
        {
            using (var context = GetDataContext())
            {
                var profile = context.SubscriptionUsers.Where(p => p.ID == user.ID).FirstOrDefault();
                if (profile != null)
                {
                    LinqHelper.CopyProperties(user, profile, "ID");
                }

                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Like GetByUsername, but requires the Synchronized bit to be set in Status; a null Status
        /// never matches.
        /// </summary>
        public static SubscriptionUser GetADSubscriptionUserByUsername(string strUsername)
        {
            if (string.IsNullOrEmpty(strUsername))
            {
                return null;
            }

            using (var context = GetDataContext())
            {
                // The bitwise AND keeps only the Synchronized bit, so other status bits may be set
                // as well.
                var user = from p in context.SubscriptionUsers where p.UserName == strUsername && p.Status != null && ((int)p.Status & (int)SubscriptionUserStatus.Synchronized) == (int)SubscriptionUserStatus.Synchronized select p;

                return user.FirstOrDefault();
            }
        }

        /// <summary>
        /// Falls back to UserName only when Name is null; an empty Name is returned as is.
        /// </summary>
        public static string GetFullnameByUsername(string strName)
        {
            using (var context = GetDataContext())
            {
                return (from p in context.SubscriptionUsers where p.UserName == strName select p.Name == null ? p.UserName : p.Name).FirstOrDefault();
            }
        }

        /// <summary>
        /// Unlike GetFullnameByUsername, an empty Name also falls back to UserName.
        /// </summary>
        public static string GetFullname(int nProfileId)
        {
            using (var context = GetDataContext())
            {
                return (from p in context.SubscriptionUsers where p.ID == nProfileId select string.IsNullOrEmpty(p.Name) ? p.UserName : p.Name).FirstOrDefault();
            }
        }

        /// <returns> Returns -1 in case of "No Match"; else the ID of the subscription user</returns>
        public static int UpdatePWD(string strUsername, string strPWD)
        {
            using (var context = GetDataContext())
            {
                // Matches the user by UserName and takes the first match.
                var user = context.SubscriptionUsers.FirstOrDefault(p => p.UserName.Equals(strUsername));
                if (user == null)
                {
                    return -1;
                }

                // The hash is computed from the user's ID and the plain password, so the ID must
                // be known before the password is set.
                user.Password = CryptHelper.ComputeHash(user.ID, strPWD);
                context.SubmitChanges();

                return user.ID;
            }
        }

        /// <summary>
        /// Stores strPWD into Password as given, without calling ComputeHash; an unknown ID returns
        /// without change.
        /// </summary>
        public static void UpdatePWD(int iID, string strPWD)
        {
            using (var context = GetDataContext())
            {
                var user = context.SubscriptionUsers.Where(p => p.ID == iID).FirstOrDefault();
                if (user == null)
                {
                    return;
                }

                user.Password = strPWD;
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Lets the Profile write its values onto the stored user; returns false when no row has
        /// profile.ID.
        /// </summary>
        public static bool Update(Profile profile)
        {
            using (var context = GetDataContext())
            {
                var user = context.SubscriptionUsers.FirstOrDefault(p => p.ID == profile.ID);
                if (user == null)
                {
                    return false;
                }

                profile.UpdateSubscriptionUser(ref user);
                context.SubmitChanges();
            }

            return true;
        }

        /// <summary>
        /// True only if the user exists and has at least one contact address whose Address is
        /// non-null and non-empty.
        /// </summary>
        public static bool HasContactAddress(int nProfileId)
        {
            return ExecuteNonTableLocking(context =>
            {
                var user = context.SubscriptionUsers.FirstOrDefault(p => p.ID == nProfileId);

                if (user == null)
                {
                    return false;
                }

                return user.SubscriptionUserContactAddresses.Any(a => a.Address != null && a.Address.Length > 0);
            });
        }
    }
}
