/*
 * Backs the alert-policy edit page in two ways: static page methods that client script calls for
 * event parameters and recommended remote actions, and server-side handlers for the grid of alert
 * destinations. Each page method runs its body inside PerformWebMethodAction and hands the work to
 * EventProviderManager or RemoteActionManager, returning a PageMethodResult. The grid handlers
 * share one destination list, read with GetDestinationViewInfos and written back with
 * SetDestinationViewInfos, and they use a grid row's index as the index into that list, so row
 * order and list order must match. Deleting, reordering and procedure changes edit that list and
 * store it. PreRender rebinds the grid from it, and DataBound then hides the dummy row and, once
 * m_bPrerenderCompleted is set, adjusts each row's popups and columns.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Policies;
using Evtaria.Common.Conversion;
using Evtaria.Models;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Models.Events;
using Evtaria.Models.RemoteActions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions;
using Evtaria.Models.Policies;
using EAPortal.Old_App_Code.Policies;
using Evtaria.Web.UI.RemoteActions;
using Resources;
using static Evtaria.Common.Definitions.MediaType;

public partial class pages_PolicyAlertsEdit : Evtaria.Web.UI.TabbedBasePage2, System.Web.UI.IPostBackEventHandler
{

    #region Control Methods       

    /// <summary>
    /// Passes the headline on only when the master page is a MasterLayout; any other master page,
    /// or none, leaves the headline unchanged.
    /// </summary>
    protected void SetPageHeadline(string strHeadline)
    {

        // Masterpage is not set when using jAlert.showAjax()
        if (Master == null)
            return;

        if (Master is MasterLayout)
        {
            (Master as MasterLayout).SetPageHeadline(strHeadline);
        }
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetEventParametersDisplayed(int nPolicyID, int nProviderID, int? nEventTypeID, int nCurrentPolicyID)
    {
        // Static page method, so no page instance or controls are available; the data comes only
        // from the manager call and the arguments.
        return PerformWebMethodAction(() => {
            var result = EventProviderManager.GetDisplayedEventParameters(nPolicyID, nProviderID, nEventTypeID, nCurrentPolicyID, false);

            // Wraps the list in a CallResult so it reaches the caller in the same PageMethodResult
            // form as the other page methods.
            return new CallResult<List<EventParameterDisplayed>>(result).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult AppendRecommendedAction(int nPolicyID, int? nSelectedActionID, string strSearch)
    {
        return PerformWebMethodAction(() => {

            // Like the remote-action methods that follow, this passes its arguments straight to
            // RemoteActionManager and converts that call's result with ToPageMethodResult.
            return RemoteActionManager.AppendRecommendedAction(nPolicyID, nSelectedActionID, strSearch).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetRemoteActions(int nPolicyID, string strSearch)
    {
        return PerformWebMethodAction(() => {

            return RemoteActionManager.GetRemoteActionsForRecommendedActions(nPolicyID, strSearch).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateRecommendActionOrderIndex(int nID, int nNewOrderIndex)
    {
        return PerformWebMethodAction(() => {

            // Sets the stored order index of one recommended action, identified by nID.
            return RemoteActionManager.UpdateRecommendActionOrderIndex(nID, nNewOrderIndex).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult DeleteRecommendAction(int nPolicyID, int nID)
    {
        return PerformWebMethodAction(() => {

            // Both the policy ID and the action ID are passed on, so the delete is tied to that
            // policy.
            return RemoteActionManager.DeleteRecommendAction(nPolicyID, nID).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateRecommendedRemoteActionOptions(int nId, bool bAutoRun)
    {
        return PerformWebMethodAction(() => {

            // Saves the auto-run option of one recommended remote action.
            return RemoteActionManager.UpdateRecommendedRemoteActionOptions(nId, bAutoRun).ToPageMethodResult();
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetRecommendedActionMappings(int nID, int? nEventProviderID, int? nPolicyId, int? nEventTypeID)
    {
        // Checks run in a fixed order: missing provider ID, unknown provider, then missing
        // mappings; each stops with an error before the parameter group is loaded.
        return PerformWebMethodAction(() =>
        {
            // A missing provider ID returns the same message as an unknown provider, so the caller
            // cannot tell the two cases apart.
            if (!nEventProviderID.HasValue)
                return new PageMethodResult(PageMethodStatusTypes.Error, UserMessages.ERROR_EVENT_SOURCE_NOT_FOUND);

            EventProvider eventProvider = EventProviderManager.GetEventProviderByID(nEventProviderID.Value);
            if (eventProvider == null)
                return new PageMethodResult(PageMethodStatusTypes.Error, UserMessages.ERROR_EVENT_SOURCE_NOT_FOUND);

            var result = RemoteActionManager.GetAlertPolicyMappings(nID, nEventProviderID.Value);

            // A null mapping result is reported as the "not found" error instead of being returned
            // as empty data.
            if (result == null)
                return new PageMethodResult(PageMethodStatusTypes.Error, UserMessages.ALERT_POLICY_ACTIONS_RRA_NOT_FOUND);

            // Loaded after the mappings so that the event parameters are only looked up once the
            // mappings exist.
            EventParameterSelectionGroup eventParameters = EventProviderManager.GetEventParameterSelectionGroup(eventProvider, nEventTypeID, nPolicyId);

            // The lambda can return an object as well as a PageMethodResult; on success this pairs
            // the mappings with the parameter group the client needs to edit them.
            return new
            {
                Mappings = result,
                EventParameters = eventParameters
            };
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult UpdateRecommendedActionMappings(RemoteActionPolicyMappings mappings)
    {
        return PerformWebMethodAction(() => {
            // No result is read from the update; OK is returned whenever the call comes back
            // without throwing.
            RemoteActionManager.UpdateAlertPolicyMappings(mappings);

            return new PageMethodResult(PageMethodStatusTypes.OK);
        }, true);
    }

    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetEventParameters(int? nPolicyId, int nEventProviderID, int? nEventTypeID)
    {
        return PerformWebMethodAction(() =>
        {
            EventProvider eventProvider = EventProviderManager.GetEventProviderByID(nEventProviderID);
            if (eventProvider == null)
                return new PageMethodResult(PageMethodStatusTypes.Error, UserMessages.ERROR_EVENT_SOURCE_NOT_FOUND);

            // Same provider check as GetRecommendedActionMappings, but only the parameter group is
            // returned, without any mappings.
            return EventProviderManager.GetEventParameterSelectionGroup(eventProvider, nEventTypeID, nPolicyId);
        }, true);
    }
    #endregion


    #region GridView Methods

    /// <summary>
    /// Serves both the Label and the LinkButton of a row's profile cell. It resolves whether the
    /// destination exists and caches that on the row's view info, so the second control bound in
    /// the same row does not repeat the lookup. This handler only ever switches a control to
    /// visible.
    /// </summary>
    protected void lblProfile_DataBinding(object sender, EventArgs e)
    {
        Control control = sender as Control;

        if (control == null)
            return;

        PolicyDestinationViewInfo viewInfo = DataBinder.GetDataItem(control.NamingContainer) as PolicyDestinationViewInfo;
        if (viewInfo == null)
            return;

        // A null DestinationExists means not looked up yet; once set, it and the navigation URL
        // stay on the view info.
        if (!viewInfo.DestinationExists.HasValue)
        {
            string destinationNavigationUrl = string.Empty;
            bool destinationExists = false;

            PolicyUIManager.GetDestinationNavigationInfo(viewInfo.DestinationData.DestinationID, (int)viewInfo.DestinationType, out destinationExists, out destinationNavigationUrl);

            viewInfo.DestinationNavigationUrl = destinationNavigationUrl;
            viewInfo.DestinationExists = destinationExists;
        }

        // A destination can be chosen when it exists and has a navigation URL, or when its address
        // is a parameter. Example: it exists but has an empty URL and is not a parameter, so the
        // Label is shown.
        bool bCanChooseDestination = false;
        
        if (viewInfo.DestinationExists.HasValue && viewInfo.DestinationExists.Value)
        {
            bCanChooseDestination = string.IsNullOrEmpty(viewInfo.DestinationNavigationUrl) == false;
        }

        if (!bCanChooseDestination && viewInfo.DestinationAddressType == PolicyAddressTypes.param)
            bCanChooseDestination = true;

        // The Label is shown when no destination can be chosen; the LinkButton branch below is
        // skipped for Labels.
        if (!bCanChooseDestination && control is Label)
        {            
            control.Visible = true;           
            return;
        }

        if (bCanChooseDestination && control is LinkButton )
        {
            var linkButton = control as LinkButton;            
            linkButton.Visible = true;

            // For a non-parameter destination the button leaves the parameter dialog out and posts
            // to the destination's own page; parameter destinations keep EventParamClick.
            if (viewInfo.DestinationAddressType != PolicyAddressTypes.param)
            {
                linkButton.Click -= EventParamClick;
                
                linkButton.PostBackUrl = viewInfo.DestinationNavigationUrl;
            }
        }
    }

    /// <summary>
    /// Opens the account-parameter dialog for the clicked row, using the row index as the position
    /// in the destination list.
    /// </summary>
    public void EventParamClick(object sender, EventArgs e)
    {
        Control control = sender as Control;

        if (control == null)
            return;

        GridViewRow gridViewRow = control.NamingContainer as GridViewRow;

        if (gridViewRow == null)
            return;

        // Could be another control with the same Id
        if (GetDestinationViewInfos(false).Count <= gridViewRow.RowIndex)
            return;

        // Runs before the dialog opens, and the same PolicyXsl is then handed to the dialog
        // together with the row index.
        SetDestinationsToXsl(PolicyXsl);

        m_policyAlertEditDialog.ShowAccountParameterEditDialog(m_alertDestinationSelectionControl, PolicyXsl, gridViewRow.RowIndex);
    }

    /// <summary>
    /// When the dummy entry is in use, the first grid row belongs to it and is hidden.
    /// </summary>
    protected void m_gridViewPolicies_DataBound(object sender, EventArgs e)
    {
        if (DummyPolicyEntryUsed)
            m_gridViewPolicies.Rows[0].Visible = false;

        // Row popups are only adjusted on bindings that happen after m_bPrerenderCompleted is set;
        // earlier bindings skip this step.
        if (this.m_bPrerenderCompleted)
            UpdateNotificationMethodForAllRows();
    }

    /// <summary>
    /// Rebuilds each data row's procedure and channel popups and shows or hides the response
    /// columns to match the chosen procedure. The cells are found by fixed position (cell 2 to 5,
    /// control 1), so changing the grid's column or template layout changes which controls these
    /// lookups find.
    /// </summary>
    private void UpdateNotificationMethodForAllRows()
    {

        // May be null when no tenants are selected; it is passed on unchanged to
        // SetChannelsVisibility.
        var tenantIds = Evtaria.Web.UI.Tenants.TenantSelectionManager.GetSelectedTenantIDs(this.Session, EntityTypes.Policy)?.ToArray();

        foreach (Object rowObject in m_gridViewPolicies.Rows)
        {
            GridViewRow gridViewRow = rowObject as GridViewRow;

            if(gridViewRow != null)
            {

                // By its use below, the cell-3 popup holds the channel choices and the cell-2
                // popup holds the procedure choices, although the variable names suggest the
                // opposite.
                PopupControl popupNotificationMethod = gridViewRow.Cells[3].Controls[1] as PopupControl;
                PopupControl popNotificationChannel = gridViewRow.Cells[2].Controls[1] as PopupControl;

                // Null for footer and other non-data rows, so those rows are left untouched.
                var viewInfo = GetPolicyViewData(popNotificationChannel);

                if ( viewInfo != null )
                {

                    if (viewInfo.SelectedNotificationMethodVisible)
                    {
                        // A value already picked in the popup takes precedence over the stored
                        // procedure, so a choice made on this postback is used before it is saved.
                        var selectedProcedure = string.IsNullOrEmpty(popNotificationChannel.SelectedValue) ? viewInfo.SelectedNotificationMethod : popNotificationChannel.SelectedValue;
                        
                        // VoiceConference hides the controls in cells 4 and 5; any other procedure
                        // shows cell 5 and lets ResponseTimeoutVisible decide for cell 4.
                        if (string.Equals("VoiceConference", selectedProcedure))
                        {
                            gridViewRow.Cells[4].Controls[1].Visible = false;
                            gridViewRow.Cells[5].Controls[1].Visible = false;
                        }
                        else
                        {
                            gridViewRow.Cells[4].Controls[1].Visible = viewInfo.ResponseTimeoutVisible;
                            gridViewRow.Cells[5].Controls[1].Visible = true;
                        }
                    }


                    popNotificationChannel.Visible = viewInfo.SelectedNotificationMethodVisible;
                    popupNotificationMethod.Visible = viewInfo.ChannelVisible;

                    if (popNotificationChannel.Visible)
                    {
                        PolicyDestinationTypes policyDestinationType = PolicyManager.ConvertRecipientTypeToPolicyDestinationType(viewInfo.DestinationData.WorkflowType);

                        // The procedure options are rebuilt on every pass, for the destination
                        // type derived from the stored workflow type.
                        PolicyUIManager.PopulateProcedureSelection(popNotificationChannel, false, true, policyDestinationType, true, false);
                        PolicyUIManager.SetChannelsVisibility(popupNotificationMethod, false, viewInfo.ChannelVisible, false, tenantIds);

                        // This checks the popup's selection after repopulating, not the
                        // selectedProcedure worked out above.
                        if (popNotificationChannel.SelectedValue == "VoiceConference")
                        {
                            // Hide child nodes, since the VoiceConference procedure doesn't allow subchannels            
                            List<TreeListItem> voiceItems = new List<TreeListItem>();

                            // Items are kept by a case-insensitive search for "voice" in their
                            // value. Example: items "Voice" and "SMS" leave only "Voice" visible.
                            foreach (TreeListItem item in popupNotificationMethod.AllItems)
                            {
                                if (item.Value.IndexOf("voice", StringComparison.InvariantCultureIgnoreCase) == -1)
                                {
                                    item.Visible = false;
                                }
                                else
                                {
                                    item.Visible = true;
                                    voiceItems.Add(item);
                                }
                            }

                            // If the current channel is unset or not a voice channel, the first
                            // voice item with no children is chosen and written to ServiceTo, so
                            // it is saved with the destination. If there is no such item, the
                            // selection stays as it was.
                            if (popupNotificationMethod.SelectedValue == null || popupNotificationMethod.SelectedValue.IndexOf("voice", StringComparison.InvariantCultureIgnoreCase) == -1)
                            {
                                // Take the first item without sub items, because it is not allowed to take reference        
                                TreeListItem voiceItem = voiceItems.FirstOrDefault(t => t.Items.Count == 0);
                                if (voiceItem != null)
                                {
                                    popupNotificationMethod.SelectedValue = voiceItem.Value;
                                    viewInfo.DestinationData.ServiceTo = popupNotificationMethod.SelectedValue;
                                }
                            }

                        }
                    }
                    else
                    {
                        // With the procedure popup hidden, only the channel visibility is
                        // refreshed; the procedure options are not repopulated.
                        PolicyUIManager.SetChannelsVisibility(popupNotificationMethod, false, viewInfo.ChannelVisible, false, tenantIds);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the list entry at the deleted row's index, stores the list and rebinds the grid, so
    /// the row and the entry disappear together.
    /// </summary>
    protected void m_gridViewPolicies_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        List<PolicyDestinationViewInfo> infos = GetDestinationViewInfos(false);

        infos.RemoveAt(e.RowIndex);

        SetDestinationViewInfos(infos, true);

        m_gridViewPolicies.DataSource = infos;
        m_gridViewPolicies.DataBind();
    }

    protected void m_gridViewPolicies_PreRender(object sender, EventArgs e)
    {

        // Rebinds on every request so the grid always shows the list as it is after this
        // postback's handlers have run.
        m_gridViewPolicies.DataSource = GetDestinationViewInfos(true);
        m_gridViewPolicies.DataBind();

        // Called after DataBind so the footer it prepares already exists.
        GridViewManager.InitGridViewFooterForAddControl(m_gridViewPolicies);
    }
    #endregion


    #region ImageButton Methods

    /// <summary>
    /// Puts the button's existing client script inside a confirm prompt. Example:
    /// "javascript:__doPostBack(...)" becomes "if (confirm('msg')) { __doPostBack(...) } else
    /// return false;". The "javascript:" prefix is removed because the script now sits inside an if
    /// block, and the doubled braces are literal braces in string.Format.
    /// </summary>
    protected void btDeletePolicies_DataBinding(object sender, EventArgs e)
    {
        ImageButtonControl ibtDelete = sender as ImageButtonControl;

        if (ibtDelete != null)
        {
            object viewInfo = DataBinder.GetDataItem(ibtDelete.NamingContainer);

            // Only destination rows get the prompt; other rows keep their script unchanged.
            if (viewInfo is PolicyDestinationViewInfo)
            {
                ibtDelete.OnClientClick = string.Format("if (confirm('{0}')) {{ {1} }} else return false;", StringTable.ALERT_POLICY_CONFIRM_REMOVE_DESTINATION,
                                                                                                            ibtDelete.OnClientClick.Replace("javascript:", ""));
            }
        }
    }
    #endregion


    #region PopupControl Methods

    /// <summary>
    /// Adds one item per destination, numbered from 1. Example: three destinations give the items
    /// "1", "2" and "3".
    /// </summary>
    protected void m_popupOrder_Init(object sender, EventArgs e)
    {
        PopupControl popupOrder = sender as PopupControl;

        List<PolicyDestinationViewInfo> views = GetDestinationViewInfos(true);

        for (int i = 0; i < views.Count; i++)
        {
            popupOrder.Items.Add(new TreeListItem((i + 1).ToString()));
        }
    }

    protected void m_popupOrder_DataBinding(object sender, EventArgs e)
    {
        PopupControl popupOrder = sender as PopupControl;

        PolicyDestinationViewInfo view = DataBinder.GetDataItem(popupOrder.NamingContainer) as PolicyDestinationViewInfo;

        // Order is 1-based, so it matches the item texts added in m_popupOrder_Init.
        popupOrder.SelectedValue = view.DestinationData.Order.ToString();
    }

    /// <summary>
    /// Moves one destination to a new 1-based position and shifts the entries in between by one,
    /// assuming entry i holds order i + 1. Moving from 2 to 4: indices 2 and 3 (orders 3 and 4)
    /// become 2 and 3, and the moved entry becomes 4. Moving from 4 to 2: indices 1 and 2 (orders 2
    /// and 3) become 3 and 4, and the moved entry becomes 2. Picking the same position makes the
    /// range empty, so nothing shifts.
    /// </summary>
    protected void m_popupOrder_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        PolicyDestinationViewInfo viewInfo = GetPolicyViewData(sender);
        if (viewInfo != null)
        {
            // The popup's items are all numbers from m_popupOrder_Init, so this parse expects a
            // numeric value.
            int nSelectedValue = int.Parse(sender.SelectedValue);
            int nOldOrder = viewInfo.DestinationData.Order;
            int beginIndex = (nSelectedValue > nOldOrder) ? nOldOrder : nSelectedValue - 1;
            int endIndex = (nSelectedValue > nOldOrder) ? nSelectedValue : nOldOrder - 1;

            List<PolicyDestinationViewInfo> infos = GetDestinationViewInfos(false);

            for (int i = beginIndex; i < endIndex; i++)
            {
                int nNewOrder = (nSelectedValue > nOldOrder) ? i : (i + 2);
                infos[i].Order = nNewOrder;
                infos[i].DestinationData.Order = nNewOrder;
            }

            viewInfo.DestinationData.Order = nSelectedValue;
            viewInfo.Order = nSelectedValue;

            SetDestinationViewInfos(infos, false);

            m_gridViewPolicies.DataSource = infos;
            m_gridViewPolicies.DataBind();
        }
    }

    protected void m_reiterateMultiTeamCheck_OnInit(object sender, EventArgs e)
    {
        // Checked only when reiteration is on and the amount is not zero.
        m_reiterateMultiTeamCheck.Checked = Reiterate && ReiterationAmount != 0;
    }

    protected void m_reiterateMultiTeamCheck_OnChange(object sender, EventArgs e)
    {
        Reiterate = m_reiterateMultiTeamCheck.Checked;
    }

    /// <summary>
    /// A non-numeric entry stores -1 and leaves the checkbox as it is. "0" stores -1 and turns
    /// reiteration off. Any other number is stored as it is, for example "3" gives 3.
    /// </summary>
    protected void m_reiterateMultiTeamCount_OnTextChanged(object sender, EventArgs e)
    {
        int nResult = -1;

        if (!int.TryParse(m_reiterateMultiTeamCount.Text, out nResult))
            nResult = -1;

        if (nResult == 0)
        {
            ReiterationAmount = -1;
            m_reiterateMultiTeamCheck.Checked = false;
            // Setting Checked in code does not raise the change event, so the handler is called
            // directly to keep Reiterate in step with the checkbox.
            m_reiterateMultiTeamCheck_OnChange(m_reiterateMultiTeamCheck, new EventArgs());
            return;
        }
        ReiterationAmount = nResult;
    }

    protected void m_popupNotificationChannel_Init(object sender, EventArgs e)
    {
        PopupControl popupChannel = sender as PopupControl;

        PolicyDestinationViewInfo viewInfo = GetPolicyViewData(popupChannel);

        // Channels are filled only for data rows whose channel column is visible; footer rows
        // return null and are skipped.
        if (viewInfo != null && viewInfo.ChannelVisible)
        {
            PolicyUIManager.PopulateChannels(popupChannel, PolicyAlertTypes.Default, PolicyProcedures.Escalation, true);
        }
    }

    protected void m_popupNotificationChannel_DataBinding(object sender, EventArgs e)
    {
        PopupControl popupChannel = sender as PopupControl;

        PolicyDestinationViewInfo viewInfo = DataBinder.GetDataItem(popupChannel.NamingContainer) as PolicyDestinationViewInfo;

        // Shows the destination's stored channel; visibility follows ChannelVisible on each
        // binding.
        popupChannel.SelectedValue = viewInfo.DestinationData.ServiceTo;

        popupChannel.Visible = viewInfo.ChannelVisible;
    }

    protected void m_popupNotificationChannel_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        PolicyDestinationViewInfo viewInfo = GetPolicyViewData(sender);
        if (viewInfo != null)
        {
            // The new channel is stored on the view info right away; the list is stored later by
            // the handlers that call SetDestinationViewInfos.
            viewInfo.DestinationData.ServiceTo = sender.SelectedValue;

            // When the control reports that the selected value was hidden, the page header warns
            // that the channels were reset.
            if(e.SelectedValueHided)
            {
                m_header.SetHeader(UserMessages.POLICY_CHANNELS_RESET, HeaderTypes.Warning);
            }            
        }
    }

    private PolicyDestinationViewInfo GetPolicyViewData(Control control)
    {
        GridViewRow gridViewRow = control.NamingContainer as GridViewRow;

        // Returns null for rows that are no data rows, such as a footer row. Callers must check
        // for null. (Mono adds a row's data key only after the row's controls are initialized, so
        // the row is looked up by its type and index, not by its key.)
        if (gridViewRow.RowType == DataControlRowType.DataRow && gridViewRow.RowIndex < GetDestinationViewInfos(true).Count)
            return GetDestinationViewInfos(true)[gridViewRow.RowIndex];

        return null;
    }

    protected void m_popupNotificationMethod_Init(object sender, EventArgs e)
    {
        PopupControl popupProcedure = sender as PopupControl;

        PolicyDestinationViewInfo viewInfo = GetPolicyViewData(popupProcedure);

        if (viewInfo != null)
        {
            // The options are filled only when the procedure popup is visible, but the stored
            // selection is set in either case.
            if (viewInfo.SelectedNotificationMethodVisible)
            {
                PolicyDestinationTypes policyDestinationType = PolicyManager.ConvertRecipientTypeToPolicyDestinationType(viewInfo.DestinationData.WorkflowType);

                PolicyUIManager.PopulateProcedureSelection(popupProcedure, false, true, policyDestinationType, true, false);
            }

            popupProcedure.SelectedValue = viewInfo.SelectedNotificationMethod;
        }
    }

    protected void m_popupNotificationMethod_DataBinding(object sender, EventArgs e)
    {
        PopupControl popNotificationMethod = sender as PopupControl;

        PolicyDestinationViewInfo viewInfo = DataBinder.GetDataItem(popNotificationMethod.NamingContainer) as PolicyDestinationViewInfo;
        if(viewInfo != null)
        {
            popNotificationMethod.SelectedValue = viewInfo.SelectedNotificationMethod;

            popNotificationMethod.Visible = viewInfo.SelectedNotificationMethodVisible;
        }        
    }

    /// <summary>
    /// Applies a newly chosen procedure to the row's destination. It recomputes the broadcast
    /// options, workflow type and alerting time, sets up the broadcast, voice-conference or feed
    /// workflow, and writes the view info back into the stored list at the row's index.
    /// </summary>
    protected void m_popupNotificationMethod_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        PopupControl popupNotificationMethod = sender;

        PolicyDestinationViewInfo viewInfo = GetPolicyViewData(popupNotificationMethod);

        if (viewInfo != null)
        {
            // A value that does not parse becomes PolicyProcedures.None.
            PolicyProcedures procedure = EnumHelper.ParseToEnum(sender.SelectedValue, PolicyProcedures.None);

            viewInfo.SelectedNotificationMethod = sender.SelectedValue;

            EABroadcastOptions broadcastOptions = viewInfo.DestinationData.BroadcastOptions;

            // VoiceConference replaces all broadcast options with these two flags; any other
            // procedure keeps the existing flags but clears FirstUserAckAcksAlert.
            if(procedure == PolicyProcedures.VoiceConference)
            {
                broadcastOptions = EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks | EABroadcastOptions.FirstUserAckAcksAlert;
            }
            else
            {
                broadcastOptions &= ~EABroadcastOptions.FirstUserAckAcksAlert;
            }

            // A parameter recipient keeps the kind of account its parameter names (team, schedule...).
            DestinationParamTypes? paramType = viewInfo.DestinationAddressType == PolicyAddressTypes.param
                ? PolicyManager.ConvertToDestinationParamType(viewInfo.DestinationData.WorkflowType)
                : (DestinationParamTypes?)null;
            // The workflow type is derived again from the address type, procedure, options and
            // parameter kind, so it always matches the new procedure.
            viewInfo.DestinationData.WorkflowType = PolicyManager.ConvertToRecipientType(viewInfo.DestinationAddressType, procedure, broadcastOptions, paramType);
            // OnCall uses EAALERTINGTIMES_BOTH; every other procedure alerts Always.
            viewInfo.DestinationData.AlertingTime = (procedure == PolicyProcedures.OnCall) ? EAAlertingTimes.EAALERTINGTIMES_BOTH : EAAlertingTimes.Always;


            if (procedure == PolicyProcedures.VoiceConference)
            {
                // A voice conference closes the alert as soon as one acknowledgement is received.
                viewInfo.DestinationData.SetBroadcastWorkflow(WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived, 1, broadcastOptions);
            }
            else if (procedure == PolicyProcedures.Broadcast)
            {
                var destinationData = viewInfo.DestinationData;
                // Defaults are applied only when the stored requirement for the current counting
                // mode is unset (-1), or when the local options add total-number counting that the
                // stored options lack.
                if ((!destinationData.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) && destinationData.BroadcastPercentages == -1) ||
                    (destinationData.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) && destinationData.BroadcastTotalNumber == -1) ||
                    (!destinationData.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) &&
                        broadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks)))
                {
                    // The acknowledgement settings are used for an acknowledgement-based workflow
                    // and the delivery settings otherwise. When the chosen setting has no value,
                    // SetBroadcastWorkflow is not called and the stored workflow stays as it was.
                    if (destinationData.BroadcastWorkflowAction == WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived)
                    {
                        if (AlertSettings.BroadcastMinRequiredAcknowledgementsType == BroadcastRequirements.TotalNumber)
                        {
                            broadcastOptions |= EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
                        }

                        if (AlertSettings.BroadcastMinRequiredAcknowledgements.HasValue)
                        {
                            destinationData.SetBroadcastWorkflow(WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived, AlertSettings.BroadcastMinRequiredAcknowledgements.Value, broadcastOptions);
                        }
                    }
                    else
                    {
                        if (AlertSettings.BroadcastMinRequiredDeliveriesType == BroadcastRequirements.TotalNumber)
                        {
                            broadcastOptions |= EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
                        }

                        if (AlertSettings.BroadcastMinRequiredDeliveries.HasValue)
                        {
                            destinationData.SetBroadcastWorkflow(WorkflowActionsBroadcast.CloseAlertWhenMinDeliveriesConfirmed, AlertSettings.BroadcastMinRequiredDeliveries.Value, broadcastOptions);
                        }
                    }
                }
            }
            else if(procedure == PolicyProcedures.Feed)
            {
                var destinationData = viewInfo.DestinationData;

                // The total-number flag maps to enum value 1 and its absence to 0; the next line
                // reads BroadcastTotalNumber for TotalNumber and BroadcastPercentages otherwise.
                BroadcastRequirements requirementType = (BroadcastRequirements)(destinationData.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) ? 1 : 0);
                int requirement = requirementType == BroadcastRequirements.TotalNumber ? destinationData.BroadcastTotalNumber : destinationData.BroadcastPercentages;

                // An unset requirement takes the configured feed minimum and its type. Example:
                // flag set, total -1, configured minimum 5 gives requirement 5 with the configured
                // type. Without a configured value, -1 is passed on unchanged.
                if (requirement == -1)
                {
                    if (AlertSettings.FeedMinRequiredDeliveries.HasValue)
                    {
                        requirement = AlertSettings.FeedMinRequiredDeliveries.Value;
                        requirementType = AlertSettings.FeedMinRequiredDeliveriesType;
                    }
                }

                destinationData.SetFeedWorkflow(requirement, requirementType);
            }


            // The row is known to be a data row here, because GetPolicyViewData returned a value
            // for it.
            GridViewRow gridViewRow = popupNotificationMethod.NamingContainer as GridViewRow;

            List<PolicyDestinationViewInfo> policyViewInfos = GetDestinationViewInfos(false);
            if (policyViewInfos != null)
            {
                // Replaces the list entry at the row's index with this view info before the list
                // is stored.
                policyViewInfos[gridViewRow.RowIndex] = viewInfo;
                SetDestinationViewInfos(policyViewInfos, false);
            }
        }
    }

    #endregion

    #region DropDownAccountSelector Methods

    public void AccountSelector_SelectionChanged(object sender, EventArgs e)
    {
        Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector dropDownAccountSelector = sender as Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector;

        // Does nothing when no account is selected; otherwise the selected account's address is
        // added as a new destination.
        if (dropDownAccountSelector.SelectedItem != null)
        {
            PolicyAddress policyAddress = dropDownAccountSelector.GetPolicyAddress();

            AddDestination(policyAddress);
        }
    }

    #endregion
}
