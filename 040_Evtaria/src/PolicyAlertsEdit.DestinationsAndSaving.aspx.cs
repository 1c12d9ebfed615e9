using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.SearchControl;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Tenants;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.UserMessages;
using EAPortal.Old_App_Code.Policies;
using Resources;
using DataAccessEA = Evtaria.DataAccess.EA;
using Evtaria.Web.UI.Controls.PopupSelection;
using EAPortal.WebRoot.controls.policy;
using Evtaria.DataAccess.EA.AccessControl;

public partial class pages_PolicyAlertsEdit : TabbedBasePage2, IPostBackEventHandler
{
    #region Nested Type: ActionBarButtons

    public enum ActionBarButtons
    {
        Cancel,
        Previous,
        Next,
        Save,
        SaveClose,
        DeleteThis,
        CopyThis
    } ;

    #endregion

    #region Nested Type: PeriodInterval

    private enum PeriodInterval
    {
        Seconds,
        Minutes,
        Hours
    } ;

    #endregion

    #region Nested Type: Tabs

    private enum Tabs
    {
        General,
        Conditions,
        Destinations,
        Composition,
        Actions,
        Ownership
    } ;

    #endregion

    #region Nested Type: PolicyTabs

    /// <summary>
    /// The page's tabs, in the order of the tab header's items and the multi view's views.
    /// </summary>
    private enum PolicyTabs
    {
        General,
        Conditions,
        Message,
        Notification,
        Execution,
        Ownership,
        StripConfigurations
    }

    #endregion

    #region Destinations

    #region Data binding

    /// <summary>
    /// Runs per grid row while binding; the row's data item must be a PolicyDestinationViewInfo,
    /// otherwise the cast yields null and the first property access throws.
    /// </summary>
    protected void m_txtAckTimeout_DataBinding(object sender, EventArgs e)
    {
        TextBox textBox = sender as TextBox;
        PolicyDestinationViewInfo destinationViewInfo = DataBinder.GetDataItem(textBox.NamingContainer) as PolicyDestinationViewInfo;

        // Hidden timeouts are also blanked, so a hidden box never posts back a stale value through
        // TextChanged.
        textBox.Visible = destinationViewInfo.ResponseTimeoutVisible;

        if (destinationViewInfo.ResponseTimeoutVisible)
        {
            textBox.Text = destinationViewInfo.ResponseTimeoutText;
        }
        else
        {
            textBox.Text = "";
        }
    }

    protected void m_txtAckTimeout_Watermark_DataBinding(object sender, EventArgs e)
    {
        TextBoxWatermarkExtender textBoxWatermark = sender as TextBoxWatermarkExtender;

        // With no policy-wide acknowledgement timeout the watermark is cleared, so an empty box
        // shows no default to fall back on.
        if (AlertSettings.AcknowledgementTimeout != null)
        {
            string strWatermark = StringTable.TIME_MINUTES_WATERMARK_DEFAULT;
            // A value of exactly 1 uses the singular string; for example 5 formats
            // TIME_MINUTES_WATERMARK_DEFAULT with 5.
            if (AlertSettings.AcknowledgementTimeout.Value == 1)
                strWatermark = string.Format(StringTable.TIME_MINUTES_WATERMARK_DEFAULT_ONE, 1);
            else
                strWatermark = string.Format(StringTable.TIME_MINUTES_WATERMARK_DEFAULT, AlertSettings.AcknowledgementTimeout.Value);
            textBoxWatermark.WatermarkText = strWatermark;
        }
        else
        {
            textBoxWatermark.WatermarkText = "";
        }
    }

    #endregion Data binding

    #region Actions

    /// <summary>
    /// An empty or blank entry stores -1; a non-integer shows an error header, restores the
    /// previous text and leaves the stored timeout unchanged.
    /// </summary>
    protected void m_txtAckTimeout_TextChanged(object sender, EventArgs e)
    {
        PolicyDestinationViewInfo destinationViewInfo = GetPolicyViewData(sender as Control);
        if (destinationViewInfo != null)
        {
            TextBox textBox = sender as TextBox;
            string strInput = textBox.Text.Trim();
            int iAckTimeout = -1;
            if (!string.IsNullOrEmpty(strInput))
            {
                int iTemp;
                if (int.TryParse(strInput, out iTemp) == false)
                {
                    m_header.SetHeader(string.Format(StringTable.CALLOUT_POLICY_TAB_ACK_INPUT_ERROR, strInput), HeaderTypes.Error);
                    textBox.Text = destinationViewInfo.ResponseTimeoutText;
                    return;
                }
                iAckTimeout = iTemp;
            }
            // The value is written into the destination data held by the view info, not into the
            // policy XSL; SetDestinationsToXsl has to run before it reaches the policy.
            destinationViewInfo.DestinationData.AcknowledgementTimeout = iAckTimeout;
        }
    }

    #endregion Actions

    #endregion Destinations

    #region Dialogs

    /// <summary>
    /// Dispatcher for dialog completions
    /// </summary>
    protected void m_policyAlertEditDialg_Completed(object sender, EventArgs e)
    {
        // Current grid edits are flushed into PolicyXsl before the dialog applies its changes, so
        // the dialog works on up-to-date data and grid edits are not lost.
        SetDestinationsToXsl(PolicyXsl);
        m_policyAlertEditDialog.UpdateXsl(PolicyXsl);
        PolicyXSLMetaDataDestination policyXslDestination = m_policyAlertEditDialog.GetPolicyXslDestination();
        List<PolicyDestinationViewInfo> destinationViewInfos = GetDestinationViewInfos(false);
        // Replaces the edited row in place by the dialog's DestinationIndex; the index must still
        // be valid for the stored list, or the assignment throws.
        destinationViewInfos[m_policyAlertEditDialog.DestinationIndex] = new PolicyDestinationViewInfo(m_gridViewPolicies, CurrentID, SelectedProvider, policyXslDestination);
        SetDestinationViewInfos(destinationViewInfos, false); //stow them into a persistent container
        m_gridViewPolicies.DataBind();
    }

