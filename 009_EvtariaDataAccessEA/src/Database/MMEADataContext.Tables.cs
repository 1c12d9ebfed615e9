namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;
	using System.Reflection;

	public partial class MMEADataContext
	{		
		public System.Data.Linq.Table<AccessControlItem> AccessControlItems
		{
			get
			{
				return this.GetTable<AccessControlItem>();
			}
		}
		
		public System.Data.Linq.Table<AccessControlList> AccessControlLists
		{
			get
			{
				return this.GetTable<AccessControlList>();
			}
		}
		
		public System.Data.Linq.Table<ActiveDirectoryObject> ActiveDirectoryObjects
		{
			get
			{
				return this.GetTable<ActiveDirectoryObject>();
			}
		}
		
		public System.Data.Linq.Table<AlertAnnotation> AlertAnnotations
		{
			get
			{
				return this.GetTable<AlertAnnotation>();
			}
		}
		
		public System.Data.Linq.Table<AlertDetail> AlertDetails
		{
			get
			{
				return this.GetTable<AlertDetail>();
			}
		}
		
		public System.Data.Linq.Table<AlertNotificationDetail> AlertNotificationDetails
		{
			get
			{
				return this.GetTable<AlertNotificationDetail>();
			}
		}
		
		public System.Data.Linq.Table<AlertReportSubscriber> AlertReportSubscribers
		{
			get
			{
				return this.GetTable<AlertReportSubscriber>();
			}
		}
		
		public System.Data.Linq.Table<AlertReport> AlertReports
		{
			get
			{
				return this.GetTable<AlertReport>();
			}
		}
		
		public System.Data.Linq.Table<AlertResponse> AlertResponses
		{
			get
			{
				return this.GetTable<AlertResponse>();
			}
		}
		
		public System.Data.Linq.Table<AlertRuntimeDetail> AlertRuntimeDetails
		{
			get
			{
				return this.GetTable<AlertRuntimeDetail>();
			}
		}
		
		public System.Data.Linq.Table<AlertTimeline> AlertTimelines
		{
			get
			{
				return this.GetTable<AlertTimeline>();
			}
		}
		
		public System.Data.Linq.Table<CloudTeamAlert> CloudTeamAlerts
		{
			get
			{
				return this.GetTable<CloudTeamAlert>();
			}
		}
		
		public System.Data.Linq.Table<CloudTeamRemoteAction> CloudTeamRemoteActions
		{
			get
			{
				return this.GetTable<CloudTeamRemoteAction>();
			}
		}
		
		public System.Data.Linq.Table<CloudTeamRemoteJob> CloudTeamRemoteJobs
		{
			get
			{
				return this.GetTable<CloudTeamRemoteJob>();
			}
		}
		
		public System.Data.Linq.Table<CloudTeamUser> CloudTeamUsers
		{
			get
			{
				return this.GetTable<CloudTeamUser>();
			}
		}
		
		public System.Data.Linq.Table<CloudTeam> CloudTeams
		{
			get
			{
				return this.GetTable<CloudTeam>();
			}
		}
		
		public System.Data.Linq.Table<CloudUser> CloudUsers
		{
			get
			{
				return this.GetTable<CloudUser>();
			}
		}
		
		public System.Data.Linq.Table<Color> Colors
		{
			get
			{
				return this.GetTable<Color>();
			}
		}
		
		public System.Data.Linq.Table<DelayedAlert> DelayedAlerts
		{
			get
			{
				return this.GetTable<DelayedAlert>();
			}
		}
		
		public System.Data.Linq.Table<EAEvent> EAEvents
		{
			get
			{
				return this.GetTable<EAEvent>();
			}
		}
		
		public System.Data.Linq.Table<EmergencyCalloutInstance> EmergencyCalloutInstances
		{
			get
			{
				return this.GetTable<EmergencyCalloutInstance>();
			}
		}
		
		public System.Data.Linq.Table<EmergencyCallout> EmergencyCallouts
		{
			get
			{
				return this.GetTable<EmergencyCallout>();
			}
		}
		
		public System.Data.Linq.Table<Entity> Entities
		{
			get
			{
				return this.GetTable<Entity>();
			}
		}
		
		public System.Data.Linq.Table<EntityPreference> EntityPreferences
		{
			get
			{
				return this.GetTable<EntityPreference>();
			}
		}
		
		public System.Data.Linq.Table<EventParameterValue> EventParameterValues
		{
			get
			{
				return this.GetTable<EventParameterValue>();
			}
		}
		
		public System.Data.Linq.Table<EventParameter> EventParameters
		{
			get
			{
				return this.GetTable<EventParameter>();
			}
		}
		
		public System.Data.Linq.Table<EventParametersDisplayed> EventParametersDisplayeds
		{
			get
			{
				return this.GetTable<EventParametersDisplayed>();
			}
		}
		
		public System.Data.Linq.Table<EventProvider> EventProviders
		{
			get
			{
				return this.GetTable<EventProvider>();
			}
		}
		
		public System.Data.Linq.Table<EventTypeParameter> EventTypeParameters
		{
			get
			{
				return this.GetTable<EventTypeParameter>();
			}
		}
		
		public System.Data.Linq.Table<EventType> EventTypes
		{
			get
			{
				return this.GetTable<EventType>();
			}
		}
		
		public System.Data.Linq.Table<FileContentReference> FileContentReferences
		{
			get
			{
				return this.GetTable<FileContentReference>();
			}
		}
		
		public System.Data.Linq.Table<FileContent> FileContents
		{
			get
			{
				return this.GetTable<FileContent>();
			}
		}
		
		public System.Data.Linq.Table<FirstStepsItem> FirstStepsItems
		{
			get
			{
				return this.GetTable<FirstStepsItem>();
			}
		}
		
		public System.Data.Linq.Table<FirstStepsUserRead> FirstStepsUserReads
		{
			get
			{
				return this.GetTable<FirstStepsUserRead>();
			}
		}
		
		public System.Data.Linq.Table<ForgotPasswordActivationLink> ForgotPasswordActivationLinks
		{
			get
			{
				return this.GetTable<ForgotPasswordActivationLink>();
			}
		}
		
		public System.Data.Linq.Table<HPSMObject> HPSMObjects
		{
			get
			{
				return this.GetTable<HPSMObject>();
			}
		}
		
		public System.Data.Linq.Table<HomeProperty> HomeProperties
		{
			get
			{
				return this.GetTable<HomeProperty>();
			}
		}
		
		public System.Data.Linq.Table<Instance> Instances
		{
			get
			{
				return this.GetTable<Instance>();
			}
		}
		
		public System.Data.Linq.Table<KeyValueCollection> KeyValueCollections
		{
			get
			{
				return this.GetTable<KeyValueCollection>();
			}
		}
		
		public System.Data.Linq.Table<MMCONTACT> MMCONTACTs
		{
			get
			{
				return this.GetTable<MMCONTACT>();
			}
		}
		
		public System.Data.Linq.Table<MMESCALATION> MMESCALATIONs
		{
			get
			{
				return this.GetTable<MMESCALATION>();
			}
		}
		
		public System.Data.Linq.Table<MMESCGROUP> MMESCGROUPs
		{
			get
			{
				return this.GetTable<MMESCGROUP>();
			}
		}
		
		public System.Data.Linq.Table<MMESCMESSAGE> MMESCMESSAGEs
		{
			get
			{
				return this.GetTable<MMESCMESSAGE>();
			}
		}
		
		public System.Data.Linq.Table<MMESCSCHEDULE> MMESCSCHEDULEs
		{
			get
			{
				return this.GetTable<MMESCSCHEDULE>();
			}
		}
		
		public System.Data.Linq.Table<MMESCSGROUPUSER> MMESCSGROUPUSERs
		{
			get
			{
				return this.GetTable<MMESCSGROUPUSER>();
			}
		}
		
		public System.Data.Linq.Table<MMESCSGROUP> MMESCSGROUPs
		{
			get
			{
				return this.GetTable<MMESCSGROUP>();
			}
		}
		
		public System.Data.Linq.Table<MMETENANT> MMETENANTs
		{
			get
			{
				return this.GetTable<MMETENANT>();
			}
		}
		
		public System.Data.Linq.Table<MMEVENT> MMEVENTs
		{
			get
			{
				return this.GetTable<MMEVENT>();
			}
		}
		
		public System.Data.Linq.Table<MMGROUPUSER> MMGROUPUSERs
		{
			get
			{
				return this.GetTable<MMGROUPUSER>();
			}
		}
		
		public System.Data.Linq.Table<MMINBOUND> MMINBOUNDs
		{
			get
			{
				return this.GetTable<MMINBOUND>();
			}
		}
		
		public System.Data.Linq.Table<MMINDEXREF> MMINDEXREFs
		{
			get
			{
				return this.GetTable<MMINDEXREF>();
			}
		}
		
		public System.Data.Linq.Table<MMOUTBOUND> MMOUTBOUNDs
		{
			get
			{
				return this.GetTable<MMOUTBOUND>();
			}
		}
		
		public System.Data.Linq.Table<MMPROFILEGROUPMEMBER> MMPROFILEGROUPMEMBERs
		{
			get
			{
				return this.GetTable<MMPROFILEGROUPMEMBER>();
			}
		}
		
		public System.Data.Linq.Table<MMPROFILEGROUP> MMPROFILEGROUPs
		{
			get
			{
				return this.GetTable<MMPROFILEGROUP>();
			}
		}
		
		public System.Data.Linq.Table<MMPROFILE_Min> MMPROFILE_Mins
		{
			get
			{
				return this.GetTable<MMPROFILE_Min>();
			}
		}
		
		public System.Data.Linq.Table<MMPROFILE> MMPROFILEs
		{
			get
			{
				return this.GetTable<MMPROFILE>();
			}
		}
		
		public System.Data.Linq.Table<MMROUTING> MMROUTINGs
		{
			get
			{
				return this.GetTable<MMROUTING>();
			}
		}
		
		public System.Data.Linq.Table<MMTICKETMESSAGE> MMTICKETMESSAGEs
		{
			get
			{
				return this.GetTable<MMTICKETMESSAGE>();
			}
		}
		
		public System.Data.Linq.Table<MMTICKETPROFILE> MMTICKETPROFILEs
		{
			get
			{
				return this.GetTable<MMTICKETPROFILE>();
			}
		}
		
		public System.Data.Linq.Table<MMTICKET> MMTICKETs
		{
			get
			{
				return this.GetTable<MMTICKET>();
			}
		}
		
		public System.Data.Linq.Table<MailBoxMessage> MailBoxMessages
		{
			get
			{
				return this.GetTable<MailBoxMessage>();
			}
		}
		
		public System.Data.Linq.Table<MailBox> MailBoxes
		{
			get
			{
				return this.GetTable<MailBox>();
			}
		}
		
		public System.Data.Linq.Table<MaintenanceWindowPolicy> MaintenanceWindowPolicies
		{
			get
			{
				return this.GetTable<MaintenanceWindowPolicy>();
			}
		}
		
		public System.Data.Linq.Table<MaintenanceWindowTag> MaintenanceWindowTags
		{
			get
			{
				return this.GetTable<MaintenanceWindowTag>();
			}
		}
		
		public System.Data.Linq.Table<MaintenanceWindow> MaintenanceWindows
		{
			get
			{
				return this.GetTable<MaintenanceWindow>();
			}
		}
		
		public System.Data.Linq.Table<MediaChainItem> MediaChainItems
		{
			get
			{
				return this.GetTable<MediaChainItem>();
			}
		}
		
		public System.Data.Linq.Table<MediaChainItemsBackup> MediaChainItemsBackups
		{
			get
			{
				return this.GetTable<MediaChainItemsBackup>();
			}
		}
		
		public System.Data.Linq.Table<MediaTypesManifest> MediaTypesManifests
		{
			get
			{
				return this.GetTable<MediaTypesManifest>();
			}
		}
		
		public System.Data.Linq.Table<MenuItemDefinition> MenuItemDefinitions
		{
			get
			{
				return this.GetTable<MenuItemDefinition>();
			}
		}
		
		public System.Data.Linq.Table<MenuItem> MenuItems
		{
			get
			{
				return this.GetTable<MenuItem>();
			}
		}
		
		public System.Data.Linq.Table<MenuSection> MenuSections
		{
			get
			{
				return this.GetTable<MenuSection>();
			}
		}
		
		public System.Data.Linq.Table<ModuleConfigurationItem> ModuleConfigurationItems
		{
			get
			{
				return this.GetTable<ModuleConfigurationItem>();
			}
		}
		
		public System.Data.Linq.Table<ModuleConfigurationUpdateFile> ModuleConfigurationUpdateFiles
		{
			get
			{
				return this.GetTable<ModuleConfigurationUpdateFile>();
			}
		}
		
		public System.Data.Linq.Table<ModuleConfigurationUpdate> ModuleConfigurationUpdates
		{
			get
			{
				return this.GetTable<ModuleConfigurationUpdate>();
			}
		}
		
		public System.Data.Linq.Table<ModuleConfiguration> ModuleConfigurations
		{
			get
			{
				return this.GetTable<ModuleConfiguration>();
			}
		}
		
		public System.Data.Linq.Table<ModuleServiceEvent> ModuleServiceEvents
		{
			get
			{
				return this.GetTable<ModuleServiceEvent>();
			}
		}
		
		public System.Data.Linq.Table<ModuleServiceProperty> ModuleServiceProperties
		{
			get
			{
				return this.GetTable<ModuleServiceProperty>();
			}
		}
		
		public System.Data.Linq.Table<ModuleServiceRelation> ModuleServiceRelations
		{
			get
			{
				return this.GetTable<ModuleServiceRelation>();
			}
		}
		
		public System.Data.Linq.Table<ModuleService> ModuleServices
		{
			get
			{
				return this.GetTable<ModuleService>();
			}
		}
		
		public System.Data.Linq.Table<ModuleWCFEndpoint> ModuleWCFEndpoints
		{
			get
			{
				return this.GetTable<ModuleWCFEndpoint>();
			}
		}
		
		public System.Data.Linq.Table<Module> Modules
		{
			get
			{
				return this.GetTable<Module>();
			}
		}
		
		public System.Data.Linq.Table<NotificationProfile> NotificationProfiles
		{
			get
			{
				return this.GetTable<NotificationProfile>();
			}
		}
		
		public System.Data.Linq.Table<OMSQuery> OMSQueries
		{
			get
			{
				return this.GetTable<OMSQuery>();
			}
		}
		
		public System.Data.Linq.Table<OPCSubscriptionParameter> OPCSubscriptionParameters
		{
			get
			{
				return this.GetTable<OPCSubscriptionParameter>();
			}
		}
		
		public System.Data.Linq.Table<OnCallDutyReminder> OnCallDutyReminders
		{
			get
			{
				return this.GetTable<OnCallDutyReminder>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlanExceptionDay> OnCallPlanExceptionDays
		{
			get
			{
				return this.GetTable<OnCallPlanExceptionDay>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlanHoliday> OnCallPlanHolidays
		{
			get
			{
				return this.GetTable<OnCallPlanHoliday>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlanShift> OnCallPlanShifts
		{
			get
			{
				return this.GetTable<OnCallPlanShift>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlanTime> OnCallPlanTimes
		{
			get
			{
				return this.GetTable<OnCallPlanTime>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlanUser> OnCallPlanUsers
		{
			get
			{
				return this.GetTable<OnCallPlanUser>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlaner> OnCallPlaners
		{
			get
			{
				return this.GetTable<OnCallPlaner>();
			}
		}
		
		public System.Data.Linq.Table<OnCallPlan> OnCallPlans
		{
			get
			{
				return this.GetTable<OnCallPlan>();
			}
		}
		
		public System.Data.Linq.Table<OnCallRotationUser> OnCallRotationUsers
		{
			get
			{
				return this.GetTable<OnCallRotationUser>();
			}
		}
		
		public System.Data.Linq.Table<OnCallRotation> OnCallRotations
		{
			get
			{
				return this.GetTable<OnCallRotation>();
			}
		}
		
		public System.Data.Linq.Table<OpcUaEventSubscription> OpcUaEventSubscriptions
		{
			get
			{
				return this.GetTable<OpcUaEventSubscription>();
			}
		}
		
		public System.Data.Linq.Table<OpcUaNode> OpcUaNodes
		{
			get
			{
				return this.GetTable<OpcUaNode>();
			}
		}
		
		public System.Data.Linq.Table<OpcUaObjectDefaultProperty> OpcUaObjectDefaultProperties
		{
			get
			{
				return this.GetTable<OpcUaObjectDefaultProperty>();
			}
		}
		
		public System.Data.Linq.Table<OpcUaObject> OpcUaObjects
		{
			get
			{
				return this.GetTable<OpcUaObject>();
			}
		}
		
		public System.Data.Linq.Table<Ownership> Ownerships
		{
			get
			{
				return this.GetTable<Ownership>();
			}
		}
		
		public System.Data.Linq.Table<Permission> Permissions
		{
			get
			{
				return this.GetTable<Permission>();
			}
		}
		
		public System.Data.Linq.Table<Policy> Policies
		{
			get
			{
				return this.GetTable<Policy>();
			}
		}
		
		public System.Data.Linq.Table<PolicyExecutionHistory> PolicyExecutionHistories
		{
			get
			{
				return this.GetTable<PolicyExecutionHistory>();
			}
		}
		
		public System.Data.Linq.Table<PolicyExecutionJournal> PolicyExecutionJournals
		{
			get
			{
				return this.GetTable<PolicyExecutionJournal>();
			}
		}
		
		public System.Data.Linq.Table<PolicyTag> PolicyTags
		{
			get
			{
				return this.GetTable<PolicyTag>();
			}
		}
		
		public System.Data.Linq.Table<ProfileContactAddress> ProfileContactAddresses
		{
			get
			{
				return this.GetTable<ProfileContactAddress>();
			}
		}
		
		public System.Data.Linq.Table<ProfileRole> ProfileRoles
		{
			get
			{
				return this.GetTable<ProfileRole>();
			}
		}
		
		public System.Data.Linq.Table<ProfileScope> ProfileScopes
		{
			get
			{
				return this.GetTable<ProfileScope>();
			}
		}
		
		public System.Data.Linq.Table<ProfilesExtension> ProfilesExtensions
		{
			get
			{
				return this.GetTable<ProfilesExtension>();
			}
		}
		
		public System.Data.Linq.Table<ProfilesGroupsGroupScope> ProfilesGroupsGroupScopes
		{
			get
			{
				return this.GetTable<ProfilesGroupsGroupScope>();
			}
		}
		
		public System.Data.Linq.Table<RemoteActionDefinitionParameter> RemoteActionDefinitionParameters
		{
			get
			{
				return this.GetTable<RemoteActionDefinitionParameter>();
			}
		}
		
		public System.Data.Linq.Table<RemoteActionDefinition> RemoteActionDefinitions
		{
			get
			{
				return this.GetTable<RemoteActionDefinition>();
			}
		}
		
		public System.Data.Linq.Table<RemoteActionParameter> RemoteActionParameters
		{
			get
			{
				return this.GetTable<RemoteActionParameter>();
			}
		}
		
		public System.Data.Linq.Table<RemoteActionTag> RemoteActionTags
		{
			get
			{
				return this.GetTable<RemoteActionTag>();
			}
		}
		
		public System.Data.Linq.Table<RemoteAction> RemoteActions
		{
			get
			{
				return this.GetTable<RemoteAction>();
			}
		}
		
		public System.Data.Linq.Table<RemoteActionsRecommended> RemoteActionsRecommendeds
		{
			get
			{
				return this.GetTable<RemoteActionsRecommended>();
			}
		}
		
		public System.Data.Linq.Table<RemoteJob> RemoteJobs
		{
			get
			{
				return this.GetTable<RemoteJob>();
			}
		}
		
		public System.Data.Linq.Table<RemoteJobsHistory> RemoteJobsHistories
		{
			get
			{
				return this.GetTable<RemoteJobsHistory>();
			}
		}
		
		public System.Data.Linq.Table<RestAPIClient> RestAPIClients
		{
			get
			{
				return this.GetTable<RestAPIClient>();
			}
		}
		
		public System.Data.Linq.Table<RolePermission> RolePermissions
		{
			get
			{
				return this.GetTable<RolePermission>();
			}
		}
		
		public System.Data.Linq.Table<Role> Roles
		{
			get
			{
				return this.GetTable<Role>();
			}
		}
		
		public System.Data.Linq.Table<ScheduleTeam> ScheduleTeams
		{
			get
			{
				return this.GetTable<ScheduleTeam>();
			}
		}
		
		public System.Data.Linq.Table<ServiceActionSynch> ServiceActionSynches
		{
			get
			{
				return this.GetTable<ServiceActionSynch>();
			}
		}
		
		public System.Data.Linq.Table<ServiceNowIncident> ServiceNowIncidents
		{
			get
			{
				return this.GetTable<ServiceNowIncident>();
			}
		}
		
		public System.Data.Linq.Table<Site> Sites
		{
			get
			{
				return this.GetTable<Site>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionFeedTag> SubscriptionFeedTags
		{
			get
			{
				return this.GetTable<SubscriptionFeedTag>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionTagActiveDirectoryTenant> SubscriptionTagActiveDirectoryTenants
		{
			get
			{
				return this.GetTable<SubscriptionTagActiveDirectoryTenant>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionTag> SubscriptionTags
		{
			get
			{
				return this.GetTable<SubscriptionTag>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionTeamMemberShip> SubscriptionTeamMemberShips
		{
			get
			{
				return this.GetTable<SubscriptionTeamMemberShip>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionUserContactAddress> SubscriptionUserContactAddresses
		{
			get
			{
				return this.GetTable<SubscriptionUserContactAddress>();
			}
		}
		
		public System.Data.Linq.Table<SubscriptionUser> SubscriptionUsers
		{
			get
			{
				return this.GetTable<SubscriptionUser>();
			}
		}
		
		public System.Data.Linq.Table<Subscription> Subscriptions
		{
			get
			{
				return this.GetTable<Subscription>();
			}
		}
		
		public System.Data.Linq.Table<SystemStatus> SystemStatus
		{
			get
			{
				return this.GetTable<SystemStatus>();
			}
		}
		
		public System.Data.Linq.Table<Tag> Tags
		{
			get
			{
				return this.GetTable<Tag>();
			}
		}
		
		public System.Data.Linq.Table<TeamBusinessTime> TeamBusinessTimes
		{
			get
			{
				return this.GetTable<TeamBusinessTime>();
			}
		}
		
		public System.Data.Linq.Table<TeamContactAddress> TeamContactAddresses
		{
			get
			{
				return this.GetTable<TeamContactAddress>();
			}
		}
		
		public System.Data.Linq.Table<TeamOnCallPlan> TeamOnCallPlans
		{
			get
			{
				return this.GetTable<TeamOnCallPlan>();
			}
		}
		
		public System.Data.Linq.Table<TeamPublishAddress> TeamPublishAddresses
		{
			get
			{
				return this.GetTable<TeamPublishAddress>();
			}
		}
		
		public System.Data.Linq.Table<TeamRole> TeamRoles
		{
			get
			{
				return this.GetTable<TeamRole>();
			}
		}
		
		public System.Data.Linq.Table<TeamTag> TeamTags
		{
			get
			{
				return this.GetTable<TeamTag>();
			}
		}
		
		public System.Data.Linq.Table<TenantEntity> TenantEntities
		{
			get
			{
				return this.GetTable<TenantEntity>();
			}
		}
		
		public System.Data.Linq.Table<TenantEntitiesPublic> TenantEntitiesPublics
		{
			get
			{
				return this.GetTable<TenantEntitiesPublic>();
			}
		}
		
		public System.Data.Linq.Table<Tenant> Tenants
		{
			get
			{
				return this.GetTable<Tenant>();
			}
		}
		
		public System.Data.Linq.Table<Text> Texts
		{
			get
			{
				return this.GetTable<Text>();
			}
		}
		
		public System.Data.Linq.Table<TimeFramesPerDay> TimeFramesPerDays
		{
			get
			{
				return this.GetTable<TimeFramesPerDay>();
			}
		}
		
		public System.Data.Linq.Table<TimeZone> TimeZones
		{
			get
			{
				return this.GetTable<TimeZone>();
			}
		}
		
		public System.Data.Linq.Table<UserMobileSetting> UserMobileSettings
		{
			get
			{
				return this.GetTable<UserMobileSetting>();
			}
		}
		
		public System.Data.Linq.Table<UserNotificationStatistic> UserNotificationStatistics
		{
			get
			{
				return this.GetTable<UserNotificationStatistic>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_GetTicketsForAPI")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_GetTicketsForAPIResult))]
		public ISingleResult<sp_GetTicketsForAPIResult> GetTicketInfos([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string profileName, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> personalTickets, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> teamTickets, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Bit")] System.Nullable<bool> visibleOnly, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> topResolved, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> topOverdue)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), profileName, personalTickets, teamTickets, visibleOnly, topResolved, topOverdue);
			return ((ISingleResult<sp_GetTicketsForAPIResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_GetEntityIdsOfSameTenant", IsComposable=true)]
		public IQueryable<fn_GetEntityIdsOfSameTenantResult> fn_GetEntityIdsOfSameTenant([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityTypeToQuery)
		{
			return this.CreateMethodCallQuery<fn_GetEntityIdsOfSameTenantResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), entityId, entityType, entityTypeToQuery);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_GetEntityIdsOfSameTenant2", IsComposable=true)]
		public IQueryable<fn_GetEntityIdsOfSameTenant2Result> fn_GetEntityIdsOfSameTenant2([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> userId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityTypeToQuery)
		{
			return this.CreateMethodCallQuery<fn_GetEntityIdsOfSameTenant2Result>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), userId, entityId, entityType, entityTypeToQuery);
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_GetGlobalSystemAdminIDs", IsComposable=true)]
		public IQueryable<fn_GetGlobalSystemAdminIDsResult> fn_GetGlobalSystemAdminIDs()
		{
			return this.CreateMethodCallQuery<fn_GetGlobalSystemAdminIDsResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_IsUserGlobalSystemAdmin", IsComposable=true)]
		public System.Nullable<bool> fn_IsUserGlobalSystemAdmin([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> profileId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), profileId);
			return ((System.Nullable<bool>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_PermissionCalloutHasPermission", IsComposable=true)]
		public System.Nullable<bool> fn_PermissionCalloutHasPermission([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> profileId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> permission, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> calloutId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), profileId, permission, calloutId);
			return ((System.Nullable<bool>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.fn_PermissionHasPermissionAlerts", IsComposable=true)]
		public System.Nullable<bool> fn_PermissionHasPermissionAlerts([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> permission, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> alertId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), entityId, entityType, permission, alertId);
			return ((System.Nullable<bool>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_AssignTenantToUnassignedEntities")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_AssignTenantToUnassignedEntities([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> allowedTenantlessEntityTypes)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), allowedTenantlessEntityTypes);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_AttachmentInsert")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_AttachmentInsertResult))]
		public ISingleResult<sp_AttachmentInsertResult> sp_AttachmentInsert([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string name, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string path, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> type, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> encoding, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string mimeType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> timestamp, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(MAX)")] string content, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarBinary(MAX)")] System.Data.Linq.Binary contentBinary, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> length, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> referenceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> options)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), name, path, type, encoding, mimeType, timestamp, content, contentBinary, length, referenceId, options);
			return ((ISingleResult<sp_AttachmentInsertResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_AttachmentsClear")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_AttachmentsClear([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> type, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> olderThanDays)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), type, olderThanDays);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_BufferTenantInconsistencies")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_BufferTenantInconsistencies([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> tenantId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityTypes, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> relationTypes, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), tenantId, entityTypes, relationTypes, entityId);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_checkSystemHealth")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_checkSystemHealth([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string machineName, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> minAlive, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> minStatusUpdate, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> status)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), machineName, minAlive, minStatusUpdate, status);
			status = ((System.Nullable<int>)(result.GetParameterValue(3)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_GenerateDefaultRemoteAction")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_GenerateDefaultRemoteAction([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> actionDefinitionId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), actionDefinitionId);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_GetBufferedTenantInconsistencies")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_GetBufferedTenantInconsistenciesResult))]
		public ISingleResult<sp_GetBufferedTenantInconsistenciesResult> sp_GetBufferedTenantInconsistencies([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> tenantId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityTypes, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> relationTypes, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> entityId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), tenantId, entityTypes, relationTypes, entityId);
			return ((ISingleResult<sp_GetBufferedTenantInconsistenciesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_GetSystemID")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_GetSystemID([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] ref string systemId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), systemId);
			systemId = ((string)(result.GetParameterValue(0)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_MMTICKETSUpdateMSGDATA")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_MMTICKETSUpdateMSGDATA([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> ticketId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(MAX)")] string msgData)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), ticketId, msgData);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_OnCallFillGap")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_OnCallFillGap([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> planId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> shiftId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateStart, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateEnd)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), planId, shiftId, dateStart, dateEnd);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_OnCallGetCurrentDuties")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_OnCallGetCurrentDutiesResult))]
		public ISingleResult<sp_OnCallGetCurrentDutiesResult> sp_OnCallGetCurrentDuties([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> teamDateTime, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> teamId)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), teamDateTime, teamId);
			return ((ISingleResult<sp_OnCallGetCurrentDutiesResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_OnCallStorePastRotationShifts")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_OnCallStorePastRotationShifts([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> planId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> currentTeamDateTime)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), planId, currentTeamDateTime);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ProfilesGetByAddress")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(MMPROFILE))]
		public ISingleResult<MMPROFILE> sp_ProfilesGetByAddress([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string mediaType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string address, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] ref string errorMessage)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), mediaType, address, errorMessage);
			errorMessage = ((string)(result.GetParameterValue(2)));
			return ((ISingleResult<MMPROFILE>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ProfilesOrSubscrUsersGetByAddress")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_ProfilesOrSubscrUsersGetByAddressResult))]
		public ISingleResult<sp_ProfilesOrSubscrUsersGetByAddressResult> sp_ProfilesOrSubscrUsersGetByAddress([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string mediaType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string address, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] ref string errorMessage)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), mediaType, address, errorMessage);
			errorMessage = ((string)(result.GetParameterValue(2)));
			return ((ISingleResult<sp_ProfilesOrSubscrUsersGetByAddressResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_RemoteExecuteNextJob")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(RemoteJob))]
		public ISingleResult<RemoteJob> sp_RemoteExecuteNextJob([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> serverInstanceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> timestamp, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> jobType, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string moduleService, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> options)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serverInstanceId, timestamp, jobType, moduleService, options);
			return ((ISingleResult<RemoteJob>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ServiceActionGetID")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_ServiceActionGetID([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> moduleId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> serviceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string action)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), moduleId, serviceId, action);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ServiceActionGetReserveStatus")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_ServiceActionGetReserveStatus([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> reserveId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> serverInstanceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> reserveBegin, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] ref System.Nullable<System.DateTime> lastReserveBegin, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] ref System.Nullable<System.DateTime> lastReserveEnd, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> reservedServerInstanceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] ref System.Nullable<System.DateTime> serverTimestamp, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> reserveOffsetSeconds, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> timeoutOffsetSeconds, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> options)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reserveId, serverInstanceId, reserveBegin, lastReserveBegin, lastReserveEnd, reservedServerInstanceId, serverTimestamp, reserveOffsetSeconds, timeoutOffsetSeconds, options);
			lastReserveBegin = ((System.Nullable<System.DateTime>)(result.GetParameterValue(3)));
			lastReserveEnd = ((System.Nullable<System.DateTime>)(result.GetParameterValue(4)));
			reservedServerInstanceId = ((System.Nullable<int>)(result.GetParameterValue(5)));
			serverTimestamp = ((System.Nullable<System.DateTime>)(result.GetParameterValue(6)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_ServiceActionReserve")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_ServiceActionReserve([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> reserveId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> serverInstanceId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> reserveBegin, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] ref System.Nullable<System.DateTime> lastReserveBegin, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> reserveOffsetSeconds, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> timeoutOffsetSeconds, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> options)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), reserveId, serverInstanceId, reserveBegin, lastReserveBegin, reserveOffsetSeconds, timeoutOffsetSeconds, options);
			lastReserveBegin = ((System.Nullable<System.DateTime>)(result.GetParameterValue(3)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_StatsGetSimpleTableCount")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_StatsGetSimpleTableCountResult))]
		public ISingleResult<sp_StatsGetSimpleTableCountResult> sp_StatsGetSimpleTableCount([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string tableName)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), tableName);
			return ((ISingleResult<sp_StatsGetSimpleTableCountResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_TrackMailMessage")]
		[global::System.Data.Linq.Mapping.ResultTypeAttribute(typeof(sp_TrackMailMessageResult))]
		public ISingleResult<sp_TrackMailMessageResult> sp_TrackMailMessage([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> mailboxId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(255)")] string mailId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> dateReceived, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> options)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), mailboxId, mailId, dateReceived, options);
			return ((ISingleResult<sp_TrackMailMessageResult>)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_UpgradeTicketsAndNotifications")]
		[return: global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")]
		public int sp_UpgradeTicketsAndNotifications()
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())));
			return ((int)(result.ReturnValue));
		}
	}
}
