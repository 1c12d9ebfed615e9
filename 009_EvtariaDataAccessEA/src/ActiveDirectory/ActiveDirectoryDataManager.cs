/*
 * Keeps a table of directory objects, each row linked to a local object by object type and ID and
 * holding a Guid, distinguished name, name, options, employee ID, security ID and a sync count.
 * The upsert overload that takes a data context only stages an insert or update and never submits.
 * The public wrappers and the batch update open their own context, call that overload and then
 * submit. The removal methods check their inputs and return the items they could not process, and
 * the read helpers give null for ObjectTypes.None. A count of profiles that are not linked to the
 * directory is built from a separate query over profiles.
 */
#region Using Directives

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.ActiveDirectory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Evtaria.Models.Teams;

#endregion

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        #region ActiveDirectoryInfo functions

        /// <summary>
        /// Returns null without opening a context when there is no info or the type is None;
        /// otherwise the staged insert or update is persisted by the SubmitChanges that follows.
        /// </summary>
        public static ActiveDirectoryObject SetActiveDirectoryInfo(ObjectTypes objectType, int? nObjectId,
            ActiveDirectoryInfo adInfo)
        {
            if (adInfo == null || objectType == ObjectTypes.None) return null;

            using (var dc = GetDataContext())
            {
                // The context overload only stages the change, so the submit on the next line is
                // what writes it; the returned entity belongs to a context that is disposed on
                // return.
                var ret = SetActiveDirectoryInfo(dc, objectType, nObjectId, adInfo);
                dc.SubmitChanges();
                return ret;
            }
        }

        /// <summary>
        /// Only Guid and distinguished name are set, yet the update branch copies every field from
        /// the info, so Options, Name, EmployeeID, SecurityId and MemberCount are overwritten with
        /// whatever a fresh ActiveDirectoryInfo holds.
        /// </summary>
        public static ActiveDirectoryObject SetActiveDirectoryInfo(ObjectTypes objectType, int? nObjectId,
            string strObjectGuid, string strDistinguishedName)
        {
            return SetActiveDirectoryInfo(objectType, nObjectId,
                new ActiveDirectoryInfo { Guid = strObjectGuid, DistinguishedName = strDistinguishedName });
        }

        /// <summary>
        /// Stages an insert or update on the given context without submitting, so the caller must
        /// call SubmitChanges; returns null when nothing can be matched or created.
        /// </summary>
        public static ActiveDirectoryObject SetActiveDirectoryInfo(MMEADataContext context, ObjectTypes objectType,
            int? nObjectId, ActiveDirectoryInfo adInfo)
        {
            if (context == null || adInfo == null || objectType == ObjectTypes.None) return null;

            // At least one key is required, because a row with neither Guid nor distinguished name
            // could never be found again by the key lookup.
            if (string.IsNullOrEmpty(adInfo.Guid) && string.IsNullOrEmpty(adInfo.DistinguishedName)) return null;


            // An existing row matches on either Guid or distinguished name, so a changed Guid with
            // an unchanged path (or the reverse) updates the same row instead of inserting a
            // duplicate. An empty key is not compared, and only rows of the same object type
            // match.
            var bHasGuid = !string.IsNullOrEmpty(adInfo.Guid);
            var bHasDistName = !string.IsNullOrEmpty(adInfo.DistinguishedName);
            var adObj =
                context.ActiveDirectoryObjects.FirstOrDefault(
                    o => o.ObjectType == (short)objectType &&
                         ((bHasGuid && o.Guid == adInfo.Guid) ||
                          (bHasDistName && o.DistinguishedName == adInfo.DistinguishedName)));
            // The fallback by local ID runs only when no key matched, so a row already linked to
            // this object gets its Guid and path replaced instead of a second row being inserted
            // for it.
            if (adObj == null && nObjectId != null)
                adObj = context.ActiveDirectoryObjects.FirstOrDefault(o =>
                    o.ObjectType == (short)objectType && o.ObjectID == nObjectId.Value);

            if (adObj == null)
            {
                adObj = new ActiveDirectoryObject
                {
                    ObjectID = nObjectId,
                    ObjectType = (short)objectType,
                    Guid = adInfo.Guid,
                    DistinguishedName = adInfo.DistinguishedName,
                    Options = adInfo.Options,
                    Name = adInfo.Name,
                    EmployeeID = adInfo.EmployeeID,
                    SyncCount = adInfo.MemberCount,
                    SecurityID = adInfo.SecurityId
                };
                // Profile rows always store a sync count of 1, whatever MemberCount the info
                // carries.
                if (objectType == ObjectTypes.Profile || objectType == ObjectTypes.SubscriptionProfile)
                    adObj.SyncCount = 1;
                // The new row is written only when the caller submits the context.
                context.ActiveDirectoryObjects.InsertOnSubmit(adObj);
            }
            else
            {
                // Every field is overwritten, ObjectID included, so a row found by key is
                // re-linked to nObjectId even when that is null.
                adObj.ObjectID = nObjectId;
                adObj.ObjectType = (short)objectType;
                adObj.Guid = adInfo.Guid;
                adObj.DistinguishedName = adInfo.DistinguishedName;
                adObj.Options = adInfo.Options;
                adObj.Name = adInfo.Name;
                adObj.EmployeeID = adInfo.EmployeeID;
                adObj.SecurityID = adInfo.SecurityId;
                if (objectType == ObjectTypes.Profile || objectType == ObjectTypes.SubscriptionProfile)
                    adObj.SyncCount = 1;
                else
                    adObj.SyncCount = adInfo.MemberCount;
            }

            return adObj;
        }


        /// <summary>
        /// Takes the first row for the type and local ID and converts it with
        /// ToActiveDirectoryInfo.
        /// </summary>
        public static ActiveDirectoryInfo GetActiveDirectoryInfo(ObjectTypes objectType, int objectId)
        {
            if (objectType == ObjectTypes.None) return null;
            using (var dc = GetDataContext())
            {
                return dc.ActiveDirectoryObjects.Where(o => o.ObjectType == (short)objectType && o.ObjectID == objectId)
                    .FirstOrDefault().ToActiveDirectoryInfo();
            }
        }

        public static int? GetActiveDirectoryInfoID(ObjectTypes objectType, int objectId)
        {
            if (objectType == ObjectTypes.None) return null;
            using (var dc = GetDataContext())
            {
                // Returns the row's own ID, not the linked ObjectID, or null when no row exists
                // for the type and local ID.
                return dc.ActiveDirectoryObjects.Where(o => o.ObjectType == (short)objectType && o.ObjectID == objectId).FirstOrDefault()?.ID;
            }
        }

        /// <summary>
        /// The projection runs in the query, maps SyncCount to MemberCount and leaves SecurityId
        /// unset.
        /// </summary>
        public static List<ActiveDirectoryInfo> GetActiveDirectoryInfos(ObjectTypes objectType)
        {
            if (objectType == ObjectTypes.None) return null;
            using (var dc = GetDataContext())
            {
                return dc.ActiveDirectoryObjects.Where(info => info.ObjectType == (int)objectType)
                    .Select(info => new ActiveDirectoryInfo
                    {
                        Guid = info.Guid,
                        DistinguishedName = info.DistinguishedName,
                        Name = info.Name,
                        Options = info.Options,
                        EmployeeID = info.EmployeeID,
                        MemberCount = info.SyncCount
                    }).ToList();
            }
        }


        /// <summary>
        /// A null info returns false without touching the database; otherwise the single item goes
        /// through the batch removal with the same optional type filter.
        /// </summary>
        public static bool RemoveActiveDirectoryObject(ObjectTypes? objectType, ActiveDirectoryInfo adInfo)
        {
            if (adInfo == null) return false;
            return RemoveActiveDirectoryObjects(objectType, new List<ActiveDirectoryInfo> { adInfo }).Count > 0;
        }

        /// <summary>
        /// Deletes every row of the type linked to the local ID in one submit; when none match,
        /// nothing is deleted.
        /// </summary>
        public static void RemoveActiveDirectoryObject(ObjectTypes objectType, int nObjectId)
        {
            using (var dc = GetDataContext())
            {
                var items =
                    dc.ActiveDirectoryObjects.Where(
                        o => o.ObjectType == (int)objectType && o.ObjectID == nObjectId);
                dc.ActiveDirectoryObjects.DeleteAllOnSubmit(items);
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// The Guid is compared as its default string form, lowercase with hyphens, so whether rows
        /// stored in another spelling match depends on the database comparison.
        /// </summary>
        public static void RemoveActiveDirectoryObject(ObjectTypes objectType, Guid objectGuid)
        {
            using (var dc = GetDataContext())
            {
                var items =
                    dc.ActiveDirectoryObjects.Where(
                        o => o.ObjectType == (int)objectType && o.Guid == objectGuid.ToString());
                dc.ActiveDirectoryObjects.DeleteAllOnSubmit(items);
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// With no type filter, a matching row of any object type is removed.
        /// </summary>
        public static List<ActiveDirectoryInfo> RemoveActiveDirectoryObjects(
            List<ActiveDirectoryInfo> listADInfos)
        {
            return RemoveActiveDirectoryObjects(null, listADInfos);
        }

        /// <summary>
        /// The returned list holds the inputs that were rejected: null, missing Guid or path, or a
        /// Guid that will not parse. Valid inputs with no matching row are not reported. All
        /// deletes go out in one submit, and if it throws the whole input list comes back. Example:
        /// three infos, one with Guid "x" and one with no row, return just the "x" item.
        /// </summary>
        public static List<ActiveDirectoryInfo> RemoveActiveDirectoryObjects(ObjectTypes? objectType,
            List<ActiveDirectoryInfo> listADInfos)
        {
            List<ActiveDirectoryObject> toDelete = new List<ActiveDirectoryObject>();
            List<ActiveDirectoryInfo> failedItems = new List<ActiveDirectoryInfo>();
            if (listADInfos == null || listADInfos.Count <= 0) return failedItems;

            using (var dc = GetDataContext())
            {
                foreach (var adInfo in listADInfos)
                {
                    // Both keys are required here, unlike the upsert, and a null entry is kept in
                    // the failed list as null.
                    if (adInfo == null || string.IsNullOrEmpty(adInfo.Guid) || string.IsNullOrEmpty(adInfo.DistinguishedName))
                    {
                        failedItems.Add(adInfo);
                    }
                    else
                    {
                        try
                        {
                            // The parsed value is discarded; the constructor is used only to
                            // reject Guid strings that fail to parse.
                            new Guid(adInfo.Guid);
                        }
                        catch (FormatException)
                        {
                            failedItems.Add(adInfo);
                            continue;
                        }

                        // Both Guid and distinguished name must match; only the first matching row
                        // per info is deleted.
                        var adItems =
                            dc.ActiveDirectoryObjects.Where(
                                adItem =>
                                    adItem.Guid.Equals(adInfo.Guid) && adItem.DistinguishedName.Equals(adInfo.DistinguishedName));
                        if (objectType != null)
                        {
                            adItems = adItems.Where(adItem => adItem.ObjectType == (int)objectType);
                        }
                        var adItemDb = adItems.FirstOrDefault();
                        if (adItemDb != null)
                        {
                            toDelete.Add(adItemDb);
                        }
                    }
                }

                // Skips the submit when no row matched.
                if (toDelete.Count > 0)
                {
                    dc.ActiveDirectoryObjects.DeleteAllOnSubmit(toDelete);
                    try
                    {
                        dc.SubmitChanges();
                    }
                    catch (Exception)
                    {
                        return listADInfos;
                    }
                }
            }

            return failedItems;
        }

        /// <summary>
        /// Returns an unexecuted query over the rows of one type, or null when there is no context.
        /// </summary>
        private static IQueryable<ActiveDirectoryObject> GetActiveDirectoryObjectsQuery(
            MMEADataContext context, ObjectTypes objectType)
        {
            if (context == null) return null;
            return context.ActiveDirectoryObjects.Where(adInfo => adInfo.ObjectType == (short)objectType);
        }

        /// <summary>
        /// First row of the type linked to the local ID, or null.
        /// </summary>
        private static ActiveDirectoryObject GetActiveDirectoryObject(MMEADataContext context,
            ObjectTypes objectType, int objectID)
        {
            if (context == null) return null;
            return
                context.ActiveDirectoryObjects.Where(
                    adInfo => adInfo.ObjectType == (short)objectType && adInfo.ObjectID == objectID)
                    .FirstOrDefault();
        }

        private static ActiveDirectoryObject GetActiveDirectoryObjectByLDAPInfos(MMEADataContext context, TeamADInfo teamInfo)
        {
            var strDistName = teamInfo.ActiveDirectory.DistinguishedName;
            var strDistNameLdap = ("LDAP://" + teamInfo.ActiveDirectory.DistinguishedName).ToLower();
            return
                context.ActiveDirectoryObjects.FirstOrDefault(
                    o => o.ObjectType == (int)ObjectTypes.Team &&
                         (o.Guid == teamInfo.ActiveDirectory.Guid ||
                         o.DistinguishedName == strDistName || o.DistinguishedName == strDistNameLdap));
        }

        /// <summary>
        /// Returns the linked local ObjectID, not the row ID, trying the Guid first and the
        /// distinguished name second.
        /// </summary>
        public static int? GetActiveDirectoryObjectId(ObjectTypes objectType,
            ActiveDirectoryInfo adInfo)
        {
            if (objectType == ObjectTypes.None || adInfo == null) return null;

            using (var dc = GetDataContext())
            {
                var adItem =
                    dc.ActiveDirectoryObjects.Where(
                        o => o.ObjectType == (short)objectType && o.Guid == adInfo.Guid)
                        .FirstOrDefault();

                if (adItem != null)
                    return adItem.ObjectID;

                var strDistName = adInfo.DistinguishedName;
                var strDistNameLdap = $"LDAP://{adInfo.DistinguishedName}".ToLower();
                adItem =
                    dc.ActiveDirectoryObjects.Where(
                        o => o.ObjectType == (short)objectType && (o.DistinguishedName == strDistName || o.DistinguishedName == strDistNameLdap))
                        .FirstOrDefault();

                return adItem?.ObjectID;
            }
        }

        /// <summary>
        /// A null object returns false without opening a context.
        /// </summary>
        public static bool UpdateActiveDirectoryObject(
            ActiveDirectoryObject adObject)
        {
            if (adObject == null) return false;
            return UpdateActiveDirectoryObjects(new List<ActiveDirectoryObject> { adObject }).Count > 0;
        }

        /// <summary>
        /// Each entity is turned back into an info and run through the context upsert, so matching
        /// follows its Guid-or-path-or-ID rules. Rejected items go to the failed list. One submit
        /// covers the whole batch, and if it throws every input is returned.
        /// </summary>
        public static List<ActiveDirectoryObject> UpdateActiveDirectoryObjects(
            List<ActiveDirectoryObject> listADObjects)
        {
            var failedItems = new List<ActiveDirectoryObject>();
            if (listADObjects == null || listADObjects.Count <= 0) return failedItems;

            using (var dc = GetDataContext())
            {
                foreach (var adObject in listADObjects)
                {
                    var adInfo = new ActiveDirectoryInfo
                    {
                        Guid = adObject.Guid,
                        DistinguishedName = adObject.DistinguishedName,
                        Name = adObject.Name,
                        Options = adObject.Options,
                        EmployeeID = adObject.EmployeeID,
                        MemberCount = adObject.SyncCount
                    };

                    // The stored short type is cast back to ObjectTypes; a type of None makes the
                    // upsert return null and the item is counted as failed.
                    var ret = SetActiveDirectoryInfo(dc, (ObjectTypes)adObject.ObjectType, adObject.ObjectID, adInfo);
                    if (ret == null)
                        failedItems.Add(adObject);
                }

                try
                {
                    dc.SubmitChanges();
                }
                catch (Exception)
                {
                    return listADObjects;
                }
            }

            return failedItems;
        }

        /// <summary>
        /// Copies each team's member count into the sync count of its directory row and saves all
        /// changes in one submit; teams without directory data are skipped.
        /// </summary>
        public static void UpdateSyncedTeamsCount(List<TeamADInfo> teamInfos, ObjectTypes type)
        {
            if (teamInfos == null) return;
            using (var dc = GetDataContext())
            {
                foreach (var teamInfo in teamInfos)
                {
                    if (teamInfo.ActiveDirectory != null)
                    {
                        ActiveDirectoryObject adItem = null;
                        // Subscription teams are found by their directory keys, plain teams by the
                        // local team ID; for any other type no row is found and nothing changes.
                        if (type == ObjectTypes.SubscriptionTeam)
                        {
                            adItem = GetActiveDirectoryObjectByLDAPInfos(dc, teamInfo);
                        }
                        else if (type == ObjectTypes.Team)
                        {
                            adItem = GetActiveDirectoryObject(dc, ObjectTypes.Team, teamInfo.ID);
                        }

                        if (adItem != null)
                        {
                            adItem.SyncCount = teamInfo.ActiveDirectory.MemberCount;
                        }
                    }
                }
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// This returns a list of profiles which are candidates for beeing custom users
        /// </summary>
        private static IQueryable<MMPROFILE> GetCustomUsersQuery(MMEADataContext context)
        {
            // Each profile is paired with the set of profile IDs linked to a directory row, so the
            // filter below can be expressed in the same query.
            var profilesList = context.MMPROFILEs
                .Select(p => new
                {
                    p,
                    profileIds = context
                        .ActiveDirectoryObjects
                        .Where(o => o.ObjectType == (int)ObjectTypes.Profile)
                        .Select(o => o.ObjectID)
                });

            // Filter out the decentral-synced profiles.
            // - We don't want them in the "custom users" list, because they would do nothing on sync on master
            // - If it becomes an enterprise master, HQ an Sat can later see this user anyway with their own data
            //   and realize the profile is not an AD user on that level
            // - On central sync, EA will explicitly set the syncables data (such as members) so we don't have to worry
            // - Therefore, we can just as well filter those out already when displaying
            return profilesList
                .Where(h => !h.profileIds.Contains(h.p.ID) && (h.p.DISTNAME == null || h.p.DISTNAME == string.Empty))
                .Select(h => h.p);
        }

        public static int GetCustomUserCount()
        {
            // Builds the custom user query on the context that ExecuteNonTableLocking supplies and
            // returns its count.
            return ExecuteNonTableLocking(context => GetCustomUsersQuery(context).Count(), 180);
        }
        #endregion
    }
}
