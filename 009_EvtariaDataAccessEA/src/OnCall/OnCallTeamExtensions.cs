/*
 * Maps a team entity and its optional on-call plan into on-call team info, and can extend it with
 * the schedule shifts active at one instant. ToOnCallTeamInfoEx calls ToOnCallTeamInfo for the
 * base data and uses the data context to look up each shift's schedule name.
 */
using System;
using System.Linq;
using Evtaria.Models.OnCall;
using Evtaria.Models.Schedules;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Conversion;
using Evtaria.Models.Teams;

namespace Evtaria.DataAccess.EA.OnCall
{
    internal static class OnCallTeamExtensions
    {
        /// <summary>
        /// A null plan leaves PlanId, PlanEnd and PlanFirstGap null; team options are parsed with
        /// TeamOptions.None passed as the default.
        /// </summary>
        public static OnCallTeamInfo ToOnCallTeamInfo(this MMESCGROUP t, TeamOnCallPlan plan)
        {
            return new OnCallTeamInfo()
            {
                TeamId = t.ID,
                TeamName = t.ESCGROUP,
                TeamDescription = t.DESCRIPTION,
                TeamTags = t.TeamTags.Select(tt => tt.Tag.Name).ToArray(),
                TeamOptions = EnumHelper.ParseToEnum(t.OPTIONS, TeamOptions.None),
                PlanId = plan?.ID,
                PlanEnd = plan?.OnCallPlan?.PlannedUntil,
                PlanFirstGap = plan?.OnCallPlan?.FirstGap,
                TimeZoneId = t.TimeZone?.TimeZoneID
            };
        }

        /// <summary>
        /// Without loadScheduleShiftsAt, ScheduleShifts stays null rather than empty; with it, a
        /// shift matches when begin ≤ time &lt; end, so a shift from 08:00 to 16:00 matches at
        /// 08:00 but not at 16:00.
        /// </summary>
        public static OnCallTeamInfoEx ToOnCallTeamInfoEx(this MMESCGROUP t, MMEADataContext context, TeamOnCallPlan plan, DateTime? loadScheduleShiftsAt = null)
        {
            return new OnCallTeamInfoEx()
            {
                TeamInfo = t.ToOnCallTeamInfo(plan),
                ScheduleShifts = loadScheduleShiftsAt == null
                    ? null
                    : t.MMESCSCHEDULEs.Where(s => s.RELATIONBEGIN <= loadScheduleShiftsAt.Value && s.RELATIONEND > loadScheduleShiftsAt.Value).Select(s => new ScheduleShiftData()
                    {
                        Id = s.ID,
                        TeamName = t.ESCGROUP,
                        TeamId = t.ID,
                        TeamColor = t.ScheduleTeams.Where(st => st.ScheduleId == s.ESCSGROUPID).FirstOrDefault()?.Color?.ColorCode,
                        ScheduleId = s.ESCSGROUPID,
                        ScheduleName = context.MMESCSGROUPs.Where(mt => s.ESCSGROUPID == mt.ID).FirstOrDefault()?.ESCSGROUP,
                        IsActive = s.ACTIVE == 1,
                        Start = s.RELATIONBEGIN,
                        End = s.RELATIONEND
                    }).ToList()
            };
        }
    }
}
