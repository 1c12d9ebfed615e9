/*
 * Collects the v1 request routes of the public API as string constants, mostly relative paths
 * under api/ with composite-format placeholders such as {0} and {1}. Nothing here fills the
 * placeholders; formatting a template with string.Format puts each argument into its numbered slot
 * as given, without URL encoding. Some templates already carry a query string. That matters when
 * more parameters are appended later, for example through RequestUriHelper.AddQueryParameters,
 * which then adds & instead of ?.
 */
namespace Evtaria.Jalrolio.Sdk
{
    /// <summary>
    /// Abstract and made only of const members, so it is never instantiated, and each value is
    /// compiled into the code that uses it; internal limits it to this assembly.
    /// </summary>
    internal abstract class PublicApiEndpoints
    {
        /// <summary>
        /// One placeholder; formatting with "7" gives "api/adoptions/7/accept".
        /// </summary>
        public const string AdoptionAccept = "api/adoptions/{0}/accept";


        public const string Alert = "api/alerts/{0}";

        public const string AlertAck = "api/alerts/{0}/acknowledge";

        public const string AlertAnnotate = "api/alerts/{0}/annotate";

        public const string AlertAnnotations = "api/alerts/{0}/annotations";

        /// <summary>
        /// Two placeholders filled in argument order: string.Format(AlertAttachment, "a1", "f2")
        /// gives "/api/alerts/a1/attachments/f2", leading slash included.
        /// </summary>
        public const string AlertAttachment = "/api/alerts/{0}/attachments/{1}";

        public const string AlertAttachmentInfos = "/api/alerts/{0}/attachments";

        /// <summary>
        /// Alert report files sit under the team route, not under api/alerts.
        /// </summary>
        public const string AlertAuditReportFileInfoList = "api/teams/{0}/alertReports";

        public const string AlertAuditReportFileDownload = "api/teams/{0}/alertReports/{1}";

        public const string AlertClose = "api/alerts/{0}/close";

        public const string AlertNotifications = "api/alerts/{0}/notifications";

        public const string AlertReport = "api/alerts/report";

        public const string Alerts = "api/alerts";

        /// <summary>
        /// The argument lands after userId= exactly as given, so characters such as &amp; or spaces
        /// inside it are not escaped by formatting alone.
        /// </summary>
        public const string AlertsAckAll = "api/alerts/acknowledgeAll?userId={0}";

        public const string AlertsAckMultiple = "api/alerts/acknowledgeMultiple";

        public const string AlertsCloseAll = "api/alerts/closeAll?userId={0}";

        public const string AlertsCloseMultiple = "api/alerts/closeMultiple";

        /// <summary>
        /// Already holds a query, so parameters appended later must start with &amp;; with 25 it
        /// becomes "api/alerts/paged?maxResults=25".
        /// </summary>
        public const string AlertsPaged = "api/alerts/paged?maxResults={0}";

        /// <summary>
        /// With 25 and "u1" it becomes "api/alerts/paged?maxResults=25&amp;userId=u1".
        /// </summary>
        public const string AlertsPagedForUser = "api/alerts/paged?maxResults={0}&userId={1}";

        public const string AlertUndoAcknowledgement = "api/alerts/{0}/undoAcknowledge";

        public const string AlertUndoAcknowledgementMultiple = "api/alerts/undoAcknowledgeMultiple";

        public const string AlertUndoClose = "api/alerts/{0}/undoClose";

        public const string AlertUndoCloseMultiple = "api/alerts/undoCloseMultiple/";

        public const string ApiKeys = "api/apiKeys";

        public const string ApiKeysById = "api/apiKeys/{0}";

        /// <summary>
        /// The query form of ApiKeys; ApiKeysById puts its argument in the path instead.
        /// </summary>
        public const string ApiKeysByTeamId = "api/apiKeys?teamId={0}";

        public const string AvailabilityDefinitions = "api/availabilities/definitions";


        public const string AvailableCountries = "api/availabilities/countries";


        public const string Branch = "api/branches/{0}";

        public const string Branches = "api/branches";

        public const string BranchFeatures = "api/branches/{0}/features";

        public const string BranchManager = "api/branches/{0}/managers/{1}";

        /// <summary>
        /// Unlike BranchManager, the only placeholder follows invites/, and there is no branch
        /// segment.
        /// </summary>
        public const string BranchManagerInvite = "api/branches/managers/invites/{0}";

        public const string BranchManagers = "api/branches/{0}/managers";

        public const string BranchSubscription = "api/branches/{0}/subscriptions/{1}";

