/*
 * Defines the access-control enumerations: authentication kinds, role and profile options,
 * permission sections, individual permission codes, permission and role options, role kinds and
 * scope bits. The [Flags] enums give each member its own bit, so values combine with bitwise OR
 * and are tested with a mask. The other enums are plain codes whose numbers come from their
 * position unless set explicitly.
 */
using System;

namespace Evtaria.Models.AccessControl
{
	/// <summary>
	/// Combined with OR, a value of 3 sets both non-zero kinds, while 0 sets none.
	/// </summary>
	[Flags]
    public enum AuthenticationTypes
    {
        NoAuthentication = 0,
        EnterpriseAlert = 1,
        ActiveDirectory = 2
    }
    
    [Flags]
	public enum ProfileRoleOptions
	{
		None                    = 0,
		Synchronized            = 1
	}

    public enum PermissionDependencyActions
    {
        None,
        Enable,
        MakeTenantSopeToAll
    }

    /// <summary>
    /// Values are positional, from None = 0 to CloudTeams = 23, so inserting or reordering a member
    /// shifts the number of every later member.
    /// </summary>
    public enum PermissionSections
    {
        None,
        Policies,
        Alerts,
        Messages,
        Callouts,
        Users,
        SubscriptionUser,
        Roles,
        Teams,
        Feeds,
        ActiveDirectory,
        OnCall,
        Schedules,
        RemoteActions,
        NotificationChannels,
        EventSources,
        ITAutomation,
        System,
        Misc,
        Interfaces,
        PostShiftReport,
        GlobalAdministration,
        Tenants,
        CloudTeams
    }

    [Flags]
    public enum PermissionTypeOptions
    {
        None = 0,
        AdministratorOnly = 1,
        GlobalAdministratorOnly = 2,
    }
    
    /// <summary>
    /// Each group starts at an explicit anchor and the following members count up from it; for
    /// example, RaiseAlert = 10 gives ViewAlert = 11 through ReplyToAlert = 28. Inserting a member
    /// shifts the rest of its group. A group that grows past the next anchor would silently share
    /// numbers with it, because C# enums allow two members to have the same value.
    /// </summary>
    public enum PermissionTypes
    {
        None = 0,

        //Policies
        CreatePolicy,
        ViewPolicy,
        EditPolicy,

        //Alerts
        RaiseAlert = 10,
        ViewAlert,
        ModifyAlert,
        CancelAlert,
        ForwardAlert,
        ChangeAlertSeverity,
        ViewInsights,
        ViewAlertReports,
        DisableAlerts,
        EditAlertSettings,
        ViewEventsHistory,
        ViewMaintenanceWindows,
        ViewAlertSettings,
        MoveOverdueAlertToClosed,
        CloseOtherAlerts,
        AcknowledgeAlert,
        EscalateAlert,
        SetAlertAsRead,
        ReplyToAlert,

        //Messages
        SendMessage = 30,
        ViewMessage,
        ViewMessageReports,

        //Callouts
        MakeCallout = 40,
        CreateCallout,
        ViewCallout,
        EditCallout,
        ViewCalloutHistory,
        ChangeCalloutDestination,
        ChangeCalloutChannel,
        //Users
        CreateUser = 50,
        /// <summary>
        /// EditUser is pinned to 52, so 51 names no member.
        /// </summary>
        EditUser = 52,

        //SubscriptionUser
        CreateSubscriptionUser = 60,
        ViewSubscriptionUser,
        EditSubscriptionUser,

        //Roles
        CreateRole = 70,
        ViewRole,
        EditRole,
        EditRoleMemberships,

        //Teams
        CreateTeam = 80,
        ViewTeam,
        EditTeam,
        EditTeamMemberships,

        //Feeds
        CreateFeed = 90,
        ViewFeed,
        EditFeed,
        EditFeedSubscribtions,
        SubscribeFeed,
        
        //ActiveDirectory
        ImportAD = 100,
        EditADMappings,

        //OnCall
        ViewWhoIsOnCall = 110,
        /// <summary>
        /// ViewWhoIsOnCall stands alone at 110; the plan permissions restart at 120 and run to
        /// EditOnCallPlanOptions = 123.
        /// </summary>
        ViewOnCallPlan = 120,
        EditOnCallPlan,
        EditOnCallTeamMappings,
        EditOnCallPlanOptions,

        //Schedules
        CreateSchedule = 130,
        ViewSchedule,
        EditSchedule,

        //RemoteActions
        ExecuteRemoteAction = 140,
        CreateRemoteAction,
        ViewRemoteAction,
        EditRemoteAction, 
        ViewRemoteActionHistory,

        //Channels
        CreateChannel = 150,
        EditChannel,
        GrantChannelUse,
        UseChannel,

        //EventSource
        CreateEventSource = 160,
        EditEventSource,
        GrantEventSourceUse,
        UseEventSource,

        //ITAutomation
        CreateITAutomation = 170,
        EditITAutomation,
        GrantITAutomationUse,
        UseITAutomation,

        //System
        ViewSystemLog = 180,
        ViewSystemStatus,
        EditSystemSettings,
        EditHighAvailability,
        EditLicense,
        ViewMessageRouting,
        EditMessageRouting,
        ViewScriptingHost,
        EditScriptingHost,

        //Misc
        ViewHelp = 200,
        ViewAppInfo,
        RegisterSmartphone,
        
        //Interfaces
        AccessSOAPApi = 220,

        //PostShiftReport
        AdministratePostShiftReport = 230,
        SubscribePostSiftReport,

        //Tenants
        EditTenants = 250,

        //Cloud Teams
        EditCloudTeams = 260,

        //Global Administration
        IsGlobalAdministrator = 1000,

        UnusedPermission = 99999,
    }

    /// <summary>
    /// DefaultRole | AdministratorOnly gives 3, and each further option doubles, up to
    /// MultiTenancyRole = 8.
    /// </summary>
    [Flags]
    public enum RoleOptions
    {
        None = 0,
        DefaultRole = 1,
        AdministratorOnly = 2,
        GlobalSystemAccess = 4,
        MultiTenancyRole = 8,
    }

    /// <summary>
    /// No values are set, so Custom = 0 is the default of an uninitialised RoleTypes field.
    /// </summary>
    public enum RoleTypes
    {
        Custom,
        Administrator,
        SubscriptionUser
    }
    
    /// <summary>
    /// Each scope has one bit, from No = 1 to Public = 256, and None = 0 is the empty set, distinct
    /// from No. For example, Self | Team = 2 + 8 = 10, and (10 &amp; Team) != 0 tests for team
    /// scope.
    /// </summary>
    [Flags]
    public enum ScopeTypes : int
    {
        None    = 0,
        No      = 1,
        Self    = 2,
        Owner   = 4,
        Team    = 8,
        Site    = 16,
        Tenant  = 32,
        System  = 64,
        Yes     = 128,
        Public  = 256,
    }
} // namespace
