/*
 * Enterprise alerting enums covering directory sync items, alert options, severities, states,
 * alert and entity types, parameter and provider options, provider kinds and event targets. Every
 * member carries an explicit number except in EventProviderTypes, so those values stay fixed if
 * members are reordered; the [Flags] enums are combined with bitwise OR.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Evtaria.Common.Definitions.EnterpriseAlert
{
    /// <summary>
    /// Each item is its own bit, from Basic at 1 up to EmployeeID at 8192 (2^13), so any selection
    /// fits in a single int.
    /// </summary>
    [Flags]
    public enum ADSyncItems
    {
        None = 0,
        Basic = 1,
        Mobile = 2,
        TelephoneNumber = 4,
        Fax = 8,
        Pager = 16,
        Email = 32,
        SipAddress = 64,
        SipEnabled = 128,
        CostCenter = 256,
        HomePhone = 512,
        MobilePhone = 1024,
        Smartphone = 2048,
        CiscoIpPhone = 4096,
        EmployeeID = 8192
    }

    /// <summary>
    /// Values are distinct powers of two up to AcceptanceTimeout at 1024, so options can be
    /// combined with bitwise OR and tested with AND.
    /// </summary>
    public enum AlertOptions
    {
        None = 0,
        DontDisplayInOverdueTable = 1,
        InternalFFTicket = 2,
        ReIterateTicket = 4,
        NotifyEscMembers = 8,
        IsForwardingAlert = 16,
        FloodAlert = 32,
        IsConference = 64,
        ReiterateTicketDestination = 128,
        TicketWillBeContinued = 256,
        ShowAsNew = 512,
        AcceptanceTimeout = 1024
    }

    public enum AlertSeverities
    {
        /// <summary>
        /// UseFromEvent (-1) sits below the real levels; Low, Major and Critical run 0 to 2, so
        /// comparing the numbers orders them by severity.
        /// </summary>
        UseFromEvent = -1,
        Low = 0,
        Major = 1,
        Critical = 2
    }

    public enum AlertStatus
    {
        /// <summary>
        /// States are numbered 0 to 33 without gaps; None (0) is also the default value of an unset
        /// field.
        /// </summary>
        None = 0,
        Open = 1,
        Accepted = 2,
        Closed = 3,
        Failed = 4,
        Error = 5,
        NotAccepted = 6,
        Unanswered = 7,
        Canceled = 8,
        Canceling = 9,
        Forwarded = 10,
        AckPending = 11,
        AlertSuppressed = 12,
        AllMessagesFailed = 13,
        AllMessagesSent = 14,
        AtLeastOneMessageFailed = 15,
        CancelInitiator = 16,
        CancelResponder = 17,
        DeviceAcknowledgement = 18,
        HeadlineOverdue = 19,
        InProgress = 20,
        NoReply = 21,
        NotInvoked = 22,
        NotificationDone = 23,
        NotificationFailed = 24,
        Overdue = 25,
        PartiallySent = 26,
        Processing = 27,
        RaiseOnFailOverdue = 28,
        Replied = 29,
        ReplyNoAction = 30,
        TimedOut = 31,
        msgFailed = 32,
        msgSent = 33,
    }

    [Flags]
    public enum AlertStatusChangeNotificationDestinations
    {
        /// <summary>
        /// Destinations are bits, so Originator | Managers is 3 and all three together are 7.
        /// </summary>
        None = 0,
        Originator = 1,
        Managers = 2,
        AlreadyEscalatedEscMembers = 4
    }
    public enum AlertTypes
    {
        Unknown = 0,
        User = 1,
        Group = 2,
        SGroup = 3,
        Escalation = 4,
        SEscalation = 5,
        /// <summary>
        /// Team and STeam reuse the numbers of Escalation (4) and SEscalation (5), so they compare
        /// equal and converting 4 back to text may give either name.
        /// </summary>
        Team = 4,
        STeam = 5,
        Feed = 6,
        SubscriptionUser = 7,
        CloudTeam = 8,
        SkypeMeeting = 9,
        SkypeMeetingBroadcast = 10,
        Broadcast = 11,
        CallBack = 12,
        Call = 13,
        CallFailedRetry = 14,
        CallFailedRetryFinal = 15,
        CallFinal = 16,
        Email = 17,
        Fax = 18,
        ForwardAlert = 19,
        HeartbeatMonitorAlert = 20,
        HeartbeatUnknownAlert = 21,
        Mail = 22,
        OnCallSchedule = 23,
        OnCallTeam = 24,
        OnDutyGroup = 25,
        OnDutyUser = 26,
        Roster = 27,
        RosterAlert = 28,
        SMS = 29,
        Social = 30,
        StandbyUser = 31,
        SystemAlert = 32,
        SystemUnknownAlert = 33,
        UserGroup = 34,
        UserRole = 35
    }

    public enum EntityPreferenceTypes
    {
        None = 0,
        TableNoOfRecords = 1
    }

    [Flags]
    public enum EntityRelationTypes
    {
        /// <summary>
        /// ShiftItem through Action are written in hex (0x10 to 0x80) but continue the same
        /// power-of-two run as MediaType 256 and Scheduled 512.
        /// </summary>
        None = 0,
        Member = 1,
        Manager = 2,
        Owner = 4,
        Subscriber = 8,
        ShiftItem = 0x10,
        Source = 0x20,
        Destination = 0x40,
        Action = 0x80,
        MediaType = 256,
        Scheduled = 512
    }

    [Flags]
    public enum EntityTypes
    {
        None = 0,
        User = 1,
        Team = 2,
        Schedule = 4,
        Feed = 8,
        SubscriptionUser = 0x10,
        EventParameter = 0x20,
        Tag = 0x40,
        OnCall = 0x80,
        Policy = 0x100,
        RemoteAction = 0x200,
        Callout = 0x400,
        EventProvider = 0x800,
        Module = 0x1000,
        ModuleService = 0x2000,
        Script = 0x4000,
        ADObject = 0x8000,
        MessageRoute = 0x10000,
        MediaType = 0x20000,
        CloudTeam = 0x40000,
        CloudUser = 0x80000,
        PasswordForgotten = 0x100000,
        UserPasswordForgotten = 0x200000,
        /// <summary>
        /// All is 0xDFFFF: every bit from User to CloudUser except MediaType (0x20000), and none of
        /// PasswordForgotten or the higher types.
        /// </summary>
        All = 0xDFFFF,
        Administrator = 0x400000,
        Person = 0x800000,
        Recipient = 0x1000000,
        Tenant = 0x2000000,
        Subscription = 0x10000000,
        ServiceTeamProcedure = 0x20000000
    }

    [Flags]
    public enum EventParameterOptions
    {
        /// <summary>
        /// Invisible and ValueMatters are bits 1 and 2; a parameter may carry several options at
        /// once.
        /// </summary>
        None = 0,
        Invisible = 1,
        ValueMatters = 2,
        // The parameter comes in over the XMPP gateway; such parameters are no duplicate
        // suppression keys.
        ViaXMPP = 8,
    }

    [Flags]
    public enum EventProviderOptions
    {
        /// <summary>
        /// IsInvalid is bit 1; the provider option bits run in hex up to DynamicParameters at
        /// 0x800.
        /// </summary>
        None = 0,
        IsInvalid = 1,
        CanAddParameters = 2,
        EventsLogOnlyWhereFilterMatched = 4,
        ServiceFromParameterDisabled = 8,
        EventSeveritySupported = 0x10,
        CanEditParameters = 0x20,
        ForwardingEnabled = 0x40,
        ResponseBackEnabled = 0x80,
        // Set on providers registered by a network client: their owner may manage their scope.
        ManageScopeEnabled = 0x100,
        CustomXmlFormat = 0x400,
        DynamicParameters = 0x800,
    }

    /// <summary>
    /// Members have no explicit numbers, so each value is its position counted from 0
    /// (MessagingModule 0, OpsGenie 7); inserting a member shifts every later value.
    /// </summary>
    public enum EventProviderTypes
    {
        MessagingModule,
        InternalConnectorModule,
        TemplateBasedConnector,
        StandardAPIEventProvider,
        EmergencyCallouts,
        System,
        RestAPIEventProvider,
        OpsGenie,
        Nagios,
        ExternalRelease,
        Kintone,
        Channel,
        ConnectorModuleApplyOnceUntilAutoReset,
        ConnectorModuleDirectInput,
        ConnectorModuleService,
        Agent,
        Api,
        Component,
        Database,
        DirectAlert,
        EA_MESSAGE_BOX,
        EMail,
        EventLogger,
        EventProvider,
        EventProviderManual,
        EventSource,
        Exchange,
        Files,
        General,
        Generic,
        GenericXmppGateway,
        InternalForward,
        MicrosoftTeams,
        Module,
        RSS,
        RestMail,
        SOAP,
        ScriptResult,
        TicketManagement,
        WebService,
    }

    public enum EventTargetTypes
    {
        /// <summary>
        /// Unknown (0) is the default of an unset target; the other targets run 1 to 14 in order.
        /// </summary>
        Unknown = 0,
        Alert = 1,
        ApplicationToolkit = 2,
        RemoteAction = 3,
        CalloutInstance = 4,
        CalloutEventID = 5,
        CustomAction = 6,
        Default = 7,
        ExclusiveMediaType = 8,
        IM = 9,
        MediaType = 10,
        NotificationChannel = 11,
        Script = 12,
        ScriptingHost = 13,
        wokflow = 14,
    }
}
