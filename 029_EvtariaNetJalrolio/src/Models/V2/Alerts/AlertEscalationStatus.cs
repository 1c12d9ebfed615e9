namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    /// <summary>
    /// Unlike most enums here, zero is Ok rather than None, so an unset value reads as a successful
    /// escalation.
    /// </summary>
    public enum AlertEscalationStatus
    {
        Ok = 0,
        /// <summary>
        /// Escalation in progress
        /// </summary>
        InProgress = 1,
        /// <summary>
        /// Escalation was not executed because the target user or team was not a valid JALROLIO user or team at the time of execution.
        /// </summary>
        TargetInvalid = 2,
        /// <summary>
        /// Escalation was not executed because the target user or team has configured to keep their alerts private.
        /// </summary>
        TargetPrivate = 3,
        /// <summary>
        /// Escalation was not executed because its event source has been disabled.
        /// </summary>
        Filtered = 4,
        /// <summary>
        /// Escalation was not executed because any user/team has opted out of alerts for this event category.
        /// </summary>
        Suppressed = 5,
    }
}
