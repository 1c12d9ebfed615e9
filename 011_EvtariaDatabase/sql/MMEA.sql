-- The MMEA database for MariaDB 10.11 started with sql_mode=MSSQL (see create.sh).
-- Tables as the entity mappings of Evtaria.DataAccess.EA.Database name them; the database is
-- named dbo, so [dbo].[X] in the code resolves to table X.

CREATE TABLE [AccessControlLists] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AccountID] INT NOT NULL,
	[Permission] INT,
	[AccountType] INT NOT NULL,
	[AccessControlItemID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ActiveDirectoryObjects] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ObjectType] SMALLINT NOT NULL,
	[ObjectID] INT NOT NULL,
	[Guid] VARCHAR(255),
	[DistinguishedName] VARCHAR(255),
	[Options] INT,
	[Name] VARCHAR(255),
	[EmployeeID] VARCHAR(255),
	[SyncCount] INT NOT NULL,
	[SecurityID] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallRotationUsers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallRotationID] INT NOT NULL,
	[OnCallPlanUserID] INT NOT NULL,
	[Hierarchy] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionUsers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[UserName] VARCHAR(100) NOT NULL,
	[Password] VARCHAR(255),
	[Name] VARCHAR(100),
	[Address] VARCHAR(1000),
	[PhoneNumber] VARCHAR(30),
	[MobileNumber] VARCHAR(30),
	[EmailAddress] VARCHAR(100),
	[PagerNumber] VARCHAR(30),
	[FaxNumber] VARCHAR(30),
	[MediaChain] VARCHAR(255),
	[Options] INT,
	[Status] INT,
	[Description] VARCHAR(255),
	[DisplayLanguage] VARCHAR(10),
	[DashboardOptions] INT,
	[TimeZoneID] INT,
	[ColorTheme] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MaintenanceWindowPolicies] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MaintenanceWindowID] INT NOT NULL,
	[PolicyID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertAnnotations] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ResponseText] LONGTEXT,
	[AlertId] INT NOT NULL,
	[CreationDate] DATETIME(3) NOT NULL,
	[Options] INT,
	[EntityID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertDestinationDetails] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AlertID] INT NOT NULL,
	[Status] TINYINT UNSIGNED NOT NULL,
	[StatusDescription] LONGTEXT,
	[ViewStatus] TINYINT UNSIGNED NOT NULL,
	[Severity] TINYINT UNSIGNED NOT NULL,
	[TimeStamp] DATETIME(3) NOT NULL,
	[AlertOptions] INT NOT NULL,
	[Type] TINYINT UNSIGNED NOT NULL,
	[Medium] VARCHAR(100) NOT NULL,
	[DestinationID] INT,
	[DestinationContainerID] INT,
	[DestinationEntityID] INT,
	[MsgData] LONGTEXT,
	[StatusChangeUserEntityID] INT,
	[LastNotifiedUserEntityID] INT,
	[AlertingTimes] TINYINT UNSIGNED,
	[WorkflowType] INT,
	[LastModified] DATETIME(3),
	[DeliveriesRequired] INT NOT NULL,
	[AcknowledgementsRequired] INT NOT NULL,
	[Deliveries] INT NOT NULL,
	[Acknowledgements] INT NOT NULL,
	[ConferenceID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertDetails] (
	[ID] INT NOT NULL,
	[ShortID] INT NOT NULL,
	[PolicyID] INT,
	[Status] TINYINT UNSIGNED NOT NULL,
	[ViewStatus] TINYINT UNSIGNED NOT NULL,
	[Severity] TINYINT UNSIGNED NOT NULL,
	[TimeStamp] DATETIME(3) NOT NULL,
	[Type] TINYINT UNSIGNED NOT NULL,
	[DestinationID] INT,
	[DestinationContainerID] INT,
	[DestinationEntityID] INT,
	[SourceUserID] INT,
	[StatusChangeUserEntityID] INT,
	[LastNotifiedUserEntityID] INT,
	[AlertingTimes] TINYINT UNSIGNED,
	[Subject] LONGTEXT,
	[AlertText] LONGTEXT,
	[Tags] LONGTEXT,
	[WorkflowType] INT,
	[LastModified] DATETIME(3),
	[DeliveriesRequired] INT NOT NULL,
	[AcknowledgementsRequired] INT NOT NULL,
	[Deliveries] INT NOT NULL,
	[Acknowledgements] INT NOT NULL,
	[ConferenceID] INT,
	[AlertDestinationID] INT NOT NULL,
	[SourceID] INT,
	[SourceType] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertNotificationDetails] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Status] INT,
	[MessageStatus] INT,
	[MMTICKETMESSAGEID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertReports] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Type] INT NOT NULL,
	[Start] DATETIME(3) NOT NULL,
	[Interval] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertTimelines] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AlertID] INT NOT NULL,
	[Timestamp] DATETIME(3) NOT NULL,
	[EntityID] INT,
	[ReferenceType] INT,
	[ReferenceID] INT,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeams] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ExternalID] VARCHAR(255),
	[Name] VARCHAR(255),
	[ExternalName] VARCHAR(255),
	[Description] VARCHAR(255),
	[APIKeyID] VARCHAR(255),
	[APIKeyExpires] DATETIME(3),
	[Enabled] TINYINT(1) NOT NULL,
	[Deleted] TINYINT(1) NOT NULL,
	[OwnerID] INT,
	[OwnerExternalID] VARCHAR(255),
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeamAlerts] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[AlertID] INT NOT NULL,
	[AlertDestinationID] INT NOT NULL,
	[Status] INT NOT NULL,
	[ExternalID] VARCHAR(255) NOT NULL,
	[ExternalStatus] INT NOT NULL,
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeamRemoteActions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[RemoteActionID] INT,
	[Name] VARCHAR(255),
	[CrudStatus] INT NOT NULL,
	[ExternalID] VARCHAR(255),
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeamRemoteJobs] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[RemoteJobID] INT NOT NULL,
	[CloudTeamRemoteActionID] INT NOT NULL,
	[Status] INT,
	[ExternalStatus] INT NOT NULL,
	[ExternalID] VARCHAR(255),
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeamUsers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[UserID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Colors] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(50) NOT NULL,
	[ColorCode] VARCHAR(30),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlanTimes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanID] INT NOT NULL,
	[DayStart] INT NOT NULL,
	[TimeStart] INT NOT NULL,
	[DayEnd] INT NOT NULL,
	[TimeEnd] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlaner] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProfileID] INT NOT NULL,
	[PlanID] INT NOT NULL,
	[NotifyGapTimeframe] INT,
	[NotifyGapLastSent] DATETIME(3),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlanShifts] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanUserID] INT NOT NULL,
	[DateStart] DATETIME(3) NOT NULL,
	[DateEnd] DATETIME(3) NOT NULL,
	[Hierarchy] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Conferences] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamPublishAddresses] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[MediaTypeID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamBusinessTimes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[DayStart] INT NOT NULL,
	[TimeStart] INT NOT NULL,
	[DayEnd] INT NOT NULL,
	[TimeEnd] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlans] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Active] TINYINT(1) NOT NULL,
	[Name] VARCHAR(255),
	[Description] VARCHAR(255),
	[HandOverTime] INT NOT NULL,
	[FirstGap] DATETIME(3),
	[PlannedUntil] DATETIME(3),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [DelayedAlerts] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[CreationTime] DATETIME(3) NOT NULL,
	[StartTime] DATETIME(3),
	[Status] INT,
	[AlertData] LONGTEXT NOT NULL,
	[EventType] INT NOT NULL,
	[EventID] INT,
	[EventIDExternal] VARCHAR(255),
	[PolicyID] INT,
	[SourceService] VARCHAR(255) NOT NULL,
	[SourceUserID] INT,
	[SourceUser] VARCHAR(255),
	[DestinationType] INT NOT NULL,
	[DestinationID] INT,
	[Destination] VARCHAR(255) NOT NULL,
	[Options] INT NOT NULL,
	[EventTimestamp] DATETIME(3),
	PRIMARY KEY ([ID])
);

CREATE TABLE [ServiceNowIncidents] (
	[IncidentID] VARCHAR(100) NOT NULL,
	[ModifiedCount] INT NOT NULL,
	[ReassignmentCount] INT NOT NULL,
	[Timestamp] DATETIME(3) NOT NULL,
	[ConnectionID] VARCHAR(100) NOT NULL,
	[Options] INT NOT NULL,
	[State] INT NOT NULL,
	PRIMARY KEY ([IncidentID])
);

