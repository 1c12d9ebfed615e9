namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    /// <summary>
    /// This adds AbuseProtected 9, which the V1 enum lacks, so mapping from V2 to V1 has no target
    /// for that value. Values are spaced and not flags, so compare with equality; the Partly codes
    /// lie 20 above their full counterparts.
    /// </summary>
    public enum AlertDeliveryStatusCodes
    {
        None = 0,
        /// <summary>
        /// Notifications are currently in progress.
        /// </summary>
        Open = 1,
        /// <summary>
        /// All notifications sent to all users failed. Notifications on-call roster and emergency scope were processed without any successful delivery
        /// </summary>
        Failed = 2,
        /// <summary>
        /// All pending notitications were send.
        /// </summary>
        Transmitted = 4,
        /// <summary>
        /// At least one notification reached at least one user. In addition, the voice and sms notifications were processed.
        /// </summary>
        Delivered = 6,
        /// <summary>
        /// An anti-abuse measure has suppressed further notifications.
        /// In addition, the voice and sms notifications were processed.
        /// </summary>
        Protected = 8,
        AbuseProtected = 9,
        /// <summary>
        /// At least one notification could not be delivered but other ones were delivered successfully (internally used for calculation)
        /// </summary>
        PartlyFailed = 22,
        /// <summary>
        /// Part of notifications sent. But other could not been delivered(yet)
        /// </summary>
        PartlyTransmitted = 24,
        /// <summary>
        /// Some notifications were delivered.Not all see <see cref="Transmitted"/>
        /// </summary>
        PartlyDelivered = 26,
        /// <summary>
        /// No notifications were sent, because no user is on-call. And alert is still created.
        /// </summary>
        NoOneOnDuty = 30,
        /// <summary>
        /// Workflow started but nothing has been sent. Almost for future usage
        /// </summary>
        NoOneNotified = 31,
    }
}
