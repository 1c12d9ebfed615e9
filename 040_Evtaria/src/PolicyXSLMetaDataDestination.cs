/*
 * Loads and saves the settings of one policy destination held in an XSL transform document, using
 * fixed node paths under mm_message/mm_header and mm_message/mm_meta. FromXsl reads the service_to
 * attribute first, and assigning it to ServiceTo classifies the target as a scripting host, remote
 * action or notification channel. It then parses the destination, which may be a named recipient,
 * an event parameter or a text-and-parameter composition, and derives PolicyProcedure and
 * WorkflowType from what was read. ToXsl writes the values back, and WorkflowType decides which
 * nodes are written. The parent PolicyXSLMetaData supplies the event provider for parameter
 * lookups and the basic-messages-only switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Schedules;
using Evtaria.Models.CloudTeams;
using Evtaria.Web.UI;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.UserMessages;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI.Policies;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Schedules;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.DataAccess.EA.CloudTeams;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.Common.Constants;
using EAPortal.WebRoot.controls.policy;

/// <summary>
/// Holds one destination's state between parsing and serialising, and the same properties feed
/// FromXsl, ToXsl and the broadcast and feed setters.
/// </summary>
public class PolicyXSLMetaDataDestination
{
    #region Properties

    public int Order { get; set; }

    /// <summary>
    /// The getter returns null until an address has been assigned; otherwise it returns the
    /// address's string form.
    /// </summary>
    public string ServiceTo
    {
        get { return EventTargetAdress == null ? null : EventTargetAdress.ToString(); }
        // The setter parses the value and recomputes EventTargetType and EventTargetMedia from
        // scratch, so a previous target's classification never carries over.
        set
        {
            EventTargetAdress = ModuleServiceAddress.FromString(value);

            // Both values start from neutral defaults, so a module that matches none of the checks
            // below ends as Unknown with media All.
            EventTargetType = EventTargetTypes.Unknown;
            EventTargetMedia = MediaType.MediaTypes.All;

            if (EventTargetAdress.ModuleName == "ScriptingHost")
            {
                EventTargetType = EventTargetTypes.ScriptingHost;
                // A scripting host keeps media All and is the only module that skips the media
                // lookup below.
                EventTargetMedia = MediaType.MediaTypes.All;
            }
            else if (ComponentNames.RemoteActionComponents.Contains(EventTargetAdress.ModuleName))
            {
                EventTargetType = EventTargetTypes.RemoteAction;
            }

            // This check runs after the if/else rather than inside it, so remote action modules
            // also pass through the media lookup and can be reclassified.
            if (EventTargetAdress.ModuleName != "ScriptingHost")
            {
                EventTargetMedia = MediaChannelManager.GetMediaTypeFromService(
                        EventTargetAdress.ToString(), false);

                // NotificationChannel overrides RemoteAction when the service resolves to a
                // specific media type or is a notification channel workflow. For example, a module
                // in RemoteActionComponents whose service maps to a specific media type ends as
                // NotificationChannel.
                if (EventTargetMedia != MediaType.MediaTypes.All
                    || MediaChannelManager.IsNotificationChannelWorkflow(
                        EventTargetAdress.ToString()))
                    EventTargetType = EventTargetTypes.NotificationChannel;
            }
        }
    }

    /// <summary>
    /// Only the ServiceTo setter assigns this, and FromXsl_ParseDestination reads its ServiceName
    /// or ModuleName for script and remote action destinations.
    /// </summary>
    public ModuleServiceAddress EventTargetAdress { get; private set; }

    public MediaType.MediaTypes EventTargetMedia { get; private set; }

    public EventTargetTypes EventTargetType { get; private set; }

    /// <summary>
    /// Set to the service address string at the end of destination parsing.
    /// </summary>
    private string DestinationNotificationChannel { get; set; }

    /// <summary>
    /// Built by either SetDestination overload. ToXsl reads it to write the "to" attribute and the
    /// destination ID, and DestinationAddressType reads its type.
    /// </summary>
    private PolicyAddress DestinationAddress { get; set; }

    /// <summary>
    /// Returns unknown when no address has been built yet or when the address carries no type.
    /// </summary>
    public PolicyAddressTypes DestinationAddressType
    {
        get
        {
            if (DestinationAddress != null && DestinationAddress.AddressType.HasValue)
            {
                return DestinationAddress.AddressType.Value;
            }
            return PolicyAddressTypes.unknown;
        }
    }

    /// <summary>
    /// Holds the destination as parsed from XSL: a display string, plus an event parameter or a
    /// composition when the destination comes from event data.
    /// </summary>
    public XSLTransformItem<string> Destination { get; private set; }

    /// <summary>
    /// Unknown here means the destination is an event parameter or a composition, not a named
    /// recipient.
    /// </summary>
    public PolicyDestinationTypes DestinationType { get; private set; }

    /// <summary>
    /// Only a scripting host target yields Custom, and every other target type yields Default.
    /// </summary>
    public PolicyAlertTypes PolicyAlertType
    {
        get
        {
            if (this.EventTargetType == EventTargetTypes.ScriptingHost)
                return PolicyAlertTypes.Custom;
            else
                return PolicyAlertTypes.Default;
        }
    }

    public string Script { get; set; }

    /// <summary>
    /// FromXsl falls back to Always when the node is negative, and the value feeds
    /// PolicyManager.GetPolicyProcedure.
    /// </summary>
    public EAAlertingTimes AlertingTime { get; set; }

    // ***************************************************
    // * SERVICE OPTIONS
    public EABroadcastOptions BroadcastOptions { get; private set; }

    /// <summary>
    /// This works as a pair with BroadcastTotalNumber: both setters put the threshold in one of
    /// them and zero in the other.
    /// </summary>
    public int BroadcastPercentages { get; private set; }

    public int BroadcastTotalNumber { get; private set; }

    /// <summary>
    /// Nullable so that ToXsl can look the ID up from the address when none is known.
    /// FromXsl_ParseDestination sets it to 0 first, so it is non-null after parsing.
    /// </summary>
    public int? DestinationID { get; set; }

    /// <summary>
    /// Set from usertype_to or inferred by name lookup during parsing. It feeds the policy
    /// procedure and, for parameter destinations, the parameter type.
    /// </summary>
    private RecipientTypes RecipientType { get; set; }

    /// <summary>
    /// Derived at the end of FromXsl and written to usertype_to by ToXsl. It selects which
    /// priority, broadcast and schedule nodes are written.
    /// </summary>
    public RecipientTypes WorkflowType { get; set; }

    public PolicyProcedures PolicyProcedure { get; set; }

    /// <summary>
    /// The same integer storage backs BroadcastWorkflowAction, so setting one changes the other.
    /// </summary>
    public WorkflowActions WorkflowAction { get; set; }

    /// <summary>
    /// Reinterprets WorkflowAction's integer as a broadcast workflow, with Earliest as the fallback
    /// value. The setter goes the other way, with Extern as the fallback.
    /// </summary>
    public WorkflowActionsBroadcast BroadcastWorkflowAction
    {
        get { return EnumHelper.ConvertEnum<WorkflowActionsBroadcast>((int)this.WorkflowAction, WorkflowActionsBroadcast.Earliest); }
        private set { this.WorkflowAction = EnumHelper.ConvertEnum<WorkflowActions>((int)value, WorkflowActions.Extern); }
    }

    /// <summary>
    /// Configures a broadcast and stores the threshold in exactly one counter. With OnAckPercent,
    /// 50 and no options, the result is 50 percent, a total of 0, and EscalateAll and
    /// FirstUserAckAcksAlert cleared. With EscalateAll also set, the result is 0 percent and a
    /// total of 50. With Earliest, the result is 0 percent, a total of 1 and both flags set.
    /// </summary>
    public void SetBroadcastWorkflow(WorkflowActionsBroadcast workflow, int nMinCondition, EABroadcastOptions options)
    {
        this.PolicyProcedure = PolicyProcedures.Broadcast;

        // Sortierung per JalroLio ist immer ein Broadcastempfang
        if ((options & EABroadcastOptions.OrderByJalroLio) == EABroadcastOptions.OrderByJalroLio)
        {
            // OrderByJalroLio overrides the caller's choice: acknowledgement-based, counted in
            // totals, with a minimum of one recipient.
            workflow = WorkflowActionsBroadcast.OnAckPercent;
            options |= EABroadcastOptions.EscalateAll;
            nMinCondition = 1;
        }

        // The possibly overridden workflow is stored through its integer value, with Extern as the
        // fallback.
        this.WorkflowAction = EnumHelper.ConvertEnum<WorkflowActions>((int)workflow, WorkflowActions.Extern);

        // The local options are assigned, so an EscalateAll forced by OrderByJalroLio is kept
        // here.
        this.BroadcastOptions = options;
        if (workflow == WorkflowActionsBroadcast.Earliest)
        {
            // With Earliest, the first response decides: no percentage, and a total of one.
            this.BroadcastPercentages = 0;
            this.BroadcastTotalNumber = 1;
            this.BroadcastOptions |= EABroadcastOptions.FirstUserAckAcksAlert;
            // Man sollte immer automatisch üerschriefben wenn man eine Antwort bekommt
            this.BroadcastOptions |= EABroadcastOptions.EscalateAll;
        }
        else
        {
            // Standartmäßig überschriebt man nie
            this.BroadcastOptions &= ~EABroadcastOptions.FirstUserAckAcksAlert;
            // The check uses the local options, which include any EscalateAll forced above. That
            // makes OrderByJalroLio end at 0 percent with a total of 1.
            if ((options & EABroadcastOptions.EscalateAll) == EABroadcastOptions.EscalateAll)
            {
                // With EscalateAll, the minimum is counted as a number of recipients.
                this.BroadcastPercentages = 0;
                this.BroadcastTotalNumber = nMinCondition;
                this.BroadcastOptions |= EABroadcastOptions.EscalateAll;
            }
            else
            {
                // Without EscalateAll, the minimum is read as a percentage, and the flag is
                // cleared in case the caller's options carried it.
                this.BroadcastPercentages = nMinCondition;
                this.BroadcastTotalNumber = 0;
                this.BroadcastOptions &= ~EABroadcastOptions.EscalateAll;
            }
        }
    }

    /// <summary>
    /// Configures a feed and replaces BroadcastOptions instead of merging into it. WorkflowAction
    /// is left unchanged. For example, TotalNumber with 3 gives 0 percent, a total of 3 and
    /// EscalateAll; any other requirement with 3 gives 3 percent, a total of 0 and None.
    /// </summary>
    public void SetFeedWorkflow(int nMinCondition, BroadcastRequirements requirementType)
    {
        this.PolicyProcedure = PolicyProcedures.Feed;

        if (requirementType == BroadcastRequirements.TotalNumber)
        {
            this.BroadcastPercentages = 0;
            this.BroadcastTotalNumber = nMinCondition;
            this.BroadcastOptions = EABroadcastOptions.EscalateAll;
        }
        else
        {
            this.BroadcastPercentages = nMinCondition;
            this.BroadcastTotalNumber = 0;
            this.BroadcastOptions = EABroadcastOptions.None;
        }
    }

    /// <summary>
    /// Read from msg_options by FromXsl. ToXsl writes msg_options from fixed values, not from this
    /// property.
    /// </summary>
    public XSLTransformItem<XMLMessageOptions> MessageOptions { get; set; }

    public NotificationPriorities NotificationPriority { get; set; }

    public AlertSeverities AlertSeverity { get; set; }

    /// <summary>
    /// Round-trips through the EARepeatNotificationsPerUser flags as WithTimeout.
    /// </summary>
    public bool RepeatChannelWithinAckTimeLimit { get; set; }

    /// <summary>
    /// Only meaningful when RepeatChannelWithinAckTimeLimit is true. ToXsl writes NagChannel only
    /// in that case, and FromXsl reads it only in that case.
    /// </summary>
    public bool UseNagChannel { get; set; }

    public bool ReIterate { get; set; }

    /// <summary>
    /// Copied from the node without a range check, so a negative node result is kept as it is.
    /// </summary>
    public int MaxReIterations { get; set; }

    // *************************************************************
    // * ESCALATION RECIPIENTS

    public bool NotifyOriginator
    {
        // This and the next two flags are views of NotificationsOnAlertStatusChange and have no
        // storage of their own.
        get { return this.NotificationsOnAlertStatusChange.HasFlag(EAAlertNotificationRecipientTypes.Originator); }
    }

    public bool NotifyAlertedMembers
    {
        get { return this.NotificationsOnAlertStatusChange.HasFlag(EAAlertNotificationRecipientTypes.AlertedMembers); }
    }

    public bool NotifyManagers
    {
        get { return this.NotificationsOnAlertStatusChange.HasFlag(EAAlertNotificationRecipientTypes.Managers); }
    }

    /// <summary>
    /// Starts as Nobody in the constructor, and FromXsl only ORs the originator, manager and
    /// alerted-member flags into it.
    /// </summary>
    public EAAlertNotificationRecipientTypes NotificationsOnAlertStatusChange { get; set; }

    // *************************************************************
    // * ESCALATION OPTIONS

    public bool EscalateToManager { get; set; }

    /// <summary>
    /// -1 means not set, and ToXsl then skips the EAResponseDelay node.
    /// </summary>
    public int EscalationDelay { get; set; }

    /// <summary>
    /// -1 means not set, and ToXsl writes EAResponseDelayUser only when the value differs from it
    /// and the workflow qualifies.
    /// </summary>
    public int AcknowledgementTimeout { get; set; }

    /// <summary>
    /// Written back only for SuperGroup and SuperEscalationChain workflows.
    /// </summary>
    public EAMultiTeamScheduleOptions ScheduleOptions { get; set; }

    /// <summary>
    /// Read as a raw string and written back only for CloudTeam workflows.
    /// </summary>
    public string SignlCategory { get; set; }

    public bool IgnoreUserFloodProtection { get; set; }
    #endregion

    #region attributes
    /// <summary>
    /// The parent metadata. It supplies EventProvider for parameter lookups and
    /// OnlyBasicMessagesAllowed for ToXsl, so it must be non-null before either direction runs.
    /// </summary>
    private PolicyXSLMetaData PolicyXSLMetaData { get; set; }
    #endregion Attributes

    #region Constructor

    // *****************************************************
    // * CONSTRUCTOR

    public PolicyXSLMetaDataDestination(PolicyXSLMetaData metaData)
    {
        this.PolicyXSLMetaData = metaData;
        // No status-change recipients until FromXsl reads flags.
        this.NotificationsOnAlertStatusChange = EAAlertNotificationRecipientTypes.Nobody;
        // A fresh instance counts as a notification channel until ServiceTo is assigned.
        this.EventTargetType = EventTargetTypes.NotificationChannel;
        // -1 here and on the next line is the sentinel that ToXsl tests before writing either
        // delay.
        this.AcknowledgementTimeout = -1;
        this.EscalationDelay = -1;
    }
    #endregion Constructor

    #region Methods

    /// <summary>
    /// Order matters here. The service is read first because destination parsing branches on
    /// EventTargetType, and the procedure and workflow type are derived last because they need
    /// RecipientType, DestinationType, AlertingTime, BroadcastOptions and the built
    /// DestinationAddress.
    /// </summary>
    internal void FromXsl(XslDocument xslTransform)
    {
        // ***************************************************
        // * Service

        // Titel
        FromXsl_ParseDestinationService(xslTransform);

        // Service
        FromXsl_ParseDestination(xslTransform);

        // ***************************************************
        // * Message Options

        EventParameter eventParameter;
        string strValue;
        // The returned raw XML is not needed here. Only the event parameter or literal text feeds
        // MessageOptions.
        FromXsl_ParseTransformItem(xslTransform,
                                   "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"msg_options\"]",
                                   out eventParameter,
                                   out strValue);

        this.MessageOptions = new XSLTransformItem<XMLMessageOptions>();
        this.MessageOptions.EventParameter = eventParameter;
        // The text is parsed as an XMLMessageOptions name or number, with NONE as the fallback.
        this.MessageOptions.Value = EnumHelper.ParseToEnum(strValue, XMLMessageOptions.NONE);

        // ***************************************************
        // * NOTIFICATION PRIORITY

        this.WorkflowAction = WorkflowActions.Standard;
        
        // The header's priority attribute stores the WorkflowAction number, not
        // NotificationPriority, and ToXsl writes it back the same way for most workflow types. A
        // negative result leaves Standard in place.
        int iPriority = xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]");
        if (iPriority >= 0)
        {
            this.WorkflowAction = EnumHelper.ParseToEnum(iPriority, WorkflowActions.Standard);
        }

        // Defaults to Normal, and only a non-negative meta value replaces it.
        this.NotificationPriority = NotificationPriorities.Normal;
        iPriority = xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value");
        if (iPriority >= 0)
        {
            this.NotificationPriority = EnumHelper.ParseToEnum(
                iPriority, NotificationPriorities.Normal);
        }

        // UseFromEvent is both the default and the marker that no explicit severity was chosen.
        this.AlertSeverity = AlertSeverities.UseFromEvent;
        iPriority = xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value");
        if (iPriority >= 0)
        {
            this.AlertSeverity = EnumHelper.ParseToEnum(
                iPriority, AlertSeverities.UseFromEvent);
        }

        // An explicit severity overrides the priority just read, mapped by integer value with
        // Normal as the fallback. This matches ToXsl, which writes the severity's number into
        // EANotificationPriority.
        if (this.AlertSeverity != AlertSeverities.UseFromEvent)
        {
            this.NotificationPriority = EnumHelper.ParseToEnum(
                (int)this.AlertSeverity, NotificationPriorities.Normal);
        }

        //***************************************************
        //* NOTIFICATION OF OTHER RECIPIENTS

        if (xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyOriginator\"]/value") == 1)
        {
            // Only the exact value 1 sets each notification flag, and other values leave the flags
            // as they were.
            this.NotificationsOnAlertStatusChange |= EAAlertNotificationRecipientTypes.Originator;
        }

        if (xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyManagers\"]/value") == 1)
        {
            this.NotificationsOnAlertStatusChange |= EAAlertNotificationRecipientTypes.Managers;
        }

        if (xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value") == 1)
        {
            this.NotificationsOnAlertStatusChange |= EAAlertNotificationRecipientTypes.AlertedMembers;
        }

        //***************************************************
        //* PROCESSING OPTIONS

        int nEAMultiAlertAlertingTimes = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value");

        // Negative means not set and falls back to Always.
        if (nEAMultiAlertAlertingTimes >= 0)
        {
            this.AlertingTime = EnumHelper.ParseToEnum(nEAMultiAlertAlertingTimes, EAAlertingTimes.Always);
        }
        else
        {
            this.AlertingTime = EAAlertingTimes.Always;
        }
        
        int nEABroadcastOptions = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value");

        // Reset before the optional read, so a missing node clears options left from an earlier
        // state.
        this.BroadcastOptions = EABroadcastOptions.None;
        if (nEABroadcastOptions >= 0)
        {
            this.BroadcastOptions = EnumHelper.ParseToEnum(nEABroadcastOptions, EABroadcastOptions.None);
        }

        // Any value other than 1, including a missing node, gives false.
        EscalateToManager = (
            xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAEscalateToManagers\"]/value") == 1);

        ReIterate = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value") == 1;

        MaxReIterations = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMaxReIterations\"]/value");

        this.RepeatChannelWithinAckTimeLimit = false;
        this.UseNagChannel = false;
        var repeatNotifications = (EARepeatNotifications)xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EARepeatNotificationsPerUser\"]/value");
        if (repeatNotifications == EARepeatNotifications.Off)
        {
            repeatNotifications = EARepeatNotifications.Off;
        }

        // NagChannel counts only when WithTimeout is also set. WithTimeout plus NagChannel turns
        // both properties on; NagChannel alone turns on neither.
        if ((repeatNotifications & EARepeatNotifications.WithTimeout) == EARepeatNotifications.WithTimeout)
        {
            this.RepeatChannelWithinAckTimeLimit = true;   

            if ((repeatNotifications & EARepeatNotifications.NagChannel) == EARepeatNotifications.NagChannel)
            {
                this.UseNagChannel = true;
            }
        }

        // Copied as it is. A -1 result keeps the not-set meaning that ToXsl checks.
        this.AcknowledgementTimeout = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value");

        this.EscalationDelay = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelay\"]/value");

        // The acknowledgement percentage is preferred, and the delivery percentage is used only
        // when it is -1. ToXsl writes the delivery pair for undetermined broadcasts and feeds, and
        // the acknowledgement pair otherwise.
        this.BroadcastPercentages = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value");

        if (this.BroadcastPercentages == -1)
        {
            this.BroadcastPercentages = xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value");
        }

        // The total uses the same acknowledgement-then-delivery fallback as the percentage above.
        this.BroadcastTotalNumber = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value");

        if (this.BroadcastTotalNumber == -1)
        {
            this.BroadcastTotalNumber = xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value");
        }

        // RecipientType and DestinationType come from FromXsl_ParseDestination, so that call must
        // come before this one.
        this.PolicyProcedure = PolicyManager.GetPolicyProcedure(this.RecipientType, this.DestinationType,
            this.AlertingTime);

        DestinationParamTypes? paramType = null;
        // A parameter type is passed only for parameter or composition destinations, derived from
        // the recipient type read from usertype_to.
        if (this.DestinationType == PolicyDestinationTypes.Unknown)
        {
            paramType = PolicyManager.ConvertToDestinationParamType(RecipientType);
        }
        // DestinationAddressType depends on the DestinationAddress built during destination
        // parsing, and it stays unknown for script and remote action targets, which return before
        // building it.
        this.WorkflowType = PolicyManager.ConvertToRecipientType(this.DestinationAddressType,
            this.PolicyProcedure, this.BroadcastOptions, paramType);

        int nScheduleOptions = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMultiTeamScheduleOptions\"]/value");

        // Only positive values are parsed, so 0 and negative results both give None.
        this.ScheduleOptions = nScheduleOptions > 0
            ? EnumHelper.ParseToEnum(nScheduleOptions, EAMultiTeamScheduleOptions.None)
            : EAMultiTeamScheduleOptions.None;
        
        this.SignlCategory = xslTransform.GetNodeValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EASignlCategory\"]/value");

        // Only the exact value 1 enables it.
        this.IgnoreUserFloodProtection = (
            xslTransform.GetNodeIntValue(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAIgnoreFloodProtection\"]/value") == 1);
    }

    /// <summary>
    /// Converts the parsed Destination into a PolicyAddress. Users, teams, feeds, schedules and
    /// cloud teams map to their address types, and Unknown maps to a parameter address.
    /// </summary>
    private void SetDestination(PolicyDestinationTypes destinationType,
                                XSLTransformItem<string> destination)
    {
        PolicyAddressTypes addrType;
        switch (destinationType)
        {
            case PolicyDestinationTypes.Unknown:
                addrType = PolicyAddressTypes.param;
                break;
            case PolicyDestinationTypes.User:
                addrType = PolicyAddressTypes.user;
                break;
            case PolicyDestinationTypes.EscalationChain:
            // Escalation chains and groups share the team address type, and the two super types
            // share the schedule address type.
            case PolicyDestinationTypes.Group:
                addrType = PolicyAddressTypes.team;
                break;
            case PolicyDestinationTypes.SubscriptionFeed:
                addrType = PolicyAddressTypes.feed;
                break;
            case PolicyDestinationTypes.SuperEscalationChain:
            case PolicyDestinationTypes.SuperGroup:
                addrType = PolicyAddressTypes.schedule;
                break;
            case PolicyDestinationTypes.CloudTeam:
                addrType = PolicyAddressTypes.cloudteam;
                break;
            default:
                addrType = PolicyAddressTypes.unknown;
                break;
        }

        // Address starts as the display value, and parameter destinations replace it below.
        var policyAddress = new PolicyAddress
        {
            Address = destination.Value,
            AddressType = addrType,
            IsComposed = destination.IsParameterComposition
        };

        // For parameter destinations, the XPath or the parts of a composition are split into
        // Parameter, Prefix and Suffix.
        if (destinationType == PolicyDestinationTypes.Unknown)
        {
            // Address kann auch ein Parameter sein
            if (destination.IsEventParameter)
            {
                // A direct event parameter contributes its XPath and never a prefix or suffix.
                policyAddress.Parameter = destination.EventParameter.ParameterXPath;
            }
            else if (destination.IsParameterComposition)
            {
                List<CompositionContentPart> composition = destination.Composition;

                // Part positions decide the roles. With two parts, a leading text is the prefix
                // and a leading parameter is followed by a suffix. With three parts, the positions
                // are taken as text, parameter, text without checking their types. Any other count
                // leaves Parameter unset.
                switch (composition.Count)
                {
                    case 1:
                        if (composition[0].Type == CompositionContentPartTypes.Parameter)
                        {
                            policyAddress.Parameter = composition[0].Parameter.Selection.ToString();
                        }
                        break;

                    case 2:
                        // For example, the parts text "ID-" and a parameter give Prefix "ID-" and
                        // Parameter set to the selection's string.
                        if (composition[0].Type == CompositionContentPartTypes.Text)
                        {
                            policyAddress.Prefix = composition[0].Content;
                            policyAddress.Parameter = composition[1].Parameter.Selection.ToString();
                        }
                        else if (composition[0].Type == CompositionContentPartTypes.Parameter)
                        {
                            policyAddress.Parameter = composition[0].Parameter.Selection.ToString();
                            policyAddress.Suffix = composition[1].Content;
                        }
                        break;

                    case 3:
                        policyAddress.Prefix = composition[0].Content;
                        policyAddress.Parameter = composition[1].Parameter.Selection.ToString();
                        policyAddress.Suffix = composition[2].Content;
                        break;

                    default:
                        break;
                }
            }
            // The address of a parameter destination is always the parameter, which stays null
            // when neither branch set it. ToXsl then writes nothing into "to".
            policyAddress.Address = policyAddress.Parameter;
        }
        this.DestinationType = destinationType;
        this.DestinationAddress = policyAddress;
    }

    /// <summary>
    /// Does the reverse of the private overload: rebuilds Destination from a stored address. For
    /// param addresses, the destinationType argument is ignored and Unknown is used.
    /// </summary>
    public void SetDestination(PolicyDestinationTypes destinationType, PolicyAddress address)
    {
        DestinationAddress = address;
        Destination = new XSLTransformItem<string>();
        if (DestinationAddress.AddressType == PolicyAddressTypes.param)
        {
            DestinationType = PolicyDestinationTypes.Unknown;
            try
            {
                var xpath = address.Address;
                // Relative XPaths are put under mm_message before the lookup, so "a/b" becomes
                // "mm_message/a/b".
                if (!xpath.StartsWith("mm_message"))
                    xpath = "mm_message/" + xpath;
                // A failed lookup is swallowed and leaves EventParameter unset, while the
                // composition and value below are still rebuilt.
                Destination.EventParameter = EventParameterManager.GetEventParameterByXPath(
                    xpath, PolicyXSLMetaData.EventProvider);
            }
            catch
            {
            }
            if (address.IsComposed)
            {
                // Rebuilt as an optional text prefix, the parameter and an optional text suffix,
                // the same shapes that the private SetDestination reads back.
                Destination.Composition = new List<CompositionContentPart>();
                if (!String.IsNullOrEmpty(address.Prefix))
                {
                    Destination.Composition.Add(new CompositionContentPart(address.Prefix,
                                                                           CompositionContentPartTypes.Text));
                }

                XslSelection selection = XslSelection.ParseXsl(address.Parameter);
                Destination.Composition.Add(new CompositionContentPart(
                                                new CompositionParameter(selection),
                                                CompositionContentPartTypes.Parameter));

                if (!String.IsNullOrEmpty(address.Suffix))
                {
                    Destination.Composition.Add(new CompositionContentPart(address.Suffix,
                                                                           CompositionContentPartTypes.Text));
                }
            }
            // The raw address is kept as the display value for parameter destinations too.
            Destination.Value = address.Address;
        }
        else
        {
            Destination.Value = address.Address;
            DestinationType = destinationType;
        }
    }

    /// <summary>
    /// Fills Destination, DestinationType, RecipientType and DestinationID from the "to",
    /// usertype_to and userid_to header attributes, then builds DestinationAddress. Each call
    /// starts from the reset values below.
    /// </summary>
    private void FromXsl_ParseDestination(XslDocument xslTransform)
    {
        this.DestinationID = 0;
        this.RecipientType = RecipientTypes.Unknown;
        this.DestinationType = PolicyDestinationTypes.Unknown;
        this.Destination = new XSLTransformItem<string>();

        // Script and remote action targets take the destination from the service address and
        // return early, so neither DestinationAddress nor DestinationNotificationChannel is set
        // for them.
        if (this.EventTargetType == EventTargetTypes.ScriptingHost)
        {
            this.Destination.Value = this.EventTargetAdress.ServiceName;

            this.DestinationType = PolicyDestinationTypes.Script;

            return;
        }
        else if (this.EventTargetType == EventTargetTypes.RemoteAction)
        {
            this.Destination.Value = this.EventTargetAdress.ModuleName;

            this.DestinationType = PolicyDestinationTypes.RemoteAction;

            return;
        }

        EventParameter eventParameter = null;
        string strValue = null;
        // The raw inner XML is kept to detect compositions. The out values are filled only when
        // the attribute holds fewer than two items.
        string strDestination = FromXsl_ParseTransformItem(xslTransform,
                                                           "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                                                           out eventParameter,
                                                           out strValue);
        int nUserType = xslTransform.GetNodeIntValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"usertype_to\"]");
        // One number sets both RecipientType and DestinationType, each mapped with its own Unknown
        // fallback.
        if (nUserType >= 0)
        {
            this.RecipientType = EnumHelper.ParseToEnum(nUserType, RecipientTypes.Unknown);
            this.DestinationType = EnumHelper.ParseToEnum(nUserType, PolicyDestinationTypes.Unknown);
        }
        // Ist es eine Kompostionierte Route
        if (strDestination.ToLower().Contains("substring"))
        {
            eventParameter = null;
            strValue = null;
        }
        else
        {
            this.Destination.EventParameter = eventParameter;
            this.Destination.Value = strValue;
        }

        // Destination ist evtl noch in einer Composition versteckt
        if (eventParameter == null && strValue == null && !string.IsNullOrEmpty(strDestination))
        {
            CompositionXMLManager manager = new CompositionXMLManager();
            // Compositions are always parameter destinations.
            this.DestinationType = PolicyDestinationTypes.Unknown;
            this.Destination.Composition = manager.ParseFromXML(
                xslTransform, "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]", true);

            if (this.Destination.Composition != null)
            {
                // Only the first parameter part is resolved to an event parameter, and any text
                // around it stays in the composition.
                var parameterComposition = this.Destination.Composition.FirstOrDefault(c =>
                {
                    return c.Type == CompositionContentPartTypes.Parameter;
                });

                if (parameterComposition != null && parameterComposition.Parameter != null
                    && !string.IsNullOrEmpty(parameterComposition.Parameter.XPath))
                {
                    var xpath = parameterComposition.Parameter.XPath;
                    try
                    {
                        if (!xpath.StartsWith("mm_message"))
                            xpath = "mm_message/" + xpath;
                        this.Destination.EventParameter = EventParameterManager.GetEventParameterByXPath(xpath,
                            PolicyXSLMetaData.EventProvider);
                    }
                    catch
                    {
                        // When the lookup fails, the XPath itself becomes the display value, so
                        // the destination stays visible.
                        this.Destination.Value = xpath;
                    }
                }
            }
        }

        // An event parameter without a literal value shows under its display name.
        if (String.IsNullOrEmpty(this.Destination.Value) && this.Destination.EventParameter != null)
        {
            this.Destination.Value = this.Destination.EventParameter.DisplayName;
        }

        // A recipient type from usertype_to is known, so the userid_to attribute supplies or
        // confirms the ID.
        if (this.DestinationType != PolicyDestinationTypes.Unknown)
        {
            int nUserID = xslTransform.GetNodeIntValue(
                    "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"userid_to\"]");

            // For a positive ID the current name is looked up by type. A found name replaces the
            // stored display value; otherwise the ID is looked up from that value and, if found,
            // replaces the one read.
            if (nUserID > 0)
            {
                this.DestinationID = nUserID;

                string strName = null;
                if (this.DestinationType == PolicyDestinationTypes.User)
                {
                    strName = ProfileDataManager.GetProfileName(nUserID);
                }
                else if (this.DestinationType == PolicyDestinationTypes.SubscriptionFeed)
                {
                    strName = SubscriptionsDataManager.GetSubscriptionTagName(nUserID);
                }
                else if (this.DestinationType == PolicyDestinationTypes.SuperEscalationChain
                    || this.DestinationType == PolicyDestinationTypes.SuperGroup)
                {
                    strName = ScheduleDataManager.GetScheduleName(nUserID);
                }
                else if (this.DestinationType == PolicyDestinationTypes.Group
                    || this.DestinationType == PolicyDestinationTypes.EscalationChain)
                {
                    strName = ServiceTeamDataManager.GetServiceTeamName(nUserID);
                }
                else if (this.DestinationType == PolicyDestinationTypes.CloudTeam)
                {
                    strName = CloudTeamsDataManager.GetCloudTeamName(nUserID);
                }

                if (strName != null)
                {
                    this.Destination.Value = strName;
                }
                else
                {
                    int? nDestinationID = PolicyManager.GetDestinationID(this.DestinationType,
                                                                         this.Destination.Value);
                    if (nDestinationID.HasValue)
                    {
                        this.DestinationID = nDestinationID.Value;
                    }
                }
            }
            else if (nUserID == 0 || nUserID == -1)
            {
                int? nDestinationID = PolicyManager.GetDestinationID(this.DestinationType, this.Destination.Value);
                if (nDestinationID.HasValue)
                {
                    this.DestinationID = nDestinationID.Value;
                }
            }
            else
            {
                // Only negative values below -1 reach this branch, and they are kept as the ID.
                this.DestinationID = nUserID;
            }
        }
        else
        {
            // With no known type, the display value is resolved by name in this order: profile,
            // subscription tag, service team, schedule, cloud team. The first match wins, so a
            // name that is both a user and a team resolves to User.
            if (!String.IsNullOrEmpty(this.Destination.Value))
            {
                int nID = 0;
                if ((nID = ProfileDataManager.GetProfileId(this.Destination.Value)) > 0)
                {
                    this.RecipientType = RecipientTypes.User;
                    this.DestinationType = PolicyDestinationTypes.User;
                }
                else if ((nID = SubscriptionsDataManager.GetSubscriptionTagId(this.Destination.Value)) > 0)
                {
                    this.RecipientType = RecipientTypes.SubscriptionFeed;
                    this.DestinationType = PolicyDestinationTypes.SubscriptionFeed;
                }
                else
                {
                    ServiceTeam recpTeam = ServiceTeamDataManager.GetServiceTeam(this.Destination.Value, false);
                    if (recpTeam != null)
                    {
                        nID = recpTeam.ID;
                        // A team with the UserTeam flag is a Group, and one without the flag is an
                        // EscalationChain.
                        if ((recpTeam.Options & (int)ServiceTeamServiceFlags.UserTeam)
                            == (int)ServiceTeamServiceFlags.UserTeam)
                        {
                            this.RecipientType = RecipientTypes.Group;
                            this.DestinationType = PolicyDestinationTypes.Group;
                        }
                        else
                        {
                            this.RecipientType = RecipientTypes.EscalationChain;
                            this.DestinationType = PolicyDestinationTypes.EscalationChain;
                        }
                    }
                    else
                    {
                        ScheduleInfo recpSchedule =
                            ScheduleDataManager.GetSchedule(this.Destination.Value);

                        if (recpSchedule != null)
                        {
                            nID = recpSchedule.ID;
                            // A schedule with the UserSchedule flag maps to Schedule and one
                            // without the flag maps to ServiceSchedule.
                            if ((recpSchedule.Options & (int)ScheduleOptionFlags.UserSchedule)
                                == (int)ScheduleOptionFlags.UserSchedule)
                            {
                                // In this code, the UserSchedule flag yields SuperGroup and its
                                // absence yields SuperEscalationChain.
                                this.RecipientType = RecipientTypes.SuperGroup;
                                this.DestinationType = PolicyDestinationTypes.SuperGroup;
                            }
                            else
                            {
                                this.RecipientType = RecipientTypes.SuperEscalationChain;
                                this.DestinationType = PolicyDestinationTypes.SuperEscalationChain;
                            }
                        }
                        else 
                        {
                            CloudTeamInfo cloudTeam = CloudTeamsDataManager.GetCloudTeam(Destination.Value);
                            if (cloudTeam != null)
                            {
                                nID = cloudTeam.Id;
                                this.RecipientType = RecipientTypes.CloudTeam;
                                this.DestinationType = PolicyDestinationTypes.CloudTeam;
                            }
                        }
                    }
                }
                // An ID is stored only when a lookup found a positive one; otherwise DestinationID
                // stays 0.
                if (nID > 0)
                {
                    this.DestinationID = nID;
                }
            }
        }

        // Any resolved event parameter makes the destination a parameter destination again, even
        // after the type and ID lookups above.
        if (this.Destination.EventParameter != null)
            this.DestinationType = PolicyDestinationTypes.Unknown;


        // An address already set, for example by the public SetDestination, is kept and not
        // rebuilt from the parsed Destination.
        if (this.DestinationAddress == null)
        {
            SetDestination(this.DestinationType, this.Destination);
        }

        this.DestinationNotificationChannel = EventTargetAdress.ToString();
    }

    private void FromXsl_ParseDestinationService(XslDocument xslTransform)
    {
        // The assignment goes through the ServiceTo setter, which classifies the target type and
        // media that destination parsing depends on.
        ServiceTo = xslTransform.GetNodeValue(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]");
    }

    /// <summary>
    /// Returns the node's raw inner XML. The outs are filled only when the node holds at most one
    /// item: a selection becomes an event parameter, and anything else becomes a string. A text
    /// plus a selection, for example, leaves both null.
    /// </summary>
    private string FromXsl_ParseTransformItem(XslDocument xslTransform, string strXPath,
                                              out EventParameter eventParameter,
                                              out string strValue)
    {
        eventParameter = null;
        strValue = null;

        ArrayList xslContent = xslTransform.GetNodeInnerObjects(strXPath);
        string strOriginalXml = xslTransform.GetInnerXml(strXPath);

        if (xslContent.Count < 2)
        {
            foreach (var content in xslContent)
            {
                if (content is XslSelection)
                {
                    // Without an event provider, no lookup is attempted and eventParameter stays
                    // null.
                    if (eventParameter == null && PolicyXSLMetaData.EventProvider != null)
                    {
                        try
                        {
                            var xpath = (content as XslSelection).OriginalSelection;
                            if (!xpath.StartsWith("mm_message"))
                                xpath = "mm_message/" + xpath;
                            eventParameter = EventParameterManager.GetEventParameterByXPath(xpath,
                                PolicyXSLMetaData.EventProvider);
                        }
                        catch
                        {

                        }
                    }
                }
                else if (string.IsNullOrEmpty(strValue))
                {
                    strValue = content.ToString();
                }
            }
        }

        return strOriginalXml;
    }

    /// <summary>
    /// Writes the destination back under the same node paths that FromXsl reads. WorkflowType
    /// decides the priority layout, whether notification and repeat settings are written, and which
    /// broadcast and schedule nodes appear.
    /// </summary>
    public void ToXsl(XslDocument transformXsl)
    {
        // ***************************************************
        // * ALERTING TIME

        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value",
            ((int)AlertingTime).ToString());

        // ***************************************************
        // * SERVICE TITLE
        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]", "");

        if (DestinationAddress != null && !String.IsNullOrEmpty(DestinationAddress.Address))
        {
            if (DestinationAddress.AddressType.Value == PolicyAddressTypes.param)
            {
                // Parameter with prefix and suffix
                if (DestinationAddress.IsComposed)
                {
                    // Prefix and suffix are XML-escaped, so "A&B" becomes "A&amp;B", while
                    // Parameter is inserted unescaped as raw XML between them.
                    StringBuilder xpath = new StringBuilder();
                    xpath.Append(System.Security.SecurityElement.Escape(DestinationAddress.Prefix));
                    xpath.Append(DestinationAddress.Parameter);
                    xpath.Append(System.Security.SecurityElement.Escape(DestinationAddress.Suffix));

                    transformXsl.PutRawXml(
                    "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                    xpath.ToString());
                }
                else
                {
                    // A non-composed parameter starting with "mm_message/" is written as a
                    // value-of selection, and any other parameter address is written as raw XML
                    // unchanged.
                    if (DestinationAddress.Address.StartsWith("mm_message/"))
                    {
                        transformXsl.AddXslValueOf(
                            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                            DestinationAddress.Address);
                    }
                    else
                    {
                        transformXsl.AddRawXml(
                            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                            DestinationAddress.Address);
                    }
                }
            }
            else
            {
                // Named recipients are written as escaped literal text.
                transformXsl.AddRawXml(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                System.Security.SecurityElement.Escape(DestinationAddress.Address));
            }
        }

        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"usertype_to\"]");
        // WorkflowType is written here, while FromXsl reads this attribute into RecipientType and
        // DestinationType.
        transformXsl.AddRawXml(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"usertype_to\"]",
            ((int)this.WorkflowType).ToString());

        // A known ID is used as it is. Otherwise the ID is looked up from the address and workflow
        // type, and no userid_to node is written when that finds nothing.
        int? nDestinationID = this.DestinationID.HasValue ?
            this.DestinationID : PolicyManager.GetDestinationID(DestinationAddress.Address, this.WorkflowType);
        if (nDestinationID.HasValue)
        {
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"userid_to\"]",
                nDestinationID.Value.ToString());
        }

        // ServiceTo returns null when no service address has been assigned.
        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]",
            ServiceTo);

        // ***************************************************
        // * MESSAGE OPTIONS

        if (PolicyXSLMetaData.OnlyBasicMessagesAllowed)
        {
            // Basic-only messages get SkipPlugins, known workflow types get SkipGeneratePolicy,
            // and Unknown gets no msg_options node. The MessageOptions property is not written.
            transformXsl.AddNodeRecursive(
               "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"msg_options\"]",
               ((int)XMLMessageOptions.SkipPlugins).ToString());
        }
        else
        {
            if (this.WorkflowType != RecipientTypes.Unknown)
            {
                transformXsl.AddNodeRecursive(
                   "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"msg_options\"]",
                   ((int)XMLMessageOptions.SkipGeneratePolicy).ToString());
            }
        }

        // ***************************************************
        // * NOTIFICATION PRIORITY

        if (this.WorkflowType == RecipientTypes.SubscriptionFeed || this.PolicyXSLMetaData.OnlyBasicMessagesAllowed)
        {
            // Feeds and basic-only messages always use the Standard action as priority. Only the
            // branches below the Unknown case add the notification, repeat and response-delay
            // nodes.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]",
                ((int)WorkflowActions.Standard).ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value",
                ((int)this.AlertSeverity).ToString());

            // Every branch writes the severity's number into EANotificationPriority, and the
            // NotificationPriority property is not written; FromXsl maps an explicit severity back
            // to the priority.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value",
                ((int)this.AlertSeverity).ToString());
        }
        else if (this.WorkflowType == RecipientTypes.Unknown)
        {
            // Unknown workflows put the severity number in the header priority instead of the
            // workflow action.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]",
                ((int)this.AlertSeverity).ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value",
                ((int)this.AlertSeverity).ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value",
                ((int)this.AlertSeverity).ToString());
        }
        else
        {
            // Named workflows store WorkflowAction in the priority attribute, which FromXsl reads
            // back into WorkflowAction.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]",
                ((int)this.WorkflowAction).ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotificationPriority\"]/value",
                ((int)this.AlertSeverity).ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertSeverity\"]/value",
                ((int)this.AlertSeverity).ToString());

            // ***************************************************
            // * NOTIFICATION OF OTHER RECIPIENTS

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyOriginator\"]/value",
                NotifyOriginator ? "1" : "0");

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyManagers\"]/value",
                NotifyManagers ? "1" : "0");

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value",
                NotifyAlertedMembers ? "1" : "0");

            // ***************************************************
            // * PROCESSING OPTIONS

            var strReIterations = ReIterate ? "1" : "0";
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value",
                strReIterations);

            transformXsl.AddNodeRecursive(
                   "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMaxReIterations\"]/value",
                   MaxReIterations.ToString());

            // The flags are rebuilt the way FromXsl decodes them, with NagChannel added only
            // together with WithTimeout.
            var repeatNotifications = EARepeatNotifications.Off;
            if (this.RepeatChannelWithinAckTimeLimit)
            {
                repeatNotifications |= EARepeatNotifications.WithTimeout;
                if (this.UseNagChannel)
                    repeatNotifications |= EARepeatNotifications.NagChannel;
            }
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EARepeatNotificationsPerUser\"]/value",
                ((int)repeatNotifications).ToString());

            if (this.AcknowledgementTimeout != -1)
            {
                // A per-user response delay is written only for Extern actions, cloud team
                // procedures, or broadcasts where the first acknowledgement acknowledges the
                // alert. An Earliest broadcast from SetBroadcastWorkflow qualifies because it sets
                // that flag.
                if (this.WorkflowAction == WorkflowActions.Extern
                    || this.PolicyProcedure == PolicyProcedures.CloudTeam
                    || (this.PolicyProcedure == PolicyProcedures.Broadcast
                        && this.BroadcastOptions.HasFlag(EABroadcastOptions.FirstUserAckAcksAlert)))
                    transformXsl.AddNodeRecursive(
                        "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value",
                        this.AcknowledgementTimeout.ToString());
            }
        }

        // This node is written for every workflow type.
        var strEscalateToManager = EscalateToManager ? "1" : "0";
        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAEscalateToManagers\"]/value",
            strEscalateToManager);

        // Skipped when the delay is the -1 sentinel or the workflow type is Unknown.
        if (this.EscalationDelay != -1 && this.WorkflowType != RecipientTypes.Unknown)
        {
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelay\"]/value",
                this.EscalationDelay.ToString());
        }

        // Groups and super escalation chains write broadcast thresholds. Unbestimmt uses the
        // delivery pair, OnAckPercent uses the acknowledgement pair, and any other action writes 0
        // percent and a total of 1, the same values SetBroadcastWorkflow uses for Earliest.
        if (this.WorkflowType == RecipientTypes.Group || this.WorkflowType == RecipientTypes.SuperEscalationChain)
        {
            if (this.BroadcastWorkflowAction == WorkflowActionsBroadcast.Unbestimmt)
            {
                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value",
                    this.BroadcastPercentages.ToString());

                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value",
                    this.BroadcastTotalNumber.ToString());
            }
            else if (this.BroadcastWorkflowAction == WorkflowActionsBroadcast.OnAckPercent)
            {
                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value",
                   this.BroadcastPercentages.ToString());

                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value",
                   this.BroadcastTotalNumber.ToString());
            }
            else
            {
                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value",
                    "0");

                transformXsl.AddNodeRecursive(
                    "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value",
                    "1");
            }

            // The options are written only for these two types and for feeds; every other type
            // gets 0.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value",
                ((int)this.BroadcastOptions).ToString());
        }
        else if (this.WorkflowType == RecipientTypes.SubscriptionFeed)
        {
            // Feeds always use the delivery pair, which FromXsl reads only when the
            // acknowledgement nodes are -1.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value",
                this.BroadcastPercentages.ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value",
                this.BroadcastTotalNumber.ToString());

            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value",
                ((int)this.BroadcastOptions).ToString());
        }
        else
        {
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value",
                "0");
        }

        // ***************************************************
        // * ESCALATION OPTIONS

        if (this.WorkflowType == RecipientTypes.SuperGroup || this.WorkflowType == RecipientTypes.SuperEscalationChain)
        {
            // Schedule options are written only for schedule-based workflows, and FromXsl reads
            // any value above zero.
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMultiTeamScheduleOptions\"]/value",
                ((int)this.ScheduleOptions).ToString());
        }

        // The category is written only for cloud teams and may be null when none was read.
        if(this.WorkflowType == RecipientTypes.CloudTeam)
            transformXsl.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EASignlCategory\"]/value",
                this.SignlCategory);

        // Written for every workflow as 1 or 0, and FromXsl treats only 1 as true.
        transformXsl.AddNodeRecursive(
            "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAIgnoreFloodProtection\"]/value",
            IgnoreUserFloodProtection ? "1" : "0");
    }
    #endregion
}
