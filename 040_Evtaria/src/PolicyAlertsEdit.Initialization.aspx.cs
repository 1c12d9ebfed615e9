/*
 * Sets up the page that creates a new alert policy or edits an existing one selected by CurrentID.
 * Page_Init registers client scripts and stops early when the server is suspended. Otherwise, on
 * its first run, it limits field lengths, clears the session policy XSL on fresh views, works out
 * the return Referrer and then calls InitFields. InitFields loads tenants, event providers and the
 * stored policy, then InitPolicyFields fills the general tab, the conditions and the destination
 * controls from the policy and PolicyXsl. When no policy is loaded and an eventid is in the query
 * string, the conditions are prefilled from a system log entry or from the event's message XML.
 * InitTabNavigation and InitActionBar run on every call, including calls made after m_bInitialized
 * is set.
 */
using System;
using System.Linq;
using System.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.SystemLog;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Web.Helper;
using static Evtaria.Web.Helper.RequestParam;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.EnterpriseAlert.Events;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.Xsl;
using Resources;
using System.Collections.Specialized;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

/*
The Policy Editing Page has two Modi: creating a new one or editing an existing one.
*/

public partial class pages_PolicyAlertsEdit : TabbedBasePage2
{
    #region pageLoad & Init

    /// <summary>
    /// Get passed data, and initialize page
    /// </summary>
    /// <param name="sender"></param> 
    /// <param name="e"></param>
    protected override void Page_Init(object sender, EventArgs e)
    {
        // The scripts are registered before the suspension check returns, so they are present even
        // when only the suspended-server warning is shown.
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/Policy" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/compositionControl" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/watermarkExtender" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/singlePostbackFix" + JS));

        // The options control's init handler is called directly with null arguments and before its
        // display flags are set below. This happens on every Page_Init, including when the server
        // is suspended.
        m_policyOneWayAlertOptionsEdit_Init(null, null);

        m_policyOneWayAlertOptionsEdit.ShowTableTitle = false;
        m_policyOneWayAlertOptionsEdit.ShowPropertyValuesHeader = false;
        m_policyOneWayAlertOptionsEdit.ShowingMore = true;

        string strServerErrorHeaderText;
        // When the server is suspended, only a warning header is set and the method returns.
        // Fields, tab navigation and the action bar are then never initialized for this request.
        if (CheckIfServerSuspended(StringTable.HEADER_TEXT_CONFIG_SUSPENDED_ALERT_POLICIES, out strServerErrorHeaderText))
        {
            m_header.SetHeader(strServerErrorHeaderText, HeaderTypes.Warning);

            return;
        }

        // The block below runs only while m_bInitialized is false, and the flag is set at its end.
        // A later Page_Init on the same instance skips field loading but still rebuilds tab
        // navigation and the action bar.
        if (!m_bInitialized)
        {
            // update policy name field, maxlength is 100 chars
            m_txtName.MaxLength = 100;
            //update policy description field, maxlength is 250 chars
            m_txtDescription.MaxLength = 250;

            if (!IsPostBack)
            {
                // Requests from the file uploader and POST requests that are not postbacks keep
                // the stored policyXsl. Only plain non-POST first views clear it.
                if (!IsFileUploaderRequest && !Request.HttpMethod.Equals("POST", StringComparison.OrdinalIgnoreCase))
                {
                    FundamentalBasePage.Logger.LogDebug("Non Postback Request: Removing policyXsl from Session");

                    // This is a fresh page view (not a postback).
                    // Always remove all policyXsl from session,
                    // as the page must determine where to get data from (querystring or from session database).
                    Session[State.SessionKey + "policyXsl"] = null;
                }

                // Only links that create a policy from an event carry eventid. That branch uses
                // the event to prefill the form instead of the saved tag state.
                if (Request.QueryString["eventid"] != null)
                {
                    // Reset TAG UI state, since the TAG CV is initialized from an event.
                    State["PolicyAlerts.SelectedTag"] = null;

                    // This call forces a refresh of the event provider lists that the constructor of this class greps from HttpContext.Current.Cache.
                    EventProviderManager.RefreshEventProviders(false);
                }

                // url referrer for page redirection after save, cancels, errors, etc
                string strReferrer = "PolicyAlerts.aspx";
                // The return target defaults to the policy list. Example: a referrer ending in
                // "PolicyAlerts.aspx?page=2" with id=15 in the request gives "PolicyAlerts.aspx"
                // plus a CurrentListelementID=15 parameter, and ReferrerQuery becomes "?page=2".
                // Segments never include the query string.
                var referrerUrl = Request.UrlReferrer;
                if (referrerUrl != null && referrerUrl.Segments != null && referrerUrl.Segments.Length > 0)
                {
                    string strLastSegment = referrerUrl.Segments[referrerUrl.Segments.Length - 1];

                    // if referer was the login page, we assume that the session had timed out,
                    // and we can't assume that we came from the same page (could have been a deep link)
                    if (strLastSegment.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1
                        &&
                        strLastSegment.IndexOf("policyalertsedit.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        strReferrer = strLastSegment;

                        // save present page id for scroll-back
                        int nID = WebIOHelper.GetInstance().GetRequestParamInt(ReqParams.id);
                        // The id is appended only when it is zero or greater.
                        if (nID >= 0)
                        {
                            strReferrer = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.CurrentListelementID, nID.ToString(), strReferrer);
                        }

                        // save policy list query string
                        ReferrerQuery = referrerUrl.Query;
                    }

                    // if current page is Referrer, use current Referrer
                    if (strLastSegment.IndexOf("policyalertsedit.aspx", StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        // When the page was reached from itself, the value already held in
                        // Referrer is kept, so the original list target survives the reload.
                        strReferrer = Referrer;
                    }
                }
                // Referrer is assigned on every first view, and it falls back to the list page
                // when the browser sent no referrer.
                Referrer = strReferrer;
            }

            // init page
            InitFields();

            // These are read after InitFields so they reflect whatever PolicyXsl holds then. With
            // no PolicyXsl they become false and -1.
            Reiterate = PolicyXsl != null ? PolicyXsl.ReIterate : false;
            ReiterationAmount = PolicyXsl != null ? PolicyXsl.MaxReIterations : -1;

            // honour multiview's state when page gets loaded / re-posted
            if (!IsPostBack)
            {
                // Only a positive selectedTab index switches the view. Zero or a negative value
                // leaves the multiview on its default view.
                int nActiveView = WebIOHelper.GetInstance().GetRequestParamInt(ReqParams.selectedTab);
                if (nActiveView > 0)
                {
                    m_multiView.ActiveViewIndex = nActiveView;
                }
            }

            // show copy message
            if (!IsPostBack)
            {
                string copyFlag = WebIOHelper.GetInstance().GetRequestParamString(ReqParams.CompleteMessage);
                // The copy notice appears only when CompleteMessage equals "copied" exactly, with
                // the same case.
                if (!string.IsNullOrEmpty(copyFlag) && copyFlag.Equals("copied"))
                {
                    m_header.SetHeader(UserMessages.OK_DATA_COPIED_POLICY, HeaderTypes.OK);
                }
            }

            // prevent re-initialization
            m_bInitialized = true;
        }

        // the multi view follows the tab header
        InitTabNavigation();

        // (re-)init page action bar
        InitActionBar();
    }

    /// <summary>
    /// Fills the event type popup for the current provider and remembers that provider in
    /// m_nEventTypeProviderId. When the provider is unchanged, the list is rebuilt only if nothing
    /// is selected yet and a policy with a stored event type can be restored. Providers that do not
    /// support event types leave the popup untouched.
    /// </summary>
    private void InitEventTypes(Evtaria.DataAccess.EA.Database.Policy policy)
    {
        if (!SelectedProviderSupportsEventTypes)
        {
            return;
        }

        int? nProviderId = SelectedProviderId;
        // When no provider is selected in the UI, the provider stored on the policy is used
        // instead.
        if (!nProviderId.HasValue && policy != null)
        {
            nProviderId = policy.EventProviderID;
        }
        var nSelectedEventTypeId = SelectedEventTypeId;

        // This is a nullable comparison, so two null provider ids also count as the same provider.
        if (nProviderId == m_nEventTypeProviderId)
        {
            if (nSelectedEventTypeId.HasValue || policy == null || policy.EventTypeID == null)
            {
                return;
            }
        }

        m_popupEventTypes.Items.Clear();

        m_listEventTypes = EventProviderDataManager.GetEventTypes(nProviderId.Value);

        // Types whose Options value has bit 1 set are left out. Example: Options 3 gives 3 & 1 = 1
        // and is skipped, while Options 2 is listed. The rest are sorted by their resolved display
        // name.
        foreach (var et in (from et in m_listEventTypes
                            where ((et.Options & 1) == 0)
                            select new { ID = et.ID, DisplayName = StringFormatter.ResolveName(et.DisplayName), EvtType = et }
                           ).OrderBy(e => e.DisplayName))
        {
            m_popupEventTypes.Items.Add(new TreeListItem { Text = et.DisplayName, Value = et.ID.ToString(), ImageUrl = "../images/Alarm/document_pulse.png", Tag = et.EvtType });
        }

        // The selection comes from the current UI choice first, then from the policy's stored
        // type. Only for HPOM does it fall back to the first type in m_listEventTypes, which is in
        // the order the data manager returned and not the alphabetical order of the popup.
        if (nSelectedEventTypeId == null && policy != null)
        {
            nSelectedEventTypeId = policy.EventTypeID;
            if (nSelectedEventTypeId == null && m_listEventTypes.Count > 0)
            {
                if (IsHPOMSelected)
                {
                    nSelectedEventTypeId = m_listEventTypes.First().ID;
                }
            }
        }

        if (nSelectedEventTypeId != null)
        {
            m_popupEventTypes.SelectedValue = nSelectedEventTypeId.Value.ToString();
        }

        // Recording the provider here is what makes the early return above skip a rebuild on the
        // next call.
        m_nEventTypeProviderId = nProviderId;
    }

    /// <summary>
    /// Tenants are set up first because the event provider list is filtered by the selected tenant
    /// IDs. An existing policy that is missing or has Type 2 is treated as not found. SetInitError
    /// then redirects back to Referrer.
    /// </summary>
    private void InitFields()
    {
        InitTenants(CurrentID);

        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, m_pcTenants, EntityTypes.Policy).ToArray();
        PolicyUIManager.PopulateEventProvidersDropDown(m_popupSelectionEventProviders, tenantIDs);

        if (CurrentID != -1)
        {
            m_policy = PolicyDataManager.GetPolicyByID(CurrentID);

            if (m_policy == null || m_policy.Type == 2)
            {
                SetInitError(StringTable.ERROR_ALERT_POLICY_NOT_FOUND);

                return;
            }

            // CurrentPolicyAclID starts at 0, so an early return for a missing identity leaves it
            // at 0. With a linked access control item and at least one permission, it becomes that
            // item id. Otherwise it becomes -1.
            CurrentPolicyAclID = 0;
            SetPageHeadline(m_policy.Name);

            var userInfo = MMIdentity.Current?.UserInfo;
            if (userInfo == null)
            {
                return;
            }
            if (m_policy.AccessControlItemID.HasValue && AccessControlManager.GetPermissionsCount(userInfo.Id, userInfo.IsGlobalAdmin(), m_policy.ID, EntityTypes.Policy, m_policy.AccessControlItemID.Value) > 0)
            {
                CurrentPolicyAclID = m_policy.AccessControlItemID.Value;
            }
            else
            {
                CurrentPolicyAclID = -1;
            }

            InitPolicyFields(m_policy);

            // The trigger-after checkbox is read only after InitPolicyFields has run for this
            // policy.
            PolicyCompositionOptions compOpts = m_chkTriggerAfter.Checked
                                                ? PolicyCompositionOptions.TriggerAfter
                                                : PolicyCompositionOptions.Default;
            m_policyComposition.SetCompositionDetails(SelectedProvider, m_policy, compOpts, SelectedEventTypeIdInt);
        }
        else
        {
            // A new policy gets the default fields and starts out active.
            SetPageHeadline(StringTable.PAGE_HEADLINE_NEW_ALERT_POLICY);

            InitPolicyFields(null);
            m_chkActive.Checked = true;
        }
    }

    /// <summary>
    /// Prepares the tenant selection controls for the policy (null or -1 for a new one). On fresh,
    /// non-uploader views, the tenant IDs stored in the session for policies are cleared so that
    /// earlier selections do not carry into this view.
    /// </summary>
    private void InitTenants(int? policyId)
    {
        TenantSelectionManager.InitTenantSelection(policyId, EntityTypes.Policy, m_pcTenants, labelTenants, m_trTenants, m_ValidateTenants);

        if (!IsPostBack && !IsFileUploaderRequest)
        {
            TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.Policy);
        }
    }

    /// <summary>
    /// Redirects to the insufficient-permissions handling when CheckPolicyPermissions fails, and
    /// otherwise does nothing.
    /// </summary>
    private void InitPolicyPermissions(Evtaria.DataAccess.EA.Database.Policy policy)
    {
        if (!CheckPolicyPermissions(policy))
        {
            RedirectForInsufficientPermissions();
        }
    }

    /// <summary>
    /// As a side effect this always resets Readonly to false. An existing policy needs edit
    /// permission on its ID, and a new one needs the CreatePolicy requirement.
    /// </summary>
    private bool CheckPolicyPermissions(Evtaria.DataAccess.EA.Database.Policy policy)
    {
        Readonly = false;
        return policy != null ? RoleManager.HasEditPolicyPermissions(MMIdentity.UserInfo, policy.ID) : ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy);
    }

    /// <summary>
    /// Loads the script selection list only for Custom alert types, and only once. It is skipped
    /// when the list already has items or an earlier call on this instance has set
    /// m_bInitScriptControlCalled.
    /// </summary>
    private void InitScriptControl(PolicyAlertTypes alertType)
    {
        if (alertType != PolicyAlertTypes.Custom)
        {
            return;
        }

        // init script list once
        if (m_alertDestinationScriptSelectionControl.Items.Count > 0)
        {
            return;
        }

        if (m_bInitScriptControlCalled)
        {
            return;
        }

        var tenantIds = TenantSelectionManager.GetSelectedTenantIDs(Session, m_pcTenants, EntityTypes.Policy)?.ToArray();
        // The flag is set before loading, so a load that reports an error is not retried on this
        // instance.
        m_bInitScriptControlCalled = true;

        var scriptInfo = new PolicyUIManager.InitScriptInfo();
        PolicyUIManager.InitControls_Script(m_alertDestinationScriptSelectionControl, scriptInfo, tenantIds);

        if (scriptInfo.InitializationError)
        {
            // A script loading error is shown as a warning header and does not stop page setup.
            m_header.SetHeader(scriptInfo.ErrorMessage, HeaderTypes.Warning);
        }
    }

    /// <summary>
    /// The order matters here: the general tab selects the provider and event type, and the
    /// destination control below is built from those selections. The recovery, trigger and
    /// suppression readers receive both the policy and PolicyXsl, either of which may be null.
    /// </summary>
    private void InitPolicyFields(Evtaria.DataAccess.EA.Database.Policy policy)
    {
        InitGeneralTab(policy);

        ReadRecoveryTimeProperties(policy, PolicyXsl);
        ReadPolicyTriggerAfterProperties(policy, PolicyXsl);
        ReadDuplicateSuppressionMessageProperties(policy, PolicyXsl);

        SetConditionsTab();

        if (PolicyXsl != null)
        {
            InitScriptControl(PolicyXsl.PrimaryDestination.PolicyAlertType);
        }

        // The address destination list is built from the provider and event type chosen by
        // InitGeneralTab, for both new and existing policies.
        PolicyUIManager.InitControls_Address_Destination(m_alertDestinationSelectionControl, SelectedProvider, SelectedEventTypeId, CurrentID);

        // Without a policy XSL the form falls back to a multi-destination escalation to a team
        // during business hours.
        if (PolicyXsl == null)
        {
            //backward compatibility
            m_alertPolicyDestinationType.SelectedValue = AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert.ToString();
            m_alertDestinationSelectionControl.SelectedValue = Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType.Team.ToString();
            m_policyOneWayAlertOptionsEdit.SetSelectedAlertingTime(EAAlertingTimes.BusinessHours);
        }
        else
        {
            // The options control is filled first, because SelectedAlertingTime and
            // XslAlertingTime are read from it further down.
            m_policyOneWayAlertOptionsEdit.FromXsl(PolicyXsl);

            m_policyAlertEditDialog.SetPolicyXSL(PolicyXsl);


            m_alertPolicyDestinationType.SelectedValue = PolicyXsl.AlertPolicyDestinationType.ToString();

            //based on header we should read from policy alert type or from policy policy alert destination type
            m_detailsHeaderText.Text = SelectedPolicyAlertDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert ?
                                            StringTable.ALERT_POLICY_HEADER_WORKFLOW_DETAILS : StringTable.ALERT_POLICY_HEADER_SIMPLE_WORKFLOW_DETAILS;

            if (PolicyXsl.Policy != null)
            {
                // For workflow targets the destination is the script selected in the script
                // control. All other targets go to the account destination control.
                if (PolicyXsl.PrimaryDestination.EventTargetType == EventTargetTypes.wokflow)
                {
                    m_alertDestinationScriptSelectionControl.SelectedValue = PolicyXsl.Policy.Destination;
                }
                else
                {
                    EAAlertingTimes alertingTime = m_policyOneWayAlertOptionsEdit.SelectedAlertingTime;
                    // If the XSL destination cannot be matched to an entry in the control, it is
                    // still shown, but marked as invalid with a prompt to pick a valid one.
                    if (!PolicyUIManager.FromXsl_SetAlertDestination(m_alertDestinationSelectionControl, PolicyXsl))
                    {
                        PolicyUIManager.SetInvalidAccount(m_alertDestinationSelectionControl, PolicyXsl.PrimaryDestination.Destination,
                            StringTable.POLICY_SELECT_VALID_DESTINATION);
                    }

                    //without knowing the policy templates, we decide whether to use the OnCall procedure from PolicyXML
                    DestinationParamTypes destinationparamType = DestinationParamTypes.Unknown;
                    PolicyProcedures procedure;
                    // A schedule address whose alerting time includes all bits of BusinessHours is
                    // forced to the OnCall procedure. Any other case derives the procedure from
                    // the XSL workflow type, destination type and alerting time.
                    if (SelectedPolicyDestinationAddress == PolicyAddressTypes.schedule && ((int)alertingTime & (int)EAAlertingTimes.BusinessHours) == (int)EAAlertingTimes.BusinessHours)
                    {
                        procedure = PolicyProcedures.OnCall;
                    }
                    else
                    {
                        procedure = PolicyManager.GetPolicyProcedure(PolicyXsl.PrimaryDestination.WorkflowType, PolicyXsl.PrimaryDestination.DestinationType, m_policyOneWayAlertOptionsEdit.XslAlertingTime);
                    }

                    // For parameter addresses the destination type popup is set by index. In the
                    // multi-destination case, User maps to 0, Schedule to 2, CloudTeam to 3 and
                    // anything else to 1. Because the procedure is checked first, User wins even
                    // when the parameter type is Schedule. In the simple case, Feed maps to 0 and
                    // Address to 1, and any other procedure leaves the popup as it is.
                    if (SelectedPolicyDestinationAddress == PolicyAddressTypes.param)
                    {
                        destinationparamType = PolicyManager.ConvertToDestinationParamType(PolicyXsl.PrimaryDestination.WorkflowType);
                        if (SelectedPolicyAlertDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
                        {
                            if (procedure == PolicyProcedures.User)
                            {
                                m_popupDestinationType.SelectedIndex = 0; // user
                            }
                            else if (destinationparamType == DestinationParamTypes.Schedule)
                            {
                                m_popupDestinationType.SelectedIndex = 2; // schedule
                            }
                            else if (destinationparamType == DestinationParamTypes.CloudTeam)
                            {
                                m_popupDestinationType.SelectedIndex = 3; // cloudteam
                            }
                            else
                            {
                                m_popupDestinationType.SelectedIndex = 1; // team
                            }
                        }
                        else
                        {
                            // SIMPLE
                            if (procedure == PolicyProcedures.Feed)
                            {
                                m_popupDestinationType.SelectedIndex = 0; // Feed
                            }
                            else if (procedure == PolicyProcedures.Address)
                            {
                                m_popupDestinationType.SelectedIndex = 1; // Address
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the general tab from the policy, or, for a new policy, from the event in the query
    /// string and the saved tag. The event provider is matched by the policy's Groupname.
    /// </summary>
    private void InitGeneralTab(Evtaria.DataAccess.EA.Database.Policy policy)
    {
        if (policy != null)
        {
            m_chkActive.Checked = policy.Active;
            m_txtName.Text = policy.Name;
            m_txtDescription.Text = policy.Description;

            // A null Groupname is compared as an empty string.
            string strGroupName = policy.Groupname ?? "";
            var providerId = EventProviderManager.GetEventProviders(false).Where(e => e.Name.Equals(strGroupName)).FirstOrDefault();
            if (providerId == null)
            {
                // A group name with no matching provider is added as an extra item built from an
                // unknown-provider object. This branch adds the item but does not select it.
                var unknownProvider = EventProviderManager.GetUnknownEventProvider(strGroupName);
                var item = PolicyUIManager.GetEventProviderTreeListItem(unknownProvider, false, false);
                m_popupSelectionEventProviders.Items.Add(item);
                providerId = unknownProvider;
            }
            else if (providerId.IsConnectorModuleService())
            {
                // Connector module services are selected by provider ID. Other providers prefer
                // the policy's ServiceID when it parses as a GUID.
                m_popupSelectionEventProviders.SelectedValue = providerId.ID.ToString();
            }
            else
            {
                Guid serviceId;
                if (!string.IsNullOrEmpty(policy.ServiceID) && Guid.TryParse(policy.ServiceID, out serviceId))
                {
                    m_popupSelectionEventProviders.SelectedValue = serviceId.ToString();
                    // When the service GUID is not in the list, a placeholder item named after the
                    // stored service name (or an unknown-source text) is added and then selected.
                    if (m_popupSelectionEventProviders.SelectedItem == null)
                    {
                        string serviceName = string.IsNullOrEmpty(policy.ServiceName) ? StringTable.POLICY_SOURCE_UNKNOWN : policy.ServiceName;
                        var item = new TreeListItem
                        {
                            Text = serviceName,
                            Value = serviceId.ToString(),
                            ImageUrl = "~/images/Media/note_plain.png",
                        };
                        m_popupSelectionEventProviders.Items.Add(item);
                        m_popupSelectionEventProviders.SelectedValue = serviceId.ToString();
                    }
                }
                else
                {
                    m_popupSelectionEventProviders.SelectedValue = providerId.ID.ToString();
                }
            }

            InitEventTypes(m_policy);

            // Tag names are shown as one comma-and-space separated string.
            textTag.Text = string.Join(", ", policy.PolicyTags.Select(t => t.Tag.Name).ToArray());

            var strConditions = m_policy.Condition;
            if (!string.IsNullOrEmpty(strConditions))
            {
                // A stored condition is handed to the condition control only when it is non-empty,
                // so a blank condition leaves the control's default.
                m_conditionControl.XslConditionsString = strConditions;
            }
        }
        else
        {
            // Prefilling from the event runs before InitEventTypes, so the provider selected from
            // the event drives the event type list.
            InitConditionXslParametersFromEvent();

            if (!string.IsNullOrEmpty(SelectedTag))
            {
                textTag.Text = SelectedTag;
            }

            InitEventTypes(null);
        }
    }
    /// <summary>
    /// Adds one assign-value condition for the XPath, but only when the value is non-empty. A null
    /// or empty value adds nothing.
    /// </summary>
    private void AddAndUpdateCondition(XslConditionsBuilder conditionsBuilder, string strXPath, string strValue)
    {
        if (!string.IsNullOrEmpty(strValue))
        {
            var cond = conditionsBuilder.AddCondition(-1);
            conditionsBuilder.UpdateCondition(cond, strXPath, strValue, XslCondition.ConditionType.AssignValue, true);
        }
    }

    /// <summary>
    /// Prefills a new policy from the event named by the eventid query parameter. EventSourceTypes
    /// "2" reads a system log entry under the built-in provider. Any other value reads a stored
    /// event and derives the provider, tenant, event type and conditions from its message XML.
    /// </summary>
    private void InitConditionXslParametersFromEvent()
    {
        int nEventId;
        if (Request.QueryString["eventid"] != null && int.TryParse(Request.QueryString["eventid"], out nEventId))
        {
            if (Request.QueryString["EventSourceTypes"] == "2")
            {
                var severObj = SystemLogDataManager.GetById(nEventId, MMIdentity.ID, MMIdentity.IsGlobalAdmin);
                // Both the log entry and the system provider must exist, or nothing is prefilled.
                var serverProvider = EventProviderManager.GetEventProviderByName("EnterpriseAlert", false, EventProviderTypes.System);
                if (severObj != null && serverProvider != null)
                {
                    m_txtName.Text = string.Format(StringTable.ALERT_POLICY_CREATE_FROM_EVENT, nEventId);

                    m_popupSelectionEventProviders.SelectedValue = serverProvider.ID.ToString();

                    var conditionsBuilder = new XslConditionsBuilder(serverProvider, null, null);

                    AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_header/@service_from", severObj.SERVICEFROM);
                    AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/@status", severObj.ALERTTYPE);
                    // A missing error code becomes an empty string, and AddAndUpdateCondition then
                    // skips it.
                    AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/@errorcode", !severObj.ERRORCODE.HasValue ? "" : severObj.ERRORCODE.Value.ToString());
                    AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/description", severObj.MSGTEXT);
                    AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/@servername", severObj.SERVERID);


                    if (!string.IsNullOrEmpty(severObj.MSGDATA))
                    {
                        CXMLMessage xmlMessage = new CXMLMessage();
                        // The service status conditions are added only when MSGDATA loads as XML.
                        // Otherwise the message-level conditions stand alone.
                        if (xmlMessage.SetXml(severObj.MSGDATA))
                        {
                            AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/service_status/@status", xmlMessage.GetNodeValue("mm_message/mm_info/service_status/@status"));
                            AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/service_status/@statuscode", xmlMessage.GetNodeValue("mm_message/mm_info/service_status/@statuscode"));
                            AddAndUpdateCondition(conditionsBuilder, "mm_message/mm_info/service_status/@changed", xmlMessage.GetNodeValue("mm_message/mm_info/service_status/@changed"));
                        }
                    }

                    // The condition control is overwritten only when at least one condition was
                    // built.
                    if (conditionsBuilder.XslConditions.Count > 0)
                    {
                        string strXsl = conditionsBuilder.GetXslDocument().ToString();
                        m_conditionControl.XslConditionsString = strXsl;
                    }
                }
            }
            else
            {
                // ok init condition
                var ev = EventsDataManager.GetEventById(nEventId);
                if (ev != null)
                {
                    string moduleAgentGuid = null;
                    string moduleName = null;
                    string serviceNameOrIP = null;
                    string serviceName = null;
                    EventProvider provider = null;
                    ModulePathInfo modulePathInfo = null;
                    NameValueCollection evtParams = null;
                    string otoAgentType = null;
                    XslConditionsBuilder conditionsBuilder;

                    // For events tied to a module service, the first tenant in m_pcTenants that
                    // the service belongs to is selected. The provider list is then repopulated
                    // for that tenant alone, and the loop stops after that match.
                    if (ev.ModuleServiceID.HasValue) // in case of event that is ARF / APP / OCP
                    {
                        var associatedTenants = TenantDataManager.GetTenantsOfEntity(ev.ModuleServiceID.Value, EntityTypes.ModuleService);
                        if (associatedTenants != null && associatedTenants.Any())
                        {
                            foreach (var tenantItem in m_pcTenants.Items)
                            {
                                if (associatedTenants.Any(t => tenantItem.Value == t.ID.ToString()))
                                {
                                    tenantItem.Selected = true;
                                    int tenantId;
                                    if (int.TryParse(tenantItem.Value, out tenantId) && tenantId > 0)
                                    {
                                        PolicyUIManager.PopulateEventProvidersDropDown(m_popupSelectionEventProviders, new[] { tenantId });
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // The name is set before the XML is parsed, so a parse failure still leaves
                    // the name and tenant prefilled, but with no conditions.
                    m_txtName.Text = string.Format(StringTable.ALERT_POLICY_CREATE_FROM_EVENT, nEventId);

                    var xmldoc = new CXMLMessage();
                    try
                    {
                        // A failed load and an XmlException both end the prefill quietly.
                        if (!xmldoc.LoadFromString(ev.MsgData))
                        {
                            return;
                        }
                    }
                    catch (XmlException)
                    {
                        return;
                    }

                    var serviceFrom = xmldoc.GetNodeValue("mm_message/mm_header/@service_from");

                    // Without a service_from header there is no provider to bind conditions to, so
                    // the method returns.
                    if (!string.IsNullOrEmpty(serviceFrom))
                    {
                        var serviceFromBodyGuid = xmldoc.GetNodeValue("mm_message/mm_header/@service_from_guid");

                        // parse service/module/endpoint from ev.EventSource
                        serviceName = CXMLMessage.GetMQName(serviceFrom);
                        moduleName = CXMLMessage.GetModuleName(serviceFrom);
                        serviceNameOrIP = CXMLMessage.GetServiceName(serviceFrom);

                        if (string.IsNullOrEmpty(moduleName))
                        {
                            return;
                        }

                        // get event provider for module/service
                        provider = EventProviderManager.GetEventProviderByModuleService(serviceNameOrIP, serviceFromBodyGuid, moduleName, serviceName, false);
                        if (provider == null)
                        {
                            return;
                        }
                        // The module path is looked up by the header GUID first and, failing that,
                        // by the service_from string.
                        modulePathInfo = string.IsNullOrEmpty(serviceFromBodyGuid) ? null : ModulePathManager.GetModulePathInfo(serviceFromBodyGuid);
                        if (modulePathInfo == null)
                        {
                            modulePathInfo = ModulePathManager.GetModulePathInfo(serviceFrom);
                        }
                        //Check if service name and module are same
                        if (modulePathInfo != null && modulePathInfo.Service != null && !provider.IsConnectorModuleService(modulePathInfo.Service.Module))
                        {
                            m_popupSelectionEventProviders.SelectedValue = modulePathInfo.Service.ServiceId.ToString();
                        }
                        else
                        {
                            m_popupSelectionEventProviders.SelectedValue = provider.ID.ToString();
                        }

                        evtParams = xmldoc.GetEventParameters();

                        // Only the OMSConnector provider uses the event's Type parameter as the
                        // agent type for conditions and event type lookup.
                        otoAgentType = provider.Name == "OMSConnector" && !string.IsNullOrEmpty(evtParams["Type"]) ? evtParams["Type"] : null;

                        // init conditions
                        moduleAgentGuid = modulePathInfo != null && modulePathInfo.Service != null ? modulePathInfo.Service.ServiceId.ToString() : serviceFromBodyGuid;
                        conditionsBuilder = new XslConditionsBuilder(provider, moduleAgentGuid, otoAgentType);


                        // Init Event Types
                        InitEventTypes(null);
                        if (!string.IsNullOrEmpty(otoAgentType))
                        {
                            int nEventTypeId = EventProviderDataManager.GetEventTypeId(provider.ID, otoAgentType);
                            if (nEventTypeId > 0)
                            {
                                m_popupEventTypes.SelectedValue = nEventTypeId.ToString();
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    // Each named event parameter whose value passes CanAddCondition becomes an
                    // assign-value condition. Example: Severity=Critical gives the XPath
                    // mm_message/mm_event/param[@name="Severity"]/value with the value "Critical".
                    // The value is used untrimmed.
                    foreach (string evtParamName in evtParams.Keys)
                    {
                        if (string.IsNullOrEmpty(evtParamName))
                        {
                            continue;
                        }

                        string evtParamValue = evtParams[evtParamName];
                        if (!string.IsNullOrEmpty(evtParamValue) && CanAddCondition(evtParamValue))
                        {
                            string strXPath = string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", evtParamName);

                            var cond = conditionsBuilder.AddCondition(-1);
                            conditionsBuilder.UpdateCondition(cond, strXPath, evtParamValue, XslCondition.ConditionType.AssignValue, true);
                        }

                    }

                    if (conditionsBuilder.XslConditions.Count > 0)
                    {
                        string strXsl = conditionsBuilder.GetXslDocument().ToString();

                        m_conditionControl.XslConditionsString = strXsl;
                    }


                    // Events from the OPCConnector provider default to applying once until
                    // auto-reset.
                    if (provider.Name == "OPCConnector")
                    {
                        // by default apply once until autoreset on
                        m_chkApplyOnceUntilAutoReset.Checked = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rejects null values and values that are blank after trimming. It also rejects any value that
    /// DateTimeHelper.TryParseDateTime turns into a date, so event timestamps do not become
    /// conditions. Example: "   " returns false.
    /// </summary>
    private bool CanAddCondition(string strValue)
    {
        if (strValue == null)
        {
            return false;
        }

        strValue = strValue.Trim();
        if (string.IsNullOrEmpty(strValue))
        {
            return false;
        }

        // skip formatted dates as conditions
        var dt = DateTimeHelper.TryParseDateTime(strValue);
        if (dt != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks the page as failed, swaps the content for the empty panel and keeps the error in the
    /// session for the page shown next. It then redirects to Referrer, which Page_Init assigns
    /// before InitFields runs.
    /// </summary>
    private void SetInitError(string strErrorText)
    {
        InitError = true;
        m_header.SetHeader(strErrorText, HeaderTypes.Error);
        m_divContent.Visible = false;
        m_divContentNone.Visible = true;
        SaveMessageInSession(strErrorText, PageHeaderInfoType.Error);
        UrlManager.Redirect(Referrer, true);
    }
    #endregion
}