CREATE TABLE [OnCallPlanExceptionDays] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanID] INT NOT NULL,
	[ExceptionDay] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleWCFEndpoints] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ServerID] INT NOT NULL,
	[ModuleID] INT NOT NULL,
	[ModuleServiceID] INT,
	[WCFEndpoint] VARCHAR(255) NOT NULL,
	[SecurityItem] LONGTEXT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudUsers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ExternalID] VARCHAR(255) NOT NULL,
	[Name] VARCHAR(100) NOT NULL,
	[Email] VARCHAR(100),
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertResponses] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AlertID] INT NOT NULL,
	[Type] INT NOT NULL,
	[ProfileID] INT,
	[ProfileName] VARCHAR(255),
	[MediaType] VARCHAR(255),
	[ServiceFrom] VARCHAR(255) NOT NULL,
	[Timestamp] DATETIME(3) NOT NULL,
	[AlertAction] INT NOT NULL,
	[AlertActionStatus] INT NOT NULL,
	[ResponseText] LONGTEXT,
	[MsgData] LONGTEXT,
	[Options] INT NOT NULL,
	[ResultAlertId] INT,
	[AlertDestinationID] INT NOT NULL,
	[EntityID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [CloudTeamConfigurations] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[ServerID] INT NOT NULL,
	[APIKey] VARCHAR(500),
	[StatusCode] INT NOT NULL,
	[LastUpdate] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionTeamMemberShips] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ActiveDirectoryObjectID] INT NOT NULL,
	[SubscriptionUserID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Tenants] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255) NOT NULL,
	[Description] LONGTEXT NOT NULL,
	[Type] INT NOT NULL,
	[Enabled] TINYINT(1) NOT NULL,
	[Options] INT NOT NULL,
	[CreatedBy] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TenantEntities] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TenantID] INT,
	[EntityType] INT NOT NULL,
	[EntityID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TenantInconsistencies] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TenantID] INT,
	[ParentEntityID] INT NOT NULL,
	[ParentEntityType] INT NOT NULL,
	[ChildEntityID] INT NOT NULL,
	[ChildEntityType] INT NOT NULL,
	[RelationType] INT NOT NULL,
	[FirstOccurence] DATETIME(3) NOT NULL,
	[LastOccurence] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AccessControlItem] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ResourceType] INT NOT NULL,
	[Created] DATETIME(3) NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AccountCredentials] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Domain] VARCHAR(50),
	[Username] VARCHAR(50),
	[Password] LONGBLOB,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteJobParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[JobID] INT NOT NULL,
	[ActionParameterID] INT NOT NULL,
	[Value] VARCHAR(50),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MediaChainItems] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MediaChainID] INT NOT NULL,
	[MediaTypeID] INT NOT NULL,
	[[Order]] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EAEvents] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EventID] INT NOT NULL,
	[EventName] VARCHAR(255) NOT NULL,
	[EventType] VARCHAR(255) NOT NULL,
	[Timestamp] DATETIME(3) NOT NULL,
	[ServiceFrom] VARCHAR(255) NOT NULL,
	[ServiceTo] VARCHAR(255) NOT NULL,
	[MsgData] LONGTEXT,
	[ServerID] VARCHAR(255) NOT NULL,
	[Status] VARCHAR(255) NOT NULL,
	[StatusText] LONGTEXT,
	[ReferenceID] INT,
	[Username] VARCHAR(255),
	[TriggeredRule] VARCHAR(255),
	[Options] INT,
	[EventsIndex] BIGINT,
	[ExternalID] LONGTEXT,
	[EventProviderID] INT,
	[ModuleServiceID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EmergencyCallouts] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EventProviderID] INT NOT NULL,
	[Name] VARCHAR(255) NOT NULL,
	[Code] VARCHAR(50) NOT NULL,
	[NumericCode] VARCHAR(50),
	[MessageText] LONGTEXT NOT NULL,
	[AdHocTeamNotificationProcedure] INT,
	[AdHocTeamWorkflow] INT,
	[AdHocUserWorkflow] INT,
	[AdHocServiceTo] VARCHAR(255),
	[AccessControlItemID] INT NOT NULL,
	[OwnerID] INT,
	[Options] INT NOT NULL,
	[AdHocUserAckTimeout] INT,
	[AdHocChannelTimeout] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EmergencyCalloutAlerts] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EmergencyCalloutInstanceID] INT NOT NULL,
	[AlertID] INT,
	[AlertStatus] VARCHAR(20) NOT NULL,
	[Medium] VARCHAR(100) NOT NULL,
	[DestinationID] INT,
	[DestinationName] VARCHAR(255) NOT NULL,
	[DestinationType] INT NOT NULL,
	[Priority] INT NOT NULL,
	[CreationTime] DATETIME(3) NOT NULL,
	[AcceptedTime] DATETIME(3),
	[ClosingTime] DATETIME(3),
	[Timeout] DATETIME(3),
	[StatusChangeUserID] INT,
	[StatusChangeUserName] VARCHAR(255),
	[StatusChangeReason] LONGTEXT,
	[Options] INT NOT NULL,
	[GroupID] INT NOT NULL,
	[TextID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EmergencyCalloutScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Entities] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityType] INT NOT NULL,
	[EntityID] INT NOT NULL,
	[Deleted] TINYINT(1) NOT NULL,
	[Name] VARCHAR(255),
	[DisplayName] VARCHAR(255),
	[ReferenceID] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [EntityPreferences] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[PreferenceID] INT NOT NULL,
	[EntityID] INT NOT NULL,
	[SectionID] INT,
	[ItemID] INT,
	[Value] LONGTEXT,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[DisplayName] VARCHAR(255),
	[ParameterXPath] VARCHAR(255),
	[XPath] VARCHAR(255),
	[Name] VARCHAR(255),
	[ParameterDisplayName] VARCHAR(255),
	[ForbiddenEvaluations] INT NOT NULL,
	[ProviderID] INT NOT NULL,
	[Description] VARCHAR(255),
	[Options] INT,
	[ParameterOptions] INT NOT NULL,
	[Path] VARCHAR(255),
	[ParameterForbiddenEvaluations] INT NOT NULL,
	[EvaluationTypeCausingInvisibility] INT,
	[UseableForDuplicateSuppression] TINYINT(1) NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventParameterValues] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ParameterID] INT NOT NULL,
	[Value] VARCHAR(255) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventProviders] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProviderType] INT NOT NULL,
	[Name] VARCHAR(255),
	[ProviderOptions] INT NOT NULL,
	[ServiceID] VARCHAR(255),
	[ResponseAddress] VARCHAR(255),
	[LicenseName] VARCHAR(255),
	[DisplayName] VARCHAR(255),
	[Type] INT,
	[DateCreated] DATETIME(3) NOT NULL,
	[Description] VARCHAR(255),
	[Options] INT,
	[ProviderDisplayName] VARCHAR(255),
	[RelatedMediaType] INT NOT NULL,
	[ImageUrl] VARCHAR(255),
	[ClientAddress] VARCHAR(255),
	[UserID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventProviderScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventTypes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProviderID] INT NOT NULL,
	[Name] VARCHAR(255) NOT NULL,
	[DisplayName] VARCHAR(255) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventTypeParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TypeID] INT NOT NULL,
	[ParameterID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [FileContents] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Path] VARCHAR(255),
	[MimeType] VARCHAR(255),
	[ContentBinary] LONGBLOB,
	[IsAttachment] TINYINT(1) NOT NULL,
	[Timestamp] DATETIME(3),
	[Encoding] INT NOT NULL,
	[Type] INT,
	[Options] INT,
	[Content] LONGTEXT,
	[Length] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [FileContentReferences] (
	[Options] INT,
	[ReferenceID] INT NOT NULL,
	[Type] INT NOT NULL,
	[FileContentID] INT NOT NULL,
	PRIMARY KEY ([ReferenceID], [Type], [FileContentID])
);

CREATE TABLE [FirstStepsItems] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Title] LONGTEXT NOT NULL,
	[Description] LONGTEXT NOT NULL,
	[Text] LONGTEXT NOT NULL,
	[VideoTag] LONGTEXT,
	[[Order]] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [FirstStepsPermissions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[FirstStepItemID] INT NOT NULL,
	[PermissionTypeID] INT NOT NULL,
	[Scope] INT NOT NULL,
	[ConjunctionGroup] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [FirstStepsUserReads] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProfileID] INT NOT NULL,
	[FirstStepItemID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ForgotPasswordActivationLinks] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[CreatedOn] DATETIME(3),
	[LinkID] VARCHAR(255),
	[EntityID] INT,
	[Email] VARCHAR(255),
	[UserName] VARCHAR(255),
	[FullName] VARCHAR(255),
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertReportSubscribers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AlertReportID] INT NOT NULL,
	[ProfileID] INT NOT NULL,
	[LastSent] DATETIME(3),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MediaChainItemsBackup] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MediaChainID] INT NOT NULL,
	[MediaTypeID] INT NOT NULL,
	[[Order]] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [HomeProperties] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Label] VARCHAR(255),
	[PropertyType] INT NOT NULL,
	[Uri] VARCHAR(255),
	[Value] LONGTEXT,
	[Priority] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Instances] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[HostName] VARCHAR(255),
	[Status] VARCHAR(255),
	[LastAliveTimestamp] DATETIME(3) NOT NULL,
	[StatusInt] INT NOT NULL,
	[PublicKey] LONGTEXT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [KeyValueCollections] (
	[Value] LONGTEXT,
	[Component] VARCHAR(255) NOT NULL,
	[Type] VARCHAR(255),
	[Key] VARCHAR(255) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([Component], [Key])
);

