using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The option bit of a team that a policy can address as a plain team. It lies above the bits
    /// of TeamOptions, in the same Options column.
    /// </summary>
    [Flags]
    public enum ServiceTeamServiceFlags
    {
        None = 0,
        UserTeam = 0x1000
    }

    /// <summary>
    /// The option bit of a schedule that a policy addresses as a plain schedule; all others are
    /// service schedules.
    /// </summary>
    [Flags]
    public enum ScheduleOptionFlags
    {
        None = 0,
        UserSchedule = 0x1
    }
}
