namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    /// <summary>
    /// Values are spaced (1, 2, 4, 6, 8, then 22 to 31) and are not flags, so compare with
    /// equality, never bitwise tests. The Partly values sit 20 above the matching full status, for
    /// example PartlyDelivered 26 against Delivered 6.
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
        /// <summary>
        /// At least one notification could not be delivered but other ones were delivered successfully (internally used for calculation)
        /// </summary>
        PartlyFailed = 22,
        /// <summary>
        /// Part of notifications sent. But other could not been delivered(yet)
        /// </summary>
        PartlyTransmitted = 24,
        /// <summary>
        /// Some notifications were delivered.Not all see<see cref="Transmitted"/>
        /// </summary>
        PartlyDelivered = 26,
        /// <summary>
        /// No notifications were sent, because no user is on-call.And alert is still created.
        /// </summary>
        NoOneOnDuty = 30,
        /// <summary>
        /// Workflow started but nothing has been sent. Almost for future usage
        /// </summary>
        NoOneNotified = 31,
    }
}