CREATE TABLE [MMCONTACTS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[PHONENUMBER] VARCHAR(255),
	[MOBILE] VARCHAR(255),
	[EMAIL] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCALATIONS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ESCGROUP] VARCHAR(255) NOT NULL,
	[RECIPIENT] VARCHAR(255) NOT NULL,
	[ADMINLEVEL] INT,
	[SERVICETO] VARCHAR(255),
	[DESCRIPTION] VARCHAR(255),
	[HIERARCHY] INT,
	[RESPONSETYPE] INT,
	[RESPONSETEXT] VARCHAR(255),
	[RESPONSEDELAY] INT,
	[OPTIONS] INT,
	[TeamID] INT NOT NULL,
	[ProfileID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCGROUPS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ESCGROUP] VARCHAR(255),
	[DESCRIPTION] VARCHAR(255),
	[OPTIONS] INT NOT NULL,
	[GROUPACTIVE] INT,
	[TimeZoneID] INT,
	[ADNAME] VARCHAR(255),
	[ADDESCRIPTION] VARCHAR(255),
	[DISTNAME] VARCHAR(255),
	[ROLE] INT,
	[NAME] VARCHAR(255),
	[GUID] VARCHAR(255),
	[ADCONNOPTIONS] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCMESSAGES] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MSGINDEX] INT,
	[MSGDATA] LONGTEXT,
	[RESPONSETYPE] INT,
	[RESPONSETEXT] VARCHAR(255),
	[RESPONSESENDER] VARCHAR(255),
	[OPTIONS] INT,
	[LASTTIMESENT] DATETIME(3),
	[NEXTTIMETOSEND] DATETIME(3),
	[SERVICEFROM] VARCHAR(255),
	[SERVICETO] VARCHAR(255),
	[ORIGINATOR] VARCHAR(255),
	[DESTINATION] VARCHAR(255),
	[SERVERID] VARCHAR(255),
	[HIERARCHY] INT,
	[MSGSTATUS] VARCHAR(50),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCSCHEDULES] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ESCGROUPID] INT NOT NULL,
	[ESCSGROUPID] INT NOT NULL,
	[ACTIVE] INT NOT NULL,
	[RELATIONBEGIN] DATETIME(3) NOT NULL,
	[RELATIONEND] DATETIME(3) NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCSGROUPS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ESCSGROUP] VARCHAR(255) NOT NULL,
	[DESCRIPTION] VARCHAR(255),
	[SGROUPACTIVE] INT,
	[ESCGROUPS] LONGTEXT,
	[OPTIONS] INT,
	[META] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMESCSGROUPUSERS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[IDESCSGROUP] INT NOT NULL,
	[IDPROFILE] INT NOT NULL,
	[ADMINLEVEL] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMETENANTS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[NAME] VARCHAR(255),
	[DESCRIPTION] VARCHAR(255),
	[REFERENCE] VARCHAR(255),
	[OPTIONS] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMEVENTS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[SERVICEFROM] VARCHAR(255),
	[ALERTTYPE] VARCHAR(255),
	[ERRORCODE] INT,
	[MSGTEXT] LONGTEXT,
	[SERVERID] VARCHAR(255),
	[MSGDATA] LONGTEXT,
	[MSGTIMESTAMP] DATETIME(3),
	[SERVICETO] VARCHAR(255),
	[MSGINDEX] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMGROUPS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[GROUPNAME] VARCHAR(255) NOT NULL,
	[DESCRIPTION] VARCHAR(255),
	[GROUPACTIVE] INT,
	[OPTIONS] INT,
	[META] LONGTEXT,
	[SCHEDULE] LONGTEXT,
	[DISTNAME] VARCHAR(512),
	[ROLE] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMGROUPUSERS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[GROUPNAME] VARCHAR(255) NOT NULL,
	[PROFNAME] VARCHAR(255) NOT NULL,
	[ADMINLEVEL] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMINBOUND] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MODULESERVICEID] INT,
	[MSGINDEX] INT,
	[MSGTIMESTAMP] DATETIME(3),
	[MEDIATYPE] VARCHAR(255),
	[MSGSUBJECT] VARCHAR(255),
	[MSGTEXT] LONGTEXT,
	[ATTACHMENTS] LONGTEXT,
	[MSGDATA] LONGTEXT,
	[ORIGINATOR] VARCHAR(255),
	[DESTINATION] VARCHAR(255),
	[SERVICEFROM] VARCHAR(255),
	[SERVICETO] VARCHAR(255),
	[USERTYPE] INT,
	[USERNAME] VARCHAR(255),
	[MSGOPTIONS] INT,
	[SERVERID] VARCHAR(255),
	[USERID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMINDEXREF] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MODULESERVICE] VARCHAR(255),
	[MSGTIMESTAMP] DATETIME(3),
	[SESSIONID] INT,
	[STRINGREF] VARCHAR(255),
	[SERVERID] VARCHAR(255),
	[MSGINDEX] INT,
	[PROTINDEX] INT,
	[PROTMSGID] VARCHAR(255),
	[PROTTRANSID] VARCHAR(255),
	[ORIGINATOR] VARCHAR(255),
	[DESTINATION] VARCHAR(255),
	[PROFNAME] VARCHAR(255),
	[LASTSTATUS] VARCHAR(255),
	[STATUSDESC] VARCHAR(255),
	[OPTIONS] INT,
	[META] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMOUTBOUND] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[LASTSTATUS] VARCHAR(255),
	[MSGTIMESTAMP] DATETIME(3),
	[SERVICETO] VARCHAR(255),
	[MEDIATYPE] VARCHAR(255),
	[MSGSTATUS] INT,
	[MSGTEXT] LONGTEXT,
	[ORIGINATOR] VARCHAR(255),
	[USERNAME] VARCHAR(255),
	[DESTINATION] VARCHAR(255),
	[USERNAMETO] VARCHAR(255),
	[USERIDTO] INT,
	[USERTYPETO] INT,
	[MSGINDEX] INT,
	[LASTTIMESTAMP] DATETIME(3) NOT NULL,
	[MSGSUBJECT] VARCHAR(255),
	[ATTACHMENTS] LONGTEXT,
	[MSGDATA] LONGTEXT,
	[SERVICEFROM] VARCHAR(255),
	[MSGOPTIONS] INT,
	[SERVERID] VARCHAR(255),
	[ERRORCODE] INT,
	[ERRORTEXT] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMPROFILES] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[PROFNAME] VARCHAR(100) NOT NULL,
	[PROFPWD] VARCHAR(255),
	[DESCRIPTION] VARCHAR(255),
	[COSTCENTER] VARCHAR(255),
	[SECURITYLEVEL] INT,
	[PROFACTIVE] INT,
	[PROFSTATUS] INT,
	[DEFAULTSERVICE] VARCHAR(255),
	[VALIDFROM] DATETIME(3),
	[VALIDUNTIL] DATETIME(3),
	[CREDITS] DECIMAL(19,4),
	[ADRNAME] VARCHAR(100),
	[ADRDEPARTMENT] VARCHAR(100),
	[ADRMOBILE] VARCHAR(255),
	[ADREMAIL] VARCHAR(100),
	[ADRWEB] VARCHAR(255),
	[INTERFACES] LONGTEXT,
	[ACCESSRIGHTS] LONGTEXT,
	[NEWINFO] INT,
	[NOTIFICATIONS] INT,
	[OPTIONS] INT,
	[PROFMETA] LONGTEXT,
	[XTRANSFORM] LONGTEXT,
	[DEFPRIORITY] INT,
	[MSGTHROUGHPUT] INT,
	[DATATHROUGHPUT] INT,
	[DEVICETYPE] VARCHAR(255),
	[ALLOWEDCLIENTS] VARCHAR(255),
	[MAXSESSIONS] INT,
	[RECEIVEFILTER] LONGTEXT,
	[ADRSIP] VARCHAR(255),
	[PRESENCE] VARCHAR(20),
	[MEDIACHAIN] VARCHAR(255),
	[SIPSERVICE] VARCHAR(50),
	[ADRPAGER] VARCHAR(100),
	[ADRPHONE] VARCHAR(100),
	[DISTNAME] VARCHAR(512),
	[ADRFAX] VARCHAR(100),
	[TimeZoneID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMPROFILEGROUPS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[IDPROFILEGROUP] INT NOT NULL,
	[NAME] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMPROFILEGROUPMEMBERS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[IDPROFILE] INT NOT NULL,
	[IDPROFILEGROUP] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMROUTINGS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[NAME] VARCHAR(255),
	[MSGTYPE] VARCHAR(255),
	[PREFIX] VARCHAR(255),
	[SERVICE] VARCHAR(255),
	[ServiceID] VARCHAR(255),
	[PRIORITY] INT,
	[OPTIONS] INT,
	[ORDER] INT,
	[STATUS] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMTICKETS] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[STATUSCHANGEUSER] VARCHAR(255),
	[MSGDATA] LONGTEXT,
	[TYPE] INT,
	[DESTINATIONID] INT,
	[SOURCESERVICE] VARCHAR(255),
	[STATUSCHANGEREASON] VARCHAR(255),
	[OPTIONS] INT,
	[ITERATIONCOUNT] INT,
	[TICKETTIMEOUT] DATETIME(3),
	[PRIORITY] INT NOT NULL,
	[STATUS] VARCHAR(255),
	[EVENTID] INT,
	[DESTINATION] VARCHAR(255),
	[SOURCEUSER] VARCHAR(255),
	[INTERNALID] INT,
	[CREATIONTIME] DATETIME(3) NOT NULL,
	[ALERTTEXT] LONGTEXT,
	[CLOSINGTIME] DATETIME(3),
	[ACCEPTEDTIME] DATETIME(3),
	[ESCALATIONSTEPSLEFT] INT,
	[SENDINGTIME] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMTICKETMESSAGES] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TICKETID] INT NOT NULL,
	[PROFNAME] VARCHAR(100) NOT NULL,
	[MSGINDEX] INT NOT NULL,
	[SENDINGTIME] DATETIME(3) NOT NULL,
	[SENDINGMEDIUM] VARCHAR(100) NOT NULL,
	[STATUS] VARCHAR(20) NOT NULL,
	[REPLYTIME] DATETIME(3),
	[REPLYMEDIUM] VARCHAR(100),
	[REPLYTEXT] LONGTEXT,
	[PROFTYPE] INT,
	[PROFID] INT,
	[LASTTIMESTAMP] DATETIME(3),
	[ORDER] INT NOT NULL,
	[ITERATIONCOUNT] INT NOT NULL,
	[OPTIONS] INT NOT NULL,
	[ALERTDESTID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MMTICKETPROFILES] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[SCOPE] INT,
	[NAME] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MailBox] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Account] VARCHAR(255) NOT NULL,
	[Protocol] INT NOT NULL,
	[Folder] VARCHAR(255),
	[LastReadReceived] DATETIME(3),
	[LastReadID] INT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MailBoxMessages] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MailBoxID] INT NOT NULL,
	[DateReceived] DATETIME(3) NOT NULL,
	[MailID] VARCHAR(255),
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MaintenanceWindows] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Start] DATETIME(3) NOT NULL,
	[End] DATETIME(3) NOT NULL,
	[ProfileID] INT NOT NULL,
	[RecurrenceID] INT,
	[RecurrenceObject] LONGTEXT,
	[Enabled] TINYINT(1) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MaintenanceWindowScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MaintenanceWindowTags] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MaintenanceWindowID] INT NOT NULL,
	[TagID] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MediaChains] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MediaTypesManifests] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MediaType] VARCHAR(255),
	[Site] VARCHAR(255),
	[SiteDisplay] VARCHAR(255),
	[AddressDisplayName] VARCHAR(255),
	[DisplayOrder] INT,
	[Device] VARCHAR(255),
	[Options] INT,
	[MediaTypeDisplay] VARCHAR(255),
	[Icon] VARCHAR(255),
	[MediaTypeTooltipDisplay] VARCHAR(255),
	[AddressTooltipDisplay] VARCHAR(255),
	[Meta] LONGTEXT,
	[ProfileID] INT,
	[Media] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MenuItems] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityID] INT,
	[ParentID] INT,
	[MenuSectionID] INT,
	[MenuDefinitionID] INT NOT NULL,
	[MenuOrder] INT NOT NULL,
	[Enabled] TINYINT(1) NOT NULL,
	[Icon] VARCHAR(255),
	[Text] VARCHAR(255),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [MenuItemDefinitions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Text] VARCHAR(255),
	[Name] VARCHAR(255),
	[DependentComponents] LONGTEXT,
	[Icon] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [MenuSections] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [TimeZones] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TimeZoneID] VARCHAR(255) NOT NULL,
	[Options] INT NOT NULL,
	[ShortName] VARCHAR(50),
	[ShortNameDaylight] VARCHAR(50),
	PRIMARY KEY ([ID])
);