    protected void m_policyAlertEditAccountParameterDialog_Completed(object sender, EventArgs e)
    {
        // Same flow as the edit dialog, except only the destination is updated and the grid is not
        // rebound here.
        SetDestinationsToXsl(PolicyXsl);
        m_policyAlertEditDialog.UpdateXslDestination(PolicyXsl);
        PolicyXSLMetaDataDestination policyXslDestination = m_policyAlertEditDialog.GetPolicyXslDestination();
        List<PolicyDestinationViewInfo> destinationViewInfos = GetDestinationViewInfos(false);
        destinationViewInfos[m_policyAlertEditDialog.DestinationIndex] = new PolicyDestinationViewInfo(m_gridViewPolicies, CurrentID, SelectedProvider, policyXslDestination);
        SetDestinationViewInfos(destinationViewInfos, false); //stow them into a persistent container
    }

    /// <summary>
    /// Dispatcher for dialog completions.
    /// </summary>
    protected void m_calloutAdHocSettingsDialog_Completed(object sender, EventArgs e)
    {
    }

    #endregion Dialogs

    #region talbe and content/button etc.

    /// <summary>
    /// add destination dialog completion implementation
    /// </summary>
    private void AddDestination(PolicyAddress destinationAddress)
    {
        // Builds a new destination with default settings from the chosen address and appends it to
        // the end of the list.
        PolicyXSLMetaDataDestination policyXslDestination = new PolicyXSLMetaDataDestination(PolicyXsl);
        RecipientTypes recipientType = RecipientTypes.Unknown;
        PolicyProcedures policyProcedure = PolicyProcedures.None;
        switch (destinationAddress.AddressType.Value)
        {
            case PolicyAddressTypes.user:
                recipientType = RecipientTypes.User;
                policyProcedure = PolicyProcedures.User;
                break;

            case PolicyAddressTypes.team:
                recipientType = RecipientTypes.Group;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            case PolicyAddressTypes.schedule:
                recipientType = RecipientTypes.SuperGroup;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            case PolicyAddressTypes.feed:
                recipientType = RecipientTypes.SubscriptionFeed;
                policyProcedure = PolicyProcedures.Feed;
                break;

            case PolicyAddressTypes.cloudteam:
                recipientType = RecipientTypes.CloudTeam;
                policyProcedure = PolicyProcedures.CloudTeam;
                break;

            // Parameter addresses are handled like teams, as escalation workflows.
            case PolicyAddressTypes.param:
                recipientType = RecipientTypes.Group;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            // Unlisted address types keep RecipientTypes.Unknown and PolicyProcedures.None.
            default:
                break;
        }

        policyXslDestination.WorkflowType = recipientType;

        policyXslDestination.AlertingTime = EAAlertingTimes.Always;
        policyXslDestination.SetDestination(PolicyManager.ConvertRecipientTypeToPolicyDestinationType(recipientType), destinationAddress);
        // A team whose name matches one of the reserved all-teams names, compared
        // case-insensitively, gets the fixed ID -2 and no lookup.
        if (destinationAddress.AddressType.Value == PolicyAddressTypes.team && TeamManager.ReservedNamesAllTeams.Any(s => s.Equals(destinationAddress.Address, StringComparison.InvariantCultureIgnoreCase)))
            policyXslDestination.DestinationID = -2;
        else
            policyXslDestination.DestinationID = PolicyManager.GetDestinationID(policyXslDestination.DestinationType, policyXslDestination.Destination.Value);


        // Cloud teams are routed to "Signl" with a resend workflow; every other procedure goes to
        // "FF" and stops.
        policyXslDestination.ServiceTo =  (policyProcedure == PolicyProcedures.CloudTeam) ? "Signl" : "FF";
        policyXslDestination.NotificationPriority = NotificationPriorities.Normal;
        policyXslDestination.AlertSeverity = AlertSeverities.Low;

        policyXslDestination.WorkflowAction = (policyProcedure == PolicyProcedures.CloudTeam) ? WorkflowActions.Resend : WorkflowActions.Stop;
        policyXslDestination.NotificationsOnAlertStatusChange = AlertSettings.NotifyOnAlertStatusChanges;
        // For two-way event sources the user recipient is always added to the status-change
        // notifications on top of the policy setting.
        if (EventProviderManager.EVENT_SOURCES_2WAY.Contains(SelectedProvider?.ProviderType))
            policyXslDestination.NotificationsOnAlertStatusChange |= EAAlertNotificationRecipientTypes.user;

        // -1 marks a timeout not set per destination, the same value an empty timeout box stores.
        policyXslDestination.AcknowledgementTimeout = -1;

        policyXslDestination.PolicyProcedure = policyProcedure;

        List<PolicyDestinationViewInfo> destinationViewInfos = GetDestinationViewInfos(false);

        policyXslDestination.EscalationDelay = -1;
		// No switch branch assigns Broadcast, so this branch is not reached from the cases above.
		if (policyProcedure==PolicyProcedures.Broadcast)
			policyXslDestination.SetBroadcastWorkflow(WorkflowActionsBroadcast.Resend, -1, EABroadcastOptions.All);

		// Order is 1-based; with three existing rows the new one gets 4.
		policyXslDestination.Order = destinationViewInfos.Count + 1;
        PolicyDestinationViewInfo destinationViewInfo = new PolicyDestinationViewInfo(m_gridViewPolicies, CurrentID, SelectedProvider, policyXslDestination);
        destinationViewInfos.Add(destinationViewInfo);
        SetDestinationViewInfos(destinationViewInfos, false);
    }

