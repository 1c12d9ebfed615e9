using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.ActiveDirectory;
using XmlMessage = Evtaria.Xml.CXMLMessage;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
       #region Subscriptions

        /// <summary>
        /// Maps a user key to its subscription tag IDs, gathered from synced profiles, from
        /// profiles with a distinguished name, and from synced subscription users. Users without
        /// subscriptions get no entry.
        /// </summary>
        public static Dictionary<string, List<int>> GetSubscriptions()
        {
            using (var context = GetDataContext())
            {
                var dSubscriptions = new Dictionary<string, List<int>>();

                var userInfos = context.ActiveDirectoryObjects.Where(o => o.ObjectType == (int)ObjectTypes.Profile);

                foreach (var subs in from info in userInfos
                    join s in context.Subscriptions on info.ObjectID equals s.MMPROFILEID
                    group s by info.Guid into grouped
                    select new {Guid = grouped.Key, Subscriptions = grouped.Select(x => x.SubscriptionTagID)})
                {
                    dSubscriptions[subs.Guid] = subs.Subscriptions.ToList();
                }

                // Runs a query and discards the result; the dictionary does not depend on it.
                userInfos.Select(o => o.ObjectID).ToList();

                // Profiles with a null or empty distinguished name are left out and so never add a
                // key.
                var profiles = context.MMPROFILEs.Where(p => p.DISTNAME != null && p.DISTNAME != string.Empty);

                foreach (var subs in from profile in profiles
                    join s in context.Subscriptions on profile.ID equals s.MMPROFILEID
                    group s by profile.DISTNAME into grouped
                    select new {Guid = grouped.Key.ToLower(), Subscriptions = grouped.Select(x => x.SubscriptionTagID)})
                {
                    // Directory-object entries from the first pass win over a profile whose
                    // distinguished name lowercases to the same key.
                    if (!dSubscriptions.ContainsKey(subs.Guid))
                    {
                        dSubscriptions[subs.Guid] = subs.Subscriptions.ToList();
                    }
                }

                //Read subscription user subscriptions
                var subscriptionUserInfos = context.ActiveDirectoryObjects.Where(o => o.ObjectType == (int)ObjectTypes.SubscriptionProfile);

                foreach (var subs in from info in subscriptionUserInfos
                    join s in context.Subscriptions on info.ObjectID equals s.SubscriptionUserID
                    group s by info.Guid into grouped
                    select new {Guid = grouped.Key, Subscriptions = grouped.Select(x => x.SubscriptionTagID)})
                {
                    // Overwrites any earlier entry with the same Guid, so subscription-user
                    // subscriptions take precedence over both profile passes.
                    dSubscriptions[subs.Guid] = subs.Subscriptions.ToList();
                }

                return dSubscriptions;
            }
        }

        /// <summary>
        /// Inserts subscriptions for new users
        /// </summary>
        /// <param name="strGuid">Guid of user</param>
        /// <param name="strDistinguishedName">Distinguished Name of user</param>
        /// <param name="listSubscriptionIds">Subscriptions the user should be granted</param>
        /// <param name="objectType">AD object type</param>
        public static void InsertSubscriptions(string strGuid, string strDistinguishedName, List<int> listSubscriptionIds, ObjectTypes objectType)
        {
            using (var context = GetDataContext())
            {
                // Profile and subscription-user inserts are separate branches; any other object
                // type inserts nothing.
                if (objectType == ObjectTypes.Profile)
                {
                    int? nProfileId = GetSyncedUserId(strGuid, strDistinguishedName);
                    // Returns without inserting when the synced user cannot be resolved from the
                    // Guid or distinguished name.
                    if (nProfileId == null) return; //Shouldn't happen

                    foreach (int nId in listSubscriptionIds)
                    {
                        context.Subscriptions.InsertOnSubmit(
                            new Subscription()
                                {
                                    MMPROFILEID = nProfileId,
                                    SubscriptionTagID = nId
                                });
                    }
                    // All subscriptions for the user are submitted together in one call; an empty
                    // list submits no rows.
                    context.SubmitChanges();
                }

                if (objectType == ObjectTypes.SubscriptionProfile)
                {
                    int? nSubscriptionUserId = GetSyncedSubscriptionUserId(strGuid, strDistinguishedName);
                    if (nSubscriptionUserId == null) return; //Shouldn't happen

                    // Each ID in the list becomes a new row; duplicate IDs produce duplicate rows.
                    foreach (int nId in listSubscriptionIds)
                    {
                        context.Subscriptions.InsertOnSubmit(
                            new Subscription()
                                {
                                    SubscriptionUserID = nSubscriptionUserId,
                                    SubscriptionTagID = nId
                                });
                    }
                    context.SubmitChanges();
                }
            }
        }

        #endregion

        #region Key/Values

        /// <summary>
        /// Stores the date and time the last synchronization run took place
        /// </summary>
        /// <param name="dtLastSync">The date and time the last synchronization run was </param>
        public static void SetLastSync(DateTime dtLastSync)
        {
            // Stored as text through the XML message date format; GetLastSync reads it back with
            // DateTime.TryParse.
            KeyValueCollectionManager.UpdateValue(new KeyValueCollection()
            {
                Component = "ADSynchronizer",
                Key = "LastSync",
                Value = XmlMessage.DateTimeToString(dtLastSync)
            });
        }

        /// <summary>
        /// Returns the date and time the last synchronization run took place
        /// </summary>
        /// <returns>Date and time the last synchronization run took place or null if a such has not been run yet</returns>
        public static DateTime? GetLastSync()
        {
            DateTime dtLastSync;

            // A missing or unparsable stored value is treated as no sync having run yet.
            if (!System.DateTime.TryParse(KeyValueCollectionManager.GetValueString("ADSynchronizer", "LastSync", null), out dtLastSync)) return null;

            return dtLastSync;
        }

        /// <summary>
        /// Stores the authentication mode of the AD instance.
        /// Used to prevent changing the "main" instance without a resync of all users.
        /// </summary>
        /// <param name="nAuthenticationMode">The authentication mode of the AD instance.</param>
        public static void SetLastAuthenticationMode(int nInstanceId, int nAuthenticationMode)
        {
            // One key per instance, e.g. instance 3 gives "LastAuthenticationMode_3".
            string strKey = string.Format("{0}_{1}", "LastAuthenticationMode", nInstanceId);
            KeyValueCollectionManager.UpdateValue(new KeyValueCollection()
            {
                Component = "ADSynchronizer",
                Key = strKey,
                Value = nAuthenticationMode.ToString(System.Globalization.CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// Returns the last authentication mode.
        /// Used to prevent changing the "main" AD instance without a resync of all users.
        /// </summary>
        /// <returns>Last authentication mode or null if such has not been stored yet</returns>
        public static int? GetLastAuthenticationMode(int nInstanceId)
        {
            int nLastAuthenticationMode;
            string strKey = string.Format("{0}_{1}", "LastAuthenticationMode", nInstanceId);
            // Returns null when nothing is stored for this instance or the value is not an
            // integer.
            if (!Int32.TryParse(KeyValueCollectionManager.GetValueString("ADSynchronizer", strKey, null), out nLastAuthenticationMode)) return null;

            return nLastAuthenticationMode;
        }

        #endregion

        /// <summary>
        /// True only when the ID is both registered as a directory-synced profile and still present
        /// as a profile.
        /// </summary>
        public static bool IsADUser(int nUserId)
        {
            return ExecuteNonTableLocking(context =>
                    context.ActiveDirectoryObjects.Any(o => o.ObjectType == (int)ObjectTypes.Profile && o.ObjectID == nUserId) &&
                    context.MMPROFILEs.Any(p=> p.ID == nUserId));
        }

        /// <summary>
        /// True only when the ID is both registered as a directory-synced subscription profile and
        /// still present as a subscription user.
        /// </summary>
        public static bool IsADSubscriptionUser(int nSubscriptionUserId)
        {
            return ExecuteNonTableLocking(context =>
                    context.ActiveDirectoryObjects.Any(o => o.ObjectType == (int)ObjectTypes.SubscriptionProfile && o.ObjectID == nSubscriptionUserId) &&
                    context.SubscriptionUsers.Any(p => p.ID == nSubscriptionUserId));
        }
    }
}
