/*
 * Code-behind for the page that creates and edits a callout. It has four tabs: general data (code,
 * name, tenants, voice/SMS source checkboxes), a grid of the callout's destination policies, a
 * default message, and ownerships. The callout (Item) and its policy rows (Policies) are loaded
 * lazily and cached for one request. Most inline grid edits (notification method, channel,
 * acknowledgement timeout) write the policy to the database at once, while the general tab is
 * stored only by Save. A JSON copy of the callout's messages and destinations travels in the
 * hidden m_calloutField across postbacks; adding or deleting a policy updates it, and Save reads
 * it back. Page_PreRender then sets headers and action bar buttons, syncs all policy rows and
 * serialises the callout. Client-side action bar buttons post back through RaisePostBackEvent
 * using the ButtonId_* strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using CL = Evtaria.Common.Logging;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Common.Conversion;
using System.Text;
using Evtaria.Models;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using System.Web.Services;
using Evtaria.DataAccess.EA.Accounts;
using Evtaria.Xml.UserMessages;
using Evtaria.Xml.Xsl;
using System.Web.Script.Serialization;
using Evtaria.Common.Text;
using EAPortal.WebRoot.controls.policy;
using AlertSettings = Evtaria.Web.UI.AlertSettings;

public partial class CalloutsEditPage : Evtaria.Web.UI.DetailsPage, IPostBackEventHandler
{
    #region Constants

    /// <summary>
    /// Page that RedirectToOverviewOrReferrer and GetBackToOverviewURL fall back to. It is used for
    /// the back and finish buttons, for an unknown record, and when the current user removes their
    /// own ownership.
    /// </summary>
    private const string OVERVIEW_PAGE = "Callouts.aspx";

    /// <summary>
    /// Logical action bar buttons. SetActionBar maps each one to its ButtonId_* string; SetActions
    /// picks which of them appear for the current page state and tab.
    /// </summary>
    private enum ActionBarButtons
    {
        Cancel,
        Next,
        Save,
        AddMessage,
        AdHocPreferences
    }

    /// <summary>
    /// Declared in the same order as the tab indices. SetDefaultHeader compares them against
    /// m_tabHeader.SelectedIndex, and Page_Load uses the number of values (4) as the upper bound
    /// for PresetTabIndex.
    /// </summary>
    private enum Tabs
    {
        General,
        Policy,
        DefaultMessage,
        Ownerships
    }

    /// <summary>
    /// Identifiers shared with client script. UpdateActionBar sends them to updateActionBar(), and
    /// the client posts them back as the event argument that RaisePostBackEvent compares against.
    /// </summary>
    public const string ButtonId_Cancel = "ButtonId_Cancel";
    public const string ButtonId_Previous = "ButtonId_Previous";
    public const string ButtonId_Next = "ButtonId_Next";
    public const string ButtonId_Save = "ButtonId_Save";
    public const string ButtonId_AdHocPreferences = "ButtonId_AdHocPreferences";
    public const string ButtonId_AddMessage = "ButtonId_AddMessage";
    public const string ButtonId_SaveNext = "ButtonId_SaveNext";
    public const string ButtonId_Finish = "ButtonId_Finish";

    /// <summary>
    /// Backing field for PreviousVoiceConferenceRowIndex; -1 means no policy row is set to voice
    /// conference.
    /// </summary>
    private int _nPreviousVoiceConferenceRowIndex = -1;


    #endregion

    #region DummyPolicyList

    /// <summary>
    /// Row model for the policies grid, built from one CalloutPolicyInfo. The parameterless
    /// constructor makes the placeholder row used when the callout has no policies; in that row
    /// Data is null and ID is 0.
    /// </summary>
    private class CalloutPolicyViewInfo : ViewInfo
    {
        public int ID { get; set; }
        public CalloutPolicyInfo Data { get; set; }
        public DataboundField Destination { get; set; }
        public int? DestinationID { get; set; }
        public string DestinationNavigationUrl { get; set; }
        /// <summary>
        /// Null until lblProfile_DataBinding resolves it. Once set, that handler reuses it together
        /// with DestinationNavigationUrl instead of looking the destination up again.
        /// </summary>
        public bool? DestinationExists { get; set; }

        public string PolicyNaviationUrl { get; set; }

        public string SelectedNotificationChannel { get; set; }
        public bool SelectedNotificationChannelVisible { get; set; }

        public string SelectedNotificationMethod { get; set; }
        public bool SelectedNotificationMethodVisible { get; set; }

        /// <summary>
        /// -1 in ResponseTimeout means no timeout is set. In that case ResponseTimeoutText is
        /// empty, so the textbox shows the default from the watermark.
        /// </summary>
        public int ResponseTimeout { get; set; }
        public string ResponseTimeoutText { get; set; }
        public bool ResponseTimeoutVisible { get; set; }

        /// <summary>
        /// Parsed form of the policy transform. Handlers change PrimaryDestination, call ToPolicy
        /// to write it back into Data.Policy, and then persist with PolicyManager.UpdatePolicy.
        /// </summary>
        public PolicyXSLMetaData PolicyXSL { get; set; }


        public bool CanRead { get; set; }
        public bool CanEdit { get; set; }

        /// <summary>
        /// Reads through Data, so it is only usable on rows built from a CalloutPolicyInfo, not on
        /// the placeholder row.
        /// </summary>
        public string Transform
        {
            get
            {
                return Data.Policy.Transform;
            }
        }

        public Evtaria.DataAccess.EA.Database.Policy Policy
        {
            get
            {
                return Data.Policy;
            }
        }

        /// <summary>
        /// Parses the policy's stored destination type, falling back to Unknown when it does not
        /// parse. The placeholder row (Data null) also gives Unknown.
        /// </summary>
        public Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes DestinationType
        {
            get
            {
                return Data != null
                        ? Data.Policy.DestinationType.ParseToEnum(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Unknown)
                    : Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Unknown;
            }
        }

        /// <summary>
        /// DestinationType translated into the address type that
        /// PolicyManager.ConvertToRecipientType expects in the method ValueChanged handler.
        /// </summary>
        public PolicyAddressTypes DestinationAddressType
        {
            get
            {
                return PolicyManager.ConvertPolicyDestinationTypeToPolicyAddressType(DestinationType);
            }
        }

        public CalloutPolicyViewInfo()
        {
        }

        /// <summary>
        /// Derives everything the row templates bind to: the display text and icon, whether the
        /// channel and method pickers are visible, the acknowledgement timeout text, and the link
        /// to the policy edit page. strStateID is the page state id passed along in that link.
        /// </summary>
        public CalloutPolicyViewInfo(GridView gridView, CalloutPolicyInfo data, string strStateID)
        {
            Data = data;
            ID = data.ID;
            CanRead = data.CanRead;
            CanEdit = data.CanEdit;

            // A CloudTeam destination with ID -2 gets TeamManager.NameAllTeams as its display
            // name. CreateNewPolicy stores -2 for team addresses that match
            // TeamManager.ReservedNamesAllTeams. This changes the passed-in data object, not only
            // the view.
            if (data.DestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam && data.DestinationID == -2)
            {
                data.DestinationDisplayName = TeamManager.NameAllTeams;
            }
            PolicyXSL = PolicyXSLMetaData.FromPolicy(data.Policy);
            var primary = PolicyXSL.PrimaryDestination;
            Destination = new DataboundField();
            // The display name is shortened by TextSizeCalculator to fit the grid's first column;
            // the full name goes into the tooltip.
            Destination.Text = TextSizeCalculator.Default.GetTextToFit(gridView, 0, data.DestinationDisplayName, -20);
            Destination.TextTooltip = data.DestinationDisplayName;
            DestinationID = data.DestinationID;

            // The channel picker shows the primary destination's event target address.
            SelectedNotificationChannel = primary.EventTargetAdress.ToString();
            SelectedNotificationChannelVisible = true;
            // The channel picker is hidden only when three things hold: the target media is
            // Unknown, the address is not a workflow channel, and the target type is Default,
            // MediaType or ExclusiveMediaType. Any other target type keeps it visible.
            if ((primary.EventTargetMedia == Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown) &&
                (!MediaChannelManager.IsNotificationChannelWorkflow(SelectedNotificationChannel)))
            {
                switch (primary.EventTargetType)
                {
                    case EventTargetTypes.Default:
                    case EventTargetTypes.MediaType:
                    case EventTargetTypes.ExclusiveMediaType:
                        SelectedNotificationChannelVisible = false;
                        break;
                }
            }

            // The procedure shown is derived in priority order. A Secondary alerting-time flag
            // means OnCall; otherwise GetPolicyProcedure decides; a CreateConference broadcast
            // flag overrides both with VoiceConference. Example: Secondary plus CreateConference
            // gives VoiceConference. This mirrors the method ValueChanged handler, which stores
            // OnCall as Secondary and VoiceConference as CreateConference.
            PolicyProcedures procedure = PolicyProcedures.None;
            if ((primary.AlertingTime & EAAlertingTimes.Secondary) == EAAlertingTimes.Secondary)
            {
                procedure = PolicyProcedures.OnCall;
            }
            else
            {
                procedure = PolicyManager.GetPolicyProcedure(primary.WorkflowType, primary.DestinationType, primary.AlertingTime);
            }

            if ((primary.BroadcastOptions & EABroadcastOptions.CreateConference) != 0)
            {
                procedure = PolicyProcedures.VoiceConference;
            }

            // The method picker is shown only for a procedure other than None or User whose
            // destination is not OnShift. SelectedNotificationMethod stays null when the procedure
            // is None.
            SelectedNotificationMethodVisible = false;
            if (procedure != PolicyProcedures.None)
            {
                SelectedNotificationMethod = procedure.ToString();

                if (procedure != PolicyProcedures.User &&
                    primary.DestinationType != Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.OnShift)
                {
                    SelectedNotificationMethodVisible = true;
                }
            }

            // PolicyUIManager decides from the alert type, workflow action, address type and
            // procedure whether the acknowledgement timeout applies to this row.
            ResponseTimeoutVisible = PolicyUIManager.IsAcknowledgementTimeOutVisible(primary.PolicyAlertType,
                primary.WorkflowAction, primary.DestinationAddressType, primary.PolicyProcedure, true);

            ResponseTimeout = primary.AcknowledgementTimeout;

            if (primary.AcknowledgementTimeout == -1)
            {
                ResponseTimeoutText = string.Empty;
            }
            else
            {
                ResponseTimeoutText = primary.AcknowledgementTimeout.ToString();
            }

            // Only the existence flag is used here, to choose between icons; the navigation URL
            // output is not kept. The tooltip set a few lines up is replaced by the icon's tooltip
            // for both text and image.
            bool bExists = false;
            string strDummy = string.Empty;
            PolicyUIManager.GetDestinationNavigationInfo(data.Policy, out bExists, out strDummy);
            Image img = PolicyUIManager.GetDestinationIcon(data.Policy, bExists);
            Destination.ImageUrl = img.ImageUrl;
            Destination.ImageTooltip = Destination.TextTooltip = img.ToolTip;

            // Link to the policy's own edit page on tab 2. referstate carries this page's state
            // id.
            PolicyNaviationUrl = string.Format("PolicyAlertsEdit.aspx?action=edit&id={0}&{1}={2}&selectedTab=2",
                    ID, "referstate", strStateID);
        }
    }
    #endregion

    #region OwnershipDummyList

    /// <summary>
    /// Row model for the ownership grid, built on the profile summary of one access control list
    /// entry. The parameterless constructor makes the placeholder row used when there are no
    /// entries.
    /// </summary>
    public class OwnershipViewInfo : Evtaria.Web.UI.ProfileSummaryViewInfo
    {
        public string DeleteImageUrl { get; set; }
        public string DeleteAlternativeText { get; set; }
        public string DeleteToolTip { get; set; }
        public bool DeleteEnabled { get; set; }

        public int ACLListID { get; set; }
        public AccessControlListOverviewInfo Data { get; set; }

        public CalloutView Callout { get; set; }

        public OwnershipViewInfo()
        {
        }

        public OwnershipViewInfo(CalloutView callout, AccessControlListOverviewInfo item, GridView gridView, bool bReadonlyPermissions)
            : base(item.Profile, gridView, false)
        {
            Callout = callout;
            Data = item;
            ACLListID = item.AccessControlList.ID;

            DeleteEnabled = true;

            // The row of the callout's owner cannot be deleted, and no row can when
            // bReadonlyPermissions is set. GetOwnerships always passes false, so there only the
            // owner's row gets the disabled image and creator tooltip.
            if ((callout.OwnerID.HasValue && item.AccessControlList.AccountID == callout.OwnerID.Value) | bReadonlyPermissions)
            {
                DeleteEnabled = false;
                DeleteAlternativeText = Resources.StringTable.TOOLTIP_OWNERSHIP_DELETE_CREATOR;
                DeleteToolTip = Resources.StringTable.TOOLTIP_OWNERSHIP_DELETE_CREATOR;
                DeleteImageUrl = @"~/images/delete2_disabled.png";
            }
            else
            {
                DeleteEnabled = true;
                DeleteAlternativeText = "";
                DeleteToolTip = "";
                DeleteImageUrl = @"~/images/delete2.png";
            }

            // The current user's own row carries a confirmation text.
            // btDeleteOwnership_DataBinding turns it into a confirm() prompt, because removing
            // oneself makes RowCommand redirect away from the page.
            if (item.Profile.ID == MMIdentity.ID)
            {
                DeleteConfirmationString = Resources.UserMessages.CALLOUT_OWNER_DELETE_CONFIRM;
            }
        }
    }
    #endregion

    #region main controls
    protected ScriptManagerProxy m_scriptPoliciesProxy;
    protected HeaderControl m_header;

    protected HtmlGenericControl m_divContent;
    protected UpdatePanel UpdatePanelContent;
    protected HiddenField m_selectedTabIndex;
    protected HiddenField m_calloutField;

    #region Tab stuff
    protected TabHeader m_tabHeader;
    protected TabHeaderItem m_tabGeneral;
    protected TabHeaderItem m_tabHeaderAlertPolicies;
    protected TabHeaderItem TabHeaderItem1;
    protected TabHeaderItem m_tabOwnership;

    protected Button m_btEnterPost;

    protected MultiView m_multiView;
    protected View m_viewGeneralTab;
    #region general tab controls
    protected TableTitleControl m_titleGeneral;
    protected ExtendedTable m_tbGeneral;
    protected Label Label5;
    protected Label Label6;
    protected Label labelCode;
    protected Evtaria.Web.UI.Controls.Validators.GroupedFieldValidator m_requiredUsername;
    protected CustomValidator m_validateCodeUnique;

    protected TextBox m_txtCode;
    protected AjaxControlToolkit.FilteredTextBoxExtender m_codeFilter;
    protected AjaxControlToolkit.TextBoxWatermarkExtender m_watermarkCode;

    protected System.Web.UI.WebControls.Label label1;
    protected Evtaria.Web.UI.Controls.Validators.GroupedFieldValidator GroupedFieldValidator1;

    protected TextBox m_txtName;

    protected System.Web.UI.HtmlControls.HtmlTableRow m_trTenants;
    protected System.Web.UI.WebControls.Label labelTenants;
    protected Evtaria.Web.UI.Controls.Validators.GroupedFieldValidator m_ValidateTenants;
    protected PopupControl m_pcTenants;

    protected Label label3;
    protected CheckBox m_chkVoiceSource;
    protected Label label2;
    protected CheckBox m_chkSMSSource;

    #endregion

    protected View m_viewPoliciesTab;
    #region policy tab controls
    protected TableTitleControl m_titlePolicies;
    protected GridView m_gridViewPolicies;
    protected LinqDataSource m_dsPolicies;
    #endregion

    protected View m_viewDefaultMessage;

    protected View m_viewOwnershipTab;
    #region ownership tab controls
    protected TableTitleControl m_titleOwnerships;
    protected GridView m_gridViewOwnership;
    protected LinqDataSource m_dsOwnerships;
    #endregion

    #region no data controls
    protected System.Web.UI.HtmlControls.HtmlGenericControl m_divContentNone;
    protected Evtaria.Web.UI.ActionControl m_btBackNone;
    #endregion

    #region no information available controls
    protected System.Web.UI.HtmlControls.HtmlGenericControl m_divContentNoneNoActions;
    #endregion

    protected controls_CalloutAlertEditDialog m_policyAlertEditDialg;
    protected controls_CalloutAdHocSettingsDialog m_calloutAdHocSettingsDialog;

    #endregion


    #endregion

    #region policy stuff
    /// <summary>
    /// Cached policy count for this request. PolicyCount fills it from the database, and the
    /// Policies getter overwrites it with the loaded list size.
    /// </summary>
    private int? m_iPolicyCount; // To be used with getter and setter
    private List<CalloutPolicyViewInfo> m_listPolicies;

    /// <summary>
    /// Set by the policies selecting handler when it adds the placeholder row, so that DataBound
    /// hides row 0.
    /// </summary>
    protected bool DummyPolicyEntryUsed { get; set; }

    /// <summary>
    /// Null for a new callout (no Item). Page_PreRender shows 0 in that case. The value comes from
    /// CalloutDataManager only when the Policies list has not set it already.
    /// </summary>
    private int? PolicyCount
    {
        get
        {
            if (!m_iPolicyCount.HasValue)
            {
                CalloutView item = Item;
                if (item != null)
                {
                    m_iPolicyCount = CalloutDataManager.GetPolicyCount(item.Id, true);
                }
            }
            return m_iPolicyCount;
        }
        set
        {
            m_iPolicyCount = value;
        }
    }

    /// <summary>
    /// Loads the callout's policies once per request, limited to the user's EditCallout permission
    /// scope, and wraps each one in a CalloutPolicyViewInfo. The result is an empty list when there
    /// is no Item or no scope. The grid's selecting handler clears the cache to force a reload
    /// after changes.
    /// </summary>
    private List<CalloutPolicyViewInfo> Policies
    {
        get
        {
            if (m_listPolicies == null)
            {
                UserInfo userInfo = MMIdentity.UserInfo;
                ScopeTypes? permissionScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditCallout);

                if ((Item != null) && (permissionScope != null))
                {
                    m_listPolicies = CalloutManager.GetPolicies(
                                                            userInfo,
                                                            permissionScope.Value,
                                                            Item.Id, true)
                                        .Select(p => new CalloutPolicyViewInfo(m_gridViewPolicies, p, CurrentPageState.StateID)).ToList();
                }
                else
                {
                    m_listPolicies = new List<CalloutPolicyViewInfo>();
                }

                // Keeps PolicyCount consistent with the rows actually loaded.
                m_iPolicyCount = m_listPolicies.Count;
            }
            return m_listPolicies;
        }
    }
    #endregion


    private CalloutView m_item;
    /// <summary>
    /// Loads the callout for CurrentID under the user's EditCallout scope, only when CurrentID is
    /// positive. It stays null when there is no scope or nothing is found; a null result is not
    /// cached, so later reads query again. On success it also stores the callout's ACL item id in
    /// the session for the static GetOwnershipNames web method.
    /// </summary>
    private CalloutView Item
    {
        get
        {
            if (CurrentID > 0 && m_item == null)
            {
                UserInfo userInfo = MMIdentity.UserInfo;
                ScopeTypes? nScopeType = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditCallout);

                m_item = (nScopeType != null) ? CalloutManager.GetCallout(userInfo, nScopeType.Value, CurrentID)
                    : null;

                if (m_item != null)
                {
                    CurrentAclID = m_item.AccessControlItemID;
                }
            }
            return m_item;
        }
        set
        {
            m_item = value;
        }
    }

    /// <summary>
    /// Set at the end of Page_PreRender. When the policies grid binds after that point, DataBound
    /// repeats the row sync for the freshly created rows.
    /// </summary>
    private bool m_bPrerenderCompleted;
    /// <summary>
    /// Set when a new callout was saved in this request, so Page_PreRender does not also show the
    /// tenants-changed warning.
    /// </summary>
    private bool m_bNewCalloutSaved;

    protected override object CurrentItem
    {
        get { return Item; }
    }

    protected override HeaderControl Header
    {
        get { return m_header; }
    }

    protected override TabHeader TabHeaderControl
    {
        get { return m_tabHeader; }
    }

    /// <summary>
    /// Kept in ViewState across postbacks, and -1 when nothing is stored yet.
    /// UpdateNotificationMethodForAllRows compares against it so that the callout's conference
    /// option is written only when the voice conference row actually changes.
    /// </summary>
    public int PreviousVoiceConferenceRowIndex
    {
        get
        {
            if (ViewState["PrevVoiceConfRowIndex"] == null)
            {
                _nPreviousVoiceConferenceRowIndex = -1;
            }
            else
            {
                _nPreviousVoiceConferenceRowIndex = 
                    (int)ViewState["PrevVoiceConfRowIndex"];
            }
            return _nPreviousVoiceConferenceRowIndex;
        }
        set
        {
            _nPreviousVoiceConferenceRowIndex = value;
            ViewState["PrevVoiceConfRowIndex"] = value;
        }
    }

    /// <summary>
    /// The page requires the EmergencyCallouts component.
    /// </summary>
    protected override List<string> RequiredComponents
    {
        get
        {
            return new List<string> { "EmergencyCallouts" };
        }
    }

    /// <summary>
    /// Access needs the EditCallout permission in any positive scope. Item and Policies then narrow
    /// data to the user's actual scope.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.EditCallout, Scope = RoleManager.ANY_POSITIVE_SCOPE } };
        }
    }

    private AlertSettings m_alertSettings;
    /// <summary>
    /// Created on first use and then reused. It supplies the broadcast and feed defaults, the
    /// acknowledgement timeout watermark and the status-change notification setting for new
    /// policies.
    /// </summary>
    public AlertSettings AlertSettings
    {
        get
        {
            if (m_alertSettings == null)
            {
                m_alertSettings = new AlertSettings(false);
            }
            return m_alertSettings;
        }
    }

    /// <summary>
    /// Registers client scripts, handles a missing record, and fills the general tab. Because this
    /// runs in Init on every request, posted form values loaded after Init replace the stored code,
    /// name and checkbox states on postbacks.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        base.Page_Init(sender, e);

        // Add JS references
        m_scriptPoliciesProxy.Scripts.Add(
            new ScriptReference(@"../scripts/common/common" + JS));
        m_scriptPoliciesProxy.Scripts.Add(
            new ScriptReference(@"../scripts/controls/watermarkExtender" + JS));
        m_scriptPoliciesProxy.Scripts.Add(
            new ScriptReference(@"../scripts/controls/popupControl" + JS));
        m_scriptPoliciesProxy.Scripts.Add(
            new ScriptReference(@"../scripts/DropDownAccountSelector" + JS));

        // When the record cannot be loaded, the redirect depends on whether the callout exists at
        // all. An existing callout means the user lacks read permission; otherwise it is reported
        // as not found.
        if (DetailsPageState == DetailsPageStates.EditRecordNotFound)
        {
            if (CalloutDataManager.ExistsCallout(CurrentID))
            {
                // callout exists, but we do not have permissions to read it
                RedirectForInsufficientPermissions();
            }
            else
            {
                // callout was not found
                RedirectForItemNotFound(OVERVIEW_PAGE);
            }
            return;
        }

        InitGeneralTab(Item);

        // Registers the startup call to initActionBar(). The button set itself is sent later by
        // UpdateActionBar in PreRender.
        InitActionBar();
    }

    /// <summary>
    /// On the first request in Add mode only the general tab is enabled, so policies and ownerships
    /// cannot be used before the callout has an ID. PresetTabIndex is honoured only inside the
    /// range of Tabs.
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        if (IsPostBack == false)
        {
            // required to set this in the page load instead of init.
            // otherwise, the tabs will not be serialized in their correct state
            if (DetailsPageState == DetailsPageStates.Add)
            {
                m_tabHeader.DisableAllTabsExceptFirst();
            }
        }

        // Accepts indices 0 to 3; any larger preset is ignored.
        if (PresetTabIndex != null && PresetTabIndex < Enum.GetValues(typeof(Tabs)).Length)
        {
            m_tabHeader.NavigateTo((int)PresetTabIndex);
        }
    }

    /// <summary>
    /// Final pass before rendering. Order matters: SetActions must fill CurrentButtonIds before
    /// UpdateActionBar quotes and emits them, and row syncing runs before the callout JSON is
    /// produced.
    /// </summary>
    protected override void Page_PreRender(object sender, EventArgs e)
    {
        // Warns that tenants changed only in Edit mode, when the page is valid, and not in the
        // request that just added a new callout. The trigger is BufferSelectedTenantIDs returning
        // true.
        if (TenantSelectionManager.BufferSelectedTenantIDs(Session, m_pcTenants, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout) && 
            (DetailsPageState == DetailsPageStates.Edit) && (!m_bNewCalloutSaved) && (this.Page.IsValid))
        {
            m_header.SetHeader(Resources.UserMessages.WARNING_CALLOUT_TENANTS_CHANGED, HeaderTypes.Warning);
        }

        // A null PolicyCount (new callout) is shown as 0 in the policies tab caption.
        int iPolicyCount = 0;
        if (PolicyCount != null) { iPolicyCount = PolicyCount.Value; }
        m_tabHeaderAlertPolicies.Text =
                string.Format(Resources.StringTable.CALLOUT_POLICY_TAB_HEADER, iPolicyCount);

        CurrentPageState.RecordID = CurrentID;

        SetTableHeaders(Item);

        //Actions and Header

        SetActions();

        SetDefaultHeader();

        UpdateActionBar();

        UpdateNotificationMethodForAllRows();

        // For an existing callout, its info is serialised into m_calloutField only on the first
        // request or when the field is empty. Later requests keep the client's copy, which
        // CreateNewPolicy and row deletion update in place. The headline uses the callout name, or
        // the new-callout text when there is no Item.
        if (Item != null)
        {
            UserInfo userInfo = MMIdentity.UserInfo;
            ScopeTypes scopeType = RoleManager.GetUserScope(userInfo, PermissionTypes.EditCallout);
            var callout = CalloutManager.GetCalloutInfo(userInfo, scopeType, Item);
            if (!IsPostBack || string.IsNullOrEmpty(m_calloutField.Value))
            {
                CalloutManager.SetCalloutDestinationIcons(callout, 16);
                m_calloutField.Value = new JavaScriptSerializer().Serialize(callout);
            }
            SetPageHeadline(callout.Name);
        }
        else
        {
            SetPageHeadline(Resources.StringTable.PAGE_HEADLINE_NEW_CALLOUT);
        }

        // Exposes the active view index to client script through a hidden field.
        m_selectedTabIndex.Value = SelectedTabIndex.ToString();
        
        base.Page_PreRender(sender, e);

        m_bPrerenderCompleted = true;
    }

    /// <summary>
    /// Naturally, one policy can have more than one reference users/teams.
    /// If the user/team notification method is changed, all other destinations
    /// Will redraw itself with the new configuration
    /// </summary>
    private void UpdateNotificationMethodForAllRows()
    {
        // Tenant ids currently buffered in the session for callouts. They limit which channels
        // SetChannelsVisibility offers.
        int[] tenantIds = TenantSelectionManager.GetSelectedTenantIDs(Session, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout)?.ToArray();
        int voiceConferenceIndex = -1;

        //First pass, find out which row is set to a voice conference
        foreach (var row in m_gridViewPolicies.Rows)
        {
            var rowItem = row as GridViewRow;

            if (rowItem != null)
            {
                var popupNotificationMethod = rowItem.Cells[2].Controls[1];
                var popupNotificationChannel = rowItem.Cells[1].Controls[1] as PopupControl;
                var data = GetPolicyViewData(popupNotificationChannel);

                if (data != null && data.SelectedNotificationMethodVisible)
                {
                    var method = string.IsNullOrEmpty(popupNotificationChannel.SelectedValue)
                            ? data.SelectedNotificationMethod
                            : popupNotificationChannel.SelectedValue;

                    if (string.Equals(PolicyProcedures.VoiceConference.ToString(), method))
                    {
                        voiceConferenceIndex = rowItem.RowIndex; //Found it, dont break
                        rowItem.Cells[3].Controls[1].Visible = false;
                        rowItem.Cells[4].Controls[1].Visible = false;
                    }
                    else
                    {
                        rowItem.Cells[3].Controls[1].Visible = data.ResponseTimeoutVisible;
                        rowItem.Cells[4].Controls[1].Visible = true;
                    }
                }
            }
        }

        //Second pass, clean/update the rows
        foreach (GridViewRow _gridViewPolicies in m_gridViewPolicies.Rows)
        {
            if (_gridViewPolicies != null)
            {
                var popupNotificationMethod = _gridViewPolicies.Cells[2].Controls[1] as PopupControl;
                var popupNotificationChannel = _gridViewPolicies.Cells[1].Controls[1] as PopupControl;
                var data = GetPolicyViewData(popupNotificationChannel);
                if (data != null)
                {
                    popupNotificationChannel.Visible = data.SelectedNotificationMethodVisible;
                    if (popupNotificationChannel.Visible)
                    {
                        var method = !string.IsNullOrEmpty(popupNotificationChannel.SelectedValue)
                                ? popupNotificationChannel.SelectedValue
                                : data.SelectedNotificationMethod;

                        // The VoiceConference option is offered only to team destinations, and
                        // only on the conference row or when no row uses a conference yet. This
                        // keeps at most one row able to choose it.
                        var isPolicyTeamDestination = PolicyManager.IsTeamDestination(data.PolicyXSL.PrimaryDestination.DestinationType);
                        bool isPolicyNotTeamDestination = !isPolicyTeamDestination;
                        var isDynamicGroup = voiceConferenceIndex<0 || _gridViewPolicies.RowIndex== voiceConferenceIndex;

                        PolicyUIManager.PopulateProcedureSelection(popupNotificationChannel, isPolicyNotTeamDestination, 
                            true, data.PolicyXSL.PrimaryDestination.DestinationType, true,
                            isPolicyTeamDestination && isDynamicGroup);

                        PolicyUIManager.SetChannelsVisibility(popupNotificationMethod, false, true, false, tenantIds);

                        // A non-team row that still carries VoiceConference is switched to
                        // Escalation. Every other row keeps its method.
                        popupNotificationChannel.SelectedValue = ((string.Equals(PolicyProcedures.VoiceConference.ToString(), method) && !isPolicyTeamDestination))
                                ? PolicyProcedures.Escalation.ToString()
                                : method;

                        // On the conference row only channels whose value contains "voice"
                        // (case-insensitive) stay visible, and status-change notifications are set
                        // to Nobody. If the selected channel is not a voice one, the first visible
                        // voice item without child items is selected and the policy is saved right
                        // away.
                        if (popupNotificationChannel.SelectedValue == PolicyProcedures.VoiceConference.ToString())
                        {
                            var list = new List<Evtaria.Web.UI.Controls.PopupSelection.TreeListItem>();
                            foreach (var item in popupNotificationMethod.AllItems)
                            {
                                if (item.Value.IndexOf("voice", StringComparison.InvariantCultureIgnoreCase) == -1)
                                {
                                    item.Visible = false;
                                }
                                else
                                {
                                    item.Visible = true;
                                    list.Add(item);
                                }
                            }
                            data.PolicyXSL.PrimaryDestination.NotificationsOnAlertStatusChange = Evtaria.Xml.Meta.EnterpriseAlert.EAAlertNotificationRecipientTypes.Nobody;
                            if ((popupNotificationMethod.SelectedValue == null) || popupNotificationMethod.SelectedValue.IndexOf("voice", StringComparison.InvariantCultureIgnoreCase) == -1)
                            {
                                var value = list.FirstOrDefault(t => t.Items.Count == 0);
                                if (value != null)
                                {
                                    popupNotificationMethod.SelectedValue = value.Value;
                                    data.PolicyXSL.PrimaryDestination.ServiceTo = popupNotificationMethod.SelectedValue;
                                    data.PolicyXSL.ToPolicy(data.Data.Policy);
                                    PolicyManager.UpdatePolicy(data.Data.Policy);
                                }
                            }
                        }
                    }
                    else
                    {
                        PolicyUIManager.SetChannelsVisibility(popupNotificationMethod, false, true, false, tenantIds);
                    }
                }
            }
        }

        // Writes the callout's CreateConferenceOnRowZero option only when the conference row
        // differs from the one remembered in ViewState. For example, previous -1 and row 2 now set
        // to conference adds the flag and remembers 2; the next request with row 2 again writes
        // nothing.
        if (voiceConferenceIndex != PreviousVoiceConferenceRowIndex)
        {
            if (voiceConferenceIndex >= 0)
            {
                Item.Options |= Evtaria.Models.Callouts.CalloutOptions.CreateConferenceOnRowZero;
                CalloutDataManager.UpdateCalloutOptions(Item.Id, Item.Options);
            }
            else
            {
                Item.Options &= ~Evtaria.Models.Callouts.CalloutOptions.CreateConferenceOnRowZero;
                CalloutDataManager.UpdateCalloutOptions(Item.Id, Item.Options);
            }
            PreviousVoiceConferenceRowIndex = voiceConferenceIndex;
        }
    }

    /// <summary>
    /// Tenant selection is set up on every request. For an existing callout, code and name are
    /// copied from the record, and the checkboxes show whether an event policy exists for VTS and
    /// for Sms media.
    /// </summary>
    private void InitGeneralTab(CalloutView item)
    {
        InitTenants(this.CurrentID);

        if (item != null)
        {
            m_txtCode.Text = item.Code;
            m_txtName.Text = item.Name;

            m_chkVoiceSource.Checked = CalloutManager.CalloutEventPolicyExists(item.Id, Evtaria.Common.Definitions.MediaType.MediaTypes.VTS);
            m_chkSMSSource.Checked = CalloutManager.CalloutEventPolicyExists(item.Id, Evtaria.Common.Definitions.MediaType.MediaTypes.Sms);
        }
    }

    /// <summary>
    /// On the first request, tenant ids buffered in the session for callouts are cleared, so a
    /// selection from an earlier visit does not carry over into this edit.
    /// </summary>
    private void InitTenants(int? policyId)
    {
        TenantSelectionManager.InitTenantSelection(policyId, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout,
            this.m_pcTenants, labelTenants, m_trTenants, this.m_ValidateTenants);

        if (!IsPostBack)
        {
            TenantSelectionManager.ClearSelectedTenantIDs(Session, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout);
        }
    }

    /// <summary>
    /// Index of the active MultiView view, matching the Tabs order. SetActions checks it for 1
    /// (Policy) and 2 (DefaultMessage).
    /// </summary>
    public int SelectedTabIndex
    {
        get
        {
            return m_multiView.ActiveViewIndex;
        }
    }

    private string GetDisplayName(CalloutView item)
    {
        return GetDisplayName(item.Code, item.Name);
    }

    /// <summary>
    /// The result holds only the code, shortened by TextSizeCalculator to fit width 460. It is used
    /// as the suffix in the table titles.
    /// </summary>
    private string GetDisplayName(string strCode, string strName)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(strCode);

        return TextSizeCalculator.Default.GetTextToFit(builder.ToString(), 460);
    }

    /// <summary>
    /// Adds the callout's display name to the three table titles. A new callout uses the typed code
    /// and name, but only once both are non-empty.
    /// </summary>
    private void SetTableHeaders(CalloutView item)
    {
        string strCalloutName = null;
        if (item != null)
        {
            strCalloutName = GetDisplayName(item);
        }
        else if ((!string.IsNullOrEmpty(m_txtCode.Text)) && (!string.IsNullOrEmpty(m_txtName.Text)))
        {
            strCalloutName = GetDisplayName(m_txtCode.Text, m_txtName.Text);
        }

        if (!string.IsNullOrEmpty(strCalloutName))
        {
            m_titleGeneral.Text += string.Format(" ({0})", strCalloutName);
            m_titlePolicies.Text = string.Format(Resources.StringTable.CALLOUT_POLICY_TABLE_TITLE, strCalloutName);
            m_titleOwnerships.Text += string.Format(" ({0})", strCalloutName);
        }
    }

    /// <summary>
    /// Fills the header only when nothing else in this request set it, such as a validation error,
    /// warning or OK message. The policy tab text needs Item; that tab is enabled only after the
    /// callout exists. The name is cut to 50 characters and HTML-encoded.
    /// </summary>
    private void SetDefaultHeader()
    {
        if (!m_header.IsTextSet)
        {
            if (m_tabHeader.SelectedIndex == (int)Tabs.Policy)
            {
                m_header.Text = String.Format(Resources.StringTable.CALLOUT_POLICY_TAB_INFO, HttpUtility.HtmlEncode(Item.DisplayName.ToMaxLengthStringCutRear(50)));
            }
            else if (m_tabHeader.SelectedIndex == (int)Tabs.DefaultMessage)
            {
                m_header.Text = Resources.StringTable.CALLOUT_DETAILS_HEADER_DEFAULT_MESSAGE;
            }
            else if (m_tabHeader.SelectedIndex == (int)Tabs.Ownerships)
            {
                m_header.Text = Resources.StringTable.CALLOUT_OWNERSHIP_TAB_HEADER;
            }
            else
            {
                m_header.Text = Resources.StringTable.CALLOUT_DETAILS_HEADER_GENERAL;
            }
        }
    }

    /// <summary>
    /// In Add mode the bar shows Cancel and Save. In Edit mode it shows Save, plus AdHocPreferences
    /// on the policy tab or AddMessage on the default message tab. Other states add nothing.
    /// </summary>
    private void SetActions()
    {
        if (DetailsPageState == DetailsPageStates.Add)
        {
            var buttons = new List<ActionBarButtons>();
            buttons.Add(ActionBarButtons.Cancel);
            buttons.Add(ActionBarButtons.Save);
            SetActionBar(buttons.ToArray(), true);
        }
        else if (DetailsPageState == DetailsPageStates.Edit)
        {
            var buttons = new List<ActionBarButtons>();
            buttons.Add(ActionBarButtons.Save);

            if (SelectedTabIndex == 1)
            {
                buttons.Add(ActionBarButtons.AdHocPreferences);
            }
            else if (SelectedTabIndex == 2)
            {
                buttons.Add(ActionBarButtons.AddMessage);
            }

            SetActionBar(buttons.ToArray(), true);
        }
    }

    /// <summary>
    /// Stores the general tab and returns the callout ID, or -1 when validation failed (the header
    /// then shows the error). Message texts come from the hidden callout JSON, not from a server
    /// control.
    /// </summary>
    private int Save()
    {
        if (!this.Page.IsValid)
        {
            SetValidationErrorIfInvalid(m_header);
            return -1;
        }
        var calloutData = string.IsNullOrEmpty(m_calloutField.Value) ? null : new JavaScriptSerializer().Deserialize<InfoCallout>(m_calloutField.Value);

        // A new callout gets the current user as owner. On update, Item keeps its stored OwnerID.
        var item = (CurrentID <= 0) ? new CalloutView() : Item;
        // OwnerID is set to the current user only when the callout is created.
        if (CurrentID <= 0) { item.OwnerID = MMIdentity.ID; }
        item.Code = m_txtCode.Text.Trim();
        // NumericCode is derived from the trimmed code with the same GetNumericCombination call
        // the uniqueness validator uses, so validation and storage agree.
        item.NumericCode = CalloutManager.GetNumericCombination(m_txtCode.Text.Trim());
        item.Name = m_txtName.Text;
        // The callout's own message text is the message referenced by MessagesIndex[0]. It is an
        // empty string when there is no JSON or no message, and a null message text is also stored
        // as empty.
        item.MessageText = calloutData != null && calloutData.MessagesIndex.Count > 0 ? calloutData.Messages[calloutData.MessagesIndex[0]].Message : "";
        if (item.MessageText == null)
        {
            item.MessageText = "";
        }


        int nId;
        // Updates or inserts depending on CurrentID. The last SaveTenants argument is true only
        // for the newly inserted callout.
        if (CurrentID > 0)
        {
            CalloutManager.Update(item);
            nId = item.Id;
            TenantSelectionManager.SaveTenants(nId, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout, m_pcTenants, false);
        }
        else
        {
            nId = CalloutManager.Insert(item, MMIdentity.ID);
            TenantSelectionManager.SaveTenants(nId, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout, m_pcTenants, true);
        }

        var userInfo = MMIdentity.Current.UserInfo;
        var scopeType = Evtaria.Web.UI.Roles.RoleManager.GetUserScope(userInfo, Evtaria.Models.AccessControl.PermissionTypes.EditCallout);

        // Reloaded by ID so that event policy handling sees the stored callout, which for an
        // insert now has its ID.
        var calloutView = Evtaria.Web.UI.Callouts.CalloutManager.GetCallout(userInfo, scopeType, nId);

        // because of the possibility of multiple messages we need to take care of them individually
        if (calloutData != null)
        {
            // Writes each message's text into the policies of its destinations, XML-encoded and
            // flagged for use in callouts. Destinations whose PolicyId is not among this callout's
            // loaded policies are skipped; for example, a destination pointing at policy 17 that
            // the user's scope does not load is left untouched.
            var calloutPolicyIds = new HashSet<int>(Policies.Where(p => p.Data != null).Select(p => p.ID));
            foreach (var calloutMessage in calloutData.Messages.Values)
            {
                foreach (var calloutWorkflow in calloutMessage.Destinations)
                {
                    if (calloutWorkflow.PolicyId.HasValue && calloutPolicyIds.Contains(calloutWorkflow.PolicyId.Value))
                    {
                        var xsl = PolicyManager.GetPolicyXsl(calloutWorkflow.PolicyId.Value);
                        xsl.BodyXml = Evtaria.Xml.CXMLMessage.EncodeXMLString(calloutMessage.Message);
                        xsl.UseBodyXmlInCallouts = true;
                        PolicyManager.UpdatePolicyXsl(xsl);
                    }
                }
            }
        }

        // One entry per source checkbox. SaveOrDeleteEventPolicies creates or removes the VTS and
        // Sms event policies to match.
        var filter = new Dictionary<Evtaria.Common.Definitions.MediaType.MediaTypes, bool>();
        filter.Add(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, m_chkVoiceSource.Checked);
        filter.Add(Evtaria.Common.Definitions.MediaType.MediaTypes.Sms, m_chkSMSSource.Checked);
        CalloutManager.SaveOrDeleteEventPolicies(calloutView, filter);

        // Refreshes the callout's event provider after its policies and callout data have been
        // changed.
        EventProviderManager.RefreshEventProvider(item.EventProviderId);

        return nId;
    }

    /// <summary>
    /// On the first successful save of a new callout the page switches to Edit with the new ID,
    /// enables the other tabs and suppresses the tenant warning for this request. Later saves only
    /// report the update. A result of -1 leaves the validation error that Save put in the header.
    /// </summary>
    protected override void m_btSave_OnClick(object sender, EventArgs e)
    {
        int result = Save();

        if (result != -1)
        {
            if (DetailsPageState != DetailsPageStates.Edit)
            {
                CurrentID = result;
                DetailsPageState = DetailsPageStates.Edit;

                //enable the following tabs (policies and ownerships)
                m_tabHeader.EnableAllTabs();

                m_header.SetHeader(Resources.UserMessages.OK_DATA_ADDED, HeaderTypes.OK);
                m_bNewCalloutSaved = true;
            }
            else
            {
                m_header.SetHeader(Resources.UserMessages.OK_DATA_UPDATED, HeaderTypes.OK);
            }
        }
    }

    protected override void m_btBack_OnClick(object sender, EventArgs e)
    {
        RedirectToOverviewOrReferrer(OVERVIEW_PAGE);
    }

    protected override void m_btFinish_OnClick(object sender, EventArgs e)
    {
        UrlManager.Redirect(GetBackToOverviewURL(OVERVIEW_PAGE), true);
    }

    #region EventHandlers

    /// <summary>
    /// Raised when the tab header refuses to navigate because of invalid input; the validation
    /// error is shown in the page header.
    /// </summary>
    protected void m_tabHeader_ValidationFailure(object sender, EventArgs e)
    {
        SetValidationErrorIfInvalid(m_header);
    }

    protected void m_tabHeader_NavigatedEvent(object sender, TabHeader.NavigationEventArgs args)
    {
    }

    protected void m_tabHeader_NavigateToEvent(object sender, TabHeader.NavigateToEventArgs args)
    {
    }

    /// <summary>
    /// Codes are compared by their numeric combination, so two different codes with the same
    /// combination conflict. When editing, the current record is excluded. An empty code returns
    /// without touching args, leaving the result valid.
    /// </summary>
    protected void m_validateCodeUnique_ServerValidate(object source, ServerValidateEventArgs args)
    {
        string strCode = m_txtCode.Text.Trim();

        if (string.IsNullOrEmpty(strCode))
        {
            return;
        }

        strCode = CalloutManager.GetNumericCombination(strCode);

        if (CurrentID > 0)
        {
            args.IsValid = !CalloutDataManager.NumericCodeExists(strCode, CurrentID);
        }
        else
        {
            args.IsValid = !CalloutDataManager.NumericCodeExists(strCode);
        }
    }

    #endregion


    #region policy stuff

    /// <summary>
    /// Reloads the policy list for each bind. With no policies it returns one placeholder row and
    /// reports a total of 1, because the grid otherwise would not render its footer with the add
    /// controls; DataBound then hides that row.
    /// </summary>
    protected void m_gridViewPolicies_OnSelecting(Object sender, LinqDataSourceSelectEventArgs e)
    {
        m_listPolicies = null;

        var policies = Policies;

        var totalRowCount = policies.Count;
        if (policies.Count == 0)
        {
            policies.Add(new CalloutPolicyViewInfo());
            DummyPolicyEntryUsed = true;
        }

        e.Result = policies;

        e.Arguments.TotalRowCount = totalRowCount == 0 ? ++totalRowCount : totalRowCount;
    }

    /// <summary>
    /// Hides the placeholder row. When binding happens after PreRender, the row sync is repeated
    /// for the new rows.
    /// </summary>
    protected void m_gridViewPolicies_DataBound(object sender, EventArgs e)
    {
        if (DummyPolicyEntryUsed)
        {
            m_gridViewPolicies.Rows[0].Visible = false;
        }

        if (m_bPrerenderCompleted)
        {
            UpdateNotificationMethodForAllRows();
        }
    }

    /// <summary>
    /// The row's data key is the policy ID. The policy is deleted and the grid rebound, then the
    /// destination is removed from the hidden callout JSON so a later Save does not refer to it.
    /// </summary>
    protected void m_gridViewPolicies_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        var itemPolicy = Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetPolicyByID(System.Convert.ToInt32(m_gridViewPolicies.DataKeys[e.RowIndex].Value));


        #region policy tab
        if (itemPolicy != null)
        {
            PolicyManager.DeletePolicy(itemPolicy.ID, itemPolicy.EventProviderID);
            m_gridViewPolicies.DataBind();

            if (!string.IsNullOrEmpty(m_calloutField.Value))
            {
                var calloutData = new JavaScriptSerializer().Deserialize<InfoCallout>(m_calloutField.Value);
                if (calloutData != null)
                {
                    CalloutManager.DeleteCalloutDestination(calloutData, itemPolicy.ID);
                    m_calloutField.Value = new JavaScriptSerializer().Serialize(calloutData);
                }
            }
        }
        #endregion
    }

    protected void m_gridViewPolicies_PreRender(object sender, EventArgs e)
    {
        GridViewManager.InitGridViewFooterForAddControl(m_gridViewPolicies);
    }

    /// <summary>
    /// Wraps the button's postback script in a confirm(). The "javascript:" prefix is removed
    /// because the script is placed inside the if block.
    /// </summary>
    protected void btDeletePolicies_DataBinding(object sender, EventArgs e)
    {
        ImageButtonControl button = sender as ImageButtonControl;
        if (button != null)
        {
            object dataItem = DataBinder.GetDataItem(button.NamingContainer);
            if (dataItem as CalloutPolicyViewInfo != null)
            {
                button.OnClientClick = string.Format("if (confirm('{0}')) {{ {1} }} else return false;",
                    Resources.StringTable.CALLOUT_POLICY_CONFIRM, button.OnClientClick.Replace("javascript:", ""));
            }
        }
    }

    /// <summary>
    /// Channel popups are filled with the channels for a default alert type under the Escalation
    /// procedure. The row-specific selection is applied in the DataBinding handler below.
    /// </summary>
    protected void m_popupNotificationChannel_Init(object sender, EventArgs e)
    {
        PopupControl popupControl = sender as PopupControl;
        PolicyUIManager.PopulateChannels(popupControl, PolicyAlertTypes.Default, PolicyProcedures.Escalation, true);
    }

    /// <summary>
    /// Hides the popup when the row's channel is not meant to be visible, and otherwise preselects
    /// the row's channel.
    /// </summary>
    protected void m_popupNotificationChannel_DataBinding(object sender, EventArgs e)
    {
        PopupControl popupControl = sender as PopupControl;

        var dataItem = DataBinder.GetDataItem(popupControl.NamingContainer);
        var data = dataItem as CalloutPolicyViewInfo;

        popupControl.Visible = data.SelectedNotificationChannelVisible;
        if (data.SelectedNotificationChannelVisible)
        {
            popupControl.SelectedValue = data.SelectedNotificationChannel;
        }
    }


    /// <summary>
    /// The chosen channel becomes the primary destination's ServiceTo and the policy is saved at
    /// once. When the control reports that the previous value was hidden, a warning tells the user
    /// the channels were reset.
    /// </summary>
    protected void m_popupNotificationChannel_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        var policyViewData = GetPolicyViewData(sender);
        if (policyViewData != null)
        {
            policyViewData.PolicyXSL.PrimaryDestination.ServiceTo = sender.SelectedValue;
            policyViewData.PolicyXSL.ToPolicy(policyViewData.Data.Policy);			
			

			if (e.SelectedValueHided)
				m_header.SetHeader(Resources.UserMessages.CALLOUT_CHANNELS_RESET, HeaderTypes.Warning);

            PolicyManager.UpdatePolicy(policyViewData.Data.Policy);
        }
    }

    /// <summary>
    /// Procedure choices are added only when the row's method is visible. Team destinations get
    /// addProcedures false; the row's stored method is selected in either case. Returns without
    /// changes when the row has no policy data.
    /// </summary>
    protected void m_popupNotificationMethod_Init(object sender, EventArgs e)
    {
        PopupControl popupControl = sender as PopupControl;

        var policyViewData = GetPolicyViewData(popupControl);
        if (policyViewData != null)
        {
            if (policyViewData.SelectedNotificationMethodVisible)
            {
                var addProcedures =
                    !PolicyManager.IsTeamDestination(policyViewData.PolicyXSL.PrimaryDestination.DestinationType);

                PolicyUIManager.PopulateProcedureSelection(popupControl, addProcedures, true,
                    policyViewData.PolicyXSL.PrimaryDestination.DestinationType, true, true);
            }

            popupControl.SelectedValue = policyViewData.SelectedNotificationMethod;
        }
    }

    /// <summary>
    /// Applies the chosen procedure to the row's policy and saves it at once. An unparsable value
    /// becomes None.
    /// </summary>
    protected void m_popupNotificationMethod_ValueChanged(PopupControl sender, PopupControl.ValueChangedEventArgs e)
    {
        var policyViewData = GetPolicyViewData(sender);
        if (policyViewData != null)
        {
            PolicyProcedures procedure = EnumHelper.ParseToEnum(sender.SelectedValue, PolicyProcedures.None);
            policyViewData.SelectedNotificationMethod = sender.SelectedValue;


            // Starts from the current broadcast options. VoiceConference replaces them with
            // CreateConference plus total numbers; any other procedure clears only
            // CreateConference.
            EABroadcastOptions options = policyViewData.PolicyXSL.PrimaryDestination.BroadcastOptions;
            if (procedure == PolicyProcedures.VoiceConference)
            {
                options = EABroadcastOptions.CreateConference | EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
            }
            else
            {
                options &= ~EABroadcastOptions.CreateConference;
            }

            policyViewData.PolicyXSL.PrimaryDestination.WorkflowType = PolicyManager.ConvertToRecipientType(
                policyViewData.DestinationAddressType,
                procedure,
                options,
                null);

            // OnCall is stored as Secondary alerting time and everything else as Primary. The row
            // constructor reads OnCall back from this flag.
            if (procedure == PolicyProcedures.OnCall)
            {
                policyViewData.PolicyXSL.PrimaryDestination.AlertingTime = EAAlertingTimes.Secondary;
            }
            else
            {
                policyViewData.PolicyXSL.PrimaryDestination.AlertingTime = EAAlertingTimes.Primary;
            }

            // A voice conference closes the alert after a minimum of 1 acknowledgement, counted as
            // a total number.
            if (procedure==PolicyProcedures.VoiceConference)
            {
                policyViewData.PolicyXSL.PrimaryDestination.SetBroadcastWorkflow(
                            WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived,
                            1, options);
            }
            else if (procedure == PolicyProcedures.Broadcast)
            {
                // Broadcast defaults are applied only when the destination has no value yet for
                // its current mode (-1 percentage or -1 total), or when its options lack total
                // numbers while the new options have them. Example: percentage mode,
                // BroadcastPercentages -1, action CloseAlertWhenMinAcksReceived, and a settings
                // default of 3 as TotalNumber gives
                // SetBroadcastWorkflow(CloseAlertWhenMinAcksReceived, 3, options plus total
                // numbers).
                var destination = policyViewData.PolicyXSL.PrimaryDestination;

                if ((!destination.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks)
                        && destination.BroadcastPercentages == -1)
                    ||
                    ((destination.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks)
                        && destination.BroadcastTotalNumber == -1)
                    || (!destination.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) 
                        && options.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks))))
                {
                    //Only update if broadcast hasnt been set or type (total/percent changed.
                    if (destination.BroadcastWorkflowAction == WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived)
                    {
                        if (AlertSettings.BroadcastMinRequiredAcknowledgementsType == BroadcastRequirements.TotalNumber)
                        {
                            options |= EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
                        }

                        if (AlertSettings.BroadcastMinRequiredAcknowledgements.HasValue)
                        {
                            destination.SetBroadcastWorkflow(
                                WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived,
                                AlertSettings.BroadcastMinRequiredAcknowledgements.Value,
                                options);
                        }
                    }
                    else
                    {
                        // When the existing action is not min-acks, the minimum-deliveries
                        // defaults are used instead. Without a configured default the workflow
                        // stays unchanged.
                        if (AlertSettings.BroadcastMinRequiredDeliveriesType == BroadcastRequirements.TotalNumber)
                        {
                            options |= EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks;
                        }

                        if (AlertSettings.BroadcastMinRequiredDeliveries != null)
                        {
                            destination.SetBroadcastWorkflow(
                                WorkflowActionsBroadcast.CloseAlertWhenMinDeliveriesConfirmed,
                                AlertSettings.BroadcastMinRequiredDeliveries.Value,
                                options);
                        }
                    }
                }
            }
            else if (procedure == PolicyProcedures.Feed)
            {
                // Feed keeps the destination's current requirement type and value. Only a value of
                // -1 is replaced by the feed default and its type, and only when a default exists;
                // otherwise -1 is passed on as it is.
                var destination = policyViewData.PolicyXSL.PrimaryDestination;
                BroadcastRequirements requirmentType = (destination.BroadcastOptions.HasFlag(EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks)) ?
                    BroadcastRequirements.TotalNumber : BroadcastRequirements.Percentage;

                int requirementValue = requirmentType == BroadcastRequirements.TotalNumber
                    ? destination.BroadcastTotalNumber
                    : destination.BroadcastPercentages;

                if (requirementValue == -1 && AlertSettings.FeedMinRequiredDeliveries != null)
                {
                    {
                        requirementValue = AlertSettings.FeedMinRequiredDeliveries.Value;
                        requirmentType = AlertSettings.FeedMinRequiredDeliveriesType;
                    }
                }
                destination.SetFeedWorkflow(requirementValue, 
                    requirmentType);
            }

            // Every procedure path ends here, writing the parsed data back into the policy and
            // saving it.
            policyViewData.PolicyXSL.ToPolicy(policyViewData.Data.Policy);
            PolicyManager.UpdatePolicy(policyViewData.Data.Policy);
        }
    }

    /// <summary>
    /// Shows the timeout textbox only when the row uses a timeout, and fills it with the row's
    /// text, which is empty for -1.
    /// </summary>
    protected void m_txtAckTimeout_DataBinding(object sender, EventArgs e)
    {
        TextBox sendingControl = sender as TextBox;

        object dataItem = DataBinder.GetDataItem(sendingControl.NamingContainer);
        CalloutPolicyViewInfo data = dataItem as CalloutPolicyViewInfo;

        sendingControl.Visible = data.ResponseTimeoutVisible;

        if (data.ResponseTimeoutVisible)
        {
            sendingControl.Text = data.ResponseTimeoutText;
        }
    }

    /// <summary>
    /// The watermark shows the default timeout from AlertSettings: a singular text for 1, a plural
    /// text for other values, and no watermark when there is no default.
    /// </summary>
    protected void m_txtAckTimeout_Watermark_DataBinding(object sender, EventArgs e)
    {
        AjaxControlToolkit.TextBoxWatermarkExtender control = sender as AjaxControlToolkit.TextBoxWatermarkExtender;

        if (this.AlertSettings.AcknowledgementTimeout.HasValue)
        {
            string val = "";
            if (AlertSettings.AcknowledgementTimeout.Value == 1)
                val = String.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT_ONE, 1);
            else
                val = String.Format(Resources.StringTable.TIME_MINUTES_WATERMARK_DEFAULT, AlertSettings.AcknowledgementTimeout.Value);

            control.WatermarkText = val;
        }
        else
        {
            control.WatermarkText = "";
        }
    }

    /// <summary>
    /// Empty input stores -1. Any integer is stored as typed, since no range is checked.
    /// Non-numeric input shows an error, restores the previous text and saves nothing.
    /// </summary>
    protected void m_txtAckTimeout_TextChanged(object sender, EventArgs e)
    {
        CalloutPolicyViewInfo policyViewData = GetPolicyViewData(sender as Control);
        if (policyViewData != null)
        {
            TextBox ackTimeout = sender as TextBox;

            string text = ackTimeout.Text.Trim();

            int ackTimeoutValue = -1;
            if (!string.IsNullOrEmpty(text))
            {
                int iResult;
                if (int.TryParse(text, out iResult))
                {
                    ackTimeoutValue = iResult;
                }
                else
                {
                    m_header.SetHeader(string.Format(Resources.StringTable.CALLOUT_POLICY_TAB_ACK_INPUT_ERROR, text), HeaderTypes.Error);
                    ackTimeout.Text = policyViewData.ResponseTimeoutText;
                    return;
                }
            }

            var transform = policyViewData.Data.Policy.Transform;

            policyViewData.PolicyXSL.PrimaryDestination.AcknowledgementTimeout = ackTimeoutValue;
            policyViewData.PolicyXSL.ToPolicy(policyViewData.Data.Policy);

            PolicyManager.UpdatePolicy(policyViewData.Data.Policy);
        }
    }

    /// <summary>
    /// Creates a policy for the first account whose basic info matches the typed text. Account
    /// types other than Feed, Profile, Schedule and Team give address type unknown. Empty input
    /// does nothing; no match shows an error and clears the box.
    /// </summary>
    public void m_txtAddPolicies_OnTextChanged(object sender, EventArgs e)
    {
        TextBox add = sender as TextBox;
        string val = add.Text.Trim();

        if (string.IsNullOrEmpty(val))
        {
            return;
        }

        var basicInfo = AccountDataManager.GetBasicMatchingInfos(val);

        if (basicInfo.Count == 0)
        {
            m_header.SetHeader(string.Format(Resources.StringTable.CALLOUT_DESTINATION_NOT_FOUND, val), HeaderTypes.Error);
            add.Text = "";
            return;
        }

        var destinationFound = basicInfo[0];

        int iDestinationId = destinationFound.ID;

        var destinationType = PolicyAddressTypes.unknown;

        switch (destinationFound.AccountType)
        {
            case AccountTypes.Feed:
                destinationType = PolicyAddressTypes.feed;
                break;
            case AccountTypes.Profile:
                destinationType = PolicyAddressTypes.user;
                break;
            case AccountTypes.Schedule:
                destinationType = PolicyAddressTypes.schedule;
                break;
            case AccountTypes.Team:
                destinationType = PolicyAddressTypes.team;
                break;
        }

        var dest = new PolicyAddress
        {
            Address = destinationFound.Name,
            AddressType = destinationType,
            IsComposed = false
        };

        CreateNewPolicy(dest);

        m_gridViewPolicies.DataBind();

    }

    /// <summary>
    /// Builds, inserts and shares a new callout policy for one destination, then records it in the
    /// hidden callout JSON. Needs an existing Item and an EmergencyCallouts event provider with the
    /// callout's EventProviderId; the provider supplies the condition, subject parameter and group
    /// name.
    /// </summary>
    private void CreateNewPolicy(PolicyAddress destinationAddress)
    {
        #region policy creation
        var policy = PolicyManager.NewDefaultPolicy();
        policy.CalloutID = CurrentID;
        policy.Name = GetNewPolicyName(m_txtCode.Text, destinationAddress.Address, null);
        policy.Description = "";
        policy.Active = true;

        string condition = "";
        Evtaria.DataAccess.EA.Database.EventProvider eventProvider = null;
        // Searches with GetEventProviders(false) first, and again with true only when the provider
        // was not found there.
        var eventProviders = EventProviderManager.GetEventProviders(false);
        if (eventProviders != null)
        {
            eventProvider = eventProviders
                .Where(ev => ev.ProviderType == EventProviderTypes.EmergencyCallouts && ev.ID == Item.EventProviderId)
                .FirstOrDefault();

            if (eventProvider == null)
            {
                eventProviders = EventProviderManager.GetEventProviders(true);
                if (eventProviders != null)
                {
                    eventProvider = eventProviders
                        .Where(ev => ev.ProviderType == EventProviderTypes.EmergencyCallouts && ev.ID == Item.EventProviderId)
                        .FirstOrDefault();
                }
            }

            condition = new XslConditionsBuilder(eventProvider, null, null).GetXslDocument().ToString();
        }

        policy.EventProviderID = eventProvider.ID;
        policy.Condition = condition;

        var policyXslMetaData = new PolicyXSLMetaData();

        policyXslMetaData.Policy = policy;

        // The address type decides the recipient type here and the default procedure further down.
        // For example, team maps to Group and Escalation, user to User and User, and cloudteam to
        // CloudTeam and CloudTeam.
        var recipientType = RecipientTypes.Unknown;
        switch (destinationAddress.AddressType.Value)
        {
            case PolicyAddressTypes.user:
                recipientType = RecipientTypes.User;
                break;
            case PolicyAddressTypes.team:
                recipientType = RecipientTypes.Group;
                break;
            case PolicyAddressTypes.schedule:
                recipientType = RecipientTypes.SuperGroup;
                break;
            case PolicyAddressTypes.feed:
                recipientType = RecipientTypes.SubscriptionFeed;
                break;
            case PolicyAddressTypes.cloudteam:
                recipientType = RecipientTypes.CloudTeam;
                break;
            default:
                recipientType = RecipientTypes.Unknown;
                break;
        }

        policyXslMetaData.PrimaryDestination.WorkflowType = recipientType;
        policyXslMetaData.PrimaryDestination.SetDestination(PolicyManager.ConvertRecipientTypeToPolicyDestinationType(recipientType),
            destinationAddress);

        policyXslMetaData.DuplicateSupression = false;
        policyXslMetaData.DuplicateSuppressionParameters.Clear();

        XslDocument xslPlus = PolicyManager.NewTransformXslDocument();

        // A team address matching one of TeamManager.ReservedNamesAllTeams (case-insensitive) gets
        // destination ID -2. Every other address is resolved to a real destination ID by
        // PolicyManager.
        policyXslMetaData.PrimaryDestination.DestinationID = (destinationAddress.AddressType == PolicyAddressTypes.team
                && TeamManager.ReservedNamesAllTeams.Any(s => s.Equals(destinationAddress.Address, StringComparison.InvariantCultureIgnoreCase))) ?
                    (int?)-2 : PolicyManager.GetDestinationID(policyXslMetaData.PrimaryDestination.DestinationType,
            policyXslMetaData.PrimaryDestination.Destination.Value);

        policyXslMetaData.PrimaryDestination.ServiceTo = "FF";
        policyXslMetaData.PrimaryDestination.NotificationPriority = Evtaria.Common.Definitions.EnterpriseAlert.NotificationPriorities.Normal;
        policyXslMetaData.PrimaryDestination.AlertSeverity = Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Major;
        policyXslMetaData.PrimaryDestination.WorkflowAction = Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions.Standard;
        policyXslMetaData.PrimaryDestination.NotificationsOnAlertStatusChange = AlertSettings.NotifyOnAlertStatusChanges;
        policyXslMetaData.ReIterate = false;
        // -1 leaves the acknowledgement timeout unset, so the row shows an empty textbox with the
        // default watermark. The escalation delay and broadcast minimum below use the same value.
        policyXslMetaData.PrimaryDestination.AcknowledgementTimeout = -1;

        switch (destinationAddress.AddressType.Value)
        {
            case PolicyAddressTypes.user: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.User; break;
            case PolicyAddressTypes.team: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.Escalation; break;
            case PolicyAddressTypes.schedule: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.Escalation; break;
            case PolicyAddressTypes.feed: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.User; break;
            case PolicyAddressTypes.cloudteam: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.CloudTeam; break;
            default: policyXslMetaData.PrimaryDestination.PolicyProcedure = PolicyProcedures.None; break;
        }

        policyXslMetaData.PrimaryDestination.EscalationDelay = -1;
        policyXslMetaData.PrimaryDestination.SetBroadcastWorkflow(WorkflowActionsBroadcast.CloseAlertWhenMinAcksReceived, -1, EABroadcastOptions.None);

        policyXslMetaData.SubjectXml = string.Empty;
        // When the provider has a parameter named "Name", the subject becomes an xsl:value-of that
        // selects that parameter's XPath; otherwise the subject stays empty.
        var eventParameter = eventProvider.EventParameters.SingleOrDefault(param => param.Name == "Name");
        if (eventParameter != null)
        {
            var valueElement = xslPlus.XmlDocument.CreateElement("xsl", "value-of", "http://www.w3.org/1999/XSL/Transform");
            valueElement.SetAttribute("select", eventParameter.ParameterXPath);
            policyXslMetaData.SubjectXml = valueElement.OuterXml;

        }

        var userInfo = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo;

        InfoCallout callout = null;
        InfoCalloutMessage callMessage = null;
        // The callout's messages come from the hidden field when present, or else fresh from the
        // database. The first indexed message becomes the policy body and the destination's
        // message.
        if (!string.IsNullOrEmpty(m_calloutField.Value))
        {
            callout = new JavaScriptSerializer().Deserialize<InfoCallout>(m_calloutField.Value);
        }
        else
        {
            callout = CalloutManager.GetCalloutInfo(userInfo, Evtaria.Models.AccessControl.PermissionTypes.EditCallout,
                Item.Id, null, false);
        }

        string message = string.Empty;
        if (callout.MessagesIndex.Count > 0)
        {
            callMessage = callout.Messages[callout.MessagesIndex[0]];
            message = callMessage.Message;
        };

        policyXslMetaData.BodyXml = Evtaria.Xml.CXMLMessage.EncodeXMLString(message, true);
        policyXslMetaData.UseBodyXmlInCallouts = true;

        policyXslMetaData.AttachmentsXml = "";

        policyXslMetaData.ToXsl(xslPlus);

        // The finished XSL goes into policy.Transform after the database columns have been taken
        // from the same metadata.
        PolicyManager.SetDBValuesFromXsl(policyXslMetaData, policy);

        policy.Transform = xslPlus.ToString();

        policy.Groupname = eventProvider.Name;
        if (eventProvider.IsLoaded)
        {
            policy.EventProvider = eventProvider;
        }

        policy.PolicyType = (int)Evtaria.DataAccess.EA.Policies.PolicyTypes.Callout;

        policy.ID = PolicyManager.InsertPolicy(policy, MMIdentity.ID, null);

        // Every ownership holder except the current user gets Read and Activate on the new policy,
        // matching what m_txtAddOwnership_OnTextChanged grants on existing policies.
        foreach (var ownership in GetOwnerships())
        {
            if (ownership.Data.Profile.ID != MMIdentity.ID) // Must not use creator
            {
                Evtaria.Common.Definitions.Permissions accessRight = Evtaria.Common.Definitions.Permissions.Read | Evtaria.Common.Definitions.Permissions.Activate;
                AccessControlManager.InsertPermission(policy.AccessControlItemID.Value,
                    AccountType.Profile, ownership.Data.Profile.ID, (int)accessRight);
            }
        }

        // Add or change CalloutDestination according to new policy entry
        CalloutManager.AddCalloutDestination(callout, policyXslMetaData, callMessage);
        // The updated callout, now including the new destination, is written back so that Save and
        // later requests see it.
        m_calloutField.Value = new JavaScriptSerializer().Serialize(callout);
        #endregion
    }

    /// <summary>
    /// Returns the callout text unchanged when it is null, empty or at most 100 characters. Longer
    /// text is cut to its first 99 characters; for example, 120 characters give 99.
    /// </summary>
    private string GetNewPolicyName(string strCalloutName, string strDestinationName, int? iExistingID)
    {
        if (string.IsNullOrEmpty(strCalloutName) || strCalloutName.Length <= 100)
        {
            return strCalloutName;
        }

        return StringHelper.SafeSubstring(strCalloutName, 0, 99);
    }

    private T GetCurrentData<T>(Control control, GridView gridView, List<T> listData, Func<T, bool> predicate)
    {
        GridViewRow rowData = control.NamingContainer as GridViewRow;
        if (rowData.RowIndex < m_gridViewPolicies.DataKeys.Count)
        {
            var data = gridView.DataKeys[rowData.RowIndex].Value as int?;

            return listData.FirstOrDefault(predicate);
        }

        return default(T);
    }

    /// <summary>
    /// Maps a control inside a policies row to that row's view info via the grid's data key, which
    /// is the policy ID. Returns null when the row index is beyond the data keys or no loaded
    /// policy has that ID, as for the placeholder row with ID 0.
    /// </summary>
    private CalloutPolicyViewInfo GetPolicyViewData(Control control)
    {
        GridViewRow rowData = control.NamingContainer as GridViewRow;
        if (rowData.RowIndex < m_gridViewPolicies.DataKeys.Count)
        {
            var iPolicyID = (int)m_gridViewPolicies.DataKeys[rowData.RowIndex].Value;

            return Policies.FirstOrDefault(p => p.ID == iPolicyID);
        }

        return null;
    }

    /// <summary>
    /// Choosing an account in the footer selector creates a policy for it and rebinds the grid.
    /// </summary>
    public void AccountSelector_SelectionChanged(Object sender, EventArgs e)
    {
        var accountSelector = sender as DropDownAccountSelector;

        if (accountSelector.SelectedItem != null)
        {
            var policyAddress = accountSelector.GetPolicyAddress();

            CreateNewPolicy(policyAddress);

            m_gridViewPolicies.DataBind();
        }
    }

    /// <summary>
    /// Tells the selector which callout it works for, presumably so it can scope its account
    /// choices.
    /// </summary>
    protected void AccountSelector_Init(Object sender, EventArgs e)
    {
        (sender as DropDownAccountSelector).EntityId = CurrentID;
        (sender as DropDownAccountSelector).EntityType = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout;
    }

    #endregion

    #region ownership stuff

    /// <summary>
    /// Set when the ownership selecting handler adds its placeholder row, so DataBound hides row 0.
    /// </summary>
    protected bool DummyOwnershipEntryUsed { get; set; }

    #region ownership stuff
    /// <summary>
    /// Stored in the session as a string so the static GetOwnershipNames web method can read it.
    /// The Item getter sets it. It reads as 0 when there is no context, no session, or the stored
    /// value is not a number.
    /// </summary>
    public static int CurrentAclID
    {
        get
        {
            int aclId = 0;
            if ((HttpContext.Current == null) || (HttpContext.Current.Session == null))
            {
                return aclId;
            }

            Int32.TryParse(HttpContext.Current.Session["CurrentCalloutAclID"] as string, out aclId);
            return aclId;
        }
        set
        {
            if ((HttpContext.Current == null) || (HttpContext.Current.Session == null))
            {
                return;
            }

            HttpContext.Current.Session["CurrentCalloutAclID"] = value.ToString();
        }
    }
    #endregion

    #region OwnershipSelecting
    private int? m_iOwnershipCount; // To be used with getter and setter
    private List<OwnershipViewInfo> m_listOwnerships;

    /// <summary>
    /// Permission count for the callout as seen by the requesting user, fetched once until the
    /// selecting handler resets it.
    /// </summary>
    private int? OwnershipCount
    {
        get
        {
            if (!m_iOwnershipCount.HasValue)
            {
                CalloutView item = Item;
                if (item != null)
                {
                    UserInfo requestingUser = (Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo);

                    m_iOwnershipCount = AccessControlManager.GetPermissionsCount(requestingUser.Id, requestingUser.IsGlobalAdmin(), 
                        item.Id, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout, item.AccessControlItemID);
                }
            }
            return m_iOwnershipCount;
        }
        set
        {
            m_iOwnershipCount = value;
        }
    }

    private List<OwnershipViewInfo> GetOwnerships()
    {
        // All ownerships are returned, without grid paging.
        return GetOwnerships(null, null);
    }

    /// <summary>
    /// Loads every permission entry for the callout as ownership rows and moves the owner's entry
    /// to the front, so the creator is listed first on page one. Skip and take are applied after
    /// that reordering. The result also replaces m_listOwnerships.
    /// </summary>
    private List<OwnershipViewInfo> GetOwnerships(int? nSkip, int? nTake)
    {
        if (Item != null)
        {
            UserInfo requestingUser = (Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo);

            m_listOwnerships = AccessControlManager.GetPermissions(requestingUser.Id, requestingUser.IsGlobalAdmin(),
                Item.Id, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout, Item.AccessControlItemID, null, null)
                .Select(item => new OwnershipViewInfo(Item, item, m_gridViewOwnership, false)).ToList();

            if (Item.OwnerID != null)
            {
                var ownerListData = m_listOwnerships.Where(o => o.Data.AccessControlList.AccountID == Item.OwnerID.Value).FirstOrDefault();
                if (ownerListData != null)
                {
                    m_listOwnerships.Remove(ownerListData);
                    m_listOwnerships.Insert(0, ownerListData); // Insert creator at the beginning of list
                }
            }

            if (nSkip != null)
            {
                m_listOwnerships = m_listOwnerships.Skip(nSkip.Value).ToList();
            }
            if (nTake != null)
            {
                m_listOwnerships = m_listOwnerships.Take(nTake.Value).ToList();
            }
        }
        else
        {
            m_listOwnerships = new List<OwnershipViewInfo>();
        }

        return m_listOwnerships;
    }
    #endregion

    /// <summary>
    /// Looks up nProfileId among the profiles on the grid's current page only.
    /// </summary>
    private OwnershipViewInfo GetOwnershipViewData(int nProfileId)
    {
        int iSkip = m_gridViewOwnership.PageIndex * m_gridViewOwnership.PageSize;
        int iTake = m_gridViewOwnership.PageSize;

        return GetOwnerships(iSkip, iTake).FirstOrDefault(p => p.Data.Profile.ID == nProfileId);
    }

    /// <summary>
    /// Finds the ownership row for a control inside the ownership grid through that row's ACL list
    /// id data key, within the current page.
    /// </summary>
    private OwnershipViewInfo GetOwnershipViewData(Control control)
    {
        GridViewRow rowData = control.NamingContainer as GridViewRow;

        if (rowData != null)
        {
            if (rowData.RowIndex < m_gridViewOwnership.DataKeys.Count)
            {
                int nAclListId = (int)m_gridViewOwnership.DataKeys[rowData.RowIndex].Value;

                int iSkip = m_gridViewOwnership.PageIndex * m_gridViewOwnership.PageSize;
                int iTake = m_gridViewOwnership.PageSize;

                return GetOwnerships(iSkip, iTake).FirstOrDefault(p => p.ACLListID == nAclListId);
            }
        }

        return null;
    }

    /// <summary>
    /// The delete command's argument is looked up as a profile ID on the current page. The member's
    /// entries on all of this callout's policies are removed first, then the callout permission. If
    /// the current user removed themselves, the page redirects to the overview.
    /// </summary>
    protected void m_gridViewOwnership_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "Delete")
        {
            int nIndex = Convert.ToInt32(e.CommandArgument);

            OwnershipViewInfo ownershipViewData = GetOwnershipViewData(nIndex);
            if (ownershipViewData == null || ownershipViewData.Callout == null || ownershipViewData.Data == null || ownershipViewData.Data.Profile == null)
            {
                return;
            }

            nIndex = ownershipViewData.Data.Profile.ID;
            int nAlertPolicyID = ownershipViewData.Callout.Id;

            AccessControlList offendingPermission = AccessControlManager.GetPermission(nIndex, ownershipViewData.Callout.AccessControlItemID);

            // Deleting all permissions on callout policies for closed callout
            foreach (int iAclIdPolicy in CalloutDataManager.GetPolicyAccessControlListIds(nIndex, nAlertPolicyID))
            {
                AccessControlManager.DeletePermission(iAclIdPolicy);
            }

            if (offendingPermission != null)
            {
                AccessControlManager.DeletePermission(offendingPermission.ID);
            }

            if (nIndex == MMIdentity.ID)
            {
                RedirectToOverviewOrReferrer(OVERVIEW_PAGE);
            }
        }
    }

    /// <summary>
    /// Autocomplete source for the ownership textbox. Session state is enabled so CurrentAclID can
    /// be read; an empty array is returned when the lookup gives no string array.
    /// </summary>
    [WebMethod(true)]
    [System.Web.Script.Services.ScriptMethod]
    public static string[] GetOwnershipNames(string prefixText, int count)
    {
        var answer = FundamentalBasePage.PerformWebMethodAction(() =>
        {
            return OwnershipManager.GetAvailableOwners(Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout, CalloutsEditPage.CurrentAclID,
                prefixText,
                count);
        }, true);
        var names = answer?.Result as string[];
		if (names != null)
		{
			return names;
		}

		return new string[0];
    }

    /// <summary>
    /// Grants ownership by full name. The checks run in order: the profile exists, the user is not
    /// an administrator, the user is an available owner for the selected tenants, and the user has
    /// no permission on the callout yet. Each failure shows an error and clears the box.
    /// </summary>
    public void m_txtAddOwnership_OnTextChanged(object sender, EventArgs e)
    {
        TextBox add = sender as TextBox;
        string searchText = add.Text.Trim();

        if (string.IsNullOrEmpty(searchText))
        {
            return;
        }

        MMPROFILE profile = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetProfileByFullname(searchText);
        if (profile == null)
        {
            m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, searchText), HeaderTypes.Error);
            add.Text = "";
            return;
        }

        // Administrators are refused as owners, with a message stating they need no ownership.
        if (RoleDataManager.GetRolesForUser(profile.ID, false).Any(r => r.Type == RoleTypes.Administrator))
		{
			m_header.SetHeader(string.Format(Resources.StringTable.CALLOUT_ADMIN_NO_OWNERSHIP_REQUIRED, searchText), HeaderTypes.Error);
			add.Text = "";
			return;
		}
        Evtaria.Models.Profiles.UserInfo userInfo = MMIdentity.Current.UserInfo;
        // Tenant ids are taken from the current tenant popup, so ownership checks follow unsaved
        // tenant changes too.
        int[] tenantIds = TenantSelectionManager.GetSelectedTenantIDs(Session, this.m_pcTenants, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Callout)?.ToArray();
        if (!AccessControlManager.IsAvailableOwner(userInfo.Id, userInfo.IsGlobalAdmin(), profile.ID, tenantIds))
        {
            m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, searchText), HeaderTypes.Error);
            add.Text = "";
            return;
        }

        if (AccessControlManager.HasPermissions(Item.AccessControlItemID, profile.ID))
        {
            m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_USER_ALREADY_HAS_PERMISSION_CALLOUT, searchText), HeaderTypes.Error);
            add.Text = "";
            return;
        }

        // Read and Activate are granted on each policy that has an access control item, and then
        // on the callout itself.
        Evtaria.Common.Definitions.Permissions accessRight = Evtaria.Common.Definitions.Permissions.Read | Evtaria.Common.Definitions.Permissions.Activate;
        foreach (var policyViewData in Policies)
        {
            if (policyViewData.Policy.AccessControlItemID != null)
            {
                AccessControlManager.InsertPermission(policyViewData.Policy.AccessControlItemID.Value,
                    AccountType.Profile, profile.ID, (int)accessRight);
            }
        }

        AccessControlManager.InsertPermission(Item.AccessControlItemID,
            AccountType.Profile, profile.ID, (int)accessRight);

        m_gridViewOwnership.DataBind();
    }


    /// <summary>
    /// Adds a confirm prompt for rows that ask for one, such as the current user's own row. The
    /// text is JavaScript-encoded because it is placed inside a quoted string.
    /// </summary>
    protected void btDeleteOwnership_DataBinding(object sender, EventArgs e)
    {
        ImageButtonControl button = sender as ImageButtonControl;
        if (button != null)
        {
            var ownershipViewData = DataBinder.GetDataItem(button.NamingContainer) as OwnershipViewInfo;
            if (ownershipViewData != null)
            {
                if (ownershipViewData.UseDeleteConfirmation)
                {
                    button.OnClientClick = string.Format("if (confirm('{0}')) {{ {1} }} else return false;",
                                                         HttpUtility.JavaScriptStringEncode(ownershipViewData.DeleteConfirmationString),
                                                         button.OnClientClick.Replace("javascript:", ""));
                }
            }
        }
    }

    /// <summary>
    /// Pages through ownerships using the grid's start index and page size; entries are loaded only
    /// for a callout with an ACL item. A zero count adds a placeholder row and reports 1 row, so
    /// the footer still renders. The title's paging text is updated with the real count.
    /// </summary>
    protected void m_gridViewOwnership_OnSelecting(Object sender, LinqDataSourceSelectEventArgs e)
    {
        var startRowIndex = e.Arguments.StartRowIndex;
        var maximumRows = e.Arguments.MaximumRows;

        m_iOwnershipCount = null;

        List<OwnershipViewInfo> ownerships;
        if ((Item != null) && (Item.AccessControlItemID > 0))
        {
            ownerships = GetOwnerships(startRowIndex, maximumRows);
        }
        else
        {
            ownerships = new List<OwnershipViewInfo>();
        }

        var totalRowCount = OwnershipCount;
        if ((OwnershipCount == 0))
        {
            ownerships.Add(new OwnershipViewInfo());
            DummyOwnershipEntryUsed = true;
        }

        e.Result = ownerships;

        e.Arguments.TotalRowCount = totalRowCount == 0 ? totalRowCount.Value + 1 : totalRowCount.Value;
        m_titleOwnerships.UpdatePagingInformation((long)OwnershipCount, m_gridViewOwnership.PageIndex);

    }

    /// <summary>
    /// Hides the placeholder row that the selecting handler added for an empty list.
    /// </summary>
    protected void m_gridViewOwnership_DataBound(object sender, EventArgs e)
    {
        if (DummyOwnershipEntryUsed)
        {
            m_gridViewOwnership.Rows[0].Visible = false;
        }
    }

    protected void m_gridViewOwnership_PreRender(object sender, EventArgs e)
    {
        GridViewManager.InitGridViewFooterForAddControl(m_gridViewOwnership);
    }


    #endregion

    /// <summary>
    /// Rebinds the policies grid after the policy dialog finishes so that its changes appear.
    /// </summary>
    protected void m_policyAlertEditDialg_Completed(object sender, EventArgs e)
    {
        m_gridViewPolicies.DataBind();
    }

    protected void m_calloutAdHocSettingsDialog_Completed(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Opens the policy dialog for the clicked row's policy within the current callout.
    /// </summary>
    protected void m_lnkPolicies_Click(object sender, EventArgs e)
    {
        var viewData = GetPolicyViewData(sender as Control);

        m_policyAlertEditDialg.Show(CurrentID, viewData.Policy.ID);
    }

    /// <summary>
    /// Bound to both a label and a link button in the destination cell. The link is made visible
    /// only when the destination exists and has a navigation URL; otherwise the label is. The
    /// lookup result is cached on the view info, so the second control does not repeat it.
    /// </summary>
    protected void lblProfile_DataBinding(object sender, EventArgs e)
    {
        var sendingControl = sender as Control;
        if (sendingControl == null)
        {
            return;
        }

        var dataItem = System.Web.UI.DataBinder.GetDataItem(sendingControl.NamingContainer);
        var viewData = dataItem as CalloutPolicyViewInfo;
        if (viewData == null)
        {
            return;
        }

        if (viewData.DestinationExists == null)
        {
            string navigationUrl = string.Empty;
            bool exists = false;
            Evtaria.Web.UI.Policies.PolicyUIManager.GetDestinationNavigationInfo(viewData.DestinationID,
                (int)viewData.DestinationType, out exists, out navigationUrl);

            viewData.DestinationNavigationUrl = navigationUrl;
            viewData.DestinationExists = exists;

        }

        // displayAsLabel is true unless both conditions hold; a missing existence flag counts as
        // false.
        var displayAsLabel = !((viewData.DestinationExists ?? false) && (!string.IsNullOrEmpty(viewData.DestinationNavigationUrl)));

        if (displayAsLabel && sendingControl is Label)
        {
            sendingControl.Visible = true;
        }
        else if (!displayAsLabel && sendingControl is LinkButton)
        {
            var btnControl = (sendingControl as LinkButton);
            btnControl.Visible = true;
            btnControl.PostBackUrl = viewData.DestinationNavigationUrl;
        }
    }

    /// <summary>
    /// Button ids chosen for this request, filled by SetActionBar and emitted by UpdateActionBar.
    /// </summary>
    protected List<string> CurrentButtonIds { get; set; }


    /// <summary>
    /// Handles action bar postbacks by button id. Cancel redirects first. The ValidateDetails group
    /// is then validated so that Page.IsValid is set before Save or Next run. AdHocPreferences
    /// opens the settings dialog for the current callout.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        if (strButtonId == ButtonId_Cancel)
        {
            m_btBack_OnClick(null, null);
        }

        Page.Validate("ValidateDetails");
        if (strButtonId == ButtonId_Save)
        {
            m_btSave_OnClick(null, null);
        }
        else if (strButtonId == ButtonId_Next)
        {
            m_btNext_OnClick(null, null);
        }
        else if (strButtonId == ButtonId_AdHocPreferences)
        {
            m_calloutAdHocSettingsDialog.CalloutId = Item.Id;
            m_calloutAdHocSettingsDialog.Show();
        }
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new[] { button }, bHideOtherButtons);
    }

    /// <summary>
    /// Adds the ids of the given buttons, after clearing earlier ones when bHideOtherButtons is
    /// set.
    /// </summary>
    private void SetActionBar(ActionBarButtons[] buttons, bool bHideOtherButtons)
    {
        if (CurrentButtonIds == null)
        {
            CurrentButtonIds = new List<string>();
        }

        if (bHideOtherButtons)
        {
            CurrentButtonIds.Clear();
        }

        foreach (var button in buttons)
        {
            switch (button)
            {
                case ActionBarButtons.Cancel:
                    CurrentButtonIds.Add(ButtonId_Cancel);
                    break;
                case ActionBarButtons.Next:
                    CurrentButtonIds.Add(ButtonId_Next);
                    break;
                case ActionBarButtons.AddMessage:
                    CurrentButtonIds.Add(ButtonId_AddMessage);
                    break;
                case ActionBarButtons.Save:
                    CurrentButtonIds.Add(ButtonId_Save);
                    break;
                case ActionBarButtons.AdHocPreferences:
                    CurrentButtonIds.Add(ButtonId_AdHocPreferences);
                    break;
            }
        }

    }

    protected void InitActionBar()
    {
        JavascriptManager.RegisterStartupScript(this, "initActionBar", "initActionBar();");
    }

    /// <summary>
    /// Quotes each id and passes them as a JavaScript array. For example Save and AdHocPreferences
    /// become updateActionBar(['ButtonId_Save', 'ButtonId_AdHocPreferences']);. The quoting
    /// replaces the contents of CurrentButtonIds, so this runs once per request, after SetActions.
    /// </summary>
    protected void UpdateActionBar()
    {
        CurrentButtonIds = CurrentButtonIds.Select(s => string.Format("'{0}'", s)).ToList();
        var strButtonIds = CurrentButtonIds.ToArray();
        var str = string.Join(", ", CurrentButtonIds.ToArray());

        var script = string.Format("updateActionBar([{0}]);", str);

        JavascriptManager.RegisterStartupScript(this, "updateActionBar", script);
    }

    #region Page Headline
    /// <summary>
    /// Sets the headline only when the master page is a MasterLayout; otherwise it does nothing.
    /// </summary>
    protected void SetPageHeadline(string strHeadline)
    {
        if (Master == null)
        {
            return;
        }

        if (Master as MasterLayout == null)
        {
            return;
        }

        (Master as MasterLayout).SetPageHeadline(strHeadline);
    }
    #endregion
}
