namespace Evtaria.DataAccess.EA.KeyValueCollectionKeys
{
    /// <summary>
    /// Aggregates common blackberry connectors settings keys.
    /// </summary>
    public class BlackBerry
    {
        /// <summary>
        /// The server type. NonEnterprise or Enterprise.
        /// </summary>
        public const string ServerType = "ServerType";

        /// <summary>
        /// Device port
        /// </summary>
        public const string DevicePort = "DevicePort";

        /// <summary>
        /// Blackberry Device Enterprise Registration URL
        /// </summary>
        public const string BISRegistrationURL = "BISRegistrationURL";

        /// <summary>
        /// Application ID
        /// </summary>
        public const string ApplicationID = "ApplicationID";
    }
}