CREATE TABLE [EventParametersDisplayed] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[PolicyID] INT NOT NULL,
	[ParameterID] INT NOT NULL,
	[DisplayOptions] TINYINT UNSIGNED NOT NULL,
	[OrderIndex] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [AlertRuntimeDetails] (
	[ID] INT NOT NULL,
	[ShortID] INT NOT NULL,
	[ExternalID] VARCHAR(50),
	[SourceService] VARCHAR(100) NOT NULL,
	[Status] TINYINT UNSIGNED NOT NULL,
	[CreationTime] DATETIME(3) NOT NULL,
	[ClosingTime] DATETIME(3),
	[AlertTimeout] DATETIME(3),
	[Type] TINYINT UNSIGNED NOT NULL,
	[WorkflowType] INT,
	[EventType] TINYINT UNSIGNED,
	[EventID] INT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OMSQueries] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ServiceId] VARCHAR(255) NOT NULL,
	[QueryId] LONGTEXT NOT NULL,
	[LastTimestamp] DATETIME(3),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Modules] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[QueueName] VARCHAR(50),
	[ModuleName] VARCHAR(50) NOT NULL,
	[MediaTypes] VARCHAR(50),
	[MinVersion] VARCHAR(50),
	[Options] INT,
	[QueueServerSide] TINYINT(1) NOT NULL,
	[Icon] VARCHAR(50),
	[DisplayName] VARCHAR(100),
	[ConfigurationType] INT,
	[ConfigOrder] INT,
	[ConfigurationUpdateInterval] INT NOT NULL,
	[ConfigurationUpdateMode] INT NOT NULL,
	[Description] VARCHAR(255),
	[DescriptionLong] VARCHAR(255),
	[Status] INT NOT NULL,
	[Tags] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleConfigurations] (
	[Configuration] LONGTEXT,
	[ModuleID] INT NOT NULL,
	[ServerID] INT NOT NULL,
	[Options] INT,
	[Timestamp] DATETIME(3),
	[ConfigurationOptions] INT,
	[InstanceID] INT,
	PRIMARY KEY ([ModuleID], [ServerID])
);

CREATE TABLE [ModuleConfigurationItems] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ModuleID] INT NOT NULL,
	[ServerID] INT NOT NULL,
	[ServiceID] VARCHAR(255),
	[Status] VARCHAR(255),
	[StatusCode] INT NOT NULL,
	[ErrorCode] INT NOT NULL,
	[StatusDescription] LONGTEXT,
	[StatusDescription_DE] VARCHAR(255),
	[QueueStatus] INT NOT NULL,
	[LastStatusUpdate] DATETIME(3) NOT NULL,
	[Options] INT,
	[Name] VARCHAR(255),
	[IsActive] TINYINT(1) NOT NULL,
	[UpdateFiles] TINYINT(1) NOT NULL,
	[Instance] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleConfigurationItemFiles] (
	[Options] INT,
	[FileContentID] INT NOT NULL,
	[ModuleConfigurationItemID] INT NOT NULL,
	PRIMARY KEY ([FileContentID], [ModuleConfigurationItemID])
);

CREATE TABLE [ModuleConfigurationItemScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleConfigurationUpdates] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ServerID] INT NOT NULL,
	[ModuleID] INT,
	[Configuration] LONGTEXT,
	[TimeStamp] DATETIME(3),
	[Options] INT,
	[Status] INT NOT NULL,
	[StatusCode] INT NOT NULL,
	[Instance] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleConfigurationUpdateFiles] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ConfigurationUpdateID] INT NOT NULL,
	[FileID] INT NOT NULL,
	[ServiceID] VARCHAR(255),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleServices] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ModuleID] INT,
	[ServiceID] VARCHAR(255),
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleServiceEvents] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ModuleServiceID] INT,
	[ObjectID] VARCHAR(255),
	[State] INT NOT NULL,
	[ExternalTimestamp] DATETIME(3) NOT NULL,
	[ServiceTimestamp] DATETIME(3) NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ModuleServiceProperties] (
	[ModuleServiceID] INT NOT NULL,
	[Name] VARCHAR(255) NOT NULL,
	[Value] LONGTEXT,
	[Options] INT,
	PRIMARY KEY ([ModuleServiceID], [Name])
);

CREATE TABLE [ModuleServiceRelations] (
	[ModuleServiceID] INT NOT NULL,
	[RelatedModuleServiceID] INT NOT NULL,
	[RelationType] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ModuleServiceID], [RelatedModuleServiceID])
);

CREATE TABLE [NotificationProfiles] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TimeFrameProfileID] INT,
	[MediaChainID] INT NOT NULL,
	[Options] INT,
	[ProfileID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OPCSubscriptionParameter] (
	[EventParameterID] INT NOT NULL,
	[NameSpace] LONGTEXT,
	[NodeIdTyp] INT NOT NULL,
	[NodeId] LONGTEXT,
	[Deadband] DOUBLE,
	[DeadbandTyp] INT NOT NULL,
	[GenerateEvents] INT NOT NULL,
	[UniqueConnectionID] CHAR(36) NOT NULL,
	PRIMARY KEY ([EventParameterID])
);

