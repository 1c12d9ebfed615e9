namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    /// <summary>
    /// None is 0, so an unset escalation type targets neither a manager nor a team.
    /// </summary>
    public enum AlertEscalationType
    {
        None = 0,
        /// <summary>
        /// Manager
        /// </summary>
        Manager = 1,
        /// <summary>
        /// Team
        /// </summary>
        Team = 2,
    }
}
