/*
 * Maps schedule database rows to schedule models: group rows become ScheduleInfo, and schedule
 * rows become ScheduleShiftData carrying their team's name and colour. A plain serializable team
 * record sits alongside them.
 */
using System;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Schedules;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Schedules
{
    internal static class ScheduleExtensions
    {
        public static ScheduleInfo ToScheduleInfo(this MMESCSGROUP dbSchedule)
        {
            // A null row maps to null instead of throwing.
            if (dbSchedule == null)
            {
                return null;
            }

            return new ScheduleInfo()
            {
                ID = dbSchedule.ID,
                Name = dbSchedule.ESCSGROUP,
                Description = dbSchedule.DESCRIPTION,
                Options = dbSchedule.OPTIONS
            };
        }

        public static ScheduleShiftData ToScheduleShiftData(this MMESCSCHEDULE data)
        {
            // TeamColor is the colour code of the first team link whose ScheduleId equals this
            // row's group, or null if there is none. IsActive is true only when ACTIVE is 1.
            return new ScheduleShiftData
            {
                Id = data.ID,
                TeamId = data.ESCGROUPID,
                TeamName = data.MMESCGROUP.ESCGROUP,
                TeamColor = data.MMESCGROUP.ScheduleTeams.Where(st => st.ScheduleId == data.ESCSGROUPID)
                    .Select(st => st.Color.ColorCode).FirstOrDefault(),
                ScheduleId = data.ESCSGROUPID,
                IsActive = data.ACTIVE == 1,
                Start = data.RELATIONBEGIN,
                End = data.RELATIONEND
            };
        }
    }

    [Serializable]
    [DataContract]
    public class ScheduleTeamInfo
    {
        public int Id { get; set; }
        public string TeamName { get; set; }
        public string Color { get; set; }
        public int Options { get; set; }
    }
}
