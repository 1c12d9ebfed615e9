using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evtaria.Common.DateAndTime;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models.AccessControl;
using Evtaria.Models;
using Evtaria.Models.OnCall;
using Evtaria.UI.Schedules;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// The holiday and shift ranges of an on-call plan that planning and the rotation job rest on.
    /// </summary>
    public class OnCallRulesTests
    {
        static OnCallRulesTests()
        {
            DataAccessDatabase.Connect();
        }

        static List<DateTime> Holidays(int nPlanId)
        {
            return OnCallDataManager.GetHolidays(nPlanId, null, false).Select(h => h.Holiday).ToList();
        }

        [Fact]
        public void SavingOneYearLeavesTheOtherYearsAlone()
        {
            int nPlanId = DataAccessDatabase.NewId();
            OnCallDataManager.SetHolidays(nPlanId, new List<DateTime> { new DateTime(2024, 12, 24), new DateTime(2025, 12, 25) });

            // Only 2025 is replaced; a date of another year in the list is neither stored nor
            // removes anything.
            OnCallDataManager.SetHolidays(nPlanId, 2025, new List<DateTime> { new DateTime(2025, 1, 6), new DateTime(2026, 1, 1) });
            Assert.Equal(new[] { new DateTime(2024, 12, 24), new DateTime(2025, 1, 6) }, Holidays(nPlanId));

            OnCallDataManager.SetHolidays(nPlanId, 2025, new List<DateTime>());
            Assert.Equal(new[] { new DateTime(2024, 12, 24) }, Holidays(nPlanId));

            // Without a year the list is the whole set.
            OnCallDataManager.SetHolidays(nPlanId, new List<DateTime> { new DateTime(2030, 5, 1) });
            Assert.Equal(new[] { new DateTime(2030, 5, 1) }, Holidays(nPlanId));
        }

        [Fact]
        public void YearRangesEndBeforeTheNextYearAndDateRangesIncludeBothEnds()
        {
            int nPlanId = DataAccessDatabase.NewId();
            var all = new List<DateTime> { new DateTime(2023, 12, 31), new DateTime(2024, 1, 1), new DateTime(2025, 7, 4), new DateTime(2026, 12, 31), new DateTime(2027, 1, 1) };
            OnCallDataManager.SetHolidays(nPlanId, all);

            Assert.Equal(new[] { new DateTime(2025, 7, 4) }, OnCallDataManager.GetHolidays(nPlanId, 2025, false).Select(h => h.Holiday));
            Assert.Equal(new[] { new DateTime(2024, 1, 1), new DateTime(2025, 7, 4), new DateTime(2026, 12, 31) },
                OnCallDataManager.GetHolidays(nPlanId, 2025, true).Select(h => h.Holiday));
            Assert.Equal(new[] { new DateTime(2024, 1, 1), new DateTime(2025, 7, 4) },
                OnCallDataManager.GetHolidays(nPlanId, new DateTime(2024, 1, 1), new DateTime(2025, 7, 4)).Select(h => h.Holiday));
        }

        [Fact]
        public void AHolidaysOwnOnCallWindowLiesOnTheHolidayInTheTeamsTimeZone()
        {
            // A 24/7 plan in Berlin (UTC+1 in December) with on-call from 08:00 to 12:00 on
            // holidays; the holiday is the local 24th, from 23:00 UTC on the 23rd.
            TimeZoneInfo berlin = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin");
            var plan = new OnCallPlanInfo { ID = 1, Options = OnCallPlanOptions.AlldayOnCall, TimeZoneId = "Europe/Berlin", Times = new List<OnCallTimeInfo>
            {
                new OnCallTimeInfo { DayStart = WeekDays.Holiday, DayEnd = WeekDays.Holiday, TimeStart = TimeSpan.FromHours(8), TimeEnd = TimeSpan.FromHours(12) }
            } };
            var holidays = new List<TimeFrame> { new TimeFrame { Start = new DateTime(2025, 12, 23, 23, 0, 0), End = new DateTime(2025, 12, 24, 23, 0, 0) } };

            var frames = (List<TimeFrame>)typeof(TeamTimeOverlayManager).GetMethod("GetOnCallTimeFrames", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { plan, new DateTime(2025, 12, 22), new DateTime(2025, 12, 27), berlin, new List<TimeFrame>(), holidays });

            Assert.Contains(frames, f => f.Start == new DateTime(2025, 12, 24, 7, 0, 0) && f.End == new DateTime(2025, 12, 24, 11, 0, 0));
        }

        [Fact]
        public void ShiftsOverlapOnTheSameLevelAndRotationsOnAny()
        {
            int nPlanId = DataAccessDatabase.NewId();
            var day = new DateTime(2025, 3, 10);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var user = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileDisplayName = "on call", Options = 0 };
                context.OnCallPlanUsers.InsertOnSubmit(user);
                context.SubmitChanges();
                context.OnCallPlanShifts.InsertAllOnSubmit(new[]
                {
                    new OnCallPlanShift { OnCallPlanUserID = user.ID, DateStart = day.AddHours(8), DateEnd = day.AddHours(16), Hierarchy = 0, Options = 0 },
                    new OnCallPlanShift { OnCallPlanUserID = user.ID, DateStart = day.AddDays(1), DateEnd = day.AddDays(2), Hierarchy = 0, Options = (int)OnCallShiftOptions.AbsoluteTimes },
                    new OnCallPlanShift { OnCallPlanUserID = user.ID, DateStart = day.AddDays(3), DateEnd = day.AddDays(4), Hierarchy = 1, Options = (int)OnCallShiftOptions.AbsoluteTimes },
                });
                context.OnCallRotations.InsertOnSubmit(new OnCallRotation { OnCallPlanID = nPlanId, DateStart = day.AddDays(10), DateEnd = day.AddDays(12), Interval = 1, Options = 0 });
                context.SubmitChanges();
            }

            // A range that only touches the shift's end still overlaps.
            Assert.True(OnCallDataManager.IsOverlapping(nPlanId, day.AddHours(16), day.AddHours(20), OnCallShiftTypes.Shift));
            Assert.False(OnCallDataManager.IsOverlapping(nPlanId, day.AddHours(17), day.AddHours(20), OnCallShiftTypes.Shift));
            // On level 0, shifts with absolute times are left out; on a higher level they count.
            Assert.False(OnCallDataManager.IsOverlapping(nPlanId, day.AddDays(1), day.AddDays(2), OnCallShiftTypes.Shift));
            Assert.False(OnCallDataManager.IsOverlapping(nPlanId, day.AddDays(3), day.AddDays(4), OnCallShiftTypes.Shift));
            Assert.True(OnCallDataManager.IsOverlapping(nPlanId, day.AddDays(3), day.AddDays(4), OnCallShiftTypes.Shift, 1));
            // Rotations are only looked at when asked for.
            Assert.False(OnCallDataManager.IsOverlapping(nPlanId, day.AddDays(11), day.AddDays(11), OnCallShiftTypes.Shift));
            Assert.True(OnCallDataManager.IsOverlapping(nPlanId, day.AddDays(11), day.AddDays(11), OnCallShiftTypes.All));
        }

        [Fact]
        public void AOneMemberRotationGivesItsMemberNoStandInDays()
        {
            int nPlanId = DataAccessDatabase.NewId();
            var month = new DateTime(2025, 3, 1);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var user = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileID = DataAccessDatabase.NewId(), ProfileDisplayName = "alone", Options = 0 };
                var rotation = new OnCallRotation { OnCallPlanID = nPlanId, DateStart = month, DateEnd = month.AddDays(30), Interval = 7, Options = 0 };
                context.OnCallRotationUsers.InsertOnSubmit(new OnCallRotationUser { OnCallPlanUser = user, OnCallRotation = rotation, Hierarchy = 0, Options = 0 });
                context.SubmitChanges();
            }

            // The page reads a month; outside the primary layer a block's days go to the other
            // members, so a single member gets none.
            var standIn = OnCallDataManager.GetOnCallUsers(0, ScopeTypes.System, 0, nPlanId, month, month.AddMonths(1), OnCallShiftLayers.StandIn);
            Assert.Equal(0, standIn.Single().NumberShifts);
            var primary = OnCallDataManager.GetOnCallUsers(0, ScopeTypes.System, 0, nPlanId, month, month.AddMonths(1), OnCallShiftLayers.Primary);
            Assert.Equal(31, primary.Single().NumberShifts);
        }

        [Fact]
        public void EachRotationInTheRangeCountsItsOwnDays()
        {
            int nPlanId = DataAccessDatabase.NewId();
            var month = new DateTime(2025, 3, 1);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var later = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileID = DataAccessDatabase.NewId(), ProfileDisplayName = "later", Options = 0 };
                var laterRotation = new OnCallRotation { OnCallPlanID = nPlanId, DateStart = month.AddDays(9), DateEnd = month.AddDays(19), Interval = 7, Options = 0 };
                context.OnCallRotationUsers.InsertOnSubmit(new OnCallRotationUser { OnCallPlanUser = later, OnCallRotation = laterRotation, Hierarchy = 0, Options = 0 });
                context.SubmitChanges();
                var earlier = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileID = DataAccessDatabase.NewId(), ProfileDisplayName = "earlier", Options = 0 };
                var earlierRotation = new OnCallRotation { OnCallPlanID = nPlanId, DateStart = month, DateEnd = month.AddDays(4), Interval = 7, Options = 0 };
                context.OnCallRotationUsers.InsertOnSubmit(new OnCallRotationUser { OnCallPlanUser = earlier, OnCallRotation = earlierRotation, Hierarchy = 0, Options = 0 });
                context.SubmitChanges();
            }

            var users = OnCallDataManager.GetOnCallUsers(0, ScopeTypes.System, 0, nPlanId, month, month.AddMonths(1), OnCallShiftLayers.Primary);
            Assert.Equal(11, users.Single(u => u.Name == "later").NumberShifts);
            Assert.Equal(5, users.Single(u => u.Name == "earlier").NumberShifts);
        }

        [Fact]
        public void ANewRotationEndsBeforeTheNextShiftButNotBeforeItsStart()
        {
            int nPlanId = DataAccessDatabase.NewId();
            var day = new DateTime(2025, 3, 10);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var user = new OnCallPlanUser { OnCallPlanID = nPlanId, ProfileDisplayName = "on call", Options = 0 };
                context.OnCallPlanUsers.InsertOnSubmit(user);
                context.TeamOnCallPlans.InsertOnSubmit(new TeamOnCallPlan { OnCallPlanID = nPlanId, TeamID = DataAccessDatabase.NewId(), TeamDisplayName = "team", Options = 0 });
                context.SubmitChanges();
                context.OnCallPlanShifts.InsertAllOnSubmit(new[]
                {
                    new OnCallPlanShift { OnCallPlanUserID = user.ID, DateStart = day.AddDays(-3), DateEnd = day.AddDays(2), Hierarchy = 0, Options = 0 },
                    new OnCallPlanShift { OnCallPlanUserID = user.ID, DateStart = day.AddDays(8), DateEnd = day.AddDays(9), Hierarchy = 0, Options = 0 },
                });
                context.SubmitChanges();
            }

            // The rotation ends the day before the shift that starts within it; the shift that began
            // before its first day is passed over.
            OnCallDataManager.CreateRotation(nPlanId, day, day.AddDays(20));
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                OnCallRotation rotation = context.OnCallRotations.Single(r => r.OnCallPlanID == nPlanId);
                Assert.Equal(day, rotation.DateStart);
                Assert.Equal(day.AddDays(7), rotation.DateEnd);
            }
        }
    }
}
