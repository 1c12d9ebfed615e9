/*
 * Server-side logic of a modal dialog that edits the XslSelection inside a CompositionParameter:
 * an operation picked from a dropdown and its text arguments. Show stores the parameter in State
 * and loads it into the form. SetControlStates keeps rows, labels and watermarks in line with the
 * dropdown on each change and in PreRender. Save validates, writes the form values into
 * Parameter.Selection, closes the popup, raises Completed and clears the form; Cancel closes and
 * clears without writing. The parameter itself stays in State after either button.
 */
#region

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


#endregion


public partial class controls_EditCompositionParameter : System.Web.UI.UserControl 
{
    #region ValidationGroups

    /// <summary>
    /// Made unique per instance through ClientID, so Page.Validate runs only this dialog's
    /// validators even when other dialogs on the page use the same suffix.
    /// </summary>
    public string ValidationGroupValueRequired
    {
        get { return ClientID + "_ValidateValueRequiredAcc"; }
    }
    public string ValidationGroupValueInt
    {
        get { return ClientID + "_ValidateValueIntAcc"; }
    }

    #endregion


    #region Page initialization

    private Evtaria.Web.UI.State m_state;
    protected Evtaria.Web.UI.State State
    {
        get { return m_state; }
    }

    /// <summary>
    /// Key under which Parameter is kept in State between postbacks.
    /// </summary>
    const  string VIEW_STATE_PARAMETER = "Parameter";
    /// <summary>
    /// The as-cast returns null when nothing is stored, or when the stored object has another type.
    /// </summary>
    public Evtaria.Web.UI.CompositionParameter Parameter
    {
        get
        {
            return State[VIEW_STATE_PARAMETER] as Evtaria.Web.UI.CompositionParameter;
        }
        set
        {
            State[VIEW_STATE_PARAMETER] = value;            
        }
    }

    

    /// <summary>
    /// An empty selection maps to None; any other value is parsed as the operation's integer
    /// written by InitData, and a non-numeric value makes int.Parse throw.
    /// </summary>
    public Evtaria.Xml.Xsl.XslSelection.OperationType SelectedOperationType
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
    /// Raised only by a successful save, after Parameter.Selection holds the new values and before
    /// the form is reset.
    /// </summary>
    public event EventHandler Completed;

    public controls_EditCompositionParameter()
        : base()
    {
        m_state = new Evtaria.Web.UI.State(ViewState, this);
    }

    #endregion

    #region "Dialog" logic

    /// <summary>
    /// Parameter is stored before the null check, so a null argument clears the stored parameter
    /// and then throws ArgumentNullException. Otherwise the form is loaded, the update panel is
    /// refreshed in the partial postback, and the dialog-open script runs before the modal is
    /// shown.
    /// </summary>
    public void Show(Evtaria.Web.UI.CompositionParameter parameter)
    {
        Parameter = parameter;
        if (parameter == null)
            throw new ArgumentNullException("parameter");                    
        
        SetSelection(parameter);
        UpdatePanelWizardContent.Update();

        ScriptManager.RegisterStartupScript(Page, this.GetType(), "LoadEditCompParamDialog", "Page.onContentPageOpenDialog(null);", true);        
        ModalPopupExtender.Show();
    }   

    #endregion

