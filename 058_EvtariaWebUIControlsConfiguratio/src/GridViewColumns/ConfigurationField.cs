/*
 * Renders configuration items as one column of a GridView and writes edited values back into them.
 * InitializeCell puts a ConfigurationFieldControl in each data cell and hooks its DataBinding.
 * OnDataBindingDataCell then finds the row's ConfigItemGlobal and records it, and
 * ConstructConfigurationField builds either a description label or an input control, chosen by
 * DisplayType and the item's ValueType. Validators for an input are placed in the label-mode
 * control for the same item in the same row, so a label column and an edit column are used
 * together. GetConfigValues and ExtractValuesFromCell later read each input back into its item's
 * Value, and ClearControlValues rebuilds the created controls from their items.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;
using Evtaria.Web.Helpers;
using Evtaria.Web.Http;
using Evtaria.Web.UI.Controls.CheckBoxList;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.DataControlFields;
using Evtaria.Web.UI.Controls.DataGrid;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI;


#endregion

namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    #region ConfigurationField : DataControlFieldEx

    /// <summary>
    /// A column field whose DisplayType applies to all of its cells. A grid typically pairs a Label
    /// column, which shows descriptions and hosts the validators, with an EditControl or
    /// ReadonlyControl column bound to the same items.
    /// </summary>
    [ToolboxData("<{0}:ConfigurationField></{0}:ConfigurationField>")]
    public class ConfigurationField : DataControlFieldEx
    {

        #region Delegates

        /// <summary>
        /// Signatures for the events declared below. Wherever this class raises one of them, the
        /// sender is the field itself, not the cell control.
        /// </summary>
        public delegate void AddListItemDelegate(object sender, AddListItemEventargs e);
        public delegate void ConfigurationFieldControlCreatedDelegate(object sender, ConfigurationFieldControlCreatedEventArgs e);
        public delegate void ConfigurationFieldControlCreatingDelegate(object sender, ConfigurationFieldControlCreatingEventArgs e);
        public delegate void PopulatingItemDelegate(object sender, PopulatingItemEventArgs e);
        public delegate void SetDefaultListValueDelegate(object sender, SetDefaultListValueEventArgs e);
        public delegate void ValidatorCreatedDelegate(object sender, ValidatorCreatedEventargs eventArgs);

        #endregion

        #region Constants

        /// <summary>
        /// Fixed height applied to every newly built flags check box list, whatever the column
        /// width.
        /// </summary>
        private const string CHECKBOXLIST_HEIGHT = "81px";

        #endregion

        #region Variables

        /// <summary>
        /// Used only by ConstructDisplayControl to shorten description text so it fits a pixel
        /// ColumnWidth when CutLongText is on.
        /// </summary>
        private Evtaria.Web.UI.WebDisplayTextMeasurer m_webDisplayTextMeasurer = new Evtaria.Web.UI.WebDisplayTextMeasurer();
        /// <summary>
        /// Per-kind margins that GetWidth subtracts from ColumnWidth when ResizeInputControls is
        /// true. With the default 280px column, a text box gets 274px, a check box list gets 275px,
        /// and a list box or popup gets the full 280px. They are pixel units, so a non-pixel
        /// ColumnWidth makes GetWidth throw.
        /// </summary>
        private Unit SELECTBOX_WIDTH_DIFF = new Unit(0, UnitType.Pixel);
        private Unit CHECKBOXLIST_WIDTH_DIFF = new Unit(5, UnitType.Pixel);
        private Unit TEXTFIELD_WIDTH_DIFF = new Unit(6, UnitType.Pixel);
        private Unit LABELFIELD_WIDTH_DIFF = new Unit(6, UnitType.Pixel);
        /// <summary>
        /// Fallback MaxLength for text boxes, used when the item's own Maxlength is zero or
        /// negative.
        /// </summary>
        private int m_iMaxTextBoxLength = 5000;
        private bool m_bCutLongText = true;
        /// <summary>
        /// Assigned to every cell in InitializeCell. It is also the base for control widths and the
        /// width that description text is cut to.
        /// </summary>
        private Unit m_columnWidth = new Unit(280, UnitType.Pixel);
        private Unit m_labelHeight = new Unit(19, UnitType.Pixel);
        /// <summary>
        /// Class given to the extra empty label that ConstructDisplayControl puts in front of the
        /// description label.
        /// </summary>
        private string m_strCssClassHeightController = "_heightController";
        private string m_strCssClass = string.Empty;
        /// <summary>
        /// The text box, check box, check box list and list box classes are applied only when
        /// InputControlStylingEnabled is true. The label class is applied by ConstructLabel and the
        /// validator class by ConstructBaseValidator, both without that condition.
        /// </summary>
        private string m_ControlTextboxOtherStyle_CssClass = "_inputTextboxOther";
        private string m_ControlLabelOtherDescriptionStyle_CssClass = "_inputLabelOther";
        private string m_ControlCheckBoxListStyle_CssClass = "_inputCheckBoxList";
        private string m_ControlFieldValidatorStyle_CssClass = "_inputValidator";
        private string m_ControlTextboxStyle_CssClass = "_inputText";
        private string m_ControlLabelStyle_CssClass = "_inputLabel";
        private string m_ControlListBoxStyle_CssClass = "_inputListBox";
        private string m_ControlCheckBoxStyle_CssClass = "_inputCheckBox";
        /// <summary>
        /// Skin ID assigned to each PopupSelectionControl created for price sets, module addresses
        /// and multi-value items.
        /// </summary>
        private string m_strSkinIDPopupSelectionControl = "PopupSelectionControl";
        /// <summary>
        /// Copied into each cell control when it is built. It picks label construction or edit
        /// construction in ConstructConfigurationField.
        /// </summary>
        private ConfigurationFIeldDisplayTypeEnum m_displayType;
        /// <summary>
        /// Every data-cell control made by InitializeCell is appended here in creation order.
        /// ClearControlValues walks this list to rebuild the controls.
        /// </summary>
        private List<Control> m_createdControls = new List<Control>();
        private bool m_bResizeInputControls = false;
        private bool m_bUnicodeSupported = true;
        private bool m_bToolTipOverlayEnabled = true;
        private string m_strToolTipOverlayParentControlClientId = string.Empty;
        private string m_strValidationGroup = string.Empty;
        private bool m_bInputControlStylingEnabled = false;
        /// <summary>
        /// When null or empty, the row's data item must itself be the config item. Otherwise the
        /// data item is enumerated and the first item whose Name matches this value, ignoring case,
        /// is used.
        /// </summary>
        private string m_strBoundFieldName = null;
        /// <summary>
        /// An item is appended each time a cell binds to it, so binding the grid again appends the
        /// same items again.
        /// </summary>
        private List<ConfigItemGlobal> m_listConfigItems = new List<ConfigItemGlobal>();
        /// <summary>
        /// Makes sure the DataBound handler is subscribed at most once per field instance, on the
        /// first InitializeCell call that has an HTTP context.
        /// </summary>
        private bool m_bResourcesRegistered = false;

        #endregion

        #region Properties

        #region Public

        #region Behaviour

        public int MaxTextBoxLength
        {
            get { return m_iMaxTextBoxLength; }
            set { m_iMaxTextBoxLength = value; }
        }

        /// <summary>
        /// When true, new controls get a width of ColumnWidth minus their per-kind margin. This
        /// requires a pixel ColumnWidth.
        /// </summary>
        public bool ResizeInputControls
        {
            get { return m_bResizeInputControls; }
            set { m_bResizeInputControls = value; }
        }

        /// <summary>
        /// Has effect only in Label display, and only when ColumnWidth is a non-empty pixel value.
        /// </summary>
        public bool CutLongText
        {
            get { return m_bCutLongText; }
            set { m_bCutLongText = value; }
        }

        public bool InputControlStylingEnabled
        {
            get { return m_bInputControlStylingEnabled; }
            set { m_bInputControlStylingEnabled = value; }
        }

        /// <summary>
        /// Used as the cell width, the base for input widths, and the limit for cutting label text.
        /// The initial value is 280px.
        /// </summary>
        [DefaultValue(typeof(Unit), "")]
        public Unit ColumnWidth
        {
            get { return m_columnWidth; }
            set { m_columnWidth = value; }
        }

        [DefaultValue(typeof(Unit), "")]
        public Unit LabelHeight
        {
            get { return m_labelHeight; }
            set { m_labelHeight = value; }
        }

        [Category("Appearance")]
        public string CssClassHeightController
        {
            get { return m_strCssClassHeightController; }
            set { m_strCssClassHeightController = value; }
        }

        /// <summary>
        /// Set on data cells only; header cells keep their own class.
        /// </summary>
        [Category("Appearance")]
        public string CssClass
        {
            get { return m_strCssClass; }
            set { m_strCssClass = value; }
        }

        [Category("Appearance")]
        public string ControlTextboxOtherStyle_CssClass
        {
            get { return m_ControlTextboxOtherStyle_CssClass; }
            set { m_ControlTextboxOtherStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlLabelOtherDescriptionStyle_CssClass
        {
            get { return m_ControlLabelOtherDescriptionStyle_CssClass; }
            set { m_ControlLabelOtherDescriptionStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlCheckBoxListStyle_CssClass
        {
            get { return m_ControlCheckBoxListStyle_CssClass; }
            set { m_ControlCheckBoxListStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlFieldValidatorStyle_CssClass
        {
            get { return m_ControlFieldValidatorStyle_CssClass; }
            set { m_ControlFieldValidatorStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlTextboxStyle_CssClass
        {
            get { return m_ControlTextboxStyle_CssClass; }
            set { m_ControlTextboxStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlLabelStyle_CssClass
        {
            get { return m_ControlLabelStyle_CssClass; }
            set { m_ControlLabelStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlListBoxStyle_CssClass
        {
            get { return m_ControlListBoxStyle_CssClass; }
            set { m_ControlListBoxStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string ControlCheckBoxStyle_CssClass
        {
            get { return m_ControlCheckBoxStyle_CssClass; }
            set { m_ControlCheckBoxStyle_CssClass = value; }
        }

        [Category("Appearance")]
        public string SkinIDPopupSelectionControl
        {
            get { return m_strSkinIDPopupSelectionControl; }
            set { m_strSkinIDPopupSelectionControl = value; }
        }
        #endregion

        #endregion

        #region Private

        private Unit GetWidth(Unit defaultWidth, Unit differenceFromWidth)
        {
            if (defaultWidth.Type != differenceFromWidth.Type)
            {
                throw new NotImplementedException("Support for different unit types not implemented");
            }
            return new Unit(defaultWidth.Value - differenceFromWidth.Value, defaultWidth.Type);
        }

        #endregion

        #region Public

        #region Behaviour

        /// <summary>
        /// Gets or sets the header template for a <see cref="ConfigurationField"/>
        /// </summary>
        public ITemplate HeaderTemplate { get; set; }

        /// <summary>
        /// Label builds description labels. EditControl and ReadonlyControl both build inputs, and
        /// the per-kind methods then check the control's Readonly flag. Any other value builds
        /// nothing, but the Created event is still raised.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(ConfigurationFIeldDisplayTypeEnum.Label)]
        [Localizable(true)]
        public ConfigurationFIeldDisplayTypeEnum DisplayType
        {
            get { return m_displayType; }
            set { m_displayType = value; }
        }

        /// <summary>
        /// Returns the live list, so callers see controls as they are created.
        /// </summary>
        public List<Control> CreatedControls
        {
            get { return m_createdControls; }
        }

        /// <summary>
        /// Copied into each cell control when InitializeCell creates it. Changing it later does not
        /// reach controls that already exist.
        /// </summary>
        [Category("Behaviour")]
        [DefaultValue(true)]
        [Localizable(false)]
        public bool UnicodeSupported
        {
            get { return m_bUnicodeSupported; }
            set { m_bUnicodeSupported = value; }
        }

        /// <summary>
        /// Read by the DataBound handler. It takes effect only for Label display inside a
        /// DataGrid.DataGrid.
        /// </summary>
        [Category("Behaviour")]
        [DefaultValue(true)]
        [Localizable(false)]
        public bool ToolTipOverlayEnabled
        {
            get { return m_bToolTipOverlayEnabled; }
            set { m_bToolTipOverlayEnabled = value; }
        }

        /// <summary>
        /// When set, the tooltip script variant that takes this element ID as a second root is
        /// used.
        /// </summary>
        [Category("Behaviour")]
        [DefaultValue("")]
        [Localizable(false)]
        public string ToolTipOverlayParentControlClientId
        {
            get { return m_strToolTipOverlayParentControlClientId; }
            set { m_strToolTipOverlayParentControlClientId = value; }
        }

        /// <summary>
        /// Copied onto every validator through ConstructBaseValidator.
        /// </summary>
        [Category("Behaviour")]
        [DefaultValue("")]
        [Localizable(false)]
        public string ValidationGroup
        {
            get { return m_strValidationGroup; }
            set { m_strValidationGroup = value; }
        }

        /// <summary>
        /// Items collected during data binding, in bind order. See the field above for how repeats
        /// arise.
        /// </summary>
        public List<ConfigItemGlobal> ConfigItems
        {
            get
            {
                return m_listConfigItems;
            }
        }

        public string BoundFieldName
        {
            get { return m_strBoundFieldName; }
            set { m_strBoundFieldName = value; }
        }

        #endregion

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Key in Page.Items that SetConfigItems and GetConfigItems use to share an item array for
        /// the lifetime of one page instance.
        /// </summary>
        public const string PAGE_CONFIG_ITEMS = "CONFIG_ITEMS";

        #region Public

        /// <summary>
        /// Raised once for each non-empty option of a multi-value item before the option is added
        /// or looked up. Setting Cancel skips that option entirely, including the check of whether
        /// the current value is among the options.
        /// </summary>
        public event AddListItemDelegate AddListItem;
        public event SetDefaultListValueDelegate SetDefaultValue;
        /// <summary>
        /// Raised for every custom validator and every required validator that this field creates.
        /// For required validators, the inner RequiredValidator is passed rather than its
        /// GroupedFieldValidator wrapper.
        /// </summary>
        public event ValidatorCreatedDelegate ValidatorCreated;
        /// <summary>
        /// Raised at the end of every ConstructConfigurationField call, even when the control has
        /// no ConfigItem and nothing was built.
        /// </summary>
        public event ConfigurationFieldControlCreatedDelegate ConfigurationFieldControlCreated;
        /// <summary>
        /// Raised before a new main control is added to its cell control. Only the text box path
        /// adds e.MainControlCreating, so a handler that replaces it has effect there alone.
        /// </summary>
        public event ConfigurationFieldControlCreatingDelegate ConfigurationFieldControlCreating;
        /// <summary>
        /// Raised for each popup entry created in multi-value construction, including the empty
        /// prompt entry, so handlers can adjust the entry before it is added.
        /// </summary>
        public event PopulatingItemDelegate PopulatingItem;

        #endregion

        #endregion

        #region Classes

        /// <summary>
        /// Value is the qualified value taken from the option text, and Text is the raw option
        /// text. Setting Cancel drops the option.
        /// </summary>
        public class AddListItemEventargs : EventArgs
        {
            #region Variables

            private bool m_bCancel;
            private ConfigItemGlobal m_configItem;
            private string m_strValue;
            private string m_strText;

            #endregion

            #region Properties

            #region Public

            public bool Cancel
            {
                get { return m_bCancel; }
                set { m_bCancel = value; }
            }

            public ConfigItemGlobal ConfigItem
            {
                get { return m_configItem; }
            }

            public string Value
            {
                get { return m_strValue; }
            }

            public string Text
            {
                get { return m_strText; }
            }

            #endregion

            #endregion

            #region CTOR

            public AddListItemEventargs(ConfigItemGlobal configItem, string strValue, string strText)
            {
                m_configItem = configItem;
                m_strValue = strValue;
                m_strText = strText;
            }

            #endregion
        }

        /// <summary>
        /// DefaultValue starts as the item's DefaultValue and may be changed by a handler. The
        /// constructor reads configItem, so a null item throws.
        /// </summary>
        public class SetDefaultListValueEventArgs : EventArgs
        {
            #region Variables

            private ConfigItemGlobal m_configItem;
            private string m_strDefaultValue;

            #endregion

            #region Properties

            #region Public

            public ConfigItemGlobal ConfigItem
            {
                get { return m_configItem; }
            }

            public string DefaultValue
            {
                get { return m_strDefaultValue; }
                set { m_strDefaultValue = value; }
            }

            public PopupSelectionControl SourceControl { get; private set; }
            #endregion

            #endregion

            #region CTOR

            public SetDefaultListValueEventArgs(PopupSelectionControl sourceControl, ConfigItemGlobal configItem)
            {
                m_configItem = configItem;
                m_strDefaultValue = configItem.DefaultValue;
                SourceControl = sourceControl;

            }

            #endregion
        }

        /// <summary>
        /// FieldControl is the edit control the validator belongs to, not the label control that
        /// hosts it.
        /// </summary>
        public class ValidatorCreatedEventargs : EventArgs
        {
            #region Variables

            private BaseValidator m_validatorCreated;

            #endregion

            #region Properties

            #region Public

            public BaseValidator ValidatorCreated
            {
                get { return m_validatorCreated; }
            }

            public ConfigurationFieldControl FieldControl { get; private set; }

            #endregion

            #endregion

            #region CTOR

            public ValidatorCreatedEventargs(BaseValidator validatorCreated, ConfigurationFieldControl fieldControl)
            {
                m_validatorCreated = validatorCreated;
                FieldControl = fieldControl;
            }

            #endregion
        }

        public class ConfigurationFieldControlCreatedEventArgs : EventArgs
        {
            #region Properties
            
            #region Public
            public ConfigurationFieldControl CreatedControl { get; private set; }

            #endregion

            #endregion

            #region CTOR

            public ConfigurationFieldControlCreatedEventArgs(ConfigurationFieldControl createdControl)
            {
                CreatedControl = createdControl;
            }

            #endregion
        }

        /// <summary>
        /// MainControlCreating starts as the control about to be added and is settable.
        /// DataGridControl is null when the owning grid is not a DataGrid.DataGrid.
        /// </summary>
        public class ConfigurationFieldControlCreatingEventArgs : EventArgs
        {
            #region Properties
            
            #region Public

            public ConfigurationFieldControl CreatedControl { get; private set; }
            public Control MainControlCreating { get; set; }
            public ConfigItemGlobal ConfigItem { get; private set; }
            public DataGrid.DataGrid DataGridControl { get; private set; }

            #endregion

            #endregion

            #region CTOR

            public ConfigurationFieldControlCreatingEventArgs(ConfigurationFieldControl createdControl, ConfigItemGlobal configItem, Control mainControlCreating, DataGrid.DataGrid dataGridControl)
            {
                CreatedControl = createdControl;
                ConfigItem = configItem;
                MainControlCreating = mainControlCreating;
                DataGridControl = dataGridControl;
            }

            #endregion
        }

        /// <summary>
        /// ListItem is the popup entry about to be added, and PopupSelection is the control it is
        /// added to.
        /// </summary>
        public class PopulatingItemEventArgs : EventArgs
        {
            #region Properties

            #region Public

            public ConfigItemGlobal ConfigItem { get; private set; }
            public TreeListItem ListItem { get; private set; }
            public PopupSelectionControl PopupSelection { get; private set; }

            #endregion

            #endregion

            #region CTOR

            public PopulatingItemEventArgs(PopupSelectionControl popupSelection, TreeListItem listItem, ConfigItemGlobal configItem)
            {
                PopupSelection = popupSelection;
                ListItem = listItem;
                ConfigItem = configItem;
            }

            #endregion
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Walks every row and every column and assumes cell positions match column positions.
        /// Configuration columns are extracted with the Edit state and all other columns with
        /// Normal. Only dictionary values that are ConfigItemGlobal are kept, so entries
        /// contributed by other column types are dropped. The result is in row order.
        /// </summary>
        public ConfigItemGlobal[] GetConfigValues()
        {
            var configItems = new List<ConfigItemGlobal>();

            for (int rowIndex = 0; rowIndex < GridViewControl.Rows.Count; rowIndex++)
            {
                // Each row gets its own dictionary, so entries from one row never mix with
                // another's.
                var dictionary = new System.Collections.Specialized.OrderedDictionary();

                for (int cellIndex = 0; cellIndex < GridViewControl.Columns.Count; cellIndex++)
                {
                    DataControlFieldCell cell = (DataControlFieldCell)GridViewControl.Rows[rowIndex].Cells[cellIndex];

                    // The override below passes rowState only to the base call and does not branch
                    // on it itself.
                    if (GridViewControl.Columns[cellIndex] is ConfigurationField)
                    {
                        this.GridViewControl.Columns[cellIndex].ExtractValuesFromCell(dictionary, cell, DataControlRowState.Edit, true);
                    }
                    else
                    {
                        this.GridViewControl.Columns[cellIndex].ExtractValuesFromCell(dictionary, cell, DataControlRowState.Normal, true);
                    }
                }
                if (dictionary.Count > 0)
                {
                    foreach (var dictObject in dictionary.Values)
                    {
                        var item = dictObject as ConfigItemGlobal;
                        if (item != null)
                        {
                            configItems.Add(item);
                        }
                    }
                }
            }


            return configItems.ToArray();
        }

        /// <summary>
        /// For each ConfigurationFieldControl in the cell that has children and is in EditControl
        /// display, reads the main control's current value, stores it in the item's Value, and adds
        /// the item to the dictionary. Readonly-display and label cells contribute nothing, so
        /// their items keep their values.
        /// </summary>
        public override void ExtractValuesFromCell(System.Collections.Specialized.IOrderedDictionary dictionary, DataControlFieldCell cell, DataControlRowState rowState, bool includeReadOnly)
        {
            base.ExtractValuesFromCell(dictionary, cell, rowState, includeReadOnly);

            if (cell.Controls.Count == 0)
            {
                return;
            }
            else
            {
                {
                    foreach (Control control in cell.Controls)
                    {
                        if (control is ConfigurationFieldControl)
                        {
                            ConfigurationFieldControl configControl = (ConfigurationFieldControl)control;

                            if (configControl.Controls.Count == 0)
                            {
                                continue; //has to be an editable fieldControl
                            }
                            if (configControl.DisplayType != ConfigurationFIeldDisplayTypeEnum.EditControl)
                            {
                                continue; //has to be an editable fieldControl
                            }

                            // The default stays empty when a check box list returns no IDs or a
                            // list box has nothing selected.
                            string strValue = "";
                            Control mainControl = configControl.MainControl;

                            if (mainControl is TextBox)
                            {
                                strValue = ((TextBox)mainControl).Text;
                            }
                            else if (mainControl is Label)
                            {
                                strValue = ((Label)mainControl).Text;
                            }
                            else if (mainControl is CheckBox)
                            {
                                // Mirrors ConstructEditCheckBoxControl, which checks the box only
                                // when Value is exactly "1".
                                strValue = ((CheckBox)mainControl).Checked ? "1" : "0";
                            }
                            else if (mainControl is WebControlCheckBoxList)
                            {
                                var controlCheckBoxList = (WebControlCheckBoxList)mainControl;
                                // The checked IDs, with control prefixes removed, are parsed as
                                // integers and ORed together. For example, IDs "1" and "4" give
                                // "5", and IDs that are not integers are ignored.
                                string[] checkedBoxes = controlCheckBoxList.RemoveControlIdPrefixes(controlCheckBoxList.GetCheckedCheckBoxIDs());

                                if (checkedBoxes != null)
                                {
                                    strValue = ConvertToFlags(checkedBoxes);
                                }
                            }
                            else if (mainControl is ListBox)
                            {
                                var listBox = (ListBox)mainControl;
                                var selectedIndices = listBox.GetSelectedIndices();
                                // Selected values are joined with no separator. A single selection
                                // yields just that item's value, while selecting "2" and "8"
                                // yields "28".
                                foreach (var iIndex in selectedIndices)
                                {
                                    strValue += listBox.Items[iIndex].Value;
                                }
                            }
                            else if (mainControl is PopupSelectionControl)
                            {
                                var popupSelectionControl = (PopupSelectionControl)mainControl;
                                strValue = popupSelectionControl.Value;

                            }
                            else
                            {
                                // Any other main control type is skipped without touching or
                                // returning the item.
                                continue;
                            }

                            bool bSetConfigValue = true;
                            // For a password that belongs to a parent or was modified, the blank
                            // placeholder written at render time means "unchanged". The stored value
                            // is then left as it is, but the item is still returned so callers see it.
                            if ((configControl.ConfigItem.Parent != null || configControl.ConfigItem.Modified) && (configControl.ConfigItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password &&
                                strValue.Equals(PasswordHelper.BlankPassword))
                            {
                                bSetConfigValue = false;
                            }
                            if (bSetConfigValue)
                            {
                                configControl.ConfigItem.Value = strValue;
                            }

                            // Every item goes in under the same empty key; GetConfigValues reads
                            // only the dictionary's values.
                            dictionary.Add("", configControl.ConfigItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Besides the base setup, data cells get a fresh ConfigurationFieldControl that builds
        /// itself when it is data-bound, and header cells are rebuilt from HeaderTemplate when one
        /// is set. Every cell type gets ColumnWidth.
        /// </summary>
        public override void InitializeCell(
            DataControlFieldCell cell, 
            DataControlCellType cellType, 
            DataControlRowState rowState,
            int rowIndex)
        {
            // The base call runs first; the header cell is then cleared before the template is
            // instantiated into it.
            base.InitializeCell(cell, cellType, rowState, rowIndex);

            //if registering Javascript resources we need the page - so we retrieve it from the first call to InitializeCell
            if (!m_bResourcesRegistered && HttpContext.Current != null)
            {
                // Only label columns need the DataBound hook, because the tooltip script targets
                // description labels.
                if (DisplayType == ConfigurationFIeldDisplayTypeEnum.Label)
                {
                    if (GridViewControl != null)
                    {
                        GridViewControl.DataBound += GridViewControl_DataBound;
                    }
                }
                m_bResourcesRegistered = true;
            }

            if (cellType == DataControlCellType.DataCell)
            {
                // Construction waits for DataBinding, because the config item is not known until
                // the row's data item is available.
                ConfigurationFieldControl configControl = new ConfigurationFieldControl(this);
                configControl.UnicodeSupported = UnicodeSupported;
                configControl.DataBinding += OnDataBindingDataCell;
                m_createdControls.Add(configControl);
                cell.CssClass = CssClass;
                cell.Controls.Add(configControl);
            }
            else if (cellType == DataControlCellType.Header && HeaderTemplate != null)
            {
                cell.Controls.Clear();
                HeaderTemplate.InstantiateIn(cell);
            }
            cell.Width = m_columnWidth;
        }

        /// <summary>
        /// After the grid is bound, appends client script to the DataGrid's LoadScript that
        /// attaches tooltip overlays to elements under the grid's element, or under both the grid
        /// and the configured parent when a parent ID is set. The script first checks that the grid
        /// element exists in the page.
        /// </summary>
        protected void GridViewControl_DataBound(object sender, EventArgs e)
        {
            if (DisplayType == ConfigurationFIeldDisplayTypeEnum.Label)
            {
                if (ToolTipOverlayEnabled)
                {
                    var gridView = sender as GridView;
                    if (gridView is DataGrid.DataGrid)
                    {
                        var dataGrid = gridView as DataGrid.DataGrid;
                        if (!string.IsNullOrEmpty(ToolTipOverlayParentControlClientId))
                        {
                            dataGrid.LoadScript += string.Format("if (document.getElementById('{0}') != null) AddNiceTitleToElementsWithRoot(document.getElementById('{0}'), '{1}');", dataGrid.ClientID, ToolTipOverlayParentControlClientId);
                        }
                        else
                        {
                            dataGrid.LoadScript += string.Format("if (document.getElementById('{0}') != null) AddNiceTitleToElements(document.getElementById('{0}'));", dataGrid.ClientID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs construction again on every created control. Because their main controls already
        /// exist, each construct method takes its reuse path: it resets the selection or text and
        /// reloads from the item's current Value. Controls without an item only raise the Created
        /// event.
        /// </summary>
        public void ClearControlValues()
        {
            foreach (ConfigurationFieldControl configControl in m_createdControls)
            {
                ConstructConfigurationField(configControl);
            }
        }

        /// <summary>
        /// Uses Add, so the key can be stored only once per page instance; a second call with the
        /// same page fails with a duplicate-key exception.
        /// </summary>
        public static void SetConfigItems(System.Web.UI.Page page, ConfigItemGlobal[] configItems)
        {
            page.Items.Add(PAGE_CONFIG_ITEMS, configItems);
        }

        /// <summary>
        /// Returns null when SetConfigItems has not been called for this page.
        /// </summary>
        public static ConfigItemGlobal[] GetConfigItems(System.Web.UI.Page page)
        {
            return (ConfigItemGlobal[])page.Items[PAGE_CONFIG_ITEMS];
        }

        #endregion

        #region Private

        /// <summary>
        /// The field's owning control, when it is a GridView; otherwise null. Callers check for
        /// null before using it.
        /// </summary>
        private System.Web.UI.WebControls.GridView GridViewControl
        {
            get
            {
                if (this.Control is System.Web.UI.WebControls.GridView)
                {
                    return this.Control as System.Web.UI.WebControls.GridView;
                }
                return null;
            }
        }

        /// <summary>
        /// Finds this cell's item from the row's data item: either the data item itself, or the
        /// first element of an enumerable data item whose Name matches BoundFieldName. It then
        /// records the item, assigns it, and builds the control. If no item is found, the control
        /// stays empty and no Created event is raised.
        /// </summary>
        private void OnDataBindingDataCell(object sender, EventArgs e)
        {
            ConfigurationFieldControl boundControl = (ConfigurationFieldControl)sender;
            object dataItem = DataBinder.GetDataItem(boundControl.NamingContainer);
            if (!string.IsNullOrEmpty(m_strBoundFieldName))
            {
                if (dataItem is System.Collections.IEnumerable)
                {
                    foreach (var item in (dataItem as System.Collections.IEnumerable))
                    {
                        var configItem = item as ConfigItemGlobal;
                        if (configItem == null)
                        {
                            continue;
                        }
                        if (!configItem.Name.Equals(m_strBoundFieldName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                        m_listConfigItems.Add(configItem);
                        boundControl.ConfigItem = configItem;
                        ConstructConfigurationField(boundControl);
                        // Stops at the first match, so later elements with the same name are
                        // ignored.
                        return;
                    }
                }
            }
            else
            {
                var configItem = dataItem as ConfigItemGlobal;
                if (configItem != null)
                {
                    m_listConfigItems.Add(configItem);
                    boundControl.ConfigItem = configItem;
                    ConstructConfigurationField(boundControl);
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Climbs from the control to its cell and row, so the control must sit directly in a
        /// DataControlFieldCell inside a GridViewRow, or the casts throw. Returns the first
        /// label-display control in that row whose ConfigItem equals this one, or null. The label's
        /// item must already be bound, so the label column has to bind before the edit column.
        /// </summary>
        public static ConfigurationFieldControl FindAssociatedLabel(ConfigurationFieldControl valueControl)
        {
            var labelRow = (System.Web.UI.WebControls.GridViewRow)((System.Web.UI.WebControls.DataControlFieldCell)valueControl.Parent).Parent;
            foreach (DataControlFieldCell cell in labelRow.Cells)
            {
                foreach (Control control in cell.Controls)
                {
                    if (control is ConfigurationFieldControl)
                    {
                        ConfigurationFieldControl fieldControl = (ConfigurationFieldControl)control;
                        if (fieldControl.DisplayType == ConfigurationFIeldDisplayTypeEnum.Label)
                        {
                            if (fieldControl.ConfigItem == valueControl.ConfigItem)
                            {
                                return fieldControl;
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region Private

        /// <summary>
        /// Shared setup: shows "*" dynamically, with no message or tooltip, uses the field's
        /// ValidationGroup and the validator class. ControlToValidate is left unset for a plain
        /// Label, because ASP.NET refuses to validate a control without a validation property. The
        /// target's ID must already be assigned.
        /// </summary>
        private void ConstructBaseValidator(BaseValidator baseValidator, Control controlToValidate)
        {
            baseValidator.Text = "*";
            baseValidator.Display = ValidatorDisplay.Dynamic;
            baseValidator.ErrorMessage = "";
            baseValidator.ToolTip = "";
            baseValidator.ValidationGroup = this.ValidationGroup;

            if (controlToValidate.GetType() != typeof(Label))
            {
                baseValidator.ControlToValidate = controlToValidate.ID;
            }

            baseValidator.CssClass = m_ControlFieldValidatorStyle_CssClass;
        }

        /// <summary>
        /// ValidateEmptyText makes server validation run even when the input is empty. No
        /// ServerValidate handler is attached here; ValidatorCreated handlers, for example through
        /// CreateConfigurationFieldValidator, supply the logic.
        /// </summary>
        private Control ConstructCustomValidator(ConfigurationFieldControl configControl)
        {
            var customValidator = new CustomValidator();
            customValidator.ValidateEmptyText = true;
            ConstructBaseValidator(customValidator, configControl.MainControl);
            if (ValidatorCreated != null)
            {
                ValidatorCreated(this, new ValidatorCreatedEventargs(customValidator, configControl));
            }

            return customValidator;
        }

        /// <summary>
        /// Label targets get a custom validator instead. Other targets get a GroupedFieldValidator
        /// whose message embeds the item's trimmed Display text; its inner required validator runs
        /// on the server only, because client script is turned off.
        /// </summary>
        private Control ConstructRequiredFieldValidator(ConfigurationFieldControl configControl)
        {
            //Seems to work only with non Labels control as the controlToValidate
            if (configControl.MainControl.GetType() == typeof(Label))
            {
                return this.ConstructCustomValidator(configControl);
            }
            else
            {
                var validator = new GroupedFieldValidator();
                ConstructBaseValidator(validator.RequiredValidator, configControl.MainControl);
                var strErrorMessage = string.Format(StringTable.VALIDITY_REQUIRED, configControl.ConfigItem.Display.Trim());
                validator.ErrorMessage = strErrorMessage;
                validator.ToolTip = strErrorMessage;
                validator.RequiredValidator.EnableClientScript = false;
                if (ValidatorCreated != null)
                {
                    ValidatorCreated(this, new ValidatorCreatedEventargs(validator.RequiredValidator, configControl));
                }

                return validator;
            }
        }

        /// <summary>
        /// Does nothing when no matching label control exists in the row. Otherwise the validators
        /// are added to the label's controls, so the marker appears beside the description. They
        /// are also registered on the edit control. A required validator is added only for
        /// mandatory items outside ReadonlyControl display, and a custom validator is always added.
        /// </summary>
        private void ConstructDefaultValidators(ConfigurationFieldControl configControl)
        {
            ConfigurationFieldControl labelControl = FindAssociatedLabel(configControl);
            if (labelControl != null)
            {
                if (configControl.Mandatory && configControl.DisplayType != ConfigurationFIeldDisplayTypeEnum.ReadonlyControl)
                {
                    var requiredValidator = this.ConstructRequiredFieldValidator(configControl);
                    labelControl.AddControl(requiredValidator);
                    // A GroupedFieldValidator registers its inner RequiredValidator. The label
                    // fallback returns a CustomValidator, which is registered directly.
                    configControl.AddValidator((requiredValidator as GroupedFieldValidator)?.RequiredValidator ?? (BaseValidator)requiredValidator);
                }

                var customValidator = (CustomValidator)this.ConstructCustomValidator(configControl);
                labelControl.AddControl(customValidator);
                configControl.AddGeneralValidator(customValidator);
            }
        }

        /// <summary>
        /// Builds nothing when the control has no item. ReadonlyControl goes through the same edit
        /// path as EditControl; the per-kind methods then consult the control's Readonly flag to
        /// choose between a label and an input.
        /// </summary>
        private void ConstructConfigurationField(ConfigurationFieldControl configurationFieldControl)
        {
            if (configurationFieldControl.ConfigItem != null)
            {
                configurationFieldControl.DisplayType = m_displayType;
                switch (m_displayType)
                {
                    case ConfigurationFIeldDisplayTypeEnum.Label:
                        {
                            this.ConstructDisplayControl(configurationFieldControl);
                            break;
                        }
                    case ConfigurationFIeldDisplayTypeEnum.EditControl:
                        {
                            this.ConstructEditControl(configurationFieldControl);
                            break;
                        }
                    case ConfigurationFIeldDisplayTypeEnum.ReadonlyControl:
                        {
                            bool bTest = configurationFieldControl.Readonly;
                            this.ConstructEditControl(configurationFieldControl);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            if (ConfigurationFieldControlCreated != null)
            {
                ConfigurationFieldControlCreated(this, new ConfigurationFieldControlCreatedEventArgs(configurationFieldControl));
            }
        }

        /// <summary>
        /// The order of checks matters. Boolean, OrderedList, Flags, ModuleAddress and PriceSet
        /// types win even when Values are present, so a Flags item gets a check box list rather
        /// than the multi-value control. Any other type with at least one value gets the
        /// multi-value control, and everything else gets a text box or label.
        /// </summary>
        private void ConstructEditControl(ConfigurationFieldControl configControl)
        {
            ConfigItemGlobal configItem = configControl.ConfigItem;

            if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Boolean)
            {
                ConstructEditCheckBoxControl(configControl);
            }
            else if (configItem.ValueType == ConfigItemGlobal.ValueTypes.OrderedList)
            {
                ConstructEditOrderedListControl(configControl);
            }
            else if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
            {
                ConstructEditFlagControl(configControl);
            }
            else if (configItem.ValueType == ConfigItemGlobal.ValueTypes.ModuleAddress)
            {
                ConstructEditModuleAddressControl(configControl);
            }
            else if (configItem.ValueType == ConfigItemGlobal.ValueTypes.PriceSet)
            {
                ConstructEditPriceSet(configControl);
            }
            else if (configItem.Values != null && configItem.Values.Length > 0)
            {
                ConstructEditMultiValueControl(configControl);
            }
            else
            {
                ConstructEditDefaultControl(configControl);
            }
        }

        /// <summary>
        /// View state is disabled, so the label's text is not restored on postback and must be set
        /// again every time the cell is built.
        /// </summary>
        protected Label ConstructLabel()
        {
            return new Label
            {
                CssClass = m_ControlLabelStyle_CssClass,
                EnableViewState = false
            };
        }

        /// <summary>
        /// Creates the label, with its ID, width and validators, only when the control has no main
        /// control yet. On reuse it returns the existing main control as a Label, which is null if
        /// that control is of another type.
        /// </summary>
        protected Label ConstructValueReadOnlyLabel(ConfigurationFieldControl configControl)
        {
            ConfigItemGlobal configItem = configControl.ConfigItem;
            Label mainControl;

            if (configControl.MainControl == null)
            {
                mainControl = ConstructLabel();
                mainControl.ID = ConfigurationField.GetConfigItemID(configItem);
                if (this.ResizeInputControls)
                {
                    mainControl.Width = GetWidth(m_columnWidth, LABELFIELD_WIDTH_DIFF);
                }
                OnMainConfigControlCreating(configControl, configItem, mainControl);
                configControl.AddMainControl(mainControl);

                this.ConstructDefaultValidators(configControl);

            }
            else
            {
                mainControl = configControl.MainControl as Label;
            }

            return mainControl;
        }

        /// <summary>
        /// Builds the description label once and, on every call, sets its text to the item's
        /// Display plus a trailing space. That text is shortened to fit a non-empty pixel
        /// ColumnWidth when CutLongText is true. The tooltip holds the formatted description, and
        /// the lang attribute holds the Display text.
        /// </summary>
        protected void ConstructDisplayControl(ConfigurationFieldControl configControl)
        {
            Label mainControl;

            if (configControl.MainControl == null)
            {
                mainControl = ConstructLabel();
                mainControl.ToolTip = ConfigItemBase.GetWebFormattedDescription(configControl.ConfigItem.DescriptionWithMarkup);
                mainControl.Attributes.Add("lang", configControl.ConfigItem.Display);

                var heightController = new Label();
                heightController.CssClass = this.CssClassHeightController;

                // The height-controller label is added before the main label, so it renders first
                // in the cell.
                configControl.AddControl(heightController);

                configControl.AddMainControl(mainControl);

                base.GetRequestParameter("action");
                configControl.MainControl = mainControl;
            }
            else
            {
                mainControl = configControl.MainControl as Label;
            }

            string strConfigItemDisplay = configControl.ConfigItem.Display + " ";

            if (this.ColumnWidth != Unit.Empty)
            {
                if (ColumnWidth.Type == UnitType.Pixel)
                {
                    if (this.CutLongText)
                    {
                        string strSubstituteText = null;
                        // CutText rewrites the text in place to fit ColumnWidth.
                        this.m_webDisplayTextMeasurer.CutText(ref strConfigItemDisplay, out strSubstituteText, this.ColumnWidth);
                    }
                }
            }

            mainControl.Text = strConfigItemDisplay;
        }

        /// <summary>
        /// The ID is the absolute value of the hash code of the scoped name from GetConfigID,
        /// written as decimal digits. Items with the same scoped name therefore get the same ID.
        /// </summary>
        public static string GetConfigItemID(ConfigItemGlobal configItem)
        {
            return Math.Abs(GetConfigID(configItem).GetHashCode()).ToString();
        }

        /// <summary>
        /// Scopes the item's name by its parent: a list member's Id, a component's name, or for a
        /// list its parent component's name, joined with "_". For example, an item "Port" under a
        /// component "C" gives "C_Port". A missing or unrecognized parent gives the bare name.
        /// </summary>
        private static string GetConfigID(ConfigItemGlobal configitem)
        {
            if (configitem.Parent == null)
            {
                return configitem.Name;
            }
            if (configitem.Parent is ConfigurationList.ConfigurationListMember)
            {
                return string.Format("{0}_{1}", (configitem.Parent as ConfigurationList.ConfigurationListMember).Id, configitem.Name);
            }
            if (configitem.Parent is Component)
            {
                return string.Format("{0}_{1}", (configitem.Parent as Component).ComponentName, configitem.Name);
            }
            if (configitem.Parent is ConfigurationList)
            {
                return string.Format("{0}_{1}", (configitem.Parent as ConfigurationList).ParentComponent.ComponentName, configitem.Name);
            }
            return configitem.Name;
        }

        private void OnPopulatingItem(PopupSelectionControl popupSelection, TreeListItem listItem, ConfigItemGlobal configItem)
        {
            if (PopulatingItem != null)
            {
                var e = new PopulatingItemEventArgs(popupSelection, listItem, configItem);
                PopulatingItem(this, e);
            }
        }

        /// <summary>
        /// The args object is built even when no handler is attached, so callers can always read
        /// MainControlCreating, which defaults to the control passed in.
        /// </summary>
        private ConfigurationFieldControlCreatingEventArgs OnMainConfigControlCreating(ConfigurationFieldControl configControl, ConfigItemGlobal configItem, Control mainControlCreating)
        {
            var e = new ConfigurationFieldControlCreatingEventArgs(configControl, configItem, mainControlCreating, GridViewControl as DataGrid.DataGrid);
            if (ConfigurationFieldControlCreating != null)
            {
                ConfigurationFieldControlCreating(this, e);
            }
            return e;
        }

        /// <summary>
        /// The box is disabled for read-only controls and checked only when Value is exactly "1",
        /// so a value such as "true" leaves it unchecked. On reuse, only the checked state is
        /// refreshed.
        /// </summary>
        private void ConstructEditCheckBoxControl(ConfigurationFieldControl configControl)
        {
            ConfigItemGlobal configItem = configControl.ConfigItem;
            CheckBox mainControl;

            if (configControl.MainControl == null)
            {
                mainControl = new CheckBox();
                mainControl.Enabled = !configControl.Readonly;
                mainControl.Text = "";
                if (this.InputControlStylingEnabled)
                {
                    mainControl.CssClass = m_ControlCheckBoxStyle_CssClass;
                }
                mainControl.ID = ConfigurationField.GetConfigItemID(configItem);

                OnMainConfigControlCreating(configControl, configItem, mainControl);
                configControl.AddMainControl(mainControl);

            }
            else
            {
                mainControl = configControl.MainControl as CheckBox;
            }

            mainControl.Checked = (configItem.Value == "1");
        }

        /// <summary>
        /// On reuse, all check boxes are removed and rebuilt from the options. A Value that is not
        /// an integer counts as 0. Each option whose qualified value is an integer becomes a box,
        /// checked when all of its bits are set. For example, Value "5" with options qualified as
        /// "1", "2" and "4" checks the first and third. An option with value 0 is always checked.
        /// </summary>
        private void ConstructEditFlagControl(ConfigurationFieldControl configControl)
        {
            ConfigItemGlobal configItem = configControl.ConfigItem;
            var mainControl = configControl.MainControl as WebControlCheckBoxList;
            if (configControl.MainControl == null)
            {
                mainControl = new WebControlCheckBoxList();
                mainControl.ID = ConfigurationField.GetConfigItemID(configItem);
                mainControl.ScrollBars = ScrollBars.Vertical;
                if (this.InputControlStylingEnabled)
                {
                    mainControl.CssClass = m_ControlCheckBoxListStyle_CssClass;
                }

                if (this.ResizeInputControls)
                {
                    mainControl.Width = GetWidth(m_columnWidth, CHECKBOXLIST_WIDTH_DIFF);
                }
                mainControl.Height = new Unit(CHECKBOXLIST_HEIGHT);
                OnMainConfigControlCreating(configControl, configItem, mainControl);
                configControl.AddMainControl(mainControl);
            }
            else
            {
                mainControl = configControl.MainControl as WebControlCheckBoxList;
                mainControl.ClearCheckBoxes();
            }

            int iValue = 0;

            if (!(int.TryParse(configItem.Value, out iValue)))
            {
                iValue = 0;
            }

            foreach (string strOptions in configItem.Values)
            {
                string strValue = GetQualifiedConfigValue(configItem, strOptions);
                strValue = strValue.Trim();
                if (strValue != string.Empty)
                {
                    int iCheckBoxValue = 0;
                    if (int.TryParse(strValue, out iCheckBoxValue))
                    {
                        mainControl.AddCheckBox(strValue, strOptions, strOptions, (iValue & iCheckBoxValue) == iCheckBoxValue);
                    }
                }
            }
        }

        /// <summary>
        /// A single-select list box with one option per value, at least one visible row and a fixed
        /// height. On reuse, only the selection is cleared.
        /// </summary>
        private void ConstructEditOrderedListControl(ConfigurationFieldControl configControl)
        {
            ConfigItemGlobal configItem = configControl.ConfigItem;
            ListBox mainControl;

            if (configControl.MainControl == null)
            {
                mainControl = new ListBox();
                mainControl.Rows = (configItem.Values.Length == 0 ? 1 : configItem.Values.Length);
                mainControl.SelectionMode = ListSelectionMode.Single;
                if (this.InputControlStylingEnabled)
                {
                    mainControl.CssClass = m_ControlListBoxStyle_CssClass;
                }

                foreach (string strOptions in configItem.Values)
                {
                    string strValue = GetQualifiedConfigValue(configItem, strOptions);
                    var newItem = new ListItem(strOptions, strValue);
                    mainControl.Items.Add(newItem);
                }

                mainControl.Enabled = !configControl.Readonly;
                mainControl.ID = ConfigurationField.GetConfigItemID(configItem);

                if (this.ResizeInputControls)
                {
                    mainControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
                }
                mainControl.Height = Unit.Pixel(78);

                OnMainConfigControlCreating(configControl, configItem, mainControl);
                configControl.AddMainControl(mainControl);

                this.ConstructDefaultValidators(configControl);
            }
            else
            {
                mainControl = configControl.MainControl as ListBox;
                mainControl.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Read-only controls show a label holding either the password placeholder or the display
        /// form of the value. Otherwise a text box is built once, in password mode for password
        /// items, disabled when ShowFormat carries ReadOnly, and limited to the item's Maxlength or
        /// MaxTextBoxLength. On every call its text is refreshed from the item.
        /// </summary>
        private void ConstructEditDefaultControl(ConfigurationFieldControl configControl)
        {
            var configItem = configControl.ConfigItem;
            Label label;
            if (configControl.Readonly)
            {
                label = ConstructValueReadOnlyLabel(configControl);
                if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
                {
                    label.Text = PasswordHelper.BlankPasswordDisplay;
                }
                else
                {
                    label.Text = HttpFormHelper.GetDisplayValue(configItem.Value);
                }
            }
            else
            {
                TextBox mainControl;
                if (configControl.MainControl == null)
                {
                    mainControl = new TextBox();
                    if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
                    {
                        mainControl.TextMode = TextBoxMode.Password;
                    }
                    mainControl.Enabled = (configItem.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == 0;
                    mainControl.ID = ConfigurationField.GetConfigItemID(configItem);

                    if (configItem.Maxlength <= 0)
                    {
                        mainControl.MaxLength = this.MaxTextBoxLength;
                    }
                    else
                    {
                        mainControl.MaxLength = configItem.Maxlength;
                    }
                    if (this.ResizeInputControls)
                    {
                        mainControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, TEXTFIELD_WIDTH_DIFF).ToString());
                    }
                    if (this.InputControlStylingEnabled)
                    {
                        mainControl.CssClass = m_ControlTextboxStyle_CssClass;
                    }

                    ConfigurationFieldControlCreatingEventArgs e = this.OnMainConfigControlCreating(configControl, configItem, mainControl);
                    // Adds whatever a ConfigurationFieldControlCreating handler left in
                    // MainControlCreating, which may differ from the text box built above.
                    configControl.AddMainControl(e.MainControlCreating);
                    this.ConstructDefaultValidators(configControl);
                }
                else
                {
                    // On reuse, a main control that is not a TextBox is left untouched.
                    if (!(configControl.MainControl is TextBox))
                    {
                        return;
                    }
                    mainControl = configControl.MainControl as TextBox;
                }

                // ASP.NET does not render a password-mode TextBox's Text as its value, so the
                // explicit value attribute is what reaches the browser. The blank placeholder for
                // items that have a parent or are modified is what ExtractValuesFromCell
                // recognizes as "unchanged".
                if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
                {
                    if (configItem.Parent != null)
                    {
                        SetAttribute(mainControl, "value", PasswordHelper.BlankPassword);
                    }
                    else if (configItem.Modified)
                    {
                        SetAttribute(mainControl, "value", PasswordHelper.BlankPassword);
                    }
                    else
                    {
                        SetAttribute(mainControl, "value", "");
                    }
                    mainControl.Text = configItem.Value;
                }
                else
                {
                    mainControl.Text = configItem.Value;
                }
            }
        }

        /// <summary>
        /// Read-only controls show the item's Display text in a label, not its value. Otherwise a
        /// text-mode popup is built once, taking InitialLoad from a DataGrid owner. On every call
        /// its price-set items are loaded and the item's Value is selected.
        /// </summary>
        private void ConstructEditPriceSet(ConfigurationFieldControl configControl)
        {
            var configItem = configControl.ConfigItem;

            if (configControl.Readonly)
            {
                var label = ConstructValueReadOnlyLabel(configControl);
                string strDisplay = configItem.Display;
                label.Text = strDisplay;
            }
            else
            {
                PopupSelectionControl mainControl = null;
                bool bNewMainControl;
                if (configControl.MainControl != null)
                {
                    if (configControl.MainControl is PopupSelectionControl)
                    {
                        mainControl = configControl.MainControl as PopupSelectionControl;
                        // Reuse clears the popup's text and selection before the items are loaded
                        // again and the value reselected.
                        mainControl.ClearTextBoxAndSelectedValue(true);
                    }
                    bNewMainControl = false;
                }
                else
                {
                    mainControl = new PopupSelectionControl();
                    if (this.GridViewControl != null)
                    {
                        var dataGrid = this.GridViewControl as DataGrid.DataGrid;
                        if (dataGrid != null)
                        {
                            mainControl.InitialLoad = dataGrid.InitialLoad;
                        }
                    }
                    mainControl.SkinID = m_strSkinIDPopupSelectionControl;
                    mainControl.ControlMode = PopupSelectionControl.ControlModes.TextBox;
                    bNewMainControl = true;
                    mainControl.ID = ConfigurationField.GetConfigItemID(configItem);

                    if (this.ResizeInputControls)
                    {
                        mainControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
                    }
                    OnMainConfigControlCreating(configControl, configItem, mainControl);
                    configControl.AddMainControl(mainControl);

                    this.ConstructDefaultValidators(configControl);
                }
                
                // Loaded on every construction, including after a reuse clear.
                BusinessComponentControlHelper.LoadItemsPriceSets(mainControl, null, false);
                
                mainControl.SelectedValue = configItem.Value;
                // Existing popups rebuild their item child controls so the reloaded items and the
                // new selection are shown.
                if (!bNewMainControl)
                {
                    mainControl.RecreateItemChildControls();
                }

            }
        }

        /// <summary>
        /// Read-only controls show a label describing the address: a route or a business component
        /// or service. Otherwise a text-mode popup is filled with communication interfaces and
        /// routes chosen by the item's InterfaceFilter, and the item's Value is selected.
        /// </summary>
        private void ConstructEditModuleAddressControl(ConfigurationFieldControl configControl)
        {
            var configItem = configControl.ConfigItem;

            if (configControl.Readonly)
            {
                var label = ConstructValueReadOnlyLabel(configControl);
                bool bComponents = false;
                bool bRoutes = false;

                // An address counts as a route only when the filter allows routing and the value
                // starts with "/Routing". Otherwise it counts as a component address when the
                // filter allows either direction. With a routing-only filter and a non-route
                // value, neither applies and the label text stays unchanged.
                if ((configItem.InterfaceFilter == InterfaceFilters.None
                    || (configItem.InterfaceFilter & InterfaceFilters.Routing) == InterfaceFilters.Routing)
                    && configItem.Value.StartsWith("/Routing"))
                {
                    bRoutes = true;
                }
                else if (configItem.InterfaceFilter == InterfaceFilters.None
                    || (configItem.InterfaceFilter & InterfaceFilters.Southbound) == InterfaceFilters.Southbound
                    || (configItem.InterfaceFilter & InterfaceFilters.Northbound) == InterfaceFilters.Northbound)
                {
                    bComponents = true;
                }

                if (bComponents)
                {
                    // A component is shown through its service display, a service by its Name, and
                    // any other match or no match leaves the label unchanged.
                    var configBase = BusinessComponentManager.Instance.FindConfigItemByModuleAddress(configItem.Value);
                    if (configBase != null)
                    {
                        if (configBase is BusinessComponent)
                        {
                            label.Text = BusinessComponentControlHelper.GetServiceDisplay(ModuleCategories.System, configItem.Value);
                        }
                        else if (configBase is BusinessComponentService)
                        {
                            label.Text = (configBase as BusinessComponentService).Name;
                        }
                    }
                }
                else if (bRoutes)
                {
                    var route = RoutingManager.Instance.GetRouteByAddress(configItem.Value);
                    if (route != null)
                    {
                        label.Text = RoutingManager.Instance.FormatText(route);
                    }
                    else
                    {
                        // A route that cannot be resolved falls back to a service name derived
                        // from the address.
                        label.Text = BusinessComponentControlHelper.GetServiceNameFromModuleAddress(configItem.Value, 0x186a0, false);
                    }
                }
            }
            else
            {
                PopupSelectionControl mainControl = null;
                bool bNewMainControl;

                if (configControl.MainControl != null)
                {
                    if (configControl.MainControl is PopupSelectionControl)
                    {
                        mainControl = configControl.MainControl as PopupSelectionControl;
                        mainControl.ClearTextBoxAndSelectedValue(true);
                    }
                    bNewMainControl = false;
                }
                else
                {
                    mainControl = new PopupSelectionControl();
                    if (this.GridViewControl != null)
                    {
                        var dataGrid = this.GridViewControl as DataGrid.DataGrid;
                        if (dataGrid != null)
                        {
                            mainControl.InitialLoad = dataGrid.InitialLoad;
                        }
                    }
                    mainControl.SkinID = m_strSkinIDPopupSelectionControl;
                    mainControl.ControlMode = PopupSelectionControl.ControlModes.TextBox;
                    bNewMainControl = true;
                    mainControl.ID = ConfigurationField.GetConfigItemID(configItem);

                    if (this.ResizeInputControls)
                    {
                        mainControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
                    }
                    OnMainConfigControlCreating(configControl, configItem, mainControl);
                    configControl.AddMainControl(mainControl);

                    this.ConstructDefaultValidators(configControl);
                }

                // Both directions, or no filter, load all interfaces in one call; northbound alone
                // loads the northbound category, and southbound alone loads the System category.
                // Routes are added afterwards when routing is allowed. For example,
                // Northbound|Routing loads northbound interfaces and then routes.
                if ((((configItem.InterfaceFilter & InterfaceFilters.Northbound) == InterfaceFilters.Northbound)
                    && ((configItem.InterfaceFilter & InterfaceFilters.Southbound) == InterfaceFilters.Southbound))
                    || configItem.InterfaceFilter == InterfaceFilters.None)
                {
                    BusinessComponentControlHelper.LoadCommunicationInterfaces(mainControl, null, null, null, configItem.DirectionFilter, true, false, true, false);
                }
                else if ((configItem.InterfaceFilter & InterfaceFilters.Northbound) == InterfaceFilters.Northbound
                    || configItem.InterfaceFilter == InterfaceFilters.None)
                {
                    BusinessComponentControlHelper.LoadCommunicationInterfaces(mainControl, null, ModuleCategories.Northbound, null, configItem.DirectionFilter, true, false, false, false);
                }
                else if ((configItem.InterfaceFilter & InterfaceFilters.Southbound) == InterfaceFilters.Southbound
                    || configItem.InterfaceFilter == InterfaceFilters.None)
                {
                    BusinessComponentControlHelper.LoadCommunicationInterfaces(mainControl, null, ModuleCategories.System, null, configItem.DirectionFilter, true, true, false, false);
                }
                if ((configItem.InterfaceFilter & InterfaceFilters.Routing) == InterfaceFilters.Routing
                    || configItem.InterfaceFilter == InterfaceFilters.None)
                {
                    BusinessComponentControlHelper.LoadItemsRouting(mainControl, null, true, true, null);
                }

                mainControl.SelectedValue = configItem.Value;
                if (!bNewMainControl)
                {
                    mainControl.RecreateItemChildControls();
                }
            }
        }

        /// <summary>
        /// Read-only controls show the text of the option whose qualified value equals the item's
        /// Value, or the raw Value when none matches. Otherwise a list box or popup is built once
        /// and filled from the options; on reuse, existing entries are looked up by value instead
        /// of being added again.
        /// </summary>
        private void ConstructEditMultiValueControl(ConfigurationFieldControl configControl)
        {
            var configItem = configControl.ConfigItem;
            if (configControl.Readonly)
            {
                var label = ConstructValueReadOnlyLabel(configControl);
                string strDisplay = configItem.Value;

                foreach (string strValue in configItem.Values)
                {
                    if (GetQualifiedConfigValue(configItem, strValue).Equals(configItem.Value))
                    {
                        strDisplay = strValue;
                        break;
                    }
                }
                label.Text = strDisplay;
            }
            else
            {
                PopupSelectionControl popupSelectionControl = null;
                ListBox listBox = null;
                bool bNewMainControl;
                if (configControl.MainControl != null)
                {
                    if (configControl.MainControl is ListBox)
                    {
                        listBox = configControl.MainControl as ListBox;
                        listBox.SelectedIndex = -1;
                    }
                    else if (configControl.MainControl is PopupSelectionControl)
                    {
                        popupSelectionControl = configControl.MainControl as PopupSelectionControl;
                        popupSelectionControl.ClearTextBoxAndSelectedValue(true);
                    }
                    bNewMainControl = false;
                }
                else
                {
                    // Flag items take a multi-select list box. All other value types use a popup,
                    // as a drop-down list when only list values are allowed.
                    if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                    {
                        listBox = new ListBox();
                        if (this.InputControlStylingEnabled)
                        {
                            listBox.CssClass = m_ControlListBoxStyle_CssClass;
                        }
                    }
                    else
                    {
                        popupSelectionControl = new PopupSelectionControl();
                        popupSelectionControl.SkinID = m_strSkinIDPopupSelectionControl;
                        if ((configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) == WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed)
                        {
                            popupSelectionControl.ControlMode = PopupSelectionControl.ControlModes.DropDownList;
                        }
                        else
                        {
                            popupSelectionControl.ControlMode = PopupSelectionControl.ControlModes.TextBox;
                        }
                    }
                    // Marks that entries must be created rather than found, which the prompt entry
                    // and the fill loop below depend on.
                    bNewMainControl = true;
                    if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                    {
                        listBox.Enabled = !configControl.Readonly;
                        listBox.ID = ConfigurationField.GetConfigItemID(configItem);

                        if (this.ResizeInputControls)
                        {
                            listBox.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
                        }
                        OnMainConfigControlCreating(configControl, configItem, listBox);
                        configControl.AddMainControl(listBox);
                    }
                    else
                    {
                        popupSelectionControl.ID = ConfigurationField.GetConfigItemID(configItem);

                        if (this.ResizeInputControls)
                        {
                            popupSelectionControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
                        }
                        OnMainConfigControlCreating(configControl, configItem, popupSelectionControl);
                        configControl.AddMainControl(popupSelectionControl);
                    }

                    this.ConstructDefaultValidators(configControl);
                }

                // Row count and multi-selection are reapplied on every call, including reuse.
                if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                {
                    listBox.Rows = 5;
                    listBox.SelectionMode = ListSelectionMode.Multiple;
                }
                else
                {
                    // The "choose an item" line is added only to new popups, and only when the
                    // value is empty or the Mandatory bit is missing.
                    if (configItem.Value == string.Empty || (configItem.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == 0)
                    {
                        if (bNewMainControl)
                        {
                            //only a note line telling to chose an item and not a valid value
                            var treeListItem = new TreeListItem();
                            OnPopulatingItem(popupSelectionControl, treeListItem, configItem);
                            popupSelectionControl.Items.Add(treeListItem);
                        }
                    }
                }


                #region fill items

                // Collects each qualified value that survived AddListItem, so the current Value
                // can be checked against the offered options.
                var lstValueList = new List<string>();
                foreach (string strOptions in configItem.Values)
                {
                    string strValue = GetQualifiedConfigValue(configItem, strOptions);
                    strValue = strValue.Trim();
                    if (strValue != string.Empty)
                    {
                        //Fire new AddValueEvent to calling Control
                        if (AddListItem != null)
                        {
                            var eventArgs = new AddListItemEventargs(configItem, strValue, strOptions);
                            AddListItem(this, eventArgs);
                            if (eventArgs.Cancel)
                            {
                                continue;
                            }
                        }

                        TreeListItem treeListItem = null;
                        ListItem listItem = null;

                        //create and add a item of the apropriat type
                        if (bNewMainControl)
                        {
                            treeListItem = new TreeListItem(strOptions, strValue);
                            if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                            {
                                listItem = treeListItem.GetListItem();
                                listBox.Items.Add(listItem);
                                treeListItem = null;
                            }
                            else
                            {
                                OnPopulatingItem(popupSelectionControl, treeListItem, configItem);
                                popupSelectionControl.Items.Add(treeListItem);
                            }
                        }
                        else
                        {
                            //find an existing item
                            if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                            {
                                // The lookup matches on value, so entries whose value is not found
                                // leave listItem or treeListItem null and the selection step skips
                                // them.
                                listItem = listBox.Items.Cast<ListItem>().FirstOrDefault(controlListItem => controlListItem.Value.Equals(strValue));
                            }
                            else
                            {
                                treeListItem = popupSelectionControl.Items.Cast<TreeListItem>().FirstOrDefault(controlListItem => controlListItem.Value.Equals(strValue));
                            }
                        }

                        if (configItem.ValueType == ConfigItemGlobal.ValueTypes.Flags)
                        {
                            // Non-numeric option or item values make Convert throw; the exception
                            // is swallowed and the selection is left as it was. For example, Value
                            // "6" selects option "2" but not option "1".
                            try
                            {
                                int iIntValue = Convert.ToInt32(strValue);
                                int iConfigItemValue = Convert.ToInt32(configItem.Value);

                                if (treeListItem != null)
                                {
                                    treeListItem.Selected = (iConfigItemValue & iIntValue) == iIntValue;
                                }
                                else if (listItem != null)
                                {
                                    listItem.Selected = (iConfigItemValue & iIntValue) == iIntValue;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        lstValueList.Add(strValue);
                    }
                }
                if (configItem.ValueType != ConfigItemGlobal.ValueTypes.Flags)
                {
                    // Unless only list values are allowed, a value that is not among the options falls back to the
                    // default value.
                    if ((configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) != WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed && !lstValueList.Contains(configItem.Value))
                    {
                        // For example, Value "7" with options "1" and "2" and no list-only bit
                        // selects DefaultValue.
                        popupSelectionControl.SelectedValue = configItem.DefaultValue;
                    }
                    else
                    {
                        popupSelectionControl.SelectedValue = configItem.Value;
                    }
                    // When only list values are allowed, a value the popup could not select is added as its own item,
                    // so that it stays selectable.
                    if (popupSelectionControl.SelectedValue != configItem.Value && (configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) == WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed)
                    {
                        var item = new TreeListItem(configItem.Value, configItem.Value);
                        OnPopulatingItem(popupSelectionControl, item, configItem);
                        popupSelectionControl.Items.Add(item);
                        popupSelectionControl.SelectedValue = configItem.Value;
                    }

                    // Existing popups rebuild their entry controls so the new selection shows.
                    if (!bNewMainControl)
                    {
                        popupSelectionControl.RecreateItemChildControls();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Sets the attribute of the given control. If the attribute already exists it will be overwritten
        /// </summary>
        protected void SetAttribute(WebControl control, string strAttributeName, string strValue)
        {
            if (control.Attributes[strAttributeName] != null)
            {
                control.Attributes[strAttributeName] = strValue;
            }
            else
            {
                control.Attributes.Add(strAttributeName, strValue);
            }
        }

        /// <summary>
        /// Returns false as soon as any "a - b" option has a second part equal to the default
        /// value, meaning options are written with the value after the separator. For example,
        /// options "Red - 1" and "Blue - 2" with default "2" give false. Options without " - " are
        /// ignored, and with no match the result is true.
        /// </summary>
        protected bool IsValueOnFirstPosition(string[] astrValuesAndInfos, string strDefaultValue)
        {
            strDefaultValue.Trim();
            foreach (string strValueAndInfo in astrValuesAndInfos)
            {
                if (strValueAndInfo.IndexOf(" - ") >= 0 && strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None)[1] == strDefaultValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Without ShowAll, the option is split on " - ". Its first part is the value unless
        /// IsValueOnFirstPosition found the default among second parts, in which case the second
        /// part is used. An option without a separator is returned whole. For example, "Red - 1"
        /// yields "Red" or "1" depending on that check.
        /// </summary>
        protected string GetQualifiedConfigValue(ConfigItemGlobal configItem, string strValueAndInfo)
        {
            // With the ShowAll format, the option text is itself the value and is never split.
            if ((configItem.ShowFormat & WebShowFormat.ShowFormats.ShowAll) == WebShowFormat.ShowFormats.ShowAll)
            {
                return strValueAndInfo;
            }

            string strValue;

            bool bValueOnFirstPosition = IsValueOnFirstPosition(
                configItem.Values,
                configItem.DefaultValue);

            string[] valueAndInfo = strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None);

            if (bValueOnFirstPosition || valueAndInfo.Length < 2)
            {
                strValue = valueAndInfo[0];
            }
            else
            {
                strValue = valueAndInfo[1];
            }

            return strValue;
        }

        /// <summary>
        /// ASP.NET's field cloning creates the new instance through this method.
        /// </summary>
        protected override DataControlField CreateField()
        {
            return new ConfigurationField();
        }

        /// <summary>
        /// Splits a comma list and drops empty entries, so "1,,4" gives "5".
        /// </summary>
        protected string ConvertToFlags(string strValue)
        {
            string[] astrValue = strValue.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
            return this.ConvertToFlags(astrValue);
        }

        /// <summary>
        /// ORs every entry that parses as an integer and skips the rest. An empty input gives "0",
        /// and "2","x","8" gives "10".
        /// </summary>
        protected string ConvertToFlags(string[] astrValues)
        {
            int iFlag = 0;
            foreach (string strValue in astrValues)
            {
                try
                {
                    int iValue = int.Parse(strValue);
                    iFlag = iFlag | iValue;
                }
                catch (FormatException)
                {
                }

            }
            return Convert.ToString(iFlag);
        }

        /// <summary>
        /// Turns commas into semicolons and appends one more, so "a,b" becomes "a;b;" and an empty
        /// string becomes ";".
        /// </summary>
        protected string ConvertToOrderedList(string strStringList)
        {
            return strStringList.Replace(",", ";") + ";";
        }

        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// Each element must be a DataGrid.DataGrid or the cast throws. Every ConfigurationField
        /// column in those grids has its controls rebuilt from their items.
        /// </summary>
        public static void ClearDataGridFields(System.Collections.IEnumerable dataGrids)
        {
            foreach (var dataGrid in dataGrids)
            {
                foreach (DataControlField dataControlField in ((DataGrid.DataGrid)dataGrid).Columns)
                {
                    if (dataControlField is ConfigurationField)
                    {
                        (dataControlField as ConfigurationField).ClearControlValues();
                    }
                }
            }
        }

        /// <summary>
        /// Attaches a server check to the given validator. It runs only when the field control's
        /// item name matches one of the given names, ignoring case, and its main control is a
        /// TextBox. The check then takes its validity and message from CharacterValidationHelper;
        /// in every other case IsValid stays as the validator passed it in.
        /// </summary>
        public static void CreateConfigurationFieldValidator(ConfigurationFieldControl fieldControl, ConfigurationField configField, CustomValidator customValidator, params string[] configItemNames)
        {
            customValidator.ServerValidate += (senderObject, validateArgs) =>
                                                  {
                                                      ConfigurationField.FindAssociatedLabel(fieldControl);
                                                      string strErrorMessage = null;
                                                      foreach (var configItemName in configItemNames)
                                                      {
                                                          if (!fieldControl.ConfigItem.Name.Equals(configItemName, StringComparison.InvariantCultureIgnoreCase))
                                                          {
                                                              continue;
                                                          }
                                                          if (fieldControl.MainControl is TextBox)
                                                          {
                                                              var textBox = fieldControl.MainControl as TextBox;
                                                              validateArgs.IsValid = CharacterValidationHelper.DoValidation(textBox.Text,
                                                                                                                           fieldControl.ConfigItem.Display, out strErrorMessage);
                                                              // The error message and tooltip are updated even
                                                              // when validation passes.
                                                              customValidator.ErrorMessage = strErrorMessage;
                                                              customValidator.ToolTip = strErrorMessage;
                                                          }
                                                      }
                                                  };
                                                                            
        }

        #endregion

    }

    #endregion

}
