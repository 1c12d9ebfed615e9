/*
 * Holds the v2 route templates and one query parameter name as constants; several repeat v1
 * templates with an api/v2 prefix.
 */
namespace Evtaria.Jalrolio.Sdk
{
    /// <summary>
    /// Abstract with only const members, so it is used through its name and never instantiated.
    /// </summary>
    internal abstract class PublicApiEndpointsV2
    {
		/// <summary>
		/// A bare parameter name, not a template; it suits RequestUriHelper.AddQueryParameters,
		/// which writes teamId=value once for each value.
		/// </summary>
		public const string TeamIdsQueryParameter = "teamId";

        // Alert reports
        public const string AlertReportsTeam = "api/v2/alerts/report";

        // External API keys
        public const string EAApiKeys = "api/v2/eaApiKeys";

        /// <summary>
        /// Same path as EAApiKeys with the team filter already in the query, so further parameters
        /// need &amp; rather than ?.
        /// </summary>
        public const string EAApiKeysByTeamId = "api/v2/eaApiKeys?teamId={0}";

        public const string EAApiKeysById = "api/v2/eaApiKeys/{0}";

        // TeamUserMembership
        public const string TeamMembershipsUser = "api/v2/teams/memberships/{0}";

        /// <summary>
        /// {0} and {1} fill the segments after teams/ and memberships/, in argument order.
        /// </summary>
        public const string TeamMembershipsUserOneTeam = "api/v2/teams/{0}/memberships/{1}";

        // User

        public const string UserDuty = "api/v2/users/{0}/dutyStatus";

        public const string DutySummary = "api/v2/duties/summary?lastTwoDuties={0}";

        public const string TeamsUsers = "api/v2/teams/users";

		public const string User = "api/v2/users/{0}";

		public const string PunchIn = "api/v2/duties/punchIn";

		public const string PunchOut = "api/v2/duties/punchOut";

		public const string PunchInAsManager = "api/v2/duties/punchInAsManager";

        // Alerts

        public const string Alerts = "api/v2/alerts";

		/// <summary>
		/// Same text as the v1 AlertsPaged except for the v2 prefix.
		/// </summary>
		public const string AlertsPaged = "api/v2/alerts/paged?maxResults={0}";

		public const string AlertsPagedForUser = "api/v2/alerts/paged?maxResults={0}&userId={1}";


        // VoiceInboundNumbers


        public const string VoiceInboundNumbers = "api/v2/voiceInboundNumbers";

        public const string VoiceInboundNumber = "api/v2/voiceInboundNumbers/{0}";

        public const string CreateVoiceInboundNumber = "api/v2/voiceInboundNumbers";

        public const string VoiceInboundNumbersAvailaliblities = "api/v2/voiceInboundNumbers/availabilities";

        public const string VoiceInboundNumbersLicenses = "api/v2/branches/{0}/inboundVoiceNumberLicenses";
    }
}
