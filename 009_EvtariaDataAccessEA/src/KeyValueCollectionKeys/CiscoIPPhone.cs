namespace Evtaria.DataAccess.EA.KeyValueCollectionKeys
{
    /// <summary>
    /// Aggregates common Cisco IP phone connectors settings keys.
    /// </summary>
    public class CiscoIPPhone
    {
        /// <summary>
        /// Ris port url.
        /// </summary>
        public const string RisPortUrl ="RisPortUrl";

        /// <summary>
        /// Authentication
        /// </summary>
        public const string CucmAuthEnabled = "CucmAuthEnabled";

        /// <summary>
        /// Username
        /// </summary>
        public const string CucmAuthUsername = "CucmAuthUsername";

        /// <summary>
        /// Password
        /// </summary>
        public const string CucmAuthPassword = "CucmAuthPassword";

        /// <summary>
        /// Solve user ID
        /// </summary>
        public const string SolveUserID = "SolveUserID";

        /// <summary>
        /// Push alert notifications update connector setting.
        /// </summary>
        public const string PushAlertNotificationUpdates = "PushAlertNotificationUpdates";
    }
}
