/*
 * Pairs a team's on-call info with the schedule shifts loaded for one instant.
 */
using Evtaria.Models.OnCall;
using Evtaria.Models.Schedules;
using System.Collections.Generic;

namespace Evtaria.DataAccess.EA.OnCall
{
    internal class OnCallTeamInfoEx : OnCallTeamInfo
    {
        public OnCallTeamInfo TeamInfo { get; set; }

        public List<ScheduleShiftData> ScheduleShifts { get; set; }
    }
}
