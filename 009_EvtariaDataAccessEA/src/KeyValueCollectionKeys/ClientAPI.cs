namespace Evtaria.DataAccess.EA.KeyValueCollectionKeys
{
    /// <summary>
    /// Aggregates all key values for the settings storing in the database using the 
    /// the <see cref="Evtaria.DataAccess.EA.Database.CommonSetting"/> class.
    /// </summary>
    public class ClientAPI
    {
        /// <summary>
        /// Rest client URL.
        /// </summary>
        public const string RestServiceUrl = "RestServiceUrl";

        /// <summary>
        /// Logging level for client API logs.
        /// </summary>
        public const string LoggingLevelApp = "LoggingLevelApp";
    }
}
