/*
 * Edits a callout's ad hoc settings in an overlay dialog: team procedure, team and user workflow,
 * notification channel, acknowledgement timeout and escalation interval. Page_Init and Show both
 * run InitGeneralTab, which fills the selection lists and loads the stored values from the callout
 * named by CalloutId. On every request, PreRender repopulates the team workflows for the current
 * procedure and defaults empty selections. It then sets row visibility and filters the channels,
 * writing the channel back at once if filtering changed it. OK calls Save, which writes all fields
 * through CalloutManager.Update, hides the overlay and raises Saved; Cancel raises Cancelled and
 * hides without saving.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Controls.PopupSelection;


public partial class controls_CalloutAdHocSettingsDialog : UserControl
{
    public event EventHandler Cancelled;
    public event EventHandler Saved;

    private CalloutView m_item;


    public int? CalloutId
    {
        // A missing ViewState entry yields null through the 'as int?' cast.
        get { return ViewState["CalloutId"] as int?; }
        set { ViewState["CalloutId"] = value; }
    }

    private CalloutView Callout
    {
        get
        {
            // A null CalloutId makes the lifted comparison false, so nothing is loaded and null is
            // returned. Once loaded, the callout is reused for the rest of this control instance's
            // request.
            if (CalloutId > 0 &&
                m_item == null)
            {
                m_item = CalloutManager.GetCallout(CalloutId.Value);
            }
            return m_item;
        }
    }



    private AlertSettings m_alertSettings;
    public AlertSettings AlertSettings
    {
        get
        {
            if (m_alertSettings == null)
            {
                // Created lazily on first access; here it only supplies the default timeouts shown
                // as watermarks.
                m_alertSettings = new AlertSettings(false);
            }
            return m_alertSettings;
        }
    }

    public PolicyProcedures SelectedPolicyProcedure
    {
        get
        {
            // An empty or unparsable selection falls back to PolicyProcedures.None.
            return EnumHelper.ParseToEnum<PolicyProcedures>(m_procedureSelectionControl.SelectedValue, PolicyProcedures.None);
        }
    }

    public WorkflowActions SelectedTeamWorkflow
    {
        get
        {
            // The team workflow is resolved against the chosen procedure, while the user workflow
            // is always read against PolicyProcedures.User.
            return PolicyUIManager.GetSelectedWorkflow(m_workflowSelectionControlTeam, SelectedPolicyProcedure);
        }
    }

    public WorkflowActions SelectedUserWorkflow
    {
        get
        {
            return PolicyUIManager.GetSelectedWorkflow(m_workflowSelectionControlUser, PolicyProcedures.User);
        }
    }

    public Evtaria.Web.UI.Media.NotificationChannelItemTypes SelectedChannel
    {
        get
        {
            return PolicyUIManager.GetSelectedNotificationChannelType(m_channelSelectionControl);
        }
    }



    protected void Page_Init(object sender, EventArgs e)
    {
        InitGeneralTab();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Null when the tenant selection returns null; the value is passed on to the channel
        // visibility filter.
        int[] subscriberIds = Evtaria.Web.UI.Tenants.TenantSelectionManager.GetSelectedTenantIDs(this.Session, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team)?.ToArray();

        // Repopulated because the procedure may have changed on this postback, which changes the
        // team workflows on offer.
        PolicyUIManager.PopulateWorkflow(m_workflowSelectionControlTeam, SelectedPolicyProcedure);

        // Defaults are applied before SetVisibility because it reads the Selected* properties.
        m_procedureSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();
        m_channelSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();
        m_workflowSelectionControlTeam.DefaultSelectedItemIfUnselectedOrInvisible();
        m_workflowSelectionControlUser.DefaultSelectedItemIfUnselectedOrInvisible();

        SetVisibility();

        PolicyUIManager.CorrectNotificationChannelsSelection(m_channelSelectionControl, false, true);
        // Captured after the correction step, so only a change made by the visibility filter
        // triggers the write below.
        string oldChannelSelection = m_channelSelectionControl.SelectedValue;
        PolicyUIManager.SetChannelsVisibility(m_channelSelectionControl, false, true, false, subscriberIds);
        // When filtering forced a different channel and a callout is loaded, the new service-to
        // value is saved immediately, without waiting for OK.
        if (oldChannelSelection != m_channelSelectionControl.SelectedValue && Callout != null)
        {
            CalloutView calloutView = Callout;
            calloutView.AdhocServiceTo = PolicyUIManager.GetChannelServiceTo(m_channelSelectionControl);
            CalloutManager.Update(calloutView);
        }
    }

    private void InitGeneralTab()
    {
        // Null when no CalloutId is set; then only the lists and watermarks are filled.
        CalloutView calloutView = this.Callout;

        // The lists are populated before any value is selected, since selection needs existing
        // items.
        PolicyUIManager.PopulateProcedureSelection(m_procedureSelectionControl, false, true, PolicyDestinationTypes.CalloutEvent, false, false);
        PolicyUIManager.PopulateWorkflow(m_workflowSelectionControlTeam, SelectedPolicyProcedure);
        PolicyUIManager.PopulateWorkflow(m_workflowSelectionControlUser, PolicyProcedures.User);
        PolicyUIManager.PopulateChannels(m_channelSelectionControl, false);
        // The watermarks show the global default, which is what applies when the text boxes are
        // left empty.
        m_txtUserAckTimeout_Watermark.WatermarkText = GetWatermarkText(this.AlertSettings.AcknowledgementTimeout);
        m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(this.AlertSettings.EscInterval);

        if (calloutView != null)
        {
            // The procedure is selected first because the team workflow selection below is keyed
            // by SelectedPolicyProcedure.
            if (calloutView.AdhocTeamNotificationProcedure.HasValue)
            {
                m_procedureSelectionControl.SelectedValue =
                    calloutView.AdhocTeamNotificationProcedure.Value.ToString();
            }
            m_procedureSelectionControl.DefaultSelectedItemIfUnselectedOrInvisible();

            if (calloutView.AdhocTeamWorkflow.HasValue)
            {
                PolicyUIManager.SetSelectedWorkflow(
                    m_workflowSelectionControlTeam,
                    SelectedPolicyProcedure,
                    calloutView.AdhocTeamWorkflow.Value);
            }

            if (calloutView.AdhocUserWorkflow.HasValue)
            {
                PolicyUIManager.SetSelectedWorkflow(
                    m_workflowSelectionControlUser,
                    PolicyProcedures.User,
                    calloutView.AdhocUserWorkflow.Value);
            }

            // The channel is matched by the callout's service-to value, using the user address
            // type and the selected procedure.
            PolicyUIManager.SetChannelSelectedValue(
                m_channelSelectionControl,
                calloutView.AdhocServiceTo,
                PolicyAddressTypes.user,
                SelectedPolicyProcedure);

            // Null or negative stored values show as empty so the watermark appears: -1 gives ""
            // and 15 gives "15".
            m_txtUserAckTimeout.Text = calloutView.AdHocUserAckTimeout.HasValue && calloutView.AdHocUserAckTimeout.Value >= 0 ?
                calloutView.AdHocUserAckTimeout.Value.ToString() :
                string.Empty;

            m_txtEscInterval.Text = calloutView.AdHocChannelTimeout.HasValue && calloutView.AdHocChannelTimeout.Value >= 0 ?
                calloutView.AdHocChannelTimeout.Value.ToString() :
                string.Empty;
        }
    }

    public void Show()
    {
        // Reloads from the callout, so reopening the dialog discards unsaved edits.
        InitGeneralTab();

        m_overlayAdHocSettings.Show();
        // The key stops a second registration of this script in the same request; the script calls
        // the page's dialog-open hook.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "OpenAdHocSettingsDialog", "Page.onContentPageOpenDialog(null);", true);
    }

    public void SetVisibility()
    {
        // The acknowledgement timeout row is shown when either the team workflow or the user
        // workflow calls for it.
        m_trUserAckTimeout.Visible =
            PolicyUIManager.IsAcknowledgementTimeOutVisible(PolicyAlertTypes.Default, SelectedTeamWorkflow, PolicyAddressTypes.team, SelectedPolicyProcedure, true) ||
            PolicyUIManager.IsAcknowledgementTimeOutVisible(PolicyAlertTypes.Default, SelectedUserWorkflow, PolicyAddressTypes.user, PolicyProcedures.User, true);
        // The interval watermark defaults to the delivery timeout; only the FF channel below
        // switches the label and watermark to the escalation interval.
        m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(this.AlertSettings.NotificationDeliveryTimeout);

        if (!string.IsNullOrEmpty(m_channelSelectionControl.SelectedValue))
        {
            var sharedChannels = Evtaria.Web.UI.MediaChannelManager.GetMediaChannelsForMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, true, false);
            // Null unless there is a shared channel whose route contains "/FF".
            var currentChannel = sharedChannels.Where(c => c.Route.Contains("/FF")).Select(c => c.Route).FirstOrDefault();

            if (m_channelSelectionControl.SelectedValue.Equals("FF"))
            {
                m_lblEscInterval.Text = Resources.StringTable.ALERT_POLICY_OPTIONS_ESC_TIMEOUT_FF;
                m_txtEscInterval_Watermark.WatermarkText = GetWatermarkText(this.AlertSettings.EscInterval);
            }
        }
    }
    
    private void Save()
    {
        // Requires a loaded callout; with no CalloutId set, Callout is null.
        CalloutView calloutView = this.Callout;
        calloutView.AdhocServiceTo = PolicyUIManager.GetChannelServiceTo(m_channelSelectionControl);

        calloutView.AdhocTeamNotificationProcedure = SelectedPolicyProcedure;
        calloutView.AdhocTeamWorkflow = SelectedTeamWorkflow;
        calloutView.AdhocUserWorkflow = SelectedUserWorkflow;

        int iUserAckTimeout;
        // "10" becomes 10, while "-5", "" or "abc" become null, which InitGeneralTab shows as
        // empty on reopen.
        calloutView.AdHocUserAckTimeout = int.TryParse(m_txtUserAckTimeout.Text, out iUserAckTimeout) &&
            iUserAckTimeout >= 0 ? iUserAckTimeout : (int?)null;

        int iChannelTimeout;
        calloutView.AdHocChannelTimeout = int.TryParse(m_txtEscInterval.Text, out iChannelTimeout) &&
            iChannelTimeout >= 0 ? iChannelTimeout : (int?)null;

        CalloutManager.Update(calloutView);
    }



    public void AdHocSettings_ButtonOK_Click(object sender, EventArgs e)
    {
        // Save runs before the overlay closes and Saved fires, so handlers see the updated
        // callout.
        Save();

        m_overlayAdHocSettings.Hide();
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "CloseAdHocSettingsDialog", "Page.onContentPageCloseDialog();", true);

        if (Saved != null)
        {
            Saved(this, EventArgs.Empty);
        }
    }

    public void AdHocSettings_ButtonCancle_Click(object sender, EventArgs e)
    {
        // Cancelled is raised before the overlay hides, and nothing is written to the callout.
        if (Cancelled != null)
        {
            Cancelled(this, EventArgs.Empty);
        }

        m_overlayAdHocSettings.Hide();
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "CloseAdHocSettingsDialog", "Page.onContentPageCloseDialog();", true);
    }

    private string GetWatermarkText(int? iInterval)
    {
        // Null, zero or negative gives the plain global text. For 5 the result is the global text
        // followed by the five-minute phrase in parentheses.
        if (!iInterval.HasValue || iInterval.HasValue && iInterval.Value <= 0)
        {
            return Resources.StringTable.ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL;
        }

        string sTimeout;
        // A value of exactly 1 uses the singular minute resource.
        if (iInterval.Value == 1)
        {
            sTimeout = string.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT_ONE_2, 1);
        }
        else
        {
            sTimeout = string.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT_2, iInterval.Value);
        }

        return string.Format("{0} ({1})",
                             Resources.StringTable.ALERT_POLICY_OPTIONS_TIMEOUT_GLOBAL,
                             sTimeout);
    }

    #region [procedure]
    protected void m_procedureSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
    }
    #endregion

    #region [notificationChannel]
    protected void m_channelSelectionControl_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
    }
    #endregion

    #region [notificationChannel]
    protected void m_channelSelectionControl_PostBackRaised(object sender, EventArgs e)
    {
    }
    #endregion

    #region [teamWorkflow]
    protected void m_workflowSelectionControlTeam_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
    }
    #endregion

    #region [workflow]
    protected void m_workflowSelectionControlTeam_PostBackRaised(object sender, EventArgs e)
    {
    }
    #endregion

    #region [userWorkflow]
    protected void m_workflowSelectionControlUser_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
    }
    #endregion

    #region [workflow]
    protected void m_workflowSelectionControlUser_PostBackRaised(object sender, EventArgs e)
    {
    }
    #endregion
}
