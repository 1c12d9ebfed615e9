namespace Evtaria.DataAccess.EA.KeyValueCollectionKeys
{
    /// <summary>
    /// Makes settings to synchronize with AD available.
    /// </summary>
    public class ADSynchronizer
    {
        /// <summary>
        /// Used for last synchronization.
        /// </summary>
        public const string LastSync = "LastSync";

        /// <summary>
        /// Used for authentication mode.
        /// </summary>
        public const string LastAuthenticationMode = "LastAuthenticationMode";
    }
}
