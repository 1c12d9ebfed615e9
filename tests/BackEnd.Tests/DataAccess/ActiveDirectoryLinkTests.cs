using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.Models.ActiveDirectory;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// The links between local objects and the directory entries they are synchronized from.
    /// </summary>
    public class ActiveDirectoryLinkTests
    {
        static ActiveDirectoryLinkTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void AGroupLinkedAsTeamAndAsSubscriptionTeamKeepsBothLinks()
        {
            int nTeamId = DataAccessDatabase.NewId(), nSubscriptionTeamId = DataAccessDatabase.NewId();
            string strGuid = Guid.NewGuid().ToString();
            var group = new ActiveDirectoryInfo { Guid = strGuid, DistinguishedName = "CN=" + strGuid + ",DC=example,DC=com", Name = "Operators" };

            ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.Team, nTeamId, group);
            ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.SubscriptionTeam, nSubscriptionTeamId, group);

            Assert.Equal(strGuid, ActiveDirectoryDataManager.GetActiveDirectoryInfo(ObjectTypes.Team, nTeamId).Guid);
            Assert.Equal(strGuid, ActiveDirectoryDataManager.GetActiveDirectoryInfo(ObjectTypes.SubscriptionTeam, nSubscriptionTeamId).Guid);
        }

        static int NewSyncedSubscriptionUser(string strGuid)
        {
            var user = new SubscriptionUser { UserName = "sub" + strGuid };
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.SubscriptionUsers.InsertOnSubmit(user);
                context.SubmitChanges();
            }
            ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.SubscriptionProfile, user.ID, new ActiveDirectoryInfo { Guid = strGuid, Name = "Subscriber" });
            return user.ID;
        }

        [Fact]
        public void TheCleanupDeletesASyncedSubscriptionUserMissingFromTheKeepList()
        {
            string strGuid = Guid.NewGuid().ToString();
            List<string> listKeep;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Every directory object already in the shared database is kept.
                listKeep = context.ActiveDirectoryObjects.Select(o => o.Guid).ToList();
            }
            int nUserId = NewSyncedSubscriptionUser(strGuid);

            Assert.Equal(new[] { nUserId }, ActiveDirectoryDataManager.CleanSyncedSubscriptionUsers(listKeep).Select(u => u.Id));
        }

        [Fact]
        public void ASyncedSubscriptionUserJoinsTheTeamsOfTheList()
        {
            string strUserGuid = Guid.NewGuid().ToString(), strTeamGuid = Guid.NewGuid().ToString();
            NewSyncedSubscriptionUser(strUserGuid);
            ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.Team, DataAccessDatabase.NewId(), new ActiveDirectoryInfo { Guid = strTeamGuid, Name = "Operators" });

            Assert.Equal(new[] { "Operators" }, ActiveDirectoryDataManager.UpdateSubscriptionTeamMemberShips(strUserGuid, new List<string> { strTeamGuid }, false).TeamsAdded);
        }
    }
}
