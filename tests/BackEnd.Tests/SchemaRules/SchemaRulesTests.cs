using System;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules;
using Evtaria.Xml;
using static BackEnd.Tests.OperationsAndTaskScheduler.ModuleProcessTests;
using Xunit;

namespace BackEnd.Tests.SchemaRules
{
    /// <summary>
    /// The rules that the MMEA schema keeps for the code: the first service action reservation, a
    /// remote job's status and the tenants' inconsistencies; and how a configuration change
    /// reaches a running module of another server: the update made from the changed configuration,
    /// and the module's request for one, kept with its server.
    /// </summary>
    public class SchemaRulesTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static SchemaRulesTests()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

#pragma warning disable CS0618
        [Fact]
        public void AnInstanceHoldsAnActionUntilItsReservationAndTimeoutLapse()
        {
            string strService = "Service" + Guid.NewGuid().ToString("N");
            var first = new ActionSynchronizer { DBConnectionString = ODBC_CONNECTION, InstanceID = "SRV1", UseChache = false, ReservationTimeout = TimeSpan.FromSeconds(30) };
            var second = new ActionSynchronizer { DBConnectionString = ODBC_CONNECTION, InstanceID = "SRV2", UseChache = false, ReservationTimeout = TimeSpan.FromSeconds(30) };
            var dtStart = new DateTime(2026, 12, 1, 10, 0, 0);

            var result = first.ReserveAction("MOMConnector", strService, "SendMessage", dtStart, TimeSpan.FromSeconds(10));
            Assert.True(result.Reserved);
            Assert.False(result.OtherReservationDiscarded);
            // Within the reservation and its timeout the other instance is refused, also for a later message.
            Assert.False(second.ReserveAction("MOMConnector", strService, "SendMessage", dtStart, TimeSpan.FromSeconds(10)).Reserved);
            Assert.False(second.ReserveAction("MOMConnector", strService, "SendMessage", dtStart.AddSeconds(40), TimeSpan.FromSeconds(10)).Reserved);
            Assert.True(first.ReserveAction("MOMConnector", strService, "SendMessage", dtStart.AddSeconds(5), TimeSpan.FromSeconds(10)).Reserved);

            // Once they lapse, the other instance takes the action over and drops the lapsed reservation.
            result = second.ReserveAction("MOMConnector", strService, "SendMessage", dtStart.AddSeconds(46), TimeSpan.FromSeconds(10));
            Assert.True(result.Reserved);
            Assert.True(result.OtherReservationDiscarded);
            Assert.False(first.ReserveAction("MOMConnector", strService, "SendMessage", dtStart.AddSeconds(47), TimeSpan.FromSeconds(10)).Reserved);
        }
#pragma warning restore CS0618

        [Fact]
        public void AJobsStatusReadsTheSameUnderBothNames()
        {
            // A job as sp_RemoteExecuteNextJob leaves it: running under JobStatus.
            Sql("INSERT INTO RemoteJobs (CreationTime, JobStatus, StartTime, ProfileName) VALUES (UTC_TIMESTAMP(), 1, UTC_TIMESTAMP(), 'schema')");
            int nJobId = Convert.ToInt32(Sql("SELECT MAX(ID) FROM RemoteJobs WHERE ProfileName = 'schema'"));
            Sql("UPDATE RemoteJobs SET JobStatus = 2 WHERE ID = ?", nJobId);
            var job = ActionDataManager.GetJob(nJobId);
            Assert.Equal((int)RemoteJobStatus.Running, job.Status);

            // A module writes the finished status under Status; the job reads finished.
            job.Status = (int)RemoteJobStatus.Executed;
            Assert.True(ActionDataManager.UpdateJobStatus(job));
            Assert.Equal(RemoteJobStatus.Executed, ActionDataManager.GetJob(nJobId).JobStatus);
        }

        /// <summary>
        /// A job stored as the client API stores one: inserted ready, then its status updated
        /// from the entity, which leaves Status NULL; modules pick it up by its Status.
        /// </summary>
        [Fact]
        public void AJobStoredReadyUnderJobStatusIsReadyUnderStatus()
        {
            var job = new Evtaria.DataAccess.EA.Database.RemoteJob { CreationTime = DateTime.UtcNow, JobStatus = RemoteJobStatus.Ready, ProfileName = "schema" };
            ActionDataManager.InsertJob(job);
            Assert.True(ActionDataManager.UpdateJobStatus(job));
            Assert.Equal((int)RemoteJobStatus.Ready, ActionDataManager.GetJob(job.ID).Status);
        }

