namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    /// <summary>
    /// None 0 is not a result the escalation process reports, so a zero here means no result was
    /// set. Only Escalated 1 stands for success; every value from 2 to 9 is a reason the escalation
    /// did not run or failed.
    /// </summary>
    public enum AlertEscalationResultCode
    {
        None = 0,
        /// <summary>
        /// Escalation process started succesfully.
        /// </summary>
        Escalated = 1,
        /// <summary>
        /// The escalation feature is not enabled for your account. Please contact the support team to enable it.
        /// </summary>
        NotEnabled = 2,
        /// <summary>
        /// The callung account does not hold a valid license tio use the feature.
        /// </summary>
        NotLicensed = 3,
        /// <summary>
        /// Escalation feature can be used only a limited number of times per alert. The limit has been reached.
        /// </summary>
        LimitReached = 4,
        /// <summary>
        /// The target user or team in not a valid.Escalation wasn't executed.Acknowledge the alert and try again
        /// </summary>
        TargetNotValid = 5,
        /// <summary>
        /// The target user or team has defined that their alerts are private.Direct calls e.g.from event-sources or from Command Center are not allowed to escalate there.
        /// </summary>
        TargetIsPrivate = 6,
        /// <summary>
        /// Escalation from this user has been alrteady executed this alert and is currnetly in progress.
        /// </summary>
        AlreadyEscalated = 7,
        /// <summary>
        /// An unhandled problem occured during execution.
        /// </summary>
        UnknownError = 8,
        /// <summary>
        /// The team or user as specified by id does not longer exist.
        /// </summary>
        TargetDeleted = 9,
    }
}
