using System;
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
    }
}