CREATE TABLE [OnCallDutyReminders] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProfileID] INT NOT NULL,
	[Action] INT NOT NULL,
	[TimeBeforeDuty] INT NOT NULL,
	[MediaType] VARCHAR(255) NOT NULL,
	[Device] VARCHAR(255),
	[MaxHierarchy] INT NOT NULL,
	[Options] INT NOT NULL,
	[NextReminderTime] DATETIME(3),
	[NextReminderShiftStart] DATETIME(3),
	[NextReminderShiftHierarchy] INT,
	[NextReminderShiftOptions] INT,
	[LastModified] DATETIME(3),
	[ModifiedHandledBy] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlanUsers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanID] INT NOT NULL,
	[ProfileID] INT,
	[ProfileDisplayName] VARCHAR(255) NOT NULL,
	[ProfileGuid] VARCHAR(50),
	[UserColorID] INT,
	[UserPlanColorID] INT,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamOnCallPlans] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT,
	[TeamDisplayName] VARCHAR(255) NOT NULL,
	[TeamGuid] VARCHAR(50),
	[OnCallPlanID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallRotations] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanID] INT,
	[DateStart] DATETIME(3) NOT NULL,
	[DateEnd] DATETIME(3),
	[Interval] INT NOT NULL,
	[StartHierarchy] INT NOT NULL,
	[StartIntervalPos] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OpcUaEventSubscriptions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ObjectName] VARCHAR(255) NOT NULL,
	[Namespace] LONGTEXT NOT NULL,
	[NodeIdType] INT NOT NULL,
	[NodeId] LONGTEXT NOT NULL,
	[EventTypes] LONGTEXT NOT NULL,
	[EventFields] LONGTEXT NOT NULL,
	[ExternalId] LONGTEXT,
	[AlertCondition] LONGTEXT,
	[ResetCondition] LONGTEXT,
	[ModuleServiceGuid] CHAR(36),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OpcUaNodes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Namespace] LONGTEXT NOT NULL,
	[NodeIdType] INT NOT NULL,
	[NodeId] LONGTEXT NOT NULL,
	[Deadband] DOUBLE,
	[DeadbandType] INT,
	[GenerateEvents] TINYINT(1) NOT NULL,
	[AlertCondition] VARCHAR(255),
	[ResetCondition] VARCHAR(255),
	[EventParameter] VARCHAR(255),
	[EventGroup] VARCHAR(255),
	[Object] VARCHAR(255),
	[ObjectType] VARCHAR(255),
	[ObjectProperty] VARCHAR(255),
	[SynchOptions] INT NOT NULL,
	[ModuleServiceGuid] CHAR(36),
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OpcUaObjects] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ObjectType] VARCHAR(255) NOT NULL,
	[ObjectName] VARCHAR(255) NOT NULL,
	[Namespace] LONGTEXT NOT NULL,
	[NodeIdType] INT NOT NULL,
	[NodeId] LONGTEXT NOT NULL,
	[ModuleServiceGuid] CHAR(36),
	[Options] INT NOT NULL,
	[ObjectKey] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OpcUaObjectDefaultProperties] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ObjectType] VARCHAR(255) NOT NULL,
	[Property] VARCHAR(255) NOT NULL,
	[Deadband] DOUBLE,
	[DeadbandType] INT,
	[GenerateEvents] TINYINT(1) NOT NULL,
	[AlertCondition] VARCHAR(255),
	[ResetCondition] VARCHAR(255),
	[EventParameter] VARCHAR(255),
	[EventGroup] VARCHAR(255),
	[Ignore] TINYINT(1) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Ownerships] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityID] INT NOT NULL,
	[EntityType] INT NOT NULL,
	[OwnerID] INT NOT NULL,
	[OwnerType] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Permissions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [PermissionTypes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Policies] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[EventProviderID] INT,
	[Groupname] VARCHAR(255),
	[Condition] LONGTEXT,
	[Transform] LONGTEXT,
	[DestinationID] INT,
	[DestinationType] INT,
	[Destination] VARCHAR(255),
	[ServiceTo] VARCHAR(255),
	[DestinationDisplay] VARCHAR(255),
	[SourceDisplay] VARCHAR(255),
	[EventTypeID] INT,
	[AccessControlItemID] INT,
	[Active] TINYINT(1) NOT NULL,
	[Description] VARCHAR(255),
	[ServiceID] VARCHAR(255),
	[ServiceName] VARCHAR(255),
	[CalloutID] INT,
	[PolicyType] INT NOT NULL,
	[ActionID] INT,
	[DestinationFullname] VARCHAR(255),
	[ExecutionCountLast24h] INT,
	[ExecutionCountTotal] BIGINT,
	[ExecutionLastTimestamp] DATETIME(3),
	[Options] INT,
	[OwnerID] INT,
	[PolicyFlags] INT NOT NULL,
	[PolicyOptions] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [PolicyExecutionHistories] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EventType] INT NOT NULL,
	[EventID] INT NOT NULL,
	[PolicyID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [PolicyExecutionJournals] (
	[EventID] INT NOT NULL,
	[PolicyID] INT NOT NULL,
	[ResultID] INT,
	[ResultType] INT NOT NULL,
	[EventType] INT NOT NULL,
	[Timestamp] DATETIME(3),
	PRIMARY KEY ([EventID], [PolicyID])
);

CREATE TABLE [PolicyScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [PolicyTags] (
	[Options] INT,
	[TagID] INT NOT NULL,
	[PolicyID] INT NOT NULL,
	PRIMARY KEY ([TagID], [PolicyID])
);

CREATE TABLE [ProfileContactAddresses] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProfileID] INT NOT NULL,
	[MediaType] VARCHAR(255) NOT NULL,
	[Site] VARCHAR(255),
	[Address] VARCHAR(255) NOT NULL,
	[Device] VARCHAR(255),
	[Meta] LONGTEXT,
	[Options] INT,
	[DeviceId] VARCHAR(255),
	[DeviceVersion] VARCHAR(50),
	[DeviceName] LONGTEXT,
	[AppVersion] VARCHAR(50),
	[Timestamp] DATETIME(3),
	[Address2] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ProfileRoles] (
	[Options] INT,
	[RoleID] INT NOT NULL,
	[ProfileID] INT NOT NULL,
	PRIMARY KEY ([RoleID], [ProfileID])
);

CREATE TABLE [ProfileScopes] (
	[ScopeID] INT NOT NULL,
	[ScopeType] INT NOT NULL,
	[EntityID] INT,
	[ProfileID] INT NOT NULL,
	PRIMARY KEY ([ScopeID], [ProfileID])
);

CREATE TABLE [ProfilesExtensions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ColorTheme] INT,
	[RemoteActionPIN] VARCHAR(255),
	[AlertsOffUntil] DATETIME(3),
	[DisplayLanguage] VARCHAR(255),
	[DashboardOptions] INT,
	[ICalID] VARCHAR(255),
	[MMPROFILE_MinID] INT,
	[MMPROFILEID] INT,
	[FileContentID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ProfilesGroupsGroupScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[GroupID] INT NOT NULL,
	[GroupScopes] INT NOT NULL,
	[Source] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[AccessControlItemID] INT NOT NULL,
	[ActionDefinitionID] INT,
	[ActionStatus] INT NOT NULL,
	[ActionDefinitionStatus] INT,
	[ActionTagString] VARCHAR(255),
	[ActionType] INT NOT NULL,
	[ActionTypeDisplay] VARCHAR(255),
	[Created] DATETIME(3) NOT NULL,
	[CreatedByProfName] VARCHAR(255),
	[CredentialsID] INT NOT NULL,
	[Description] VARCHAR(255),
	[ExecutorType] INT NOT NULL,
	[ExecutorTypeDisplay] VARCHAR(255),
	[LastExecuted] DATETIME(3) NOT NULL,
	[LastExecutedBy] VARCHAR(255),
	[LastExecutedByRoleId] INT,
	[LastExecutedStatus] INT,
	[LastExecutedByProfName] VARCHAR(255),
	[LastExecutedByProfId] INT,
	[Name] VARCHAR(255),
	[Options] INT,
	[ServerID] INT,
	[Status] INT NOT NULL,
	[StatusDescription] LONGTEXT,
	[DashboardOptions] INT,
	[CreatedBy] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionDefinitions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[CreateIncident] TINYINT(1) NOT NULL,
	[ActionStatus] INT NOT NULL,
	[Name] VARCHAR(255),
	[Description] VARCHAR(255),
	[Options] INT,
	[ServerID] INT NOT NULL,
	[Type] INT NOT NULL,
	[Location] VARCHAR(255),
	[Status] INT,
	[ReferenceID] INT NOT NULL,
	[Command] LONGTEXT,
	[Arguments] LONGTEXT,
	[ExecutionData] VARCHAR(255),
	[ServiceID] VARCHAR(255),
	[ModuleID] INT,
	[ModuleServiceID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionDefinitionParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[DisplayName] VARCHAR(255),
	[DefaultValue] VARCHAR(255),
	[Type] INT NOT NULL,
	[ReferenceID] INT NOT NULL,
	[Options] INT,
	[Order] INT,
	[Values] LONGTEXT,
	[ActionDefinitionID] INT NOT NULL,
	[RemoteActionDefinitionID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[DisplayName] VARCHAR(255),
	[ParameterType] INT NOT NULL,
	[Options] INT,
	[IsDefinite] TINYINT(1) NOT NULL,
	[Values] LONGTEXT,
	[Order] INT,
	[Value] LONGTEXT,
	[Name] VARCHAR(255),
	[IsRequired] TINYINT(1) NOT NULL,
	[ParameterOptions] INT NOT NULL,
	[DefaultValue] VARCHAR(255),
	[ActionID] INT NOT NULL,
	[ActionDefinitionParameterID] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionTags] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[RemoteActionID] INT,
	[TagID] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionsHistorys] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Command] LONGTEXT,
	[Arguments] LONGTEXT,
	[Options] INT,
	[Type] INT,
	[Description] VARCHAR(255),
	[CreatedByProfName] VARCHAR(255),
	[DefinitionName] VARCHAR(255),
	[DefinitionDescription] VARCHAR(255),
	[ExecutorType] INT NOT NULL,
	[ActionType] INT NOT NULL,
	[Location] VARCHAR(255),
	[ActionID] INT,
	[Created] DATETIME(3) NOT NULL,
	[CreatedBy] INT,
	[ModuleServiceID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteActionsRecommendeds] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ActionID] INT NOT NULL,
	[Options] INT,
	[OrderIndex] INT NOT NULL,
	[PolicyID] INT NOT NULL,
	[ParameterMapping] LONGTEXT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteJobs] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ActionID] INT,
	[CreationTime] DATETIME(3) NOT NULL,
	[ExternalReferenceID] VARCHAR(255),
	[JobStatus] INT NOT NULL,
	[LastTimestamp] DATETIME(3),
	[Options] INT,
	[ResultCode] INT,
	[ServerID] INT,
	[StartTime] DATETIME(3),
	[StatusDescription] LONGTEXT,
	[ProfileID] INT,
	[Status] INT,
	[InternalReferenceID] VARCHAR(255),
	[ProfileName] VARCHAR(255),
	[CredentialsID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteJobsHistory] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Status] INT NOT NULL,
	[StatusDescription] LONGTEXT,
	[ProfileName] VARCHAR(255),
	[LastTimestamp] DATETIME(3),
	[ResultCode] INT,
	[JobStatus] INT NOT NULL,
	[CreationTime] DATETIME(3) NOT NULL,
	[StartTime] DATETIME(3),
	[JobOptions] INT,
	[Options] INT,
	[ProfileID] INT,
	[ActionHistoryID] INT NOT NULL,
	[ServerID] INT NOT NULL,
	[ReferenceID] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [RemoteJobsHistoryParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[DisplayName] VARCHAR(255),
	[Name] VARCHAR(255),
	[Value] LONGTEXT,
	[ParameterType] INT NOT NULL,
	[IsDefinite] TINYINT(1) NOT NULL,
	[IsRequired] TINYINT(1) NOT NULL,
	[ParameterOptions] INT NOT NULL,
	[RemoteJobsHistoryID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RestAPIClients] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[LastModified] DATETIME(3) NOT NULL,
	[APIKey] VARCHAR(255),
	[Options] INT,
	[EventProviderID] INT NOT NULL,
	[ModuleConfigurationItemID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RestAPIEventParameters] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Path] VARCHAR(255),
	[Options] INT,
	[RestAPIClientID] INT NOT NULL,
	[EventParameterID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Roles] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Enabled] TINYINT(1) NOT NULL,
	[Type] INT NOT NULL,
	[Options] INT,
	[Description] VARCHAR(255),
	[CreatedBy] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [RolePermissions] (
	[RoleID] INT NOT NULL,
	[Scope] INT NOT NULL,
	[Permission] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([RoleID], [Permission])
);

