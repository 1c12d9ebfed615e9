using System;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Models.Tenants;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// How an entity is assigned to tenants: public or a set of tenants, never both; and what a
    /// user of a tenant sees of the others.
    /// </summary>
    public class TenantRulesTests
    {
        static TenantRulesTests()
        {
            DataAccessDatabase.Connect();
        }

        static int[] TenantsOf(int nPolicyId)
        {
            return TenantDataManager.GetTenantIdsOfEntity(nPolicyId, EntityTypes.Policy).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void PublicReplacesTheTenantsAndATenantReplacesPublic()
        {
            int nPolicyId = DataAccessDatabase.NewId();
            int nFirst = DataAccessDatabase.NewId(), nSecond = DataAccessDatabase.NewId(), nThird = DataAccessDatabase.NewId();

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nFirst, nSecond });
            Assert.Equal(new[] { nFirst, nSecond }, TenantsOf(nPolicyId));

            // The public tenant anywhere in the list makes the entity public and drops the rest.
            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nThird, TenantInfo.PublicTenant });
            Assert.Equal(new[] { TenantInfo.PublicTenant }, TenantsOf(nPolicyId));

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nThird });
            Assert.Equal(new[] { nThird }, TenantsOf(nPolicyId));
        }

        [Fact]
        public void ANewSetKeepsTheTenantsStillWantedAndRemovesTheOthers()
        {
            int nPolicyId = DataAccessDatabase.NewId();
            int nFirst = DataAccessDatabase.NewId(), nSecond = DataAccessDatabase.NewId(), nThird = DataAccessDatabase.NewId();

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nFirst, nSecond });
            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nSecond, nThird });
            Assert.Equal(new[] { nSecond, nThird }, TenantsOf(nPolicyId));

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nSecond });
            Assert.Equal(new[] { nSecond }, TenantsOf(nPolicyId));
            Assert.Empty(TenantsOf(DataAccessDatabase.NewId()));
        }

        [Fact]
        public void AUserOfATenantFindsHimselfAndTheUsersOfHisTenantOnly()
        {
            int nTenantId = DataAccessDatabase.NewId(), nOtherTenantId = DataAccessDatabase.NewId();
            int[] ids;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var profiles = new[] { "self", "second", "third", "other" }.Select(s => new MMPROFILE { PROFNAME = s + nTenantId, ADRNAME = s }).ToArray();
                context.MMPROFILEs.InsertAllOnSubmit(profiles);
                context.SubmitChanges();
                ids = profiles.Select(p => p.ID).ToArray();
                context.TenantEntities.InsertAllOnSubmit(ids.Select((id, i) => new TenantEntity { TenantID = i < 3 ? nTenantId : nOtherTenantId, EntityType = (int)EntityTypes.User, EntityID = id }));
                context.SubmitChanges();
            }

            // The portal's recipient search for a user who is not a global administrator.
            var parameters = new EntityDataManager.QueryEntitiesParameters(new UserInfo { Id = ids[0] }, ScopeTypes.Tenant, false) { EntityTypes = EntityTypes.User };
            Assert.Equal(ids.Take(3), EntityDataManager.GetEntities(parameters).Select(e => e.ID.Value).OrderBy(id => id));
        }

        [Fact]
        public void AUserOfATenantGetsTheDetailsOfTheEventsOfHisTenantOnly()
        {
            int nServiceId = DataAccessDatabase.NewId(), nTenantId = DataAccessDatabase.NewId(), nOtherTenantId = DataAccessDatabase.NewId();
            int nUserId = DataAccessDatabase.NewId(), nOtherUserId = DataAccessDatabase.NewId();
            int nEventId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.TenantEntities.InsertAllOnSubmit(new[]
                {
                    new TenantEntity { TenantID = nTenantId, EntityType = (int)EntityTypes.ModuleService, EntityID = nServiceId },
                    new TenantEntity { TenantID = nTenantId, EntityType = (int)EntityTypes.User, EntityID = nUserId },
                    new TenantEntity { TenantID = nOtherTenantId, EntityType = (int)EntityTypes.User, EntityID = nOtherUserId },
                });
                context.SubmitChanges();
                // The context would read the EventsIndex that the database fills back with SQL that
                // MariaDB refuses, so the event row is written with SQL.
                context.ExecuteCommand("INSERT INTO [EAEvents] ([EventID], [EventName], [EventType], [Timestamp], [ServiceFrom], [ServiceTo], [ServerID], [Status], [Options], [ModuleServiceID]) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                    1, "Disk full", "Error", DateTime.UtcNow, "Connector", "Policies", "server", "Processed", 0, nServiceId);
                nEventId = context.EAEvents.Where(e => e.ModuleServiceID == nServiceId).Select(e => e.ID).Single();
            }

            Assert.Equal(nEventId, EventsDataManager.GetEventDetailsById(nEventId, nUserId, false).ID);
            Assert.Null(EventsDataManager.GetEventDetailsById(nEventId, nOtherUserId, false));
        }

        [Fact]
        public void WithNoScopeAUserSeesOnlyTheFeedsHeSubscribed()
        {
            int nUserId = DataAccessDatabase.NewId(), nSubUserId = DataAccessDatabase.NewId(), nTenantId = DataAccessDatabase.NewId();
            int nFeedId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var feed = new SubscriptionTag { Name = "feed" + nUserId, IsPublic = true, IsEnabled = true, LastNotified = DateTime.UtcNow };
                context.SubscriptionTags.InsertOnSubmit(feed);
                context.SubmitChanges();
                nFeedId = feed.ID;
            }

            Assert.False(FeedDataManager.IsFeedAvailableForSubscribe(nFeedId, nUserId, ScopeTypes.None, false, new[] { nTenantId }, false));
            Assert.False(FeedDataManager.IsFeedAvailableForSubscriptionUser(nFeedId, nSubUserId, ScopeTypes.None, new[] { nTenantId }, false));

            // "All subscribed" lists the user's subscriptions.
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.Subscriptions.InsertOnSubmit(new Subscription { SubscriptionTagID = nFeedId, MMPROFILEID = nUserId });
                context.SubmitChanges();
            }
            var parameters = new QueryListParameters(new UserInfo { Id = nUserId }, ScopeTypes.None, true);
            Assert.Equal(new[] { nFeedId }, FeedDataManager.GetFeeds(parameters, new int[0], false, nUserId, null, null).Select(f => f.ID));
        }
    }
}
