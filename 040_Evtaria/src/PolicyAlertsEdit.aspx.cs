/*
 * Code-behind for the policy alert editing page, whose tabs cover general data, conditions,
 * destinations, message composition, actions and ownership. The policy's working model, a
 * PolicyXSLMetaData, is cached in the session under a key built from State.SessionKey, and most
 * properties read or write it through PolicyXsl. The destination list is loaded from the
 * destinations grid and cached per request, and SetDestinationViewInfos copies it back into the
 * model. The event provider, service and event type come from what is selected in the popup
 * controls, and the current policy id is taken from the query string on the first request, then
 * kept in state for postbacks.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Evtaria.Common.Conversion;
using Evtaria.Common.Serialization;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;
using EAPortal.Old_App_Code.Policies;
using TreeListItem = Evtaria.Web.UI.Controls.PopupSelection.TreeListItem;
using PolicyUIManager = Evtaria.Web.UI.Policies.PolicyUIManager;
using EAPortal.WebRoot.controls.policy;

#endregion

public partial class pages_PolicyAlertsEdit : TabbedBasePage2, IPostBackEventHandler
{
    protected ScriptManagerProxy m_scriptManagerProxy;
    protected HtmlGenericControl m_divContent;
    protected UpdatePanel UpdatePanelContent;
    protected HiddenField m_hiddenParamsDisplayed;
    protected HiddenField m_hiddenParamsDisplayedHash;
    protected HiddenField m_hiddenParamsDisplayedReset;
    protected TabHeader m_tabHeader;
    protected TabHeaderItem m_tabGeneral;
    protected TabHeaderItem m_tabConditions;
    protected TabHeaderItem m_tabDestinations;
    protected TabHeaderItem m_tabMessage;
    protected TabHeaderItem m_tabActions;
    protected TabHeaderItem m_tabOwnership;
    protected MultiView m_multiView;
    protected View m_viewGeneralTab;
    protected TableTitleControl m_titleGeneral;
    protected ExtendedTable m_tbGeneral;
    protected Label Label5;
    protected Label Label6;
    protected Label labelActive;
    protected CheckBox m_chkActive;
    protected Label labelName;
    protected GroupedFieldValidator m_requiredUsername;
    protected CustomValidator m_customValidateNameChars;
    protected CustomValidator m_customValidateNameUnique;
    protected CustomValidator m_customValidateNameNumber;
    protected TextBox m_txtName;
    protected HtmlTableRow m_trTenants;
    protected Label labelTenants;
    protected GroupedFieldValidator m_ValidateTenants;
    protected PopupControl m_pcTenants;
    protected Label label3;
    protected GroupedFieldValidator m_requiredProviderSelect;
    protected CustomValidator m_validatorValidProvider;
    protected PopupControl m_popupSelectionEventProviders;
    protected HtmlTableRow m_trEventTypes;
    protected Label label11;
    protected GroupedFieldValidator GroupedFieldValidator1;
    protected PopupControl m_popupEventTypes;
    protected Label label4;
    protected TextBox textTag;
    protected AutoCompleteExtender autoCompleteTag;
    protected Label labelDescription;
    protected TextBox m_txtDescription;
    protected View m_viewManagerTab;
    protected ConditionControl m_conditionControl;
    protected CheckBox m_checkboxDuplicateSuppression;
    protected HtmlGenericControl m_spActiveSuppressionInfo;
    protected HtmlGenericControl m_spActiveSuppressionPeriod;
    protected Label Label7;
    protected LinkButton m_linkSuppressionPeriod;
    protected HtmlGenericControl m_spActiveSuppressionPeriodAppendix;
    protected HtmlGenericControl m_spActiveSuppressionDefineExceptions;
    protected Label Label9;
    protected LinkButton m_btnDuplicateSuppression;
    protected HtmlGenericControl m_spActiveSuppressionExceptions;
    protected Label Label8;
    protected LinkButton m_linkSuppressionExceptions;
    protected CheckBox m_chkRecoveryTime;
    protected Label m_lblRecoveryPeriodFor;
    protected LinkButton m_linkRecoveryPeriod;
    protected CheckBox m_chkTriggerAfter;
    protected Label Label10;
    protected LinkButton m_linkNoOccurrences;
    protected Label m_lblTextWaitForBetween;
    protected LinkButton m_linkNoOccurrencesWithin;
    protected Button duplicate_hiddenButton;
    protected Panel Panel_DuplicateSuppression;
    protected Label m_lblDuplicateSuppressionHeader;
    protected Label Label1;
    protected TimeControl m_period;
    protected Label Label2;
    protected PopupSelectionControl m_duplicateSuppressionSelectionControl;
    protected Button DuplicateSuppression_ButtonOK;
    protected Button DuplicateSuppression_ButtonCancle;
    protected ModalPopupExtender m_overlayDuplicateSuppression;
    protected controls_RecoveryTimeDialog m_recoveryTimeDialog;
    protected controls_PolicyTriggerAfterDialog m_policyTriggerAfterDialog;
    protected Panel m_spanApplyOnceUntilAutoReset;
    protected CheckBox m_chkApplyOnceUntilAutoReset;
    protected Label m_lblApplyOnceUntilAutoReset;
    protected View m_viewDestinations;
    protected ExtendedTable m_tbTimeDestination;
    protected PopupControl m_alertPolicyDestinationType;
    protected Literal m_detailsHeaderText;
    protected HtmlTableRow m_alertDestinationRow;
    protected Literal Literal1;
    protected CustomValidator m_validatorValidDestination;
    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector m_alertDestinationSelectionControl;
    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem itemFeeds;
    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem TreeListItem8;
    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem itemUsers;
    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem TreeListItem2;
    protected HtmlTableRow m_destinationTypeRow;
    protected Literal Literal3;
    protected PopupControl m_popupDestinationType;
    protected HtmlTableRow m_alertScriptRow;
    protected GroupedFieldValidator m_alertScriptValidator;
    protected PopupControl m_alertDestinationScriptSelectionControl;
    protected HtmlGenericControl oneWayDestinationAlertOptions;
    protected controls_PolicyAlertOptionsEdit m_policyOneWayAlertOptionsEdit;
    protected HtmlGenericControl escalationDestinationsGrid;
    protected TableTitleControl m_titlePolicies;
    protected GridView m_gridViewPolicies;
    protected CheckBox m_reiterateMultiTeamCheck;
    protected TextBox m_reiterateMultiTeamCount;
    protected TextBoxWatermarkExtender m_reiterateMultiTeamCount_Watermark;
    protected View m_viewComposition;
    protected controls_PolicyComposition m_policyComposition;
    protected View m_viewActions;
    protected View m_viewOwnership;
    protected Button HiddenButton;
    protected GridView OwnershipGridView;
    protected HeaderControl m_header;
    protected HtmlGenericControl m_divContentNone;
    protected HtmlGenericControl m_divContentNoneNoActions;
    protected controls_EditConditionDialog m_editConditionDialog;
    protected controls_EditCompositionParameter m_editParameterDialog;
    protected controls_EditAccountSelectorParameter m_editAccountParameterDialog;
    protected EAPortal.controls.EditPolicyRecommendedRAsDialog m_editPolicyRecommendedRAsDialog;
    protected controls_PolicyAlertEditDialog m_policyAlertEditDialog;
    protected EAPortal.controls.EditCompositionParameter2 m_editParameterDialog2;

    /// <summary>
    /// Length limits for full name, mobile number and email text.
    /// </summary>
    private const int MAX_LENGTH_FULLNAME = 35;
    private const int MAX_LENGTH_MOBILE = 25;
    private const int MAX_LENGTH_EMAIL = 25;

    private const string CONTROL_ID_AddNameTextbox = "AddNameTextbox";
    private const string CONTROL_ID_UserAddButton = "UserAddButton";
    private const string CONTROL_ID_ImageUserRole = "ImageUserRole";
    private const string CONTROL_ID_ImageUserStatus = "ImageUserStatus";

    private const string IMAGE_CHANNEL_FF = "../images/Media/user_find.png";
    private const string IMAGE_CHANNEL_FM = "../images/Media/user_star.png";
    private const string IMAGE_CHANNEL_CB = "../images/Media/channel_broadcast.png";

    /// <summary>
    /// Per-request flags and caches; none of them survive a postback on their own, so values that
    /// must persist go through State, ViewState or Session.
    /// </summary>
    private bool m_bEventTypeChanged;
    private bool m_bEventProviderChanged;
    /// <summary>
    /// Destination list cache filled on first use by GetDestinationViewInfos;
    /// SetDestinationViewInfos replaces it, and setting it to null makes the next read reload from
    /// the grid.
    /// </summary>
    private List<PolicyDestinationViewInfo> m_listDestinations;
    private bool m_bPrerenderCompleted;
    private State m_state;
    private Policy m_policy;
    private bool m_bReadonly;
    private bool m_bPolicyActivationAllowed;
    /// <summary>
    /// Per-request cache of the policy model; the persisted copy lives in Session and is picked up
    /// by PolicyXsl.
    /// </summary>
    private PolicyXSLMetaData m_policyXsl;
    private AlertSettings m_alertSettings;
    private bool m_bInitialized;
    private List<EventType> m_listEventTypes;
    private int? m_nEventTypeProviderId;
    private bool m_bInitScriptControlCalled;
    /// <summary>
    /// Id for a placeholder user.
    /// </summary>
    private const int DUMMY_USER_ID = -1;

    public pages_PolicyAlertsEdit()
    {
        // State wraps this page's ViewState together with the page itself; the properties below
        // use it for values kept across postbacks and for the prefix of their session keys.
        m_state = new State(ViewState, this);
    }

    protected override PermissionRequirement[] RequiredPermissions
    {
        get { return PermissionRequirements.EditPolicy; }
    }

    /// <summary>
    /// Returns the cached destination list, loading it from the grid and policy model on the first
    /// call and numbering Order from 1. With bUseDummyIfEmpty an empty list gets one dummy entry so
    /// the grid has a row to show. A leading dummy is dropped once real entries exist, or whenever
    /// dummies are not wanted. Example: [dummy, A, B] becomes [A, B] with Orders 1 and 2. A list
    /// holding only the dummy is kept as is when bUseDummyIfEmpty is true.
    /// </summary>
    private List<PolicyDestinationViewInfo> GetDestinationViewInfos(bool bUseDummyIfEmpty)
    {
        if (m_listDestinations == null)
        {
            m_listDestinations =
                PolicyDestinationViewInfo.GetPolicyDestinationViewInfosByPolicy(m_gridViewPolicies, PolicyXsl);

            for (int i = 0; i < m_listDestinations.Count; i++)
            {
                m_listDestinations[i].Order = i + 1;
            }
        }

        // Neither branch applies to a single entry when dummies are wanted, so a lone dummy stays
        // in place.
        if (m_listDestinations.Count == 0 & bUseDummyIfEmpty)
        {
            m_listDestinations.Add(GetDummyDestination());
        }
        else if (m_listDestinations.Count > 1 || (!bUseDummyIfEmpty && m_listDestinations.Count > 0))
        {
            if (m_listDestinations[0].IsDummy)
            {
                // Only the first position is checked, because a dummy is only ever added to an
                // empty list.
                m_listDestinations.RemoveAt(0);

                for (int i = 0; i < m_listDestinations.Count; i++)
                {
                    m_listDestinations[i].Order = i + 1;
                }
            }
        }
        return m_listDestinations;
    }

    /// <summary>
    /// Replaces the destination list and writes it back into the policy model, with the same dummy
    /// rules as GetDestinationViewInfos. A null list clears the cache and leaves the model
    /// untouched.
    /// </summary>
    private void SetDestinationViewInfos(List<PolicyDestinationViewInfo> listDestinations, bool bUseDummyIfEmpty)
    {
        m_listDestinations = listDestinations;

        if (listDestinations != null)
        {
            if (listDestinations.Count == 0 & bUseDummyIfEmpty)
            {
                listDestinations.Add(GetDummyDestination());
            }
            else if (m_listDestinations.Count > 1 || (!bUseDummyIfEmpty && m_listDestinations.Count > 0))
            {
                if (m_listDestinations[0].IsDummy)
                {
                    listDestinations.RemoveAt(0);
                }
            }
            // Sorting by the stored DestinationData.Order keeps the saved sequence; view Orders
            // are then renumbered from 1. Example: stored orders 5, 2, 9 give view Orders 1, 2, 3
            // in the sequence 2, 5, 9.
            listDestinations = listDestinations.OrderBy(d => d.DestinationData.Order).ToList();
            for (int i = 0; i < listDestinations.Count; i++)
            {
                listDestinations[i].Order = i + 1;

                // Each entry is stamped with the policy id being edited, so entries added for a
                // new policy carry its current id.
                listDestinations[i].PolicyId = CurrentID;
            }

            m_listDestinations = listDestinations;

            var policyXsl = PolicyXsl;
            if(policyXsl != null)
            {
                // The model's destination list is rebuilt from scratch, so a removed entry cannot
                // survive in it; a dummy entry, if present, is copied in as well.
                policyXsl.Destinations.Clear();
                policyXsl.Destinations.AddRange(m_listDestinations.Select(d => d.DestinationData));
            }
        }
    }

    /// <summary>
    /// Without a policy model this reads false and writes are ignored.
    /// </summary>
    private bool Reiterate
    {
        get
        {
            if (PolicyXsl == null)
            {
                return false;
            }
            return PolicyXsl.ReIterate;
        }
        set
        {
            if (PolicyXsl != null)
            {
                PolicyXsl.ReIterate = value;
            }
        }
    }

    /// <summary>
    /// Without a policy model this reads -1 and writes are ignored.
    /// </summary>
    private int ReiterationAmount
    {
        get
        {
            if (PolicyXsl == null)
                return -1;
            return PolicyXsl.MaxReIterations;
        }
        set
        {
            if (PolicyXsl != null)
                PolicyXsl.MaxReIterations = value;
        }
    }

    private int? DuplicateSuppressionPeriod { get; set; }

    /// <summary>
    /// For file-uploader requests the id is read from stored state only. On the first non-postback
    /// request it is read from the "id" request parameter and stored, and later postbacks read the
    /// stored value, defaulting to -1. A value of 0 or less makes PolicyXsl create a new, empty
    /// model.
    /// </summary>
    protected override int CurrentID
    {
        get
        {
            if (IsFileUploaderRequest)
                return GetStateInt(State.SessionKey + "CurrentID", -1, false);

            if (!IsPostBack)
            {
                int nCurrentId = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
                SetStateInt(State.SessionKey + "CurrentID", nCurrentId);
                return nCurrentId;
            }
            return GetStateInt(State.SessionKey + "CurrentID", -1);
        }

        // Writes straight to Session under the key the getter reads through
        // GetStateInt/SetStateInt.
        set { Session[State.SessionKey + "CurrentID"] = value; }
    }

    /// <summary>
    /// Kept in Session rather than ViewState, so the return target survives across page loads in
    /// the same session.
    /// </summary>
    protected string Referrer
    {
        get { return Session["PolicyAlertsEdit.Referrer"] as string; }
        set { Session["PolicyAlertsEdit.Referrer"] = value; }
    }

    protected string ReferrerQuery
    {
        get { return Session["PolicyAlertsEdit.ReferrerQuery"] as string; }
        set { Session["PolicyAlertsEdit.ReferrerQuery"] = value; }
    }

    /// <summary>
    /// Index of the destination being edited, kept in State across postbacks.
    /// </summary>
    protected int PolicyAlertDestinationIndex
    {
        get { return State.GetInt("PolicyAlertsEdit.PolicyAlertDestinationIndex"); }
        set { State.SetValue("PolicyAlertsEdit.PolicyAlertDestinationIndex", value); }
    }

    protected State State { get { return m_state; } }

    /// <summary>
    /// Falls back to an empty string when the name box is null or empty, so callers never receive
    /// null.
    /// </summary>
    private string PolicyName
    {
        get
        {
            if (!String.IsNullOrEmpty(m_txtName.Text))
                return m_txtName.Text;
            
            return string.Empty;
        }
    }


    /// <summary>
    /// Static so other code can read it without a page instance. The value is stored in Session as
    /// a string; the getter yields 0 when there is no HTTP context or session, or when the text
    /// does not parse, and the setter then does nothing.
    /// </summary>
    public static int CurrentPolicyAclID
    {
        get
        {
            int res = 0;
            if(HttpContext.Current == null || HttpContext.Current.Session == null)
                return res;

            int.TryParse(HttpContext.Current.Session["CurrentPolicyAclID"] as string, out res);

            return res;
        }
        set
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null)
                return;

            HttpContext.Current.Session["CurrentPolicyAclID"] = value.ToString();
        }
    }

    /// <summary>
    /// Reading this calls GetDestinationViewInfos(true), which adds a dummy to an empty list, so an
    /// empty destination list reports true here.
    /// </summary>
    protected bool DummyPolicyEntryUsed
    {
        get
        {
            var nodes = GetDestinationViewInfos(true);
            return nodes != null && nodes.Count > 0 && nodes.First().IsDummy;
        }
    }

    /// <summary>
    /// Setting this enables or disables the editing controls directly, so it must run after the
    /// controls exist.
    /// </summary>
    public bool Readonly
    {
        get { return m_bReadonly; }
        set
        {
            m_bReadonly = value;
            m_txtName.Enabled = !value;
            m_txtDescription.Enabled = !value;
            ((WebControl) m_popupSelectionEventProviders).Enabled = !value;
            textTag.Enabled = !value;
            m_policyComposition.ReadOnly = value;
            m_conditionControl.Enabled = !value;
            m_checkboxDuplicateSuppression.Enabled = !value;
            m_btnDuplicateSuppression.Enabled = !value;

            m_policyOneWayAlertOptionsEdit.Readonly = value;

            // The Active checkbox stays usable on a read-only page when activation is allowed;
            // PolicyActivationAllowed is read at the moment Readonly is set, so it has to be set
            // first.
            m_chkActive.Enabled = PolicyActivationAllowed || !value;
        }
    }

    public bool PolicyActivationAllowed
    {
        get { return m_bPolicyActivationAllowed; }
        set { m_bPolicyActivationAllowed = value; }
    }

    public bool InitError { get; set; }

    /// <summary>
    /// Only the Script destination type counts as a custom alert; every other type, including the
    /// parse fallback, gives Default.
    /// </summary>
    public PolicyAlertTypes SelectedPolicyAlertType
    {
        get
        {
            if (SelectedPolicyAlertDestinationType != AlertPolicyDestinationTypes.Script)
            {
                return PolicyAlertTypes.Default;
            }

            return PolicyAlertTypes.Custom;
        }
    }

    public AlertPolicyDestinationTypes SelectedPolicyAlertDestinationType
    {
        get
        {
            // An empty or unparsable selection falls back to the multi-destination escalation
            // type.
            return EnumHelper.ParseToEnum(m_alertPolicyDestinationType.SelectedValue,
                                          AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert);
        }
    }

    /// <summary>
    /// Resolves the provider from the selected tree item's tag: a module service or module entry is
    /// mapped to its provider through EventProviderManager, and any other tag is used directly if
    /// it is an EventProvider. Otherwise, or with no selection, the result is null.
    /// </summary>
    protected EventProvider SelectedProvider
    {
        get
        {
            if (m_popupSelectionEventProviders.SelectedItem is TreeListItem treeListItem)
            {
                if (treeListItem.Tag is ModuleServiceUIInfo moduleService)
                {
                    return EventProviderManager.GetEventProviderByModule(moduleService.Module, false);
                }
                else if (treeListItem.Tag is ModuleUIInfo moduleUiInfo)
                {
                    return EventProviderManager.GetEventProviderByModule(moduleUiInfo, false);
                }
                else
                {
                    return treeListItem.Tag as EventProvider;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Same lookup as SelectedService: null unless the selected item's tag is a module service.
    /// </summary>
    protected ModuleServiceUIInfo SelectedModuleService
    {
        get
        {
            if (m_popupSelectionEventProviders.SelectedItem is TreeListItem treeListItem)
            {
                if (treeListItem.Tag is ModuleServiceUIInfo)
                {
                    return treeListItem.Tag as ModuleServiceUIInfo;
                }
                return null;
            }
            return null;
        }
    }

    protected int? SelectedProviderId
    {
        get { return SelectedProvider?.ID; }
    }

    /// <summary>
    /// The connector checks compare the selected component name exactly, so a null selection
    /// matches none of them.
    /// </summary>
    protected bool IsOMSSelected
    {
        get { return SelectedEventComponent == "OMSConnector"; }
    }

    protected bool IsHPOMSelected
    {
        get { return SelectedEventComponent == "HPOMConnector"; }
    }

    protected bool IsOPCSelected
    {
        get { return SelectedEventComponent == "OPCConnector"; }
    }

    /// <summary>
    /// The module name of a selected module service takes precedence; otherwise the name of a
    /// selected EventProvider is used. Any other tag, or no selection, gives null.
    /// </summary>
    private string SelectedEventComponent
    {
        get
        {
            if (m_popupSelectionEventProviders.SelectedItem == null)
                return null;
            var moduleInfo = m_popupSelectionEventProviders.SelectedItem.Tag as ModuleServiceUIInfo;
            if(moduleInfo != null)
            {
                return moduleInfo.Module?.ModuleName;
            }
            var eventProvider = m_popupSelectionEventProviders.SelectedItem.Tag as EventProvider;
            if (eventProvider != null)
            {
                return eventProvider.Name;
            }
            return null;
        }
    }

    protected bool SelectedProviderSupportsEventTypes
    {
        get { return EventProviderManager.SupportsEventTypes(SelectedEventComponent); }
    }

    /// <summary>
    /// Null when the provider has no event types or nothing is selected. The tag is cast with 'as',
    /// so a selected item whose tag is not an EventType would throw here.
    /// </summary>
    protected int? SelectedEventTypeId
    {
        get
        {
            if (!SelectedProviderSupportsEventTypes)
                return null;

            var treeListItem = m_popupEventTypes.SelectedItem;

            return treeListItem == null ? (int?) null : (treeListItem.Tag as EventType).ID;
        }
    }

    protected string SelectedEventTypeName
    {
        get
        {
            if (!SelectedProviderSupportsEventTypes)
                return null;

            var treeListItem = m_popupEventTypes.SelectedItem;

            return treeListItem == null ? null : (treeListItem.Tag as EventType).Name;
        }
    }

    /// <summary>
    /// Collapses the nullable id to -1 when there is no event type.
    /// </summary>
    protected int SelectedEventTypeIdInt
    {
        get { return SelectedEventTypeId ?? -1; }
    }


    protected ModuleServiceUIInfo SelectedService
    {
        get
        {
            if (m_popupSelectionEventProviders.SelectedItem is TreeListItem treeListItem)
            {
                if (treeListItem.Tag is ModuleServiceUIInfo)
                {
                    return treeListItem.Tag as ModuleServiceUIInfo;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A selected module service gives its service GUID as text, or null for Guid.Empty. Otherwise
    /// a provider with a non-empty ServiceID gives that ID, and anything else gives null.
    /// </summary>
    private string SelectedServiceID
    {
        get
        {
            if (SelectedService is ModuleServiceUIInfo moduleService)
            {
                return (moduleService.ServiceId == Guid.Empty ? null : moduleService.ServiceId.ToString());
            }
            else if (SelectedProvider is EventProvider eventProvider && !String.IsNullOrEmpty(eventProvider.ServiceID))
            {
                return eventProvider.ServiceID;
            }
            return null;
        }
    }


    /// <summary>
    /// An empty or unparsable selection maps to Unknown.
    /// </summary>
    private DestinationParamTypes SelectedDestinationParamType
    {
        get
        {
            return EnumHelper.ParseToEnum(m_popupDestinationType.SelectedValue, DestinationParamTypes.Unknown);
        }
    }

    /// <summary>
    /// Derived from the account type picked in the destination selector, mapped through
    /// PolicyUIManager.
    /// </summary>
    private PolicyAddressTypes SelectedPolicyDestinationAddress
    {
        get { return PolicyUIManager.GetPolicyAddressType(SelectedDestinationAccountType); }
    }

    protected Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType SelectedDestinationAccountType
    {
        get { return m_alertDestinationSelectionControl.SelectedItemType; }
    }

    private string SelectedTag
    {
        get { return State["PolicyAlerts.SelectedTag"] as string; }
    }

    /// <summary>
    /// When nothing is stored yet, a fresh empty list is returned but not saved, so changes to it
    /// are lost unless the list is assigned back through the setter.
    /// </summary>
    private List<string> DuplicateSuppressionValues
    {
        get
        {
            if (State["ListDuplicateSuppression"] != null)
            {
                return (List<string>) State["ListDuplicateSuppression"];
            }
            return new List<string>();
        }
        set { State["ListDuplicateSuppression"] = value; }
    }

    protected override bool ServerSuspended
    {
        get { return base.ServerSuspended; }
        // The flag is passed on to the one-way alert options control so that control follows the
        // page's suspended state.
        set
        {
            base.ServerSuspended = value;
            m_policyOneWayAlertOptionsEdit.ServerSuspended = value;
        }
    }

    /// <summary>
    /// Lookup order: the per-request field, then Session, then a model built from the loaded
    /// policy, then a new empty model when the policy is new (CurrentID of 0 or less). Each model
    /// created here is also stored in Session. The result is null for an existing policy when
    /// neither Session nor m_policy supplies one.
    /// </summary>
    private PolicyXSLMetaData PolicyXsl
    {
        get
        {
            if (m_policyXsl == null)
            {
                m_policyXsl = Session[State.SessionKey + "policyXsl"] as PolicyXSLMetaData;
            }

            if (m_policyXsl == null && m_policy != null)
            {
                m_policyXsl = PolicyXSLMetaData.FromPolicy(m_policy);
                Session[State.SessionKey + "policyXsl"] = m_policyXsl;
            }

            if (m_policyXsl == null && CurrentID <= 0)
            {
                m_policyXsl = new PolicyXSLMetaData();
                Session[State.SessionKey + "policyXsl"] = m_policyXsl;
            }

            if (m_policyXsl != null)
            {
                // Each read overwrites the model's provider with the current popup selection, so
                // the model always follows the UI rather than the stored value.
                m_policyXsl.EventProvider = SelectedProvider;
            }

            if (m_policyXsl != null && m_policyXsl.Policy == null)
            {
                // Only fills a missing Policy, so a reference already set on the model is kept.
                m_policyXsl.Policy = m_policy;
            }

            return m_policyXsl;
        }
    }

    /// <summary>
    /// True only for an Enterprise Alert provider whose conditions name no source modules, or no
    /// condition builder at all, or name at least one kernel functional module; every other
    /// provider gives false.
    /// </summary>
    public bool OnlyBasicMessagesAllowed
    {
        get
        {
            var xslConditionsBuilder = m_conditionControl.XslConditionsBuilder;
            var eventProvider = SelectedProvider;
            if (eventProvider != null && EventProviderManager.IsEventProviderEnterpriseAlert(eventProvider))
            {
                if (xslConditionsBuilder == null || xslConditionsBuilder.SystemLogSourceModulePaths.Count == 0 ||
                    xslConditionsBuilder.SystemLogSourceModulePaths.Any(m => m.Module != null && m.Module.IsKernelFunctionalModule))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Kept in ViewState, so it lives only across this page's postbacks; it is null until first
    /// set.
    /// </summary>
    public int? DuplicateSuppressionTotalSeconds
    {
        get { return (int?) ViewState["DuplicateSuppressionTotalSeconds"]; }
        set { ViewState["DuplicateSuppressionTotalSeconds"] = value; }
    }

    /// <summary>
    /// Created lazily once per request with a false argument; the instance is not persisted between
    /// requests.
    /// </summary>
    public AlertSettings AlertSettings
    {
        get
        {
            if (m_alertSettings == null)
                m_alertSettings = new AlertSettings(false);

            return m_alertSettings;
        }
    }
}