    /// <summary>
    /// Placeholder row flagged IsDummy, with DestinationID -1 and Order 0 so it sorts ahead of real
    /// destinations; unlike AddDestination it always sets the broadcast workflow.
    /// </summary>
    private PolicyDestinationViewInfo GetDummyDestination()
    {
        PolicyXSLMetaDataDestination policyXslDestination = new PolicyXSLMetaDataDestination(PolicyXsl);
        RecipientTypes recipientType = RecipientTypes.Unknown; //<--attention default type!         
        recipientType = RecipientTypes.Unknown;
        policyXslDestination.WorkflowType = recipientType;

        policyXslDestination.AlertingTime = EAAlertingTimes.Always;
        policyXslDestination.DestinationID = -1;
        policyXslDestination.ServiceTo = "FF";
        policyXslDestination.NotificationPriority = NotificationPriorities.Normal;
        policyXslDestination.AlertSeverity = AlertSeverities.Low;
        policyXslDestination.WorkflowAction = WorkflowActions.Stop;
        policyXslDestination.NotificationsOnAlertStatusChange = AlertSettings.NotifyOnAlertStatusChanges;
        if (EventProviderManager.EVENT_SOURCES_2WAY.Contains(SelectedProvider?.ProviderType))
            policyXslDestination.NotificationsOnAlertStatusChange |= EAAlertNotificationRecipientTypes.user;

        policyXslDestination.AcknowledgementTimeout = -1;

        policyXslDestination.PolicyProcedure = PolicyProcedures.User;

        policyXslDestination.EscalationDelay = -1;
        policyXslDestination.SetBroadcastWorkflow(WorkflowActionsBroadcast.Resend, -1, EABroadcastOptions.All);

        policyXslDestination.Order = 0;

        return new PolicyDestinationViewInfo(m_gridViewPolicies, CurrentID, SelectedProvider, policyXslDestination) { IsDummy = true };
    }

    #endregion table and content/button etc.

    #region Tooltip

    protected void m_lnkPolicies_Click(object sender, EventArgs e)
    {
        // The link must sit directly inside a GridViewRow; its RowIndex becomes the dialog's
        // DestinationIndex.
        GridViewRow gridRow = (sender as Control).NamingContainer as GridViewRow;

        SetDestinationsToXsl(PolicyXsl);
        m_policyAlertEditDialog.Show(PolicyXsl, gridRow.RowIndex);
    }

    #endregion

    #region DropDownSelection Destinations

    protected void m_destinationSelector_Init(object sender, EventArgs e)
    {
        PolicyUIManager.InitControls_Address_Destination(
            sender as DropDownAccountSelector,
            SelectedProvider,
            SelectedEventTypeId,
            CurrentID);
    }

    #endregion DropDownSelection Destinations

    #region Event handlers


    /// <summary>
    /// Handle the TenantSelector value change event.
    /// </summary>
    protected void m_pcTenants_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        // Returns whether the selection differed from the buffered one; the warning appears only
        // for an existing policy, when CurrentID is above 0.
        bool changed = TenantSelectionManager.BufferSelectedTenantIDs(Session, sender, EntityTypes.Policy);

        if ((CurrentID > 0) && changed) {
            m_header.SetHeader(UserMessages.WARNING_POLICY_TENANTS_CHANGED, HeaderTypes.Warning);
        }

