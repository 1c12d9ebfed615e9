/*
 * Reads and writes on-call plan settings, plan time windows, per-profile planer settings and
 * per-device duty reminders through data contexts from GetDataContext. Each public method opens
 * its own context and submits its changes before the context is disposed. The private converters
 * turn entity rows into Info models, and CreatePlanerIfNotExists only queues an insert, so its
 * caller must submit it. Integer option fields are bit flags: a bit is set with OR and cleared
 * with AND-NOT, so other bits keep their values.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.OnCall;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Transactions;

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// Joins plan times to plan users on plan ID and keeps pairs whose user row has this
        /// profile, so the user gets the times of every plan they belong to; each matching user row
        /// yields its own copy of a time.
        /// </summary>
        public static List<OnCallTimeInfo> GetTimesForUser(int nUserID)
        {
            using (var context = GetDataContext())
            {
                var relation = context.OnCallPlanTimes
                                .Join(context.OnCallPlanUsers, time => time.OnCallPlanID, user => user.OnCallPlanID, (time, user) => new { time, user })
                                .Where(pair => pair.user.ProfileID == nUserID);

                // The projection runs inside the query, and ToList executes it before the context
                // is disposed. Stored seconds become TimeSpans, so a TimeStart of 30600 gives
                // 08:30:00.
                return relation.Select(h => new OnCallTimeInfo()
                {
                    ID = h.time.ID,
                    PlanID = h.time.OnCallPlanID,
                    DayStart = (WeekDays)h.time.DayStart,
                    DayEnd = (WeekDays)h.time.DayEnd,
                    TimeStart = TimeSpan.FromSeconds((double)h.time.TimeStart),
                    TimeEnd = TimeSpan.FromSeconds((double)h.time.TimeEnd),
                    Options = (OnCallTimeOptions)h.time.Options
                }).ToList();
            }
        }

        public static void SetPlanOptions(int nPlanID, bool bMembersCanPlanStandIns, bool bReadonlyPastShifts)
        {
            using (var context = GetDataContext())
            {
                var plan = context.OnCallPlans.Where(p => p.ID == nPlanID).FirstOrDefault();
                // An unknown plan ID changes nothing and raises no error.
                if (plan == null)
                {
                    return;
                }

                // Bit 4 carries bMembersCanPlanStandIns and bit 8 carries bReadonlyPastShifts. For
                // example, Options 1 with both true becomes 13, and with both false returns to 1.
                plan.Options = bMembersCanPlanStandIns ? (plan.Options | 4) : (plan.Options & ~4);
                plan.Options = bReadonlyPastShifts ? (plan.Options | 8) : (plan.Options & ~8);
                context.SubmitChanges();
            }
        }

        public static void SetPlanerOptions(int nPlanID, int nProfileID, bool bAutosnap, int? nNotifyGapTimeframe)
        {
            using (var context = GetDataContext())
            {
                // The autosnap bit 1 is written to every planer row of the profile across all its
                // plans. The gap timeframe changes only on the row for nPlanID, and null clears
                // it; if the profile has no row for that plan, the timeframe is not stored
                // anywhere.
                foreach (var planer in context.OnCallPlaners.Where(p => p.ProfileID == nProfileID))
                {
                    if (planer.PlanID == nPlanID)
                    {
                        planer.NotifyGapTimeframe = nNotifyGapTimeframe;
                    }
                    planer.Options = bAutosnap ? (planer.Options | 1) : (planer.Options & ~1);
                }
                context.SubmitChanges();
            }
        }

        public static void SetTimes(int nPlanID, bool bIs24x7OnCall, TimeSpan handoverTime, List<OnCallPlanTime> listTimes)
        {
            using (var context = GetDataContext())
            using (var transaction = new TransactionScope())
            {
                var plan = context.OnCallPlans.Where(p => p.ID == nPlanID).FirstOrDefault();
                // If the plan is missing, its options are skipped, but its times are still
                // replaced.
                if (plan != null)
                {
                    // The handover time is stored as whole seconds with any fraction cut off, so
                    // 07:30 is stored as 27000.
                    plan.HandOverTime = (int)handoverTime.TotalSeconds;
                    plan.Options = bIs24x7OnCall ? (plan.Options | 1) : (plan.Options & ~1);
                }
                context.SubmitChanges();

                List<OnCallPlanTime> listDeletable = context.OnCallPlanTimes.Where(time => time.OnCallPlanID == nPlanID).ToList();

                // Existing times are deleted and submitted before the new rows are inserted, so
                // the plan ends up with exactly listTimes. These rows are inserted as given, and
                // their plan ID is not set here.
                if (listDeletable.Count > 0)
                {
                    context.OnCallPlanTimes.DeleteAllOnSubmit(listDeletable);
                    context.SubmitChanges();
                }

                context.OnCallPlanTimes.InsertAllOnSubmit(listTimes);
                context.SubmitChanges();
                transaction.Complete();
            }
        }

        /// <summary>
        /// Returns null for a null plan. It reads navigation collections, so the context must still
        /// be open. TeamID and the time zone come from the first linked team, and the zone falls
        /// back to DEFAULT_TIMEZONE.Id when there is no team, group or zone. Planer info is filled
        /// only when a profile ID is given, and it is looked up for this plan.
        /// </summary>
        private static OnCallPlanInfo AsOnCallPlanInfo(MMEADataContext context, OnCallPlan plan, int? nProfileID)
        {
            if (plan == null)
            {
                return null;
            }

            var team = from t in plan.TeamOnCallPlans select t;
            TeamOnCallPlan firstTeam = team.FirstOrDefault();
            return new OnCallPlanInfo()
            {
                ID = plan.ID,
                Active = plan.Active,
                Name = plan.Name,
                Description = plan.Description,
                FirstGap = plan.FirstGap,
                PlannedUntil = plan.PlannedUntil,
                PlanerInfo = nProfileID.HasValue ? AsOnCallPlanerInfo(context.OnCallPlaners.Where(p => p.ProfileID == nProfileID && p.PlanID == plan.ID).FirstOrDefault()) : null,
                HandoverTime = TimeSpan.FromSeconds((double)plan.HandOverTime),
                Holidays = plan.OnCallPlanHolidays.Select(h => new OnCallPlanHolidayInfo()
                {
                    ID = h.ID,
                    PlanID = h.OnCallPlanID,
                    Holiday = h.Holiday,
                    Options = (OnCallPlanHolidayOptions)h.Options
                }).ToList(),
                TeamID = firstTeam?.TeamID,
                ExceptionDays = plan.OnCallPlanExceptionDays.Select(h => new OnCallPlanExceptionDayInfo()
                {
                    ID = h.ID,
                    PlanID = h.OnCallPlanID,
                    ExceptionDay = h.ExceptionDay,
                    Options = (OnCallPlanExceptionDayOptions)h.Options
                }).ToList(),
                Times = plan.OnCallPlanTimes.Select(t => AsOnCallTimeInfo(t)).ToList(),
                Options = (OnCallPlanOptions)plan.Options,
                TimeZoneId = firstTeam != null && firstTeam.MMESCGROUP != null && firstTeam.MMESCGROUP.TimeZone != null ? firstTeam.MMESCGROUP.TimeZone.TimeZoneID : DEFAULT_TIMEZONE.Id
            };
        }

        private static OnCallTimeInfo AsOnCallTimeInfo(OnCallPlanTime time)
        {
            if (time == null)
            {
                return null;
            }

            return new OnCallTimeInfo()
            {
                ID = time.ID,
                PlanID = time.OnCallPlanID,
                DayStart = (WeekDays)time.DayStart,
                DayEnd = (WeekDays)time.DayEnd,
                TimeStart = TimeSpan.FromSeconds((double)time.TimeStart),
                TimeEnd = TimeSpan.FromSeconds((double)time.TimeEnd),
                Options = (OnCallTimeOptions)time.Options
            };
        }

        private static OnCallPlanerInfo AsOnCallPlanerInfo(OnCallPlaner planer)
        {
            if (planer == null)
            {
                return null;
            }

            return new OnCallPlanerInfo()
            {
                ID = planer.ID,
                ProfileID = planer.ProfileID,
                NotifyGapTimeframe = planer.NotifyGapTimeframe,
                Options = (OnCallPlanerOptions)planer.Options
            };
        }

        /// <summary>
        /// With no plan ID, the lookup of an existing row for the plan is skipped, so this overload
        /// queues a new planer whenever a profile ID is given.
        /// </summary>
        private static bool CreatePlanerIfNotExists(MMEADataContext context, OnCallPlan plan, int? nProfileID)
        {
            return CreatePlanerIfNotExists(context, null, plan, nProfileID);
        }

        /// <summary>
        /// Returns true only when a new planer row was queued, and the caller must call
        /// SubmitChanges to store it.
        /// </summary>
        private static bool CreatePlanerIfNotExists(MMEADataContext context, int? nPlanID, OnCallPlan plan, int? nProfileID)
        {
            OnCallPlaner planer = null;
            if (!nProfileID.HasValue)
            {
                return false;
            }

            if (nPlanID.HasValue)
            {
                planer = context.OnCallPlaners.Where(p => p.ProfileID == nProfileID && p.PlanID == nPlanID).FirstOrDefault();
            }
            if (planer == null)
            {
                // The new row copies the Options of whichever existing planer row of this profile
                // the query returns first, or uses 1 (autosnap) when the profile has none. This
                // way the profile's flag settings carry over to new plans.
                var firstPlaner = context.OnCallPlaners.Where(p => p.ProfileID == nProfileID).FirstOrDefault();
                var inherit = firstPlaner != null ? firstPlaner.Options : 1;
                planer = new OnCallPlaner()
                {
                    OnCallPlan = plan,
                    ProfileID = nProfileID.Value,
                    NotifyGapTimeframe = null,
                    Options = inherit
                };
                context.OnCallPlaners.InsertOnSubmit(planer);

                return true;
            }

            return false;
        }

        public static List<OnCallDutyReminder> GetDutyReminders(int userId, string deviceType)
        {
            using (var context = GetDataContext())
            {
                // Matches reminders on both the profile and the exact device string.
                return context.OnCallDutyReminders.Where(r => r.ProfileID == userId && r.Device == deviceType.ToString()).ToList();
            }
        }

        public static void UpdateDutyRemindersForUserDevice(int userId, string deviceType, List<OnCallDutyReminder> reminders)
        {
            using (var context = GetDataContext())
            {
                // The deletion runs and commits through its own context before the new reminders
                // are submitted here, so the two steps are not in one transaction.
                DeleteDutyRemindersForDevice(userId, deviceType);
                context.OnCallDutyReminders.InsertAllOnSubmit(reminders);
                context.SubmitChanges();
            }
        }

        public static void DeleteDutyRemindersForDevice(int userId, string deviceType)
        {
            using (var context = GetDataContext())
            {
                var remindersToDelete = context.OnCallDutyReminders.Where(r => r.ProfileID == userId && r.Device == deviceType.ToString());
                context.OnCallDutyReminders.DeleteAllOnSubmit(remindersToDelete);
                context.SubmitChanges();
            }
        }

        private static TimeZoneInfo GetTeamTimezoneByPlanID(MMEADataContext context, int nPlanID)
        {
            try
            {
                // Takes the time zone of the first team group linked to the plan. A plan with no
                // team, or a group with no zone, gives UTC.
                var timeZone = context.TeamOnCallPlans.Where(p => p.OnCallPlanID == nPlanID).Join(context.MMESCGROUPs, p => p.TeamID, t => t.ID, (p, t) => t.TimeZone).FirstOrDefault();

                // FindSystemTimeZoneById throws for an ID the system does not know. The catch
                // turns that, and any query failure, into UTC.
                return timeZone != null ? TimeZoneInfo.FindSystemTimeZoneById(timeZone.TimeZoneID) : TimeZoneInfo.Utc;
            }
            catch
            {
                return TimeZoneInfo.Utc;
            }
        }

        public static bool IsOverlapping(int nPlanID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes, int nHierarchy = 0)
        {
            using (var context = GetDataContext())
            {
                // Opens a context only for the context-taking overload, passing nHierarchy through
                // unchanged with a default of 0.
                return IsOverlapping(context, nPlanID, dateStart, dateEnd, targetShiftTypes, nHierarchy);
            }
        }
    }
}
