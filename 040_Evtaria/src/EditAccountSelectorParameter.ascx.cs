/*
 * Server-side logic of a modal dialog that edits how one account-selector entry is composed: a
 * text prefix and suffix around an XslSelection, whose operation comes from a dropdown and whose
 * arguments come from text boxes. Show loads the selected item of a DropDownAccountSelector into
 * the form. SetControlStates keeps rows, labels and watermarks in step with the dropdown on each
 * change and in PreRender. OK validates, closes the popup and raises CompositionSaved so the host
 * can read Composition, then ResetState clears everything. The parameter is kept in State between
 * postbacks and the selector's ID in Session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using Evtaria.Common;
using Evtaria.Models;
using Evtaria.Models.Mobile;
using Evtaria.Web.Services;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.DataAccess;

using Evtaria.Messaging;
using Evtaria.AppLogic;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using Evtaria.Web.UI.Controls.PopupSelection;


public partial class controls_EditAccountSelectorParameter : System.Web.UI.UserControl
{
    #region ValidationGroups

    /// <summary>
    /// Prefixed with ClientID so each instance on a page gets its own validation group, and
    /// Page.Validate checks only this dialog's validators.
    /// </summary>
    public string ValidationGroupValueRequired
    {
        get { return ClientID + "_ValidateValueRequiredAcc"; }
    }
    /// <summary>
    /// Group for the integer check on the length value; DoValidation runs it only after the
    /// required group passes.
    /// </summary>
    public string ValidationGroupValueInt
    {
        get { return ClientID + "_ValidateValueIntAcc"; }
    }

    #endregion


    #region Page initialization

    /// <summary>
    /// Wraps this control's ViewState; it is created in the constructor, before any lifecycle event
    /// reads it.
    /// </summary>
    private Evtaria.Web.UI.State m_state;
    protected Evtaria.Web.UI.State State
    {
        get { return m_state; }
    }

    public controls_EditAccountSelectorParameter() : base()
    {
        m_state = new Evtaria.Web.UI.State(ViewState, this);
    }

    /// <summary>
    /// Each dropdown item's value is the operation enum's integer as a string, which
    /// SelectedOperationType parses back. Index 0, the None item, is the default selection, and
    /// ResetState returns to it.
    /// </summary>
    private void InitData()
    {
        this.m_popupOperation.Items.Add(new Evtaria.Web.UI.Controls.PopupSelection.TreeListItem(Resources.StringTable.ALERT_POLICY_XSL_SELECTION_ASSIGN_VALUE, ((int)(Evtaria.Xml.Xsl.XslSelection.OperationType.None)).ToString(), true, "~/images/filter/textpart_none.png"));
        this.m_popupOperation.Items.Add(new Evtaria.Web.UI.Controls.PopupSelection.TreeListItem(Resources.StringTable.ALERT_POLICY_XSL_SELECTION_ASSIGN_VALUE_BEFORE, ((int)(Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringAfter)).ToString(), true, "~/images/filter/textpart_after.png"));
        this.m_popupOperation.Items.Add(new Evtaria.Web.UI.Controls.PopupSelection.TreeListItem(Resources.StringTable.ALERT_POLICY_XSL_SELECTION_ASSIGN_VALUE_AFTER, ((int)(Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBefore)).ToString(), true, "~/images/filter/textpart_before.png"));
        this.m_popupOperation.Items.Add(new Evtaria.Web.UI.Controls.PopupSelection.TreeListItem(Resources.StringTable.ALERT_POLICY_XSL_SELECTION_ASSIGN_VALUE_LENGTH, ((int)(Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)).ToString(), true, "~/images/filter/textpart_upto.png"));
        this.m_popupOperation.Items.Add(new Evtaria.Web.UI.Controls.PopupSelection.TreeListItem(Resources.StringTable.ALERT_POLICY_XSL_SELECTION_ASSIGN_VALUE_BETWEEN, ((int)(Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween)).ToString(), true, "~/images/filter/textpart_between.png"));

        this.m_popupOperation.SelectedIndex = 0;

        this.DataBind();
    }

    /// <summary>
    /// The layout follows the dropdown alone: Substring relabels the value field for a length;
    /// SubstringBefore and SubstringAfter only change the watermark; None and SubstringBetween
    /// disable the watermark. SubstringBetween swaps the single value row and its buffer row for
    /// the before and after rows, and the value box is disabled only for None. It is called from
    /// Show, the dropdown postback, DoValidation and PreRender, so every round trip ends with a
    /// matching layout.
    /// </summary>
    private void SetControlStates()
    {
        m_txtValue_Watermark.Enabled = true;

        if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)
        {
            m_lblSearchText.Text = Resources.StringTable.ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH;
            this.m_txtValue_Watermark.WatermarkText = Resources.StringTable.ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_LENGTH_WATERMARK;
        }
        else
        {
            m_lblSearchText.Text = Resources.StringTable.ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE;

            if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBefore)
                this.m_txtValue_Watermark.WatermarkText = Resources.StringTable.ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_BEFORE_WATERMARK;
            else if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringAfter)
                this.m_txtValue_Watermark.WatermarkText = Resources.StringTable.ALERT_POLICY_COMP_PARAMETER_EDIT_VALUE_AFTER_WATERMARK;
            else
                m_txtValue_Watermark.Enabled = false;
        }

        this.m_trSearch.Visible = this.SelectedOperationType != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween;
        m_trSearchBuffer.Visible = this.SelectedOperationType != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween;
        this.m_trSearchBefore.Visible = this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween;
        m_trSearchAfter.Visible = this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween;
        this.m_txtValue.Enabled = this.SelectedOperationType != Evtaria.Xml.Xsl.XslSelection.OperationType.None;
    }

    /// <summary>
    /// Runs on every request, postbacks included, so the dropdown items exist again before anything
    /// reads the selection.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        InitData();
    }

    #endregion


    #region Data

    /// <summary>
    /// Per-request cache of the parameter kept in State; it starts null on each postback and is
    /// reloaded by the Parameter getter.
    /// </summary>
    private Evtaria.Xml.Xsl.XslSelection m_parameter;

    /// <summary>
    /// An empty selection maps to None; otherwise the value must be an integer string as written by
    /// InitData, or int.Parse throws a FormatException.
    /// </summary>
    private Evtaria.Xml.Xsl.XslSelection.OperationType SelectedOperationType
    {
        get
        {
            string value = this.m_popupOperation.SelectedValue;
            if (string.IsNullOrEmpty(value))
                return Evtaria.Xml.Xsl.XslSelection.OperationType.None;

            return (Evtaria.Xml.Xsl.XslSelection.OperationType)int.Parse(value);
        }
    }

    /// <summary>
    /// Each read refreshes the stored selection from the form: the operation comes from the
    /// dropdown and the arguments from the text boxes, so the result mirrors current input.
    /// SubstringBetween fills both arguments from the before and after boxes; other operations set
    /// only OperationArgument and leave OperationArgument2 as it was. A parameter must have been
    /// stored first; after ResetState it is null.
    /// </summary>
    private Evtaria.Xml.Xsl.XslSelection Parameter
    {
        get
        {
            if (m_parameter == null)
                m_parameter = (Evtaria.Xml.Xsl.XslSelection)State["Parameter"];

            m_parameter.Operation = SelectedOperationType;

            if (m_parameter.Operation != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween)
                m_parameter.OperationArgument = GetValue();
            else
            {
                m_parameter.OperationArgument = m_txtValueBefore.Text;
                m_parameter.OperationArgument2 = m_txtValueAfter.Text;
            }

            return m_parameter;
        }
        // Writes both the cache and State, then loads the text boxes according to the parameter's
        // own Operation, not the dropdown, emptying the boxes that operation doesn't use; null
        // empties all three.
        set
        {
            m_parameter = value;
            State["Parameter"] = value;
            if (m_parameter != null)
            {
                if (m_parameter.Operation != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween)
                {
                    this.m_txtValue.Text = m_parameter.OperationArgument == null ? "" : m_parameter.OperationArgument;
                    m_txtValueBefore.Text = "";
                    m_txtValueAfter.Text = "";
                }
                else
                {
                    m_txtValueBefore.Text = m_parameter.OperationArgument;
                    m_txtValueAfter.Text = m_parameter.OperationArgument2;
                    m_txtValue.Text = "";
                }

                return;
            }

            m_txtValue.Text = "";
            m_txtValueBefore.Text = "";
            m_txtValueAfter.Text = "";
        }
    }

    /// <summary>
    /// Builds a new composition on every read from the prefix, the suffix and the live Parameter;
    /// the setter loads all of them into the form.
    /// </summary>
    public Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.EventParameterComposition Composition
    {
        get
        {
            return new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.EventParameterComposition()
            {
                Prefix = this.Prefix,
                Suffix = this.Suffix,
                Parameter = this.Parameter
            };
        }
        set
        {
            SetCompositionSelection(value);
        }
    }

    private string Prefix
    {
        get { return m_tbPrefix.Text; }
        set { m_tbPrefix.Text = value; }
    }

    private string Suffix
    {
        get { return m_tbSuffix.Text; }
        set { m_tbSuffix.Text = value; }
    }

    /// <summary>
    /// Kept in Session under a fixed key, so it outlives this control's ViewState and is shared by
    /// every instance of the dialog in the same session; ResetState sets it to null.
    /// </summary>
    public string AccountSelectorID
    {
        get { return ((string)(Session["Policy.Originator.AccountSelectorID"])); }
        private set { Session["Policy.Originator.AccountSelectorID"] = value; }
    }

    #endregion


    #region "Dialog" logic

    /// <summary>
    /// A composed item loads its full composition, including the dropdown selection. A plain item
    /// becomes a new XslSelection built from its Value, and the dropdown keeps its current
    /// selection. UpdatePanelWizardContent.Update pushes the changed fields in the partial
    /// postback, and the startup script runs the page's dialog-open hook before the modal is shown.
    /// </summary>
    public void Show(DropDownAccountSelector accountSelector)
    {
        Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem selectedItem = accountSelector.SelectedItem;
        AccountSelectorID = accountSelector.ID;
        if (selectedItem.IsComposed)
        {
            this.Composition = selectedItem.Composition;
        }
        else
        {
            this.Parameter = new Evtaria.Xml.Xsl.XslSelection(selectedItem.Value);
        }
        SetControlStates();
        UpdatePanelWizardContent.Update();

        ScriptManager.RegisterStartupScript(Page, this.GetType(), "LoadEditAccountDialog", "Page.onContentPageOpenDialog(null);", true);
        ModalPopupExtender.Show();
    }

    /// <summary>
    /// The dropdown is set from the composition's operation before the layout is refreshed, so
    /// SetControlStates sees that operation; composition.Parameter must not be null.
    /// </summary>
    private void SetCompositionSelection(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.EventParameterComposition composition)
    {
        this.Prefix = composition.Prefix;
        this.Suffix = composition.Suffix;

        m_popupOperation.SelectedValue = ((int)composition.Parameter.Operation).ToString();
        this.Parameter = composition.Parameter;

        // Reuses the dropdown's change handler to bring rows, labels and watermarks in line with
        // the loaded operation.
        m_popupOperation_PostBackRaised(null, null);
    }

    protected void m_popupOperation_PostBackRaised(object sender, EventArgs e)
    {
        SetControlStates();
    }

    #endregion


    public event EventHandler CompositionCanceled;

    public event EventHandler CompositionSaved;


    /// <summary>
    /// On failed validation the open script is registered again and the modal stays shown, so the
    /// user sees the error in the header. On success CompositionSaved is raised before ResetState,
    /// so handlers must read Composition and AccountSelectorID during the event, because both are
    /// cleared afterwards.
    /// </summary>
    protected void m_btOK_Click(object sender, EventArgs e)
    {
        if (!DoValidation())
        {
            ScriptManager.RegisterStartupScript(Page, this.GetType(), "LoadEditAccountDialog", "Page.onContentPageOpenDialog(null);", true);
            ModalPopupExtender.Show();
            return;
        }

        ScriptManager.RegisterStartupScript(Page, this.GetType(), "CloseEditAccountDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();

        if (CompositionSaved != null)
            CompositionSaved(this, e);

        ResetState();
    }

    /// <summary>
    /// Closes the dialog without raising any event and discards the edit through ResetState.
    /// </summary>
    protected void m_btCancel_Click(object sender, EventArgs e)
    {
        ScriptManager.RegisterStartupScript(Page, this.GetType(), "CloseEditAccountDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();

        ResetState();
    }


    /// <summary>
    /// Returns the dialog to its initial layout: None selected, value box disabled, single value
    /// row shown and header back to its default text. Setting Parameter to null also clears State.
    /// </summary>
    private void ResetState()
    {
        this.m_popupOperation.SelectedIndex = 0;
        this.AccountSelectorID = null;
        this.Prefix = null;
        this.Suffix = null;
        this.Parameter = null;

        m_txtValue.Text = string.Empty;
        m_txtValue.Enabled = false;
        m_txtValueBefore.Text = string.Empty;
        m_txtValueAfter.Text = string.Empty;

        m_trSearchAfter.Visible = false;
        m_trSearchBefore.Visible = false;
        m_trSearch.Visible = true;
        m_trSearchBuffer.Visible = true;
        m_lblHeader.Text = Resources.StringTable.ALERT_POLICY_EVENTPARAMETER_EDIT_HEADER;
    }


    /// <summary>
    /// Trims the value only for Substring, where it is a length checked by the integer validator;
    /// other operations keep spaces as typed.
    /// </summary>
    private string GetValue()
    {
        if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)
            return this.m_txtValue.Text.Trim();
        else
            return this.m_txtValue.Text;
    }

    /// <summary>
    /// Control states are refreshed first so the Visible checks below, which also reflect a hidden
    /// parent row, match the chosen operation. None skips validation. The required group runs first
    /// and the integer group only if it passes. Among failing required validators, the single value
    /// one takes priority over before, which takes priority over after, and its message replaces
    /// the header text. The error CSS class marks the header until a later successful validation
    /// clears it.
    /// </summary>
    private bool DoValidation()
    {
        SetControlStates();

        bool isError = false;

        if (this.SelectedOperationType != Evtaria.Xml.Xsl.XslSelection.OperationType.None)
        {
            Page.Validate(ValidationGroupValueRequired);
            if (!Page.IsValid)
            {
                if (m_validatorValueRequired.Visible && !m_validatorValueRequired.IsValid)
                    m_lblHeader.Text = m_validatorValueRequired.ErrorMessage;
                else if (m_requiredValueBefore.Visible && !m_requiredValueBefore.IsValid)
                    m_lblHeader.Text = m_requiredValueBefore.ErrorMessage;
                else if (m_requiredValueAfter.Visible && !m_requiredValueAfter.IsValid)
                    m_lblHeader.Text = m_requiredValueAfter.ErrorMessage;

                isError = true;
            }
            else
            {
                Page.Validate(ValidationGroupValueInt);
                if (!Page.IsValid)
                {
                    m_lblHeader.Text = m_validateIntForLength.ErrorMessage;
                    isError = true;
                }
            }
        }

        if (isError)
        {
            m_lblHeader.CssClass = "EditParameterDialogHeaderErrorMessage";
            return false;
        }

        m_lblHeader.CssClass = "";
        return true;
    }

    /// <summary>
    /// Re-derives the layout on every request, so postbacks from other controls cannot leave rows
    /// out of step with the dropdown.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        SetControlStates();
        base.OnPreRender(e);
    }


    /// <summary>
    /// Only Substring is checked; for other operations args is left unchanged, so this check does
    /// not reject them.
    /// </summary>
    protected void m_validateIntForLength_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)
        {
            Evtaria.Web.UI.ValidationManager.Int_ServerValidate(source, args);
        }
    }

    /// <summary>
    /// Delegates to the shared ValidationManager handler; the PreRender handler below does the
    /// same.
    /// </summary>
    protected void m_validatorRequiredValue_ServerValidate(object sender, ServerValidateEventArgs e)
    {
        Evtaria.Web.UI.ValidationManager.RequiredValue_ServerValidate(sender, e);
    }

    protected void m_validatorRequiredValue_PreRender(object sender, EventArgs e)
    {
        Evtaria.Web.UI.ValidationManager.RequiredValue_PreRender(sender, e);
    }
}