    /// <summary>
    /// On failed validation it returns with the dialog content left as is and the error text in the
    /// header. Between operations fill both arguments from the before and after boxes. Other
    /// operations set only OperationArgument, trimmed for Substring by GetValue, and leave
    /// OperationArgument2 unchanged.
    /// </summary>
    protected void m_btSave_Click(object sender, EventArgs e)
    {
        if (!DoValidation())
            return;

        Parameter.Selection.Operation = SelectedOperationType;
        if (SelectedOperationType != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween)
            Parameter.Selection.OperationArgument = GetValue();
        else
        {
            Parameter.Selection.OperationArgument = m_txtValueBefore.Text;
            Parameter.Selection.OperationArgument2 = m_txtValueAfter.Text;
        }

        ScriptManager.RegisterStartupScript(Page, this.GetType(), "CloseEditCompParamDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();

        if (Completed != null)
            Completed(this, e);  
        
        ResetState();
    }

    /// <summary>
    /// Leaves Parameter untouched; only the form is cleared.
    /// </summary>
    protected void m_btCancel_Click(object sender, EventArgs e)
    {        
        ScriptManager.RegisterStartupScript(Page, this.GetType(), "CloseEditCompParamDialog", "Page.onContentPageCloseDialog();", true);        
        ModalPopupExtender.Hide();
        ResetState();
    }

    /// <summary>
    /// Each item's value is the operation's integer as a string; index 0, None, is the default and
    /// the state ResetState returns to.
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
    /// Sets the dropdown from the parameter's operation and fills only the boxes that operation
    /// uses. The other boxes keep their text, which ResetState empties after each save or cancel. A
    /// null argument for Between is written straight into the box, while for other operations it
    /// becomes an empty string.
    /// </summary>
    private void SetSelection(Evtaria.Web.UI.CompositionParameter parameter)
    {
        if (parameter == null)
            return;

        m_popupOperation.SelectedValue = ((int)parameter.Selection.Operation).ToString();

        if (parameter.Selection.Operation != Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringBetween)
            m_txtValue.Text = parameter.Selection.OperationArgument == null ? "" : parameter.Selection.OperationArgument;
        else
        {
            m_txtValueBefore.Text = parameter.Selection.OperationArgument;
            m_txtValueAfter.Text = parameter.Selection.OperationArgument2;
        }

        SetControlStates();
    }

    /// <summary>
    /// The layout follows the dropdown only: Substring turns the value field into a length with its
    /// own label and watermark; SubstringBefore and SubstringAfter just change the watermark; None
    /// and SubstringBetween turn the watermark off. Between shows the before and after rows instead
    /// of the single value row and its buffer, and the value box is disabled only for None.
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
            else if(this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.SubstringAfter)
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

    protected void m_popupOperation_ChildItemControlsCreatedEvent(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Runs when the dropdown posts back, so the layout follows a new operation at once.
    /// </summary>
    protected void m_popupOperation_PostBackRaised(object sender, EventArgs e)
    {
        SetControlStates();
    }

    /// <summary>
    /// Resets the form to None with the single value row shown; Parameter in State is not cleared.
    /// </summary>
    private void ResetState()
    {
        this.m_popupOperation.SelectedIndex = 0;        
        m_txtValue.Text = string.Empty;
        m_txtValue.Enabled = false;
        m_txtValueBefore.Text = string.Empty;
        m_txtValueAfter.Text = string.Empty;

        m_trSearchAfter.Visible = false;
        m_trSearchBefore.Visible = false;
        m_trSearch.Visible = true;
        m_trSearchBuffer.Visible = true;
    }

    /// <summary>
    /// The layout is refreshed first so the validators' Visible flags, which include their parent
    /// rows, match the operation. With None nothing is validated. The integer group runs only once
    /// the required group passes. The first failing required validator, in the order single value,
    /// before, after, supplies the header message shown with the error CSS class.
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
    /// Trims only the Substring length, which the integer validator checks; other operations keep
    /// spaces as typed.
    /// </summary>
    private string GetValue()
    {
        if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)
            return this.m_txtValue.Text.Trim();
        else
            return this.m_txtValue.Text;
    }

    /// <summary>
    /// Rebuilds the dropdown items on every request, postbacks included, before the selection is
    /// read.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        InitData();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// Recomputes the layout before rendering on every request, whatever control caused the
    /// postback.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        SetControlStates();
        base.OnPreRender(e);
    }


    /// <summary>
    /// Only Substring is checked as an integer; for other operations args is not touched and the
    /// check does not reject them.
    /// </summary>
    protected void m_validateIntForLength_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.SelectedOperationType == Evtaria.Xml.Xsl.XslSelection.OperationType.Substring)
        {
            Evtaria.Web.UI.ValidationManager.Int_ServerValidate(source, args);
        }        
    }

    protected void m_validatorRequiredValue_ServerValidate(object sender, ServerValidateEventArgs e)
    {
        Evtaria.Web.UI.ValidationManager.RequiredValue_ServerValidate(sender, e);
    }

    protected void m_validatorRequiredValue_PreRender(object sender, EventArgs e)
    {
        Evtaria.Web.UI.ValidationManager.RequiredValue_PreRender(sender, e);
    }


}
