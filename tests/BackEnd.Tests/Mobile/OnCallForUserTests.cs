using System;
using System.Collections.Generic;
using System.Linq;
using BackEnd.Tests.DataAccess;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.Mobile.Profiles;
using Evtaria.DataAccess.Mobile.RemoteAction;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile.Profiles.Enumerations;
using Xunit;

namespace BackEnd.Tests.Mobile
{
    /// <summary>
    /// The team plans and rotations of one user that "my on-call" and the on-call calendar read,
    /// the user's contact addresses, and the details of a remote job.
    /// </summary>
    public class OnCallForUserTests
    {
        static OnCallForUserTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void AUsersTeamPlansCarryOnlyHisShiftsInTheRangeAndHisRotationsTheirTeam()
        {
            int nProfileId = DataAccessDatabase.NewId();
            int nTeamId = DataAccessDatabase.NewId();
            var day = new DateTime(2025, 6, 2);
            int nPlanId, nShiftId, nRotationId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var plan = new OnCallPlan { Active = true, Name = "plan", HandOverTime = 3600, Options = 0 };
                context.OnCallPlans.InsertOnSubmit(plan);
                context.SubmitChanges();
                nPlanId = plan.ID;
                context.TeamOnCallPlans.InsertOnSubmit(new TeamOnCallPlan { TeamID = nTeamId, TeamDisplayName = "team", OnCallPlanID = nPlanId, Options = 0 });
                var me = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileID = nProfileId, ProfileDisplayName = "me", Options = 0 };
                var other = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileID = nProfileId + 1, ProfileDisplayName = "other", Options = 0 };
                context.OnCallPlanUsers.InsertAllOnSubmit(new[] { me, other });
                context.SubmitChanges();
                var mine = new OnCallPlanShift { OnCallPlanUserID = me.ID, DateStart = day, DateEnd = day.AddDays(1), Hierarchy = 0, Options = 0 };
                context.OnCallPlanShifts.InsertAllOnSubmit(new[]
                {
                    mine,
                    new OnCallPlanShift { OnCallPlanUserID = me.ID, DateStart = day.AddDays(20), DateEnd = day.AddDays(21), Hierarchy = 0, Options = 0 },
                    new OnCallPlanShift { OnCallPlanUserID = other.ID, DateStart = day, DateEnd = day.AddDays(1), Hierarchy = 1, Options = 0 },
                });
                var rotation = new OnCallRotation { OnCallPlanID = nPlanId, DateStart = day.AddDays(2), DateEnd = day.AddDays(30), Interval = 7, Options = 0 };
                context.OnCallRotations.InsertOnSubmit(rotation);
                context.SubmitChanges();
                context.OnCallRotationUsers.InsertOnSubmit(new OnCallRotationUser { OnCallRotationID = rotation.ID, OnCallPlanUserID = me.ID, Hierarchy = 0, Options = 0 });
                context.SubmitChanges();
                nShiftId = mine.ID;
                nRotationId = rotation.ID;
            }

            var teamPlan = Assert.Single(OnCallDataManager.GetTeamPlansWithShiftsForUser(nProfileId, day, day.AddDays(7)));
            Assert.Equal(nTeamId, teamPlan.TeamID);
            Assert.Equal(nPlanId, teamPlan.OnCallPlanID);
            Assert.Equal(TimeSpan.FromHours(1), teamPlan.HandoverTime);
            Assert.Equal(nShiftId, Assert.Single(teamPlan.Shifts).ID);

            var rotationInfo = Assert.Single(OnCallDataManager.GetOnCallRotationsForUser(nProfileId, day, day.AddDays(7)));
            Assert.Equal(nRotationId, rotationInfo.ID);
            Assert.Equal(nTeamId, rotationInfo.TeamID);
            Assert.Equal(nProfileId, Assert.Single(rotationInfo.RotationUsers).ProfileID);
            // The other planned user takes part in no rotation.
            Assert.Empty(OnCallDataManager.GetOnCallRotationsForUser(nProfileId + 1, day, day.AddDays(7)));
        }

        [Fact]
        public void AMobileNumberStoredInDigitGroupsIsTheWholeSmsAddress()
        {
            int nProfileId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var profile = new MMPROFILE { PROFNAME = "mobile" + DataAccessDatabase.NewId(), ADRMOBILE = "+41 79 123 45 67" };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                nProfileId = profile.ID;
            }

            var addresses = UsersDataManager.GetUserContactAddresses(new List<int> { nProfileId }, nProfileId, ScopeTypes.Self)[nProfileId];
            Assert.Equal("+41791234567", addresses.Single(a => a.MediaType == MediaTypes.SMS).Address);
        }

        [Fact]
        public void AJobOfADeletedActionStillHasItsDetails()
        {
            var job = new RemoteJobsHistory { Status = 0, JobStatus = 0, CreationTime = DateTime.UtcNow, ServerID = 1, RemoteActionsHistory = new RemoteActionsHistory { Name = "Restart", Created = DateTime.UtcNow } };
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                context.RemoteJobsHistories.InsertOnSubmit(job);
                context.SubmitChanges();
                context.GetTable<RemoteJobsHistoryParameter>().InsertOnSubmit(new RemoteJobsHistoryParameter { RemoteJobsHistoryID = job.ID, Name = "service", DisplayName = "Service", Value = "spooler" });
                context.SubmitChanges();
            }

            var details = RemoteActionDataManager.GetJobDetails(job.ID);
            Assert.Equal("Restart", details.Name);
            Assert.Null(details.Definition);
            Assert.Equal(new[] { "spooler" }, details.ExecutionParameters.Select(p => p.Value));
        }
    }
}
