namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
    /// <summary>
    /// BIS push service settings holder.
    /// </summary>
    public class BISServiceSettings
    {
        #region Instance properties
        /// <summary>
        /// Gets or sets the application ID.
        /// </summary>
        /// <value>The application ID.</value>
        public string ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the application password.
        /// </summary>
        /// <value>The application password.</value>
        public string ApplicationPassword { get; set; }

        /// <summary>
        /// Gets or sets the device port number.
        /// </summary>
        /// <value>The device port number.</value>
        public int DevicePort { get; set; }

        /// <summary>
        /// Gets or sets the maximum attempts to push.
        /// </summary>
        /// <value>The maximum attempts to push.</value>
        public short MaxPushAttempts { get; set; }

        /// <summary>
        /// Gets or sets the push URL.
        /// </summary>
        /// <value>The push URL.</value>
        public string PushUrl { get; set; }
        #endregion
    }
}
