/*
 * Keeps database records in step with teams and users that are synchronized from a directory
 * service. The records are subscription feeds (SubscriptionTag rows flagged AD_Synchronized), the
 * ActiveDirectoryObject rows that link directory entries to feeds or users, and subscription users
 * with their contact addresses. Inserting a team creates the feed first, then stores the directory
 * link carrying the new feed ID, and attaches tenants to both. The delete paths remove feed rows
 * and either delete the directory links or detach them. User lookups share one query that keeps
 * only users with a SubscriptionProfile directory link, and the custom-user query is its
 * complement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Feeds;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using Evtaria.Models.Tenants;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        #region Subscription teams + feeds

        /// <summary>
        /// The team is always marked active, and optionally gets a feed. Its directory link is
        /// always stored. The feed must be inserted before SetActiveDirectoryInfo, because
        /// InsertSyncedSubscriptionFeed writes the generated feed ID back into teamInfo.ID, and the
        /// link uses that ID.
        /// </summary>
        public static void InsertSyncedSubscriptionTeam(TeamADInfo teamInfo,
                                                        bool createFeed)
        {
            if (teamInfo == null)
            {
                return;
            }

            // This changes the caller's object. It is set before the feed row is built from
            // teamInfo.
            teamInfo.IsActive = true;

            using (MMEADataContext context = GetDataContext())
            {
                if (createFeed)
                {
                    InsertSyncedSubscriptionFeed(context,
                                                 teamInfo);

                    // At this point teamInfo.ID already holds the new feed's ID, so these tenants
                    // are assigned to the feed. A null or empty Tenants collection skips the
                    // assignment.
                    if (teamInfo.Tenants?.Any() == true)
                    {
                        TenantDataManager.SetTenantsOfEntity(teamInfo.ID,
                                                             Common.Definitions.EnterpriseAlert.EntityTypes.Feed,
                                                             teamInfo.Tenants.Select(t => t.ID));
                    }
                }
            }

            // For example, if createFeed is true and the feed got ID 17, the link stores 17. If
            // createFeed is false, the link stores null even when teamInfo.ID is set, so the
            // directory object points at no feed.
            int? subscriptionTagID = createFeed && teamInfo.ID > 0 ? (int?)teamInfo.ID : null;
            ActiveDirectoryObject ad = SetActiveDirectoryInfo(ObjectTypes.SubscriptionTeam,
                                                              subscriptionTagID,
                                                              teamInfo.ActiveDirectory);

            // When no directory object comes back, the link gets no tenants. A feed created above
            // keeps the tenants it was already given.
            if (ad == null)
            {
                return;
            }

            if (teamInfo.Tenants?.Any() == true)
            {
                TenantDataManager.SetTenantsOfEntity(ad.ID,
                                                     Common.Definitions.EnterpriseAlert.EntityTypes.ADObject,
                                                     teamInfo.Tenants.Select(t => t.ID));
            }
        }

        /// <summary>
        /// The feed row is submitted once so that tagDbObject.ID is generated before the site scope
        /// is built from it. A second submit stores the scope. Finally the ID is copied into
        /// teamInfo.ID, which the caller relies on.
        /// </summary>
        private static SubscriptionTag InsertSyncedSubscriptionFeed(MMEADataContext context,
                                                                    TeamADInfo teamInfo)
        {
            SubscriptionTag tagDbObject = new SubscriptionTag();
            tagDbObject.UpdateFromTeamInfo(teamInfo);
            // The OR adds the flag and keeps any options copied from teamInfo.
            // DeleteAllSyncedSubscriptionFeeds finds feeds by this bit.
            tagDbObject.FeedOptions |= FeedOptions.AD_Synchronized;

            context.SubscriptionTags.InsertOnSubmit(tagDbObject);
            context.SubmitChanges();

            int? defaultSiteId = RoleDataManager.GetDefaultSiteID(context,
                                                                  false);

            // When there is no default site, the feed is saved without any site scope.
            if (defaultSiteId != null)
            {
                EntityScope scope = new EntityScope(tagDbObject.ID,
                                                    Models.AccessControl.ScopeTypes.Site,
                                                    defaultSiteId.Value);

                EntityScopeDataManager.AddScope<SubscriptionFeedScope>(context,
                                                                       scope);
            }

            context.SubmitChanges();
            teamInfo.ID = tagDbObject.ID;

            return tagDbObject;
        }

        /// <summary>
        /// Returns true only when a matching directory object was found and deleted. Deleting the
        /// feed row alone still returns false. Both deletions go through the same context.
        /// </summary>
        public static bool DeleteSyncedSubscriptionTeam(TeamADInfo teamInfo)
        {
            if (teamInfo == null)
            {
                return false;
            }

            using (MMEADataContext context = GetDataContext())
            {
                bool deletedFromTag = false;

                // When the ID is zero or negative, no feed is looked up, and only the directory
                // object is considered.
                if (teamInfo.ID > 0)
                {
                    SubscriptionTag tag = context.SubscriptionTags.Where(f => f.ID == teamInfo.ID)
                                                 .FirstOrDefault();

                    if (tag != null)
                    {
                        context.SubscriptionTags.DeleteOnSubmit(tag);

                        deletedFromTag = true;
                    }
                }

                ActiveDirectoryObject ad = GetActiveDirectoryObjectByLDAPInfos(context,
                                                                               teamInfo);

                // Even without a directory object, a feed deletion already queued is committed
                // here. The result is still false.
                if (ad == null)
                {
                    if (deletedFromTag)
                    {
                        context.SubmitChanges();
                    }

                    return false;
                }

                context.ActiveDirectoryObjects.DeleteOnSubmit(ad);
                // One submit commits the feed deletion and the link deletion together.
                context.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Deletes every feed whose Options carries the AD_Synchronized bit. It then sets ObjectID
        /// to null on every SubscriptionTeam directory object that had one, so the links stay but
        /// point at no feed. Returns the number of feeds deleted; 0 when none were flagged.
        /// </summary>
        public static int DeleteAllSyncedSubscriptionFeeds()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The bit test keeps a feed when Options & AD_Synchronized is nonzero. ToList
                // fixes the set, so the count and the deletion work on the same rows.
                IEnumerable<SubscriptionTag> fbSynced = context.SubscriptionTags.Where(f => ((f.Options & (int)FeedOptions.AD_Synchronized) > 0)).ToList();
                int deletedSyncedSubscriptionCount = fbSynced.Count();

                if (fbSynced.Any())
                {
                    context.SubscriptionTags.DeleteAllOnSubmit(fbSynced);
                    context.SubmitChanges();
                }

                // These directory rows are kept and only detached. This covers all
                // SubscriptionTeam links with an ObjectID, not just those of the feeds deleted
                // above.
                List<ActiveDirectoryObject> listADObject = context.ActiveDirectoryObjects.Where(ad => ad.ObjectType == (int)ObjectTypes.SubscriptionTeam && ad.ObjectID != null).ToList();

                if (listADObject.Any())
                {
                    foreach (ActiveDirectoryObject ad in listADObject)
                    {
                        ad.ObjectID = null;
                    }

                    context.SubmitChanges();
                }

                return deletedSyncedSubscriptionCount;
            }
        }

        #endregion

        #region Subscription users

        /// <summary>
        /// A user is synced when at least one SubscriptionProfile directory object has an ObjectID
        /// equal to the user's ID. A null context gives null instead of a query.
        /// </summary>
        private static IQueryable<SubscriptionUser> GetSyncedSubscriptionUsersQuery(MMEADataContext context)
        {
            if (context == null)
            {
                return null;
            }

            return from p in context.SubscriptionUsers
                   where (from o in context.ActiveDirectoryObjects where (o.ObjectType == (int)ObjectTypes.SubscriptionProfile && o.ObjectID == p.ID) select o).Any()
                   select p;
        }

        public static List<UserInfo> GetSyncedSubscriptionUsers()
        {
            // Loads every synced user and converts each one to a UserInfo inside a single
            // ExecuteNonTableLocking call.
            return ExecuteNonTableLocking(delegate (MMEADataContext context) { return GetSyncedSubscriptionUsersQuery(context).Select(p => p.ToUserInfo(true)).ToList(); }, 180);
        }

        public static int GetSyncedSubscriptionUserCount()
        {
            // The count runs on the same query, so it matches the length of the list returned by
            // GetSyncedSubscriptionUsers.
            return ExecuteNonTableLocking(delegate (MMEADataContext context) { return GetSyncedSubscriptionUsersQuery(context).Count(); }, 180);
        }

        public static UserInfo GetSyncedSubscriptionUser(string strGuid,
                                                         string strDistinguishedName)
        {
            return ExecuteNonTableLocking(delegate (MMEADataContext context) 
            { 
                // With neither key supplied there is nothing to match on, so the lookup is
                // skipped.
                if (string.IsNullOrEmpty(strGuid) && string.IsNullOrEmpty(strDistinguishedName))
                {
                    return null;
                }

                // A row matches on either Guid or distinguished name. When several rows match,
                // only the first is used.
                ActiveDirectoryObject adObj = context.ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.SubscriptionProfile && (a.Guid == strGuid || a.DistinguishedName == strDistinguishedName)).FirstOrDefault();

                if (adObj == null)
                {
                    return null;
                }

                // The full user is loaded through SubscriptionUserDataManager, using the ID stored
                // on the directory link.
                return Evtaria.DataAccess.EA.Profiles.SubscriptionUserDataManager.GetUserInfo(adObj.ObjectID.Value, true); 
            }, 
            180);
        }

        /// <summary>
        /// Returns the user ID of the first SubscriptionProfile link that matches. Returns null
        /// when nothing matches.
        /// </summary>
        public static int? GetSyncedSubscriptionUserId(string strGuid,
                                                       string strDistinguishedName)
        {
            return ExecuteNonTableLocking(delegate(MMEADataContext context)
                                          {
                                              string strDistName = strDistinguishedName;
                                              string strDistNameLdap = string.Format("LDAP://{0}", strDistinguishedName).ToLower();

                                              return context.ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.SubscriptionProfile && (a.Guid == strGuid || a.DistinguishedName == strDistName || a.DistinguishedName == strDistNameLdap))
                                                             .Select(a => a.ObjectID)
                                                             .FirstOrDefault();
                                          },
                                          180);
        }

        /// <summary>
        /// Matching happens in memory. All synced users are loaded once, then each directory entry
        /// is checked against them in input order. A null or empty input returns null, not an empty
        /// list. Entries with no match are skipped, and repeated input entries can add the same
        /// user more than once.
        /// </summary>
        public static List<UserInfo> GetSyncedSubscriptionUsers(List<ActiveDirectoryInfo> listADInfos)
        {
            if (listADInfos == null || listADInfos.Count == 0)
            {
                return null;
            }

            List<UserInfo> listSub = GetSyncedSubscriptionUsers();
            List<UserInfo> listSubResult = new List<UserInfo>();

            foreach (ActiveDirectoryInfo info in listADInfos)
            {
                string strDistName = info.DistinguishedName;
                string strDistNameLdap = string.Format("LDAP://{0}", info.DistinguishedName).ToLower();

                // A user without directory info never matches. Otherwise the same three keys are
                // tried as in GetSyncedSubscriptionUserId: Guid, plain distinguished name, and the
                // lowercased LDAP form.
                UserInfo user = listSub.FirstOrDefault(p => p.ActiveDirectory != null && (p.ActiveDirectory.Guid == info.Guid || p.ActiveDirectory.DistinguishedName == strDistName || p.ActiveDirectory.DistinguishedName == strDistNameLdap));

                if (user != null)
                {
                    listSubResult.Add(user);
                }
            }

            return listSubResult;
        }

        /// <summary>
        /// The user row is inserted first because its new ID is needed both for the directory link
        /// and for the contact addresses.
        /// </summary>
        public static void InsertSyncedSubscriptionUser(UserInfo userInfo)
        {
            if (userInfo == null)
            {
                return;
            }

            // The OR adds the Synchronized and Internal flags while keeping any status bits
            // already set. The caller's object is changed.
            userInfo.SubscriptionUserStatus = userInfo.SubscriptionUserStatus | Common.Definitions.EnterpriseAlert.SubscriptionUserStatus.Synchronized | Common.Definitions.EnterpriseAlert.SubscriptionUserStatus.Internal;

            int id = Evtaria.DataAccess.EA.Profiles.SubscriptionProfileDataManager.InsertSubscriptionUser(userInfo);

            if (userInfo.ActiveDirectory != null)
            {
                SetActiveDirectoryInfo(ObjectTypes.SubscriptionProfile,
                                       id,
                                       userInfo.ActiveDirectory.Guid,
                                       userInfo.ActiveDirectory.DistinguishedName);
            }

            // Four fixed channels are written for every user: mobile voice, home voice, instant
            // message, and Cisco IP phone push. Each one passes its own type, label, and provider
            // arguments.
            if (userInfo.Addresses != null)
            {
                MediaDataManager.UpdateSubscriptionUserContactAddress(id,
                                                                      MEDIA_TYPE_VOICE,
                                                                      "Mobile",
                                                                      null,
                                                                      userInfo.Addresses.VoiceMobile);

                MediaDataManager.UpdateSubscriptionUserContactAddress(id,
                                                                      MEDIA_TYPE_VOICE,
                                                                      "Home",
                                                                      null,
                                                                      userInfo.Addresses.VoiceHome);

                MediaDataManager.UpdateSubscriptionUserContactAddress(id,
                                                                      MEDIA_TYPE_IM,
                                                                      null,
                                                                      null,
                                                                      userInfo.Addresses.InstantMessage);

                MediaDataManager.UpdateSubscriptionUserContactAddress(id,
                                                                      MEDIA_TYPE_PUSH_IP,
                                                                      "Cisco",
                                                                      "CISCO",
                                                                      userInfo.Addresses.CiscoIpPhone);
            }
        }

        /// <summary>
        /// Same steps as InsertSyncedSubscriptionUser, but it works on the existing userInfo.Id. It
        /// also passes the whole ActiveDirectory object to SetActiveDirectoryInfo instead of the
        /// Guid and distinguished-name pair.
        /// </summary>
        public static void UpdateSyncedSubscriptionUser(UserInfo userInfo)
        {
            if (userInfo == null)
            {
                return;
            }

            userInfo.SubscriptionUserStatus = userInfo.SubscriptionUserStatus | Common.Definitions.EnterpriseAlert.SubscriptionUserStatus.Synchronized | Common.Definitions.EnterpriseAlert.SubscriptionUserStatus.Internal;
            SubscriptionProfileDataManager.UpdateSubscriptionUser(userInfo);

            if (userInfo.ActiveDirectory != null)
            {
                SetActiveDirectoryInfo(ObjectTypes.SubscriptionProfile,
                                       userInfo.Id,
                                       userInfo.ActiveDirectory);
            }

            if (userInfo.Addresses != null)
            {
                MediaDataManager.UpdateSubscriptionUserContactAddress(userInfo.Id,
                                                                      MEDIA_TYPE_VOICE,
                                                                      "Mobile",
                                                                      null,
                                                                      userInfo.Addresses.VoiceMobile);

                MediaDataManager.UpdateSubscriptionUserContactAddress(userInfo.Id,
                                                                      MEDIA_TYPE_VOICE,
                                                                      "Home",
                                                                      null,
                                                                      userInfo.Addresses.VoiceHome);

                MediaDataManager.UpdateSubscriptionUserContactAddress(userInfo.Id,
                                                                      MEDIA_TYPE_IM,
                                                                      null,
                                                                      null,
                                                                      userInfo.Addresses.InstantMessage);

                MediaDataManager.UpdateSubscriptionUserContactAddress(userInfo.Id,
                                                                      MEDIA_TYPE_PUSH_IP,
                                                                      "Cisco",
                                                                      "CISCO",
                                                                      userInfo.Addresses.CiscoIpPhone);
            }
        }

        /// <summary>
        /// The complement of GetSyncedSubscriptionUsersQuery: users whose ID appears as no
        /// SubscriptionProfile directory object's ObjectID.
        /// </summary>
        private static IQueryable<SubscriptionUser> GetCustomSubscriptionUsersQuery(MMEADataContext context)
        {
            return from p in context.SubscriptionUsers
                   where
                       !(from o in context.ActiveDirectoryObjects where (o.ObjectType == (int)ObjectTypes.SubscriptionProfile) select o.ObjectID).Contains(p.ID)
                   select p;
        }

        public static int GetCustomSubscriptionUserCount()
        {
            // Only the count is returned; the users themselves are never loaded.
            return ExecuteNonTableLocking(context => GetCustomSubscriptionUsersQuery(context)
                                          .Count(), 180);
        }

        #endregion
    }
}
