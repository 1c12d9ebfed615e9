/*
 * Renders one labelled search filter field as a one-row, two-cell table: the label sits in the
 * left cell and a value control sits in the right cell. CreateChildControls uses ControlType to
 * choose the value control it builds (a text box, an integer text box, a date-time selector, a
 * popup lookup, or a control returned by the CustomControlGet delegate). It also adds a
 * CustomValidator to the label cell. Value and ClearValue switch on the same ControlType to read
 * or reset that control; custom controls are served through CustomControlGetValue and the
 * ControlClear event. Every setting except LastValue is kept in a plain field rather than view
 * state, so on each request it must be assigned before the child controls are built.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Evtaria.Web.UI.Controls.SearchPanel
{
	[ToolboxData("<{0}:FilterFieldControl runat=server></{0}:FilterFieldControl>")]
    public class FilterFieldControl : Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl
    {
        /// <summary>
        /// Value calls this delegate only when ControlType is CustomControl; if it is not assigned,
        /// Value returns null.
        /// </summary>
        public delegate object GetValueDelegate();
        public GetValueDelegate CustomControlGetValue;
        public delegate Control GetCustomControlDelegate();
        /// <summary>
        /// CreateChildControls calls this once per build when ControlType is CustomControl. If it
        /// is null, neither a value control nor a validator is created, and Validator stays null.
        /// </summary>
        public GetCustomControlDelegate CustomControlGet;
        public delegate void ControlClearValueDelegate(object sender, EventArgs e);
        /// <summary>
        /// Only ClearValue raises this event, and only for the CustomControl type, because this
        /// class cannot reset a control it did not create.
        /// </summary>
        public event ControlClearValueDelegate ControlClear;

        /// <summary>
        /// CreateChildControls sets this field. It stays null before the child controls are built,
        /// for the Empty type, and when the custom delegate is missing or returns null.
        /// </summary>
        private Control m_valueControl;

        public Control ValueControl
        {
            get { return this.m_valueControl; }
        }

        /// <summary>
        /// Stays null in the same cases as the value control, and also when the custom delegate is
        /// missing.
        /// </summary>
        private CustomValidator m_validator;

        private FilterFieldControlType m_filterFieldControlType;

        const string VS_LAST_VALUE = "VS_LAST_VALUE";

        /// <summary>
        /// Does not call EnsureChildControls, so it returns null until the child controls exist. It
        /// uses the current ControlType, which must match the type the children were built with.
        /// </summary>
        public object Value
        {
            get
            {
                if (m_valueControl == null)
                {
                    return null;
                }


                if (m_filterFieldControlType == FilterFieldControlType.Textbox ||
                    m_filterFieldControlType == FilterFieldControlType.Integer)
                {
                    // Integer fields return the raw text, not a number; for example, typing 42
                    // returns the string "42".
                    return (m_valueControl as TextBox).Text;
                }
                else if (m_filterFieldControlType == FilterFieldControlType.DateTimeSelector)
                {
                    return (m_valueControl as Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl).SelectedDateTime;
                }
                else if (m_filterFieldControlType == FilterFieldControlType.CustomControl)
                {
                    if (CustomControlGetValue != null)
                    {
                        return CustomControlGetValue();
                    }
                    return null;
                }
                else if (m_filterFieldControlType == FilterFieldControlType.PopupLookup)
                {
                    return (m_valueControl as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).Value;
                }
                return null;
            }
        }

        public CustomValidator Validator
        {
            get { return m_validator; }
        }

        public object LastValue
        {
            get
            {
                // Kept in ViewState so it survives postbacks; nothing in this class reads or
                // writes it.
                return ViewState[VS_LAST_VALUE];
            }
            set
            {
                ViewState[VS_LAST_VALUE] = value;
            }
        }

        /// <summary>
        /// Specifies which kind of value control is created
        /// </summary>
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(""),
        Localizable(false)
        ]
        public FilterFieldControlType ControlType
        {
            // CreateChildControls, Value and ClearValue all read this setting; the default is
            // Empty, which builds only the label.
            get { return this.m_filterFieldControlType; }
            set { this.m_filterFieldControlType = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string Label
        {
            get { return this.m_strLabel; }
            set { this.m_strLabel = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string LabelCssClass
        {
            get { return this.m_strLabelCssClass; }
            set { this.m_strLabelCssClass = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string CellLabelCssClass
        {
            get { return this.m_strCellLabelCssClass; }
            set { this.m_strCellLabelCssClass = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string ValueCssClass
        {
            get { return this.m_strValueCssClass; }
            set { this.m_strValueCssClass = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string CellValueCssClass
        {
            get { return this.m_strCellValueCssClass; }
            set { this.m_strCellValueCssClass = value; }
        }


        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string ContainerTableCssClass
        {
            get { return this.m_strContainerTableCssClass; }
            set { this.m_strContainerTableCssClass = value; }
        }

        [
        Bindable(true),
        Category("Appearance"),
        Localizable(true)
        ]
        public string SkinIDValueControl
        {
            get { return this.m_strSkinIDValueControl; }
            set { this.m_strSkinIDValueControl = value; }
        }

        /// <summary>
        /// Applied as TextBox.MaxLength, and only for the Textbox and Integer types.
        /// </summary>
        public int MaxTextBoxLength
        {
            get { return this.m_iMaxTextBoxLength; }
            set { this.m_iMaxTextBoxLength = value; }
        }


        private string m_strLabel = "";
        private string m_strLabelCssClass = "";
        private string m_strCellLabelCssClass = "";
        private string m_strValueCssClass = "";
        private string m_strCellValueCssClass = "";
        private string m_strContainerTableCssClass = "";
        private string m_strSkinIDValueControl = "";

        /// <summary>
        /// The values are distinct bits, but every check compares with ==, so a combined value such
        /// as Textbox | Integer (17) matches no branch and builds only the label.
        /// </summary>
        public enum FilterFieldControlType
        {
            Empty = 0,
            Textbox = 1,
            CustomControl = (1 << 1),
            DateTimeSelector = (1 << 2),
            PopupLookup = (1 << 3),
            Integer = (1 << 4)
        }


        public FilterFieldControl()
        {
            // Sets a default of full width, which a page can override afterwards.
            Width = new Unit(100, UnitType.Percentage);
        }

        int m_iMaxTextBoxLength = 500;

        /// <summary>
        /// Read only when building a PopupLookup, to copy its MaxTextLength into the lookup
        /// control, so it must be set before the child controls are created for that type.
        /// </summary>
        public FilterControl ParentContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Applied only to the text boxes built for the Textbox and Integer types.
        /// </summary>
        bool m_bTextBoxReadonly = false;

       [
       Bindable(true),
       Category("Behavior"),
       Localizable(false)
       ]
        public bool TextBoxReadonly
        {
            get { return m_bTextBoxReadonly; }
            set { m_bTextBoxReadonly = value; }
        }

        /// <summary>
        /// Gets/Sets the validation group for all created controls.
        /// </summary>
        [
        Bindable(true),
        Category("Behavior"),
        Localizable(false)
        ]
        public string ValidationGroup
        {
            // Copied into each validator as it is built, so a change made after
            // CreateChildControls does not reach the existing validator.
            set { m_strValidationGroup = value; }
            get { return m_strValidationGroup; }
        }

        /// <summary>
        /// Gets/Sets the validation CssClass for all created controls.
        /// </summary>
        [
        Bindable(true),
        Category("Behavior"),
        Localizable(false)
        ]
        public string ValidationCssClass
        {
            // Applied in the same way as ValidationGroup, as the CssClass of the validator.
            set { m_strValidationCssClass = value; }
            get { return m_strValidationCssClass; }
        }

        string m_strValidationGroup = string.Empty;
        string m_strValidationCssClass = string.Empty;

        #region public methods

        public void ClearValue()
        {
            // Building the child controls first makes sure a value control exists to clear, even
            // if Value has not been read yet in this request.
            EnsureChildControls();
            if (m_filterFieldControlType == FilterFieldControlType.Textbox ||
                m_filterFieldControlType == FilterFieldControlType.Integer)
            {
                TextBox tb = ValueControl as TextBox;
                if (tb != null)
                {
                    // Only the text box branch checks for null; the date and lookup branches cast
                    // and call directly.
                    tb.Text = string.Empty;
                }
            }
            else if (m_filterFieldControlType == FilterFieldControlType.DateTimeSelector)
            {
                (ValueControl as Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl).Clear();
            }
            else if (m_filterFieldControlType == FilterFieldControlType.PopupLookup)
            {
                (ValueControl as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).ClearTextBoxAndSelectedValue(true);
            }
            else if (m_filterFieldControlType == FilterFieldControlType.CustomControl)
            {
                if (ControlClear != null)
                {
                    // If no handler is attached, a custom control keeps its value.
                    ControlClear(this, new EventArgs());
                }
            }
        }

        #endregion

        #region private methods

        private void ConstructBaseValidator(BaseValidator baseValidator, Control controlToValidate)
        {
            // The validator shows "*" beside the label; its message stays empty unless a later
            // step sets one, as the Integer and DateTimeSelector branches do.
            baseValidator.Text = "*";
            baseValidator.ErrorMessage = "";
            baseValidator.ToolTip = "";
            baseValidator.ValidationGroup = ValidationGroup;

            // A Label cannot be a validation target, so it is skipped. When no target is given, a
            // CustomValidator still raises ServerValidate on every validation, with an empty
            // args.Value.
            if (controlToValidate != null &&
                controlToValidate.GetType() != typeof(System.Web.UI.WebControls.Label))
            {
                baseValidator.ControlToValidate = controlToValidate.ID;
            }
            // Uses the field directly, which holds the same value as ValidationCssClass.
            baseValidator.CssClass = m_strValidationCssClass;
        }


        /// <summary>
        /// This handles the creation
        /// of child control. Child controls
        /// are created dynamically.
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first keeps repeated builds from stacking duplicate tables.
            Controls.Clear();

            HtmlTable tableStandardFilterControls = new HtmlTable();
            tableStandardFilterControls.CellPadding = 0;
            tableStandardFilterControls.CellSpacing = 0;
            tableStandardFilterControls.Width = "100%";
            tableStandardFilterControls.Border = 0;
            // CSS classes come from the current property values, so they must be assigned before
            // this method runs.
            tableStandardFilterControls.Attributes.Add("class", ContainerTableCssClass);
            Controls.Add(tableStandardFilterControls);

            HtmlTableRow tableRow = new HtmlTableRow();
            tableStandardFilterControls.Rows.Add(tableRow);

            HtmlTableCell tableCellLabel = new HtmlTableCell();
            tableCellLabel.Attributes.Add("class", CellLabelCssClass);
            tableRow.Cells.Add(tableCellLabel);

            System.Web.UI.WebControls.Label lLabel = new System.Web.UI.WebControls.Label();
            lLabel.ID = "Label";
            lLabel.Text = m_strLabel;
            lLabel.CssClass = m_strLabelCssClass;
            tableCellLabel.Controls.Add(lLabel);

            HtmlTableCell tableCellValue = new HtmlTableCell();
            tableCellValue.Attributes.Add("class", CellValueCssClass);
            tableRow.Cells.Add(tableCellValue);

            if (m_filterFieldControlType == FilterFieldControlType.Textbox ||
                m_filterFieldControlType == FilterFieldControlType.Integer)
            {
                TextBox tbText = new TextBox();
                tbText.MaxLength = MaxTextBoxLength;
                m_valueControl = tbText;
                // The ID is derived from this control's ID; for example, an ID of "City" gives
                // "CityValueControlTextBox". A stable ID lets the posted text map back to the same
                // text box on the next request.
                tbText.ID = this.ID + "ValueControlTextBox";
                tbText.ReadOnly = m_bTextBoxReadonly;
                tbText.CssClass = m_strValueCssClass;
                // Raised before the control enters the tree, so a subscriber sees it fully
                // configured but not yet parented.
                OnChildControlCreating(this, new ControlCreatingEventArgs(tbText));
                tableCellValue.Controls.Add(tbText);


                System.Web.UI.WebControls.CustomValidator textBoxValidator = new System.Web.UI.WebControls.CustomValidator();
                // The text box is the validation target. ASP.NET skips a CustomValidator's server
                // check when its target is empty, so an empty Integer field counts as valid.
                ConstructBaseValidator(textBoxValidator, tbText);
                // Placing the validator in the label cell makes its "*" appear beside the label
                // text.
                tableCellLabel.Controls.Add(textBoxValidator);

                if (m_filterFieldControlType == FilterFieldControlType.Integer)
                {
                    textBoxValidator.ErrorMessage = StringTable.INVALID_NUMBER;
                    // The numeric check is done on the server in
                    // textBoxNumValidator_ServerValidate.
                    textBoxValidator.ServerValidate += new ServerValidateEventHandler(textBoxNumValidator_ServerValidate);
                    m_validator = textBoxValidator;
                }
                else if (m_filterFieldControlType == FilterFieldControlType.Textbox)
                {
                    // Its handler has no body, so plain text always passes.
                    textBoxValidator.ServerValidate += new ServerValidateEventHandler(textBoxValidator_ServerValidate);
                    m_validator = textBoxValidator;
                }
            }
            else if (m_filterFieldControlType == FilterFieldControlType.CustomControl)
            {
                if (CustomControlGet != null)
                {
                    m_valueControl = CustomControlGet();

                    if (m_valueControl != null)
                    {
                        // Only the custom, date and lookup controls receive SkinIDValueControl;
                        // the text box gets ValueCssClass instead.
                        m_valueControl.SkinID = m_strSkinIDValueControl;
                        OnChildControlCreating(this, new ControlCreatingEventArgs(m_valueControl));
                        tableCellValue.Controls.Add(m_valueControl);
                    }

                    // The validator is built whether or not the delegate returned a control. It
                    // has no target, and its handler leaves IsValid at the default of true.
                    CustomValidator customValidator = new CustomValidator();
                    ConstructBaseValidator(customValidator, null);

                    tableCellLabel.Controls.Add(customValidator);
                    customValidator.ServerValidate += new ServerValidateEventHandler(customValidator_ServerValidate);
                    m_validator = customValidator;
                }
            }
            else if (m_filterFieldControlType == FilterFieldControlType.DateTimeSelector)
            {
                Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl dateControl = new Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl();

                m_valueControl = dateControl;
                // The same ID scheme as the text box; for example, "City" gives "CitydateControl".
                dateControl.ID = this.ID + "dateControl";
                dateControl.SkinID = m_strSkinIDValueControl;
                OnChildControlCreating(this, new ControlCreatingEventArgs(dateControl));
                tableCellValue.Controls.Add(dateControl);


                CustomValidator dateTimeValidator = new CustomValidator();
                ConstructBaseValidator(dateTimeValidator, null);
                // The handler reads the selector's own IsValidDateTime, because a validator
                // without a target gets no text to check.
                dateTimeValidator.ErrorMessage = StringTable.INVALID_DATE;
                dateTimeValidator.ServerValidate += new ServerValidateEventHandler(dateTimeValidator_ServerValidate);
                tableCellLabel.Controls.Add(dateTimeValidator);
                m_validator = dateTimeValidator;


            }
            else if (m_filterFieldControlType == FilterFieldControlType.PopupLookup)
            {
                Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl lookupControl = new Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl();
                lookupControl.SkinID = m_strSkinIDValueControl;
                m_valueControl = lookupControl;
                // The lookup is shown in combo-box mode.
                lookupControl.ControlMode = Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl.ControlModes.ComboBox;
                lookupControl.ID = this.ID + "textLookupControl";
                // Throws if ParentContainer has not been assigned by the time a PopupLookup is
                // built.
                lookupControl.MaxTextSelectedLength = ParentContainer.MaxTextLength;
                lookupControl.ChildControlsCreatedEvent += new Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl.ChildControlsCreatedDelegate(lookupControl_ChildControlsCreatedEvent);
                OnChildControlCreating(this, new ControlCreatingEventArgs(lookupControl));
                tableCellValue.Controls.Add(lookupControl);

                CustomValidator popupValidator = new CustomValidator();
                // Like the custom validator, it has no target, and its handler leaves the result
                // as valid.
                ConstructBaseValidator(popupValidator, null);

                tableCellLabel.Controls.Add(popupValidator);
                popupValidator.ServerValidate += new ServerValidateEventHandler(popupValidator_ServerValidate);
                m_validator = popupValidator;
            }

            // Raised only after the label, value control and validator are all in place, so a
            // subscriber can reach every child.
            OnChildControlsCreated(this, new EventArgs());
            // Discards any view state saved for the child controls, so the children take their
            // settings from the current property fields rather than from an earlier request.
            ClearChildViewState();
            base.CreateChildControls();
        }

        /// <summary>
        /// Leaves args.IsValid unchanged, so custom fields always pass server validation.
        /// </summary>
        void customValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {

        }

        void lookupControl_ChildControlsCreatedEvent(object sender, EventArgs e)
        {
        }


        void popupValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
        }

        /// <summary>
        /// Only marks the field invalid and never sets it back to valid; the selector decides what
        /// counts as a valid date.
        /// </summary>
        void dateTimeValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (!(ValueControl as Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl).IsValidDateTime)
            {
                args.IsValid = false;
            }
        }

        void textBoxValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
        }

        /// <summary>
        /// Any text int.TryParse rejects fails: "12" passes, while "12.5", "abc" and "3000000000"
        /// (above Int32.MaxValue) fail. An empty box never reaches this handler.
        /// </summary>
        void textBoxNumValidator_ServerValidate(object source, ServerValidateEventArgs args)
        {
            int iValue;
            if (!int.TryParse(((ValueControl as TextBox).Text), out iValue))
            {
                args.IsValid = false;
            }
        }

        #endregion
    }


}