        public const string BranchSubscriptionAdoptions = "api/branches/{0}/adoptions";

        public const string BranchSubscriptionAdoptionsValidation = "api/branches/{0}/validateAdoption";

        public const string BranchSubscriptions = "api/branches/{0}/subscriptions";

        public const string BranchUserLicenses = "api/branches/{0}/userLicenses";


        /// <summary>
        /// Same text as CategoryCreate; the two names yield identical routes.
        /// </summary>
        public const string Categories = "api/categories/{0}";

        public const string CategoriesImageName = "api/categories/images";


        public const string CategoriesMetrics = "api/categories/{0}/metrics";

        public const string CategoryCreate = "api/categories/{0}";

        /// <summary>
        /// CategoryGet and CategoryUpdate share this exact two-placeholder text.
        /// </summary>
        public const string CategoryDelete = "api/categories/{0}/{1}";

        public const string CategoryGet = "api/categories/{0}/{1}";

        public const string CategoryMetricsForCategory = "api/categories/{0}/{1}/metrics";

        /// <summary>
        /// Identical to CategorySubscriptionsSet; both start with a slash.
        /// </summary>
        public const string CategorySubscriptionsGet = "/api/categories/{0}/{1}/subscriptions";

        public const string CategorySubscriptionsSet = "/api/categories/{0}/{1}/subscriptions";

        public const string CategoryUpdate = "api/categories/{0}/{1}";


        public const string DutyAuditReportFileInfoList = "api/teams/{0}/dutyReports";

        public const string DutyAuditReportFileDownload = "api/teams/{0}/dutyReports/{1}";


        public const string EventParameters = "/api/events/{0}/parameters";

        public const string EventsPaged = "api/events/paged?maxResults={0}";

        public const string OverviewAlert = "api/alerts/{0}/overview";

        public const string OverviewEvent = "api/events/{0}/overview";


        /// <summary>
        /// {0} fills the path segment and {1} the language query value.
        /// </summary>
        public const string ParsedScriptInventory = "api/scripts/inventory/parsed/{0}?language={1}";

        public const string ParsedScriptsInventory = "api/scripts/inventory/parsed?language={0}";

        public const string Plan = "api/plans/{0}?language={1}";

        public const string PlanChannelPrices = "api/plans/{0}/channelPrices";

        /// <summary>
        /// Formatting a bool for {1} yields True or False in .NET, so true gives annual=True.
        /// </summary>
        public const string PlanInboundVoiceNumberPrices = "api/plans/{0}/voiceInboundNumbers?annual={1}";


        public const string Plans = "api/plans?language={0}";

        public const string PlanUserPrices = "api/plans/{0}/userPrices?annual={1}";

        /// <summary>
        /// The argument goes into the query after countryCode=; VatRequirement has the same shape.
        /// </summary>
        public const string PreferredCurrency = "api/availabilities/preferredCurrency?countryCode={0}";

        /// <summary>
        /// The Me variants below have no subscription placeholder, unlike this one and
        /// PrepaidSettings, PrepaidTransaction and PrepaidTransactions.
        /// </summary>
        public const string PrepaidBalance = "api/subscriptions/{0}/prepaidBalance";

        public const string PrepaidBalanceMe = "api/prepaid/balance";

        public const string PrepaidPackages = "api/prepaid?language={0}";

        public const string PrepaidSettings = "api/subscriptions/{0}/prepaidSettings";

        public const string PrepaidSettingsMe = "api/prepaid/settings";

        public const string PrepaidTransaction = "api/subscriptions/{0}/prepaidTransactions/{1}";

        public const string PrepaidTransactionMe = "api/prepaid/transactions/{0}";

        public const string PrepaidTransactions = "api/subscriptions/{0}/prepaidTransactions";

        public const string PrepaidTransactionsMe = "api/prepaid/transactions";

        public const string ScriptInstanceCreate = "api/scripts/instances";


        /// <summary>
        /// The team filter is a query value here, so the path has no placeholder.
        /// </summary>
        public const string ScriptInstancesTeam = "api/scripts/instances?teamId={0}";


        public const string ScriptInstanceUpdate = "api/scripts/instances/{0}";

        public const string ScriptInstanceUpdateData = "api/scripts/instances/{0}/data";

        /// <summary>
        /// ScriptsInstanceDelete and ScriptInstanceUpdate share this exact text.
        /// </summary>
        public const string ScriptsInstance = "api/scripts/instances/{0}";

        public const string ScriptsInstanceDelete = "api/scripts/instances/{0}";

        public const string ScriptsInstanceDisable = "api/scripts/instances/{0}/disable";

