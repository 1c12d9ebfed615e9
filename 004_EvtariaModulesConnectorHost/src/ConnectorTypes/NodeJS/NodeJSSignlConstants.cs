/*
 * Holds the string values for Signl alerting scenarios, X-S4 parameter keys and event statuses as
 * constants; the classes carry no state, and their constructors do nothing.
 */
namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    /// <summary>
    /// Scenario tokens are lowercase with underscores, as in multi_ack.
    /// </summary>
    public class SignlAlertingScenarios
    {
        public const string Emergency = "emergency";
        public const string MultiAck = "multi_ack";
        public const string SingleAck = "single_ack";

        public SignlAlertingScenarios()
        {
        }
    }

    /// <summary>
    /// Each key starts with X-S4-, and the spellings are kept exactly as written, including the
    /// uppercase ID in X-S4-ExternalID.
    /// </summary>
    public class SignlParameterKeys
    {
        public const string S4AlertingScenario = "X-S4-AlertingScenario";
        public const string S4ExternalId = "X-S4-ExternalID";
        public const string S4ExternalIdParameter = "X-S4-ExternalID-Parameter";
        public const string S4ExternalStatusParameter = "X-S4-ExternalStatusParameter";
        public const string S4Filtering = "X-S4-Filtering";
        public const string S4Location = "X-S4-Location";
        public const string S4NewStatusValue = "X-S4-NewStatusValue";
        public const string S4ResolvedStatusValue = "X-S4-ResolvedStatusValue";
        public const string S4Service = "X-S4-Service";
        public const string S4Status = "X-S4-Status";
        public const string S4Subject = "X-S4-Subject";
        public const string S4SourceSystem = "X-S4-SourceSystem";

        public SignlParameterKeys()
        {
        }
    }

    /// <summary>
    /// The status tokens new, resolved and discarded are all lowercase.
    /// </summary>
    public class SignlStatus
    {
        public const string Discarded = "discarded";
        public const string New = "new";
        public const string Resolved = "resolved";

        public SignlStatus()
        {
        }
    }
}