        // Rebuild events drop down
        m_popupSelectionEventProviders.Items.Clear();
        // Providers are rebuilt for the new tenant set, so a provider picked earlier may no longer
        // be listed.
        int[] iSelectedTenants = TenantSelectionManager.GetSelectedTenantIDs(sender).ToArray();
        PolicyUIManager.PopulateEventProvidersDropDown(m_popupSelectionEventProviders, iSelectedTenants);
	}


	#endregion Event handlers

    #region Action bar

    /// <summary>
    /// The buttons the action bar shows for this request; SetActions fills it at PreRender and
    /// UpdateActionBar sends it to the page script.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// The action bar posts back to the page with the name of an ActionBarButtons member as the
    /// argument; an unknown name does nothing.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        ActionBarButtons button;
        if (ServerSuspended || InitError || !EnumTryParse(strButtonId, out button))
            return;

        switch (button)
        {
            case ActionBarButtons.Cancel:
                OnCancelClicked();
                break;
            case ActionBarButtons.Previous:
                NavigateTab(-1);
                break;
            case ActionBarButtons.Next:
                NavigateTab(1);
                break;
            case ActionBarButtons.Save:
                SavePolicy(false);
                break;
            case ActionBarButtons.SaveClose:
                SavePolicy(true);
                break;
            case ActionBarButtons.DeleteThis:
                OnDeleteThisClicked();
                break;
            case ActionBarButtons.CopyThis:
                OnCopyThisClicked();
                break;
        }
    }

    /// <summary>
    /// With bHideOtherButtons the buttons replace the current ones, otherwise they are added.
    /// </summary>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (CurrentButtons == null)
            CurrentButtons = new List<ActionBarButtons>();

        if (bHideOtherButtons)
            CurrentButtons.Clear();

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        // The leading semicolon keeps the call apart from any script written before it.
        Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        // For Cancel and Next the script call is updateActionBar(['Cancel', 'Next']).
        string strEnabledButtons = CurrentButtons == null
            ? string.Empty
            : string.Join(", ", CurrentButtons.Select(b => string.Format("'{0}'", b)).ToArray());

        Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar",
            string.Format(";updateActionBar([{0}]);", strEnabledButtons), true);
    }

    #endregion Action bar

    #region Tab navigation

    /// <summary>
    /// Keeps the multi view on the tab the tab header shows. On the first request the tab header
    /// starts on the view the request asked for (ActiveViewIndex).
    /// </summary>
    private void InitTabNavigation()
    {
        m_tabHeader.NavigatedEvent -= m_tabHeader_Navigated;
        m_tabHeader.NavigatedEvent += m_tabHeader_Navigated;

        if (!IsPostBack)
            m_tabHeader.SelectedIndex = m_multiView.ActiveViewIndex;
    }

    protected void m_tabHeader_Navigated(object sender, TabHeader.NavigationEventArgs e)
    {
        if (e.NavigationIndex >= 0 && e.NavigationIndex < m_multiView.Views.Count)
            m_multiView.ActiveViewIndex = e.NavigationIndex;
    }

    /// <summary>
    /// Previous/Next of the wizard: goes to the nearest shown tab in the direction and enables it
    /// (a new policy starts with every tab but the first disabled). Going forward needs the
    /// general fields to be valid.
    /// </summary>
    private void NavigateTab(int nStep)
    {
        if (nStep > 0 && m_multiView.ActiveViewIndex == (int)PolicyTabs.General && !ValidateGeneralFields())
            return;

        List<TabHeaderItem> listItems = m_tabHeader.TabHeaderItems;
        int nIndex = m_multiView.ActiveViewIndex + nStep;
        while (nIndex >= 0 && nIndex < listItems.Count && !listItems[nIndex].Visible)
            nIndex += nStep;

        if (nIndex < 0 || nIndex >= m_multiView.Views.Count)
            return;

        if (nIndex < listItems.Count)
        {
            listItems[nIndex].Enabled = true;
            m_tabHeader.NavigateTo(nIndex);
        }
        m_multiView.ActiveViewIndex = nIndex;
    }

    #endregion Tab navigation

    #region Options control and provider selection

    /// <summary>
    /// Lets the one-way alert options read the page's current choices (provider, event type,
    /// policy, name and policy XSL) and show their messages in the page header. Run on every
    /// init, before the options are used.
    /// </summary>
    protected void m_policyOneWayAlertOptionsEdit_Init(object sender, EventArgs e)
    {
        m_policyOneWayAlertOptionsEdit.AssociatedPage = controls_PolicyAlertOptionsEdit.Pages.AlertPolicy;
        m_policyOneWayAlertOptionsEdit.GetSelectedProvider = () => SelectedProvider;
        m_policyOneWayAlertOptionsEdit.GetSelectedEventTypeId = () => SelectedEventTypeId;
        m_policyOneWayAlertOptionsEdit.GetPolicy = () => m_policy;
        m_policyOneWayAlertOptionsEdit.GetPolicyName = () => PolicyName;
        m_policyOneWayAlertOptionsEdit.GetPolicyXsl = () => PolicyXsl;

        m_policyOneWayAlertOptionsEdit.SetHeader -= m_policyOneWayAlertOptionsEdit_SetHeader;
        m_policyOneWayAlertOptionsEdit.SetHeader += m_policyOneWayAlertOptionsEdit_SetHeader;
    }

    protected void m_policyOneWayAlertOptionsEdit_SetHeader(string strMessage, HeaderTypes headerType)
    {
        m_header.SetHeader(strMessage, headerType);
    }

    /// <summary>
    /// Runs when the event source or the event type changed (PreRender calls it with null
    /// arguments after choosing the event type itself). The conditions, the destinations and the
    /// message follow the new choice.
    /// </summary>
    protected void m_popupSelectionEventProviders_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        if (sender == null || sender == m_popupEventTypes)
        {
            m_bEventTypeChanged = true;
        }
        else
        {
            m_bEventProviderChanged = true;
            // The event types of the former source no longer apply.
            m_popupEventTypes.Items.Clear();
            m_nEventTypeProviderId = null;
            InitEventTypes(null);
        }

        SetConditionsTab();

        var provider = SelectedProvider;
        if (provider != null)
            m_policyOneWayAlertOptionsEdit.NotifyOnEventProviderChanged();

        PolicyUIManager.InitControls_Address_Destination(m_alertDestinationSelectionControl, provider, SelectedEventTypeId, CurrentID);

        var compositionOptions = m_chkTriggerAfter.Checked
                                     ? PolicyCompositionOptions.OnTriggerAfter
                                     : PolicyCompositionOptions.OnEventOccurrence;
        m_policyComposition.SetCompositionDetails(provider, m_policy, compositionOptions, SelectedEventTypeIdInt);
    }

    #endregion Options control and provider selection

    #region Conditions

    /// <summary>
    /// A condition added or clicked on the conditions tab opens the condition dialog for it.
    /// </summary>
    protected void m_conditionControl_ParameterSelected(object sender, ConditionParameterSelectArgs args)
    {
        m_editConditionDialog.Show(args.Condition, m_conditionControl.EventProviderID, m_conditionControl.EventTypeID);
    }

    /// <summary>
    /// The condition the dialog saved goes back into the conditions tab.
    /// </summary>
    protected void m_editConditionDialog_Completed(object sender, EventArgs e)
    {
        m_conditionControl.UpdateCondition(m_editConditionDialog.Condition);
    }

    #endregion Conditions

    #region Reading the policy

    /// <summary>
    /// Recovery time: the check box is on when the policy waits for a recovery; the dialog keeps
    /// the period. Only on the first request, later ones keep what the user set.
    /// </summary>
    private void ReadRecoveryTimeProperties(DataAccessEA.Database.Policy policy, PolicyXSLMetaData policyXsl)
    {
        if (IsPostBack || policyXsl == null)
            return;

        bool bRecovery = policyXsl.RecoveryTime.HasValue && policyXsl.RecoveryTime.Value.TotalSeconds > 0;
        m_chkRecoveryTime.Checked = bRecovery;
        m_recoveryTimeDialog.TotalSeconds = bRecovery ? (int?)policyXsl.RecoveryTime.Value.TotalSeconds : null;
    }

    /// <summary>
    /// Trigger after: on when the policy needs at least one match (MinPolicyMatches); the dialog
    /// keeps the number of occurrences and the period (MinPolicyMatchesInterval, in seconds).
    /// </summary>
    private void ReadPolicyTriggerAfterProperties(DataAccessEA.Database.Policy policy, PolicyXSLMetaData policyXsl)
    {
        if (IsPostBack || policyXsl == null)
            return;

        bool bTriggerAfter = policyXsl.MinPolicyMatches > 0;
        m_chkTriggerAfter.Checked = bTriggerAfter;
        m_policyTriggerAfterDialog.NumberOccurences = bTriggerAfter ? (int?)policyXsl.MinPolicyMatches : null;
        m_policyTriggerAfterDialog.TotalSeconds = bTriggerAfter && policyXsl.MinPolicyMatchesInterval > 0 ? (int?)policyXsl.MinPolicyMatchesInterval : null;
    }

    /// <summary>
    /// Duplicate suppression: on/off, the period and the keys; and the policy's apply once until
    /// auto reset flag. The keys' check boxes are set by ParseXslElementDuplicateSuppressionParameters
    /// once they exist.
    /// </summary>
    private void ReadDuplicateSuppressionMessageProperties(DataAccessEA.Database.Policy policy, PolicyXSLMetaData policyXsl)
    {
        if (IsPostBack)
            return;

        if (policyXsl != null)
        {
            m_checkboxDuplicateSuppression.Checked = policyXsl.DuplicateSupression;
            int? nSeconds = policyXsl.DuplicateSupressionSpecificPeriod.HasValue
                ? (int?)policyXsl.DuplicateSupressionSpecificPeriod.Value.TotalSeconds
                : null;
            DuplicateSuppressionTotalSeconds = nSeconds;
            m_period.TotalSeconds = nSeconds;
            DuplicateSuppressionValues = new List<string>(policyXsl.DuplicateSuppressionParameters);
        }

        if (policy != null)
        {
            m_chkApplyOnceUntilAutoReset.Checked =
                (policy.PolicyFlags & (int)DataAccessEA.Policies.PolicyFlags.ApplyOnceUntilAutoReset) != 0;
        }
    }

    /// <summary>
    /// Checks the duplicate suppression keys the policy stores (names compared ignoring case) and
    /// unchecks the others.
    /// </summary>
    private void ParseXslElementDuplicateSuppressionParameters(string[] arrParameters)
    {
        foreach (var item in m_duplicateSuppressionSelectionControl.Items)
        {
            bool bChecked = arrParameters.Any(p => p.Equals(item.Value, StringComparison.CurrentCultureIgnoreCase));
            item.Selected = bChecked;
            if (item.AssociatedCheckbox != null)
                item.AssociatedCheckbox.Checked = bChecked;
        }
    }

    #endregion Reading the policy

    #region Showing the options

    /// <summary>
    /// Shows the destination rows of the chosen alert type: the recipients grid for an
    /// escalation, the one-way options for a one-way or single destination alert, the script for
    /// a custom one; the recipient type only for a recipient taken from an event parameter.
    /// </summary>
    private void SetDestinationVisibilites()
    {
        var destinationType = SelectedPolicyAlertDestinationType;
        bool bEscalation = destinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert;
        bool bScript = destinationType == AlertPolicyDestinationTypes.Script;
        bool bOneWay = !bEscalation && !bScript;

        escalationDestinationsGrid.Visible = bEscalation;
        m_alertDestinationRow.Visible = bEscalation;
        oneWayDestinationAlertOptions.Visible = bOneWay;
        m_alertScriptRow.Visible = bScript;
        m_destinationTypeRow.Visible = bEscalation && SelectedPolicyDestinationAddress == PolicyAddressTypes.param;
    }

    /// <summary>
    /// The recovery period is shown (as a link that opens its dialog) while the recovery check
    /// box is on; without a period the link asks for one.
    /// </summary>
    private void SetRecoveryTimeInfos()
    {
        bool bActive = m_chkRecoveryTime.Checked;
        int? nSeconds = m_recoveryTimeDialog.TotalSeconds;

        m_lblRecoveryPeriodFor.Visible = bActive;
        m_linkRecoveryPeriod.Visible = bActive;
        if (bActive)
        {
            m_linkRecoveryPeriod.Text = nSeconds.HasValue && nSeconds.Value > 0
                ? GetDuplicateSuppressionPeriodDisplay(nSeconds.Value)
                : StringTableDialogs.POLICY_RECOVERY_TIME;
        }
    }

    /// <summary>
    /// While trigger after is on: the number of occurrences (or a prompt for it) and, with a
    /// period, "within" and the period, each as a link that opens the dialog.
    /// </summary>
    private void SetPolicyTriggerAfterLinksAndText()
    {
        bool bActive = m_chkTriggerAfter.Checked;
        int? nOccurrences = m_policyTriggerAfterDialog.NumberOccurences;
        int? nSeconds = m_policyTriggerAfterDialog.TotalSeconds;
        bool bPeriod = nSeconds.HasValue && nSeconds.Value > 0;

        Label10.Visible = bActive;
        m_linkNoOccurrences.Visible = bActive;
        m_lblTextWaitForBetween.Visible = bActive;
        m_linkNoOccurrencesWithin.Visible = bActive && bPeriod;

        if (!bActive)
            return;

        m_linkNoOccurrences.Text = nOccurrences.HasValue
            ? nOccurrences.Value.ToString()
            : StringTableDialogs.POLICY_TRIG_AFTER_NO_OCCURRENCES;
        m_lblTextWaitForBetween.Text = bPeriod
            ? StringTableDialogs.POLICY_TRIG_AFTER_LABEL_OCCUR_WITHIN
            : StringTableDialogs.POLICY_TRIG_AFTER_LABEL_OCCUR;
        if (bPeriod)
            m_linkNoOccurrencesWithin.Text = GetDuplicateSuppressionPeriodDisplay(nSeconds.Value);
    }

    #endregion Showing the options

    #region Ownership

    /// <summary>
    /// A row of the ownership tab: an account holding rights on the policy. The policy's creator
    /// cannot be removed; removing oneself asks first.
    /// </summary>
    public class PolicyOwnershipViewInfo : ProfileSummaryViewInfo
    {
        public string DeleteImageUrl { get; set; }
        public string DeleteAlternativeText { get; set; }
        public string DeleteToolTip { get; set; }
        public bool DeleteEnabled { get; set; }
        public int ACLListID { get; set; }
        public DataAccessEA.AccessControl.AccessControlListOverviewInfo Data { get; set; }

        public PolicyOwnershipViewInfo()
        {
        }

        public PolicyOwnershipViewInfo(DataAccessEA.Database.Policy policy, DataAccessEA.AccessControl.AccessControlListOverviewInfo item, GridView gridView, bool bReadonly)
            : base(item.Profile, gridView, false)
        {
            Data = item;
            ACLListID = item.AccessControlList.ID;

            bool bCreator = policy.OwnerID.HasValue && item.AccessControlList.AccountID == policy.OwnerID.Value;
            DeleteEnabled = !bCreator && !bReadonly;
            DeleteAlternativeText = DeleteEnabled ? "" : StringTable.TOOLTIP_OWNERSHIP_DELETE_CREATOR;
            DeleteToolTip = DeleteAlternativeText;
            DeleteImageUrl = DeleteEnabled ? @"~/images/delete2.png" : @"~/images/delete2_disabled.png";

            if (item.Profile != null && item.Profile.ID == Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.ID)
                DeleteConfirmationString = Resources.UserMessages.ALERT_POLICY_OWNER_DELETE_CONFIRM;
        }
    }

    /// <summary>
    /// Fills the ownership tab with the accounts that hold rights on the policy, its creator
    /// first.
    /// </summary>
    private void BindDataToOwnershipView()
    {
        var listOwnerships = new List<PolicyOwnershipViewInfo>();
        var user = MMIdentity.UserInfo;
        if (m_policy != null && m_policy.AccessControlItemID.HasValue && user != null)
        {
            bool bReadonly = Readonly || !Evtaria.Web.UI.Roles.RoleManager.HasEditPolicyPermissions(user, m_policy.ID);
            listOwnerships = DataAccessEA.AccessControl.AccessControlManager.GetPermissions(user.Id, user.IsGlobalAdmin(),
                    m_policy.ID, EntityTypes.Policy, m_policy.AccessControlItemID.Value, null, null)
                .Select(item => new PolicyOwnershipViewInfo(m_policy, item, OwnershipGridView, bReadonly))
                .ToList();

            var creator = listOwnerships.FirstOrDefault(o => m_policy.OwnerID.HasValue && o.Data.AccessControlList.AccountID == m_policy.OwnerID.Value);
            if (creator != null)
            {
                listOwnerships.Remove(creator);
                listOwnerships.Insert(0, creator);
            }
        }

        OwnershipGridView.DataSource = listOwnerships;
        OwnershipGridView.DataBind();
    }

    #endregion Ownership

    #region Saving, deleting, copying

    /// <summary>
    /// Writes the escalation's recipient rows (the grid's, without the placeholder) into the
    /// policy XSL in their order, with the re-iteration settings.
    /// </summary>
    private void SetDestinationsToXsl(PolicyXSLMetaData policyXsl)
    {
        if (policyXsl == null)
            return;

        var listDestinations = GetDestinationViewInfos(false).Where(d => !d.IsDummy).ToList();
        for (int i = 0; i < listDestinations.Count; i++)
        {
            listDestinations[i].Order = i + 1;
        }

        policyXsl.Destinations.Clear();
        policyXsl.Destinations.AddRange(listDestinations.Select(d => d.DestinationData));

        policyXsl.ReIterate = m_reiterateMultiTeamCheck.Checked;
        if (!m_reiterateMultiTeamCheck.Checked)
            policyXsl.MaxReIterations = -1;
    }

    /// <summary>
    /// The fields of the general tab: a name that no other policy has, and an event source.
    /// A failure is shown in the header and the general tab is opened.
    /// </summary>
    private bool ValidateGeneralFields()
    {
        string strError = null;
        string strName = m_txtName.Text.Trim();
        if (string.IsNullOrEmpty(strName))
            strError = Resources.UserMessages.ERROR_NAME_NOT_ENTERED;
        else if (DataAccessEA.Policies.PolicyDataManager.PolicyExists(strName, CurrentID > 0 ? (int?)CurrentID : null))
            strError = Resources.UserMessages.ERROR_NAME_EXISTS;
        else if (SelectedProvider == null)
            strError = StringTable.ALERT_POLICY_ERROR_INVALID_PROVIDER;

        if (strError == null)
            return true;

        m_header.SetHeader(strError, HeaderTypes.Error);
        if (m_multiView.ActiveViewIndex != (int)PolicyTabs.General)
        {
            m_tabHeader.NavigateTo((int)PolicyTabs.General);
            m_multiView.ActiveViewIndex = (int)PolicyTabs.General;
        }
        return false;
    }

    /// <summary>
    /// The destination of the chosen alert type: at least one recipient for an escalation, a
    /// script for a custom alert, a valid destination for a one-way alert.
    /// </summary>
    private bool ValidateDestination()
    {
        bool bValid;
        switch (SelectedPolicyAlertDestinationType)
        {
            case AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert:
                bValid = GetDestinationViewInfos(false).Any(d => !d.IsDummy);
                break;
            case AlertPolicyDestinationTypes.Script:
                bValid = !string.IsNullOrEmpty(m_alertDestinationScriptSelectionControl.SelectedValue);
                break;
            default:
                bValid = m_policyOneWayAlertOptionsEdit.ValidateDestination();
                break;
        }

        if (!bValid)
            m_header.SetHeader(Resources.UserMessages.ERROR_POLICY_NO_DESTINATION, HeaderTypes.Error);
        return bValid;
    }

    /// <summary>
    /// The page's choices written into the policy XSL: duplicate suppression, recovery time,
    /// trigger after, the message and the destinations of the chosen alert type.
    /// </summary>
    private void WriteOptionsToXsl(PolicyXSLMetaData policyXsl)
    {
        policyXsl.OnlyBasicMessagesAllowed = OnlyBasicMessagesAllowed;

        policyXsl.DuplicateSupression = m_checkboxDuplicateSuppression.Checked;
        int? nSuppressionSeconds = DuplicateSuppressionTotalSeconds;
        policyXsl.DuplicateSupressionSpecificPeriod = nSuppressionSeconds.HasValue && nSuppressionSeconds.Value > 0
            ? (TimeSpan?)TimeSpan.FromSeconds(nSuppressionSeconds.Value)
            : null;
        policyXsl.DuplicateSuppressionParameters.Clear();
        if (m_checkboxDuplicateSuppression.Checked)
        {
            policyXsl.DuplicateSuppressionParameters.AddRange(
                m_duplicateSuppressionSelectionControl.SelectedItems.Where(i => i.CanCheck).Select(i => i.Value));
        }

        int? nRecoverySeconds = m_recoveryTimeDialog.TotalSeconds;
        policyXsl.RecoveryTime = m_chkRecoveryTime.Checked && nRecoverySeconds.HasValue && nRecoverySeconds.Value > 0
            ? (TimeSpan?)TimeSpan.FromSeconds(nRecoverySeconds.Value)
            : null;

        int? nOccurrences = m_policyTriggerAfterDialog.NumberOccurences;
        bool bTriggerAfter = m_chkTriggerAfter.Checked && nOccurrences.HasValue && nOccurrences.Value > 0;
        policyXsl.MinPolicyMatches = bTriggerAfter ? nOccurrences.Value : 0;
        policyXsl.MinPolicyMatchesInterval = bTriggerAfter ? (m_policyTriggerAfterDialog.TotalSeconds ?? 0) : 0;

        m_policyComposition.SaveTo(policyXsl);

        switch (SelectedPolicyAlertDestinationType)
        {
            case AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert:
                SetDestinationsToXsl(policyXsl);
                break;
            case AlertPolicyDestinationTypes.Script:
                var scriptHostInfo = PolicyUIManager.InitControls_GetScriptingHostInfo();
                string strScript = m_alertDestinationScriptSelectionControl.SelectedValue;
                string strQueue = scriptHostInfo != null ? scriptHostInfo.ModulePath : null;
                policyXsl.PrimaryDestination.ServiceTo = $"{strQueue}/ScriptingHost/{strScript}";
                policyXsl.PrimaryDestination.Script = strScript;
                break;
            default:
                m_policyOneWayAlertOptionsEdit.ToXsl(policyXsl);
                break;
        }
    }

    /// <summary>
    /// The general fields and the conditions written into the policy row.
    /// </summary>
    private void WriteGeneralFields(DataAccessEA.Database.Policy policy, DataAccessEA.Database.EventProvider provider)
    {
        policy.Name = m_txtName.Text.Trim();
        policy.Description = m_txtDescription.Text;
        policy.Active = m_chkActive.Checked;

        int nFlags = policy.PolicyFlags;
        bool bApplyOnce = m_spanApplyOnceUntilAutoReset.Visible && m_chkApplyOnceUntilAutoReset.Checked;
        nFlags = bApplyOnce
            ? nFlags | (int)DataAccessEA.Policies.PolicyFlags.ApplyOnceUntilAutoReset
            : nFlags & ~(int)DataAccessEA.Policies.PolicyFlags.ApplyOnceUntilAutoReset;
        policy.PolicyFlags = nFlags;

        policy.EventProviderID = provider != null && provider.ID > 0 ? (int?)provider.ID : null;
        policy.Groupname = provider != null ? provider.Name : policy.Groupname;
        policy.EventTypeID = SelectedEventTypeId;

        var moduleService = SelectedModuleService;
        policy.ServiceID = SelectedServiceID;
        policy.ServiceName = moduleService != null && moduleService.ServiceId != Guid.Empty ? moduleService.Name : null;

        // The conditions as edited on the conditions tab (XslConditionsString is the stored input).
        string strCondition = m_conditionControl.GetConditionsString();
        if (string.IsNullOrEmpty(strCondition))
            strCondition = new XslConditionsBuilder(provider, SelectedServiceID, SelectedEventTypeName).GetXslDocument().ToString();
        policy.Condition = strCondition;
    }

    /// <summary>
    /// The tags as typed: comma separated, blanks and repeats dropped.
    /// </summary>
    private string[] GetTags()
    {
        return (textTag.Text ?? "")
            .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(t => t.Trim())
            .Where(t => t.Length > 0)
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .ToArray();
    }

    /// <summary>
    /// Saves the policy: a new one is inserted (its creator becomes its owner), an existing one
    /// updated; then its tenants and attachments. With bClose, or after inserting, the page is
    /// left (a new policy opens again as an existing one); otherwise the page shows that it saved.
    /// </summary>
    private bool SavePolicy(bool bClose)
    {
        var user = MMIdentity.UserInfo;
        if (user == null || !CheckPolicyPermissions(m_policy))
        {
            RedirectForInsufficientPermissions();
            return false;
        }

        // The page's own fields; the dialogs validate their groups when they close.
        Page.Validate(string.Empty);
        if (!Page.IsValid || !ValidateGeneralFields() || !ValidateDestination() || !m_policyComposition.Validate())
            return false;

        bool bNew = CurrentID <= 0;
        var provider = SelectedProvider;

        DataAccessEA.Database.Policy policy;
        if (bNew)
        {
            policy = PolicyManager.NewDefaultPolicy();
        }
        else
        {
            var stored = DataAccessEA.Policies.PolicyDataManager.GetPolicyByID(CurrentID);
            if (stored == null)
            {
                m_header.SetHeader(StringTable.ERROR_ALERT_POLICY_NOT_FOUND, HeaderTypes.Error);
                return false;
            }
            // A detached copy of the columns only: the stored row comes with its event source
            // loaded, and LINQ to SQL refuses a new source id on such a row.
            policy = new DataAccessEA.Database.Policy();
            DataAccessEA.LinqHelper.CopyProperties(stored, policy);
        }

        WriteGeneralFields(policy, provider);

        var policyXsl = PolicyXsl ?? new PolicyXSLMetaData();
        policyXsl.Policy = policy;
        policyXsl.EventProvider = provider;
        WriteOptionsToXsl(policyXsl);
        policyXsl.ToPolicy(policy);
        PolicyManager.SetDBValuesFromXsl(policyXsl, policy);

        string[] arrTags = GetTags();
        if (bNew)
        {
            policy.ID = PolicyManager.InsertPolicy(policy, user.Id, arrTags);
            CurrentID = policy.ID;
        }
        else
        {
            PolicyManager.UpdatePolicy(policy, arrTags);
        }

        TenantSelectionManager.SaveTenants(policy.ID, EntityTypes.Policy, m_pcTenants, bNew);
        m_policyComposition.SaveAttachments(policy.ID);

        m_policy = DataAccessEA.Policies.PolicyDataManager.GetPolicyByID(policy.ID) ?? policy;
        Session[State.SessionKey + "policyXsl"] = null;
        m_policyXsl = null;

        string strMessage = bNew ? Resources.UserMessages.OK_DATA_ADDED : Resources.UserMessages.OK_DATA_UPDATED;
        if (bClose)
        {
            SaveMessageInSession(strMessage, PageHeaderInfoType.StatusOK);
            UrlManager.Redirect(GetReturnUrl(), true);
        }
        else if (bNew)
        {
            SaveMessageInSession(strMessage, PageHeaderInfoType.StatusOK);
            UrlManager.Redirect(GetPolicyEditUrl(policy.ID, null), true);
        }
        else
        {
            m_header.SetHeader(strMessage, HeaderTypes.OK);
        }
        return true;
    }

    private void OnCancelClicked()
    {
        Session[State.SessionKey + "policyXsl"] = null;
        UrlManager.Redirect(GetReturnUrl(), true);
    }

    /// <summary>
    /// Deletes the policy (for a user who may edit it) and returns to the list.
    /// </summary>
    private void OnDeleteThisClicked()
    {
        var user = MMIdentity.UserInfo;
        if (m_policy == null || user == null || !Evtaria.Web.UI.Roles.RoleManager.HasEditPolicyPermissions(user, m_policy.ID))
        {
            m_header.SetHeader(Resources.UserMessages.ERROR_DELETE_ALERT_POLICIES, HeaderTypes.Error);
            return;
        }

        if (!PolicyManager.DeletePolicy(m_policy.ID, m_policy.EventProviderID))
        {
            m_header.SetHeader(Resources.UserMessages.ERROR_DELETE_ALERT_POLICIES, HeaderTypes.Error);
            return;
        }

        Session[State.SessionKey + "policyXsl"] = null;
        SaveMessageInSession(string.Format(Resources.UserMessages.OK_DATA_DELETED, StringTable.MENU_FILTER), PageHeaderInfoType.StatusOK);
        UrlManager.Redirect(GetReturnUrl(), true);
    }

    /// <summary>
    /// Copies the stored policy (for a user who may create policies) and opens the copy, which
    /// shows that it was copied.
    /// </summary>
    private void OnCopyThisClicked()
    {
        var user = MMIdentity.UserInfo;
        if (m_policy == null || user == null || !ValidatePermissions(user, Evtaria.Web.UI.Roles.PermissionRequirements.CreatePolicy))
        {
            RedirectForInsufficientPermissions();
            return;
        }

        int nCopyId = DataAccessEA.Policies.PolicyDataManager.CopyPolicy(user.Id, m_policy.ID, StringTable.POLICY_ALERT_COPY_FORMAT_STRING);
        if (nCopyId <= 0)
        {
            m_header.SetHeader(StringTable.ERROR_ALERT_POLICY_NOT_FOUND, HeaderTypes.Error);
            return;
        }

        PolicyManager.SendRefreshPoliciesCommand(nCopyId);
        if (m_policy.EventProviderID.HasValue)
            EventProviderManager.RefreshEventParameterValues(m_policy.EventProviderID.Value);

        Session[State.SessionKey + "policyXsl"] = null;
        UrlManager.Redirect(GetPolicyEditUrl(nCopyId, "copied"), true);
    }

    /// <summary>
    /// The page the user came from (the policy list by default), with its query.
    /// </summary>
    private string GetReturnUrl()
    {
        string strUrl = string.IsNullOrEmpty(Referrer) ? "PolicyAlerts.aspx" : Referrer;
        if (!string.IsNullOrEmpty(ReferrerQuery) && strUrl.IndexOf('?') == -1)
            strUrl += ReferrerQuery;
        return strUrl;
    }

    private string GetPolicyEditUrl(int nPolicyId, string strCompleteMessage)
    {
        var io = Evtaria.Web.Helper.WebIOHelper.GetInstance();
        string strUrl = io.AddRequestParamToExistingUrl(Evtaria.Web.Helper.RequestParam.ReqParams.id, nPolicyId.ToString(), "PolicyAlertsEdit.aspx");
        if (!string.IsNullOrEmpty(strCompleteMessage))
            strUrl = io.AddRequestParamToExistingUrl(Evtaria.Web.Helper.RequestParam.ReqParams.CompleteMessage, strCompleteMessage, strUrl);
        return strUrl;
    }

    #endregion Saving, deleting, copying

}
