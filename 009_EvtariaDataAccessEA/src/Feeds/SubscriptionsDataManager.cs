/*
 * Reads and writes the subscription rows that link a feed, stored as SubscriptionTagID, to one
 * subscriber: a profile (MMPROFILEID), a subscription user (SubscriptionUserID) or a team
 * (TeamID). Most public methods open their own data context with GetDataContext and dispose it
 * before returning. The by-entity count methods run through ExecuteNonTableLocking instead, and
 * the first UpdateUsers overload works on a context the caller supplies. Tenant scoping comes from
 * tenant ID subqueries that are folded into a single LINQ to SQL query, and GSA callers skip it.
 * Bulk subscribe and unsubscribe start from FeedDataManager feed queries. The availability lookups
 * leave out entities already subscribed to the feed by using the QuerySubscribed helpers.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.Feeds;
using SubscriptionOptions = Evtaria.Models.Feeds.SubscriptionOptions;

#endregion

namespace Evtaria.DataAccess.EA.Feeds
{
    /// <summary>
    /// Stateless data access for subscriptions. Every member is static and gets its context from
    /// BaseDataManager.
    /// </summary>
    public class SubscriptionsDataManager : BaseDataManager
    {
        #region helpers

        /// <summary>
        /// Builds, but does not run, a query for the feed's subscriptions that the caller may see.
        /// A row is included if it belongs to the caller's own profile, or if its profile, team or
        /// subscription user is in the matching tenant ID set. The caller's own profile row is
        /// therefore kept even when that profile is not in tenantUserIds.
        /// </summary>
        private static IQueryable<Subscription> GetSubscriptionsQueryTenant(MMEADataContext context, int userId, int feedId)
        {
            // Each of these three ID queries is only composed here. They are sent to the database
            // as part of the Where below, when the caller counts or lists the result.
            var tenantUserIds = TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(context, userId, feedId, EntityTypes.Feed, EntityTypes.User);
            var tenantTeamIds = TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(context, userId, feedId, EntityTypes.Feed, EntityTypes.Team);
            var tenantSubUserIds = TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(context, userId, feedId, EntityTypes.Feed, EntityTypes.SubscriptionUser);
            return context.Subscriptions.Where(s => s.SubscriptionTagID == feedId && (
                (s.MMPROFILEID != null && s.MMPROFILEID.Value == userId) ||
                (s.MMPROFILEID != null && tenantUserIds.Contains(s.MMPROFILEID.Value)) ||
                (s.TeamID != null && tenantTeamIds.Contains(s.TeamID.Value)) ||
                (s.SubscriptionUserID != null && tenantSubUserIds.Contains(s.SubscriptionUserID.Value))));
        }

        #endregion

        /// <summary>
        /// A match needs both the feed and the column that belongs to entityType. Any entity type
        /// other than SubscriptionUser, User or Team makes every OR branch false, so the method
        /// returns null instead of throwing.
        /// </summary>
        public static Subscription GetSubscription(int nFeedID, EntityTypes entityType, int nEntityID)
        {
            using (var context = GetDataContext())
            {
                return context.Subscriptions.Where(p =>
                    p.SubscriptionTagID == nFeedID &&
                    ((entityType == EntityTypes.SubscriptionUser && p.SubscriptionUserID == nEntityID) ||
                     (entityType == EntityTypes.User && p.MMPROFILEID == nEntityID) ||
                     (entityType == EntityTypes.Team && p.TeamID == nEntityID))).FirstOrDefault();
            }
        }

        public static Subscription GetSubscription(int nSubscriptionID)
        {
            using (var context = GetDataContext())
            {
                return context.Subscriptions.FirstOrDefault(s => s.ID == nSubscriptionID);
            }
        }

        /// <summary>
        /// With isGSA set, every subscription of the feed is counted and userId is ignored.
        /// Otherwise only the rows from GetSubscriptionsQueryTenant are counted.
        /// </summary>
        public static int GetSubscriptionCount(int userId, bool isGSA, int feedId)
        {
            using (var context = GetDataContext())
            {
                return isGSA
                    ? context.Subscriptions.Count(s => s.SubscriptionTagID == feedId)
                    : GetSubscriptionsQueryTenant(context, userId, feedId).Count();
            }
        }

        /// <summary>
        /// The subscriptions that GetSubscriptionCount counts, by ID, paged where skip and take
        /// are given, each with its subscriber (Profile or Team) and SubscriberType set.
        /// </summary>
        public static List<Subscription> GetSubscriptions(int userId, bool isGSA, int feedId, int? skip, int? take)
        {
            using (var context = GetDataContext())
            {
                // Rows are ordered by ID before Skip and Take, so pages stay in a fixed order
                // across calls. For example, skip 20 and take 10 returns the 21st to 30th rows by
                // ID.
                IQueryable<Subscription> query = (isGSA
                    ? context.Subscriptions.Where(s => s.SubscriptionTagID == feedId)
                    : GetSubscriptionsQueryTenant(context, userId, feedId)).OrderBy(s => s.ID);
                // Skip is applied before Take. Reversing them would take the first rows and then
                // skip inside them.
                if (skip.HasValue) { query = query.Skip(skip.Value); }
                if (take.HasValue) { query = query.Take(take.Value); }
                List<Subscription> subscriptions = query.ToList();
                // The loop runs inside the using block because each subscriber is loaded with a
                // separate query on the same context, one query per subscription.
                foreach (Subscription subscription in subscriptions)
                {
                    int? profileId = subscription.MMPROFILEID, subscriptionUserId = subscription.SubscriptionUserID;
                    // Columns are checked in a fixed order: profile, then subscription user, then
                    // team. The first non-null column decides SubscriberType. A row with all three
                    // null keeps its default SubscriberType and gets no subscriber attached.
                    if (profileId != null)
                    {
                        subscription.SubscriberType = EntityTypes.User;
                        // Only the listed profile columns are projected into a new Profile.
                        // Profile is null if no MMPROFILE row has that ID.
                        subscription.Profile = context.MMPROFILEs.Where(q => q.ID == profileId.Value).Select(q => new Profile()
                        {
                            ID = q.ID,
                            Name = q.PROFNAME,
                            FullName = q.ADRNAME,
                            AddressMobile = q.ADRMOBILE,
                            AddressVoiceWork = q.ADRPHONE,
                            AddressEmail = q.ADREMAIL,
                            Role = q.SECURITYLEVEL,
                            Status = q.PROFSTATUS,
                            Presence = q.PRESENCE
                        }).FirstOrDefault();
                    }
                    else if (subscriptionUserId != null)
                    {
                        subscription.SubscriberType = EntityTypes.SubscriptionUser;
                        // A subscription user is returned as a Profile that carries its own name
                        // and contact fields, the SubscriptionUser role and Online presence.
                        subscription.Profile = context.SubscriptionUsers.Where(q => q.ID == subscriptionUserId.Value)
                            .Select(q => new Profile(q.ID, q.UserName, q.Name, q.MobileNumber, q.PhoneNumber, q.EmailAddress, SystemRoles.SubscriptionUser, UserPresenceStates.Online, null)).FirstOrDefault();
                    }
                    else if (subscription.TeamID != null)
                    {
                        subscription.SubscriberType = EntityTypes.Team;
                        // The team is loaded through ServiceTeamDataManager on this same context.
                        // Team is set instead of Profile.
                        subscription.Team = ServiceTeamDataManager.GetServiceTeam(context, subscription.TeamID.Value, false);
                    }
                }
                return subscriptions;
            }
        }

        [Obsolete("Must be filtered by tenant")]
        public static int GetSubscriptionsCount(EntityTypes entityType, int nEntityID)
        {
            // The lambda receives the context from ExecuteNonTableLocking, which is also given
            // 180. Unsupported entity types throw ArgumentException from inside the lambda.
            return ExecuteNonTableLocking(context =>
            {
                switch (entityType)
                {
                    case EntityTypes.User:
                        return context.Subscriptions.Count(s => s.MMPROFILEID == nEntityID);
                    case EntityTypes.SubscriptionUser:
                        return context.Subscriptions.Count(s => s.SubscriptionUserID == nEntityID);
                    case EntityTypes.Team:
                        return context.Subscriptions.Count(s => s.TeamID == nEntityID);
                    default:
                        throw new ArgumentException("Unsupported entity type.");
                }
            }, 180);
        }

        /// <summary>
        /// The flag selects which column nProfileId is matched against: SubscriptionUserID when
        /// true, MMPROFILEID when false.
        /// </summary>
        public static int GetSubscriptionsCountForUser(int nProfileId, bool bIsSubscriptionUser)
        {
            return ExecuteNonTableLocking(context =>
            {
                if (bIsSubscriptionUser)
                {
                    return context.Subscriptions.Count(s => s.SubscriptionUserID == nProfileId);
                }
                return context.Subscriptions.Count(s => s.MMPROFILEID == nProfileId);
            }, 180);
        }

        public static int GetSubscriptionsCountForTeam(int nTeamId)
        {
            return ExecuteNonTableLocking(context =>
            {
                return context.Subscriptions.Count(s => s.TeamID == nTeamId);
            }, 180);
        }

        /// <summary>
        /// Creates one subscription row and returns its ID. Exactly one of the three subscriber
        /// columns is set, based on entityType.
        /// </summary>
        public static int Insert(int feedID, EntityTypes entityType, int entityID, SubscriptionOptions options, int? subscribedBy)
        {
            using (var context = GetDataContext())
            {
                var subscription = new Subscription
                {
                    SubscriptionTagID = feedID,
                };
                // An unsupported entity type throws here, before InsertOnSubmit, so nothing is
                // written.
                switch (entityType)
                {
                    case EntityTypes.User:
                        subscription.MMPROFILEID = entityID;
                        break;
                    case EntityTypes.SubscriptionUser:
                        subscription.SubscriptionUserID = entityID;
                        break;
                    case EntityTypes.Team:
                        subscription.TeamID = entityID;
                        break;
                    default:
                        throw new ArgumentException("Unsupported entity type.");
                }
                subscription.Options = (int)options;
                subscription.SubscribedBy = subscribedBy;
                context.Subscriptions.InsertOnSubmit(subscription);
                context.SubmitChanges();
                // ID is read after SubmitChanges, because LINQ to SQL writes values generated by
                // the database back into the entity at that point.
                return subscription.ID;
            }
        }

        public static void Delete(int subscriptionID)
        {
            using (var context = GetDataContext())
            {
                // Deletes every row the query matches. If no subscription has that ID, the list is
                // empty and SubmitChanges runs without error.
                context.Subscriptions.DeleteAllOnSubmit(context.Subscriptions.Where(s => s.ID == subscriptionID));
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Subscribes the entity to every feed returned by the feed query that it is not yet
        /// subscribed to. Returns the number of rows inserted, which is 0 when all are already
        /// subscribed.
        /// </summary>
        public static int SubscribeToAll(QueryListParameters queryParams, int[] tenantIds, bool includeGSAFeeds, int entityId, EntityTypes entityType, SubscriptionOptions options,
            string tag, string search)
        {
            using (var context = GetDataContext())
            {
                var feedsQuery = FeedDataManager.GetFeedsQuery(context, queryParams, tenantIds, includeGSAFeeds, 0, entityType, tag, search);
                // These filters drop feeds that already have a subscription for this entity, so
                // running the method again creates no duplicate rows.
                switch (entityType)
                {
                    case EntityTypes.User:
                        feedsQuery = feedsQuery.Where(f => f.Subscriptions.Any(s => s.MMPROFILEID == entityId) == false);
                        break;
                    case EntityTypes.SubscriptionUser:
                        feedsQuery = feedsQuery.Where(f => f.Subscriptions.Any(s => s.SubscriptionUserID == entityId) == false);
                        break;
                    case EntityTypes.Team:
                        feedsQuery = feedsQuery.Where(f => f.Subscriptions.Any(s => s.TeamID == entityId) == false);
                        break;
                    default:
                        throw new ArgumentException("Unsupported entity type.");
                }
                // ToList runs the feed query first, so the new Subscription objects are built in
                // memory and not inside the SQL projection. Only the column for entityType gets
                // entityId; the other two stay null.
                var newSubscriptions = feedsQuery.ToList().Select(f => new Subscription
                {
                    SubscriptionTagID = f.ID,
                    SubscriptionUserID = entityType == EntityTypes.SubscriptionUser ? entityId : (int?)null,
                    MMPROFILEID = entityType == EntityTypes.User ? entityId : (int?)null,
                    TeamID = entityType == EntityTypes.Team ? entityId : (int?)null,
                    Options = (int)options
                }).ToList();
                // SubmitChanges is skipped when no feed qualified.
                if (newSubscriptions.Any())
                {
                    context.Subscriptions.InsertAllOnSubmit(newSubscriptions);
                    context.SubmitChanges();
                }
                return newSubscriptions.Count;
            }
        }

        /// <summary>
        /// Deletes the entity's subscriptions on the feeds matched by the feed query and returns
        /// how many were removed. SelectMany flattens every matched feed's subscriptions into one
        /// query before the filter for this entity is applied.
        /// </summary>
        public static int UnsubscribeFromAll(QueryListParameters queryParams, int[] tenantIds, bool includeGSAFeeds, int entityId, EntityTypes entityType, bool onlySelfSubscribed,
            string tag, string search)
        {
            using (var context = GetDataContext())
            {
                var subscriptionQuery = FeedDataManager.GetFeedsQuery(context, queryParams, tenantIds, includeGSAFeeds, entityId, entityType, tag, search)
                    .SelectMany(f => f.Subscriptions);
                switch (entityType)
                {
                    case EntityTypes.User:
                        subscriptionQuery = subscriptionQuery.Where(s => s.MMPROFILEID == entityId);
                        break;
                    case EntityTypes.SubscriptionUser:
                        // A subscription user's rows flagged AD_Synchronized are never removed by
                        // this method. User and team rows have no such guard.
                        subscriptionQuery = subscriptionQuery.Where(s => s.SubscriptionUserID == entityId && (s.Options & (int)SubscriptionOptions.AD_Synchronized) == 0);
                        break;
                    case EntityTypes.Team:
                        subscriptionQuery = subscriptionQuery.Where(s => s.TeamID == entityId);
                        break;
                    default:
                        throw new ArgumentException("Unsupported entity type.");
                }
                // Rows with the SubscribedByOtherUser bit set are kept. For example, an Options
                // value that contains that bit gives a non-zero AND, so the row fails this filter
                // and is not deleted.
                if (onlySelfSubscribed)
                {
                    subscriptionQuery = subscriptionQuery.Where(s => (s.Options & (int)SubscriptionOptions.SubscribedByOtherUser) == 0);
                }
                // The rows are loaded first and then deleted. The count returned is the number
                // loaded, even if that is 0.
                var subsToDelete = subscriptionQuery.ToList();
                context.Subscriptions.DeleteAllOnSubmit(subsToDelete);
                context.SubmitChanges();
                return subsToDelete.Count;
            }
        }

        /// <summary>
        /// Same as SubscribeToAll for a subscription user, but the subscriber ID comes from
        /// queryParams.UserId and the feeds come from GetFeedsQuerySubscriptionUser.
        /// </summary>
        public static int SubscribeToAllSubscriptionUser(QueryListParameters queryParams, int[] tenantIds, bool includeGSAFeeds, SubscriptionOptions options, string tag, string search)
        {
            using (var context = GetDataContext())
            {
                // The Any filter skips feeds this subscription user already has. ToList runs the
                // query so the Select that follows builds the rows in memory.
                var newSubscriptions = FeedDataManager.GetFeedsQuerySubscriptionUser(context, queryParams, tenantIds, includeGSAFeeds, false, tag, search)
                    .Where(f => f.Subscriptions.Any(s => s.SubscriptionUserID == queryParams.UserId) == false)
                    .ToList()
                    .Select(f => new Subscription
                    {
                        SubscriptionTagID = f.ID,
                        SubscriptionUserID = queryParams.UserId,
                        MMPROFILEID = null,
                        TeamID = null,
                        Options = (int)options
                    }).ToList();
                if (newSubscriptions.Any())
                {
                    context.Subscriptions.InsertAllOnSubmit(newSubscriptions);
                    context.SubmitChanges();
                }
                return newSubscriptions.Count;
            }
        }

        /// <summary>
        /// Same as UnsubscribeFromAll for the subscription user in queryParams.UserId. Here the
        /// AD_Synchronized guard is built into the base query.
        /// </summary>
        public static int UnsubscribeFromAllSubscriptionUser(QueryListParameters queryParams, int[] tenantIds, bool includeGSAFeeds, bool onlySelfSubscribed, string tag, string search)
        {
            using (var context = GetDataContext())
            {
                // Rows with the AD_Synchronized bit are kept whatever onlySelfSubscribed is.
                var subscriptionsQuery = FeedDataManager.GetFeedsQuerySubscriptionUser(context, queryParams, tenantIds, includeGSAFeeds, false, tag, search)
                    .SelectMany(f => f.Subscriptions)
                    .Where(s => s.SubscriptionUserID == queryParams.UserId && (s.Options & (int)SubscriptionOptions.AD_Synchronized) == 0);
                if (onlySelfSubscribed)
                {
                    subscriptionsQuery = subscriptionsQuery.Where(s => (s.Options & (int)SubscriptionOptions.SubscribedByOtherUser) == 0);
                }
                var subsToDelete = subscriptionsQuery.ToList();
                context.Subscriptions.DeleteAllOnSubmit(subsToDelete);
                context.SubmitChanges();
                return subsToDelete.Count;
            }
        }

        /// <summary>
        /// Uses the same predicate as the by-entity GetSubscription, but only asks whether a row
        /// exists. An unsupported entity type gives false.
        /// </summary>
        public static bool SubscriptionExists(int nFeedID, EntityTypes entityType, int nEntityID)
        {
            using (var context = GetDataContext())
            {
                return context.Subscriptions.Any(s =>
                    s.SubscriptionTagID == nFeedID && (
                        (entityType == EntityTypes.SubscriptionUser && s.SubscriptionUserID == nEntityID) ||
                        (entityType == EntityTypes.User && s.MMPROFILEID == nEntityID) ||
                        (entityType == EntityTypes.Team && s.TeamID == nEntityID))
                    );
            }
        }

        /// <summary>
        /// Groups a subscription with its subscriber profile or team and the subscriber's entity
        /// type.
        /// </summary>
        private class SubscriptionQueryData
        {
            public Subscription Subscription { get; set; }
            public Profile Profile { get; set; }
            public ServiceTeam Team { get; set; }
            public EntityTypes EntityType { get; set; }
        }

        /// <summary>
        /// Lists users, subscription users and teams whose names contain searchText, are in the
        /// given tenants and are not yet subscribed to the feed, up to maxAmount in all. searchText
        /// is trimmed without a null check, so it must not be null.
        /// </summary>
        public static List<SystemObjectInfo> GetAvailableSubscribers(int userId, int feedId, int[] tenantIds, bool includeGSAEntities, string searchText, int maxAmount)
        {
            searchText = searchText.Trim();
            var subscribers = new List<SystemObjectInfo>();
            using (var context = GetDataContext())
            {
                // These tenant ID queries are only composed here. They run as subqueries of the
                // candidate queries below.
                var tenantUserIds = UserDataManager.GetProfileIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantTeamIds = ServiceTeamDataManager.GetTeamIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantSubUserIds = SubscriptionUserDataManager.GetSubscriptionUserIdsQueryTenants(context, tenantIds, includeGSAEntities);

                var queryExistingUsers = QuerySubscribedUsers(feedId, context);
                var queryUsers = SystemObjectDataManager.QueryUsers(context, searchText, SearchTypes.Contains);
                // The caller's own profile passes this filter even when it is outside the tenants
                // or already subscribed, as long as it matches the search text.
                queryUsers = queryUsers.Where(q => ((q.ID == userId) || ((tenantUserIds.Contains(q.ID.Value) && !queryExistingUsers.Contains(q.ID.Value)))));
                queryUsers = SystemObjectDataManager.OrderUsers(queryUsers).OrderBy(s => (s.FullName == null || s.FullName == string.Empty) ? s.Name : s.Name).Take(maxAmount);

                var queryExistingSubscriptionUsers = QuerySubscribedSubscriptionUsers(feedId, context);
                var queryExistingtUsers = SystemObjectDataManager.QuerySubscriptionUsers(context, searchText, SearchTypes.Contains);
                queryExistingtUsers = queryExistingtUsers.Where(q => tenantSubUserIds.Contains(q.ID.Value) && !queryExistingSubscriptionUsers.Contains(q.ID.Value));
                queryExistingtUsers = SystemObjectDataManager.OrderSubscriptionUsers(queryExistingtUsers).OrderBy(s => (s.FullName == null || s.FullName == string.Empty) ? s.Name : s.Name).Take(maxAmount);

                var queryExistingTeams = QuerySubscribedTeams(feedId, context);
                var queryTeams = SystemObjectDataManager.QueryTeams(context, searchText, SearchTypes.Contains);
                queryTeams = queryTeams.Where(q => tenantTeamIds.Contains(q.ID.Value) && !queryExistingTeams.Contains(q.ID.Value));
                queryTeams = SystemObjectDataManager.OrderTeams(queryTeams).OrderBy(s => (s.FullName == null || s.FullName == string.Empty) ? s.Name : s.Name).Take(maxAmount);

                // Each kind was already capped at maxAmount. They are appended in a fixed order:
                // users, then subscription users, then teams.
                subscribers.AddRange(queryUsers.ToList());
                subscribers.AddRange(queryExistingtUsers.ToList());
                subscribers.AddRange(queryTeams.ToList());

                // The combined list is cut to maxAmount, so earlier kinds fill it first. For
                // example, with maxAmount 5, 4 users, 3 subscription users and 2 teams, the result
                // is the 4 users and 1 subscription user, with no teams.
                subscribers = subscribers.Take(maxAmount).ToList();
                // Duplicate full names are resolved only after the cut, so only entries that are
                // actually returned are compared.
                SystemObjectDataManager.SetNameForDuplicateFullNames(subscribers);

                // The final order is by DisplayName, after the cut. Because of this, the ordering
                // applied earlier to each query only decides which entries survive the Take.
                subscribers = subscribers.OrderBy(o => o.DisplayName).ToList();

                return subscribers;
            }
        }

        /// <summary>
        /// Finds one entity whose name exactly matches one of the names built from the search text
        /// and that is not subscribed to the feed. There is no tenant filter. Returns null when
        /// nothing matches.
        /// </summary>
        public static SystemObjectInfo GetAvailableSubscriber(int feedId, string strSearchText)
        {
            // Null or empty text is passed to GetNamesToSearch without trimming.
            if (!string.IsNullOrEmpty(strSearchText))
            {
                strSearchText = strSearchText.Trim();
            }
            var names = SystemObjectDataManager.GetNamesToSearch(strSearchText);
            using (var context = GetDataContext())
            {
                var queryExistingUsers = QuerySubscribedUsers(feedId, context);
                var queryUsers = SystemObjectDataManager.QueryUsers(context, names, SearchTypes.Equals);
                queryUsers = queryUsers.Where(q => !queryExistingUsers.Contains(q.ID.Value));
                queryUsers = queryUsers.Take(1);

                var queryExistingSubscriptionUsers = QuerySubscribedSubscriptionUsers(feedId, context);
                var queryExistingtUsers = SystemObjectDataManager.QuerySubscriptionUsers(context, names, SearchTypes.Equals);
                queryExistingtUsers = queryExistingtUsers.Where(q => !queryExistingSubscriptionUsers.Contains(q.ID.Value));
                queryExistingtUsers = queryExistingtUsers.Take(1);

                var queryExistingTeams = QuerySubscribedTeams(feedId, context);
                var queryTeams = SystemObjectDataManager.QueryTeams(context, names, SearchTypes.Equals);
                queryTeams = queryTeams.Where(q => !queryExistingTeams.Contains(q.ID.Value));
                queryTeams = queryTeams.Take(1);

                // At most one candidate of each kind is loaded. Users win over subscription users,
                // and subscription users win over teams.
                var availableSubscribers = new List<SystemObjectInfo>();
                availableSubscribers.AddRange(queryUsers.ToList());
                availableSubscribers.AddRange(queryExistingtUsers.ToList());
                availableSubscribers.AddRange(queryTeams.ToList());

                return availableSubscribers.FirstOrDefault();
            }
        }

        /// <summary>
        /// Checks whether one chosen subscriber may be added to the feed. It must exist, be in the
        /// given tenants and not already be subscribed. The caller's own profile always qualifies.
        /// </summary>
        public static bool IsSubscriberAvailableFor(int userId, int feedId, int[] tenantIds, bool includeGSAEntities, SystemObjectInfo subscriber)
        {
            var availableSubscribers = new List<SystemObjectInfo>();
            using (var context = GetDataContext())
            {
                var tenantUserIds = UserDataManager.GetProfileIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantTeamIds = ServiceTeamDataManager.GetTeamIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantSubUserIds = SubscriptionUserDataManager.GetSubscriptionUserIdsQueryTenants(context, tenantIds, includeGSAEntities);

                var entityType = subscriber.SystemType;
                switch (entityType)
                {
                    case EntityTypes.User:
                        // For the caller's own profile, this returns true without a database
                        // query.
                        if (userId == subscriber.ID.Value)
                        {
                            return true;
                        }
                        var queryExistingUsers = QuerySubscribedUsers(feedId, context);
                        var queryUsers = SystemObjectDataManager.QueryUsers(context);
                        // The entity is matched by ID against the base query, so no search text is
                        // involved. The result is false if the ID does not exist.
                        return queryUsers.Any(q => q.ID == subscriber.ID && tenantUserIds.Contains(q.ID.Value) && !queryExistingUsers.Contains(q.ID.Value));
                    case EntityTypes.SubscriptionUser:

                        var queryExistingSubscriptionUsers = QuerySubscribedSubscriptionUsers(feedId, context);
                        var queryExistingtUsers = SystemObjectDataManager.QuerySubscriptionUsers(context);
                        return queryExistingtUsers.Any(q => q.ID == subscriber.ID && tenantSubUserIds.Contains(q.ID.Value) && !queryExistingSubscriptionUsers.Contains(q.ID.Value));
                    case EntityTypes.Team:

                        var queryExistingTeams = QuerySubscribedTeams(feedId, context);
                        var queryTeams = SystemObjectDataManager.QueryTeams(context);
                        return queryTeams.Any(q => q.ID == subscriber.ID && tenantTeamIds.Contains(q.ID.Value) && !queryExistingTeams.Contains(q.ID.Value));
                    // Any SystemType other than the three subscriber kinds throws, and the message
                    // names that type.
                    default:
                        throw new ArgumentException(String.Format("Subscriber of type {0} not supported.", subscriber.SystemType));
                }
            }
        }

        /// <summary>
        /// Works like GetAvailableSubscriber, but adds the tenant filters and the exception for the
        /// caller's own profile. Returns the first user, else the first subscription user, else the
        /// first team, or null.
        /// </summary>
        public static SystemObjectInfo GetAvailableSubscribers(int userId, int feedId, int[] tenantIds, bool includeGSAEntities, string strSearchText)
        {
            if (!string.IsNullOrEmpty(strSearchText))
            {
                strSearchText = strSearchText.Trim();
            }
            var names = SystemObjectDataManager.GetNamesToSearch(strSearchText);
            using (var context = GetDataContext())
            {
                var tenantUserIds = UserDataManager.GetProfileIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantTeamIds = ServiceTeamDataManager.GetTeamIdsQueryTenants(context, tenantIds, includeGSAEntities);
                var tenantSubUserIds = SubscriptionUserDataManager.GetSubscriptionUserIdsQueryTenants(context, tenantIds, includeGSAEntities);

                var queryExistingUsers = QuerySubscribedUsers(feedId, context);
                var queryUsers = SystemObjectDataManager.QueryUsers(context, names, SearchTypes.Equals);
                // Same user filter as in the list version: the caller is let through, and other
                // users must be in the tenants and not yet subscribed.
                queryUsers = queryUsers.Where(q => ((q.ID == userId) || ((tenantUserIds.Contains(q.ID.Value) && !queryExistingUsers.Contains(q.ID.Value)))));
                queryUsers = queryUsers.Take(1);

                var queryExistingSubscriptionUsers = QuerySubscribedSubscriptionUsers(feedId, context);
                var queryExistingtUsers = SystemObjectDataManager.QuerySubscriptionUsers(context, names, SearchTypes.Equals);
                queryExistingtUsers = queryExistingtUsers.Where(q => tenantSubUserIds.Contains(q.ID.Value) && !queryExistingSubscriptionUsers.Contains(q.ID.Value));
                queryExistingtUsers = queryExistingtUsers.Take(1);

                var queryExistingTeams = QuerySubscribedTeams(feedId, context);
                var queryTeams = SystemObjectDataManager.QueryTeams(context, names, SearchTypes.Equals);
                queryTeams = queryTeams.Where(q => tenantTeamIds.Contains(q.ID.Value) && !queryExistingTeams.Contains(q.ID.Value));
                queryTeams = queryTeams.Take(1);

                var availableSubscribers = new List<SystemObjectInfo>();
                availableSubscribers.AddRange(queryUsers.ToList());
                availableSubscribers.AddRange(queryExistingtUsers.ToList());
                availableSubscribers.AddRange(queryTeams.ToList());

                return availableSubscribers.FirstOrDefault();
            }
        }

        /// <summary>
        /// Query of the profile IDs already subscribed to the feed, used as a NOT IN subquery. Rows
        /// with a null MMPROFILEID are dropped first, so each result is the column's value.
        /// </summary>
        private static IQueryable<int> QuerySubscribedUsers(int nFeedID, MMEADataContext context)
        {
            return context.Subscriptions.Where(q => q.SubscriptionTagID == nFeedID && q.MMPROFILEID != null).Select(q => q.MMPROFILEID.Value);
        }

        /// <summary>
        /// Query of the subscription user IDs already subscribed to the feed. Rows without a
        /// subscription user are left out.
        /// </summary>
        private static IQueryable<int> QuerySubscribedSubscriptionUsers(int nFeedID, MMEADataContext context)
        {
            return context.Subscriptions.Where(q => q.SubscriptionTagID == nFeedID && q.SubscriptionUserID != null).Select(q => q.SubscriptionUserID.Value);
        }

        /// <summary>
        /// Query of the team IDs already subscribed to the feed. Rows without a team are left out.
        /// </summary>
        private static IQueryable<int> QuerySubscribedTeams(int nFeedID, MMEADataContext context)
        {

            return context.Subscriptions.Where(q => q.SubscriptionTagID == nFeedID && q.TeamID != null).Select(q => q.TeamID.Value);
        }

        public static int GetSubscriptionTagId(string strName)
        {
            using (var context = GetDataContext())
            {
                // FirstOrDefault on an int projection returns 0 when no tag has that name.
                return context.SubscriptionTags.Where(p => p.Name == strName).Select(p => p.ID).FirstOrDefault();
            }
        }

        public static string GetSubscriptionTagName(int iID)
        {
            using (var context = GetDataContext())
            {
                // Returns null when no tag has that ID.
                return context.SubscriptionTags.Where(p => p.ID == iID).Select(p => p.Name).FirstOrDefault();
            }
        }

        public static SubscriptionTag GetSubscriptionTag(int nId)
        {
            using (var context = GetDataContext())
            {
                // Returns the whole tag row, or null when the ID is not found.
                return context.SubscriptionTags.Where(p => p.ID == nId).FirstOrDefault();
            }
        }

        public static SubscriptionTag GetSubscriptionTag(string strName)
        {
            using (var context = GetDataContext())
            {
                // Returns the first tag with that name, or null.
                return context.SubscriptionTags.Where(p => p.Name == strName).FirstOrDefault();
            }
        }

        public static bool CheckSubscriptionTagExists(int nTagID)
        {
            using (var context = GetDataContext())
            {
                try
                {
                    // Any exception from this query is caught and gives false. A false result can
                    // therefore mean either that no tag exists or that the lookup failed.
                    return context.SubscriptionTags.Any(t => t.ID == nTagID);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static bool CheckSubscriptionUserExists(int nSUserID)
        {
            using (var context = GetDataContext())
            {
                try
                {
                    // As with the tag check, any exception gives false, the same result as a
                    // missing subscription user.
                    return context.SubscriptionUsers.Any(su => su.ID == nSUserID);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static int GetUserCount()
        {
            using (var context = GetDataContext())
            {
                // Counts all subscription users, with no tenant filter.
                return context.SubscriptionUsers.Count();
            }
        }

        public static int GetUserCountWithoutSubscription()
        {
            using (var context = GetDataContext())
            {
                // Counts subscription users that have no subscription row at all.
                return context.SubscriptionUsers.Count(s => !s.Subscriptions.Any());
            }
        }

        /// <summary>
        /// Runs updateDelegate on every subscription user in the caller's context and submits after
        /// each one, so every user's change is saved separately. The caller owns the context and
        /// its lifetime. With a null delegate the users are still enumerated, but nothing is called
        /// or saved.
        /// </summary>
        public static void UpdateUsers(MMEADataContext context, UpdateDataDelegate<SubscriptionUser> updateDelegate)
        {
            var profiles = from profile in context.SubscriptionUsers select profile;
            foreach (var profile in profiles)
            {
                if (updateDelegate != null)
                {
                    updateDelegate(profile);
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Opens and disposes its own context around the overload that takes a context.
        /// </summary>
        public static void UpdateUsers(UpdateDataDelegate<SubscriptionUser> updateDelegate)
        {
            using (var context = GetDataContext())
            {
                UpdateUsers(context, updateDelegate);
            }
        }
    }
}
