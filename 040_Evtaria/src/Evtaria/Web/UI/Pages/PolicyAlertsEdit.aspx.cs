    /*
     * Code-behind for editing an alert policy. Page_Load builds the duplicate suppression picker
     * and the tabs. Page_LoadComplete applies message composition and permissions. Page_PreRender
     * sets tab, action bar and info states and passes event parameters, comparable policies and
     * recommended actions to the client-side onPageInit script. Each lifecycle handler stops early
     * while the server is suspended. The duplicate suppression dialog keeps its checked parameter
     * values in DuplicateSuppressionValues so Cancel can restore them. A static web method returns
     * tag completions limited by the user's policy and team permission scopes.
     */
    using Evtaria.Common;
    using Evtaria.Common.Definitions.EnterpriseAlert;
    using Evtaria.Configuration;
    using Evtaria.DataAccess;
    using Evtaria.DataAccess.EA;
    using Evtaria.DataAccess.EA.AccessControl;
    using Evtaria.DataAccess.EA.Database;
    using Evtaria.DataAccess.EA.Modules;
    using Evtaria.DataAccess.EA.Policies;
    using Evtaria.DataAccess.EA.RemoteActions;
    using Evtaria.DataAccess.EA.Tags;
    using Evtaria.Models.AccessControl;
    using Evtaria.Models.Policies;
    using Evtaria.Web.Security.EnterpriseAlert;
    using Evtaria.Web.UI;
    using Evtaria.Web.UI.Controls;
    using Evtaria.Web.UI.Controls.PopupSelection;
    using Evtaria.Web.UI.Controls.TabControl;
    using Evtaria.Web.UI.EnterpriseAlert;
    using Evtaria.Web.UI.EnterpriseAlert.Events;
    using Evtaria.Web.UI.Policies;
    using Evtaria.Web.UI.Roles;
    using Evtaria.Web.UI.Tenants;
    using Evtaria.Xml;
    using Evtaria.Xml.Xsl;
    using Evtaria.Models.Events;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.Services;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using EventParameterDisplayedOptions = Evtaria.Models.Events.EventParameterDisplayedOptions;

    public partial class pages_PolicyAlertsEdit : TabbedBasePage2
    {
        #region DuplicateSuppresion Setup

        /// <summary>
        /// Fills the duplicate suppression picker with the selected provider's parameters, then
        /// checks the ones saved in the policy's transform. When the provider has no parameters,
        /// the whole block is skipped, including the apply-once span visibility.
        /// </summary>
        private void InitDuplicateSuppression()
        {
            if (Readonly)
                m_checkboxDuplicateSuppression.Enabled = false;

            var parameters = GetEventParametersFromSource();
            var provider = SelectedProvider;
            // Providers that are not modules get an extra external ticket ID parameter at the top
            // of the list. If the provider returned null, a new list is created to hold it.
            if (provider != null && provider.ProviderType != EventProviderTypes.Module)
            {
                var extItemId = new EventParameter { ParameterDisplayName = StringTable.LABEL_FILTER_ITEM_EXTERNAL_TICKET_ID, Name = "EAExternalEventID" };
                if (parameters == null)
                    parameters = new List<EventParameter>();

                parameters.Insert(0, extItemId);
            }

            if (parameters != null && parameters.Any())
            {
                // Drops parameters flagged as XMPP-only and parameters whose XPath is the "none"
                // match field, because neither can be offered for suppression.
                var notXMPPParams =
                    parameters.Where(
                        p =>
                        (p.ParameterOptions & EventParameterOptions.ViaXMPP) != EventParameterOptions.ViaXMPP &&
                        p.XPath != StringTable.MATCHFIELD_NONE).ToList();

                // Tracks names already added so the same parameter name is offered only once.
                var parameterNames = new List<string>();
                foreach (var item in notXMPPParams)
                {
                    if (item.UseableForDuplicateSuppression)
                    {
                        var strParameterName = item.Name;
                        // The provider is non-null here: GetEventParametersFromSource returns null
                        // without one, and the non-module insert above also needs one.
                        if (provider.ProviderType == EventProviderTypes.Module && !item.IsInDatabase)
                            strParameterName = item.XPath.Substring(item.XPath.LastIndexOfAny(new[] { '/', '@' }) + 1);

                        // Case-insensitive duplicate check, so "Host" and "host" count as the same
                        // parameter and the first one wins.
                        if (!parameterNames.Any(p => p.Equals(strParameterName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            parameterNames.Add(strParameterName);
                            var itemDistinct = new TreeListItem
                            {
                                Text = item.ParameterDisplayName,
                                Value = strParameterName,
                                CanCheck = true
                            };

                            m_duplicateSuppressionSelectionControl.Items.Add(itemDistinct);
                        }
                    }
                }

                // Items were added after the child controls may already exist, so they are rebuilt
                // to show the new items. EnsureChildControls then creates them if they were never
                // built.
                if (m_duplicateSuppressionSelectionControl.ChildControlsCreated)
                    m_duplicateSuppressionSelectionControl.RecreateItemChildControls();

                m_duplicateSuppressionSelectionControl.EnsureChildControls();

                m_duplicateSuppressionSelectionControl.PanelPopup.Style.Add("max-height", "120px");

                // The saved selection is read from the meta item named
                // EATicketDuplicateCheckParams in the policy's XSL transform.
                if (m_policy != null)
                {
                    var oXml = new XslDocument();
                    oXml.SetXml(m_policy.Transform);
                    var strXPath = "xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value";

                    var strDuplicateSuppressionParameters = oXml.GetNodeValue(strXPath);
                    if (!string.IsNullOrEmpty(strDuplicateSuppressionParameters))
                    {
                        // Values are separated by semicolons and empty entries are dropped.
                        // "A;;B;" becomes ["A", "B"].
                        ParseXslElementDuplicateSuppressionParameters(strDuplicateSuppressionParameters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                }

                // The apply-once-until-auto-reset option is shown only if the provider supports
                // it.
                if (provider != null && provider.IsApplyOnceUntilAutoResetSupported())
                    m_spanApplyOnceUntilAutoReset.Visible = true;
                else
                    m_spanApplyOnceUntilAutoReset.Visible = false;
            }
        }

        /// <summary>
        /// Returns null when no provider is selected. Callers treat null as an empty parameter
        /// list.
        /// </summary>
        private List<EventParameter> GetEventParametersFromSource()
        {
            var provider = SelectedProvider;
            if (provider != null)
                return EventParameterManager.GetEventParametersForProvider(provider, SelectedEventTypeId, false);

            return null;
        }

        #endregion

        #region PageController

        /// <summary>
        /// Adds the policy name in parentheses to the General, Condition and Message Content
        /// titles. The name is limited to 40 characters first, so a title reads like "General
        /// (Nightly disk check)".
        /// </summary>
        private void InitPolicyTableTitles()
        {
            if (!string.IsNullOrEmpty(PolicyName))
            {
                var policyName = PolicyName;
                StringFormatter.EnforceTextLength(ref policyName, 40, true);
                var strFormat = "{0} ({1})";
                m_titleGeneral.Text = string.Format(strFormat, StringTable.ALERT_POLICY_HEADER_GENERAL, policyName);
                m_conditionControl.TableTitleText = string.Format(strFormat, StringTable.RULE_PROPERTY_CONDITION, policyName);
                m_policyComposition.TableTitleText = string.Format(strFormat, StringTable.ALERT_POLICY_HEADER_MESSAGE_CONTENT, policyName);
            }
        }

        /// <summary>
        /// While the server is suspended, the content area is swapped for a no-actions panel and no
        /// other setup runs.
        /// </summary>
        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);

            if (ServerSuspended)
            {
                m_divContent.Visible = false;
                m_divContentNoneNoActions.Visible = true;
                return;
            }

            InitDuplicateSuppression();

            InitPolicyTableTitles();

            // On postback the destination controls are set up here, and set up again at the end of
            // this method after the script control and event types are initialized.
            if (IsPostBack)
                PolicyUIManager.InitControls_Address_Destination(m_alertDestinationSelectionControl, SelectedProvider, SelectedEventTypeId, CurrentID);

            // Ticket management providers do not use the Conditions or Message tabs, so both are
            // hidden. For all other providers they are shown.
            if (SelectedProvider != null && SelectedProvider.ProviderType == EventProviderTypes.TicketManagement)
            {
                m_tabConditions.Visible = false;
                m_tabMessage.Visible = false;
            }
            else
            {
                m_tabConditions.Visible = true;
                m_tabMessage.Visible = true;
            }

            InitScriptControl(SelectedPolicyAlertType);
            InitEventTypes(m_policy);
            PolicyUIManager.InitControls_Address_Destination(m_alertDestinationSelectionControl, SelectedProvider, SelectedEventTypeId, CurrentID);
            // Multi-destination escalation alerts get the workflow-details header. Every other
            // destination type gets the simple-workflow header.
            m_detailsHeaderText.Text = SelectedPolicyAlertDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert ? StringTable.ALERT_POLICY_HEADER_WORKFLOW_DETAILS : StringTable.ALERT_POLICY_HEADER_SIMPLE_WORKFLOW_DETAILS;
        }

        protected void Page_LoadComplete(object sender, EventArgs e)
        {
            if (ServerSuspended)
                return;

            // The composition is refreshed only on postback. OnTriggerAfter is used when the
            // trigger-after checkbox is checked, otherwise OnEventOccurrence.
            if (IsPostBack)
            {
                var compositionOptions = m_chkTriggerAfter.Checked
                                             ? PolicyCompositionOptions.OnTriggerAfter
                                             : PolicyCompositionOptions.OnEventOccurrence;
                m_policyComposition.SetCompositionDetails(SelectedProvider, m_policy, compositionOptions, SelectedEventTypeIdInt);
            }

            // Permissions are not applied for file uploader requests.
            if (!IsFileUploaderRequest)
                InitPolicyPermissions(m_policy);
        }

        /// <summary>
        /// True when the request URL contains a fixed marker substring, compared without regard to
        /// case. A request with no URL gives false instead of throwing.
        /// </summary>
        public bool IsFileUploaderRequest
        {
            get
            {
                if (Request?.Url?.AbsoluteUri == null)
                    return false;

                return Request.Url.AbsoluteUri.IndexOf("subgurim", StringComparison.InvariantCultureIgnoreCase) > -1;
            }
        }

        /// <summary>
        /// Sends the selected provider, service and event type to the condition control. -1 stands
        /// for "none", used when there is no provider or no event type.
        /// </summary>
        private void SetConditionsTab()
        {
            var provider = SelectedProvider;
            if (provider != null)
            {
                m_conditionControl.EventProviderID = provider.ID;
                m_conditionControl.ServiceID = SelectedServiceID;
                m_conditionControl.EventTypeID = SelectedEventTypeId ?? -1;
            }
            else
            {
                m_conditionControl.EventProviderID = -1;
                m_conditionControl.ServiceID = SelectedServiceID;
                m_conditionControl.EventTypeID = -1;
            }
        }

        /// <summary>
        /// For a new policy (CurrentID -1), only the first tab is enabled on first load, and
        /// Ownership stays disabled. For a saved policy, Custom alerts show the script row and
        /// disable Notification and Execution.
        /// </summary>
        private void SetTabStates(PolicyAlertTypes alertType)
        {
            if (!IsPostBack && CurrentID == -1)
                m_tabHeader.DisableAllTabsExceptFirst();

            else if (CurrentID != -1)
            {
                m_alertScriptRow.Visible = alertType == PolicyAlertTypes.Custom;
                m_tabHeader.TabHeaderItems[(int)PolicyTabs.Notification].Enabled = !(alertType == PolicyAlertTypes.Custom);
                m_tabHeader.TabHeaderItems[(int)PolicyTabs.Execution].Enabled = !(alertType == PolicyAlertTypes.Custom);
            }

            if (CurrentID == -1)
                m_tabHeader.DisableTab((int)PolicyTabs.Ownership);

            // The switch reads the alert type currently chosen in the options editor, not the
            // alertType argument. Custom hides the Notification and Execution headers, while
            // Default and Basic show them.
            switch (m_policyOneWayAlertOptionsEdit.SelectedPolicyAlertType)
            {
                case PolicyAlertTypes.Default:
                case PolicyAlertTypes.Basic:
                    {
                        m_tabHeader.SetHeaderVisibility((int)PolicyTabs.Notification, true);
                        m_tabHeader.SetHeaderVisibility((int)PolicyTabs.Execution, true);
                    }
                    break;
                case PolicyAlertTypes.Custom:
                    {
                        m_tabHeader.SetHeaderVisibility((int)PolicyTabs.Notification, false);
                        m_tabHeader.SetHeaderVisibility((int)PolicyTabs.Execution, false);
                    }
                    break;
            }

            // These run last, so the enabled state of Execution and Ownership depends only on
            // whether the policy has been saved.
            m_tabHeader.TabHeaderItems[(int)PolicyTabs.Execution].Enabled = CurrentID != -1;
            m_tabHeader.TabHeaderItems[(int)PolicyTabs.Ownership].Enabled = CurrentID != -1;
        }

        /// <summary>
        /// Picks the action bar buttons. A new policy gets wizard-style Cancel, Next and Save
        /// buttons based on the active view. A saved, editable policy gets Delete and Copy, each
        /// only with the matching permission, plus Save. A read-only policy gets only Save, and
        /// only when activation is allowed.
        /// </summary>
        private void SetActions()
        {
            var arrActionButtons = new List<ActionBarButtons>();
            if (CurrentID == -1)
            {
                arrActionButtons.Add(ActionBarButtons.Cancel);
                if (SelectedProvider != null && SelectedProvider.ProviderType == EventProviderTypes.TicketManagement)
                {
                    // Ticket management wizards offer Next up to and including the
                    // StripConfigurations view. On that view they also offer Save and Save &
                    // Close.
                    if (m_multiView.ActiveViewIndex <= (int)PolicyTabs.StripConfigurations)
                        arrActionButtons.Add(ActionBarButtons.Next);

                    if (m_multiView.ActiveViewIndex == (int)PolicyTabs.StripConfigurations)
                    {
                        arrActionButtons.Add(ActionBarButtons.Save);
                        arrActionButtons.Add(ActionBarButtons.SaveClose);
                    }
                }
                else
                {
                    // Other providers offer Next before the Notification view unless the alert
                    // type is Custom. Saving becomes possible on the Notification view.
                    if (m_multiView.ActiveViewIndex < (int)PolicyTabs.Notification && m_policyOneWayAlertOptionsEdit.SelectedPolicyAlertType != PolicyAlertTypes.Custom)
                        arrActionButtons.Add(ActionBarButtons.Next);

                    if (m_multiView.ActiveViewIndex == (int)PolicyTabs.Notification)
                    {
                        arrActionButtons.Add(ActionBarButtons.Save);
                        arrActionButtons.Add(ActionBarButtons.SaveClose);
                    }
                }

                // A Custom alert can be saved once the StripConfigurations view is reached.
                if (m_policyOneWayAlertOptionsEdit.SelectedPolicyAlertType == PolicyAlertTypes.Custom && m_multiView.ActiveViewIndex == (int)PolicyTabs.StripConfigurations)
                {
                    arrActionButtons.Add(ActionBarButtons.Save);
                    arrActionButtons.Add(ActionBarButtons.SaveClose);
                }
            }
            else if (!Readonly)
            {
                if (RoleManager.HasEditPolicyPermissions(MMIdentity.UserInfo, m_policy.ID))
                    arrActionButtons.Add(ActionBarButtons.DeleteThis);

                if (ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy))
                    arrActionButtons.Add(ActionBarButtons.CopyThis);

                arrActionButtons.Add(ActionBarButtons.Save);
            }
            else if (Readonly && PolicyActivationAllowed)
            {
                arrActionButtons.Add(ActionBarButtons.Save);
            }

            SetActionBar(arrActionButtons, true);
        }

        /// <summary>
        /// Linear search of the event type popup for the first item whose name matches exactly,
        /// case-sensitive. Returns -1 when nothing matches.
        /// </summary>
        private int GetEventTypeId(string strName)
        {
            foreach (var listItem in m_popupEventTypes.Items)
            {
                var evType = listItem.Tag as EventType;
                if (evType.Name == strName)
                    return evType.ID;
            }
            return -1;
        }

        /// <summary>
        /// Asks EventProviderManager for the event type name of the provider and module service,
        /// then looks that name up. An empty name gives -1.
        /// </summary>
        private int GetEventTypeId(EventProvider provider, Evtaria.Web.UI.Modules.ModuleServiceUIInfo moduleService)
        {
            var strType = EventProviderManager.GetEventType(provider, moduleService);
            if (string.IsNullOrEmpty(strType))
                return -1;

            return GetEventTypeId(strType);
        }

        /// <summary>
        /// Derives all visible state from the selections made earlier in the request, then
        /// serializes the data the client script needs into one onPageInit call.
        /// </summary>
        protected override void Page_PreRender(object sender, EventArgs e)
        {
            base.Page_PreRender(sender, e);

            if (ServerSuspended)
                return;

            // The tenants-changed warning appears only when buffering the tenant selection reports
            // a change, the policy is saved (CurrentID > 0) and the page passed validation.
            if (TenantSelectionManager.BufferSelectedTenantIDs(Session,
                m_pcTenants,
                EntityTypes.Policy) && CurrentID > 0 && this.Page.IsValid)
                m_header.SetHeader(UserMessages.WARNING_POLICY_TENANTS_CHANGED, HeaderTypes.Warning);

            InitEventTypes(m_policy);
            m_trEventTypes.Visible = SelectedProviderSupportsEventTypes;

            var provider = SelectedProvider;

            if (SelectedProviderSupportsEventTypes)
            {
                // If the provider and module service determine a single event type, it is selected
                // automatically. The value-changed handler is called with null arguments to reuse
                // its logic, and the event type row is hidden.
                var iSelectedEventTypeId = GetEventTypeId(provider, SelectedModuleService);
                if (iSelectedEventTypeId > 0)
                {
                    m_popupEventTypes.SelectedValue = iSelectedEventTypeId.ToString();
                    m_popupSelectionEventProviders_ValueChanged(null, null);
                    m_trEventTypes.Visible = false;
                }
            }

            if (m_policy != null)
                SetPageHeadline(m_policy.Name);

            var xslCondBuilder = m_conditionControl.XslConditionsBuilder;
            if (xslCondBuilder != null)
                m_policyOneWayAlertOptionsEdit.DisallowedNotificationChannelMediaTypes = xslCondBuilder.MatchingSystemLogEntryMediaTypes;

            m_policyOneWayAlertOptionsEdit.OnlyBasicMessagesAllowed = OnlyBasicMessagesAllowed;
            m_policyOneWayAlertOptionsEdit.SelectedDestinationParamType = SelectedDestinationParamType;

            SetTabStates(SelectedPolicyAlertType);
            SetDestinationVisibilites();
            SetActions();
            SetRecoveryTimeInfos();
            SetPolicyTriggerAfterLinksAndText();
            SetDuplicateSuppressionInfos();

            if (m_policy != null && m_multiView.ActiveViewIndex == (int)PolicyTabs.Ownership)
                BindDataToOwnershipView();

            UpdateNotificationMethodForAllRows();

            // Records the page URL with the action, ID and active tab. When a referring page state
            // exists, its ID is added as "referstate" and the state is stored, so the user can be
            // sent back to the same tab.
            var pageState = new PageState
            {
                PageURL = Request.Url.AbsolutePath.ToString(),
                GotoPageAppendix = string.Format("&action={0}&id={1}&selectedTab={2}", CurrentActionString,
                CurrentID, m_multiView.ActiveViewIndex)
            };

            var refPageState = PageState.GetReferringPageState();
            if (refPageState != null)
            {
                pageState.GotoPageAppendix += string.Format("&{0}={1}", "referstate", refPageState.StateID);
                PageState.SetPageState(pageState);
            }

            UpdateActionBar();

            List<Evtaria.Models.Policies.PolicyBasic> existingPolicies = null;
            List<EventParameterDisplayed> eventParameters = null;
            var displayEventPolicyHintBox = false;
            // The event policy hint box is shown only for event logger, agent, API, generic XMPP
            // gateway and Microsoft Teams providers.
            if (provider != null && (provider.ProviderType == EventProviderTypes.EventLogger ||
                                          provider.ProviderType == EventProviderTypes.Agent ||
                                          provider.ProviderType == EventProviderTypes.Api ||
                                          provider.ProviderType == EventProviderTypes.GenericXmppGateway ||
                                          provider.ProviderType == EventProviderTypes.MicrosoftTeams))
            {
                displayEventPolicyHintBox = true;
            }
            else
                displayEventPolicyHintBox = false;

            var currentUser = MMIdentity.UserInfo;
            var parameterNamesAsString = "";
            var eventTypeId = SelectedEventTypeId;
            // Parameters and comparable policies are loaded only when the Notification tab is
            // selected, or the provider changed, or a non-null event type was just changed.
            // Otherwise the client gets nulls and an empty hash.
            if (provider != null && (m_tabHeader.SelectedIndex == (int)PolicyTabs.Notification || m_bEventProviderChanged || (m_bEventTypeChanged && eventTypeId != null)))
            {
                // Get IDs, Names and Display Names of comparison parameters
                eventParameters = EventProviderManager.GetDisplayedEventParameters(CurrentID, provider, SelectedEventTypeId, false);
                // The client gets the hash code of the comma-joined parameter names as a decimal
                // string, not the names themselves.
                parameterNamesAsString = string.Join(", ", eventParameters.Select(epd => epd.ParameterName).ToArray()).GetHashCode().ToString();

                // in case there are unsaved params, restore their order index regardless Sorting
                if (!string.IsNullOrEmpty(m_hiddenParamsDisplayed.Value))
                {
                    var serializer = new JavaScriptSerializer();
                    // The hidden field holds the client's edited parameters as JSON. Each one is
                    // matched to a loaded parameter by ParameterID and carries over its order
                    // index and display options.
                    var editedParams = serializer.Deserialize<EventParameterDisplayed[]>(m_hiddenParamsDisplayed.Value.Trim());

                    foreach (var parm in eventParameters)
                    {
                        var editedParamWithSameId = editedParams.FirstOrDefault(epd => epd.ParameterID == parm.ParameterID);
                        if (editedParamWithSameId != null)
                        {
                            parm.OrderIndex = editedParamWithSameId.OrderIndex;
                            parm.DisplayOptions = editedParamWithSameId.DisplayOptions;
                        }
                    }

                    // order properties by OrderIndex, if exists, than by Param name
                    eventParameters = eventParameters
                      .OrderBy(p => p.OrderIndex)
                      .ThenBy(p => p.ParameterDisplay)
                      .ToList();
                    // After sorting by order index and then display name, only request-action
                    // parameters are renumbered, 0, 1, 2… in sorted order. For example, a list
                    // sorted as A, B, C where only A and C are request-action parameters gives A 0
                    // and C 1, and B keeps its index.
                    var index = 0;
                    foreach (var item in eventParameters)
                    {
                        if (item.DisplayOptions == EventParameterDisplayedOptions.RequestActionParameter)
                            item.OrderIndex = index++;
                    }
                }

                // Get existing/other policies which reference event ID and are comparable
                var scope = RoleManager.GetUserScope(currentUser, PermissionTypes.ViewPolicy);
                // Only policies the user may view, within the scope returned for the ViewPolicy
                // permission, are listed for the same provider and event type.
                existingPolicies = PolicyDataManager.GetAlertPoliciesBasicForEventProvider(new QueryListParameters(currentUser, scope, currentUser.IsGlobalAdmin()), provider.ID, SelectedEventTypeId);
            }
            else
            {
                // When nothing is loaded on a first, non-uploader request, the provider's
                // last-event refresh is started if it has expired.
                if (!IsPostBack && !IsFileUploaderRequest)
                    EventProviderManager.StartLastEventRefreshIfExpired(provider, CurrentID);
            }

            // Get Recommended Remote Actions
            var recommendedActionsScope = currentUser.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Tenant;
            List<Evtaria.Models.RemoteActions.RemoteActionRecommended> recActions = null;
            // Recommended remote actions are fetched only on the Execution tab of a saved policy.
            // Global admins use System scope, all others Tenant scope.
            if (m_tabHeader.SelectedIndex == (int)PolicyTabs.Execution && CurrentID > 0)
            {
                recActions = ActionDataManager.GetRecommendedRemoteActions(currentUser.Id, recommendedActionsScope,
                    currentUser.IsGlobalAdmin(), CurrentID);
            }

            // Removes the policy being edited from its own comparison list. For a new policy
            // (CurrentID -1) nothing is removed.
            if (existingPolicies != null)
                existingPolicies.RemoveAll(p => CurrentID != -1 && p.Id == CurrentID);

            var initScriptArgs = new
            {
                SelectedTabIndex = m_tabHeader.SelectedIndex,
                RecommendedActions = recActions,
                CurrentPolicyID = CurrentID,
                DisplayEventPolicyHintBox = displayEventPolicyHintBox,
                ParameterNamesAsString = parameterNamesAsString,
                Parameters = eventParameters,
                ExistingPolicies = existingPolicies,
                ProviderID = provider?.ID,
                EventTypeId = SelectedEventTypeId
            };

            JavascriptManager.RegisterStartupScript(this,
                "PolicyAlertsEdit", string.Format("onPageInit({0});",
                    new JavaScriptSerializer().Serialize(initScriptArgs)));

            // Marks that PreRender has finished, so later code can tell the derived state is in
            // place.
            m_bPrerenderCompleted = true;
        }

        private void PrintSession()
        {
            var keys = HttpContext.Current.Session.Keys;

            foreach (string item in keys)
            {
                var obj = HttpContext.Current.Session[item];
            }
        }
        #endregion

        #region TagSearch
        /// <summary>
        /// Page method callable from script with session access. It returns tag names used in teams
        /// or policies that match prefixText, up to count entries.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod()]
        public static string[] GetTabCompletionList(string prefixText, int count, string contextKey)
        {
            return PerformWebMethodAction(() =>
            {
                var user = MMIdentity.Current.UserInfo;
                // The policy scope is the higher of the view and edit policy scopes. The team
                // scope is the higher of the view team and view policy scopes.
                var existingPoliciesScope = RoleManager.GetHighestScope(
                    RoleManager.GetPermissionScope(user, PermissionTypes.ViewPolicy),
                    RoleManager.GetPermissionScope(user, PermissionTypes.EditPolicy));
                var existingTeamsScope = RoleManager.GetHighestScope(
                    RoleManager.GetPermissionScope(user, PermissionTypes.ViewTeam),
                    RoleManager.GetPermissionScope(user, PermissionTypes.ViewPolicy));

                // The result of PerformWebMethodAction is cast with "as", so any result that is
                // not a string array reaches the caller as null.
                return TagDataManager.GetTagNamesUsedInTeamsOrPolicies(user.Id,
                    existingPoliciesScope, existingTeamsScope, user.IsGlobalAdmin(), prefixText, count);
            }, true).Result as string[];
        }

        #endregion

        #region DuplicateSuppressionSetup

        /// <summary>
        /// Formats a positive number of seconds as a time span text. For example, 90 seconds
        /// becomes a 1 minute 30 second span. Zero or negative gives an empty string.
        /// </summary>
        private string GetDuplicateSuppressionPeriodDisplay(int iDuplicateSuppressionSeconds)
        {
            if (iDuplicateSuppressionSeconds > 0)
                return UIDataBinder.GetTimeSpanString(new TimeSpan(0, 0, iDuplicateSuppressionSeconds), null, null, true);

            return String.Empty;
        }

        /// <summary>
        /// Joins the texts of the checked suppression parameters with "; ", for example "Host;
        /// Service". It passes them with the current period and the activation checkbox to the
        /// overload below.
        /// </summary>
        private void SetDuplicateSuppressionInfos()
        {

            var strOperators = string.Empty;

            foreach (var item in m_duplicateSuppressionSelectionControl.Items)
            {
                if (item.CanCheck)
                {
                    if (item.AssociatedCheckbox.Checked)
                    {
                        if (!string.IsNullOrEmpty(strOperators))
                            strOperators += "; ";

                        strOperators += item.Text;
                    }
                }
            }

            var totalSeconds = (int?)m_period.TotalSeconds;

            SetDuplicateSuppressionInfos(m_checkboxDuplicateSuppression.Checked, totalSeconds, strOperators);

        }
        /// <summary>
        /// Parts are shown only when suppression is active. The period text appears only for a
        /// positive period. With no exceptions, a "define exceptions" prompt is shown instead of
        /// the list. strExceptions must not be null, because its Length is read.
        /// </summary>
        private void SetDuplicateSuppressionInfos(bool bDuplicateSuppressionActivated, int? iSuppressionPeriod, string strExceptions)
        {
            m_spActiveSuppressionInfo.Visible = bDuplicateSuppressionActivated;

            if (bDuplicateSuppressionActivated)
            {
                m_spActiveSuppressionPeriod.Visible = iSuppressionPeriod.HasValue && iSuppressionPeriod.Value > 0;
                m_spActiveSuppressionPeriodAppendix.Visible = iSuppressionPeriod.HasValue && iSuppressionPeriod.Value > 0;
                if (iSuppressionPeriod.HasValue && iSuppressionPeriod.Value > 0)
                    m_linkSuppressionPeriod.Text = GetDuplicateSuppressionPeriodDisplay(iSuppressionPeriod.Value);

                m_spActiveSuppressionDefineExceptions.Visible = strExceptions.Length == 0;
                m_spActiveSuppressionExceptions.Visible = strExceptions.Length > 0;

                if (strExceptions.Length > 0)
                    m_linkSuppressionExceptions.Text = strExceptions;
            }
        }

        /// <summary>
        /// An invalid period keeps the dialog open and shows an error header. If the maximum was
        /// exceeded, the period is clamped to 24 * 60 * 60 = 86400 seconds, one day. The value is
        /// not stored until the period is valid.
        /// </summary>
        public void DuplicateSuppression_ButtonOK_Click(Object sender, EventArgs e)
        {
            if (!m_period.IsValid())
            {
                m_overlayDuplicateSuppression.Show();
                // Open and close scripts share the key "LoadDuplicateSuppressionDialog", so only
                // one of them is registered for the page type in a request.
                ScriptManager.RegisterStartupScript(Page, GetType(), "LoadDuplicateSuppressionDialog", "Page.onContentPageOpenDialog(null);", true);
                if (m_period.MaxSecondsExceeded)
                {
                    m_lblDuplicateSuppressionHeader.Text = StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD_MAX;
                    m_period.TotalSeconds = 24 * 60 * 60;
                }
                else
                    m_lblDuplicateSuppressionHeader.Text = StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD;
                m_lblDuplicateSuppressionHeader.CssClass = "ErrorLabel";
                return;
            }

            // Only a valid period reaches DuplicateSuppressionTotalSeconds.
            DuplicateSuppressionTotalSeconds = m_period.TotalSeconds;

            ScriptManager.RegisterStartupScript(Page, GetType(), "LoadDuplicateSuppressionDialog", "Page.onContentPageCloseDialog();", true);
            m_overlayDuplicateSuppression.Hide();
        }

        /// <summary>
        /// Closes the dialog without keeping edits. The period is reset and the checkboxes are
        /// restored to the values saved in DuplicateSuppressionValues.
        /// </summary>
        public void DuplicateSuppression_ButtonCancle_Click(Object sender, EventArgs e)
        {
            ScriptManager.RegisterStartupScript(Page, GetType(), "LoadDuplicateSuppressionDialog", "Page.onContentPageCloseDialog();", true);
            m_overlayDuplicateSuppression.Hide();
            m_period.Reset();
            RestoreDuplicateSuppressionValuesFromList();
        }

        /// <summary>
        /// Replaces the saved list with the values of the selected items whose checkbox is checked.
        /// RestoreDuplicateSuppressionValuesFromList relies on this list.
        /// </summary>
        private void StoreDuplicateSuppressionValuesInList()
        {
            DuplicateSuppressionValues = new List<string>();
            foreach (var item in m_duplicateSuppressionSelectionControl.SelectedItems)
            {
                if (item.AssociatedCheckbox.Checked)
                {
                    DuplicateSuppressionValues.Add(item.Value);
                }
            }
        }

        /// <summary>
        /// Does nothing when no list has been saved. Otherwise each item is checked only if its
        /// value exactly matches a saved value, case-sensitive, and every other item is unchecked.
        /// </summary>
        private void RestoreDuplicateSuppressionValuesFromList()
        {
            if (DuplicateSuppressionValues != null)
            {
                foreach (var item in m_duplicateSuppressionSelectionControl.Items)
                {
                    var bFound = DuplicateSuppressionValues.Any(v => item.Value.Equals(v));
                    if (bFound)
                        item.AssociatedCheckbox.Checked = true;
                    else
                        item.AssociatedCheckbox.Checked = false;
                }
            }
        }

        #endregion

    }
