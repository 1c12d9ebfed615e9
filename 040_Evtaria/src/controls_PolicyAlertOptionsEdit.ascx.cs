/*
 * Edits the delivery options of one destination in a policy's XSL metadata: alert type or script,
 * recipient, originator, procedure, workflow, severity, channel, timeouts, broadcast thresholds
 * and repeat settings. The host page supplies context through the delegate fields and listens to
 * the events, while FromXsl copies a stored PolicyXSLMetaDataDestination into the controls and
 * ToXsl writes the current selection back. On each request Page_Init fills the selection lists,
 * Page_Load refreshes them for the current selection, and Page_PreRender corrects the procedure
 * and alerting time, then shows or hides each table row through SetVisibility. Values that must
 * survive postbacks live in ViewState, partly through the State wrapper, while the delegate
 * results are cached only for the current request.
 */
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models.OnCall;
using Evtaria.Models.Tenants;
using Evtaria.Net.Jalrolio;
using Evtaria.Web.Services;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Alerts;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.InlineScript;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Tenants;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.UserMessages;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EAPortal.WebRoot.controls.policy;
using Evtaria.Common.Definitions;
using Evtaria.Web.UI.Controls.PopupSelection;
using DropDownAccountSelector = Evtaria.Web.UI.Controls.DropDownAccountSelector;
using PopupSelection = Evtaria.Web.UI.Controls.PopupSelection;
using AlertSettings = Evtaria.Web.UI.AlertSettings;

public partial class controls_PolicyAlertOptionsEdit : UserControl
{
    #region Delegates

    /// <summary>
    /// Callbacks that the hosting page assigns so the control can pull its context when needed;
    /// each one is optional, and every place that calls one checks it for null first.
    /// </summary>
    public delegate int GetCalloutIdDelegate();

    public delegate EventProvider GetSelectedProviderDelegate();

    public delegate System.Nullable<int> GetSelectedEventTypeIdDelegate();

    public delegate Policy GetPolicyDelegate();

    public delegate string GetPolicyNameDelegate();

    public delegate PolicyXSLMetaData GetPolicyXslDelegate();

    public delegate PolicyXSLMetaDataDestination GetPolicyXslDestinationDelegate();

    /// <summary>
    /// Not cached: each read of SelectedProvider calls this delegate again.
    /// </summary>
    public GetSelectedProviderDelegate GetSelectedProvider;
    public GetSelectedEventTypeIdDelegate GetSelectedEventTypeId;
    public GetPolicyDelegate GetPolicy;
    public GetPolicyNameDelegate GetPolicyName;
    public GetPolicyXslDelegate GetPolicyXsl;
    public GetPolicyXslDestinationDelegate GetPolicyXslDestination;
    public GetCalloutIdDelegate GetCalloutId;

    #endregion

    #region Events

    /// <summary>
    /// Raised to show a message in the host's header, for a script list that failed to load or a
    /// selected event parameter that no longer exists; it is skipped when nobody has subscribed.
    /// </summary>
    public event SetHeaderDelegate SetHeader;

    public delegate void SetHeaderDelegate(string strMessage, HeaderTypes headerType);

    /// <summary>
    /// Receives whichever account selector, destination or originator, asked to edit its event
    /// parameter; the finished composition comes back through
    /// NotifyOnAccountParameterDialogCompleted, which matches it by selector ID.
    /// </summary>
    public delegate void AccountParameterEditDelegate(DropDownAccountSelector.DropDownAccountSelector control);

    public event AccountParameterEditDelegate AccountParameterEdit;

    /// <summary>
    /// Raised from m_compDestinationBasic_ParameterClick after the clicked parameter's FieldIndex
    /// has been set to its position in the composition.
    /// </summary>
    public event CompositionParameterClickDelegate ParameterClicked;

    /// <summary>
    /// SetEnabledState passes true for the Default and Basic alert types and false for Custom.
    /// </summary>
    public delegate void CompositionSectionEnableChangedDelegate(bool bEnableComposition);

    public event CompositionSectionEnableChangedDelegate CompositionSectionEnableChanged;

    /// <summary>
    /// Forwards the channel popup's ValueChanged arguments unchanged.
    /// </summary>
    public event PopupControl.ValueChangedDelegate NotificationChannelChanged;

    /// <summary>
    /// Per-request cache behind PolicyXslDestination; FromXsl sets it directly and ToXsl clears it
    /// so it is resolved again.
    /// </summary>
    private PolicyXSLMetaDataDestination m_policyXslDestinationCached;

    /// <summary>
    /// Only Callouts changes behaviour: in Page_PreRender it makes tenant selection use the Callout
    /// entity type, and every other value uses Policy.
    /// </summary>
    public enum Pages
    {
        AlertPolicy = 0,
        Callouts = 2
    }

    public Pages AssociatedPage { get; set; }

    /// <summary>
    /// These switches are plain auto-properties, not ViewState, so the host must set them on every
    /// request or they read as false; SetVisibility reads them to hide rows and to prune choices
    /// from the destination lists.
    /// </summary>
    public bool AlertTypeHidden { get; set; }
    public bool AlertScriptHidden { get; set; }
    public bool AlertDestinationHidden { get; set; }
    public bool AlertProcedureHidden { get; set; }
    public bool AlertEscalateToManagerHidden { get; set; }
    /// <summary>
    /// When true, InitControls removes the feed parent item and every parameter item from the
    /// destination list after filling it.
    /// </summary>
    public bool ShowEscalationDestinations { get; set; }
    public bool AlertDestinationFeedHidden { get; set; }
    public bool AlertDestinationCloudTeamHidden { get; set; }
    public bool AlertDestinationEventParamHidden { get; set; }
    public bool AlertDestinationCustomAddressHidden { get; set; }
    /// <summary>
    /// Gates the alerting-time row and decides whether GetAlertingTimeForXsl honours the user's
    /// choice or derives the value from the procedure.
    /// </summary>
    public bool ShowAlertTime { get; set; }
    /// <summary>
    /// Turns on the required-value check of the max-iterations validator, shows its asterisk, and
    /// makes ToXsl switch repetition off when the saved count is 0.
    /// </summary>
    public bool ReiterationCountRequired { get; set; }
    /// <summary>
    /// When false there is no show-more toggle, so ShowingMore reports true and every row that
    /// depends on it can be shown.
    /// </summary>
    public bool ShowMoreVisible { get; set; }

    /// <summary>
    /// Resolved in this order: the cached value, the host's GetPolicyXslDestination delegate, then
    /// PrimaryDestination of PolicyXsl; it stays null when none of these yields a value, and a null
    /// result is looked up again on the next read.
    /// </summary>
    private PolicyXSLMetaDataDestination PolicyXslDestination
    {
        get
        {
            if (m_policyXslDestinationCached == null && GetPolicyXslDestination != null)
                m_policyXslDestinationCached = GetPolicyXslDestination();
            if (m_policyXslDestinationCached == null && PolicyXsl != null)
                m_policyXslDestinationCached = PolicyXsl.PrimaryDestination;
            return m_policyXslDestinationCached;
        }
    }

    /// <summary>
    /// Kept in ViewState and false when never set; FromXsl_SetAlertDestination stores whether the
    /// saved destination was found, and AccountSelector_SelectionChanged sets it to true once the
    /// user picks a destination.
    /// </summary>
    public bool SelectedAlertDestinationValid
    {
        get { return ViewState["SelectedAlertDestinationValid"] as bool? ?? default(bool); }
        set { ViewState["SelectedAlertDestinationValid"] = value; }
    }

    private AlertSettings m_alertSettings;
    /// <summary>
    /// Created on first use with the constructor argument false; supplies the global timeouts and
    /// broadcast thresholds used for watermarks and default values.
    /// </summary>
    public AlertSettings AlertSettings { get { if (m_alertSettings == null) { m_alertSettings = new AlertSettings(false); } return m_alertSettings; } }

    /// <summary>
    /// An empty or unparseable popup value reads as Unknown; the setter writes the enum's integer
    /// and then runs the popup's change handler, so the procedure, alerting time and escalation
    /// corrections happen as they would for a user change.
    /// </summary>
    public DestinationParamTypes SelectedDestinationParamType
    {
        get { return EnumHelper.ParseToEnum(m_popupDestinationType.SelectedValue, DestinationParamTypes.Unknown); }
        set { m_popupDestinationType.SelectedValue = ((int)value).ToString(); m_popupDestinationType_ValueChanged(m_popupDestinationType, null); }
    }

    public EAAlertingTimes SelectedAlertingTime
    {
        get
        {
            // Custom (script) alerts have no alerting-time choice, so the popup is ignored for
            // them.
            if (this.SelectedPolicyAlertType == PolicyAlertTypes.Custom)
                return EAAlertingTimes.Always;

            return EnumHelper.ParseToEnum(m_alertingTimeSelection.SelectedValue, EAAlertingTimes.Always);
        }

        set
        {
            m_alertingTimeSelection.SelectedValue = ((int)value).ToString();
        }
    }

    /// <summary>
    /// Raw alerting-time flags from the last FromXsl, kept in ViewState; FromXsl_DefaultProperties
    /// passes them, not the single value shown in the popup, to PolicyManager.GetPolicyProcedure.
    /// </summary>
    public EAAlertingTimes? XslAlertingTime
    {
        get { return ViewState["XslAlertingTime"] as EAAlertingTimes?; }
        set { ViewState["XslAlertingTime"] = value; }
    }

    /// <summary>
    /// Null means neither stored data nor the user has supplied a threshold, which lets
    /// SetDefaultBroadcastPercent fill in the global default; any value, including 0, blocks that
    /// overwrite.
    /// </summary>
    private int? BroadcastRequirementValueSet
    {
        get { return (int?)ViewState["BroadcastRequirementValueSet"]; }
        set { ViewState["BroadcastRequirementValueSet"] = value; }
    }

    /// <summary>
    /// Stored as an int in ViewState; a missing entry reads as Percentage, as does any integer
    /// ParseToEnum cannot map.
    /// </summary>
    private BroadcastRequirements BroadcastRequirementTypeSet
    {
        get
        {
            var requirementType = ViewState["BroadcastRequirementTypeSet"];
            if (requirementType != null)
                return EnumHelper.ParseToEnum<BroadcastRequirements>((int)requirementType, BroadcastRequirements.Percentage);
            return BroadcastRequirements.Percentage;
        }
        set { ViewState["BroadcastRequirementTypeSet"] = (int)value; }
    }

    /// <summary>
    /// Once a script list has loaded successfully this stays true in ViewState, so InitControls
    /// reloads the script list on later postbacks even while the alert type is not Custom.
    /// </summary>
    public bool ScriptsLoaded
    {
        get { return ViewState["ScriptsLoaded"] != null && (bool)ViewState["ScriptsLoaded"]; }
        set { ViewState["ScriptsLoaded"] = value; }
    }

    /// <summary>
    /// Default validation group; the ValidationGroup setter and Page_Init copy it onto the script
    /// and max-iterations validators.
    /// </summary>
    private string m_strValidationGroup = "ValidateDetails";

    /// <summary>
    /// Without a show-more toggle this is true; with the table title hidden the flag lives in
    /// ViewState and is false until set; with the title shown the title control owns the state, so
    /// the setter stores nothing in that case.
    /// </summary>
    public bool ShowingMore
    {
        get
        {
            if (!ShowMoreVisible)
                return true;
            if (!ShowTableTitle)
                return ViewState["ShowMore"] != null && (bool)ViewState["ShowMore"];
            else
                return m_titelAlertOptions.ShowingMore;
        }
        set
        {
            if (!ShowMoreVisible)
                return;
            if (!ShowTableTitle)
            {
                ViewState["ShowMore"] = value;
            }
        }
    }

    public PolicyAlertTypes SelectedPolicyAlertType
    {
        // An empty or unknown popup value reads as Default.
        get { return EnumHelper.ParseToEnum<PolicyAlertTypes>(m_alertTypeSelectionControl.SelectedValue, PolicyAlertTypes.Default); }
    }

    private PolicyAddressTypes SelectedPolicyDestinationAddressType
    {
        // Derived only from the account type of the item picked in the destination selector.
        get { return PolicyUIManager.GetPolicyAddressType(this.SelectedDestinationAccountType); }
    }

    protected DropDownAccountSelector.TreeListItem.AccountType SelectedDestinationAccountType
    {
        get { return m_alertDestinationSelectionControl.SelectedItemType; }
    }

    private bool m_bScriptsVisible = true;

    /// <summary>
    /// Exposes the destination selector so the host can pass it back into CheckAvailableParameters
    /// or the parameter dialog.
    /// </summary>
    public DropDownAccountSelector.DropDownAccountSelector AccountSelector { get { return m_alertDestinationSelectionControl; } }

    public bool ServerSuspended { get; set; }

    public MediaType.MediaTypes DisallowedNotificationChannelMediaTypes { get; set; }

    public bool OnlyBasicMessagesAllowed { get; set; }

    public string ValidationGroup
    {
        get
        {
            return this.m_strValidationGroup;
        }
        set
        {
            this.m_strValidationGroup = value;
            m_alertScriptValidator.ValidationGroup = value;
            m_validatorRepeatMaxIterations.ValidationGroup = value;
        }
    }

    /// <summary>
    /// The flag itself is not stored in ViewState; the setter enables or disables each input
    /// control at once, so it has to be applied again on each request where it matters.
    /// </summary>
    public bool Readonly
    {
        get
        {
            return m_bReadonly;
        }
        set
        {
            m_bReadonly = value;

            m_alertTypeSelectionControl.Enabled = !value;
            m_alertScriptSelectionControl.Enabled = !value;
            m_alertDestinationSelectionControl.Enabled = !value;
            m_procedureSelectionControl.Enabled = !value;
            m_workflowSelectionControl.Enabled = !value;
            m_prioritySelectionControl.Enabled = !value;
            m_severitySelectionControl.Enabled = !value;
            m_txtBroadcastRequirement.Enabled = !value;
            m_ddBroadcastRequirement.Enabled = !value;

            m_txtUserAckTimeout.Enabled = !value;
            m_txtUserAckTimeout_Watermark.Enabled = !value;
            m_channelSelectionControl.Enabled = !value;
            m_txtEscInterval.Enabled = !value;
            m_txtEscInterval_Watermark.Enabled = !value;
            m_notificationsSelectionControl.Enabled = !value;
            m_checkboxAlertRepeat.Enabled = !value;
            m_chkRepeatNotificationChannel.Enabled = !value;
            m_chkUseNagChannel.Enabled = !value;
            m_txtRepeatMaxIterations.Enabled = !value;
            m_chkIgnoreFloodProtection.Enabled = !value;
        }
    }

    /// <summary>
    /// Reads true until explicitly set, because a missing State entry counts as shown.
    /// </summary>
    public bool ShowPropertyValuesHeader
    {
        get
        {
            return State["ShowPropertyValuesHeader"] == null || (bool)State["ShowPropertyValuesHeader"];
        }
        set
        {
            State["ShowPropertyValuesHeader"] = value;
        }
    }

    /// <summary>
    /// Also read by ShowingMore: a shown title hands the show-more state to m_titelAlertOptions.
    /// </summary>
    public bool ShowTableTitle
    {
        get
        {
            return State["ShowTableTitle"] == null || (bool)State["ShowTableTitle"];
        }
        set
        {
            State["ShowTableTitle"] = value;
        }
    }

    public bool ScriptsVisible
    {
        get { return m_bScriptsVisible; }
        set
        {
            m_bScriptsVisible = value;
        }
    }

