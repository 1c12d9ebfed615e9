/*
 * Minimal identity of a schedule shift: its id, team, schedule and a team shift count.
 */
namespace Evtaria.Models.Schedules
{
    public class ScheduleShiftBasicInfo
    {
        public int Id { get; set; }
        public int TeamId { get; set; }
        public int ScheduleId { get; set; }
        public int TeamShiftCount { get; set; }
    }
}