CREATE TABLE [ScheduleScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ScheduleTeams] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ScheduleId] INT NOT NULL,
	[TeamId] INT NOT NULL,
	[ColorId] INT,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [ServiceActionSynches] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Action] VARCHAR(255),
	[ModuleID] INT,
	[ServiceID] INT,
	[ReservedFrom] DATETIME(3),
	[ReservedUntil] DATETIME(3) NOT NULL,
	[ServerTimestamp] DATETIME(3) NOT NULL,
	[ServerInstanceID] INT NOT NULL,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Sites] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Subscriptions] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[SubscriptionTagID] INT NOT NULL,
	[SubscriptionUserID] INT,
	[MMPROFILEID] INT,
	[Options] INT NOT NULL,
	[TeamID] INT,
	[SubscribedBy] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionFeedManagers] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[MMPROFILESID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionFeedScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionFeedTags] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TagID] INT NOT NULL,
	[SubscriptionTagID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionTags] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Description] VARCHAR(255),
	[IsADSynchronized] TINYINT(1) NOT NULL,
	[ADName] VARCHAR(255),
	[ADDescription] VARCHAR(255),
	[IsPublic] TINYINT(1) NOT NULL,
	[FeedOptions] INT NOT NULL,
	[SubscriberCount] INT,
	[LastNotified] DATETIME(3) NOT NULL,
	[Options] INT,
	[IsEnabled] TINYINT(1) NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionTagActiveDirectoryTenants] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TenantId] INT NOT NULL,
	[SubscriptionTagId] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SubscriptionUserContactAddresses] (
	[MediaType] VARCHAR(255) NOT NULL,
	[Site] VARCHAR(255) NOT NULL,
	[Address] VARCHAR(255),
	[Device] VARCHAR(255),
	[SubscriptionUserID] INT NOT NULL,
	PRIMARY KEY ([MediaType], [Site], [SubscriptionUserID])
);

CREATE TABLE [SubscriptionUserScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EntityID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [SystemStatus] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[InstanceID] INT NOT NULL,
	[ObjectID] INT NOT NULL,
	[Timestamp] DATETIME(3) NOT NULL,
	[Status] INT NOT NULL,
	[Threshold] INT NOT NULL,
	[Parameter] VARCHAR(255),
	PRIMARY KEY ([ID])
);

CREATE TABLE [Tags] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[Name] VARCHAR(255),
	[Type] INT,
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamContactAddresses] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[MediaType] VARCHAR(255) NOT NULL,
	[Site] VARCHAR(255),
	[DisplayAddress] LONGTEXT NOT NULL,
	[Address] VARCHAR(255) NOT NULL,
	[Code] VARCHAR(255),
	[Type] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamRoles] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TeamID] INT NOT NULL,
	[RoleID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamScopes] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [TeamTags] (
	[Options] INT,
	[TagID] INT NOT NULL,
	[MMESCGROUPID] INT,
	[TeamID] INT NOT NULL,
	PRIMARY KEY ([TagID], [TeamID])
);

CREATE TABLE [TenantEntitiesPublic] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[TenantID] INT,
	[EntityType] INT NOT NULL,
	[EntityID] INT NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [Texts] (
	[Key] VARCHAR(255) NOT NULL,
	[TextValue] LONGTEXT,
	[Language] TINYINT UNSIGNED NOT NULL,
	[Type] TINYINT UNSIGNED NOT NULL,
	[Options] INT,
	PRIMARY KEY ([Key], [Language], [Type])
);

CREATE TABLE [TimeFramesPerDays] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[FirstDayIndex] INT NOT NULL,
	[LastDayIndex] INT NOT NULL,
	[TimePerDayBegin] INT NOT NULL,
	[TimePerDayEnd] INT NOT NULL,
	[DaysInterval] INT,
	[DaysIntervalStart] DATETIME(3),
	[Options] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [UserMobileSettings] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ProfileID] INT NOT NULL,
	[DeviceType] VARCHAR(50) NOT NULL,
	[CriticalRingtone] LONGTEXT,
	[MajorRingtone] LONGTEXT,
	[LowRingtone] LONGTEXT,
	[DutyReminderRingtone] LONGTEXT,
	[Updated] DATETIME(3) NOT NULL,
	[AscendingAlertRingtone] TINYINT(1) NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [UserNotificationStatistics] (
	[ProfileID] INT NOT NULL,
	[Device] VARCHAR(255) NOT NULL,
	[LastRefresh] DATETIME(3),
	PRIMARY KEY ([ProfileID], [Device])
);

CREATE TABLE [EmergencyCalloutInstances] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[EmergencyCalloutID] INT,
	[Name] VARCHAR(255) NOT NULL,
	[Code] VARCHAR(50) NOT NULL,
	[MessageText] LONGTEXT NOT NULL,
	[Started] DATETIME(3) NOT NULL,
	[StartedBy] INT,
	[StartedByProfName] VARCHAR(100) NOT NULL,
	[Status] INT NOT NULL,
	[StatusCode] INT NOT NULL,
	[StatusDescription] VARCHAR(255) NOT NULL,
	[Timeout] DATETIME(3),
	[LastTimestamp] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

CREATE TABLE [HPSMObjects] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[ObjectType] TINYINT UNSIGNED NOT NULL,
	[ObjectID] VARCHAR(50) NOT NULL,
	[NewEventTime] DATETIME(3) NOT NULL,
	[UpdateTime] DATETIME(3),
	[Options] INT NOT NULL,
	[ModuleServiceID] INT,
	PRIMARY KEY ([ID])
);

CREATE TABLE [OnCallPlanHolidays] (
	[ID] INT NOT NULL AUTO_INCREMENT,
	[OnCallPlanID] INT NOT NULL,
	[Holiday] DATETIME(3) NOT NULL,
	[Options] INT NOT NULL,
	PRIMARY KEY ([ID])
);

-- Procedures and functions. A procedure's return value is the row it selects as RETURN_VALUE
-- (the SQL Server stand-in hands it to the caller); OUTPUT arguments are INOUT parameters.
-- The table-valued functions fn_GetEntityIdsOfSameTenant, fn_GetEntityIdsOfSameTenant2 and
-- fn_GetGlobalSystemAdminIDs have no MariaDB form and are not created, nor are the views
-- vw_Stats_EAEventsCount(2), which nothing reads and whose Direction no table holds.

DELIMITER //

CREATE PROCEDURE [sp_StatsGetSimpleTableCount](IN tableName VARCHAR(255))
BEGIN
	SET @strSql = CONCAT('SELECT COUNT(*) AS [Cnt] FROM [', REPLACE(tableName, ']', ''), ']');
	PREPARE stmt FROM @strSql;
	EXECUTE stmt;
	DEALLOCATE PREPARE stmt;
END //

CREATE PROCEDURE [sp_GetSystemID](INOUT systemId VARCHAR(255))
BEGIN
	SET systemId = (SELECT [Value] FROM [KeyValueCollections] WHERE [Component] = 'System' AND [Key] = 'SystemID');
	IF systemId IS NULL THEN
		SET systemId = UUID();
		INSERT INTO [KeyValueCollections] ([Component], [Key], [Value]) VALUES ('System', 'SystemID', systemId);
	END IF;
END //

CREATE PROCEDURE [sp_MMTICKETSUpdateMSGDATA](IN ticketId INT, IN msgData LONGTEXT)
BEGIN
	UPDATE [MMTICKETS] SET [MSGDATA] = msgData WHERE [ID] = ticketId;
END //

CREATE PROCEDURE [sp_AttachmentInsert](IN name VARCHAR(255), IN path VARCHAR(255), IN type INT, IN encoding INT,
	IN mimeType VARCHAR(255), IN timestamp DATETIME(3), IN content LONGTEXT, IN contentBinary LONGBLOB, IN length INT,
	IN referenceId INT, IN options INT)
BEGIN
	INSERT INTO [FileContents] ([Name], [Path], [Type], [Encoding], [MimeType], [Timestamp], [Content], [ContentBinary], [Length], [IsAttachment], [Options])
		VALUES (name, path, type, encoding, mimeType, timestamp, content, contentBinary, length, 1, options);
	SET @nFileContentId = LAST_INSERT_ID();
	IF referenceId IS NOT NULL THEN
		INSERT INTO [FileContentReferences] ([FileContentID], [ReferenceID], [Type], [Options]) VALUES (@nFileContentId, referenceId, type, 0);
	END IF;
	SELECT @nFileContentId AS [Result];
END //

CREATE PROCEDURE [sp_AttachmentsClear](IN type INT, IN olderThanDays INT)
BEGIN
	DELETE FROM [FileContentReferences] WHERE [FileContentID] IN
		(SELECT [ID] FROM [FileContents] WHERE [Type] = type AND [Timestamp] < UTC_TIMESTAMP() - INTERVAL olderThanDays DAY);
	DELETE FROM [FileContents] WHERE [Type] = type AND [Timestamp] < UTC_TIMESTAMP() - INTERVAL olderThanDays DAY;
END //

