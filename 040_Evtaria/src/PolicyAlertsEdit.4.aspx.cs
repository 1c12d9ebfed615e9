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
        RecipientTypes recipientType = RecipientTypes.None;
        PolicyProcedures policyProcedure = PolicyProcedures.None;
        switch (destinationAddress.AddressType.Value)
        {
            case PolicyAddressTypes.user:
                recipientType = RecipientTypes.User;
                policyProcedure = PolicyProcedures.User;
                break;

            case PolicyAddressTypes.team:
                recipientType = RecipientTypes.Team;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            case PolicyAddressTypes.schedule:
                recipientType = RecipientTypes.Schedule;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            case PolicyAddressTypes.feed:
                recipientType = RecipientTypes.Feed;
                policyProcedure = PolicyProcedures.Feed;
                break;

            case PolicyAddressTypes.cloudteam:
                recipientType = RecipientTypes.CloudTeam;
                policyProcedure = PolicyProcedures.CloudTeam;
                break;

            // Parameter addresses are handled like teams, as escalation workflows.
            case PolicyAddressTypes.param:
                recipientType = RecipientTypes.Team;
                policyProcedure = PolicyProcedures.Escalation;
                break;

            // Unlisted address types keep RecipientTypes.None and PolicyProcedures.None.
            default:
                break;
        }

        policyXslDestination.WorkflowType = recipientType;

        policyXslDestination.AlertingTime = EAAlertingTimes.Immediately;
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
        policyXslDestination.NotificationPriority = NotificationPriorities.Alert;
        policyXslDestination.AlertSeverity = AlertSeverities.Minor;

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
        RecipientTypes recipientType = RecipientTypes.None; //<--attention default type!         
        recipientType = RecipientTypes.None;
        policyXslDestination.WorkflowType = recipientType;

        policyXslDestination.AlertingTime = EAAlertingTimes.Immediately;
        policyXslDestination.DestinationID = -1;
        policyXslDestination.ServiceTo = "FF";
        policyXslDestination.NotificationPriority = NotificationPriorities.Alert;
        policyXslDestination.AlertSeverity = AlertSeverities.Minor;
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

}
