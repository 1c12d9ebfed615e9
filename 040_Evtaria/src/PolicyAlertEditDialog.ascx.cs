/*
 * Shows a modal dialog that edits the alert options of one destination of a policy by hosting a
 * nested options-edit control. Show and ShowAccountParameterEditDialog store the policy id,
 * metadata and destination index, then load the nested control through FromXsl. The nested control
 * reads the policy, provider, metadata and destination back through delegates wired in Page_Init.
 * Policy, provider and metadata are cached in fields and rebuilt lazily on each request, while the
 * id, index and flags persist in view state. Save validates, hides the popup and raises Completed,
 * and UpdateXsl or UpdateXslDestination copy the nested control's values into metadata.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using Evtaria.Web.UI.Policies;
using Resources;
using EAPortal.WebRoot.controls.policy;

public class controls_PolicyAlertEditDialog : UserControl
{
    /// <summary>
    /// Assigned to the nested control in Page_Init and checked by DoValidation, so Save runs only
    /// this dialog's validators; the two must stay equal.
    /// </summary>
    private const string VALIDATION_GROUP = "PolicyDetails";

    private const string STATE_KEY_POLICY_ID = "PolicyID";
    private const string STATE_KEY_SHOWING_MORE = "ShowMore";
    private const string STATE_KEY_DESTINATION_INDEX = "DestinationIndex";
    private const string STATE_KEY_EDIT_ACCOUNT_PARAMETER_DIALOG_OPENED_FROM_EXTERNAL = "EditAccountParameterDialogOpenedFromExternal";

    /// <summary>
    /// The host can assign this; when it is unassigned, GetSelectedEventTypeID hands the nested
    /// control null.
    /// </summary>
    public delegate int? GetSelectedEventTypeIdDelegate();

    public GetSelectedEventTypeIdDelegate GetSelectedEventTypeId;

    public delegate EventProvider GetSelectedProviderDelegate();

    /// <summary>
    /// Tried first by Provider before it falls back to the provider id stored on the policy.
    /// </summary>
    public GetSelectedProviderDelegate GetSelectedProvider;

    private Evtaria.Web.UI.State m_state;
    /// <summary>
    /// Plain fields, not view state, so after a postback they start null and are rebuilt from
    /// PolicyId on first read.
    /// </summary>
    private Policy m_policy;
    private EventProvider m_provider;
    private PolicyXSLMetaData m_policyXsl;

    protected Panel m_panelDialog;
    protected UpdatePanel UpdatePanelWizardContent;
    protected Label m_lblHeader;
    protected ActionControl m_actionShowMore;
    protected controls_PolicyAlertOptionsEdit m_policyAlertOptionsEdit;
    protected Button m_btCancel;
    protected Button m_btSave;
    protected LinkButton LinkButton1;
    protected ModalPopupExtender ModalPopupExtender;
    protected controls_EditCompositionParameter m_editParameterDialog;
    protected controls_EditAccountSelectorParameter m_editAccountParameterDialog;

    public event EventHandler Completed;

    public event EventHandler AccountParameterDialogCompleted;

    protected Evtaria.Web.UI.State State
    {
        get { return m_state; }
    }

    private int PolicyId
    {
        get { return State.GetInt(STATE_KEY_POLICY_ID, -1); }
        // Clears the cached provider, policy and metadata so the next read reloads them for the
        // new id; -1 marks a policy with no saved id.
        set
        {
            State.SetValue(STATE_KEY_POLICY_ID, value, -1);
            Provider = null;
            Policy = null;
            PolicyXsl = null;
        }
    }

    private bool ShowingMore
    {
        // Defaults to true when nothing is stored.
        get { return State.GetBool(STATE_KEY_SHOWING_MORE, true); }
        set { State.SetValue(STATE_KEY_SHOWING_MORE, value); }
    }

    /// <summary>
    /// Index into PolicyXsl.Destinations, defaulting to 0; the nested control reaches the chosen
    /// destination through GetPolicyXslDestination.
    /// </summary>
    public int DestinationIndex
    {
        get { return State.GetInt(STATE_KEY_DESTINATION_INDEX, 0); }
        set { State.SetValue(STATE_KEY_DESTINATION_INDEX, value); }
    }

    /// <summary>
    /// True only when ShowAccountParameterEditDialog opened the account dialog; it gates
    /// AccountParameterDialogCompleted.
    /// </summary>
    private bool EditAccountParameterDialogOpenedFromExternal
    {
        get { return State.GetBool(STATE_KEY_EDIT_ACCOUNT_PARAMETER_DIALOG_OPENED_FROM_EXTERNAL, false); }
        set { State.SetValue(STATE_KEY_EDIT_ACCOUNT_PARAMETER_DIALOG_OPENED_FROM_EXTERNAL, value); }
    }

    private Policy Policy
    {
        get
        {
            if (m_policy == null)
            {
                var nPolicyID = PolicyId;
                // Ids of 0 or below, including the -1 default, load nothing, so Policy stays null.
                if (nPolicyID > 0)
                {
                    m_policy = PolicyDataManager.GetPolicyByID(nPolicyID);
                }
            }
            return m_policy;
        }
        set { m_policy = value; }
    }

    private PolicyXSLMetaDataDestination PolicyXslDestination
    {
        get
        {
            // An index past the end yields null instead of throwing: with 2 destinations, index 2
            // returns null.
            if (PolicyXsl != null && PolicyXsl.Destinations.Count > DestinationIndex)
            {
                return PolicyXsl.Destinations[DestinationIndex];
            }

            return null;
        }
    }

    private EventProvider Provider
    {
        get
        {
            if (m_provider == null)
            {
                // The host's delegate wins; the policy's EventProviderID is used only when the
                // delegate is unassigned or returns null.
                if (GetSelectedProvider != null)
                {
                    m_provider = GetSelectedProvider();
                }

                if (m_provider == null)
                {
                    var policy = Policy;
                    if (policy != null)
                    {
                        if (policy.EventProviderID.HasValue)
                            m_provider =
                                EventProviderManager.GetEventProviderByID(policy.EventProviderID.Value);
                    }
                }
            }
            return m_provider;
        }
        set { m_provider = value; }
    }

    private PolicyXSLMetaData PolicyXsl
    {
        get
        {
            if (m_policyXsl == null)
            {
                var policy = Policy;
                if (policy != null)
                {
                    // Built from the stored policy only when no metadata was assigned directly on
                    // this request.
                    m_policyXsl = PolicyXSLMetaData.FromPolicy(policy);
                }
            }
            return m_policyXsl;
        }
        set { m_policyXsl = value; }
    }

    private string PolicyName
    {
        get
        {
            if (Policy != null)
            {
                return Policy.Name;
            }
            return string.Empty;
        }
    }

    public controls_PolicyAlertEditDialog()
    {
        // Wraps this control's ViewState, so every State-backed property survives postbacks.
        m_state = new Evtaria.Web.UI.State(ViewState, this);
    }

    public void Show(PolicyXSLMetaData policyXsl, int nDestinationIndex)
    {
        // Order matters: the PolicyId setter wipes the caches, so metadata and provider are
        // assigned after it, and DestinationIndex is set before FromXsl reads
        // PolicyXslDestination.
        PolicyId = policyXsl.Id.HasValue ? policyXsl.Id.Value : -1;
        PolicyXsl = policyXsl;
        Provider = policyXsl.EventProvider;
        DestinationIndex = nDestinationIndex;
        m_policyAlertOptionsEdit.FromXsl(PolicyXsl, PolicyXslDestination);
        // Refreshes the partial-update region, runs the page's open-dialog script on the client,
        // then shows the popup.
        UpdatePanelWizardContent.Update();
        ScriptManager.RegisterStartupScript(Page, GetType(), "LoadPolicyOptionsDialog", "Page.onContentPageOpenDialog(null);", true);
        ModalPopupExtender.Show();
    }

    public void SetPolicyXSL(PolicyXSLMetaData policyXsl)
    {
        // Stores the id and metadata without loading the nested control or showing the popup; the
        // id setter also drops any cached provider.
        PolicyId = policyXsl.Id.HasValue ? policyXsl.Id.Value : -1;
        PolicyXsl = policyXsl;
    }

    private void ResetState()
    {
        // Leaves the header text alone; Page_PreRender writes it again on the next render.
        m_lblHeader.CssClass = "";
        ShowingMore = true;
        UpdatePanelWizardContent.Update();
    }

    protected void m_btSave_Click(object sender, EventArgs e)
    {
        // On failure the popup stays open and DoValidation has already put the first error in the
        // header.
        if (!DoValidation()) return;

        ScriptManager.RegisterStartupScript(Page, GetType(), "CloseAlertOptDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();
        if (Completed != null)
        {
            Completed(this, e);
        }
        ResetState();
    }

    public void UpdateXsl(PolicyXSLMetaData policyXsl)
    {
        // The cached metadata is replaced first, then the nested control writes its values into
        // the same object.
        PolicyXsl = policyXsl;
        m_policyAlertOptionsEdit.ToXsl(policyXsl);
    }

    public void UpdateXslDestination(PolicyXSLMetaData policyXsl)
    {
        PolicyXsl = policyXsl;
        // Replaces the cached metadata, then asks the nested control to write only its destination
        // values; no metadata is passed to that call.
        m_policyAlertOptionsEdit.ToXsl_Destination();
    }

    protected void m_btCancel_Click(object sender, EventArgs e)
    {
        ScriptManager.RegisterStartupScript(Page, GetType(), "CloseAlertOptDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();
        ResetState();
    }

    /// <summary>
    /// Set once Page.Validate has run on this request, so Page_PreRender reads Page.IsValid only
    /// after validation; ASP.NET throws on Page.IsValid before Validate.
    /// </summary>
    private bool m_bPageValidated;

    private bool DoValidation()
    {
        Page.Validate(VALIDATION_GROUP);
        m_bPageValidated = true;
        if (!Page.IsValid)
        {
            // Returns on the first failing validator of this group, so only its message is shown;
            // if the page is invalid only through other groups, the loop finds nothing and the
            // method returns true.
            foreach (var validator in Page.Validators.Cast<BaseValidator>().Where(validator => validator.ValidationGroup == VALIDATION_GROUP && !validator.IsValid))
            {
                m_lblHeader.Text = validator.ErrorMessage;
                m_lblHeader.CssClass = "EditConditionDialogHeaderErrorMessage";
                return false;
            }
        }

        m_lblHeader.CssClass = "";

        return true;
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        m_policyAlertOptionsEdit.ValidationGroup = VALIDATION_GROUP;

        m_policyAlertOptionsEdit.UseDialogStyling = true;
        m_policyAlertOptionsEdit.SetHeader += m_policyAlertOptionsEdit_SetHeader;
        // Called directly with null arguments so the delegates and cell styles are in place before
        // anything reads them.
        m_policyAlertOptionsEdit_Init(null, null);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The show-more action is hidden on every render.
        m_actionShowMore.Visible = false;
        // An invalid destination takes precedence: its warning replaces any other header text.
        if (m_policyAlertOptionsEdit.SelectedAlertDestinationValid == false)
        {
            m_policyAlertOptionsEdit_SetHeader(StringTable.POLICY_SELECT_VALID_DESTINATION, HeaderTypes.Warning);
        }
        else
        {
            // After a failed validation the header keeps the error DoValidation wrote; otherwise
            // it shows the options title with the account selector's text.
            if (!m_bPageValidated || Page.IsValid)
            {
                m_policyAlertOptionsEdit_SetHeader(
                    string.Format(StringTable.CALLOUT_POLICY_MORE_OPTIONS_HEADER, m_policyAlertOptionsEdit.AccountSelector.SelectedText),
                    HeaderTypes.OK);
            }
        }
    }

    protected void m_actionShowMore_Click(object sender, EventArgs e)
    {
        ShowingMore = !ShowingMore;
        m_policyAlertOptionsEdit.NotifyToggleShowMore();
    }

    protected void m_editParameterDialog_Completed(object sender, EventArgs args)
    {
        // With no composition controls registered, the edited parameter is discarded.
        if (CompositionControl.ControlsOnPage != null)
        {
            var dialogParameter = m_editParameterDialog.Parameter;
            // Looks through the parameters of every composition control on the page for the first
            // whose UniqueID matches the edited one and copies the dialog's values into it; with
            // no match nothing changes.
            var compositionParameter =
                CompositionControl.ControlsOnPage.SelectMany(
                    c =>
                        c.Parameters)
                    .Where(
                        p =>
                            p.UniqueID.Equals(
                                dialogParameter.UniqueID))
                    .FirstOrDefault();
            if (compositionParameter != null)
            {
                compositionParameter.CopyFrom(dialogParameter);
            }
        }
    }

    protected void m_editAccountParameterDialog_Completed(object sender, EventArgs e)
    {
        // The nested control is notified every time; the outer event is raised only when a handler
        // exists and the dialog was opened through ShowAccountParameterEditDialog.
        m_policyAlertOptionsEdit.NotifyOnAccountParameterDialogCompleted(m_editAccountParameterDialog.AccountSelectorID, m_editAccountParameterDialog.Composition);
        if (AccountParameterDialogCompleted != null && EditAccountParameterDialogOpenedFromExternal)
        {
            AccountParameterDialogCompleted.Invoke(sender, e);
        }
    }

    private EventProvider GetSelectedEventProvider()
    {
        return Provider;
    }

    private int? GetSelectedEventTypeID()
    {
        if (GetSelectedEventTypeId != null)
        {
            return GetSelectedEventTypeId();
        }
        return null;
    }

    private Policy GetPolicy()
    {
        return Policy;
    }

    private string GetPolicyName()
    {
        return PolicyName;
    }

    private PolicyXSLMetaData GetPolicyXsl()
    {
        return PolicyXsl;
    }

    public PolicyXSLMetaDataDestination GetPolicyXslDestination()
    {
        return PolicyXslDestination;
    }

    protected void m_policyAlertOptionsEdit_Init(object sender, EventArgs e)
    {
        m_policyAlertOptionsEdit.GetSelectedEventTypeId = GetSelectedEventTypeID;
        m_policyAlertOptionsEdit.GetSelectedProvider = GetSelectedEventProvider;
        m_policyAlertOptionsEdit.GetPolicy = GetPolicy;
        m_policyAlertOptionsEdit.GetPolicyName = GetPolicyName;
        m_policyAlertOptionsEdit.GetPolicyXsl = GetPolicyXsl;
        m_policyAlertOptionsEdit.GetPolicyXslDestination = GetPolicyXslDestination;

        m_policyAlertOptionsEdit.CssClassTableCellFirst = "TableDialogCellFirst";
        m_policyAlertOptionsEdit.CssClassTableCellLast = "TableDialogCellLast";
    }

    protected void m_policyAlertOptionsEdit_ParameterClicked(object sender, CompositionParameterClickEventArgs e)
    {
        m_editParameterDialog.Show(e.Parameter);
    }

    protected void m_policyAlertOptionsEdit_AccountParameterEdit(DropDownAccountSelector control)
    {
        // Opened from inside the nested control, so the outer completion event is suppressed.
        EditAccountParameterDialogOpenedFromExternal = false;
        m_editAccountParameterDialog.Show(control);
    }

    public void ShowAccountParameterEditDialog(DropDownAccountSelector control, PolicyXSLMetaData policyXsl, int nDestinationIndex)
    {
        // Loads the policy and destination the same way Show does but leaves Provider to lazy
        // loading and shows no popup; the account dialog is opened on the nested control's own
        // selector after FromXsl.
        EditAccountParameterDialogOpenedFromExternal = true;
        PolicyId = policyXsl.Id.HasValue ? policyXsl.Id.Value : -1;
        PolicyXsl = policyXsl;
        DestinationIndex = nDestinationIndex;
        m_policyAlertOptionsEdit.FromXsl(PolicyXsl, PolicyXslDestination);
        m_editAccountParameterDialog.Show(m_policyAlertOptionsEdit.AccountSelector);
    }

    protected void m_policyAlertOptionsEdit_SetHeader(string strMessage, HeaderTypes headerType)
    {
        // Warnings and errors share one error style; any other header type clears the style.
        if (headerType == HeaderTypes.Warning || headerType == HeaderTypes.Error)
        {
            m_lblHeader.CssClass = "EditPolicyAlertDialogHeaderErrorMessage";
            m_lblHeader.Text = strMessage;
        }
        else
        {
            m_lblHeader.CssClass = "";
            m_lblHeader.Text = strMessage;
        }
    }

    protected void m_policyAlertOptionsEdit_CompositionSectionEnableChanged(bool bEnableComposition)
    {
    }
}