        [Fact]
        public void ATeamsMemberAndASchedulesTeamOfAnotherTenantAreRecordedOnceForAllTenantsWhileTheyHold()
        {
            string strName = "schema" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Sql("INSERT INTO Tenants (Name, Description, Type, Enabled, Options) VALUES (?, '', 0, 1, 0)", strName + "A");
            Sql("INSERT INTO Tenants (Name, Description, Type, Enabled, Options) VALUES (?, '', 0, 1, 0)", strName + "B");
            int nTenantA = Convert.ToInt32(Sql("SELECT ID FROM Tenants WHERE Name = ?", strName + "A"));
            int nTenantB = Convert.ToInt32(Sql("SELECT ID FROM Tenants WHERE Name = ?", strName + "B"));
            Sql("INSERT INTO MMESCGROUPS (ESCGROUP, OPTIONS) VALUES (?, 0)", strName);
            int nTeamId = Convert.ToInt32(Sql("SELECT ID FROM MMESCGROUPS WHERE ESCGROUP = ?", strName));
            Sql("INSERT INTO MMESCSGROUPS (ESCSGROUP) VALUES (?)", strName);
            int nScheduleId = Convert.ToInt32(Sql("SELECT ID FROM MMESCSGROUPS WHERE ESCSGROUP = ?", strName));
            Sql("INSERT INTO ScheduleTeams (ScheduleId, TeamId, Options) VALUES (?, ?, 0)", nScheduleId, nTeamId);
            foreach (string strUser in new[] { strName + "x", strName + "y" })
            {
                Sql("INSERT INTO MMPROFILES (PROFNAME) VALUES (?)", strUser);
                Sql("INSERT INTO MMESCALATIONS (ESCGROUP, RECIPIENT, ADMINLEVEL, TeamID, ProfileID) SELECT ?, ?, 0, ?, ID FROM MMPROFILES WHERE PROFNAME = ?", strName, strUser, nTeamId, strUser);
            }
            int nOtherUser = Convert.ToInt32(Sql("SELECT ID FROM MMPROFILES WHERE PROFNAME = ?", strName + "x"));
            int nPublicUser = Convert.ToInt32(Sql("SELECT ID FROM MMPROFILES WHERE PROFNAME = ?", strName + "y"));
            Sql("INSERT INTO TenantEntities (TenantID, EntityType, EntityID, Options) VALUES (?, 2, ?, 0)", nTenantA, nTeamId);
            Sql("INSERT INTO TenantEntities (TenantID, EntityType, EntityID, Options) VALUES (?, 4, ?, 0)", nTenantB, nScheduleId);
            Sql("INSERT INTO TenantEntities (TenantID, EntityType, EntityID, Options) VALUES (?, 1, ?, 0)", nTenantB, nOtherUser);
            Sql("INSERT INTO TenantEntities (TenantID, EntityType, EntityID, Options) VALUES (0, 1, ?, 0)", nPublicUser);

            // -1 is all tenants; a second check finds the same inconsistencies again, they aren't added twice.
            TenantDataManager.RecalculateTenantInconsistencies(30, -1, EntityTypes.Team);
            TenantDataManager.RecalculateTenantInconsistencies(30, -1, EntityTypes.Team);

            try
            {
                var member = Assert.Single(TenantDataManager.GetTenantInconsistencies(-1).Where(i => i.ParentEntityID == nTeamId && i.ParentEntityType == EntityTypes.Team));
                Assert.Equal(nTenantA, member.TenantID);
                Assert.Equal(nOtherUser, member.ChildEntityID);
                Assert.Equal(EntityRelationTypes.Member, member.RelationType);
                // The schedule of tenant B holds the team of tenant A.
                var team = Assert.Single(TenantDataManager.GetTenantInconsistencies(nTenantB).Where(i => i.ParentEntityID == nScheduleId && i.ParentEntityType == EntityTypes.Schedule));
                Assert.Equal(nTeamId, team.ChildEntityID);
                Assert.Equal(EntityRelationTypes.Scheduled, team.RelationType);
                Assert.Empty(TenantDataManager.GetTenantInconsistencies(nTenantB).Where(i => i.ParentEntityID == nTeamId && i.ParentEntityType == EntityTypes.Team));

                // The member leaves the team: a recalculation drops his row; the schedule's row still holds and keeps its first occurrence.
                object first = Sql("SELECT FirstOccurence FROM TenantInconsistencies WHERE ID = ?", team.ID);
                Sql("DELETE FROM MMESCALATIONS WHERE TeamID = ? AND ProfileID = ?", nTeamId, nOtherUser);
                TenantDataManager.RecalculateTenantInconsistencies(30, -1, EntityTypes.Team);
                Assert.Empty(TenantDataManager.GetTenantInconsistencies(-1).Where(i => i.ParentEntityID == nTeamId && i.ParentEntityType == EntityTypes.Team));
                Assert.Equal(first, Sql("SELECT FirstOccurence FROM TenantInconsistencies WHERE ID = ?", team.ID));
            }
            finally
            {
                // Other tests read the tenants: the test's own go again.
                Sql("DELETE FROM TenantInconsistencies WHERE TenantID IN (?, ?)", nTenantA, nTenantB);
                Sql("DELETE FROM TenantEntities WHERE TenantID IN (?, ?) OR (EntityType = 1 AND EntityID = ?)", nTenantA, nTenantB, nPublicUser);
                Sql("DELETE FROM Tenants WHERE ID IN (?, ?)", nTenantA, nTenantB);
            }
        }

