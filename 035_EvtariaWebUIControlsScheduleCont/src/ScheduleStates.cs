namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Value of the ACTIVE column of a duty row (MMGROUPSCHEDULES, MMESCSCHEDULES).
    /// </summary>
    public enum ScheduleStates
    {
        StateActive = 1
    }
}