        public const string ScriptsInstanceEnable = "api/scripts/instances/{0}/enable";

        public const string ScriptsInstances = "api/scripts/instances";

        public const string ScriptsInventory = "api/scripts/inventory";


        public const string Subscription = "api/subscriptions/{0}";

        public const string SubscriptionChannelPrices = "api/subscriptions/{0}/channelPrices";

        public const string SubscriptionEventSources = "api/subscriptions/{0}/eventSources";

        public const string SubscriptionFeatures = "api/subscriptions/{0}/features";

        public const string SubscriptionProfile = "api/subscriptions/{0}/profile";

        public const string Subscriptions = "api/subscriptions";

        public const string SubscriptionUserLicenses = "api/subscriptions/{0}/userLicenses";

        /// <summary>
        /// TeamDelete has the same text.
        /// </summary>
        public const string Team = "api/teams/{0}";

        public const string TeamAlertSettings = "api/teams/{0}/alertSettings";


        public const string TeamCreate = "api/teams";


        public const string TeamDelete = "api/teams/{0}";

        /// <summary>
        /// {0} is a path segment and {1} the lastTwoDuties query value.
        /// </summary>
        public const string TeamDutySummariesInfo = "api/teams/{0}/dutySummary?lastTwoDuties={1}";

        public const string TeamEventSources = "api/teams/{0}/eventSources";

        public const string TeamMembershipsInvitations = "api/teams/{0}/memberships";

        /// <summary>
        /// {1} follows memberships/, while the resend route uses a fixed segment there.
        /// </summary>
        public const string TeamMembershipsRemoveMember = "api/teams/{0}/memberships/{1}";

        public const string TeamMembershipsResendInvitation = "api/teams/{0}/memberships/resendInviteMail";


        public const string TeamProfile = "api/teams/{0}/profile";

        public const string Teams = "api/teams";

        public const string TeamSchedule = "api/teams/{0}/schedules/{1}";

        public const string TeamSchedules = "api/teams/{0}/schedules";

        public const string TeamSchedulesDeleteRange = "api/teams/{0}/schedules/deleteRange";

        /// <summary>
        /// Two placeholders; the second sits inside the query after overrideExisting=.
        /// </summary>
        public const string TeamSchedulesMultiple = "api/teams/{0}/schedules/multiple?overrideExisting={1}";

        public const string TeamSetupProgress = "api/teams/{0}/setupProgress";

        public const string TeamUserMembershipUpdate = "api/teams/{0}/memberships/{1}/";

        /// <summary>
        /// Same text as VoiceInboundNumbersSubscriptionLicenses; it carries the api/v2 prefix
        /// although it is in this v1 class.
        /// </summary>
        public const string UpdateVoiceInboundNumbersLicenses = "api/v2/subscriptions/{0}/inboundVoiceNumberLicenses";   

        public const string User = "api/users/{0}";

        public const string UserBranchInfo = "api/users/{0}/branch";

        public const string UserDuty = "api/users/{0}/dutyStatus";

        /// <summary>
        /// Three placeholders: "42", 64 and 64 give "api/users/42/image?width=64&amp;height=64".
        /// </summary>
        public const string UserImage = "api/users/{0}/image?width={1}&height={2}";

        public const string UserProfile = "api/users/{0}/profile";

        public const string UserSetupProgress = "api/users/{0}/setupProgress";

		/// <summary>
		/// Another api/v2 route kept in this class.
		/// </summary>
		public const string UserTeams = "api/v2/users/{0}/teams";

		public const string UserUpdatePassword = "api/users/{0}/changePassword";

        public const string UserUploadImage = "api/users/{0}/image";


        public const string VatRequirement = "api/availabilities/vatRequirement?countryCode={0}";

        /// <summary>
        /// The v1 branch form; PublicApiEndpointsV2 holds the api/v2 form of the same path.
        /// </summary>
        public const string VoiceInboundNumbersLicenses = "api/branches/{0}/inboundVoiceNumberLicenses";

        public const string VoiceInboundNumbersSubscriptionLicenses = "api/v2/subscriptions/{0}/inboundVoiceNumberLicenses";        

        public const string Webhook = "api/webhooks/{0}";


        public const string WebHookDisable = "api/webhooks/{0}/disable";

        public const string WebHookEnable = "api/webhooks/{0}/enable";

        public const string Webhooks = "api/webhooks/";

        /// <summary>
        /// Query form of Webhooks, with the argument placed as the teamId value.
        /// </summary>
        public const string WebhooksTeam = "api/webhooks?teamId={0}";
    }
}
