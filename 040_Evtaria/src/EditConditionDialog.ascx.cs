/*
 * Runs a modal dialog that edits one XslCondition. Show receives the condition, an event provider
 * and an event type, stores them in view state through the State wrapper, binds the parameter and
 * condition-type lists, and opens the popup. On each postback Page_Load rebuilds the lists without
 * overwriting what the user entered, and picking a parameter rebinds the allowed condition types.
 * Providers flagged CanAddParameters offer a create-new entry that turns the parameter list into a
 * text box, inserts the typed name into the database and selects it. Save validates, writes
 * parameter, type and value into the condition, raises Completed and then clears all dialog state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Xml.Xsl;
using Evtaria.DataAccess.EA;
using AjaxControlToolkit;


public partial class controls_EditConditionDialog : UserControl
{
    #region Constants

    /// <summary>
    /// Validation group names passed to Page.Validate; the parameter group is checked before the
    /// type group.
    /// </summary>
    private const string VALIDATE_PARAMETER = "ValidateParameter";
    private const string VALIDATE_TYPE = "ValidateConditionType";
    /// <summary>
    /// Item value of the create-new entry in the parameter popup; a posted selection equal to it
    /// switches the dialog into add-parameter mode.
    /// </summary>
    private const string NEW_PARAM_VALUE = "-1";

    #endregion

    #region Attributes

    /// <summary>
    /// Wraps this control's ViewState, so every property read through it survives postbacks.
    /// </summary>
    private State m_state;
    private bool m_bValidated;

    #endregion

    #region ViewState Names

    private const string VIEW_STATE_PARAMETER = "Parameter";
    private const string VIEW_STATE_CONDITION = "Condition";
    private const string EVENT_PROVIDER_ID = "ProviderID";
    private const string EVENT_TYPE_ID = "EventTypeID";

    #endregion

    #region Properties

    protected State State
    {
        get { return m_state; }
    }

    /// <summary>
    /// Holds the chosen parameter's ID as a string, for example "17"; readers parse it back with
    /// int.Parse.
    /// </summary>
    public string SelectedParameter
    {
        get { return State[VIEW_STATE_PARAMETER] as string; }
        set { State[VIEW_STATE_PARAMETER] = value; }
    }

    /// <summary>
    /// Resolves the parameter the dialog currently refers to: with no explicit selection it matches
    /// the condition's Element1 against each parameter's XPath, otherwise it looks the stored ID up
    /// in EventParameters.
    /// </summary>
    private EventParameter SelectedParameterItem
    {
        get
        {
            if (string.IsNullOrEmpty(SelectedParameter) && Condition != null && EventParameters != null)
            {
                XslCondition xslCondition = Condition;
                List<EventParameter> lstEventParams = EventParameters;
                EventParameter selectedParam = null;
                if (xslCondition.Element1 != Resources.StringTable.MATCHFIELD_NONE)
                {
                    selectedParam = lstEventParams.Where(x => x.ParameterXPath == xslCondition.Element1).FirstOrDefault();

                    // When Element1 names an XPath the provider does not list, a placeholder
                    // parameter with ID -2 is appended to the cached list, so the condition's
                    // existing element can still be shown and selected.
                    if (selectedParam == null && !string.IsNullOrEmpty(xslCondition.Element1))
                    {
                        //Create a fake parameter
                        EventParameter parameter = new EventParameter();
                        parameter.ID = -2;
                        parameter.XPath = xslCondition.Element1;
                        parameter.Name = xslCondition.Element1;
                        parameter.DisplayName = xslCondition.Element1;
                        lstEventParams.Add(parameter);
                        selectedParam = parameter;
                    }
                }

                return selectedParam;
            }
            else if (!string.IsNullOrEmpty(SelectedParameter) && EventParameters != null)
            {
                return EventParameters.Where(p => p.ID == int.Parse(SelectedParameter)).FirstOrDefault();
            }
            return null;
        }
    }
    public bool AddParameterMode
    {
        // An unset entry reads as false, so the dialog starts in normal drop-down mode.
        get { return State["AddParameterMode"] != null && (bool)State["AddParameterMode"]; }
        set { State["AddParameterMode"] = value; }
    }

    public XslCondition Condition
    {
        get { return State[VIEW_STATE_CONDITION] as XslCondition; }
        set { State[VIEW_STATE_CONDITION] = value; }
    }

    public int EventProviderID
    {
        // -1 is the "no provider" value; SourceEventProvider skips loading when it sees it.
        get { return State.GetInt(EVENT_PROVIDER_ID, -1); }
        set
        {
            State.SetValue(EVENT_PROVIDER_ID, value, -1);
            // Drops the cached provider so the next read loads the one for the new ID instead of
            // returning the old object.
            m_sourceEventProvider = null;
        }
    }

    public int EventTypeID
    {
        get { return State.GetInt(EVENT_TYPE_ID, -1); }
        set { State.SetValue(EVENT_TYPE_ID, value, -1); }
    }

    /// <summary>
    /// Per-request cache only; it is not kept in view state and is reloaded on each postback.
    /// </summary>
    private EventProvider m_sourceEventProvider;
    public EventProvider SourceEventProvider
    {
        get
        {
            if (m_sourceEventProvider == null)
            {
                int eventProviderID = EventProviderID;
                if (eventProviderID != -1)
                {
                    m_sourceEventProvider = EventProviderManager.GetEventProviderByID(eventProviderID);
                }
            }
            return m_sourceEventProvider;
        }
    }

    private List<EventParameter> m_listEventParameters;
    private List<EventParameter> EventParameters
    {
        get
        {
            if (m_listEventParameters == null)
            {
                // Without a provider an empty list is returned and not cached, so a later read
                // retries once a provider ID is set.
                if (SourceEventProvider == null)
                {
                    return new List<EventParameter>();
                }
                m_listEventParameters = EventParameterManager.GetVisibleEventParametersForProvider(SourceEventProvider, EventTypeID);
            }
            return m_listEventParameters;
        }
    }

    public event EventHandler Completed;
    #endregion

    #region Constructor

    public controls_EditConditionDialog()
    {
        // The State wrapper is built in the constructor so properties can be read or written as
        // soon as the control exists.
        m_state = new State(ViewState, this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Properties are stored before binding because DataBindDialog reads them back through State;
    /// bSet true copies the condition's current value into the value field.
    /// </summary>
    public void Show(XslCondition condition, int iEventProviderID, int nTypeID)
    {
        EventProviderID = iEventProviderID;
        EventTypeID = nTypeID;
        Condition = condition;
        if (condition == null)
        {
            throw new ArgumentNullException("condition");
        }
        DataBindDialog(true);
        UpdatePanelWizardContent.Update();
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "LoadConditionsDialog", "Page.onContentPageOpenDialog(null);", true);
        ModalPopupExtender.Show();
    }

    #endregion

    #region Event handling

    protected void m_btSave_Click(object sender, EventArgs e)
    {
        // A name still typed into the combo box is inserted and selected first, so validation sees
        // the new parameter rather than an empty selection.
        if (AddParameterMode) ProcessEnteredText();

        if (!DoValidation()) return;

        EventParameter element1 = m_popupParameter.SelectedItem.Tag as EventParameter;
        string strType = m_popupType.SelectedItem.Value;
        // Value takes the modules-and-services popup or the text box, whichever matches the
        // selected parameter.
        string strElement2 = Value;

        UpdateCondition(element1.ParameterXPath, strElement2, strType);

        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "CloseEditCondDialog", "Page.onContentPageCloseDialog();", true);

        ModalPopupExtender.Hide();

        // Completed is raised before ResetState, so handlers can still read Condition; afterwards
        // it is null.
        if (Completed != null)
            Completed(this, e);

        ResetState();

    }

    private void UpdateCondition(string strElement1, string strElement2, string strType)
    {
        // The helper receives the same XslCondition object held in view state, together with the
        // new element, value and type.
        XslConditionsHelper.UpdateCondition(Condition, strElement1, strElement2, strType, true);
    }

    protected void m_btCancel_Click(object sender, EventArgs e)
    {
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "CloseEditCondDialog", "Page.onContentPageCloseDialog();", true);
        ModalPopupExtender.Hide();

        ResetState();
    }

    #endregion

    #region DataBinding

    /// <summary>
    /// Rebuilds the parameter list and picks the selected item. bSet true also loads the
    /// condition's stored value into the input controls, and bSet false leaves the posted input
    /// untouched.
    /// </summary>
    private void DataBindParameters(bool bSet)
    {
        XslCondition xslCondition = Condition;

        if (AddParameterMode)
        {
            m_popupParameter.ControlMode = PopupSelectionControl.ControlModes.ComboBox;
        }

        m_popupParameter.Items.Clear();
        // The list is cleared and re-initialised on every bind, so items never pile up across
        // postbacks.
        m_popupParameter.FirstInitialization = true;

        List<EventParameter> lstEventParams = EventParameters;
        EventParameter selectedParam = null;
        if (xslCondition.Element1 != Resources.StringTable.MATCHFIELD_NONE)
        {
            selectedParam = lstEventParams.Where(x => x.ParameterXPath == xslCondition.Element1).FirstOrDefault();

            if (selectedParam == null && !string.IsNullOrEmpty(xslCondition.Element1))
            {
                //Create a fake parameter
                EventParameter parameter = new EventParameter();
                parameter.ID = -2;
                parameter.XPath = xslCondition.Element1;
                parameter.Name = xslCondition.Element1;
                parameter.DisplayName = xslCondition.Element1;
                lstEventParams.Add(parameter);
                selectedParam = parameter;
            }
        }

        // An explicit user choice wins over the condition's Element1: with SelectedParameter "17"
        // and a parameter of ID 17 present, that one is selected; otherwise the Element1 match
        // stays.
        if (!string.IsNullOrEmpty(SelectedParameter))
        {
            selectedParam = lstEventParams.Where(p => p.ID == int.Parse(SelectedParameter)).FirstOrDefault() ?? selectedParam;
        }

        foreach (EventParameter param in lstEventParams)
        {
            TreeListItem paramItem = new TreeListItem(param.ParameterDisplayName, param.Name);
            paramItem.Tag = param;
            if (selectedParam != null && param == selectedParam)
                paramItem.Selected = true;
            m_popupParameter.Items.Add(paramItem);
        }

        // The create-new entry is offered only when the provider allows adding parameters and the
        // user is not already typing a new name.
        if (!AddParameterMode && ((SourceEventProvider.ProviderOptions & EventProviderOptions.CanAddParameters) == EventProviderOptions.CanAddParameters))
        {
            m_popupParameter.Items.Add(AddParameterItem);
        }

        // Once child controls exist, they must be rebuilt so the changed item list is rendered.
        if (m_popupParameter.ChildControlsCreated)
        {
            m_popupParameter.RecreateItemChildControls();
        }
        if (selectedParam == null && SelectedParameter != null)
        {
            selectedParam = EventParameters.Where(p => p.ID == int.Parse(SelectedParameter)).FirstOrDefault();
        }

        // The EnterpriseAlert system provider's "Source" parameter takes its value from the
        // modules-and-services popup instead of free text.
        bool isModulesAndServicesEventProvider = SourceEventProvider != null && SourceEventProvider.ProviderType == EventProviderTypes.System && SourceEventProvider.Name == "EnterpriseAlert" &&
            selectedParam != null && selectedParam.Name == "Source";

        if (selectedParam != null)
        {
            DataBindConditionTypes(selectedParam);

            if (isModulesAndServicesEventProvider)
            {
                // Only a fresh open or a newly inserted parameter copies Element2 in; ordinary
                // postbacks keep what the user selected.
                if (Condition.Element2 != Resources.StringTable.MATCHFIELD_NONE && bSet)
                {
                    m_popupModulesAndServices.SelectedValue = Condition.Element2;
                }

                m_trModulesAndServices.Visible = true;
                m_trValue.Visible = false;
            }
            else
            {
                if (Condition.Element2 != Resources.StringTable.MATCHFIELD_NONE && bSet)
                {
                    m_txtValue.Text = Condition.Element2;
                }

                m_txtValue.Enabled = true;
            }
        }
    }

    private void DataBindDialog(bool bSet)
    {
        // Nothing can be bound before Show has supplied both a provider and a condition.
        if (SourceEventProvider == null || Condition == null)
        {
            return;
        }
        DataBindParameters(bSet);
    }


    /// <summary>
    /// Rebinds the condition types for whichever parameter item is currently selected, doing
    /// nothing when none is.
    /// </summary>
    private void DataBindConditionTypes()
    {
        TreeListItem item = m_popupParameter.SelectedItem;

        if (item != null)
        {
            EventParameter param = item.Tag as EventParameter;
            DataBindConditionTypes(param);
        }
    }

    /// <summary>
    /// Fills the condition-type list, leaving out the types this parameter forbids and preselecting
    /// the condition's current type. A null parameter leaves the list empty but still enabled.
    /// </summary>
    private void DataBindConditionTypes(EventParameter param)
    {
        m_popupType.Items.Clear();

        if (param != null)
        {
            string[] strTypes = XslCondition.GetConditionTypes();
            // ForbiddenEvaluations is treated as a ConditionType flag value; zero means every type
            // is allowed.
            int iForbiddenEvaluation = param.ForbiddenEvaluations;

            if (iForbiddenEvaluation > 0)
            {
                // The flag value is turned back into type names, and any name found there is
                // removed from the full list.
                string[] strForbiddenTypes = XslCondition.GetConditionTypes((XslCondition.ConditionType)Enum.ToObject(typeof(XslCondition.ConditionType), iForbiddenEvaluation));
                List<string> strRemainTypes = new List<string>();

                foreach (string type in strTypes)
                {
                    if (!strForbiddenTypes.Contains(type))
                    {
                        strRemainTypes.Add(type);
                    }
                }
                strTypes = strRemainTypes.ToArray();
            }

            string strSelectedType = null;
            // The condition's current type is preselected unless it is empty or the none marker.
            string condType = Condition.GetConditionType();
            if (!string.IsNullOrEmpty(condType) && condType != Resources.StringTable.MATCHFIELD_NONE)
            {
                strSelectedType = condType;
            }

            foreach (string strType in strTypes)
            {
                TreeListItem item = new TreeListItem(strType, strType);
                if (strSelectedType != null && strType == strSelectedType)
                {
                    item.Selected = true;
                }
                m_popupType.Items.Add(item);
            }
        }

        m_popupType.Enabled = true;
        if (m_popupType.ChildControlsCreated)
        {
            m_popupType.RecreateItemChildControls();
        }
    }

    #endregion

    #region Add parameter

    /// <summary>
    /// Handles a selection change in the parameter list: the create-new entry switches to typing
    /// mode and removes itself; any other choice returns to drop-down mode. Condition types are
    /// then rebound for the new choice.
    /// </summary>
    protected void m_popupParameter_PostBackRaised(object sender, EventArgs e)
    {
        if (m_popupParameter.SelectedValue == NEW_PARAM_VALUE)
        {
            AddParameterMode = true;
            m_popupParameter.ControlMode = PopupSelectionControl.ControlModes.ComboBox;
            m_popupParameter.FirstInitialization = true;
            m_popupParameter.SelectedValue = "";
            m_popupParameter.Items.Remove(AddParameterItem);
            if (m_popupParameter.ChildControlsCreated) m_popupParameter.RecreateItemChildControls();
        }
        else
        {
            AddParameterMode = false;
            m_popupParameter.ControlMode = PopupSelectionControl.ControlModes.DropDownList;
            if (m_popupParameter.ChildControlsCreated) m_popupParameter.RecreateItemChildControls();
        }

        DataBindConditionTypes();

        if (m_popupParameter.SelectedItem != null)
        {
            EventParameter param = m_popupParameter.SelectedItem.Tag as EventParameter;

            if (param != null)
            {
                SelectedParameter = param.ID.ToString();
                m_txtValue.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Created once per request and reused, so the same item is added in DataBindParameters and
    /// removed here.
    /// </summary>
    private TreeListItem m_tiAddParameter;
    private TreeListItem AddParameterItem
    {
        get
        {
            if (m_tiAddParameter == null)
            {
                m_tiAddParameter = new TreeListItem(Resources.StringTable.EVENT_PARAMETER_CREATE_NEW, NEW_PARAM_VALUE);
                m_tiAddParameter.SelectedText = "&nbsp";
            }
            return m_tiAddParameter;
        }
    }

    /// <summary>
    /// Inserts the typed name as a new parameter. On success it reloads the provider's parameters,
    /// rebinds with bSet true and selects the new item by its name, which is also its item value.
    /// On failure it clears the typed text.
    /// </summary>
    private void ProcessEnteredText()
    {
        string strText = m_popupParameter.PostedText;
        if (InsertEventParameter(strText))
        {
            AddParameterMode = false;
            m_popupParameter.ControlMode = PopupSelectionControl.ControlModes.DropDownList;
            // The cached list must be dropped so the rebind below reads the newly inserted
            // parameter.
            m_listEventParameters = null;
            EventProviderManager.RefreshEventProvider(EventProviderID);
            DataBindParameters(true);
            m_popupParameter.SelectedValue = strText;
            if (m_popupParameter.SelectedItem != null)
            {
                EventParameter param = m_popupParameter.SelectedItem.Tag as EventParameter;

                if (param != null)
                {
                    SelectedParameter = param.ID.ToString();
                    m_txtValue.Enabled = true;
                }
            }
            DataBindConditionTypes();
        }
        else
        {
            m_popupParameter.SelectedValue = "";
        }
    }

    /// <summary>
    /// Lets Enter commit a typed parameter name without pressing Save.
    /// </summary>
    protected void m_popupParameter_EnterPressed(object sender, EventArgs e)
    {
        ProcessEnteredText();
    }

    /// <summary>
    /// Returns true only when a new parameter was written to the database.
    /// </summary>
    private bool InsertEventParameter(string strText)
    {
        if (string.IsNullOrEmpty(strText))
            return false;

        // Letters, digits, underscore, dot, colon and hyphen only: "Host.Name" passes, "Host Name"
        // fails on the space.
        Regex paramNameRestriction = new Regex("^[A-Za-z_.:\\-0-9]+$");
        if (!paramNameRestriction.IsMatch(strText))
        {
            m_lblHeader.Text = Resources.UserMessages.ERROR_PARAMETER_NAME_INVALID;
            m_lblHeader.Style.Add(HtmlTextWriterStyle.Color, "red");
            return false;
        }
        else
        {
            m_lblHeader.Text = Resources.StringTable.ALERT_POLICY_CONDITION_EDIT_INSTR;
            m_lblHeader.Style.Add(HtmlTextWriterStyle.Color, "black");
        }

        // The duplicate check is case-insensitive against both Name and DisplayName, so "source"
        // is rejected when "Source" exists; this returns false without changing the header text.
        strText = strText.Trim();

        //Check if there is an event parameter with this name allready
        if (EventParameters.Exists(e => (e.Name != null && e.Name.Equals(strText, StringComparison.InvariantCultureIgnoreCase))
            || (e.DisplayName != null && e.DisplayName.Equals(strText, StringComparison.InvariantCultureIgnoreCase))))
        {
            return false;
        }

        EventProviderDataManager.InsertEventParameter(SourceEventProvider.ID, strText, strText, "", "", 0, 0);

        EventProviderManager.RefreshEventProvider(EventProviderID);

        // Both caches are cleared so the next reads reload the refreshed provider and its
        // parameter list.
        m_listEventParameters = null;
        m_sourceEventProvider = null;

        return true;
    }

    /// <summary>
    /// Returns the dialog to its closed, empty state, including the view-state entries, so the next
    /// Show starts clean.
    /// </summary>
    private void ResetState()
    {
        m_lblHeader.Text = Resources.StringTable.ALERT_POLICY_CONDITION_EDIT_INSTR;
        SelectedParameter = null;
        m_popupParameter.SelectedIndex = -1;
        m_popupType.SelectedIndex = -1;
        m_txtValue.Text = String.Empty;
        m_popupModulesAndServices.SelectedIndex = -1;
        Condition = null;
        m_txtValue.Enabled = false;
        m_popupType.Enabled = false;
        AddParameterMode = false;

        UpdatePanelWizardContent.Update();

    }
    #endregion

    #region Validation and initialization

    private bool IsValid
    {
        get
        {
            if (!m_bValidated) return true;

            return Page.IsValid;
        }
    }

    /// <summary>
    /// Runs the parameter group first and the type group only if that passes, so the header shows
    /// at most one message.
    /// </summary>
    private bool DoValidation()
    {
        bool bInvalid = false;

        Page.Validate(VALIDATE_PARAMETER);
        if (!Page.IsValid)
        {
            m_lblHeader.Text = m_requiredParameter.ErrorMessage;
            bInvalid = true;
        }
        else
        {
            Page.Validate(VALIDATE_TYPE);
            if (!Page.IsValid)
            {
                m_lblHeader.Text = m_requiredType.ErrorMessage;
                bInvalid = true;
            }
        }

        if (bInvalid)
        {
            m_lblHeader.CssClass = "EditConditionDialogHeaderErrorMessage";
            return false;
        }
        m_lblHeader.CssClass = "";
        return true;
    }

    /// <summary>
    /// The modules-and-services list is filled during Init on every request, so its items exist
    /// before posted data is applied.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        m_lblHeader.Text = Resources.StringTable.ALERT_POLICY_CONDITION_EDIT_INSTR;
        ModuleSetManager.PopulateModulesAndServices(m_popupModulesAndServices);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Rebinding with bSet false rebuilds the lists after postback while keeping entered
        // values.
        DataBindDialog(false);
    }
    #endregion

    /// <summary>
    /// Decides the final row visibility on every render: the value text row by default, or the
    /// modules-and-services row for the EnterpriseAlert "Source" parameter.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        m_trModulesAndServices.Visible = false;
        m_trValue.Visible = true;

        if (UseModulesAndConnectionsPopup)
        {
            m_trModulesAndServices.Visible = true;
            m_trValue.Visible = false;
        }
    }

    /// <summary>
    /// Returns true if the event provider is EnterpriseAlert and the condition parameter is "Source".
    /// </summary>
    private bool UseModulesAndConnectionsPopup
    {
        get
        {
            EventProvider provider = SourceEventProvider;
            // With nothing picked yet, this resolves to the parameter matching the condition's
            // Element1.
            EventParameter param = SelectedParameterItem;

            return provider != null && provider.ProviderType == EventProviderTypes.System && provider.Name == "EnterpriseAlert" && param != null && param.Name == "Source";
        }
    }

    /// <summary>
    /// Returns the currently selected value, depending on the present popup state.
    /// </summary>
    private string Value
    {
        get
        {
            if (UseModulesAndConnectionsPopup)
            {
                return m_popupModulesAndServices.SelectedValue;
            }
            else
            {
                return m_txtValue.Text;
            }
        }
    }
}
