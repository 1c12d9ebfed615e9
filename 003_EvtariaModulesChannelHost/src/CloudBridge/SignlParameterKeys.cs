namespace Evtaria.Modules.ChannelHost.CloudBridge
{
	/// <summary>
	/// Header names read from incoming requests for mobile alert events; the constant values are
	/// the wire names and must match what senders put in the request exactly.
	/// </summary>
	public class SignlParameterKeys
	{
		// Headers for External IDs
		// S4 ExternalId header
		public const string S4ExternalId = "X-S4-ExternalID";

		// S4 ExternalId parameter to use the value as incident ExternalId
		public const string S4ExternalIdParameter = "X-S4-ExternalID-Parameter";

		// S4 ExternalStatusParameter to check the value for new, closed or acknowledged to invoke different EA methods
		public const string S4ExternalStatusParameter = "X-S4-ExternalStatusParameter";

		// Header for AlertingScenarios with Jalrolio
		// S4 AlertingScenario header for sending multi ack messages. single ack messages and emergency messages
		public const string S4AlertingScenario = "X-S4-AlertingScenario";

		// S4 NewStatusValue used to check the value of ExternalStatusParameter for new - if it matches triggers a new incident
		public const string S4NewStatusValue = "X-S4-NewStatusValue";

		// S4 ResolvedStatusValue used to check the value of ExternalStatusParameter for resolved - if it matches resolves all incidents
		public const string S4ResolvedStatusValue = "X-S4-ResolvedStatusValue";

		// S4 Subject Field for Jalrolio
		public const string S4Subject = "X-S4-Subject";

		// S4 Filtering header, used to parse the incoming requrest to filter irrelevant strings
		public const string S4Filtering = "X-S4-Filtering";

		// S4 Location header, used as a location where the Incident takes place
		public const string S4Location = "X-S4-Location";

		// S4 Service header, used to assign a team for the Incident
		public const string S4Service = "X-S4-Service";

		// S4 SourceSystem header, used to indication from which system evetns are coming
		public const string S4SourceSystem = "X-S4-SourceSystem";

		// S4 Status header, used to descripe the actual incident status
		public const string S4Status = "X-S4-Status";
	}
}
