/*
 * Mutable bag of connection options with no validation; the connection base reads QueryDateFormat
 * and AutoDetectQueryDateFormats and may overwrite QueryDateFormat at run time.
 */
namespace Evtaria.Modules.BMCRConnector
{
    public class ConnectionSettings
    {
        public string Password { get; set; }
        public string Username { get; set; }
        public string WebServiceUrl { get; set; }
        public string MapIncidentStatusEAAcknowledged { get; set; }
        public string MapIncidentStatusEAResolved { get; set; }
        public bool OverrideAssignee { get; set; }
        /// <summary>
        /// Null, empty or containing Auto triggers date format detection; any other value is used
        /// as is.
        /// </summary>
        public string QueryDateFormat { get; set; }
        public string[] AutoDetectQueryDateFormats { get; set; }
        public bool IgnoreSSLWarnings { get; set; }
        public string MapEAClosedToIncidentStatus { get; set; }
        public bool ConditionalUpdateEventsEnabled { get; set; }
        public int PollingRangeInDays { get; set; }
    }
}