    public bool UseDialogStyling
    {
        get { return this.m_exTableAlertOptions.UseDialogDefaultStyle; }
        set { this.m_exTableAlertOptions.UseDialogDefaultStyle = value; }
    }

    /// <summary>
    /// ViewState-backed store created in the constructor, so these properties can be read or
    /// written before the control has loaded.
    /// </summary>
    private State State
    {
        get { return m_state; }
    }

    /// <summary>
    /// Never returns null; when nothing is stored it returns a new empty list, so changes made to
    /// that list are lost unless it is assigned back through the setter.
    /// </summary>
    private List<CompositionContentPart> DestinationBasicValues
    {
        get
        {
            if (State["DestinationBasicValues"] != null)
                return (List<CompositionContentPart>)State["DestinationBasicValues"];
            return new List<CompositionContentPart>();
        }
        set
        {
            State["DestinationBasicValues"] = value;
        }
    }

    /// <summary>
    /// Null when the text box is empty or not an integer; for example "50" gives 50 and "abc" gives
    /// null, which callers turn into 0 or use to clear BroadcastRequirementValueSet.
    /// </summary>
    private int? SelectedBroadcastRequirementValue
    {
        get
        {
            int nBroadcastRequirement;
            if (int.TryParse(this.m_txtBroadcastRequirement.Text, out nBroadcastRequirement))
            {
                return nBroadcastRequirement;
            }

            return null;
        }
    }

    private WorkflowActions SelectedWorkflow
    {
        get
        {
            // The workflow popup is read in the context of the selected procedure, so the same
            // popup value can map differently for another procedure.
            return PolicyUIManager.GetSelectedWorkflow(m_workflowSelectionControl, this.SelectedPolicyProcedure);
        }
    }

    private NotificationPriorities SelectedNotificationPriority
    {
        get
        {
            // An empty or unknown value reads as High.
            return EnumHelper.ParseToEnum(m_prioritySelectionControl.SelectedValue, NotificationPriorities.High);
        }
    }

    private AlertSeverities SelectedSeverity
    {
        get
        {
            // The fallback depends on the provider and destination, see DefaultSeverity.
            return EnumHelper.ParseToEnum(m_severitySelectionControl.SelectedValue, DefaultSeverity);
        }
    }

    private PolicyProcedures SelectedPolicyProcedure
    {
        get { return EnumHelper.ParseToEnum(m_procedureSelectionControl.SelectedValue, PolicyProcedures.None); }
        set { m_procedureSelectionControl.SelectedValue = value.ToString(); }
    }

    /// <summary>
    /// Remembers the first provider returned during this request in SelectedProviderInitial, so
    /// InitControls_Address_Originator can tell when a later call reports a different provider.
    /// </summary>
    private EventProvider SelectedProvider
    {
        get
        {
            var provider = GetSelectedProvider != null ? GetSelectedProvider() : null;
            if (this.SelectedProviderInitial == null)
            {
                this.SelectedProviderInitial = provider;
            }

            return provider;
        }
    }

    /// <summary>
    /// A plain auto-property, so the comparison only spans the current request.
    /// </summary>
    private EventProvider SelectedProviderInitial { get; set; }

    private int? SelectedEventTypeId
    {
        get
        {
            return (GetSelectedEventTypeId != null) ? GetSelectedEventTypeId() : null;
        }
    }

    /// <summary>
    /// Chosen in this order: UseFromEvent when the provider supports event severity, Low for a
    /// subscription-feed destination, otherwise Major.
    /// </summary>
    private AlertSeverities DefaultSeverity
    {
        get
        {
            if (this.SelectedProvider != null && (this.SelectedProvider.ProviderOptions & EventProviderOptions.EventSeveritySupported) != 0)
            {
                return AlertSeverities.UseFromEvent;
            }
            else if (this.PolicyXsl != null && this.PolicyXslDestination.WorkflowType == RecipientTypes.SubscriptionFeed)
            {
                return AlertSeverities.Low;
            }
            else
            {
                return AlertSeverities.Major;
            }
        }
    }

    /// <summary>
    /// Icons for the parameter expander; e-mail providers get IMAGE_ITEM_MESSAGE_PROVIDER for the
    /// group item, and every parameter item uses IMAGE_ITEM_EVENT_PARAM.
    /// </summary>
    private const string IMAGE_ITEM_EVENT_PARAM = "../images/Alarm/document_pulse.png";
    private const string IMAGE_ITEM_MESSAGE_PARAM = "../images/Alarm/document_pulse.png";
    private const string IMAGE_ITEM_EVENT_PROVIDER = "../images/Alarm/document_pulse.png";
    private const string IMAGE_ITEM_MESSAGE_PROVIDER = "~/images/alarm/mail_yellow_reset.png";

    public NotificationChannelItemTypes SelectedChannel
    {
        get
        {
            return PolicyUIManager.GetSelectedNotificationChannelType(this.m_channelSelectionControl);
        }
    }

    /// <summary>
    /// Cached once GetPolicy returns a policy; a null result is not cached, so the delegate is
    /// asked again on the next read.
    /// </summary>
    private Evtaria.DataAccess.EA.Database.Policy Policy
    {
        get
        {
            if (m_policyCached == null && GetPolicy != null)
            {
                m_policyCached = GetPolicy();
            }
            return m_policyCached;
        }
    }

    /// <summary>
    /// Same caching rule as Policy; ToXsl and FromXsl overwrite the cache with the metadata they
    /// are given.
    /// </summary>
    private PolicyXSLMetaData PolicyXsl
    {
        get
        {
            if (m_policyXslCached == null && GetPolicyXsl != null)
            {
                m_policyXslCached = GetPolicyXsl();
            }
            return m_policyXslCached;
        }
    }

    /// <summary>
    /// Same caching rule; only used as the query-cache id for emergency-callout providers.
    /// </summary>
    private int? CalloutId
    {
        get
        {
            if(m_calloutIdCached == null && GetCalloutId != null)
            {
                m_calloutIdCached = GetCalloutId();
            }
            return m_calloutIdCached;
        }
    }

    private Evtaria.DataAccess.EA.Database.Policy m_policyCached;
    private PolicyXSLMetaData m_policyXslCached;
    private int? m_calloutIdCached;

    /// <summary>
    /// Pixels added to the measured parameter name width; set together with m_textSizeCalc on first
    /// use.
    /// </summary>
    private int m_iParameterMargin;
    private TextSizeCalculator m_textSizeCalc;
    /// <summary>
    /// Filled by PolicyUIManager.InitControls_Script; carries the loaded flag, any initialisation
    /// error and the ScriptingQueue that ToXsl_CustomProperties builds ServiceTo from.
    /// </summary>
    private PolicyUIManager.InitScriptInfo m_scriptInfo = new PolicyUIManager.InitScriptInfo();
    private State m_state;
    private bool m_bReadonly;
    /// <summary>
    /// Set only by the alerting-time change handler during this request, and makes SetVisibility
    /// allow the missing-business-hours warning on a postback.
    /// </summary>
    private bool m_bAlertingTimeSelection_ValueChanged;

    public string CssClassTableCellFirst
    {
        get { return this.m_exTableAlertOptions.CssClassTableCellFirst; }
        set { this.m_exTableAlertOptions.CssClassTableCellFirst = value; }
    }

    public string CssClassTableCellLast
    {
        get { return this.m_exTableAlertOptions.CssClassTableCellLast; }
        set { this.m_exTableAlertOptions.CssClassTableCellLast = value; }
    }

    #endregion

    #region Construction