-- 0 when the mailbox has the mail already, else the ID of the new row.
CREATE PROCEDURE [sp_TrackMailMessage](IN mailboxId INT, IN mailId VARCHAR(255), IN dateReceived DATETIME(3), IN options INT)
BEGIN
	IF EXISTS (SELECT 1 FROM [MailBoxMessages] WHERE [MailBoxID] = mailboxId AND [MailID] = mailId) THEN
		SELECT 0 AS [Column1];
	ELSE
		INSERT INTO [MailBoxMessages] ([MailBoxID], [MailID], [DateReceived], [Options]) VALUES (mailboxId, mailId, dateReceived, options);
		SELECT CAST(LAST_INSERT_ID() AS INT) AS [Column1];
	END IF;
END //

-- The ID of the entry for module, service and action; the entry is made when missing.
CREATE PROCEDURE [sp_ServiceActionGetID](IN moduleId INT, IN serviceId INT, IN action VARCHAR(255))
BEGIN
	DECLARE nId INT;
	SET nId = (SELECT [ID] FROM [ServiceActionSynches] WHERE [ModuleID] = moduleId AND [ServiceID] <=> serviceId AND [Action] = action LIMIT 1);
	IF nId IS NULL THEN
		INSERT INTO [ServiceActionSynches] ([ModuleID], [ServiceID], [Action], [ReservedUntil], [ServerTimestamp], [ServerInstanceID], [Options])
			VALUES (moduleId, serviceId, action, UTC_TIMESTAMP(3), UTC_TIMESTAMP(3), 0, 0);
		SET nId = LAST_INSERT_ID();
	END IF;
	SELECT nId AS [RETURN_VALUE];
END //

-- 1 reserved, 0 no entry, -1 bad arguments, -2 reserved by another server, -3 timed out and released.
CREATE PROCEDURE [sp_ServiceActionReserve](IN reserveId INT, IN serverInstanceId INT, IN reserveBegin DATETIME(3),
	INOUT lastReserveBegin DATETIME(3), IN reserveOffsetSeconds INT, IN timeoutOffsetSeconds INT, IN options INT)
proc: BEGIN
	DECLARE nOwner INT;
	DECLARE dtFrom DATETIME(3);
	DECLARE dtUntil DATETIME(3);
	DECLARE dtNow DATETIME(3) DEFAULT UTC_TIMESTAMP(3);
	IF reserveId IS NULL OR reserveId < 1 OR serverInstanceId IS NULL OR serverInstanceId < 1 THEN
		SELECT -1 AS [RETURN_VALUE];
		LEAVE proc;
	END IF;
	SELECT [ServerInstanceID], [ReservedFrom], [ReservedUntil] INTO nOwner, dtFrom, dtUntil FROM [ServiceActionSynches] WHERE [ID] = reserveId;
	IF nOwner IS NULL THEN
		SELECT 0 AS [RETURN_VALUE];
		LEAVE proc;
	END IF;
	SET lastReserveBegin = dtFrom;
	IF nOwner <> 0 AND nOwner <> serverInstanceId AND dtUntil + INTERVAL IFNULL(timeoutOffsetSeconds, 0) SECOND >= dtNow THEN
		SELECT -2 AS [RETURN_VALUE];
		LEAVE proc;
	END IF;
	IF reserveBegin IS NOT NULL AND dtFrom IS NOT NULL AND reserveBegin + INTERVAL IFNULL(reserveOffsetSeconds, 0) SECOND <= dtFrom THEN
		SELECT -3 AS [RETURN_VALUE];
		LEAVE proc;
	END IF;
	UPDATE [ServiceActionSynches]
		SET [ServerInstanceID] = serverInstanceId, [ReservedFrom] = IFNULL(reserveBegin, dtNow),
			[ReservedUntil] = IFNULL(reserveBegin, dtNow) + INTERVAL IFNULL(reserveOffsetSeconds, 0) SECOND,
			[ServerTimestamp] = dtNow, [Options] = options
		WHERE [ID] = reserveId;
	SELECT 1 AS [RETURN_VALUE];
END //

-- As sp_ServiceActionReserve without reserving; hands back what the entry holds.
CREATE PROCEDURE [sp_ServiceActionGetReserveStatus](IN reserveId INT, IN serverInstanceId INT, IN reserveBegin DATETIME(3),
	INOUT lastReserveBegin DATETIME(3), INOUT lastReserveEnd DATETIME(3), INOUT reservedServerInstanceId INT,
	INOUT serverTimestamp DATETIME(3), IN reserveOffsetSeconds INT, IN timeoutOffsetSeconds INT)
proc: BEGIN
	IF reserveId IS NULL OR reserveId < 1 OR serverInstanceId IS NULL OR serverInstanceId < 1 THEN
		SELECT -1 AS [RETURN_VALUE];
		LEAVE proc;
	END IF;
	SELECT [ReservedFrom], [ReservedUntil], [ServerInstanceID], [ServerTimestamp]
		INTO lastReserveBegin, lastReserveEnd, reservedServerInstanceId, serverTimestamp
		FROM [ServiceActionSynches] WHERE [ID] = reserveId;
	IF reservedServerInstanceId IS NULL THEN
		SELECT 0 AS [RETURN_VALUE];
	ELSEIF reservedServerInstanceId <> 0 AND reservedServerInstanceId <> serverInstanceId
			AND lastReserveEnd + INTERVAL IFNULL(timeoutOffsetSeconds, 0) SECOND >= UTC_TIMESTAMP(3) THEN
		SELECT -2 AS [RETURN_VALUE];
	ELSEIF reserveBegin IS NOT NULL AND lastReserveBegin IS NOT NULL
			AND reserveBegin + INTERVAL IFNULL(reserveOffsetSeconds, 0) SECOND <= lastReserveBegin THEN
		SELECT -3 AS [RETURN_VALUE];
	ELSE
		SELECT 1 AS [RETURN_VALUE];
	END IF;
END //

-- 0 OK, -1 no kernel instance alive since minAlive, -2 a module without a status update since minStatusUpdate.
CREATE PROCEDURE [sp_checkSystemHealth](IN machineName VARCHAR(255), IN minAlive DATETIME(3), IN minStatusUpdate DATETIME(3), INOUT status INT)
BEGIN
	IF NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = machineName AND [LastAliveTimestamp] >= minAlive) THEN
		SET status = -1;
	ELSEIF EXISTS (SELECT 1 FROM [ModuleConfigurationItems] WHERE [IsActive] = 1 AND [LastStatusUpdate] < minStatusUpdate) THEN
		SET status = -2;
	ELSE
		SET status = 0;
	END IF;
END //

CREATE PROCEDURE [sp_ProfilesGetByAddress](IN mediaType VARCHAR(255), IN address VARCHAR(255), INOUT errorMessage VARCHAR(255))
BEGIN
	SELECT p.* FROM [MMPROFILES] p
		WHERE p.[ID] IN (SELECT a.[ProfileID] FROM [ProfileContactAddresses] a WHERE a.[MediaType] = mediaType AND a.[Address] = address);
END //

CREATE PROCEDURE [sp_ProfilesOrSubscrUsersGetByAddress](IN mediaType VARCHAR(255), IN address VARCHAR(255), INOUT errorMessage VARCHAR(255))
BEGIN
	SELECT p.[ID], p.[PROFNAME], p.[PROFPWD], p.[DESCRIPTION], p.[COSTCENTER], p.[SECURITYLEVEL], p.[PROFACTIVE], p.[PROFSTATUS],
			p.[DEFAULTSERVICE], p.[VALIDFROM], p.[VALIDUNTIL], p.[CREDITS], p.[ADRNAME], p.[ADRDEPARTMENT], p.[ADRMOBILE], p.[ADREMAIL],
			p.[ADRWEB], p.[INTERFACES], p.[ACCESSRIGHTS], p.[NEWINFO], p.[NOTIFICATIONS], p.[OPTIONS], p.[PROFMETA], p.[XTRANSFORM],
			p.[DEFPRIORITY], p.[MSGTHROUGHPUT], p.[DATATHROUGHPUT], p.[DEVICETYPE], p.[ALLOWEDCLIENTS], p.[MAXSESSIONS], p.[RECEIVEFILTER],
			p.[ADRSIP], p.[PRESENCE], p.[MEDIACHAIN], p.[SIPSERVICE], p.[ADRPAGER], p.[ADRPHONE], p.[DISTNAME], p.[ADRFAX], p.[TimeZoneID]
		FROM [MMPROFILES] p
		WHERE p.[ID] IN (SELECT a.[ProfileID] FROM [ProfileContactAddresses] a WHERE a.[MediaType] = mediaType AND a.[Address] = address);
END //

CREATE PROCEDURE [sp_RemoteExecuteNextJob](IN serverInstanceId INT, IN timestamp DATETIME(3), IN jobType INT, IN moduleService VARCHAR(255), IN options INT)
BEGIN
	DECLARE nJobId INT;
	SET nJobId = (SELECT j.[ID] FROM [RemoteJobs] j WHERE j.[JobStatus] = 1 AND j.[StartTime] <= timestamp ORDER BY j.[StartTime], j.[ID] LIMIT 1);
	IF nJobId IS NOT NULL THEN
		UPDATE [RemoteJobs] SET [JobStatus] = 2, [ServerID] = serverInstanceId, [LastTimestamp] = timestamp WHERE [ID] = nJobId;
	END IF;
	SELECT * FROM [RemoteJobs] WHERE [ID] = nJobId;
END //

