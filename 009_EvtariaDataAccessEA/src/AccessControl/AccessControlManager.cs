/*
 * Reads and writes access control items (each a record holding a resource type and a UTC creation
 * time) and their access control list entries, each of which binds an account type and account id
 * to a permission integer. Every public method opens its own data context from GetDataContext,
 * works in it and disposes it. Internal overloads take the caller's context so their writes can
 * share a larger unit of work. Reads are either unscoped or, for non-GSA callers, limited by a
 * tenant table function. Write methods update an existing entry with the same item, account type
 * and account rather than adding a second one.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.AccessControl
{
    public class AccessControlManager : BaseDataManager
    {
        public static AccessControlItem GetAccessItem(int nAccessItemID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Returns null when no item has this id.
                return dataContext.AccessControlItems.Where(item => item.ID == nAccessItemID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Unscoped query: every entry for the item, whatever tenant the account belongs to;
        /// GetPermissionsQuery picks it for GSA callers.
        /// </summary>
        internal static Func<MMEADataContext,int, IQueryable<AccessControlList>> GetAccessControlListsQuerySystem
            = (MMEADataContext context, int accessItemId) =>
                context.AccessControlLists.Where(p => p.AccessControlItemID == accessItemId);

        /// <summary>
        /// Joins the entries to the ids returned by fn_GetEntityIdsOfSameTenant for the user, so
        /// entries whose AccountID is not among them drop out; an entry appears once per matching
        /// row the function returns.
        /// </summary>
        internal static Func<MMEADataContext, int, int, IQueryable<AccessControlList>> GetAccessControlListsQueryTenant
            = (MMEADataContext context, int userId, int accessItemId) =>
                context.AccessControlLists
                // get all entities allowed to see
                .Join(context.fn_GetEntityIdsOfSameTenant(userId, 1, 1), p => p.AccountID, t => t.EntityID, (p, t) => new { p, t })
                .Where(h => h.p.AccessControlItemID == accessItemId)
                .Select(h => h.p);

        /// <summary>
        /// Same tenant filter, but the function is also given the entity id and its type, cast to a
        /// nullable int, so the visible set can depend on that entity.
        /// </summary>
        internal static Func<MMEADataContext, int, int, EntityTypes, int, IQueryable<AccessControlList>> GetAccessControlListsQueryTenant2
            = (MMEADataContext context, int userId, int entityId, EntityTypes entityType, int accessItemId) =>
                context.AccessControlLists
                // get all entities allowed to see
                .Join(context.fn_GetEntityIdsOfSameTenant2(userId, entityId, (int?)entityType, 1), p => p.AccountID, t => t.EntityID, (p, t) => new { p, t })
                .Where(h => h.p.AccessControlItemID == accessItemId)
                .Select(h => h.p);

        public static int InsertAccessItem(ResourceType resourceType)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                return InsertAccessItem(dataContext, resourceType);
            }
        }

        /// <summary>
        /// Inserts and commits at once; the returned ID is read only after SubmitChanges, which is
        /// when the context fills in values the database assigns on insert.
        /// </summary>
        internal static int InsertAccessItem(MMEADataContext dataContext, ResourceType resourceType)
        {
            // Checked before anything is queued, so a null context fails with a named argument
            // instead of a null reference further down.
            if (dataContext == null)
            {
                throw new ArgumentNullException(nameof(dataContext), "Can't insert access item. Data context is NULL.");
            }

            AccessControlItem item = new AccessControlItem()
            {
                ResourceType = (int)resourceType, 
	            Created = DateTime.UtcNow
            };

			dataContext.AccessControlItems.InsertOnSubmit(item);
			dataContext.SubmitChanges();

			return item.ID;
		}

        public static void DeleteAccessItems(System.Collections.Generic.List<int> listItemIds)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                DeleteAccessItems(dataContext, listItemIds);
            }
        }

        internal static void DeleteAccessItems(MMEADataContext dataContext, System.Collections.Generic.List<int> listItemIds)
        {
            // Entries pointing at the items are queued with the items themselves and both go out
            // in one SubmitChanges, so no entry is left referring to a removed item; ids that
            // match nothing are ignored, and an empty list deletes nothing.
            dataContext.AccessControlLists.DeleteAllOnSubmit(dataContext.AccessControlLists.Where(c => listItemIds.Contains(c.AccessControlItemID)));
            dataContext.AccessControlItems.DeleteAllOnSubmit(dataContext.AccessControlItems.Where(c => listItemIds.Contains(c.ID)));
            dataContext.SubmitChanges();

        }

        public static int InsertPermission(int accessItemId, AccountType accountType, int accountId, int permissions)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Upsert keyed on item, account type and account. Calling it twice for the same
                // key with permissions 3 and then 7 leaves one entry holding 7, and both calls
                // return that entry's id.
                AccessControlList acl = dataContext.AccessControlLists.Where(p => p.AccessControlItemID == accessItemId && p.AccountType == (int)accountType && accountId.Equals(p.AccountID)).FirstOrDefault();
                if (acl != null)
                {
                    acl.Permission = permissions;
                    dataContext.SubmitChanges();
                    return acl.ID;
                }
                else
                {
                    acl = new AccessControlList()
                    {
                        AccessControlItemID = accessItemId,
                        AccountType = (int)accountType,
                        AccountID = accountId,
                        Permission = permissions
                    };
                    dataContext.AccessControlLists.InsertOnSubmit(acl);
                    dataContext.SubmitChanges();
                    // The new entry's id is read after SubmitChanges, like the item id in
                    // InsertAccessItem.
                    return acl.ID;
                }
            }
        }


        public static void InsertPermissions(int nAccessItemId, AccountType accountType, System.Collections.Generic.IEnumerable<string> listAccountNames, int nPermission)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Names are resolved by PROFNAME only; a name with no profile adds nothing, and a
                // name shared by several profiles yields all their ids.
                System.Collections.Generic.List<int> listProfileIDs = dataContext.MMPROFILEs.Where(p => listAccountNames.Contains(p.PROFNAME)).Select(p => p.ID).ToList();
                // The query runs when the loop starts, so removing ids from the list inside the
                // loop does not change which rows it returns. Each profile that already has an
                // entry is updated and taken out of the list, leaving only ids that need a new
                // entry. Example: ids 5 and 9 where only 5 has an entry give one update and one
                // insert.
                foreach (AccessControlList acl in dataContext.AccessControlLists.Where(p => (p.AccessControlItemID == nAccessItemId) && (p.AccountType == (int)accountType) && listProfileIDs.Contains(p.AccountID)))
                {
                    acl.Permission = nPermission;
                    listProfileIDs.Remove(acl.AccountID);
                }
                foreach (int nProfileID in listProfileIDs)
                {
                    dataContext.AccessControlLists.InsertOnSubmit(new AccessControlList()
                    {
                        AccessControlItemID = nAccessItemId,
                        AccountType = (int)accountType,
                        AccountID = nProfileID,
                        Permission = nPermission
                    });
                }
                // All updates and inserts are committed together in one SubmitChanges.
                dataContext.SubmitChanges();
            }
        }

        public static void InsertPermission(int nAccessItemId, AccountType accountType, string strAccountName, int nPermission)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Resolves the account by PROFNAME; if several profiles share the name, the first
                // one the database returns is used.
                int nProfileID = dataContext.MMPROFILEs.Where(p => strAccountName.Equals(p.PROFNAME)).Select(p => p.ID).FirstOrDefault();
                // Looks for an entry with the same item, account type and profile so the grant is
                // updated instead of duplicated.
                AccessControlList existingAcl = dataContext.AccessControlLists.Where(p => (p.AccessControlItemID == nAccessItemId) && (p.AccountType == (int)accountType) && nProfileID.Equals(p.AccountID)).FirstOrDefault();
                if (existingAcl != null)
                {
                    existingAcl.Permission = nPermission;
                    dataContext.SubmitChanges();
                    return;
                }
                dataContext.AccessControlLists.InsertOnSubmit(new AccessControlList()
                {
                    AccessControlItemID = nAccessItemId,
                    AccountType = (int)accountType,
                    AccountID = nProfileID,
                    Permission = nPermission
                });
                dataContext.SubmitChanges();
            }
        }

        public static void InsertPermissionFullname(int nAccessItemId, AccountType accountType, string strFullName, int nPermission)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Matches the text against either PROFNAME or ADRNAME, so a display name works as
                // well as a profile name; the first match wins.
                int nProfileID = dataContext.MMPROFILEs.Where(p => strFullName.Equals(p.PROFNAME) || strFullName.Equals(p.ADRNAME)).Select(p => p.ID).FirstOrDefault();

                AccessControlList existingAcl = dataContext.AccessControlLists.Where(p => (p.AccessControlItemID == nAccessItemId) && (p.AccountType == (int)accountType) && nProfileID.Equals(p.AccountID)).FirstOrDefault();
                if (existingAcl != null)
                {
                    existingAcl.Permission = nPermission;
                    dataContext.SubmitChanges();
                    return;
                }

                dataContext.AccessControlLists.InsertOnSubmit(new AccessControlList()
                {
                    AccessControlItemID = nAccessItemId,
                    AccountType = (int)accountType,
                    AccountID = nProfileID,
                    Permission = nPermission
                });

                dataContext.SubmitChanges();
            }
        }

        public static void DeletePermissions(System.Collections.Generic.List<int> listPermissionIds)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                DeletePermissions(dataContext, listPermissionIds);
            }
        }

        internal static void DeletePermissions(MMEADataContext dataContext, System.Collections.Generic.List<int> listPermissionIds)
        {
            // Deletes by entry id rather than by item, queued together and committed in one
            // SubmitChanges.
            dataContext.AccessControlLists.DeleteAllOnSubmit(dataContext.AccessControlLists.Where(p => listPermissionIds.Contains(p.ID)));
            dataContext.SubmitChanges();
        }

        public static void DeletePermission(int nPermissionId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // An id with no entry is a no-op rather than an error.
                if (dataContext.AccessControlLists.Where(p => nPermissionId.Equals(p.ID)).FirstOrDefault() != null)
                {
                    dataContext.AccessControlLists.DeleteOnSubmit(dataContext.AccessControlLists.Where(p => nPermissionId.Equals(p.ID)).FirstOrDefault());
                    dataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Update an existing access control list entry
        /// </summary>
        /// <param name="nPermissionId">ACL Id</param>
        /// <param name="nPermission">new list of permissions</param>
        public static void UpdatePermission(int nPermissionId, int nPermission)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // An id with no entry is left alone and nothing is committed.
                AccessControlList currentAcl = dataContext.AccessControlLists.Where(p => p.ID == nPermissionId).FirstOrDefault();
                if (currentAcl != null)
                {
                    currentAcl.Permission = nPermission;
                    dataContext.SubmitChanges();
                }
            }
        }

        public static bool HasPermissions(int nAccessItemId, int iAccountID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Matches on item and account id only; the account type is not compared.
                return dataContext.AccessControlLists.Any(p => (p.AccessControlItemID == nAccessItemId && p.AccountID == iAccountID));
            }
        }

		/// <summary>
		/// All entries for the item with no tenant scoping; GetPermissions(int) materializes it.
		/// </summary>
		private static IQueryable<AccessControlList> GetPermissionsQuery(MMEADataContext dataContext, int nAccessItemId)
		{
			return dataContext.AccessControlLists.Where(p => p.AccessControlItemID == nAccessItemId);
		}

        private class ACLInfo
        {
            public int ID { get; set; }
            public DateTime? LastTimestamp { get; set; }
            public int ExecutionCount { get; set; }
        }

        private static IQueryable<AccessControlList> GetPermissionsQuery(MMEADataContext context, int userId, bool isGSA, int accessItemId)
        {
            // Non-GSA callers only see entries whose accounts the tenant function returns for
            // them; GSA callers see every entry for the item.
            if (!isGSA)
            {
                return GetAccessControlListsQueryTenant(context, userId, accessItemId);
            }
            else
            {
                return GetAccessControlListsQuerySystem(context, accessItemId);
            }
        }

        private static IQueryable<AccessControlList> GetPermissionsQuery(MMEADataContext context, 
            int userId, bool isGSA, int entityId, EntityTypes entityType, int accessItemId)
        {
            // Same choice as the overload above, but the tenant filter also receives the entity
            // and its type.
            if (!isGSA)
            {
                return GetAccessControlListsQueryTenant2(context, userId, entityId, entityType, accessItemId);
            }
            else
            {
                return GetAccessControlListsQuerySystem(context, accessItemId);
            }
        }

            public static System.Collections.Generic.List<AccessControlList> GetPermissions(int nAccessItemId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // ToList runs the query before the context is disposed, so the caller gets loaded
                // objects.
                return GetPermissionsQuery(dataContext, nAccessItemId).ToList();
            }
        }

        public static AccessControlList GetPermission(int nProfileID, int nAccessItemId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Returns null when the account has no entry for the item; the account type is not
                // compared.
                return dataContext.AccessControlLists.Where(p => p.AccessControlItemID == nAccessItemId && p.AccountID == nProfileID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Get the profile names that are not already bound to a privilege so that the current client can use them in other privileges.
        /// </summary>
        /// <param name="nAccessItemId">the acces control item id</param>
        /// <param name="strFilterText">the filter text</param>
        /// <param name="nAmount">the filter count</param>
        /// <returns>An enumerable of profile names.</returns>
        [Obsolete("Use GetAvailableOwnerNames")]
        public static System.Collections.Generic.IEnumerable<string> GetProfileNamesWithoutPermission(int nAccessItemId, string strFilterText, int nAmount)
        {

            using (MMEADataContext context = GetDataContext())
            {
                // Finds profiles whose profile or display name contains the text, drops those
                // already holding an entry for the item (of any account type), and returns display
                // names. The display name is ADRNAME unless it is null or empty, then PROFNAME:
                // ADRNAME "" with PROFNAME "x" gives "x". Results are sorted by that name and cut
                // to nAmount.
                return 
                    (from uP in context.MMPROFILEs 
                      where (uP.PROFNAME.Contains(strFilterText) || (uP.ADRNAME.Contains(strFilterText)))
                      select new { uP, acl = from p in context.AccessControlLists where p.AccessControlItemID == nAccessItemId && p.AccountID == uP.ID select p.AccountID})
                     .Where(candidate => !candidate.acl.Contains(candidate.uP.ID))
                     .Select(candidate => candidate.uP)
                     .OrderBy(uP => (((uP.ADRNAME == null) || (uP.ADRNAME == "")) ? (uP.PROFNAME) : (uP.ADRNAME)))
                     .Select(uP => (((uP.ADRNAME == null) || (uP.ADRNAME == "")) ? (uP.PROFNAME) : (uP.ADRNAME)))
                    .Take(nAmount).ToList();
            }
        }




        public static System.Collections.Generic.IEnumerable<string> GetAvailableOwnerNames(int userId, bool isGSA, int accessItemId, string filterText, int take, int[] tenantIds)
        {
            using (var context = GetDataContext())
            {
                // Still a query here, not a list; only profile-type entries count as existing
                // owners, and the query is folded into the one below.
                var ownerIds = (from p in context.AccessControlLists where p.AccessControlItemID == accessItemId && p.AccountType == (int)AccountType.Profile select p.AccountID);

                // GSA callers are scoped system-wide, everyone else to their tenant.
                ScopeTypes scope = isGSA ? ScopeTypes.System : ScopeTypes.Tenant;
                // The starting set of candidates comes from UserDataManager.GetProfilesQuery for
                // this user, scope and tenant ids.
                var initiallyAvailableOwners = UserDataManager.GetProfilesQuery(context, userId, scope, tenantIds, isGSA);

                // Removes profiles that already own an entry for the item, so each name offered
                // can still be given a new grant.
                var excludingOwners = from p in initiallyAvailableOwners
                               where !ownerIds.Any(oId => oId == p.ID)
                               select p;

                // A null or empty filter applies no text filter, so the first take names of all
                // available owners come back.
                if (!string.IsNullOrEmpty(filterText))
                {
                    excludingOwners = excludingOwners.Where(p => p.PROFNAME.Contains(filterText) || (p.ADRNAME.Contains(filterText)));
                }

                // Same display-name rule as GetProfileNamesWithoutPermission: ADRNAME if it is
                // set, else PROFNAME, sorted by that value; ToList runs the whole composed query
                // before the context closes.
                return (from uP in excludingOwners
                        .OrderBy(uP => (((uP.ADRNAME == null) || (uP.ADRNAME == "")) ? (uP.PROFNAME) : (uP.ADRNAME)))
                        select (((uP.ADRNAME == null) || (uP.ADRNAME == "")) ? (uP.PROFNAME) : (uP.ADRNAME)))
                        .Take(take)
                        .ToList();
            }
        }

        public static bool IsAvailableOwner(int userId, bool isGSA, int ownerId, int[] tenantIds)
        {
            using (var context = GetDataContext())
            {
                ScopeTypes scope = isGSA ? ScopeTypes.System : ScopeTypes.Tenant;
                var initiallyAvailableOwners = UserDataManager.GetProfilesQuery(context, userId, scope, tenantIds, isGSA);

                // True when the owner id is in the same starting set that GetAvailableOwnerNames
                // draws from; the item's existing entries are not checked here.
                return (from p in initiallyAvailableOwners
                        where p.ID == ownerId
                        select p)
                        .Any();
            }
        }

        /// <summary>
        /// The permissions on the entity that the user may see, as GetPermissionsCount counts them,
        /// each with the profile it is granted to; a page of them when a start and a count are
        /// given.
        /// </summary>
        public static System.Collections.Generic.List<AccessControlListOverviewInfo> GetPermissions(int userId, bool isGSA, int entityId, EntityTypes entityType, int accessItemId, int? nStartRowIndex, int? nMaximumRows)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Sorting by account id gives the pages a fixed order before Skip and Take.
                // Example: start 20 with 10 rows returns the 21st to 30th entries in that order.
                IQueryable<AccessControlList> query = GetPermissionsQuery(dataContext, userId, isGSA, entityId, entityType, accessItemId).OrderBy(acl => acl.AccountID);
                // Either value may be null: no start means no skip, and no maximum means every
                // remaining row.
                if (nStartRowIndex.HasValue)
                    query = query.Skip(nStartRowIndex.Value);
                if (nMaximumRows.HasValue)
                    query = query.Take(nMaximumRows.Value);

                var result = new System.Collections.Generic.List<AccessControlListOverviewInfo>();
                // The page is loaded first, then each entry's profile is looked up by AccountID
                // with one extra query per entry; FirstOrDefault passes null to FromMMPROFILE when
                // no profile has that id.
                foreach (AccessControlList acl in query.ToList())
                {
                    result.Add(new AccessControlListOverviewInfo
                    {
                        AccessControlList = acl,
                        Profile = Profiles.Profile.FromMMPROFILE(dataContext.MMPROFILEs.FirstOrDefault(p => p.ID == acl.AccountID))
                    });
                }
                return result;
            }
        }

        public static int GetPermissionsCount(int userId, bool isGSA, int entityId, EntityTypes entityType, int accessItemId)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				// Counts the same scoped query without paging, so it gives the total that the
				// paged GetPermissions pages through.
				return GetPermissionsQuery(dataContext, userId, isGSA, entityId, entityType, accessItemId).Count();
			}
		}

		public static bool PermissionExists(int nAccessItemId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // True if the item has at least one entry for any account.
                return dataContext.AccessControlLists.Any(a => a.AccessControlItemID == nAccessItemId);
            }
        }
    }
}
