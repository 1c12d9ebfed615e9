/*
 * Pairs an updated shift with the basic details of the shift as it was before.
 */
namespace Evtaria.Models.Schedules
{
    public class ScheduleShiftUpdateData
    {
        public ScheduleShiftData UpdatedShift { get; set; }
        public ScheduleShiftBasicInfo OldShiftInfos { get; set; }
    }
}