-- A remote action made from its definition, with the definition's parameters.
CREATE PROCEDURE [sp_GenerateDefaultRemoteAction](IN actionDefinitionId INT)
BEGIN
	INSERT INTO [RemoteActions] ([ActionDefinitionID], [Name], [Description], [ActionStatus], [ActionType], [ExecutorType], [ServerID],
			[Created], [LastExecuted], [AccessControlItemID], [CredentialsID], [Status], [Options])
		SELECT d.[ID], d.[Name], d.[Description], d.[ActionStatus], d.[Type], 0, d.[ServerID], UTC_TIMESTAMP(3), UTC_TIMESTAMP(3), 0, 0, 0, 0
		FROM [RemoteActionDefinitions] d WHERE d.[ID] = actionDefinitionId;
	SET @nActionId = LAST_INSERT_ID();
	INSERT INTO [RemoteActionParameters] ([ActionID], [ActionDefinitionParameterID], [Name], [DisplayName], [DefaultValue], [Value],
			[Values], [Order], [ParameterType], [ParameterOptions], [Options], [IsDefinite], [IsRequired])
		SELECT @nActionId, p.[ID], p.[Name], p.[DisplayName], p.[DefaultValue], p.[DefaultValue], p.[Values], p.[Order], p.[Type],
			IFNULL(p.[Options], 0), p.[Options], 0, 0
		FROM [RemoteActionDefinitionParameters] p WHERE p.[ActionDefinitionID] = actionDefinitionId;
END //

-- The number of entities of the given types that had no tenant and now belong to the public one.
CREATE PROCEDURE [sp_AssignTenantToUnassignedEntities](IN allowedTenantlessEntityTypes INT)
BEGIN
	UPDATE [TenantEntities] SET [TenantID] = 0 WHERE [TenantID] IS NULL AND ([EntityType] & IFNULL(allowedTenantlessEntityTypes, 0)) = 0;
	SELECT ROW_COUNT() AS [RETURN_VALUE];
END //

CREATE PROCEDURE [sp_BufferTenantInconsistencies](IN tenantId INT, IN entityTypes INT, IN relationTypes INT, IN entityId INT)
BEGIN
	UPDATE [TenantInconsistencies] SET [LastOccurence] = UTC_TIMESTAMP(3)
		WHERE (tenantId IS NULL OR [TenantID] = tenantId)
			AND (entityTypes IS NULL OR ([ParentEntityType] & entityTypes) <> 0 OR ([ChildEntityType] & entityTypes) <> 0)
			AND (relationTypes IS NULL OR ([RelationType] & relationTypes) <> 0)
			AND (entityId IS NULL OR [ParentEntityID] = entityId OR [ChildEntityID] = entityId);
END //

CREATE PROCEDURE [sp_GetBufferedTenantInconsistencies](IN tenantId INT, IN entityTypes INT, IN relationTypes INT, IN entityId INT)
BEGIN
	SELECT i.[ID], i.[TenantID], i.[ParentEntityID], i.[ParentEntityType], i.[ChildEntityID], i.[ChildEntityType], i.[RelationType],
			t.[Name] AS [TenantName], pe.[Name] AS [ParentName], pe.[DisplayName] AS [ParentDisplayName],
			ce.[Name] AS [ChildName], ce.[DisplayName] AS [ChildDisplayName], IFNULL(ce.[Deleted], 0) AS [ChildDeleted]
		FROM [TenantInconsistencies] i
		LEFT JOIN [Tenants] t ON t.[ID] = i.[TenantID]
		LEFT JOIN [Entities] pe ON pe.[EntityID] = i.[ParentEntityID] AND pe.[EntityType] = i.[ParentEntityType]
		LEFT JOIN [Entities] ce ON ce.[EntityID] = i.[ChildEntityID] AND ce.[EntityType] = i.[ChildEntityType]
		WHERE (tenantId IS NULL OR i.[TenantID] = tenantId)
			AND (entityTypes IS NULL OR (i.[ParentEntityType] & entityTypes) <> 0 OR (i.[ChildEntityType] & entityTypes) <> 0)
			AND (relationTypes IS NULL OR (i.[RelationType] & relationTypes) <> 0)
			AND (entityId IS NULL OR i.[ParentEntityID] = entityId OR i.[ChildEntityID] = entityId);
END //

-- Alerts are kept as they are; there is no older layout to upgrade from.
CREATE PROCEDURE [sp_UpgradeTicketsAndNotifications]()
BEGIN
END //

CREATE PROCEDURE [sp_GetTicketsForAPI](IN profileName VARCHAR(255), IN personalTickets TINYINT(1), IN teamTickets TINYINT(1),
	IN visibleOnly TINYINT(1), IN topResolved INT, IN topOverdue INT)
BEGIN
	SELECT t.[ID], t.[INTERNALID], NULL AS [EXTERNALID], t.[TYPE], t.[PRIORITY], NULL AS [MEDIUM], t.[SOURCESERVICE], t.[SOURCEUSER],
			t.[DESTINATION], t.[ALERTTEXT], NULL AS [TRIGGEREDRULE], t.[STATUS], t.[MSGDATA], t.[CREATIONTIME], t.[ACCEPTEDTIME],
			t.[CLOSINGTIME], t.[OPTIONS], NULL AS [NOTIFYORIGINATORON], NULL AS [NOTIFYADMINSON], NULL AS [ADMINSTONOTIFY],
			NULL AS [ADMINSNOTIFYSERVICE], t.[TICKETTIMEOUT], t.[ESCALATIONSTEPSLEFT], t.[ITERATIONCOUNT], t.[EVENTID],
			t.[STATUSCHANGEUSER], NULL AS [STATUSCHANGESERVICE], t.[STATUSCHANGEREASON], NULL AS [AcceptedBy], NULL AS [IsAcceptable],
			NULL AS [TEAM], NULL AS [STATUSGROUP]
		FROM [MMTICKETS] t
		WHERE (personalTickets = 1 AND t.[DESTINATION] = profileName)
			OR (teamTickets = 1 AND t.[DESTINATIONID] IN
				(SELECT e.[TeamID] FROM [MMESCALATIONS] e JOIN [MMPROFILES] p ON p.[ID] = e.[ProfileID] WHERE p.[PROFNAME] = profileName))
		ORDER BY t.[CREATIONTIME] DESC;
END //

CREATE FUNCTION [fn_IsUserGlobalSystemAdmin](profileId INT) RETURNS TINYINT(1)
	RETURN EXISTS (SELECT 1 FROM [ProfileRoles] pr JOIN [Roles] r ON r.[ID] = pr.[RoleID]
		WHERE pr.[ProfileID] = profileId AND r.[Enabled] = 1 AND r.[Type] = 1) //

CREATE FUNCTION [fn_PermissionCalloutHasPermission](profileId INT, permission INT, calloutId INT) RETURNS TINYINT(1)
	RETURN [fn_IsUserGlobalSystemAdmin](profileId) OR EXISTS (SELECT 1 FROM [ProfileRoles] pr JOIN [RolePermissions] rp ON rp.[RoleID] = pr.[RoleID]
		WHERE pr.[ProfileID] = profileId AND rp.[Permission] = permission) //

CREATE FUNCTION [fn_PermissionHasPermissionAlerts](entityId INT, entityType INT, permission INT, alertId INT) RETURNS TINYINT(1)
	RETURN [fn_IsUserGlobalSystemAdmin](entityId) OR EXISTS (SELECT 1 FROM [ProfileRoles] pr JOIN [RolePermissions] rp ON rp.[RoleID] = pr.[RoleID]
		WHERE pr.[ProfileID] = entityId AND rp.[Permission] = permission) //

CREATE PROCEDURE [sp_OnCallGetCurrentDuties](IN teamDateTime DATETIME(3), IN teamId INT)
BEGIN
	SELECT pl.[ID] AS [PlanID], tp.[TeamID], g.[ESCGROUP] AS [TeamName], 0 AS [HandoverTime], 0 AS [PlanOptions],
			NULL AS [DayStart], NULL AS [DayEnd], NULL AS [TimeStart], NULL AS [TimeEnd], pu.[ProfileID], p.[PROFNAME] AS [ProfileName],
			NULL AS [Status], NULL AS [ProfileImageContent], s.[DateStart] AS [ShiftStart], s.[DateEnd] AS [ShiftEnd],
			s.[Hierarchy] AS [ShiftHierarchy], s.[Options] AS [ShiftOptions], NULL AS [HolidaysTimeStart], NULL AS [HolidaysTimeEnd],
			NULL AS [ExceptionsTimeStart], NULL AS [ExceptionsTimeEnd], NULL AS [HolidayYesterday], NULL AS [HolidayTomorrow],
			NULL AS [ExceptionDayYesterday], NULL AS [ExceptionDayTomorrow]
		FROM [OnCallPlanShifts] s
		JOIN [OnCallPlanUsers] pu ON pu.[ID] = s.[OnCallPlanUserID]
		JOIN [OnCallPlans] pl ON pl.[ID] = pu.[OnCallPlanID]
		JOIN [TeamOnCallPlans] tp ON tp.[OnCallPlanID] = pl.[ID]
		LEFT JOIN [MMESCGROUPS] g ON g.[ID] = tp.[TeamID]
		LEFT JOIN [MMPROFILES] p ON p.[ID] = pu.[ProfileID]
		WHERE tp.[TeamID] = teamId AND s.[DateStart] <= teamDateTime AND s.[DateEnd] > teamDateTime;
END //

-- The shift's gap is left to the shifts around it: the shift is removed.
CREATE PROCEDURE [sp_OnCallFillGap](IN planId INT, IN shiftId INT, IN dateStart DATETIME(3), IN dateEnd DATETIME(3))
BEGIN
	DELETE FROM [OnCallPlanShifts] WHERE [ID] = shiftId;
END //

-- Rotation shifts are stored as the plan's shifts once they have ended; nothing is kept apart.
CREATE PROCEDURE [sp_OnCallStorePastRotationShifts](IN planId INT, IN currentTeamDateTime DATETIME(3))
BEGIN
END //

DELIMITER ;