        private static CXMLMessage Configuration(int nPort)
        {
            var xmlConfig = new CXMLMessage();
            Assert.True(xmlConfig.SetXml("<mm_message><mm_header type='config' /><mm_config group='Module'>" +
                "<param name='Services' type='LIST'><value><list_descriptor><param name='Name' type='STRING' /><param name='Port' type='INTEGER' /></list_descriptor>" +
                "<list_member id='1' guid='2732acb3-fb09-42cf-9490-ac920e49d16f'><param name='Name'><value>Service</value></param>" +
                "<param name='Port'><value>" + nPort + "</value></param></list_member></value></param></mm_config></mm_message>"));
            return xmlConfig;
        }

        [Fact]
        public void AServiceValueChangedOnAnotherServerModifiesTheService()
        {
            CXMLMessage xmlUpdate = ModuleConfiguration.CreateConsistentConfigurationUpdateMessage(Configuration(59672), Configuration(59680), ConfigurationUpdateModes.All);

            string strMember = "mm_message/mm_config/param[@name=\"Services\"]/value/list_member[@id=\"1\"]";
            Assert.Equal("modify", xmlUpdate.GetNodeValue(strMember + "/@operation"));
            Assert.Equal("59680", xmlUpdate.GetNodeValue(strMember + "/param[@name=\"Port\"]/value"));
        }

        [Fact]
        public void AServersRequestForAnUpdateIsFoundWithTheServerUntilItIsDone()
        {
            string strName = "schema" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Sql("INSERT INTO Modules (QueueName, ModuleName, QueueServerSide, ConfigurationUpdateInterval, ConfigurationUpdateMode, Status) VALUES (?, 'Schema', 1, 60, 15, 0)", strName);
            Sql("INSERT INTO Instances (HostName, Status, LastAliveTimestamp, StatusInt) VALUES (?, 'Running', UTC_TIMESTAMP(), 1)", strName);
            int nModuleId = Convert.ToInt32(Sql("SELECT ID FROM Modules WHERE QueueName = ?", strName));
            int nServerId = Convert.ToInt32(Sql("SELECT ID FROM Instances WHERE HostName = ?", strName));
            try
            {
                // As a module saves a configuration taken over from another server.
                var config = new Evtaria.DataAccess.EA.Database.ModuleConfiguration { ModuleID = nModuleId, ServerID = nServerId, Configuration = "<mm_message/>", Timestamp = DateTime.UtcNow, ConfigurationOptions = ModuleConfigurationOptions.ConfigurationUpdateRequested };
                ModuleDataManager.UpdateModuleConfiguration(config, FlagsEditMode.Combine);
                var requested = Assert.Single(ModuleDataManager.GetModuleConfigurationsWithOptions(nModuleId, ModuleConfigurationOptions.ConfigurationUpdateRequested));
                Assert.Equal(strName, requested.Instance.HostName);
                Assert.Equal(ModuleConfigurationOptions.ConfigurationUpdateRequested, ModuleDataManager.GetModuleConfigurations(nModuleId).Single().ConfigurationOptions);

                // Once the update is applied, the module saves with the request done.
                ModuleDataManager.UpdateModuleConfiguration(config, FlagsEditMode.Subtract);
                Assert.Empty(ModuleDataManager.GetModuleConfigurationsWithOptions(nModuleId, ModuleConfigurationOptions.ConfigurationUpdateRequested));
                Assert.Equal(ModuleConfigurationOptions.Nothing, ModuleDataManager.GetModuleConfigurations(nModuleId).Single().ConfigurationOptions);
            }
            finally
            {
                Sql("DELETE FROM ModuleConfigurations WHERE ModuleID = ?", nModuleId);
                Sql("DELETE FROM Modules WHERE ID = ?", nModuleId);
                Sql("DELETE FROM Instances WHERE ID = ?", nServerId);
            }
        }
    }
}