    public controls_PolicyAlertOptionsEdit()
    {
        // State wraps ViewState from the start, so the State-backed properties work before the
        // control is loaded.
        m_state = new State(ViewState, this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Null when the selector or its address is missing; a non-empty parameter address gives Prefix
    /// + Parameter + Suffix only when composed and an empty string otherwise, and any other address
    /// type returns Address as is, e.g. prefix "a", parameter "b", suffix "c" gives "abc".
    /// </summary>
    private string HeaderToString
    {
        get
        {
            if (m_alertDestinationSelectionControl == null)
                return null;

            var policyAddress = m_alertDestinationSelectionControl.GetPolicyAddress();
            if (policyAddress == null)
                return null;

            if (!string.IsNullOrEmpty(policyAddress.Address))
            {
                if (policyAddress.AddressType.Value == PolicyAddressTypes.param)
                {
                    if(policyAddress.IsComposed)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(policyAddress.Prefix);
                        sb.Append(policyAddress.Parameter);
                        sb.Append(policyAddress.Suffix);
                        return sb.ToString();
                    }
                }
                else
                    return policyAddress.Address;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same rules as HeaderToString, applied to the originator selector.
    /// </summary>
    private string HeaderFromString
    {
        get
        {
            if (m_originatorSelector == null)
                return null;

            var policyAddress = m_originatorSelector.GetPolicyAddress();
            if (policyAddress == null)
                return null;

            if (!string.IsNullOrEmpty(policyAddress.Address))
            {
                if (policyAddress.AddressType.Value == PolicyAddressTypes.param)
                {
                    if (policyAddress.IsComposed)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(policyAddress.Prefix);
                        sb.Append(policyAddress.Parameter);
                        sb.Append(policyAddress.Suffix);
                        return sb.ToString();
                    }
                }
                else
                    return policyAddress.Address;
            }

            return string.Empty;
        }
    }

    #endregion

    public void SetEscalateToManager(bool bValue)
    {
        m_checkboxEscalateToManager.Checked = bValue;
    }

    public void SetUseOnCallOutsideBusinessHours(bool bValue)
    {
        m_checkboxUseOnCallOutsideBusinessHours.Checked = bValue;
    }

    /// <summary>
    /// Puts every input back to its default before FromXsl applies stored values, so fields absent
    /// from the stored destination do not keep values from an earlier load; the procedure is set to
    /// Escalation before the workflow because the workflow selection is interpreted per procedure.
    /// </summary>
    private void InitControls_ResetValues()
    {
        m_alertTypeSelectionControl.SelectedValue = PolicyAlertTypes.Default.ToString();
        m_alertScriptSelectionControl.SelectedValue = "";
        m_alertDestinationSelectionControl.SelectedValue = "";
        m_alertDestinationSelectionControl.SelectedIndex = -1;
        m_originatorSelector.SelectedValue = "";
        m_originatorSelector.SelectedIndex = -1;
        m_procedureSelectionControl.SelectedValue = PolicyProcedures.Escalation.ToString();
        PolicyUIManager.SetSelectedWorkflow(m_workflowSelectionControl, this.SelectedPolicyProcedure, WorkflowActions.WaitForAll);
        m_prioritySelectionControl.SelectedValue = NotificationPriorities.Normal.ToString();
        // DefaultSeverity depends on the provider and destination that are current at this moment.
        m_severitySelectionControl.SelectedValue = this.DefaultSeverity.ToString();
        m_txtBroadcastRequirement.Text = "0";
        // The dropdown is addressed by the enum's integer, here as an index and elsewhere as "0"
        // and "1" values, so its item order must match BroadcastRequirements.
        m_ddBroadcastRequirement.SelectedIndex = (int)BroadcastRequirements.Percentage;
        // Cleared so that SetDefaultBroadcastPercent may apply the global threshold unless FromXsl
        // stores a saved one.
        BroadcastRequirementValueSet = null;
        m_txtUserAckTimeout.Text = "";
        // The same "FF" value SetDefaultLabels checks to switch the escalation interval label and
        // watermark.
        m_channelSelectionControl.SelectedValue = "FF";
        m_txtEscInterval.Text = "";
        // Every notification recipient starts selected; FromXsl_DefaultProperties then overwrites
        // only the items that apply to the stored procedure.
        foreach (var item in this.m_notificationsSelectionControl.Items)
        {
            item.Selected = true;
        }
        m_checkboxAlertRepeat.Checked = false;
        m_txtRepeatMaxIterations.Text = "";
        m_chkRepeatNotificationChannel.Checked = false;
        m_chkUseNagChannel.Checked = false;
        m_chkIgnoreFloodProtection.Checked = false;
    }

    #region Initialize

    /// <summary>
    /// Takes the alert type and procedure from the current destination only when policy metadata
    /// exists; otherwise both are null and the procedure-dependent steps of InitControls are
    /// skipped.
    /// </summary>
    private void InitControls()
    {
        PolicyXSLMetaData policyXsl = this.PolicyXsl;

        InitControls(policyXsl != null ? new PolicyAlertTypes?(PolicyXslDestination.PolicyAlertType) : null
            , policyXsl != null ? new PolicyProcedures?(PolicyXslDestination.PolicyProcedure) : null
            , this.SelectedProvider);
    }

    /// <summary>
    /// Runs several times per request (Page_Init, Page_Load, Page_PreRender and twice in FromXsl),
    /// so each step either rebuilds its list or fills it only when empty; a null provider skips the
    /// parameter and address lists, and a null procedure skips the workflow and channel lists.
    /// </summary>
    private void InitControls(PolicyAlertTypes? policyAlertType, PolicyProcedures? policyProcedure, EventProvider provider)
    {
        if (provider != null)
        {
            InitControls_InitDestinationParameterSelection(provider);
        }

        // Scripts are loaded for Custom alerts, and again on any request after a successful load
        // so the script popup keeps its items across postbacks.
        if ((policyAlertType.HasValue && policyAlertType.Value == PolicyAlertTypes.Custom) || this.ScriptsLoaded)
        {
            this.InitControls_Script();
        }

        if (provider != null)
        {
            //set query cache id to: alert policy destination ? policy id : callout destination ? callout id : others ? null;
            int? queryCacheId = provider.ProviderType == EventProviderTypes.EmergencyCallouts ? this.CalloutId : this.Policy?.ID;
            // The destination list is filled from the provider, the event type and the cache id;
            // passing the callout id for callout providers and the policy id otherwise keeps
            // separate query caches.
            PolicyUIManager.InitControls_Address_Destination(this.m_alertDestinationSelectionControl, provider, this.SelectedEventTypeId, queryCacheId);
            this.InitControls_Address_Originator(provider);

            if(this.ShowEscalationDestinations)
            {
                // In escalation-destination mode, feed and event-parameter recipients are removed
                // from the list.
                this.m_alertDestinationSelectionControl.Items.RemoveAll(i => { return i.Value == "feedParent" || i.ItemType == DropDownAccountSelector.TreeListItem.AccountType.Param; });
            }
        }

        if(policyProcedure != null)
            PolicyUIManager.PopulateWorkflow(m_workflowSelectionControl, policyProcedure.Value);

        // A null procedure compares unequal here, so the category row is hidden until a CloudTeam
        // procedure is known.
        m_trSignlCategory.Visible = policyProcedure == PolicyProcedures.CloudTeam;

        // Both lists are filled only once; severity also updates the visibility of its
        // event-severity item on every call.
        InitControls_Priority();
        InitControls_Severity(provider);

        if (policyProcedure != null)
            InitControls_NotificationChannels(provider, policyProcedure.Value);
    }

    /// <summary>
    /// Fills the script popup and keeps the loaded flag in ViewState; an initialisation error is
    /// reported as a header warning only when the host listens to SetHeader.
    /// </summary>
    private void InitControls_Script()
    {
        PolicyUIManager.InitControls_Script(this.m_alertScriptSelectionControl, this.m_scriptInfo, null);

        if (m_scriptInfo.ScriptsLoaded)
            this.ScriptsLoaded = true;

        if (this.m_scriptInfo.InitializationError && this.SetHeader != null)
            this.SetHeader(this.m_scriptInfo.ErrorMessage, HeaderTypes.Warning);
    }

    /// <summary>
    /// Clears the originator's event-parameter items when the provider differs from the first one
    /// seen in this request, then adds the provider's parameter tree only if no "parameterParent"
    /// item exists yet, which prevents duplicates across repeated calls.
    /// </summary>
    private void InitControls_Address_Originator(EventProvider provider)
    {
        if (this.SelectedProviderInitial != provider)
            PolicyUIManager.InitControls_Adress_ClearEventParameters(this.m_originatorSelector);

        //clean
        if (m_originatorSelector.Items.Where(i => {return i.Value == "parameterParent"; }).FirstOrDefault() == null)
        {
            int? selectionIdToFillParameter = null;
            if (GetSelectedEventTypeId != null)
                selectionIdToFillParameter = GetSelectedEventTypeId();

            var itemProvider = PolicyUIManager.InitControls_Address_GetEventParameterListItems(provider, selectionIdToFillParameter);
            if (itemProvider != null)
            {
                m_originatorSelector.Items.Add(itemProvider);
                // Child controls already built from the old items must be recreated for the new
                // tree to render.
                if (m_originatorSelector.ChildItemsCreated)
                    m_originatorSelector.RecreateChildControls();
            }
        }
    }

    /// <summary>
    /// Returns early once items exist so repeated InitControls calls do not add duplicates; each
    /// item's value is the enum's integer as text, which is what the priority setters elsewhere
    /// write.
    /// </summary>
    private void InitControls_Priority()
    {
        if (m_prioritySelectionControl.Items.Count > 0)
            return;

        m_prioritySelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
        {
            new PopupSelection.TreeListItem(Resources.StringTable.NOTIFICATION_PRIORITY_HIGH, ((int)NotificationPriorities.High).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetNotificationPriorityImageUrl(NotificationPriorities.High)),
            new PopupSelection.TreeListItem(Resources.StringTable.NOTIFICATION_PRIORITY_NORMAL, ((int)NotificationPriorities.Normal).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetNotificationPriorityImageUrl(NotificationPriorities.Normal)),
            new PopupSelection.TreeListItem(Resources.StringTable.NOTIFICATION_PRIORITY_LOW, ((int)NotificationPriorities.Low).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetNotificationPriorityImageUrl(NotificationPriorities.Low))
        });
    }

    /// <summary>
    /// The list is built once with UseFromEvent first; that first item is then shown only when a
    /// provider is known and supports event severity, and this is rechecked on every call because
    /// the provider can change.
    /// </summary>
    private void InitControls_Severity(EventProvider provider)
    {
        if (m_severitySelectionControl.Items.Count == 0)
        {
            m_severitySelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
            {
                new PopupSelection.TreeListItem(Resources.StringTable.ALERT_SEVERITY_USE_EVENT_SEVERITY, ((int)AlertSeverities.UseFromEvent).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetAlertSeverityImageUrl(AlertSeverities.UseFromEvent)),
                new PopupSelection.TreeListItem(Resources.StringTable.ALERT_SEVERITY_CRITICAL, ((int)AlertSeverities.Critical).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetAlertSeverityImageUrl(AlertSeverities.Critical)),
                new PopupSelection.TreeListItem(Resources.StringTable.ALERT_SEVERITY_MAJOR, ((int)AlertSeverities.Major).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetAlertSeverityImageUrl(AlertSeverities.Major)),
                new PopupSelection.TreeListItem(Resources.StringTable.ALERT_SEVERITY_LOW, ((int)AlertSeverities.Low).ToString(), true, Evtaria.Web.UI.Alerts.AlertManager.GetAlertSeverityImageUrl(AlertSeverities.Low))
            });
        }

        this.m_severitySelectionControl.Items[0].Visible = (provider != null && (provider.ProviderOptions & EventProviderOptions.EventSeveritySupported) == EventProviderOptions.EventSeveritySupported);
    }

    /// <summary>
    /// Only the procedure is used; the channel list is filled with the fixed second argument false
    /// whenever the procedure is not CloudTeam.
    /// </summary>
    private void InitControls_NotificationChannels(EventProvider provider, PolicyProcedures policyProcedure)
    {
        // CloudTeam destinations always use the Jalrolio channel, see ToXsl, so the channel list is
        // not filled.
        if (policyProcedure == PolicyProcedures.CloudTeam)
        {
            return;
        }

        PolicyUIManager.PopulateChannels(this.m_channelSelectionControl, false);
    }

    /// <summary>
    /// Rebuilds the parameter expander and, for each visible event parameter, a hidden span
    /// carrying its XPath, name and pixel widths, plus an inline script listing the span client
    /// IDs; the index i passed to SelectCompParameter matches both the span ID "parmInfo_i" and its
    /// position in m_parmInfos.
    /// </summary>
    private void InitControls_InitDestinationParameterSelection(EventProvider provider)
    {
        if (m_textSizeCalc == null)
        {
            // Widths are measured with an 11-point Tahoma text measurer, which should match the
            // client styling for the widths to fit.
            m_textSizeCalc = new TextSizeCalculator("Tahoma", 11);
            m_iParameterMargin = 6;
        }

        StringBuilder sb = new StringBuilder();
        sb.AppendLine("var m_parmInfos = new Array();");

        // Clearing first is needed because this runs on several lifecycle steps; without it items
        // and span IDs would be duplicated.
        m_expParam.Items.Clear();
        m_phCompParameterInfo.Controls.Clear();

        if (provider != null)
        {
            var parameters = EventParameterManager.GetVisibleEventParametersForProvider(provider, this.SelectedEventTypeId);
            if (parameters.Count > 0)
            {
                ExpanderItem item;
                if (provider.ProviderType == EventProviderTypes.EMail)
                    item = new ExpanderItem(Resources.StringTable.ALERT_POLICY_MESSAGE_PARAMETERS, "", true, IMAGE_ITEM_MESSAGE_PROVIDER);
                else
                    item = new ExpanderItem(Resources.StringTable.ALERT_POLICY_EVENT_PARAMETERS, "", true, IMAGE_ITEM_EVENT_PARAM);

                m_expParam.Items.Add(item);
                for (int i = 0; i < parameters.Count; i++)
                {
                    EventParameter parameter = parameters[i];
                    var paramItem = new ExpanderItem(parameter.ParameterDisplayName, i.ToString(), true, IMAGE_ITEM_EVENT_PARAM);
                    paramItem.OnClientClick = String.Format("SelectCompParameter({0}, 0);", i.ToString());
                    item.Items.Add(paramItem);

                    HtmlGenericControl control = new HtmlGenericControl("span");
                    control.ID = "parmInfo_" + i.ToString();
                    control.Attributes.Add("xpathattr", parameter.ParameterXPath);
                    control.Attributes.Add("outertag", "span");
                    control.Attributes.Add("identifyingattr", "isparam");
                    control.Attributes.Add("uniqueidtag", "uniqueid");
                    control.Attributes.Add("displayname", parameter.ParameterDisplayName);
                    SizeF nSize = m_textSizeCalc.MeasureString(parameter.ParameterDisplayName);
                    // The cast truncates the measured width: 53.8 pixels gives paramtextwidth
                    // "53px" and, with the 6-pixel margin, paramwidth "59px".
                    control.Attributes.Add("paramwidth", ((int)nSize.Width + m_iParameterMargin).ToString() + "px");
                    control.Attributes.Add("paramtextwidth", ((int)nSize.Width).ToString() + "px");
                    m_phCompParameterInfo.Controls.Add(control);

                    sb.AppendFormat("m_parmInfos.push('{0}');", control.ClientID);
                }
            }
        }

        // Child controls already built from the previous items must be recreated for the new ones
        // to appear.
        InitControls_RecreatePopupSelectionChildControls(m_expParam);

        // Passes the CSS class names the client-side CompositionField uses for parameter elements.
        sb.AppendFormat("CompositionField.set_CssClassParameter('{0}');", "compositionParameter");
        sb.AppendFormat("CompositionField.set_CssClassParameterLink('{0}');", "compositionParameterLink");
        sb.AppendFormat("CompositionField.set_CssClassParameterText('{0}');", "compositionParameterText");

        AjaxInlineScript inlineScript = new AjaxInlineScript();
        inlineScript.ID = "m_parameterInfo";
        inlineScript.Script = sb.ToString();
        m_phCompParameterInfo.Controls.Add(inlineScript);
    }

    private void InitControls_RecreatePopupSelectionChildControls(ExpanderControl popup)
    {
        if (popup.ChildControlsCreated)
            popup.RecreateChildControls();
    }

    /// <summary>
    /// Notifies the host whether the message composition section applies: enabled for Default and
    /// Basic alerts, disabled for Custom scripts; any other type raises nothing.
    /// </summary>
    private void SetEnabledState(PolicyAlertTypes alertType)
    {
        switch (alertType)
        {
            case PolicyAlertTypes.Default:
                if (CompositionSectionEnableChanged != null)
                    this.CompositionSectionEnableChanged(true);
                break;

            case PolicyAlertTypes.Custom:
                if (CompositionSectionEnableChanged != null)
                    this.CompositionSectionEnableChanged(false);
                break;

            case PolicyAlertTypes.Basic:
                if (CompositionSectionEnableChanged != null)
                    this.CompositionSectionEnableChanged(true);
                break;

            default:
                break;
        }
    }

    #endregion Initialize

    #region Visibility

    /// <summary>
    /// Reads every current selection once at the start, then sets each table row's Visible flag
    /// from those values and prunes destination choices the host has hidden; the procedure is
    /// re-read after its popup has been corrected, so the rows after that step use the corrected
    /// value.
    /// </summary>
    private void SetVisibility()
    {
        bool bShowMore = this.ShowingMore;

        PolicyAlertTypes policyType = this.SelectedPolicyAlertType;
        DropDownAccountSelector.TreeListItem.AccountType destinationType = this.SelectedDestinationAccountType;
        PolicyAddressTypes destinationAddressType = this.SelectedPolicyDestinationAddressType;
        DestinationParamTypes destinationParamType = this.SelectedDestinationParamType;
        PolicyProcedures policyProcedure = this.SelectedPolicyProcedure;
        EAAlertingTimes alertingTime = this.SelectedAlertingTime;
        var provider = this.SelectedProvider;
        WorkflowActions workflow = this.SelectedWorkflow;
        bool bOnlyBasicMsgsAllowed = this.OnlyBasicMessagesAllowed;    //Cache for better performance

        bool isSystemEvent = provider != null && provider.ProviderType == EventProviderTypes.System;

        #region SelectionScriptAndDestination

        m_trAlertType.Visible = !this.AlertTypeHidden && ScriptsVisible && bShowMore;
        // The script picker only applies to Custom alerts, and its validator follows its
        // visibility.
        m_alertScriptSelectionControl.Visible = !this.AlertScriptHidden && ScriptsVisible && policyType == PolicyAlertTypes.Custom;
        // A script is required only where one is chosen.
        m_alertScriptValidator.Visible = m_alertScriptSelectionControl.Visible;

        m_trDestination.Visible = !this.AlertDestinationHidden && !(policyType == PolicyAlertTypes.Custom);
        if (m_trDestination.Visible)
        {
            // Basic-message mode keeps only user recipients and drops a selected item that is not
            // a user.
            if (this.OnlyBasicMessagesAllowed)
            {
                //basic (OutOfOffice)  only user allowed
                m_alertDestinationSelectionControl.Items.RemoveAll(item => { return item.ItemType != DropDownAccountSelector.TreeListItem.AccountType.User; });

                if (this.m_alertDestinationSelectionControl.SelectedItem != null && this.m_alertDestinationSelectionControl.SelectedItem.ItemType != DropDownAccountSelector.TreeListItem.AccountType.User)
                {
                    this.m_alertDestinationSelectionControl.SelectedItem = null;
                }
                // Recreating child controls is needed for the pruned list to render; each pruning
                // branch below also clears a selection that was removed.
                if (this.m_alertDestinationSelectionControl.ChildItemsCreated)
                    m_alertDestinationSelectionControl.RecreateChildControls();
            }
            else
            {
                if (AlertDestinationFeedHidden || AlertDestinationEventParamHidden || AlertDestinationCloudTeamHidden)
                {
                    if (this.AlertDestinationFeedHidden)
                    {
                        m_alertDestinationSelectionControl.Items.RemoveAll(item => { return item.Value == "feedParent" || item.ItemType == DropDownAccountSelector.TreeListItem.AccountType.Feed; });

                        if (this.m_alertDestinationSelectionControl.SelectedItem != null && this.m_alertDestinationSelectionControl.SelectedItem.ItemType == DropDownAccountSelector.TreeListItem.AccountType.Feed)
                        {
                            this.m_alertDestinationSelectionControl.SelectedItem = null;
                        }
                    }
                    if (this.AlertDestinationEventParamHidden)
                    {
                        this.m_alertDestinationSelectionControl.Items.RemoveAll(item => { return item.Value == "parameterParent" || item.ItemType == DropDownAccountSelector.TreeListItem.AccountType.Param; });

                        if (this.m_alertDestinationSelectionControl.SelectedItem != null && this.m_alertDestinationSelectionControl.SelectedItem.ItemType == DropDownAccountSelector.TreeListItem.AccountType.Param)
                        {
                            this.m_alertDestinationSelectionControl.SelectedItem = null;
                        }
                    }
                    if (this.AlertDestinationCloudTeamHidden)
                    {
                        this.m_alertDestinationSelectionControl.Items.RemoveAll(item => { return item.Value == "cloudTeamParent" || item.ItemType == DropDownAccountSelector.TreeListItem.AccountType.CloudTeam; });

                        if (this.m_alertDestinationSelectionControl.SelectedItem != null && this.m_alertDestinationSelectionControl.SelectedItem.ItemType == DropDownAccountSelector.TreeListItem.AccountType.CloudTeam)
                        {
                            this.m_alertDestinationSelectionControl.SelectedItem = null;
                        }
                    }
                    if (this.m_alertDestinationSelectionControl.ChildItemsCreated)
                        m_alertDestinationSelectionControl.RecreateChildControls();
                }
            }
        }

        // The parameter-type row appears only when the destination itself is an event parameter.
        m_trDestinationType.Visible = !this.AlertDestinationHidden && !this.OnlyBasicMessagesAllowed && policyType != PolicyAlertTypes.Custom
                    && destinationType == DropDownAccountSelector.TreeListItem.AccountType.Param;
        if (m_trDestinationType.Visible)
        {
            if (this.AlertDestinationFeedHidden)
            {
                // Param type values are compared as the enum's integer text, the same form the
                // SelectedDestinationParamType setter writes.
                m_popupDestinationType.Items.RemoveAll(item => { return item.Value == ((int)DestinationParamTypes.Feed).ToString(); });

                if (this.m_popupDestinationType.SelectedValue == ((int)DestinationParamTypes.Feed).ToString())
                {
                    this.m_popupDestinationType.SelectedValue = null;
                }
            }
            if (this.AlertDestinationCustomAddressHidden)
            {
                m_popupDestinationType.Items.RemoveAll(item => { return item.Value == ((int)DestinationParamTypes.CustomAddress).ToString(); });

                if (this.m_popupDestinationType.SelectedValue == ((int)DestinationParamTypes.CustomAddress).ToString())
                {
                    this.m_popupDestinationType.SelectedValue = null;
                }
            }
            if (this.AlertDestinationCloudTeamHidden)
            {
                m_popupDestinationType.Items.RemoveAll(item => { return item.Value == ((int)DestinationParamTypes.CloudTeam).ToString(); });

                if (this.m_popupDestinationType.SelectedValue == ((int)DestinationParamTypes.CloudTeam).ToString())
                {
                    this.m_popupDestinationType.SelectedValue = null;
                }
            }
        }

        #endregion

        #region Originator notification

        // Originator notification only applies to Default alerts sent to an event-parameter
        // address with the Address procedure.
        m_trOriginator.Visible = bShowMore && policyType == PolicyAlertTypes.Default
                    && destinationAddressType == PolicyAddressTypes.param
                    && policyProcedure == PolicyProcedures.Address
                    && !bOnlyBasicMsgsAllowed;

        #endregion

        #region Basic Destination

        // The basic destination composition row is never shown here.
        m_trDestinationBasic.Visible = false;

        #endregion

        #region Procedure

        m_trProcedure.Visible = !this.AlertProcedureHidden && policyType != PolicyAlertTypes.Custom && !bOnlyBasicMsgsAllowed
                    && PolicyUIManager.IsPolicyProcedureVisible(policyType, destinationType, destinationParamType, alertingTime);
        if (m_trProcedure.Visible)
        {
            // Hides procedures that do not fit the destination and alerting time and moves the
            // selection to a valid one.
            PolicyUIManager.SetVisibilityAndCorrectSelection_AlertNotificationProcedure(m_procedureSelectionControl, destinationType, alertingTime, destinationParamType);
            policyProcedure = this.SelectedPolicyProcedure;
        }

        #endregion

        #region OnCall / OnlyAssignedDuringWorkingHours

        m_trUseOnCallOutsideBusinessHours.Visible = !bOnlyBasicMsgsAllowed && PolicyUIManager.IsUseOnCallOutsideBusinessHoursVisible(policyType, destinationType, destinationParamType, policyProcedure, alertingTime);

        #endregion OnCall / OnlyAssignedDuringWorkingHours

        #region Escalate to manager

        // Depends on the on-call-outside-business-hours row, which is why that row is evaluated
        // first.
        m_trEscalateToManagers.Visible = !this.AlertDestinationHidden && !bOnlyBasicMsgsAllowed
                    && PolicyUIManager.IsEscalateToManagerVisible(policyType, destinationType, destinationParamType, policyProcedure, alertingTime, m_trUseOnCallOutsideBusinessHours.Visible && m_checkboxUseOnCallOutsideBusinessHours.Checked);
        #endregion

        #region Alerting times

        m_trAlertTime.Visible = this.ShowAlertTime && !bOnlyBasicMsgsAllowed;
        if (m_trAlertTime.Visible)
        {
            // Because && binds tighter than ||, the warning is allowed on a first, non-postback
            // load without a selectedTab query value, or when the alerting time changed in this
            // request.
            SetAlertingTimesTextAndVisibility(!IsPostBack && Request.QueryString["selectedTab"] == null || m_bAlertingTimeSelection_ValueChanged);
        }

        // Delay-until options are only offered on the primary destination, matching ToXsl, which
        // writes DelayAlertUntil only there.
        m_trRetainAlertsUntilBusinessHours.Visible = m_trAlertTime.Visible && this.PolicyXsl != null && this.PolicyXslDestination == this.PolicyXsl.PrimaryDestination &&
                                                     PolicyUIManager.IsWaitUntilNextBusinessHoursVisible(policyType, destinationType, destinationParamType, policyProcedure, alertingTime, bShowMore);

        m_trRetainAlertsUntilNextTeamInSchedule.Visible = this.PolicyXsl != null && this.PolicyXslDestination == this.PolicyXsl.PrimaryDestination &&
                                                          PolicyUIManager.IsWaitUntilNextTeamInScheduleVisible(policyType, destinationType, destinationParamType, policyProcedure, alertingTime, bShowMore);

        #endregion

        // Workflow choice applies to Default alerts except feeds and parameter destinations using
        // the Address or Feed procedure.
        m_trWorkflow.Visible = policyType == PolicyAlertTypes.Default &&
                (destinationAddressType != PolicyAddressTypes.feed) &&
                !((destinationAddressType == PolicyAddressTypes.param) && ((policyProcedure == PolicyProcedures.Address) || (policyProcedure == PolicyProcedures.Feed))) &&
                !bOnlyBasicMsgsAllowed;

        // The priority row is hidden on every request.
        m_trPriority.Visible = false;
        m_trSeverity.Visible = policyType == PolicyAlertTypes.Default && !bOnlyBasicMsgsAllowed;

        #region Feed / Broadcast required Ack / Broadcast required Del

        // Shown for Default alerts to a feed address or the Feed procedure, or for Broadcast when
        // the workflow is not WaitForOne and the alerting time is not OnCall; && binds tighter
        // than || inside the group.
        m_trBroadcastRequirement.Visible = policyType == PolicyAlertTypes.Default &&
                (destinationAddressType == PolicyAddressTypes.feed || policyProcedure == PolicyProcedures.Feed ||
                 policyProcedure == PolicyProcedures.Broadcast && workflow != WorkflowActions.WaitForOne && this.SelectedAlertingTime != EAAlertingTimes.OnCall)
                && !bOnlyBasicMsgsAllowed;

        #endregion

        m_trUserAckTimeout.Visible = !bOnlyBasicMsgsAllowed && PolicyUIManager.IsAcknowledgementTimeOutVisible(policyType, workflow, destinationAddressType, policyProcedure, bShowMore);

        // CloudTeam destinations take a fixed channel in ToXsl, so the picker is hidden for that
        // procedure.
        m_trChannel.Visible = policyType == PolicyAlertTypes.Default && policyProcedure != PolicyProcedures.CloudTeam;
        m_trEscInterval.Visible = PolicyUIManager.IsDeliveryNotificationTimeOutVisible(policyType, destinationType, policyProcedure);

        #region Notifications
        m_trNotifications.Visible = bShowMore && policyType == PolicyAlertTypes.Default &&
            (destinationAddressType != PolicyAddressTypes.feed) &&
            !((destinationAddressType == PolicyAddressTypes.param) && ((policyProcedure == PolicyProcedures.Address) || (policyProcedure == PolicyProcedures.Feed))) &&
            !bOnlyBasicMsgsAllowed;
        if (m_trNotifications.Visible)
        {
            // The individual recipient items only need adjusting while their row is visible.
            SetVisibility_NotificationsSelection(destinationType, policyProcedure, isSystemEvent);
        }
        #endregion

        #region Iteration

        m_trAlertRepeat.Visible = !bOnlyBasicMsgsAllowed && policyType == PolicyAlertTypes.Default &&
                (destinationAddressType != PolicyAddressTypes.feed) &&
                !((destinationAddressType == PolicyAddressTypes.param) && ((policyProcedure == PolicyProcedures.Address) || (policyProcedure == PolicyProcedures.Feed))) &&
                !bOnlyBasicMsgsAllowed;
        // The maximum count only matters while repetition is checked.
        m_trAlertRepeatMaxIterations.Visible = m_trAlertRepeat.Visible && m_checkboxAlertRepeat.Checked && !bOnlyBasicMsgsAllowed;
        m_labelValidatorAsteriskRepeatMaxIterations.Visible = m_trAlertRepeatMaxIterations.Visible && ReiterationCountRequired;
        // Same rule as isChannelAllowed in ToXsl_DefaultProperties, so the options shown are the
        // ones that get saved.
        bool bIterationsAllowed = !bOnlyBasicMsgsAllowed && (PolicyUIManager.IsDestinationTeamOrSchedule(destinationType, destinationParamType) || PolicyUIManager.IsDestinationUser(destinationType, destinationParamType))
            && (workflow == WorkflowActions.WaitForAll || (policyProcedure == PolicyProcedures.Broadcast && workflow == WorkflowActions.WaitForOne));

        m_trRepeatNotificationChannel.Visible = bIterationsAllowed;

        m_trUseNagChannel.Visible = m_chkRepeatNotificationChannel.Checked && bIterationsAllowed;

        // Same destination test ToXsl uses before saving IgnoreUserFloodProtection.
        bool bIgnoreFloodProtectionAllowed = !bOnlyBasicMsgsAllowed && ((PolicyUIManager.IsDestinationTeamOrSchedule(destinationType, destinationParamType) || PolicyUIManager.IsDestinationUser(destinationType, destinationParamType)));
        m_trIgnoreFloodProtection.Visible = bIgnoreFloodProtectionAllowed;
        
        #endregion
    }

    /// <summary>
    /// Items are addressed by position: 0 is the originator or event source, 1 the managers and 2
    /// the alerted members, the same order FromXsl_DefaultProperties restores them in; labels are
    /// reset on each call before being adjusted, and system events never show item 0.
    /// </summary>
    private void SetVisibility_NotificationsSelection(DropDownAccountSelector.TreeListItem.AccountType destinationAccountType, PolicyProcedures policyProcedure, bool isSystemEvent)
    {
        this.m_notificationsSelectionControl.Items[0].Text = Resources.StringTable.LABEL_FILTER_NOTIFIY_SEL_ORIGINATOR;
        // Providers listed in EventProviderManager.EVENT_SOURCES label item 0 as the event source
        // instead of the originator.
        if (EventProviderManager.EVENT_SOURCES.Contains(this.SelectedProvider?.ProviderType))
        {
            this.m_notificationsSelectionControl.Items[0].Text = Resources.StringTable.LABEL_FILTER_NOTIFIY_SEL_EVENT_SOURCE;
        }
        this.m_notificationsSelectionControl.Items[2].Text = Resources.StringTable.LABEL_FILTER_NOTIFIY_SEL_MEMBERS;

        if (destinationAccountType == DropDownAccountSelector.TreeListItem.AccountType.User)
        {
            m_notificationsSelectionControl.Items[0].Visible = !isSystemEvent;
            m_notificationsSelectionControl.Items[1].Visible = false;
            m_notificationsSelectionControl.Items[2].Visible = true;
            this.m_notificationsSelectionControl.Items[2].Text = Resources.StringTable.LABEL_FILTER_NOTIFIY_SEL_MEMBERS_FOR_USERS;
        }
        else if (destinationAccountType == DropDownAccountSelector.TreeListItem.AccountType.CloudTeam
            || policyProcedure == PolicyProcedures.CloudTeam)
        {
            m_notificationsSelectionControl.Items[0].Visible = !isSystemEvent;
            m_notificationsSelectionControl.Items[1].Visible = false;
            m_notificationsSelectionControl.Items[2].Visible = true;
            this.m_notificationsSelectionControl.Items[2].Text = Resources.StringTable.LABEL_FILTER_NOTIFIY_SEL_JALROLIO_TEAM;
        }
        else
        {
            // OnCall alerting time shows the manager and member items whatever the procedure.
            if (this.SelectedAlertingTime == EAAlertingTimes.OnCall)
            {
                m_notificationsSelectionControl.Items[0].Visible = !isSystemEvent;
                m_notificationsSelectionControl.Items[1].Visible = true;
                m_notificationsSelectionControl.Items[2].Visible = true;
            }
            else
            {
                switch (policyProcedure)
                {
                    case PolicyProcedures.Escalation:
                    case PolicyProcedures.Broadcast:
                    case PolicyProcedures.OnCall:
                        m_notificationsSelectionControl.Items[0].Visible = !isSystemEvent;
                        m_notificationsSelectionControl.Items[1].Visible = true;
                        m_notificationsSelectionControl.Items[2].Visible = true;
                        break;

                    case PolicyProcedures.User:
                        m_notificationsSelectionControl.Items[0].Visible = !isSystemEvent;
                        m_notificationsSelectionControl.Items[1].Visible = false;
                        m_notificationsSelectionControl.Items[2].Visible = false;
                        break;

                    // Other procedures, such as Address or Feed, hide every item.
                    default:
                        m_notificationsSelectionControl.Items[0].Visible = false;
                        m_notificationsSelectionControl.Items[1].Visible = false;
                        m_notificationsSelectionControl.Items[2].Visible = false;
                        break;
                }
            }
        }
    }

    #endregion Visibility

    #region Load and Save Configuration

    /// <summary>
    /// Caches the metadata being written and clears the destination cache so PolicyXslDestination
    /// is resolved again for it; Default and Custom alerts are written, and any other type, such as
    /// Basic, writes nothing.
    /// </summary>
    public void ToXsl(PolicyXSLMetaData policyXsl)
    {
        m_policyXslCached = policyXsl;
        m_policyXslDestinationCached = null;

        switch (SelectedPolicyAlertType)
        {
            case PolicyAlertTypes.Default:
                this.ToXsl_DefaultProperties(policyXsl);
                break;

            case PolicyAlertTypes.Custom:
                this.ToXsl_CustomProperties(policyXsl);
                break;
        }
    }

    private EventParameter ToXsl_GetEventParameter(string strXPathParameter)
    {
        // Stored addresses may omit the root, so it is added: "mm_header/@from" becomes
        // "mm_message/mm_header/@from".
        if (!strXPathParameter.StartsWith("mm_message"))
            strXPathParameter = "mm_message/" + strXPathParameter;

        return EventParameterManager.GetEventParameterByXPath(strXPathParameter, this.SelectedProvider);
    }

    /// <summary>
    /// With the alerting-time row hidden, the value follows the procedure alone; otherwise
    /// destinations that are not a team or schedule are forced to Always, and the OnCall procedure
    /// adds the OnCall flag, so Announcement with OnCall becomes Announcement | OnCall.
    /// </summary>
    private EAAlertingTimes GetAlertingTimeForXsl()
    {
        if (!this.ShowAlertTime)
        {
            return this.SelectedPolicyProcedure == PolicyProcedures.OnCall ? EAAlertingTimes.OnCall : EAAlertingTimes.Always;
        }

        var alertingTime = this.SelectedAlertingTime;
        // A known parameter type is checked against the destination type; without one, the
        // procedure decides whether the destination counts as a team or schedule.
        if (!(this.SelectedDestinationParamType != DestinationParamTypes.Unknown ? PolicyUIManager.IsDestinationTeamOrSchedule(this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedDestinationParamType) : PolicyUIManager.IsDestinationTeamOrSchedule(m_alertDestinationSelectionControl.SelectedItemType, this.SelectedPolicyProcedure))
            && alertingTime != EAAlertingTimes.Always)
        {
            alertingTime = EAAlertingTimes.Always;
        }
        if (this.SelectedPolicyProcedure == PolicyProcedures.OnCall)
        {
            alertingTime |= EAAlertingTimes.OnCall;
        }

        return alertingTime;
    }

    /// <summary>
    /// Writes the Default alert settings; the order matters because the delay checks use the
    /// alerting time computed first, the destination type is derived from WorkflowType, and
    /// DestinationID is looked up only after SetDestination.
    /// </summary>
    private void ToXsl_DefaultProperties(PolicyXSLMetaData policyXsl)
    {
        var alertingTime = this.GetAlertingTimeForXsl();

        this.PolicyXslDestination.AlertingTime = alertingTime;

        // Delay options belong to the whole policy, so only the primary destination writes them;
        // other destinations leave DelayAlertUntil unchanged.
        if (this.PolicyXslDestination == this.PolicyXsl.PrimaryDestination)
        {
            var delay = EADelayAlertUntil.NoDelay;

            if (PolicyUIManager.IsWaitUntilNextBusinessHoursVisible(this.SelectedPolicyAlertType, this.SelectedDestinationAccountType, this.SelectedDestinationParamType, this.SelectedPolicyProcedure, alertingTime, true) && m_chkRetainAlertsUntilBusinessHours.Checked)
            {
                delay |= EADelayAlertUntil.NextBusinessHours;
            }

            if (PolicyUIManager.IsWaitUntilNextTeamInScheduleVisible(this.SelectedPolicyAlertType, this.SelectedDestinationAccountType, this.SelectedDestinationParamType, this.SelectedPolicyProcedure, alertingTime, true) && m_chkRetainAlertsUntilNextTeamInSchedule.Checked)
            {
                delay |= EADelayAlertUntil.NextTeamInSchedule;
            }

            policyXsl.DelayAlertUntil = delay;
        }

        //set basic types
        this.PolicyXslDestination.WorkflowType = PolicyManager.ConvertToRecipientType(this.m_alertDestinationSelectionControl.SelectedPolicyAddressType, this.SelectedPolicyProcedure, EABroadcastOptions.None, this.SelectedDestinationParamType);
        // A checked box only counts when the option is visible for the current selection, so a
        // hidden, still-checked box is saved as false.
        this.PolicyXslDestination.EscalateToManager = this.m_checkboxEscalateToManager.Checked && !OnlyBasicMessagesAllowed && PolicyUIManager.IsEscalateToManagerVisible(this.SelectedPolicyAlertType, this.m_alertDestinationSelectionControl.SelectedItemType, (this.SelectedDestinationParamType != DestinationParamTypes.Unknown) ? this.SelectedDestinationParamType : PolicyUIManager.GetParamTypeForAccountType(this.m_alertDestinationSelectionControl.SelectedItemType), this.SelectedPolicyProcedure, alertingTime, m_checkboxUseOnCallOutsideBusinessHours.Checked);
        // Saved only for schedule destinations that do not use the OnCall procedure; FromXsl
        // applies the same test when loading.
        this.PolicyXslDestination.ScheduleOptions = (m_checkboxUseOnCallOutsideBusinessHours.Checked && PolicyUIManager.IsDestinationSchedule(this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedDestinationParamType) && this.SelectedPolicyProcedure != PolicyProcedures.OnCall) ? EAMultiTeamScheduleOptions.UseOnCallOutsideBusinessHours : EAMultiTeamScheduleOptions.None;

        // The destination type follows the workflow type unless the alert is Custom or the address
        // is an event parameter.
        PolicyDestinationTypes destinationType = PolicyManager.ConvertRecipientTypeToPolicyDestinationType(this.PolicyXslDestination.WorkflowType);
        if (this.SelectedPolicyAlertType == PolicyAlertTypes.Custom)
            destinationType = PolicyDestinationTypes.Custom;
        else if (this.m_alertDestinationSelectionControl.SelectedPolicyAddressType == PolicyAddressTypes.param)
            destinationType = PolicyDestinationTypes.EventParam;
        this.PolicyXslDestination.SetDestination(destinationType, m_alertDestinationSelectionControl.GetPolicyAddress());
        if (this.PolicyXslDestination.DestinationType == PolicyDestinationTypes.Group)
        {
            // Reserved all-team names, compared case-insensitively, get DestinationID -2 instead
            // of a lookup.
            if (TeamManager.ReservedNamesAllTeams.Any(t => t.Equals(this.PolicyXslDestination.Destination.Value, StringComparison.InvariantCultureIgnoreCase)))
            {
                this.PolicyXslDestination.DestinationID = -2;
            }
            else
            {
                this.PolicyXslDestination.DestinationID = PolicyManager.GetDestinationID(this.PolicyXslDestination.DestinationType, this.PolicyXslDestination.Destination.Value);
            }
        }
        else
        {
            this.PolicyXslDestination.DestinationID = PolicyManager.GetDestinationID(this.PolicyXslDestination.DestinationType, this.PolicyXslDestination.Destination.Value);
        }
        // CloudTeam and JALROLIO destinations always go to the Jalrolio media type and ignore the
        // channel picker.
        this.PolicyXslDestination.ServiceTo = this.PolicyXslDestination.DestinationType != PolicyDestinationTypes.CloudTeam && this.PolicyXslDestination.WorkflowType != RecipientTypes.jalrolio ? PolicyUIManager.GetChannelServiceTo(this.m_channelSelectionControl) : MediaTypes.SIGNL.ToString();

        //for to send originator
        if (PolicyXslDestination.WorkflowType == RecipientTypes.eventsource)
        {
            // Event-source workflows notify the originator, so its address is saved; a parameter
            // originator also gets its EventParameter resolved from the XPath.
            policyXsl.OriginatorAddress = m_originatorSelector.GetPolicyAddress();
            policyXsl.Originator = policyXsl.OriginatorAddress.Address;

            // also set event parameter
            if (m_originatorSelector.SelectedItemType == DropDownAccountSelector.TreeListItem.AccountType.Param)
            {
                policyXsl.Originator.EventParameter = this.ToXsl_GetEventParameter(policyXsl.OriginatorAddress.Address);
            }
        }

        // -1 means no timeout; FromXsl turns -1 back into an empty text box.
        PolicyXslDestination.AcknowledgementTimeout = -1; //init to -1
        switch (PolicyXslDestination.WorkflowType)
        {
            // Feed and event-source destinations only save severity; every other workflow type
            // also saves workflow, notifications, repetition and timeout.
            case RecipientTypes.SubscriptionFeed:
                this.PolicyXslDestination.AlertSeverity = this.SelectedSeverity;
                break;

            case RecipientTypes.eventsource:
                this.PolicyXslDestination.AlertSeverity = this.SelectedSeverity;
                break;

            default:
                {
                    this.PolicyXslDestination.AlertSeverity = this.SelectedSeverity;
                    this.PolicyXslDestination.WorkflowAction = SelectedWorkflow;
                    this.PolicyXslDestination.NotificationsOnAlertStatusChange = ToXsl_GetNotificationsOnChange();
                    this.PolicyXslDestination.ReIterate = this.m_checkboxAlertRepeat.Checked;

                    int nMaxReIterations;
                    // Empty or non-numeric text gives 0, e.g. "3" gives 3 and "" gives 0; with
                    // ReiterationCountRequired a count of 0 also turns repetition off.
                    this.PolicyXslDestination.MaxReIterations = !string.IsNullOrEmpty(this.m_txtRepeatMaxIterations.Text) && int.TryParse(this.m_txtRepeatMaxIterations.Text, out nMaxReIterations) ? nMaxReIterations : 0;
                    if (ReiterationCountRequired && PolicyXslDestination.MaxReIterations == 0)
                    {
                        PolicyXslDestination.ReIterate = false;
                    }

                    DropDownAccountSelector.TreeListItem.AccountType accountType = this.m_alertDestinationSelectionControl.SelectedItemType;
                    bool isChannelAllowed = (PolicyUIManager.IsDestinationTeamOrSchedule(accountType, SelectedDestinationParamType) || PolicyUIManager.IsDestinationUser(accountType, SelectedDestinationParamType))
                                            && (SelectedWorkflow == WorkflowActions.WaitForAll
                                                || (SelectedPolicyProcedure == PolicyProcedures.Broadcast && SelectedWorkflow == WorkflowActions.WaitForOne));

                    // Outside the allowed combinations both flags are cleared, so stale checkbox
                    // values are not saved.
                    if (isChannelAllowed)
                    {
                        this.PolicyXslDestination.RepeatChannelWithinAckTimeLimit = m_chkRepeatNotificationChannel.Checked;
                        this.PolicyXslDestination.UseNagChannel = m_chkUseNagChannel.Checked;
                    }
                    else
                    {
                        this.PolicyXslDestination.RepeatChannelWithinAckTimeLimit = false;
                        this.PolicyXslDestination.UseNagChannel = false;
                    }

                    var ignoreFloodProtection = PolicyUIManager.IsDestinationTeamOrSchedule(accountType, SelectedDestinationParamType) || PolicyUIManager.IsDestinationUser(accountType, SelectedDestinationParamType);
                    this.PolicyXslDestination.IgnoreUserFloodProtection = ignoreFloodProtection && m_chkIgnoreFloodProtection.Checked;

                    // The timeout is parsed only for WaitForAll, CloudTeam or Broadcast with
                    // WaitForOne; text "-1", empty or non-numeric text keeps -1, while "15" gives
                    // 15.
                    int value = -1;
                    if (m_txtUserAckTimeout.Text != "-1")
                    {
                        if (SelectedWorkflow == WorkflowActions.WaitForAll || SelectedPolicyProcedure == PolicyProcedures.CloudTeam || (SelectedPolicyProcedure == PolicyProcedures.Broadcast && SelectedWorkflow == WorkflowActions.WaitForOne))
                        {
                            if (int.TryParse(this.m_txtUserAckTimeout.Text, out value))
                                this.PolicyXslDestination.AcknowledgementTimeout = value;
                        }
                    }
                }
                break;
        }

        PolicyXslDestination.PolicyProcedure = this.SelectedPolicyProcedure;

        // Event-source destinations keep -1; otherwise the text is used only where the field
        // applies, and 0 is normalised to -1, so "0" and "10" give -1 and 10.
        PolicyXslDestination.EscalationDelay = -1; //init to -1
        int nEscDelay = -1;
        if (m_txtEscInterval.Text != "-1" && PolicyXslDestination.WorkflowType != RecipientTypes.eventsource)
        {
            if (PolicyUIManager.IsDeliveryNotificationTimeOutVisible(this.SelectedPolicyAlertType, this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedPolicyProcedure) && int.TryParse(this.m_txtEscInterval.Text, out nEscDelay))
                PolicyXslDestination.EscalationDelay = nEscDelay;

            if (PolicyXslDestination.EscalationDelay == 0)
                PolicyXslDestination.EscalationDelay = -1;
        }

        // A TotalNumber requirement adds the total-numbers option flag; an empty threshold is
        // saved as 0, and the workflow is cast to its broadcast counterpart.
        if (PolicyXslDestination.WorkflowType == RecipientTypes.broadcast || PolicyXslDestination.WorkflowType == RecipientTypes.CloudTeam)
        {
            var broadcastOptions = EABroadcastOptions.None;
            if (this.BroadcastRequirementTypeSet == BroadcastRequirements.TotalNumber)
                broadcastOptions |= EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
            PolicyXslDestination.SetBroadcastWorkflow((WorkflowActionsBroadcast)this.SelectedWorkflow, this.SelectedBroadcastRequirementValue ?? 0, broadcastOptions);
        }
        else if (PolicyXslDestination.WorkflowType == RecipientTypes.SubscriptionFeed)
        {
            // Feeds take the threshold with the requirement type directly rather than as an option
            // flag.
            PolicyXslDestination.SetFeedWorkflow(this.SelectedBroadcastRequirementValue ?? 0, this.BroadcastRequirementTypeSet);
        }

        if (PolicyXslDestination.WorkflowType == RecipientTypes.jalrolio)
        {
            //  Set the JALROLIO category
            PolicyXslDestination.SignlCategory = this.m_txtSignlCategory.Text;
        }
    }

    /// <summary>
    /// Starts from Nobody and ORs in each selected item whose value parses as a recipient type;
    /// unparseable values are skipped, and Originator is dropped for system events, matching the
    /// hidden originator item.
    /// </summary>
    private EAAlertNotificationRecipientTypes ToXsl_GetNotificationsOnChange()
    {
        EAAlertNotificationRecipientTypes notificationsOnChange = EAAlertNotificationRecipientTypes.Nobody;

        var uiItems = m_notificationsSelectionControl.SelectedValues;
        bool isSystemEvent = this.SelectedProvider?.ProviderType == EventProviderTypes.System;

        foreach (var uiItem in uiItems)
        {
            EAAlertNotificationRecipientTypes targetType;
            if (EnumHelper.TryParseToEnum(uiItem, out targetType)
                && !(targetType == EAAlertNotificationRecipientTypes.Originator && isSystemEvent) )
            {
                notificationsOnChange |= targetType;
            }
        }

        return notificationsOnChange;
    }

    /// <summary>
    /// ServiceTo takes the form "queue/ScriptingHost/script", e.g. queue "q" and script "s" give
    /// "q/ScriptingHost/s"; the queue comes from m_scriptInfo, so the script list must have been
    /// loaded in this request.
    /// </summary>
    private void ToXsl_CustomProperties(PolicyXSLMetaData policyXsl)
    {
        this.PolicyXslDestination.ServiceTo = $"{this.m_scriptInfo.ScriptingQueue}/ScriptingHost/{m_alertScriptSelectionControl.SelectedValue}";
        this.PolicyXslDestination.Script = m_alertScriptSelectionControl.SelectedValue;
    }

    /// <summary>
    /// Rewrites only the address from the destination selector and keeps the destination type
    /// already stored.
    /// </summary>
    public void ToXsl_Destination()
    {
        this.PolicyXslDestination.SetDestination(this.PolicyXslDestination.DestinationType, m_alertDestinationSelectionControl.GetPolicyAddress());
    }

    protected override void TrackViewState()
    {
        base.TrackViewState();
    }

    /// <summary>
    /// Loads the primary destination; policyXsl must not be null here.
    /// </summary>
    public void FromXsl(PolicyXSLMetaData policyXsl)
    {
        this.FromXsl(policyXsl, policyXsl.PrimaryDestination);
    }

    /// <summary>
    /// The first InitControls call, with no provider, makes sure the priority and severity lists
    /// exist before InitControls_ResetValues selects their defaults; the second call fills the
    /// lists for the stored alert type, procedure and provider before FromXsl applies the saved
    /// values.
    /// </summary>
    public void FromXsl(PolicyXSLMetaData policyXsl, PolicyXSLMetaDataDestination destination)
    {
        m_policyXslCached = policyXsl;
        m_policyXslDestinationCached = destination;

        this.InitControls(null, null, null);
        this.InitControls_ResetValues();

        if (policyXsl != null)
        {
            this.InitControls(destination.PolicyAlertType, destination.PolicyProcedure, policyXsl.EventProvider);

            // CustomAction targets are script destinations and load only the script name.
            if (destination.EventTargetType == EventTargetTypes.CustomAction)
                this.FromXsl_CustomProperties(destination);
            else
                this.FromXsl_DefaultProperties(policyXsl);

            this.SetEnabledState(destination.PolicyAlertType);
        }
    }

    private void FromXsl_CustomProperties(PolicyXSLMetaData policyXsl)
    {
        this.m_alertTypeSelectionControl.SelectedValue = PolicyAlertTypes.Custom.ToString();
        m_alertScriptSelectionControl.SelectedValue = policyXsl.Policy.Destination;
    }

    /// <summary>
    /// The script name is stored as the destination value.
    /// </summary>
    private void FromXsl_CustomProperties(PolicyXSLMetaDataDestination destinationXsl)
    {
        this.m_alertTypeSelectionControl.SelectedValue = PolicyAlertTypes.Custom.ToString();
        m_alertScriptSelectionControl.SelectedValue = destinationXsl.Destination;
    }

    /// <summary>
    /// Returns without changes when no destination can be resolved; otherwise the destination is
    /// set before the procedure and parameter type because later steps read the selected
    /// destination item type.
    /// </summary>
    private void FromXsl_DefaultProperties(PolicyXSLMetaData policyXsl)
    {
        if (PolicyXslDestination == null)
        {
            return;
        }

        bool bOnlyBasicMsgsAllowed = this.OnlyBasicMessagesAllowed;

        m_alertTypeSelectionControl.SelectedValue = PolicyAlertTypes.Default.ToString();

        //Alerting time
        this.XslAlertingTime = PolicyXslDestination.AlertingTime;
        // Collapses the stored flags to one popup value, by priority Announcement,
        // OnCallIfAssignmentExists, then OnCall; e.g. Announcement | OnCall, as written by ToXsl,
        // shows Announcement.
        var xslAlertingTime = EAAlertingTimes.Always;
        if (XslAlertingTime.HasValue)
        {
            if ((XslAlertingTime.Value & EAAlertingTimes.Announcement) == EAAlertingTimes.Announcement)
            {
                xslAlertingTime = EAAlertingTimes.Announcement;
            }
            else if ((XslAlertingTime.Value & EAAlertingTimes.OnCallIfAssignmentExists) == EAAlertingTimes.OnCallIfAssignmentExists)
            {
                xslAlertingTime = EAAlertingTimes.OnCallIfAssignmentExists;
            }
            else if ((XslAlertingTime.Value & EAAlertingTimes.OnCall) == EAAlertingTimes.OnCall)
            {
                xslAlertingTime = EAAlertingTimes.OnCall;
            }
            else
            {
                xslAlertingTime = XslAlertingTime.Value;
            }
        }
        this.SelectedAlertingTime = xslAlertingTime;

        this.FromXsl_SetAlertDestination(policyXsl, PolicyXslDestination);


        if (PolicyXslDestination.EventTargetAdress != null)
        {
            PolicyUIManager.SetChannelSelectedValue(m_channelSelectionControl, PolicyXslDestination.EventTargetAdress.ToString(), PolicyXslDestination.DestinationAddressType, PolicyXslDestination.PolicyProcedure);
        }

        // None leaves the procedure set by InitControls_ResetValues.
        PolicyProcedures procedure = PolicyManager.GetPolicyProcedure(PolicyXslDestination.WorkflowType, PolicyXslDestination.DestinationType, this.XslAlertingTime);
        if (procedure != PolicyProcedures.None)
        {
            this.m_procedureSelectionControl.SelectedValue = procedure.ToString();
        }

        //set combobox for Destination Parameter Type if param was used for destination
        if (this.m_alertDestinationSelectionControl.SelectedItemType == DropDownAccountSelector.TreeListItem.AccountType.Param)
        {
            // Going through the setter also runs the procedure and alerting-time corrections.
            this.SelectedDestinationParamType = PolicyManager.ConvertToDestinationParamType(PolicyXslDestination.WorkflowType);
        }

        bool bUseOnCallOutsideBusinessHoursVisible = !bOnlyBasicMsgsAllowed && PolicyUIManager.IsUseOnCallOutsideBusinessHoursVisible(PolicyAlertTypes.Default, this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedDestinationParamType != DestinationParamTypes.Unknown ? this.SelectedDestinationParamType : PolicyUIManager.GetParamTypeForAccountType(this.m_alertDestinationSelectionControl.SelectedItemType), procedure, xslAlertingTime);

        // The stored flag is shown only when the option is visible for this destination, procedure
        // and alerting time.
        m_checkboxEscalateToManager.Checked = PolicyXslDestination.EscalateToManager && !bOnlyBasicMsgsAllowed && PolicyUIManager.IsEscalateToManagerVisible(PolicyAlertTypes.Default, this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedDestinationParamType != DestinationParamTypes.Unknown ? this.SelectedDestinationParamType : PolicyUIManager.GetParamTypeForAccountType(this.m_alertDestinationSelectionControl.SelectedItemType), procedure, xslAlertingTime, bUseOnCallOutsideBusinessHoursVisible && m_checkboxUseOnCallOutsideBusinessHours.Checked);
        // Restored only for schedule destinations that do not use the OnCall procedure, the same
        // rule ToXsl applies.
        m_checkboxUseOnCallOutsideBusinessHours.Checked = (PolicyXslDestination.ScheduleOptions & EAMultiTeamScheduleOptions.UseOnCallOutsideBusinessHours) > 0 && PolicyUIManager.IsDestinationSchedule(this.m_alertDestinationSelectionControl.SelectedItemType, this.SelectedDestinationParamType) && this.SelectedPolicyProcedure != PolicyProcedures.OnCall;

        m_chkRetainAlertsUntilBusinessHours.Checked = PolicyXsl.DelayAlertUntil.HasFlag(EADelayAlertUntil.NextBusinessHours);

        m_chkRetainAlertsUntilNextTeamInSchedule.Checked = PolicyXsl.DelayAlertUntil.HasFlag(EADelayAlertUntil.NextTeamInSchedule);

        // A stored UseFromEvent the provider cannot honour is replaced by the severity with the
        // notification priority's integer value, or Major if there is none.
        var severity = PolicyXslDestination.AlertSeverity;
        if (severity == AlertSeverities.UseFromEvent && (this.SelectedProvider == null || (this.SelectedProvider.ProviderOptions & EventProviderOptions.EventSeveritySupported) == 0))
        {
            severity = EnumHelper.ConvertEnum<AlertSeverities>((int?)(int)PolicyXslDestination.NotificationPriority, AlertSeverities.Major);
        }

        if (PolicyXslDestination.WorkflowType != RecipientTypes.eventsource)
        {
            int selectedAction = (int)PolicyXslDestination.WorkflowAction;
            // A broadcast or CloudTeam WaitForAll with the RequireAll option is shown as
            // WaitForOne.
            if ((PolicyXslDestination.WorkflowType == RecipientTypes.broadcast || PolicyXslDestination.WorkflowType == RecipientTypes.CloudTeam) && PolicyXslDestination.WorkflowAction == WorkflowActions.WaitForAll && ((PolicyXslDestination.BroadcastOptions & EABroadcastOptions.RequireAll) == EABroadcastOptions.RequireAll))
                selectedAction = (int)WorkflowActions.WaitForOne;
            PolicyUIManager.SetSelectedWorkflow(m_workflowSelectionControl, SelectedPolicyProcedure, (WorkflowActions)selectedAction);
            m_prioritySelectionControl.SelectedValue = ((int)PolicyXslDestination.NotificationPriority).ToString();
            m_severitySelectionControl.SelectedValue = ((int)severity).ToString();
        }
        else
        {
            int selectedAction = (int)PolicyXslDestination.WorkflowAction;
            if ((PolicyXslDestination.WorkflowType == RecipientTypes.broadcast || PolicyXslDestination.WorkflowType == RecipientTypes.CloudTeam) && PolicyXslDestination.WorkflowAction == WorkflowActions.WaitForAll && ((PolicyXslDestination.BroadcastOptions & EABroadcastOptions.RequireAll) == EABroadcastOptions.RequireAll))
                selectedAction = (int)WorkflowActions.WaitForOne;
            m_prioritySelectionControl.SelectedValue = selectedAction.ToString();
            m_severitySelectionControl.SelectedValue = ((int)severity).ToString();

            // Originator
            if (PolicyUIManager.FromXsl_SetOriginator(this.m_originatorSelector, policyXsl))
            {
                if (m_originatorSelector.ChildItemsCreated)
                    m_originatorSelector.RecreateChildControls();
            }
            else
                PolicyUIManager.SetInvalidAccount(this.m_originatorSelector, policyXsl.Originator, "");
        }

        bool isUiOriginatorVisible = false;
        bool isUiEscalateVisible = false;
        bool isUiUsersVisible = false;

        // Only the recipient items that apply to the stored procedure are restored; the others
        // keep the all-selected state set by InitControls_ResetValues.
        switch (procedure)
        {
            case PolicyProcedures.Escalation:
            case PolicyProcedures.Broadcast:
            case PolicyProcedures.OnCall:
                isUiOriginatorVisible = true;
                isUiEscalateVisible = true;
                isUiUsersVisible = true;
                break;
            case PolicyProcedures.User:
                isUiOriginatorVisible = true;
                isUiUsersVisible = true;
                break;
            case PolicyProcedures.CloudTeam:
                isUiOriginatorVisible = true;
                isUiUsersVisible = true;
                break;
        }

        if (isUiOriginatorVisible)
        {
            this.m_notificationsSelectionControl.Items[0].Selected = PolicyXslDestination.NotifyOriginator;
        }
        if (isUiEscalateVisible)
        {
            this.m_notificationsSelectionControl.Items[1].Selected = PolicyXslDestination.NotifyManagers;
        }
        if (isUiUsersVisible)
        {
            this.m_notificationsSelectionControl.Items[2].Selected = PolicyXslDestination.NotifyAlertedMembers;
        }

        m_checkboxAlertRepeat.Checked = PolicyXslDestination.ReIterate;
        // The count is shown only while repetition is on and the count is positive; otherwise the
        // box is empty.
        m_txtRepeatMaxIterations.Text = (PolicyXslDestination.ReIterate && PolicyXslDestination.MaxReIterations > 0 ? PolicyXslDestination.MaxReIterations.ToString() : "");
        m_chkRepeatNotificationChannel.Checked = PolicyXslDestination.RepeatChannelWithinAckTimeLimit;
        m_chkUseNagChannel.Checked = PolicyXslDestination.UseNagChannel;
        m_chkIgnoreFloodProtection.Checked = PolicyXslDestination.IgnoreUserFloodProtection;

        int checkValue = PolicyXslDestination.AcknowledgementTimeout;
        // -1 means unset, so the text stays empty and the watermark with the global default shows
        // instead.
        if (checkValue == -1)
            this.m_txtUserAckTimeout.Text = "";
        else
            this.m_txtUserAckTimeout.Text = checkValue.ToString();

        checkValue = PolicyXslDestination.EscalationDelay;
        if (checkValue == -1)
            this.m_txtEscInterval.Text = "";
        else
            this.m_txtEscInterval.Text = checkValue.ToString();

        // Stored -1 shows "0" and leaves BroadcastRequirementValueSet null so the global default
        // can replace it; any other value, e.g. 75 percent, shows "75" and records 75 so defaults
        // do not overwrite it.
        this.BroadcastRequirementValueSet = null;
        if (PolicyXslDestination.WorkflowType == RecipientTypes.broadcast || PolicyXslDestination.WorkflowType == RecipientTypes.CloudTeam || PolicyXslDestination.WorkflowType == RecipientTypes.SubscriptionFeed)
        {
            if ((PolicyXslDestination.BroadcastOptions & EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) == 0)
            {
                int nBroadcastRequirementValue = 0;
                if (PolicyXslDestination.BroadcastPercentages != -1)
                {
                    nBroadcastRequirementValue = PolicyXslDestination.BroadcastPercentages;
                    this.BroadcastRequirementValueSet = nBroadcastRequirementValue;
                }
                m_txtBroadcastRequirement.Text = nBroadcastRequirementValue.ToString();
                m_ddBroadcastRequirement.SelectedValue = ((int)BroadcastRequirements.Percentage).ToString();
                this.BroadcastRequirementTypeSet = BroadcastRequirements.Percentage;
            }
            else
            {
                int nBroadcastRequirementValue = 0;
                if (PolicyXslDestination.BroadcastTotalNumber != -1)
                {
                    nBroadcastRequirementValue = PolicyXslDestination.BroadcastTotalNumber;
                    BroadcastRequirementValueSet = nBroadcastRequirementValue;
                }
                m_txtBroadcastRequirement.Text = nBroadcastRequirementValue.ToString();
                m_ddBroadcastRequirement.SelectedValue = ((int)BroadcastRequirements.TotalNumber).ToString();
                this.BroadcastRequirementTypeSet = BroadcastRequirements.TotalNumber;
            }
        }

        //JALROLIO cloud team:  Set category
        if (PolicyXslDestination.WorkflowType == RecipientTypes.jalrolio)
        {
            m_txtSignlCategory.Text = PolicyXslDestination.SignlCategory;
        }
    }

    /// <summary>
    /// A destination with no stored value counts as found; otherwise a failed lookup marks the
    /// selector invalid with a message, and the outcome is kept in SelectedAlertDestinationValid.
    /// </summary>
    private void FromXsl_SetAlertDestination(PolicyXSLMetaData policyXsl, PolicyXSLMetaDataDestination policyXslDestination)
    {
        bool destinationFound = policyXslDestination.Destination == null || PolicyUIManager.FromXsl_SetAlertDestination(this.m_alertDestinationSelectionControl, policyXsl, this.PolicyXslDestination);
        if (!destinationFound)
        {
            PolicyUIManager.SetInvalidAccount(this.m_alertDestinationSelectionControl, this.PolicyXslDestination?.Destination, Resources.StringTable.POLICY_SELECT_VALID_DESTINATION);
        }

        SelectedAlertDestinationValid = destinationFound;
    }
    #endregion

    /// <summary>
    /// Null or non-positive intervals show only the global label; 1 uses the singular minute format
    /// and any other value the plural, e.g. 5 gives the global label followed by the formatted five
    /// minutes in brackets.
    /// </summary>
    private string GetWatermarkText(int? iInterval)
    {
        if (!iInterval.HasValue || (iInterval.HasValue && iInterval.Value <= 0))
            return Resources.StringTable.ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL;

        String strIntervalValue;
        if (iInterval.Value == 1)
            strIntervalValue = String.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT_ONE_2, 1);
        else
            strIntervalValue = String.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT_2, iInterval.Value);

        return String.Format("{0} ({1})", Resources.StringTable.ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL, strIntervalValue);
    }

    /// <summary>
    /// Appends the value with a unit marker, e.g. 50 as a Percentage gives " (50%)" and 3 as a
    /// TotalNumber gives " (3#)".
    /// </summary>
    private string GetBroadcastRequiredWatermarkText(int nNumber, BroadcastRequirements type)
    {
        string requirementType = String.Empty;
        if (type == BroadcastRequirements.Percentage)
        {
            requirementType = String.Format(" ({0}%)", nNumber);
        }
        else if (type == BroadcastRequirements.TotalNumber)
        {
            requirementType = String.Format(" ({0}#)", nNumber);
        }
        return String.Format("{0}{1}", Resources.StringTable.ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL, requirementType);
    }

    /// <summary>
    /// Skipped entirely while the server is suspended; building the lists during Init means they
    /// exist before view state and posted values are applied to them.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        if (this.ServerSuspended)
            return;
        m_txtUserAckTimeout_Watermark.WatermarkText = GetWatermarkText(AlertSettings.AcknowledgementTimeout);
        m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(AlertSettings.EscInterval);
        m_alertScriptValidator.ValidationGroup = ValidationGroup;
        m_validatorRepeatMaxIterations.ValidationGroup = ValidationGroup;

        this.InitControls();
    }

    /// <summary>
    /// Normalises the procedure for the current destination first, so the workflow and channel
    /// lists are filled for the procedure that will apply.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.ServerSuspended)
            return;
        PolicyProcedures proc = GetApplicablePolicyProcedure(this.SelectedPolicyProcedure, this.SelectedPolicyDestinationAddressType, this.SelectedDestinationParamType);
        this.InitControls(this.SelectedPolicyAlertType, proc, this.SelectedProvider);
    }

    /// <summary>
    /// Order matters: the procedure is corrected before the lists are filled and selected,
    /// SetVisibility runs before the channel calls because they read m_trChannel.Visible, and
    /// defaults and labels are applied last, once every selection has been corrected.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (this.ServerSuspended)
            return;

        var actlicenseTenantType = this.AssociatedPage == Pages.Callouts ? EntityTypes.Callout : EntityTypes.Policy;
        // The tenant IDs restrict which channels SetChannelsVisibility offers.
        var tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(this.Session, actlicenseTenantType)?.ToArray();

        PolicyProcedures procedure = GetApplicablePolicyProcedure(this.SelectedPolicyProcedure, this.SelectedPolicyDestinationAddressType, this.SelectedDestinationParamType);

        this.InitControls(this.SelectedPolicyAlertType, procedure, this.SelectedProvider);
        this.ChangeProcedureSelection(procedure.ToString());

        SetTableTitle();

        SetVisibility();
        // The first flag is true only for the Address procedure, which gets its own channel set.
        PolicyUIManager.SetChannelsVisibility(this.m_channelSelectionControl, this.m_trChannel.Visible && this.SelectedPolicyProcedure == PolicyProcedures.Address, m_trChannel.Visible, OnlyBasicMessagesAllowed, tenantIDs, this.DisallowedNotificationChannelMediaTypes);
        PolicyUIManager.CorrectNotificationChannelsSelection(this.m_channelSelectionControl, this.m_trChannel.Visible && this.SelectedPolicyProcedure == PolicyProcedures.Address, m_trChannel.Visible);

        m_titelAlertOptions.Visible = this.ShowTableTitle;
        m_trPropertyValue.Visible = this.ShowPropertyValuesHeader;
        this.UpdateSelectedProcedure();
        this.UpdateAlertingTime();
        this.UpdateEscalateToManager();
        this.SetDefaultControlValues();
        this.SetDefaultLabels();
    }

    [System.Diagnostics.Conditional("DEBUGOPTIONS")]
    void DebugOptions(string strAction)
    {
    }

    #region Public Methods

    /// <summary>
    /// Warns through SetHeader when the selector's current value is no longer among its items, as
    /// after a provider change removes that parameter.
    /// </summary>
    public void CheckAvailableParameters(DropDownAccountSelector.DropDownAccountSelector selector)
    {
        if (selector.FindListItem(null, selector.SelectedValue) == null)
        {
            if (this.SetHeader != null)
                this.SetHeader(Resources.StringTable.ALERT_POLICY_EVENT_PROVIDER_CHANGED_WARNING, HeaderTypes.Warning);
        }
    }

    /// <summary>
    /// Only Default alerts need a destination; the validator's IsValid is set so its message
    /// renders, and the result is returned to the caller.
    /// </summary>
    public bool ValidateDestination()
    {
        if (SelectedPolicyAlertType == PolicyAlertTypes.Default)
        {
            m_validatorValidDestination.IsValid = !string.IsNullOrEmpty(this.m_alertDestinationSelectionControl.SelectedValue);
        }
        else
            m_validatorValidDestination.IsValid = true;
        return m_validatorValidDestination.IsValid;
    }

    /// <summary>
    /// Both handlers defer to the shared required-value checks only when a repetition count is
    /// required.
    /// </summary>
    protected void m_validatorRepeatMaxIterations_ServerValidate(object sender, ServerValidateEventArgs e)
    {
        if (ReiterationCountRequired)
            ValidationManager.RequiredValue_ServerValidate(sender, e);
    }

    protected void m_validatorRepeatMaxIterations_PreRender(object sender, EventArgs e)
    {
        if (ReiterationCountRequired)
            ValidationManager.RequiredValue_PreRender(sender, e);
    }

    /// <summary>
    /// Expects GetSelectedProvider to return a provider, since its type is read directly; rebuilds
    /// the destination list, warns about missing parameters, gives the originator a default, and
    /// recomputes severity for the new provider.
    /// </summary>
    public void NotifyOnEventProviderChanged()
    {
        //set query cache id to: alert policy destination ? policy id : callout destination ? callout id : others ? null;
        int? queryCacheId = this.SelectedProvider.ProviderType == EventProviderTypes.EmergencyCallouts ? this.CalloutId : this.Policy?.ID;
        PolicyUIManager.InitControls_Adress_ClearEventParameters(this.m_alertDestinationSelectionControl);
        PolicyUIManager.InitControls_Address_Destination(this.m_alertDestinationSelectionControl, this.SelectedProvider, this.SelectedEventTypeId, queryCacheId);

        if (this.m_alertDestinationSelectionControl.ChildItemsCreated)
            this.m_alertDestinationSelectionControl.RecreateChildControls();

        if (this.m_alertDestinationSelectionControl.SelectedItemType == DropDownAccountSelector.TreeListItem.AccountType.Param)
        {
            this.CheckAvailableParameters(this.m_alertDestinationSelectionControl);
        }
        if (this.m_originatorSelector.SelectedItemType == DropDownAccountSelector.TreeListItem.AccountType.Param)
        {
            this.CheckAvailableParameters(this.m_originatorSelector);
        }

        //Now we need to select something for otherwise the Notification won't work, but we need to look what kind of event source we have!
        if (this.SelectedProvider != null && (this.m_originatorSelector.SelectedItem == null || String.IsNullOrEmpty(this.m_originatorSelector.SelectedItem.Text)))
        {
            // E-mail providers default to the message's From header; other providers get an empty
            // placeholder item.
            if (this.SelectedProvider.ProviderType == EventProviderTypes.EMail)
            {
                this.m_originatorSelector.SelectedValue = "mm_message/mm_header/@from";
            }
            else
            {
                this.m_originatorSelector.SelectedItem = new DropDownAccountSelector.TreeListItem(Resources.StringTable.ALERT_POLICY_OPTIONS_ORIGINATOR_EMPTY, "", true, this.m_originatorSelector.ImageUrlEmptyValue, DropDownAccountSelector.TreeListItem.AccountType.Unknown);
            }
        }

        //Get Default Severity, and if you can change it.
        if (this.PolicyXsl != null)
        {
            // A stored UseFromEvent is replaced by the priority-based severity when the new
            // provider lacks event severity.
            var severity = this.PolicyXslDestination.AlertSeverity;
            if (severity == AlertSeverities.UseFromEvent && (this.SelectedProvider == null || (this.SelectedProvider.ProviderOptions & EventProviderOptions.EventSeveritySupported) == 0))
            {
                severity = EnumHelper.ParseToEnum<AlertSeverities>((int?)(int)this.PolicyXslDestination.NotificationPriority, AlertSeverities.Major);
            }

            this.m_severitySelectionControl.SelectedValue = ((int)severity).ToString();
        }
    }

    public void NotifyOnAccountParameterDialogCompletedForDestination(DropDownAccountSelector.TreeListItem.EventParameterComposition composition)
    {
        this.NotifyOnAccountParameterDialogCompleted(m_alertDestinationSelectionControl.ID, composition);
    }

    /// <summary>
    /// Routes a finished parameter composition to the matching selector by ID; an ID that matches
    /// neither selector is ignored.
    /// </summary>
    public void NotifyOnAccountParameterDialogCompleted(string strAccountSelectorID, DropDownAccountSelector.TreeListItem.EventParameterComposition composition)
    {
        if (strAccountSelectorID.Equals(this.m_alertDestinationSelectionControl.ID))
        {
            this.m_alertDestinationSelectionControl.SetSelectedItemComposition(composition);
        }
        else if (strAccountSelectorID.Equals(this.m_originatorSelector.ID))
        {
            this.m_originatorSelector.SetSelectedItemComposition(composition);
        }
    }

    public void NotifyToggleShowMore()
    {
    }

    /// <summary>
    /// Shows "header (name)" with the name limited to 40 characters; an empty or missing name
    /// leaves the title unchanged.
    /// </summary>
    private void SetTableTitle()
    {
        string name = string.Empty;
        if (GetPolicyName != null)
        {
            name = GetPolicyName();
        }

        if (!string.IsNullOrEmpty(name))
        {
            string policyName = "{0} ({1})";
            StringFormatter.EnforceTextLength(ref name, 40, true);
            m_titelAlertOptions.Text = String.Format(policyName, Resources.StringTable.ALERT_POLICY_HEADER_ALERTOPTIONS, name);
        }
    }

    #endregion

    #region Interface

    /// <summary>
    /// Gives each popup a fallback selection when nothing visible is selected; a user destination
    /// forces the User procedure, priority falls back to Normal and severity to DefaultSeverity.
    /// </summary>
    private void SetDefaultControlValues()
    {
        this.m_alertTypeSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();

        if (this.m_alertDestinationSelectionControl.SelectedItem != null && this.m_alertDestinationSelectionControl.SelectedItem.Type.Equals(PolicyAddressTypes.user.ToString()))
        {
            m_procedureSelectionControl.SelectedValue = PolicyProcedures.User.ToString();
        }

        this.m_workflowSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();
        this.m_prioritySelectionControl.DefaultSelectedItemIfUnselectedOrInvisible(((int)NotificationPriorities.Normal).ToString());

        this.m_severitySelectionControl.DefaultSelectedItemIfUnselectedOrInvisible(((int)this.DefaultSeverity).ToString());
        this.m_channelSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();
    }

    private void SetDefaultBroadcastPercent()
    {
        SetDefaultBroadcastPercent(this.SelectedPolicyAlertType, this.SelectedPolicyProcedure, this.SelectedWorkflow);
    }

    /// <summary>
    /// Fills the threshold from global settings only while BroadcastRequirementValueSet is null:
    /// feeds use the delivery minimum, broadcasts use the acknowledgement minimum for WaitForAll
    /// and the delivery minimum otherwise, e.g. a 60 percent acknowledgement setting gives text
    /// "60" and type "0".
    /// </summary>
    private void SetDefaultBroadcastPercent(PolicyAlertTypes policyType, PolicyProcedures policyProcedure, WorkflowActions workflow)
    {
        if (policyType == PolicyAlertTypes.Default)
        {
            if (SelectedPolicyDestinationAddressType == PolicyAddressTypes.feed || policyProcedure == PolicyProcedures.Feed)
            {
                if (BroadcastRequirementValueSet != null)
                    return;
                if (AlertSettings.FeedMinRequiredDeliveries != null)
                {
                    m_txtBroadcastRequirement.Text = AlertSettings.FeedMinRequiredDeliveries.Value.ToString();
                    m_ddBroadcastRequirement.SelectedValue = (AlertSettings.FeedMinRequiredDeliveriesType == BroadcastRequirements.Percentage) ? "0" : "1";
                }
            }
            else if (policyProcedure == PolicyProcedures.Broadcast)
            {
                if (BroadcastRequirementValueSet != null)
                    return;
                if (workflow == WorkflowActions.WaitForAll &&
                    AlertSettings.BroadcastMinRequiredAcknowledgements != null)
                {
                    m_txtBroadcastRequirement.Text = AlertSettings.BroadcastMinRequiredAcknowledgements.Value.ToString();
                    m_ddBroadcastRequirement.SelectedValue = (AlertSettings.BroadcastMinRequiredAcknowledgementsType == BroadcastRequirements.Percentage) ? "0" : "1";
                }
                else if (workflow != WorkflowActions.WaitForAll &&
                    AlertSettings.BroadcastMinRequiredDeliveries != null)
                {
                    m_txtBroadcastRequirement.Text = AlertSettings.BroadcastMinRequiredDeliveries.Value.ToString();
                    m_ddBroadcastRequirement.SelectedValue = (AlertSettings.BroadcastMinRequiredDeliveriesType == BroadcastRequirements.Percentage) ? "0" : "1";
                }
            }
        }
    }

    /// <summary>
    /// Labels the threshold fields for feeds or broadcasts, and switches the escalation interval
    /// label and watermark when the channel value is "FF"; broadcast workflows other than
    /// NotSpecified and WaitForAll keep the previous label.
    /// </summary>
    private void SetDefaultLabels()
    {
        if (this.SelectedPolicyAlertType == PolicyAlertTypes.Default)
        {
            var procedure = SelectedPolicyProcedure;
            if (SelectedPolicyDestinationAddressType == PolicyAddressTypes.feed || procedure == PolicyProcedures.Feed)
            {
                m_lblBroadcastRequirement.Text = Resources.StringTable.ALERT_POLICY_OPTIONS_FEED_REQUIRED_DELIVERY;
                m_ddBroadcastRequirement.Items[0].Text = Resources.StringTable.ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_PERCENT;
                m_ddBroadcastRequirement.Items[1].Text = Resources.StringTable.ALERT_POLICY_OPTIONS_FEED_REQUIRED_TYPE_TOTAL_NUMBER;
            }
            else if (procedure == PolicyProcedures.Broadcast)
            {
                if (SelectedWorkflow == WorkflowActions.NotSpecified)
                    m_lblBroadcastRequirement.Text = Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_DELIVERY;
                else if (SelectedWorkflow == WorkflowActions.WaitForAll)
                    m_lblBroadcastRequirement.Text = Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_ACK;
                m_ddBroadcastRequirement.Items[0].Text = Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_PERCENT;
                m_ddBroadcastRequirement.Items[1].Text = Resources.StringTable.ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_TOTAL_NUMBER;
            }

            m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(AlertSettings.NotificationDeliveryTimeout);

            if (!string.IsNullOrEmpty(m_channelSelectionControl.SelectedValue) && m_channelSelectionControl.SelectedValue.Equals("FF"))
            {
                m_lblEscInterval.Text = Resources.StringTable.ALERT_POLICY_OPTIONS_ESC_TIMEOUT_FF;
                m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(AlertSettings.EscInterval);
            }
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Sets the procedure and runs the same steps a user change triggers, then syncs the
    /// requirement type and value from the dropdown and text box.
    /// </summary>
    public void ChangeProcedureSelection(string strSelectedValue)
    {
        this.m_procedureSelectionControl.SelectedValue = strSelectedValue;
        this.m_procedureSelectionControl_ValueChanged(this.m_procedureSelectionControl, null);

        SetDefaultBroadcastPercent();
        m_ddBroadcastRequirement_SelectedIndexChanged(null, EventArgs.Empty);
    }

    protected void m_procedureSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        SetDefaultBroadcastPercent();
    }

    /// <summary>
    /// Applies the stored composition, provider and HTML manager only when some values are stored.
    /// </summary>
    protected void m_compDestinationBasic_PreRender(object sender, EventArgs e)
    {
        if (DestinationBasicValues.Count > 0)
        {
            CompositionControl control = sender as CompositionControl;
            ICompositionHTMLManager manager = new CompositionHTMLManager();
            control.CompositionContent = DestinationBasicValues;
            m_compDestinationBasic.IgnoreNewLines = true;
            if (GetSelectedProvider != null)
            {
                m_compDestinationBasic.Provider = GetSelectedProvider();
            }
            else
                m_compDestinationBasic.Provider = null;

            m_compDestinationBasic.HTMLManager = manager;
        }
    }

    protected void m_compDestinationBasic_ContentChanged(object sender, EventArgs e)
    {
        DestinationBasicValues = (sender as CompositionControl).CompositionContent;
    }

    /// <summary>
    /// Sets FieldIndex to each position whose part matches the clicked parameter and raises
    /// ParameterClicked once per match, so a parameter used twice is reported twice.
    /// </summary>
    protected void m_compDestinationBasic_ParameterClick(object sender, CompositionParameterClickEventArgs e)
    {
        CompositionControl control = sender as CompositionControl;
        for (int i = 0; i < control.CompositionContent.Count; i++)
        {
            if (control.CompositionContent[i].Parameter == e.Parameter)
            {
                e.Parameter.FieldIndex = i;
                if (ParameterClicked != null)
                {
                    ParameterClicked(sender, e);
                }
            }
        }
    }

    protected void AlertOptions_ShowingMoreToggles(object sender, EventArgs e)
    {
        NotifyToggleShowMore();
    }

    /// <summary>
    /// Unknown values are treated as Default.
    /// </summary>
    protected void AlertTypeSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        PolicyAlertTypes alertType = EnumHelper.ParseToEnum<PolicyAlertTypes>(e.NewValue, PolicyAlertTypes.Default);
        SetEnabledState(alertType);
    }

    /// <summary>
    /// Expects a selected item; user destinations switch to the User procedure, while moving away
    /// from Address or User falls back to Escalation, and an unselected workflow takes its first
    /// item.
    /// </summary>
    protected void AccountSelector_SelectionChanged(object sender, EventArgs e)
    {
        if (sender == this.m_alertDestinationSelectionControl)
        {
            if (m_alertDestinationSelectionControl.SelectedItem.Type.Equals(PolicyAddressTypes.user.ToString()))
            {
                m_procedureSelectionControl.SelectedValue = PolicyProcedures.User.ToString();
            }
            else if (m_procedureSelectionControl.SelectedValue == PolicyProcedures.Address.ToString() || m_procedureSelectionControl.SelectedValue == PolicyProcedures.User.ToString())
            {
                m_procedureSelectionControl.SelectedValue = PolicyProcedures.Escalation.ToString();
            }

            if (m_workflowSelectionControl.SelectedIndex == -1)
                m_workflowSelectionControl.SelectedIndex = 0;

            SelectedAlertDestinationValid = true;
        }
    }

    protected void AccountSelector_EventParameterEdit(object sender, EventArgs e)
    {
        if (AccountParameterEdit != null)
        {
            AccountParameterEdit(m_alertDestinationSelectionControl);
        }
    }

    protected void OriginatorSelector_EventParameterEdit(object sender, EventArgs e)
    {
        if (AccountParameterEdit != null)
        {
            AccountParameterEdit(m_originatorSelector);
        }
    }

    /// <summary>
    /// Team and schedule parameters only support Broadcast, Escalation and OnCall, so any other
    /// procedure falls back to Escalation before the follow-up corrections; e is null when the
    /// SelectedDestinationParamType setter calls it.
    /// </summary>
    protected void m_popupDestinationType_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        if (this.SelectedDestinationParamType == DestinationParamTypes.Team || this.SelectedDestinationParamType == DestinationParamTypes.Schedule)
        {
            if (this.SelectedPolicyProcedure != PolicyProcedures.Broadcast && this.SelectedPolicyProcedure != PolicyProcedures.Escalation && this.SelectedPolicyProcedure != PolicyProcedures.OnCall)
                m_procedureSelectionControl.SelectedValue = PolicyProcedures.Escalation.ToString();
        }

        this.UpdateSelectedProcedure();
        this.UpdateAlertingTime();
        this.UpdateEscalateToManager();
    }

    protected void m_alertingTimeSelection_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        // Lets SetVisibility show the missing-business-hours warning for this change.
        m_bAlertingTimeSelection_ValueChanged = true;
        this.UpdateSelectedProcedure();
        this.UpdateAlertingTime();
        this.UpdateEscalateToManager();
    }

    /// <summary>
    /// CloudTeam addresses, or parameters of CloudTeam type, force CloudTeam; parameter types
    /// CustomAddress, User and Feed map to Address, User and Feed; a CloudTeam procedure left over
    /// from another address type falls back by address type, e.g. a team address gives Escalation;
    /// all other cases keep the selection.
    /// </summary>
    private PolicyProcedures GetApplicablePolicyProcedure(PolicyProcedures selectedPolicyProcedure, PolicyAddressTypes addressType, DestinationParamTypes destParamType)
    {
        var isCloudTeam = addressType == PolicyAddressTypes.cloudteam
                            || (addressType == PolicyAddressTypes.param && destParamType == DestinationParamTypes.CloudTeam);

        if (isCloudTeam)
        {
            return PolicyProcedures.CloudTeam;
        }

        if (addressType == PolicyAddressTypes.param)
        {
            if (destParamType == DestinationParamTypes.CustomAddress)
            {
                return PolicyProcedures.Address;
            }
            else if (destParamType == DestinationParamTypes.User)
            {
                return PolicyProcedures.User;
            }
            else if (destParamType == DestinationParamTypes.Feed)
            {
                return PolicyProcedures.Feed;
            }
            else if (destParamType == DestinationParamTypes.CloudTeam)
            {
                return PolicyProcedures.CloudTeam;
            }
        }
        else if (selectedPolicyProcedure == PolicyProcedures.CloudTeam && !isCloudTeam)
        {
            if (addressType == PolicyAddressTypes.user)
            {
                return PolicyProcedures.User;
            }
            else if (addressType == PolicyAddressTypes.feed)
            {
                return PolicyProcedures.Feed;
            }
            else if (addressType == PolicyAddressTypes.team || addressType == PolicyAddressTypes.schedule)
            {
                return PolicyProcedures.Escalation;
            }
            else if (addressType == PolicyAddressTypes.param)
            {
                if (destParamType == DestinationParamTypes.Team || destParamType == DestinationParamTypes.Schedule)
                {
                    return PolicyProcedures.Escalation;
                }
            }
        }

        return selectedPolicyProcedure;
    }

    /// <summary>
    /// Schedule with OnCall gives OnCall; a field that does not apply gives Always; the OnCall
    /// procedure turns Always into OnCall, and Escalation or Broadcast turn OnCall into Always; any
    /// other value is kept.
    /// </summary>
    private EAAlertingTimes GetApplicableAlertingTimes(PolicyAddressTypes addressType, PolicyProcedures selectedPolicyProcedure, EAAlertingTimes selectedAlertingTime)
    {
        if (addressType == PolicyAddressTypes.schedule && selectedPolicyProcedure == PolicyProcedures.OnCall)
        {
            return EAAlertingTimes.OnCall;
        }

        if (!PolicyUIManager.IsAlertingTimesFieldApplicable(this.SelectedPolicyAlertType, this.SelectedDestinationAccountType, this.SelectedDestinationParamType, selectedPolicyProcedure))
        {
            return EAAlertingTimes.Always;
        }

        if(selectedPolicyProcedure == PolicyProcedures.OnCall && selectedAlertingTime == EAAlertingTimes.Always)
        {
            return EAAlertingTimes.OnCall;
        }
        if ((selectedPolicyProcedure == PolicyProcedures.Escalation || selectedPolicyProcedure == PolicyProcedures.Broadcast) )
        {
            if( selectedAlertingTime == EAAlertingTimes.OnCall)
            {
                return EAAlertingTimes.Always;
            }
        }

        return selectedAlertingTime;
    }

    private void UpdateAlertingTime()
    {
        // Reads the popup directly because SelectedAlertingTime reports Always for Custom alerts.
        var eAlertingTimes = EnumHelper.ParseToEnum(m_alertingTimeSelection.SelectedValue, EAAlertingTimes.Always);
        eAlertingTimes = GetApplicableAlertingTimes(this.SelectedPolicyDestinationAddressType, this.SelectedPolicyProcedure, eAlertingTimes);
        this.SetSelectedAlertingTime(eAlertingTimes);
    }

    private void UpdateSelectedProcedure()
    {
        var selectedPolicyProcedure = GetApplicablePolicyProcedure(this.SelectedPolicyProcedure, this.SelectedPolicyDestinationAddressType, this.SelectedDestinationParamType);
        this.ChangeProcedureSelection(selectedPolicyProcedure.ToString());
    }

    /// <summary>
    /// Re-applies the checkbox's current state through SetEscalateToManager.
    /// </summary>
    private void UpdateEscalateToManager()
    {
        SetEscalateToManager(this.m_checkboxEscalateToManager.Checked);
    }

    /// <summary>
    /// Resets the labels and tooltips first so stale descriptions do not remain; for Default alerts
    /// to a team with an Announcement or on-call time, it shows that team's business-hours and
    /// on-call descriptions, each cut to 90 characters; it also overrides the row visibility set
    /// earlier in SetVisibility.
    /// </summary>
    private void SetAlertingTimesTextAndVisibility(bool bShowWarningIfNoBusinessHoursDefined)
    {
        bool bShowingMore = this.ShowingMore;

        PolicyAlertTypes policyType = this.SelectedPolicyAlertType;
        var destinationType = this.SelectedDestinationAccountType;
        var parameterType = this.SelectedDestinationParamType;
        PolicyProcedures policyProcedure = this.SelectedPolicyProcedure;
        
        int? btoId = null;
        if (policyType == PolicyAlertTypes.Default && destinationType == DropDownAccountSelector.TreeListItem.AccountType.Team)
        {
            // The team ID is looked up from the selected value and the recipient type, so the
            // descriptions and warning refer to that team.
            btoId = PolicyManager.GetDestinationID(this.m_alertDestinationSelectionControl.SelectedValue, PolicyManager.ConvertToRecipientType(this.SelectedPolicyDestinationAddressType, this.SelectedPolicyProcedure, EABroadcastOptions.None, this.SelectedDestinationParamType));
        }

        this.m_trAlertTime.Visible = PolicyUIManager.IsAlertingTimesFieldVisible(policyType, destinationType, parameterType, policyProcedure, bShowingMore);
        // When the correction changed the selection, it is written back through
        // SetSelectedAlertingTime.
        if (PolicyUIManager.SetAlertingTimesVisibilityAndCorrectSelection(policyType, destinationType, parameterType, m_alertingTimeSelection, policyProcedure, bShowingMore, true))
        {
            this.SetSelectedAlertingTime(this.SelectedAlertingTime);
        }

        EAAlertingTimes? actAlertingTime = this.SelectedAlertingTime;

        m_lblTimesProcedure.CssClass = m_lblTimes.CssClass = "Times";
        m_lblTimes.Text = "";
        m_alertingTimeSelection.Items[1].ToolTip = "";
        m_alertingTimeSelection.Items[2].ToolTip = "";
        bool bVisibleTimes = false, bVisibleTimesProcedure = false;
        if (policyType == PolicyAlertTypes.Default && SelectedDestinationAccountType == DropDownAccountSelector.TreeListItem.AccountType.Team && (actAlertingTime == EAAlertingTimes.Announcement || actAlertingTime == EAAlertingTimes.OnCall || actAlertingTime == EAAlertingTimes.OnCallIfAssignmentExists))
        {
            if (btoId != null)
            {
                var actReferenceDescription = TeamManager.GetBusinessHoursSummaryById(btoId.Value);
                var actOOODescription = TeamManager.GetOnCallTimesDescriptionById(btoId.Value);
                // Warns only when item 1 is selected and the team has no business hours defined.
                if (bShowWarningIfNoBusinessHoursDefined && this.m_alertingTimeSelection.SelectedIndex == 1 && !TeamManager.AreBusinessHoursDefined(btoId.Value))
                {
                    m_header.SetHeader(Resources.StringTable.ALERT_POLICY_NO_BUSINESS_HOURS_DEFINED, HeaderTypes.Warning);
                }
                this.m_alertingTimeSelection.Items[1].ToolTip = actReferenceDescription;
                this.m_alertingTimeSelection.Items[2].ToolTip = actOOODescription;

                if (actAlertingTime == EAAlertingTimes.OnCallIfAssignmentExists)
                {
                    var actOutsideBusinessHoursDescription = TeamManager.GetOutsideofBusinessHoursSummaryById(btoId.Value);
                    m_lblTimes.ToolTip = actOutsideBusinessHoursDescription;
                    m_lblTimes.Text = StringFormatter.ToMaxLengthStringCutRear(actOutsideBusinessHoursDescription, 90);
                    bVisibleTimes = !string.IsNullOrEmpty(actOutsideBusinessHoursDescription);
                }
                else if (actAlertingTime == EAAlertingTimes.Announcement)
                {
                    m_lblTimes.ToolTip = actReferenceDescription;
                    m_lblTimes.Text = StringFormatter.ToMaxLengthStringCutRear(actReferenceDescription, 90);
                    bVisibleTimes = !string.IsNullOrEmpty(actReferenceDescription);
                }
                else if (actAlertingTime == EAAlertingTimes.OnCall)
                {
                    m_lblTimes.ToolTip = actOOODescription;
                    m_lblTimes.Text = StringFormatter.ToMaxLengthStringCutRear(actOOODescription, 90);
                    bVisibleTimes = !string.IsNullOrEmpty(actOOODescription);
                }

                m_lblTimesProcedure.ToolTip = actOOODescription;
                m_lblTimesProcedure.Text = StringFormatter.ToMaxLengthStringCutRear(actOOODescription, 90);
                bVisibleTimesProcedure = !string.IsNullOrEmpty(actOOODescription);
            }
        }
        this.m_divTimes.Visible = bVisibleTimes;
        // The procedure label is shown only for the OnCall procedure and only when a description
        // exists.
        this.m_divTimesProcedure.Visible = this.SelectedPolicyProcedure == PolicyProcedures.OnCall & bVisibleTimesProcedure;
    }

    /// <summary>
    /// Broadcast defaults depend on the workflow, so they are recomputed and the requirement type
    /// is synced.
    /// </summary>
    protected void m_workflowSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        SetDefaultBroadcastPercent();
        m_ddBroadcastRequirement_SelectedIndexChanged(null, EventArgs.Empty);
    }

    protected void m_workflowSelectionControl_PostBackRaised(object sender, EventArgs e)
    {
    }

    protected void m_channelSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        this.NotificationChannelChanged?.Invoke(sender, e);
    }

    protected void m_channelSelectionControl_PostBackRaised(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// In Percentage mode values above 100 are clamped, e.g. "150" becomes 100 and the text "100";
    /// empty or non-numeric text stores null, so defaults may fill it again, and TotalNumber values
    /// are not clamped.
    /// </summary>
    protected void m_txtBroadcastRequirement_ValueChanged(object sender, EventArgs e)
    {
        var requirement = this.SelectedBroadcastRequirementValue;

        if (this.BroadcastRequirementTypeSet == BroadcastRequirements.Percentage)
        {
            if (requirement > 100)
            {
                requirement = 100;
                this.m_txtBroadcastRequirement.Text = "100";
            }
        }

        this.BroadcastRequirementValueSet = requirement;
    }

    /// <summary>
    /// Records the new type and, when switching to Percentage, clamps the text to 100; the stored
    /// value is then re-read from the text, so a total of 250 switched to percent ends as 100, and
    /// empty text stores null.
    /// </summary>
    protected void m_ddBroadcastRequirement_SelectedIndexChanged(object sender, EventArgs e)
    {
        BroadcastRequirements requirementType = EnumHelper.ParseToEnum(this.m_ddBroadcastRequirement.SelectedValue, BroadcastRequirements.Percentage);
        this.BroadcastRequirementTypeSet = requirementType;

        if (requirementType == BroadcastRequirements.Percentage)
        {
            if (this.BroadcastRequirementValueSet > 100)
            {
                this.BroadcastRequirementValueSet = 100;
                this.m_txtBroadcastRequirement.Text = "100";
            }
        }

        this.BroadcastRequirementValueSet = this.SelectedBroadcastRequirementValue;
    }

    /// <summary>
    /// Raises the change handler with the old and new values so the host's composition section
    /// follows the type.
    /// </summary>
    public void SetAlertType(PolicyAlertTypes alertType)
    {
        string oldValue = this.m_alertTypeSelectionControl.SelectedValue;
        string newValue = alertType.ToString();

        this.m_alertTypeSelectionControl.SelectedValue = newValue;
        AlertTypeSelectionControl_ValueChanged(this.m_alertTypeSelectionControl, new PopupControl.ValueChangedEventArgs(newValue, oldValue));
    }

    /// <summary>
    /// Reloads the script list first, then selects the given script so it can match a loaded item.
    /// </summary>
    public void SetAlertScript(string destinationScript)
    {
        string previousDestination = destinationScript;

        InitControls_Script();

        m_alertScriptSelectionControl.SelectedValue = previousDestination;
    }

    /// <summary>
    /// Runs the selection handler so the procedure and workflow follow the new destination;
    /// selectedItem must not be null because the handler reads its Type.
    /// </summary>
    public void SetAlertDestination(DropDownAccountSelector.TreeListItem selectedItem)
    {
        this.m_alertDestinationSelectionControl.SetSelectedItem(selectedItem);
        AccountSelector_SelectionChanged(this.m_alertDestinationSelectionControl, null);
    }

    /// <summary>
    /// Writes the enum's integer into the popup; for Custom alerts the SelectedAlertingTime getter
    /// still reports Always.
    /// </summary>
    public void SetSelectedAlertingTime(EAAlertingTimes nAlertingTime)
    {
        this.SelectedAlertingTime = nAlertingTime;
    }
    #endregion
}
