/*
 * A GridView column that shows and edits configuration items, one ConfigFieldControl per data
 * cell. Initialize hooks the parent grid's DataBinding and DataBound, and InitializeCell places an
 * empty ConfigFieldControl in each data cell. On data binding, OnDataBindingDataCell picks the
 * row's ConfigItemGlobal and ConstructConfigurationField fills the control with a label, checkbox,
 * text box, slider or popup selection, chosen by DisplayType, ValueType and ShowFormat bits.
 * ExtractValuesFromCell later reads edited values back into ConfigItem.Value, and GetConfigValues
 * gathers them across all rows. Construction reuses an existing MainControl, so running it again
 * only refreshes values, and many events let page code change each step.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
    using System.Linq;
    using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Evtaria.Common;
	using Evtaria.Configuration.Items;
	using Evtaria.Web.UI.Controls.CheckBoxList;
    using Evtaria.Web.UI.Controls.DataControlFields;
    using Evtaria.Web.UI.Controls.DataGrid;
	using Evtaria.Web.UI.Controls.MessageMasterTable;
	using Evtaria.Web.UI.Controls.Validators;
	using Evtaria.Web.UI.Controls.PopupSelection;
    using BindableAttribute = System.ComponentModel.BindableAttribute;
    using CategoryAttribute = System.ComponentModel.CategoryAttribute;
    using DefaultValueAttribute = System.ComponentModel.DefaultValueAttribute;
    using LocalizableAttribute = System.ComponentModel.LocalizableAttribute;

    /// <summary>
    /// Column that can display and edit <see cref="ConfigItems.ConfigItemBase"/> values.
    /// </summary>
    [ToolboxData("<{0}:ConfigColumnControl></{0}:ConfigColumnControl>")]
	public class ConfigColumnControl : DataControlFieldEx
	{
		#region AddListItemEventargs

		/// <summary>
		/// Raised once for each candidate list value in ConstructEditMultiValueControl, before a
		/// TreeListItem is created for it. A handler that sets Cancel drops that value completely:
		/// no item is added and the value is not recorded as offered, which later affects which
		/// value the popup selects.
		/// </summary>
		public class AddListItemEventargs : EventArgs
		{
			private bool m_bCancel;

			private ConfigItemGlobal m_configItem;

			private string m_strValue;

			private string m_strText;

			public bool Cancel
			{
				get
				{
					return m_bCancel;
				}
				set
				{
					m_bCancel = value;
				}
			}

			public ConfigItemGlobal ConfigItem
			{
				get
				{
					return m_configItem;
				}
			}

			public string Value
			{
				get
				{
					return m_strValue;
				}
			}

			public string Text
			{
				get
				{
					return m_strText;
				}
			}

			/// <summary>
			/// Value is the qualified value that would be stored, for example a time-zone Id or the
			/// value part of a "value - info" entry. Text is the display text: the zone's display
			/// name or the unsplit entry.
			/// </summary>
			public AddListItemEventargs(ConfigItemGlobal configItem, string strValue, string strText)
			{
				m_configItem = configItem;
				m_strValue = strValue;
				m_strText = strText;
			}
		}

		#endregion

		#region SetDefaultListValueEventArgs

		/// <summary>
		/// Carries a default list value that starts as the item's own DefaultValue and that
		/// handlers may replace through the DefaultValue setter.
		/// </summary>
		public class SetDefaultListValueEventArgs : EventArgs
		{
			private ConfigItemGlobal m_configItem;

			private string m_strDefaultValue;

			public ConfigItemGlobal ConfigItem
			{
				get
				{
					return m_configItem;
				}
			}

			public string DefaultValue
			{
				get
				{
					return m_strDefaultValue;
				}
				set
				{
					m_strDefaultValue = value;
				}
			}

            public PopupSelectionControl SourceControl { get; private set; }

            public SetDefaultListValueEventArgs(Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl sourceControl, ConfigItemGlobal configItem)
			{
				m_configItem = configItem;
				// The constructor reads configItem.DefaultValue, so a null configItem throws
				// NullReferenceException here rather than later.
				this.m_strDefaultValue = configItem.DefaultValue;
                SourceControl = sourceControl;
			}
		}

		#endregion

		#region ConstructControlEventArgs

		/// <summary>
		/// Provides a data-structure for the <see cref="ConstructControl"/>-event.
		/// </summary>
		public class ConstructControlEventArgs : EventArgs
		{
            /// <summary>
            /// Gets or sets a value indicating whether the event is cancelled.
            /// </summary>
            public bool Cancel { get; set; }

            /// <summary>
            /// Gets or sets the related <see cref="ConfigFieldControl"/>.
            /// </summary>
            public ConfigFieldControl ConfigControl { get; set; }
        }

		#endregion

		#region GetControlValueEventArgs

		/// <summary>
		/// Provides a data-structure for the events that occur when for finding the value of a config-control is needed.
		/// </summary>
		public class GetControlValueEventArgs : EventArgs
		{
            /// <summary>
            /// Gets or sets a value indicating whether a handler declines to return the value itself.
            /// </summary>
            public bool Cancel { get; set; }

            /// <summary>
            /// Gets or sets the control-value - used if the <see cref="Cancel"/>-property is false.
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// Gets or sets the controlthat must be found.
            /// </summary>
            public ConfigFieldControl ConfigFieldControl { get; set; }
        }

		#endregion

		#region GetControlLabelEventArgs

		/// <summary>
		/// Provides a data-structure for the events occur when for finding the label of a config-control is needed.
		/// </summary>
		public class GetControlLabelEventArgs : EventArgs
		{
            /// <summary>
            /// Gets or sets a value indicating whether a handler declines to return the text itself.
            /// </summary>
            public bool Cancel { get; set; }

            /// <summary>
            /// Gets or sets the control-label - used if the <see cref="Cancel"/>-property is false.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Gets or sets the control that must be found.
            /// </summary>
            public ConfigFieldControl ConfigFieldControl { get; set; }
        }

		#endregion

		#region ValidatorCreatedEventargs

		/// <summary>
		/// Provides a data-structure for the configuration events that occur when a valitator was generated.
		/// </summary>
		public class ValidatorCreatedEventargs : EventArgs
		{
            /// <summary>
			/// Instance of the generated validator.
			/// </summary>
			private BaseValidator m_validatorCreated;

			/// <summary>
			/// Gets the instance of the generated validator.
			/// </summary>
			public BaseValidator ValidatorCreated
			{
				get
				{
					return m_validatorCreated;
				}
			}

            /// <summary>
            /// Gets or sets the related <see cref="ConfigFieldControl"/>.
            /// </summary>
            public ConfigFieldControl FieldControl { get; private set; }

            /// <summary>
            /// Constructs a new instance of this data-structure.
            /// </summary>
            /// <param name="validatorCreated">The instance of the generated validator.</param>
            /// <param name="fieldControl">The related <see cref="ConfigFieldControl"/>.</param>
            public ValidatorCreatedEventargs(BaseValidator validatorCreated, ConfigFieldControl fieldControl)
			{
				this.m_validatorCreated = validatorCreated;
                this.FieldControl = fieldControl;
			}
		}
		#endregion

		#region ConfigurationFieldControlCreatedEventArgs

		/// <summary>
		/// Passed to ConfigurationFieldControlCreated at the end of ConstructConfigurationField.
		/// That happens even when the ConfigItem was null or a ConstructControl handler did the
		/// construction, so the control may still have no children.
		/// </summary>
		public class ConfigurationFieldControlCreatedEventArgs : EventArgs
		{
			public ConfigFieldControl CreatedControl
			{
				get;
                private set;
            }

			public ConfigurationFieldControlCreatedEventArgs(ConfigFieldControl createdControl)
			{
                this.CreatedControl = createdControl;
			}
		}

		#endregion

		#region ConfigurationFieldControlCreatingEventArgs

		/// <summary>
		/// Provides data for the event occuring when the constructed control(eg. TextBox) is about to be used.
		/// </summary>
		public class ConfigurationFieldControlCreatingEventArgs : EventArgs
		{
			public ConfigFieldControl CreatedControl
			{
				get;
                private set;
            }

			/// <summary>
			/// Settable on purpose: ConstructEditDefaultControl adds whatever control the handlers
			/// leave here as the main control, so a handler can swap in a replacement. The
			/// checkbox, slider, label and popup constructors add their own local control and
			/// ignore this value after the event.
			/// </summary>
			public Control MainControlCreating
			{
				get;
				set;
            }

			public ConfigItemGlobal ConfigItem
			{
				get;
                private set;
            }

			/// <summary>
			/// The parent grid as the project's DataGrid. It is null when the column sits in a
			/// plain GridView or is not attached to a GridView at all.
			/// </summary>
			public Evtaria.Web.UI.Controls.DataGrid.DataGrid DataGridControl
			{
				get;
                private set;
			}

			public ConfigurationFieldControlCreatingEventArgs(
				ConfigFieldControl createdControl,
				ConfigItemGlobal configItem,
				Control mainControlCreating,
				Evtaria.Web.UI.Controls.DataGrid.DataGrid dataGridControl)
			{
                this.CreatedControl = createdControl;
                this.ConfigItem = configItem;
				this.MainControlCreating = mainControlCreating;
				this.DataGridControl = dataGridControl;
			}
		}

		#endregion

		#region events

		/// <summary>
		/// This event occurs if a control instance within a <see cref="Web.UI.Controls.ConfigurationControl.GridViewColumns.ConfigurationField"/> is being displayed.
		/// </summary>
		/// <remarks>
		/// With the aid of these event it is possible to change the default behavior when controls are generated.
		/// </remarks>
		public event AddListItemDelegate AddListItem;

		/// <summary>
		/// This event occurs if a control instance within a <see cref="Web.UI.Controls.ConfigurationControl.GridViewColumns.ConfigurationField"/> is created a default value will be set.
		/// </summary>
		/// <remarks>
		/// With the aid of these event it is possible to change the default behavior when controls are generated.
		/// </remarks>
		public event SetDefaultListValueDelegate SetDefaultValue;

		/// <summary>
		/// This event occurs if a control is ment to be constructed within the 
		/// <see cref="Web.UI.Controls.ConfigurationControl.GridViewColumns.ConfigurationField"/>.
		/// </summary>
		/// <remarks>
		/// With the aid of these event it is possible to change the default behavior when generating new controls.
		/// </remarks>
		public event ConstructControlDelegate ConstructControl;

		/// <summary>
		/// Gets raised when for getting the value of a control the extraction of the value is needed.
		/// This control is for example created within this field.
		/// </summary>
		public event GetControlValueDelegate GetControlValue;

		/// <summary>
		/// Gets raised when for getting the label for a contorl it is necessary to find the label.
		/// </summary>
		public event GetControlLabelDelegate GetControlLabelText;

		/// <summary>
		/// Gets raised when for getting the description-label of a control, the description of the control is needed.
		/// </summary>
		public event GetControlLabelDelegate GetControlLabelDescription;

		/// <summary>
		/// This event occurs after every creation of a validator.
		/// </summary>
		/// <remarks>
		/// With the aid of these event it is possible to change the default behavior when generating new validators.
		/// </remarks>
		public event ValidatorCreatedDelegate ValidatorCreated;

		/// <summary>
		/// Occurs after a element has build-up its child-control-structure.
		/// </summary>
		public event ConfigurationFieldControlCreatedDelegate ConfigurationFieldControlCreated;

		/// <summary>
		/// Occurs if the main-control (the type of control that is used to display the value of the <see cref="ConfigItemGlobal"/>) is about to be used.
		/// </summary>
		public event ConfigurationFieldControlCreatingDelegate ConfigurationFieldControlCreating;

		/// <summary>
		/// Gets raised when a items is added to a popup-selection-control (used for lists)
		/// </summary>
		public event PopulatingItemDelegate PopulatingItem;

        #endregion

        /// <summary>
        /// Used only by ConstructDisplayControl to shorten label text so it fits a pixel
        /// ColumnWidth.
        /// </summary>
        private WebDisplayTextMeasurer m_webDisplayTextMeasurer = new WebDisplayTextMeasurer();

        #region consts

        /// <summary>
        /// GetWidth subtracts these offsets from ColumnWidth when ResizeInputControls is on.
        /// SELECTBOX applies to popups, TEXTFIELD to text boxes and LABELFIELD to read-only value
        /// labels. With the 280px default a text box becomes 274px and a popup stays 280px. All are
        /// pixels, so ColumnWidth must be in pixels too, or GetWidth throws.
        /// </summary>
        private Unit SELECTBOX_WIDTH_DIFF = new Unit(0, UnitType.Pixel);
		private Unit CHECKBOXLIST_WIDTH_DIFF = new Unit(5, UnitType.Pixel);
		private Unit TEXTFIELD_WIDTH_DIFF = new Unit(6, UnitType.Pixel);
		private Unit LABELFIELD_WIDTH_DIFF = new Unit(6, UnitType.Pixel);
		private const string CHECKBOXLIST_HEIGHT = "81px";
		/// <summary>
		/// Key under which SetConfigItems and GetConfigItems keep an item array in Page.Items for
		/// the current request.
		/// </summary>
		public const string PAGE_CONFIG_ITEMS = "CONFIG_ITEMS";

		#endregion

		#region members

		/// <summary>
		/// Fallback MaxLength for text boxes whose config item has Maxlength zero or below. An item
		/// with Maxlength 50 gets 50, and one with 0 gets 5000.
		/// </summary>
		private int m_iMaxTextBoxLength = 5000;
		private bool m_bCutLongText = true;
        private Unit m_columnWidth = new Unit(280, UnitType.Pixel);
		private Unit m_labelHeight = new Unit(19, UnitType.Pixel);
		private string m_strCssClassHeightController = "_heightController";
		private string m_strCssClass = string.Empty;
		private string m_ControlTextboxOtherStyle_CssClass = "_inputTextboxOther";
		private string m_ControlLabelOtherDescriptionStyle_CssClass = "_inputLabelOther";
		private string m_ControlCheckBoxListStyle_CssClass = "_inputCheckBoxList";
		private string m_ControlFieldValidatorStyle_CssClass = "_inputValidator";
        private string m_ControlTextboxStyle_CssClass = "_inputText";
		private string m_ControlLabelStyle_CssClass = "_inputLabel";
		private string m_ControlListBoxStyle_CssClass = "_inputListBox";
		private string m_ControlCheckBoxStyle_CssClass = "_inputCheckBox";
		private string m_strSkinIDPopupSelectionControl = "PopupSelectionControl";
		/// <summary>
		/// Every ConfigFieldControl that InitializeCell adds to a data cell, in creation order.
		/// ClearControlValues walks this list to rebuild each control's displayed value.
		/// </summary>
		private List<Control> m_createdControls = new List<Control>();
		private bool m_bUnicodeSupported = true;
        private bool m_bToolTipOverlayEnabled = true;
        private string m_strToolTipOverlayParentControlClientId = string.Empty;
        private string m_strValidationGroup = string.Empty;
        /// <summary>
        /// Set after the first InitializeCell call that runs inside an HTTP request. InitializeCell
        /// runs once per cell, and this flag keeps the grid's DataBound from being subscribed more
        /// than once per column instance.
        /// </summary>
        private bool m_bResourcesRegistered;

        /// <summary>
        /// Temporarily list form the last constructions of the <see cref="ConfigFieldControl"/> within this column.
        /// </summary>
        private List<ConfigItemGlobal> m_listConfigItems = new List<ConfigItemGlobal>();

		#endregion

		public int MaxTextBoxLength
		{
			get
			{
				return m_iMaxTextBoxLength;
			}

			set
			{
				m_iMaxTextBoxLength = value;
			}
		}

		/// <summary>
		/// Passed to each new popup selection only when greater than zero. The default 0 leaves the
		/// popup's own setting in place.
		/// </summary>
		public int MaxTextSelectedLength
		{
			get;
			set;
		}

		/// <summary>
		/// Counts the grid's DataBinding events that had a non-null DataSource.
		/// NewPopupSelectionControl turns on InitialLoad once the count exceeds 1, that is from the
		/// second such binding onwards.
		/// </summary>
		private int DataBoundCount
		{
			get;
            set;
        }

		/// <summary>
		/// Keyed by config item Name. When an entry exists and its list is not null, it works as an
		/// allow-list for popup items: a list value is added only if a ConfigFieldValue with an
		/// equal Value exists, and that entry's ImageUrl, if any, becomes the item's image.
		/// </summary>
		public Dictionary<string, List<ConfigFieldValue>> ConfigItemInfos
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets a value that determines whether the columns resizes its inner input fields.
        /// </summary>
        /// <remarks>This auto-resizing is by default disabled due to the fact that it might cause the migration to older versions of the .NET framework impossible.</remarks>
        public bool ResizeInputControls
        {
            get
            {
                return m_bResizeInputControls;
            }

            set
            {
                m_bResizeInputControls = value;
            }
        }

        /// <summary>
        /// Only takes effect when ColumnWidth is set and measured in pixels. The cut happens before
        /// the GetControlLabelText handlers run, so text supplied by a handler is never shortened.
        /// </summary>
        public bool CutLongText
		{
			get
			{
				return m_bCutLongText;
			}

			set
			{
				m_bCutLongText = value;
			}
		}

		private bool m_bResizeInputControls;
        private bool m_bInputControlStylingEnabled;

        public bool InputControlStylingEnabled
        {
            get
            {
                return this.m_bInputControlStylingEnabled;
            }
            set
            {
                this.m_bInputControlStylingEnabled = value;
            }
        }


        /// <summary>
        /// Used as the width of every cell this column initializes, as the base for GetWidth when
        /// resizing inputs, and as the popup ControlWidth. Setting Unit.Empty turns off label
        /// cutting and leaves popup width to the popup itself.
        /// </summary>
        [DefaultValue(typeof(Unit), "")]
        public Unit ColumnWidth
		{
			get
			{
				return m_columnWidth;
			}

			set
			{
				m_columnWidth = value;
			}
		}

		[DefaultValue(typeof(Unit), "")]
		public Unit LabelHeight
		{
			get
			{
				return m_labelHeight;
			}

			set
			{
				m_labelHeight = value;
			}
		}

		/// <summary>
		/// When not empty, the item's Display is trimmed before this text is appended. A trailing
		/// space is added in both cases, so Display "Port" with appendix ":" becomes "Port: ".
		/// </summary>
		public string LabelAppendix
		{
			get;
			set;
		}
		[Category("Appearance")]
		public string CssClassHeightController
		{
			get
			{
				return m_strCssClassHeightController;
			}

			set
			{
				m_strCssClassHeightController = value;
			}
		}

		[Category("Appearance")]
		public string CssClass
		{
			get
			{
				return m_strCssClass;
			}

			set
			{
				m_strCssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlTextboxOtherStyle_CssClass
		{
			get
			{
				return m_ControlTextboxOtherStyle_CssClass;
			}

			set
			{
				m_ControlTextboxOtherStyle_CssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlLabelOtherDescriptionStyle_CssClass
		{
			get
			{

				return m_ControlLabelOtherDescriptionStyle_CssClass;
			}

			set
			{
				m_ControlLabelOtherDescriptionStyle_CssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlCheckBoxListStyle_CssClass
		{
			get
			{

				return m_ControlCheckBoxListStyle_CssClass;
			}

			set
			{
				m_ControlCheckBoxListStyle_CssClass = value;
			}
		}


		[Category("Appearance")]
		public string ControlFieldValidatorStyle_CssClass
		{
			get
			{
				return m_ControlFieldValidatorStyle_CssClass;
			}

			set
			{
				m_ControlFieldValidatorStyle_CssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlTextboxStyle_CssClass
		{
			get
			{
				return m_ControlTextboxStyle_CssClass;
			}

			set
			{
				m_ControlTextboxStyle_CssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlLabelStyle_CssClass
		{
			get
			{
				return m_ControlLabelStyle_CssClass;
			}

			set
			{
				m_ControlLabelStyle_CssClass = value;
			}
		}

		[Category("Appearance")]
		public string ControlListBoxStyle_CssClass
		{
			get
			{
				return m_ControlListBoxStyle_CssClass;
			}

			set
			{
				m_ControlListBoxStyle_CssClass = value;
			}
		}


		[Category("Appearance")]
		public string ControlCheckBoxStyle_CssClass
		{
			get
			{
				return m_ControlCheckBoxStyle_CssClass;
			}
			set
			{
				m_ControlCheckBoxStyle_CssClass = value;
			}
		}

		#region PopupSelectionControl
		[Category("Appearance")]
		public string SkinIDPopupSelectionControl
		{
			get
			{
				return m_strSkinIDPopupSelectionControl;
			}

			set
			{
				m_strSkinIDPopupSelectionControl = value;
			}
		}

		/// <summary>
		/// Holds the a skin ID for showing the slider
		/// </summary>
		public string SkinIDSlider
		{
			get;
			set;
		}

		/// <summary>
		/// Holds the a skin ID for showing the popup selection control with checkboxes checked
		/// </summary>
		public string SkinIDPopupSelectionControlChecked
		{
			get;
			set;
		}
		#endregion

		/// <summary>
		/// Returns defaultWidth minus differenceFromWidth in the same unit. For 280px and 6px that
		/// is 274px. Mixed unit types, for example a percentage column width against a pixel
		/// offset, throw NotImplementedException, so a non-pixel ColumnWidth only works while
		/// ResizeInputControls is off. A result below zero is not checked here.
		/// </summary>
		private Unit GetWidth(Unit defaultWidth, Unit differenceFromWidth)
		{
			if (defaultWidth.Type != differenceFromWidth.Type)
			{
				throw new NotImplementedException("Support for different unit types not implemented");
			}
			return new Unit(defaultWidth.Value - differenceFromWidth.Value, defaultWidth.Type);
		}

		public ITemplate HeaderTemplate
		{
			get;
			set;
        }

        #region DisplayType
	
		/// <summary>
		/// Copied onto each ConfigFieldControl by the default construction path, and it selects
		/// between label construction and edit construction. The ExtractValuesFromCell and
		/// FindAssociatedLabel methods read the copy on the control, not this field.
		/// </summary>
		ConfigurationFIeldDisplayTypeEnum m_displayType = ConfigurationFIeldDisplayTypeEnum.Label;

		[Bindable(true)]
		[Category("Appearance")]
		[DefaultValue(ConfigurationFIeldDisplayTypeEnum.Label)]
		[Localizable(true)]
		public ConfigurationFIeldDisplayTypeEnum DisplayType
		{
			get { return m_displayType; }
			set { m_displayType = value; }
		}
		#endregion

		/// <summary>
		/// Returns the live list, so callers see controls added later and can change it.
		/// </summary>
		public List<Control> CreatedControls
		{
			get
			{
				return m_createdControls;
			}
		}

        #region UnicodeSupported
        [Category("Behaviour")]
		[DefaultValue(true)]
		[Localizable(false)]
		public bool UnicodeSupported
		{
			get
			{
				return m_bUnicodeSupported;
			}
			set
			{
				m_bUnicodeSupported = value;
			}
		}
		#endregion

		#region ToolTipOverlayEnabled
		[Category("Behaviour")]
		[DefaultValue(true)]
		[Localizable(false)]
		public bool ToolTipOverlayEnabled
		{
			get
			{
				return m_bToolTipOverlayEnabled;
			}
			set
			{
				m_bToolTipOverlayEnabled = value;
			}
        }
        #endregion

        #region ToolTipOverlayParentControlClientId
        [Category("Behaviour")]
        [DefaultValue("")]
        [Localizable(false)]
        public string ToolTipOverlayParentControlClientId
        {
            get => this.m_strToolTipOverlayParentControlClientId;
            set => this.m_strToolTipOverlayParentControlClientId = value;
        }
        #endregion

        #region ValidationGroup
        [Category("Behaviour")]
        [DefaultValue("")]
        [Localizable(false)]
        public string ValidationGroup
        {
            get => this.m_strValidationGroup;
            set => this.m_strValidationGroup = value;
        }
        #endregion

        /// <summary>
        /// Gets a list of <see cref="ConfigItemGlobal"/>-items that are associated with
        /// <see cref="ConfigFieldControl"/>-controls within this columns.
        /// </summary>
        public List<ConfigItemGlobal> ConfigItems
        {
            get
            {
                return this.m_listConfigItems;
            }
        }

        #region BoundFieldName

        private string m_strBoundFieldName;

        /// <summary>
        /// Gets or sets a value that optionally determines whether the <see cref="ConfigurationField"/> column familiy
        /// shall pass only one <see cref="ConfigItem"/> when an enumeration of multiple <see cref="ConfigItems"/> as
        /// an item of the source <see cref="GridView.DataSource"/>, if available.
        /// </summary>
        public string BoundFieldName
        {
            get { return m_strBoundFieldName; }
            set { m_strBoundFieldName = value; }
        }
        #endregion

        /// <summary>
        /// Resolves the Control the base field is attached to. It returns null unless that control
        /// is a GridView.
        /// </summary>
        private GridView GridViewControl
        {
            get
            {
                if (Control is GridView)
                {
                    return Control as GridView;
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a client script that runs the tooltip setup on the grid's element if that element
        /// exists. When ToolTipOverlayParentControlClientId is set, the root variant is used and
        /// receives that id as its second argument. Reading this property needs Control to be set,
        /// because its ClientID is embedded.
        /// </summary>
        public string TooltipLoadScript
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ToolTipOverlayParentControlClientId))
                {
                    return $"if (document.getElementById('{this.Control.ClientID}') != null) AddNiceTitleToElementsWithRoot(document.getElementById('{this.Control.ClientID}'), '{this.ToolTipOverlayParentControlClientId}');";
                }
                else
                {
                    return $"if (document.getElementById('{this.Control.ClientID}') != null) AddNiceTitleToElements(document.getElementById('{this.Control.ClientID}'));";
                }
            }
        }

        /// <summary>
        /// Needs the column to be attached to a GridView. For each row it walks every column and
        /// extracts the cell into a fresh OrderedDictionary: ConfigurationField columns in Edit
        /// state, all others in Normal state. Only ConfigItemGlobal values are collected, so
        /// ordinary bound fields add nothing. The result follows row order, then the order in which
        /// cells added their items.
        /// </summary>
        public ConfigItemGlobal[] GetConfigValues()
		{
			List<ConfigItemGlobal> configValues = new List<ConfigItemGlobal>();
			for (int iRow = 0; iRow < GridViewControl.Rows.Count; iRow++)
			{
				OrderedDictionary dictionary = new OrderedDictionary();
				for (int iColumn = 0; iColumn < GridViewControl.Columns.Count; iColumn++)
				{
					// The cast assumes every cell of every row is a DataControlFieldCell, which
					// holds for GridView data rows built from DataControlFields.
					System.Web.UI.WebControls.DataControlFieldCell dataControlFieldCell = (DataControlFieldCell)GridViewControl.Rows[iRow].Cells[iColumn];
					if (GridViewControl.Columns[iColumn] is ConfigurationField)
					{
						GridViewControl.Columns[iColumn].ExtractValuesFromCell((IOrderedDictionary)dictionary, dataControlFieldCell, DataControlRowState.Edit, true);
					}
					else
					{
						GridViewControl.Columns[iColumn].ExtractValuesFromCell((IOrderedDictionary)dictionary, dataControlFieldCell, DataControlRowState.Normal, true);
					}
				}
				if (dictionary.Count > 0)
				{
					foreach (object value in dictionary.Values)
					{
						if (value is ConfigItemGlobal)
						{
							ConfigItemGlobal configValue = value as ConfigItemGlobal;
							configValues.Add(configValue);
						}
					}
				}
            }

            return configValues.ToArray();
		}

		/// <summary>
		/// Only ConfigFieldControls in EditControl display mode contribute, so label and read-only
		/// columns add nothing. The value comes from GetControlValue handlers first and otherwise
		/// from the main control's type. Unless a password placeholder came back unchanged, it is
		/// written into ConfigItem.Value. The item itself is then added to the dictionary, so
		/// callers receive the updated ConfigItemGlobal and not a string.
		/// </summary>
		public override void ExtractValuesFromCell(IOrderedDictionary dictionary, DataControlFieldCell cell, DataControlRowState rowState, bool includeReadOnly)
		{
			base.ExtractValuesFromCell(dictionary, cell, rowState, includeReadOnly);
			if (cell.Controls.Count == 0)
			{
				return;
			}

			foreach (Control childControl in cell.Controls)
			{
				if (childControl is ConfigFieldControl)
				{
					ConfigFieldControl configControl = (ConfigFieldControl)childControl;
					// A control with no children was never constructed, for example because its
					// row had no matching config item, so there is nothing to read.
					if (configControl.Controls.Count == 0)
					{
						continue;
					}
					if (configControl.DisplayType == ConfigurationFIeldDisplayTypeEnum.EditControl)
					{
						string value = string.Empty;
						bool bValueGiven = false;
						// args.Cancel starts as false. Once any handler is subscribed, its Value
						// is taken unless a handler explicitly sets Cancel to true. A handler that
						// does nothing therefore yields a null value.
						if (this.GetControlValue != null)
						{
							// Ask all event handlers for the value
							// One of them may have an special value that it
							// wants to use
							ConfigColumnControl.GetControlValueEventArgs args = new ConfigColumnControl.GetControlValueEventArgs();
							args.Cancel = false;
							args.ConfigFieldControl = configControl;

							this.GetControlValue(this, args);
							if (!args.Cancel)
							{
								bValueGiven = true;
								value = args.Value;
							}
						}
						if (!bValueGiven)
						{
							Control mainControl = configControl.MainControl;
                            // The type tests run in order and the first match wins. A main control
                            // of a type not listed here makes the loop skip this control entirely.
                            if (mainControl is SliderControl)
							{
								value = (mainControl as SliderControl).Value;
							}
							else if (mainControl is TextBox)
							{
								value = ((TextBox)mainControl).Text;
							}
							else if (mainControl is System.Web.UI.WebControls.Label)
							{
								value = ((System.Web.UI.WebControls.Label)mainControl).Text;
							}
							else if (mainControl is CheckBox)
							{
								// Stored as "1" or "0". This matches ConstructEditCheckBoxControl,
								// which checks the box only when the value is exactly "1".
								value = ((CheckBox)mainControl).Checked ? "1" : "0";
							}
                            else if (mainControl is WebControlCheckBoxList)
                            {
                                WebControlCheckBoxList cbl = (WebControlCheckBoxList)mainControl;
                                // The checked box IDs, with their control-ID prefixes stripped,
                                // are ORed together as integers. For example "1" and "4" give "5".
                                // If the list returns null, the value stays the empty string.
                                String[] checkedBoxValues = cbl.RemoveControlIdPrefixes(cbl.GetCheckedCheckBoxIDs());
                                if (checkedBoxValues != null)
                                    value = ConvertToFlags(checkedBoxValues);
                            }
                            else if (mainControl is ListBox)
							{
								ListBox listBox = (ListBox)mainControl;
								// The selected values are concatenated with no separator, so
								// selecting "a" and "b" stores "ab". With no selection the value
								// stays empty.
								int[] selectedIndices = listBox.GetSelectedIndices();

								foreach (int iIndex in selectedIndices)
								{
									value += listBox.Items[iIndex].Value;
								}
							}
							else if (mainControl is PopupSelection.PopupSelectionControl)
							{
								PopupSelection.PopupSelectionControl popupSelectionControl = (PopupSelectionControl)mainControl;
								// A Flags item stores the bitwise OR of all selected values. For
								// example 2 and 8 give "10". Any other item stores the popup's
								// single Value.
								if (configControl.ConfigItem.ValueType == ConfigItemBase.ValueTypes.Flags)
								{
									value = ConvertToFlags(popupSelectionControl.SelectedValues);
								}
								else
								{
									value = popupSelectionControl.Value;
								}
							}
							else
							{
								// Neither ConfigItem.Value nor the dictionary is touched for this
								// control.
								continue;
							}
						}
						bool bConfigValueModified = true;
						if (configControl.ConfigItem.Parent != null || configControl.ConfigItem.Modified)
						{
							// For a child or modified item shown as a password, the placeholder blank password
							// is left unsaved, so an untouched password field keeps its stored
							// value.
							if (((configControl.ConfigItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password) &&
								(value.Equals(Web.Helpers.PasswordHelper.BlankPassword)))
							{
								bConfigValueModified = false;
							}
						}
						if (bConfigValueModified)
						{
							configControl.ConfigItem.Value = value;
						}
						// Every entry uses an empty key. Callers such as GetConfigValues read only
						// the dictionary's values.
						dictionary.Add(String.Empty, configControl.ConfigItem);
					}

				}
			}
		}

		/// <summary>
		/// Tags each cell with its column index. Then, once per instance, it subscribes tooltip
		/// script registration for label columns. Data cells get a new ConfigFieldControl that is
		/// filled later, when its DataBinding event fires. Header cells are replaced by
		/// HeaderTemplate when one is set, and every cell type gets the column width.
		/// </summary>
		public override void InitializeCell(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
		{
			base.InitializeCell(cell, cellType, rowState, rowIndex);

            if (this.m_gridViewParent != null)
            {
                // IndexOf returns -1 if this field is not in the parent's Columns, and "-1" is
                // then written as the attribute.
                int columnIndex = this.m_gridViewParent.Columns.IndexOf(this);
                cell.Attributes.Add("column", columnIndex.ToString());
            }

            // Outside a request, for example at design time, nothing is subscribed and the flag
            // stays false, so the next call in a real request still registers the handler.
            if (!m_bResourcesRegistered && HttpContext.Current != null)
			{
                // Only label columns register the tooltip script, because ConstructDisplayControl
                // puts the description into label tooltips.
                if (this.DisplayType == ConfigurationFIeldDisplayTypeEnum.Label && GridViewControl != null)
                {
                    GridViewControl.DataBound += this.GridViewControl_DataBound;
                }

                m_bResourcesRegistered = true;
			}

			if (cellType == DataControlCellType.DataCell)
			{
				ConfigFieldControl configControl = new ConfigFieldControl(this);
				configControl.UnicodeSupported = UnicodeSupported;
				// The control stays empty until the row data-binds. OnDataBindingDataCell then
				// finds the config item for this row.
				configControl.DataBinding += new EventHandler(OnDataBindingDataCell);
				m_createdControls.Add(configControl);
				cell.CssClass = CssClass;
				cell.Controls.Add(configControl);
			}
			else if (cellType == DataControlCellType.Header)
			{
				if (HeaderTemplate != null)
				{
					// base.InitializeCell has already filled the header cell, so clearing it first
					// keeps the template from being added next to the default header.
					cell.Controls.Clear();
					HeaderTemplate.InstantiateIn(cell);
				}
			}

			// Set after all other steps, for header, footer and data cells alike.
			cell.Width = m_columnWidth;
        }

        protected void GridViewControl_DataBound(object sender, EventArgs e)
        {
            // Adds the tooltip script to the project DataGrid's LoadScript when the grid finishes
            // binding. Plain GridViews get nothing. The script uses the grid's own ClientID. It is
            // appended with +=, so each DataBound event adds another copy to whatever LoadScript
            // already holds.
            if (this.DisplayType == ConfigurationFIeldDisplayTypeEnum.Label)
            {
                if (this.ToolTipOverlayEnabled)
                {
                    GridView gridView = sender as GridView;
                    if (gridView is Evtaria.Web.UI.Controls.DataGrid.DataGrid)
                    {
                        Evtaria.Web.UI.Controls.DataGrid.DataGrid dataGrid = gridView as Evtaria.Web.UI.Controls.DataGrid.DataGrid;
                        if (!string.IsNullOrEmpty(this.ToolTipOverlayParentControlClientId))
                        {
                            dataGrid.LoadScript += $"if (document.getElementById('{dataGrid.ClientID}') != null) AddNiceTitleToElementsWithRoot(document.getElementById('{dataGrid.ClientID}'), '{this.ToolTipOverlayParentControlClientId}');";
                        }
                        else
                        {
                            dataGrid.LoadScript += $"if (document.getElementById('{dataGrid.ClientID}') != null) AddNiceTitleToElements(document.getElementById('{dataGrid.ClientID}'));";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs construction again for every created control. Each constructor reuses the existing
        /// MainControl, so this resets the displayed values from the current ConfigItem values
        /// without creating new child controls. It also raises ConstructControl and
        /// ConfigurationFieldControlCreated again.
        /// </summary>
        public void ClearControlValues()
		{
			foreach (ConfigFieldControl configFieldControl in m_createdControls)
			{
				ConstructConfigurationField(configFieldControl);
			}
		}

		public static void SetConfigItems(Page page, ConfigItemGlobal[] configItems)
		{
			// Page.Items.Add throws if the key is already present, so this can be called only once
			// per request for a given page.
			page.Items.Add(PAGE_CONFIG_ITEMS, configItems);
		}

		public static ConfigItemGlobal[] GetConfigItems(Page page)
		{
			// Returns null when SetConfigItems was not called in this request.
			return (ConfigItemGlobal[])page.Items[PAGE_CONFIG_ITEMS];
		}

		/// <summary>
		/// Finds the config item for the row being bound. The row's data item comes from the
		/// control's naming container. With BoundFieldName set, the data item must be enumerable,
		/// and the first ConfigItemGlobal whose Name matches case-insensitively is used. Without
		/// it, the data item must itself be a ConfigItemGlobal. If nothing matches, the control
		/// stays empty and no construction events are raised.
		/// </summary>
		void OnDataBindingDataCell(object sender, EventArgs e)
		{
			ConfigFieldControl configControl = (ConfigFieldControl)sender;

			object nameingContainer = DataBinder.GetDataItem(configControl.NamingContainer);

            if (!String.IsNullOrEmpty(m_strBoundFieldName))
            {
                if (nameingContainer is IEnumerable)
                {
                    foreach (object enumeratedValue in (nameingContainer as IEnumerable))
                    {
                        ConfigItemGlobal item = enumeratedValue as ConfigItemGlobal;
                        if (item != null && item.Name.Equals(m_strBoundFieldName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Each successful binding appends to ConfigItems, so the list grows
                            // with every row and every data-binding pass.
                            this.m_listConfigItems.Add(item);
                            configControl.ConfigItem = item;
                            ConstructConfigurationField(configControl);
                            return;
                        }
                    }
                }
                return;
            }            
            else if (nameingContainer is ConfigItemGlobal)
            {
                ConfigItemGlobal item = (nameingContainer as ConfigItemGlobal);
                this.m_listConfigItems.Add(item);
                configControl.ConfigItem = item;
                ConstructConfigurationField(configControl);
            }
        }

		public static ConfigFieldControl FindAssociatedLabel(ConfigFieldControl valueControl)
		{
			// Assumes the value control sits directly in a DataControlFieldCell inside a
			// GridViewRow. Any other parent makes this cast throw InvalidCastException.
			GridViewRow row = (GridViewRow)((DataControlFieldCell)valueControl.Parent).Parent;
			foreach (DataControlFieldCell cell in row.Cells)
			{
				foreach (Control childControl in cell.Controls)
				{
					if (childControl is ConfigFieldControl)
					{
						ConfigFieldControl labelControl = (ConfigFieldControl)childControl;

						// Only label-mode controls qualify, and their ConfigItem must be set
						// already. That happens in their own OnDataBindingDataCell, so a label not
						// yet bound in this row is not found.
						if (labelControl.DisplayType == ConfigurationFIeldDisplayTypeEnum.Label)
						{
							if (labelControl.ConfigItem == valueControl.ConfigItem)
							{
								return labelControl;
							}
						}
					}
				}
			}
			// With no label for the item in the row, ConstructDefaultValidators adds no validators
			// at all.
			return null;
		}

		private void ConstructBaseValidator(BaseValidator baseValidator, Control controlToValidate)
		{
			// The validator shows only "*". Messages start empty and are filled in later by
			// ConstructRequiredFieldValidator or by ValidatorCreated handlers.
			baseValidator.Text = "*";
			baseValidator.Display = ValidatorDisplay.Dynamic;
			baseValidator.ErrorMessage = "";
			baseValidator.ToolTip = "";
			baseValidator.ValidationGroup = ValidationGroup;
			// The exact-type comparison means only a plain Label is skipped, because a Label
			// cannot be a ControlToValidate. For every other main control, its ID, derived from
			// GetConfigItemID, becomes the target, resolved within the row's naming container.
			if (controlToValidate.GetType() != typeof(Label))
			{
				baseValidator.ControlToValidate = controlToValidate.ID;
			}
			baseValidator.CssClass = m_ControlFieldValidatorStyle_CssClass;
		}

		private Control ConstructCustomValidator(ConfigFieldControl configControl)
		{
			CustomValidator customValidator = new CustomValidator();
			// ValidateEmptyText makes server handlers run even when the input is empty.
			// CreateConfigurationFieldValidator and ValidatorCreated handlers attach their checks
			// to this validator.
			customValidator.ValidateEmptyText = true;

			ConstructBaseValidator(customValidator, configControl.MainControl);

			if (ValidatorCreated != null)
			{
				ValidatorCreated(this, new ConfigColumnControl.ValidatorCreatedEventargs(customValidator, configControl));
			}

			return customValidator;
		}

		private Control ConstructRequiredFieldValidator(ConfigFieldControl configControl)
		{
			// A Label main control cannot be the target of a required-field check, so a read-only
			// value falls back to a CustomValidator with no built-in rule.
			if (configControl.MainControl.GetType() == typeof(Label))
			{
				return ConstructCustomValidator(configControl);
			}
			else
			{
				GroupedFieldValidator groupedFieldValidator = new GroupedFieldValidator();

				ConstructBaseValidator(groupedFieldValidator.RequiredValidator, configControl.MainControl);
				// The message is StringTable.VALIDITY_REQUIRED with the trimmed Display of the
				// item filled in. It is used as both ErrorMessage and ToolTip of the grouped
				// validator.
				string message = string.Format(StringTable.VALIDITY_REQUIRED, configControl.ConfigItem.Display.Trim());
				groupedFieldValidator.ErrorMessage = message;
				groupedFieldValidator.ToolTip = message;
				// Client script is turned off, so the required check runs only during server-side
				// validation.
				groupedFieldValidator.RequiredValidator.EnableClientScript = false;

				if (ValidatorCreated != null)
				{
					// Handlers receive the inner RequiredValidator, not the GroupedFieldValidator
					// that is returned and placed on the page.
					ValidatorCreated(this, new ConfigColumnControl.ValidatorCreatedEventargs(groupedFieldValidator.RequiredValidator, configControl));
				}
				return groupedFieldValidator;
			}
		}

		/// <summary>
		/// Validators are rendered in the associated label's cell but registered on the value
		/// control. A mandatory, non-read-only item gets a required validator first, and every item
		/// then gets one general CustomValidator. Each constructor calls this only when it first
		/// creates its main control, so validators are never doubled on reuse.
		/// </summary>
		public void ConstructDefaultValidators(ConfigFieldControl configControl)
		{
			ConfigFieldControl labelControl = FindAssociatedLabel(configControl);

			if (labelControl != null)
			{
				if (configControl.Mandatory && configControl.DisplayType != ConfigurationFIeldDisplayTypeEnum.ReadonlyControl)
				{
					// A Label main control (a read-only item) gets a CustomValidator instead of a
					// grouped one, and that validator is registered itself.
					Control requiredFieldValidator = ConstructRequiredFieldValidator(configControl);
					labelControl.AddControl(requiredFieldValidator);
					// For a grouped validator the inner RequiredValidator is registered. For the
					// Label fallback the CustomValidator itself is registered.
					configControl.AddValidator((requiredFieldValidator as GroupedFieldValidator)?.RequiredValidator ?? (BaseValidator)requiredFieldValidator);
				}

				CustomValidator customValidator = (CustomValidator)ConstructCustomValidator(configControl);
				labelControl.AddControl(customValidator);
				configControl.AddGeneralValidator(customValidator);
			}
		}


		/// <summary>
		/// With a null ConfigItem, only ConfigurationFieldControlCreated is raised. args.Cancel
		/// starts as false, so any subscribed ConstructControl handler that does not set Cancel to
		/// true suppresses the default construction. The default path first copies this column's
		/// DisplayType onto the control, then builds a label or edit controls. ReadonlyControl goes
		/// through the same edit construction as EditControl.
		/// </summary>
		private void ConstructConfigurationField(ConfigFieldControl configurationFieldControl)
		{
            if (configurationFieldControl.ConfigItem != null)
			{
				bool bHandled = false;
				if (ConstructControl != null)
				{
                    ConstructControlEventArgs args = new ConstructControlEventArgs();
					args.Cancel = false;
					args.ConfigControl = configurationFieldControl;
					ConstructControl(this, args);
					if (!args.Cancel)
					{
						// Some EventHandler of this events has choosen to handle the construction
						// of the control on its own...
						bHandled = true;
					}
				}
				if (!bHandled)
				{
					// Default Behavior of this class follows:
					configurationFieldControl.DisplayType = this.m_displayType;
					// Constructs the control which layout is defined by the display-mode
					if (this.m_displayType == ConfigurationFIeldDisplayTypeEnum.Label)
					{
						ConstructDisplayControl(configurationFieldControl);
					}
					// ... the same for the edit-mode
					else if (this.m_displayType == ConfigurationFIeldDisplayTypeEnum.EditControl)
					{
						ConstructEditControl(configurationFieldControl);
					}
					else if (this.m_displayType == ConfigurationFIeldDisplayTypeEnum.ReadonlyControl)
					{
                        ConstructEditControl(configurationFieldControl);
                    }
				}
			}
			if (this.ConfigurationFieldControlCreated != null)
			{
				this.ConfigurationFieldControlCreated(this, new ConfigColumnControl.ConfigurationFieldControlCreatedEventArgs(configurationFieldControl));
			}
		}

		/// <summary>
		/// The branch order decides the control. The Slider show-format bit wins over every value
		/// type, so a Boolean item with that bit gets a slider. After that come Boolean (checkbox),
		/// Flags (flag popup), StringList or any item with a non-empty Values array (list popup),
		/// and the text box or read-only label for everything else.
		/// </summary>
		private void ConstructEditControl(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Slider) != 0)
			{
				ConstructSlider(configControl);
			}
			else if (configItem.ValueType == ConfigItemBase.ValueTypes.Boolean)
			{
				ConstructEditCheckBoxControl(configControl);
			}
			else if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
			{
				ConstructEditFlagControl(configControl);
			}
			else if (configItem.ValueType == ConfigItemBase.ValueTypes.StringList)
			{
				ConstructEditMultiValueControl(configControl);
			}
			else if ((configItem.Values != null) && (configItem.Values.Length > 0))
			{
				ConstructEditMultiValueControl(configControl);
			}
			else
			{
				ConstructEditDefaultControl(configControl);
			}
		}

		protected Label ConstructLabel()
		{
			// View state is off, so the text does not come back on postback. Every construction
			// pass sets it again.
			Label label = new Label();
			label.CssClass = m_ControlLabelStyle_CssClass;
            label.EnableViewState = false;

            return label;
		}

		#region ValueReadOnlyLabel
		/// <summary>
		/// Creates the read-only value label on first construction, with the column's ID scheme,
		/// optional resized width, the creating event and default validators. Later passes return
		/// the existing main control. Callers set Text themselves. If the existing main control is
		/// not a Label, the as-cast returns null.
		/// </summary>
		protected Label ConstructValueReadOnlyLabel(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			Label createdControl;
			if (configControl.MainControl == null)
			{
				createdControl = ConstructLabel();
				createdControl.ID = GetConfigItemID(configItem);
				if (ResizeInputControls)
				{
					createdControl.Width = GetWidth(this.m_columnWidth, LABELFIELD_WIDTH_DIFF);
				}
				this.OnMainConfigControlCreating(configControl, configItem, createdControl);
				configControl.AddMainControl(createdControl);

				ConstructDefaultValidators(configControl);
			}
			else
			{
				createdControl = configControl.MainControl as Label;
			}
			return createdControl;
		}
		#endregion
		/// <summary>
		/// Builds the caption label shown in label columns. Cutting to the pixel column width
		/// happens on every pass. Only on first construction can GetControlLabelText and
		/// GetControlLabelDescription handlers replace the text and description. The description
		/// becomes the tooltip, and an empty height-controller label is added ahead of the caption.
		/// Later passes update only the caption text.
		/// </summary>
		protected void ConstructDisplayControl(ConfigFieldControl configControl)
		{
			string textText;
			if (!string.IsNullOrEmpty(LabelAppendix))
			{
				textText = configControl.ConfigItem.Display.Trim() + LabelAppendix + " ";
			}
			else
			{
				textText= configControl.ConfigItem.Display + " ";
			}

			string cuttedText = null;
			if (ColumnWidth != Unit.Empty)
			{
				if (ColumnWidth.Type == UnitType.Pixel)
				{
					if (this.CutLongText)
					{
						// May shorten textText in place so it fits ColumnWidth.
						m_webDisplayTextMeasurer.CutText(ref textText, out cuttedText, this.ColumnWidth);
					}
				}
			}

			// Computed on every pass but applied only when the label is first created, as its
			// tooltip.
			string strDescription = ConfigItemBase.GetWebFormattedDescription(configControl.ConfigItem.DescriptionWithMarkup);

			Label control;
			if (configControl.MainControl == null)
			{
				control = ConstructLabel();
				if (GetControlLabelText != null)
				{
					ConfigColumnControl.GetControlLabelEventArgs args = new ConfigColumnControl.GetControlLabelEventArgs();
                    args.ConfigFieldControl = configControl;
                    GetControlLabelText(this, args);
					// When a handler leaves Cancel false, its Text replaces the whole caption,
					// including LabelAppendix and the trailing space, and it is not cut to width.
					if (!args.Cancel)
					{
						textText = args.Text;
					}
				}
				if (GetControlLabelDescription != null)
				{
					ConfigColumnControl.GetControlLabelEventArgs args = new ConfigColumnControl.GetControlLabelEventArgs();
                    args.ConfigFieldControl = configControl;
                    GetControlLabelDescription(this, args);
					if (!args.Cancel)
					{
						strDescription = ConfigItemBase.GetWebFormattedDescription(args.Text);
					}
				}
				control.ToolTip = strDescription;
				// The lang attribute carries the untrimmed Display text of the item. The tooltip
				// script registered in InitializeCell runs over the grid's elements on the client.
				control.Attributes.Add("lang", configControl.ConfigItem.Display);
				Label emptyLabel = new Label();
				emptyLabel.CssClass = this.CssClassHeightController;

				configControl.AddControl(emptyLabel);
				configControl.AddMainControl(control);
				string action = GetRequestParameter("action");

				configControl.MainControl = control;
			}
			else
			{
				control = configControl.MainControl as Label;
			}
			// Runs on both paths, so ClearControlValues also refreshes the caption from the
			// current Display.
			control.Text = textText;
		}

        /// <summary>
        /// Gets the client-side identifier of a <see cref="ConfigItemGlobal"/>-item within a
        /// <see cref="GridView"/>.
        /// </summary>
        /// <param name="configItem">The underlying <see cref="ConfigItemGlobal"/>-item.</param>
        /// <returns>Client-side identifier of the <see cref="ConfigItemGlobal"/>-item</returns>
        public static string GetConfigItemID(ConfigItemGlobal configItem)
        {
            // Hashes the qualified id from GetConfigID and takes the absolute value, giving a
            // digits-only control ID. Two items with the same qualified id get the same ID, and a
            // GridViewRow is a naming container, so such IDs stay distinct across rows but not
            // within one row.
            return Math.Abs(ConfigColumnControl.GetConfigID(configItem).GetHashCode()).ToString();
        }

		/// <summary>
		/// Prefixes the item name according to the kind of parent. An item "Port" under a Component
		/// named "Mail" gives "Mail_Port". Under a list member the member Id is used, and under a
		/// ConfigurationList its parent component's name. Top-level items and unknown parent kinds
		/// give just the name.
		/// </summary>
		private static string GetConfigID(ConfigItemGlobal configitem)
		{
			if (configitem.Parent == null)
			{
				return configitem.Name;
			}
			else if (configitem.Parent is ConfigurationList.ConfigurationListMember)
			{
				return string.Format("{0}_{1}", (configitem.Parent as ConfigurationList.ConfigurationListMember).Id, configitem.Name);
			}
			else if (configitem.Parent is Component)
			{
				return string.Format("{0}_{1}", (configitem.Parent as Component).ComponentName, configitem.Name);
			}
			else if (configitem.Parent is ConfigurationList)
			{
				return string.Format("{0}_{1}", (configitem.Parent as ConfigurationList).ParentComponent.ComponentName, configitem.Name);
			}
			return configitem.Name;
		}

		private void OnPopulatingItem(PopupSelectionControl popupSelection, TreeListItem listItem, ConfigItemGlobal configItem)
		{
			// Raised before the item is added to the popup's Items, so handlers can still change
			// its text, value, image or state.
			if (PopulatingItem != null)
			{
				ConfigColumnControl.PopulatingItemEventArgs args = new ConfigColumnControl.PopulatingItemEventArgs(popupSelection, listItem, configItem);
				PopulatingItem(this, args);
			}
		}

		private ConfigurationFieldControlCreatingEventArgs OnMainConfigControlCreating(ConfigFieldControl configControl, ConfigItemGlobal configItem, Control mainControlCreating)
		{
			// The arguments are built even with no subscribers, so callers can always read
			// MainControlCreating. Without handlers it still holds the control passed in.
			ConfigColumnControl.ConfigurationFieldControlCreatingEventArgs args = new ConfigColumnControl.ConfigurationFieldControlCreatingEventArgs(configControl, configItem, mainControlCreating, GridViewControl as Evtaria.Web.UI.Controls.DataGrid.DataGrid);
			if (ConfigurationFieldControlCreating != null)
			{
				ConfigurationFieldControlCreating(this, args);
			}
			return args;
		}

        #region EditCheckBoxControl

		/// <summary>
		/// Creates the checkbox once and disables it for read-only controls. On every pass it is
		/// checked only when Value is exactly "1". Any other value, including "true", leaves it
		/// unchecked.
		/// </summary>
		private void ConstructEditCheckBoxControl(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

            CheckBox checkBox;
			if (configControl.MainControl == null)
			{
				checkBox = new CheckBox();
				checkBox.Enabled = !configControl.Readonly;
				checkBox.Text = "";
				if (this.InputControlStylingEnabled)
				{
					checkBox.CssClass = m_ControlCheckBoxStyle_CssClass;
				}
				checkBox.ID = GetConfigItemID(configItem);

                OnMainConfigControlCreating(configControl, configItem, checkBox);
                configControl.AddMainControl(checkBox);
			}
			else
			{
                checkBox = configControl.MainControl as CheckBox;
			}
            checkBox.Checked = ((configItem.Value == "1") ? true : false);
        }
        #endregion

        #region EditFlagControl
        /// <summary>
        /// On reuse, the existing popup's text and selection are cleared and its items are only
        /// looked up, never added again. On first construction the popup uses
        /// SkinIDPopupSelectionControlChecked when set and the normal popup skin otherwise. A
        /// reused main control that is not a popup ends the method with nothing updated.
        /// </summary>
        private void ConstructEditFlagControl(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			PopupSelectionControl popupSelectionControl = null;
			bool bCreateChildItems;
			if (configControl.MainControl != null)
			{
				if (configControl.MainControl is PopupSelectionControl)
				{
					popupSelectionControl = configControl.MainControl as PopupSelectionControl;
					popupSelectionControl.ClearTextBoxAndSelectedValue(true);
				}
				bCreateChildItems = false;
			}
			else
			{
				string strSkinID = m_strSkinIDPopupSelectionControl;
				if (!String.IsNullOrEmpty(SkinIDPopupSelectionControlChecked))
				{
					strSkinID = SkinIDPopupSelectionControlChecked;
				}
				popupSelectionControl = NewPopupSelectionControl(configControl, configItem, strSkinID);
				bCreateChildItems = true;

				OnMainConfigControlCreating(configControl, configItem, popupSelectionControl);
				configControl.AddMainControl(popupSelectionControl);
				ConstructDefaultValidators(configControl);
			}

			if (popupSelectionControl == null)
			{
				return;
			}

			int iConfigValue = 0;
			// A non-numeric or empty value counts as 0, so every option is shown unselected.
			if (!Int32.TryParse(configItem.Value, out iConfigValue))
			{
				iConfigValue = 0;
			}
			foreach (string strValueAndInfo in configItem.Values)
			{
				string strInfo = null;
				// The info text is taken from a split on a single '-', while the value comes from
				// GetQualifiedConfigValue's " - " split. For "4 - Write", strInfo is " Write" and
				// the value is "4". Entries without info text or with a non-numeric value are
				// skipped.
				string[] strValueAndInfoArray = strValueAndInfo.Split('-');
				if ((strValueAndInfoArray != null) && (strValueAndInfoArray.Length > 1))
				{
					strInfo = strValueAndInfoArray[1];
				}
				string strConfigValue = GetQualifiedConfigValue(configItem, strValueAndInfo);
				strConfigValue = strConfigValue.Trim();
				if (strConfigValue != String.Empty)
				{
					if (!String.IsNullOrEmpty(strInfo))
					{
						int iValue = 0;
						if (Int32.TryParse(strConfigValue, out iValue))
						{
							TreeListItem item;
							if (bCreateChildItems)
							{
								item = new TreeListItem(strInfo, strConfigValue, true);
                                item.CanCheck = true;
								popupSelectionControl.Items.Add(item);
							}
							else
							{
								item = popupSelectionControl.FindItem(strConfigValue);
							}
							if (item != null)
							{
								// An option is selected when all of its bits are set in the stored
								// value. With value 5, option 4 gives 5 & 4 = 4 and is selected,
								// while option 2 gives 0 and is not. Option 0 always counts as
								// selected.
								item.Selected = ((iConfigValue & iValue) == iValue);
							}
						}
					}
				}
			}
		}
		#endregion

		#region EditDefaultControl
		/// <summary>
		/// Read-only controls get a value label. A password shows the blank-password display text,
		/// and any other item shows its value through HttpFormHelper.GetDisplayValue. Editable
		/// controls get a TextBox on first construction, with password mode, the ReadOnly
		/// show-format bit as disabled, MaxLength, optional width and CSS. Validators are added
		/// only then. Later passes reuse the text box and only refresh its value.
		/// </summary>
		private void ConstructEditDefaultControl(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			if (configControl.Readonly)
			{
				Label valueReadOnlyLabel = ConstructValueReadOnlyLabel(configControl);
				if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
				{
					valueReadOnlyLabel.Text = Web.Helpers.PasswordHelper.BlankPasswordDisplay;
				}
				else
				{
                    valueReadOnlyLabel.Text = Web.Http.HttpFormHelper.GetDisplayValue(configItem.Value);
				}
			}
			else
			{

				TextBox textBox;
				if (configControl.MainControl == null)
				{
					textBox = new TextBox();
					if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
					{
						textBox.TextMode = TextBoxMode.Password;
					}

					textBox.Enabled = ((configItem.ShowFormat & WebShowFormat.ShowFormats.ReadOnly) == 0);
					textBox.ID = GetConfigItemID(configItem);

					// Maxlength 0 or below means the item sets no limit, so the column's
					// MaxTextBoxLength applies.
					if (configItem.Maxlength <= 0)
					{
						textBox.MaxLength = this.MaxTextBoxLength;
					}
					else
					{
						textBox.MaxLength = configItem.Maxlength;
					}
					if (ResizeInputControls)
					{
						textBox.Style.Add(HtmlTextWriterStyle.Width, GetWidth(this.m_columnWidth, TEXTFIELD_WIDTH_DIFF).ToString());
					}
					if (this.InputControlStylingEnabled)
					{
						textBox.CssClass = m_ControlTextboxStyle_CssClass;
					}
					ConfigurationFieldControlCreatingEventArgs eventArgsTypeConfigItemCreating = OnMainConfigControlCreating(configControl, configItem, textBox);
					// The control added is whatever the ConfigurationFieldControlCreating handlers
					// left in MainControlCreating, which may not be the TextBox built above.
					configControl.AddMainControl(eventArgsTypeConfigItemCreating.MainControlCreating);
					ConstructDefaultValidators(configControl);
				}
				else
				{
					if (!(configControl.MainControl is TextBox))
					{
						// A main control that a handler replaced with some other type is not
						// updated on later passes.
						return;
					}
					textBox = configControl.MainControl as TextBox;
				}

				// A child item, or an unsaved modified item, renders the blank-password
				// placeholder as its value attribute. Otherwise the attribute is empty.
				// ExtractValuesFromCell treats the placeholder as "unchanged" for the same
				// items.
				if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
				{
					if (configItem.Parent != null)
					{
						SetAttribute(textBox, "value", Web.Helpers.PasswordHelper.BlankPassword);
					}
					else if (configItem.Modified)
					{
						SetAttribute(textBox, "value", Web.Helpers.PasswordHelper.BlankPassword);
					}
					else
					{
						SetAttribute(textBox, "value", "");
					}
					// In Password mode ASP.NET does not render Text into the value attribute, so
					// the explicit attribute set above controls what the browser shows. Text still
					// carries the stored value on the server side.
					textBox.Text = configItem.Value;
				}
				else
				{
					textBox.Text = configItem.Value;
				}
			}
		}
		#endregion

		#region Slider
		/// <summary>
		/// Read-only controls show the raw value in a label. Otherwise a slider is created once,
		/// with SkinIDSlider if set and minimum and maximum copied only when both bounds differ
		/// from the int extremes. Steps defaults to MaxValue + 1, so MaxValue 10 gives 11 steps,
		/// one for each value from 0 to 10. Value and SliderValue are set from the item on every
		/// pass.
		/// </summary>
		private void ConstructSlider(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			if (configControl.Readonly)
			{
				ConstructValueReadOnlyLabel(configControl).Text = configItem.Value;
			}
			else
			{

				SliderControl slider = null;
				if (configControl.MainControl != null)
				{
                    if (configControl.MainControl is SliderControl)
                    {
                        slider = configControl.MainControl as SliderControl;
                    }
				}
				else
				{
                    slider = new SliderControl();
					slider.ID = GetConfigItemID(configItem);

					if (!String.IsNullOrEmpty(this.SkinIDSlider))
					{
						slider.SkinID = this.SkinIDSlider;
					}

					if ((configItem.MinValue != Int32.MinValue) && (configItem.MaxValue != Int32.MaxValue))
					{
						slider.Minimum = configItem.MinValue;
						slider.Maximum = configItem.MaxValue;
					}
					slider.Steps = configItem.Steps.HasValue ? configItem.Steps.Value : (int)configItem.MaxValue + 1;

					OnMainConfigControlCreating(configControl, configItem, slider);
					configControl.AddMainControl(slider);
					ConstructDefaultValidators(configControl);
				}

				slider.Value = configItem.Value;
				slider.SliderValue = configItem.Value;
			}
        }
        #endregion

        #region EditMultiValueControl
		/// <summary>
		/// Builds list controls for items with predefined values, or for time-zone lists. The empty
		/// entry, list entries and any synthetic current-value entry are all added only while the
		/// popup is first created. Reuse passes only find existing items and reset the selection.
		/// The selected value follows the OnlyValuesFromListAreAllowed rule worked out near the
		/// end.
		/// </summary>
		private void ConstructEditMultiValueControl(ConfigFieldControl configControl)
		{
			ConfigItemGlobal configItem = configControl.ConfigItem;

			if (configControl.Readonly)
			{
				Label valueReadOnlyLabel = ConstructValueReadOnlyLabel(configControl);
				string value = configItem.Value;

				// The read-only label shows the full list entry whose qualified value equals the
				// stored value. With Values "1 - Low" and "2 - High", where the value comes first,
				// the value "2" displays as "2 - High". With no match, the raw value is shown.
				foreach (string strConfigValueAndInfo in configItem.Values)
				{
					if (GetQualifiedConfigValue(configItem, strConfigValueAndInfo).Equals(configItem.Value))
					{
						value = strConfigValueAndInfo;
						break;
					}
				}

				valueReadOnlyLabel.Text = value;
			}
			else
			{
				PopupSelectionControl popupSelectionControl = null;
				bool bCreateChildItems;
				if (configControl.MainControl != null)
				{
                    if (configControl.MainControl is PopupSelectionControl)
                    {
                        popupSelectionControl = configControl.MainControl as PopupSelectionControl;
                        popupSelectionControl.ClearTextBoxAndSelectedValue(true);
                    }
					bCreateChildItems = false;
				}
				else
				{
                    popupSelectionControl = NewPopupSelectionControl(configControl, configItem, m_strSkinIDPopupSelectionControl);
					bCreateChildItems = true;

					OnMainConfigControlCreating(configControl, configItem, popupSelectionControl);
					configControl.AddMainControl(popupSelectionControl);
					ConstructDefaultValidators(configControl);
				}

				List<string> addedItems = new List<string>();

				// An empty first entry is offered when the item has no value yet or is not
				// mandatory, so the user can pick nothing. It goes through PopulatingItem like any
				// other entry.
				if (configItem.Value == String.Empty ||
					((configItem.ShowFormat & WebShowFormat.ShowFormats.Mandatory) == 0))
				{
					if (bCreateChildItems)
					{
						TreeListItem item = new TreeListItem();
                        this.OnPopulatingItem(popupSelectionControl, item, configItem);
                        popupSelectionControl.Items.Add(item);
					}
				}

                bool bTimeZonesAdded = false;

                #region Predefined predefined time-zones
                if (configItem.ValueType == ConfigItemBase.ValueTypes.StringList)
                {
                    // A StringList item with no predefined values is filled with the system time
                    // zones instead, ordered by base UTC offset and then by display name. Ids are
                    // stored and display names shown. The Values loop below is then skipped.
                    if (configItem.Values == null || configItem.Values.Length == 0)
                    {
                        var systemTimeZones = new List<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones()).OrderBy(t => t.BaseUtcOffset).ThenBy(t => t.DisplayName);

                        foreach (TimeZoneInfo systemTimeZone in systemTimeZones)
                        {
                            string strValue = systemTimeZone.Id;
                            string strText = systemTimeZone.DisplayName;

                            if (this.AddListItem != null)
                            {
                                AddListItemEventargs args = new AddListItemEventargs(configItem, strValue, strText);

                                this.AddListItem(this, args);

                                if (args.Cancel)
                                {
                                    continue;
                                }
                            }

                            TreeListItem item = null;
                            if (bCreateChildItems)
                            {
                                item = new TreeListItem(strText, strValue);
                                #region Find the image for the time-zone from the ConfigItemInfos
                                if (this.ConfigItemInfos != null && this.ConfigItemInfos.ContainsKey(configItem.Name))
                                {
                                    List<ConfigFieldValue> configFieldValues = this.ConfigItemInfos[configItem.Name];

                                    if (configFieldValues != null)
                                    {
                                        bool bExcludeTimeZone = false;
                                        foreach (ConfigFieldValue configFieldValue in configFieldValues)
                                        {
                                            if (configFieldValue.Value.Equals(strValue))
                                            {
                                                if (!string.IsNullOrEmpty(configFieldValue.ImageUrl))
                                                {
                                                    item.ImageUrl = configFieldValue.ImageUrl;
                                                }
                                                bExcludeTimeZone = true;
                                                break;
                                            }
                                        }
                                        // With an allow-list present for this item, a zone missing
                                        // from it is skipped before it is recorded as offered.
                                        if (!bExcludeTimeZone)
                                        {
                                            // Seems to be an time-zone that was "unslected" in the corresponding
                                            // page handler
                                            continue;
                                        }
                                    }
                                }
                                #endregion

                                if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
                                {
                                    item.CanCheck = true;
                                }
                                this.OnPopulatingItem(popupSelectionControl, item, configItem);
                                popupSelectionControl.Items.Add(item);
                            }
                            else
                            {
                                foreach (TreeListItem treeListItem in popupSelectionControl.Items)
                                {
                                    if (treeListItem.Value.Equals(strValue))
                                    {
                                        item = treeListItem;
                                        break;
                                    }
                                }
                            }
                            // Each offered value is recorded so the selection step can tell
                            // whether the stored value is in the list.
                            addedItems.Add(strValue);
                        }
                        bTimeZonesAdded = true;
                    }
                }
                #endregion

                if (!bTimeZonesAdded)
                {
                    foreach (string strValueAndInfo in configItem.Values)
                    {
                        // GetQualifiedConfigValue extracts the stored value from entries such as
                        // "1 - Low". Entries that reduce to an empty string after trimming are
                        // skipped before AddListItem is raised.
                        string strConfigValue = GetQualifiedConfigValue(configItem, strValueAndInfo);
                        strConfigValue = strConfigValue.Trim();
                        if (strConfigValue != String.Empty)
                        {
                            TreeListItem item;

                            if (AddListItem != null)
                            {
                                AddListItemEventargs args = new AddListItemEventargs(configItem, strConfigValue, strValueAndInfo);

                                AddListItem(this, args);
                                if (args.Cancel)
                                {
                                    // The handler may have force us not to add this value itself!
                                    continue;
                                }
                            }

                            item = null;
                            if (bCreateChildItems)
                            {
                                // The whole entry is the item's text and the qualified value is
                                // its value, so "1 - Low" shows as "1 - Low" and stores "1".
                                item = new TreeListItem(strValueAndInfo, strConfigValue);

                                #region Find the image for the time-zone from the ConfigItemInfos
                                if (this.ConfigItemInfos != null && this.ConfigItemInfos.ContainsKey(configItem.Name))
                                {
                                    List<ConfigFieldValue> configFieldValues = this.ConfigItemInfos[configItem.Name];

                                    if (configFieldValues != null)
                                    {
                                        bool bExcludeTimeZone = false;
                                        foreach (ConfigFieldValue configFieldValue in configFieldValues)
                                        {
                                            if (configFieldValue.Value.Equals(strConfigValue))
                                            {
                                                if (!string.IsNullOrEmpty(configFieldValue.ImageUrl))
                                                {
                                                    item.ImageUrl = configFieldValue.ImageUrl;
                                                }
                                                bExcludeTimeZone = true;
                                                break;
                                            }
                                        }
                                        if (!bExcludeTimeZone)
                                        {
                                            // Seems to be an time-zone that was "unslected" in the corresponding
                                            // page handler
                                            continue;
                                        }
                                    }
                                }
                                #endregion

                                if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
                                {
                                    item.CanCheck = true;
                                }
                                this.OnPopulatingItem(popupSelectionControl, item, configItem);
                                popupSelectionControl.Items.Add(item);
                            }
                            else
                            {
                                foreach (TreeListItem treeListItem in popupSelectionControl.Items)
                                {
                                    if (treeListItem.Value.Equals(strConfigValue))
                                    {
                                        item = treeListItem;
                                        break;
                                    }
                                }
                            }

                            if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
                            {
                                try
                                {
                                    int iValue = Convert.ToInt32(strConfigValue);
                                    int iConfigValue = Convert.ToInt32(configItem.Value);
                                    if (item != null)
                                    {
                                        item.Selected = ((iConfigValue & iValue) == iValue);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            addedItems.Add(strConfigValue);
                        }
                    }
                }

                if (configItem.ValueType != ConfigItemBase.ValueTypes.Flags)
                {
                    // When free input is allowed and the stored value is not among the offered
                    // values, the item's DefaultValue is selected instead. When only list values
                    // are allowed, or the value was offered, the stored value is selected.
                    if ((configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) == 0 &&
                        !addedItems.Contains(configItem.Value))
                    {
						// Try to use the predefined default value
						// If this one is empty the popup-selection will
						// provide a default value: 
						// The first choice within its pre-added list
						popupSelectionControl.SelectedValue = configItem.DefaultValue;
                    }
                    else
                    {
                        popupSelectionControl.SelectedValue = configItem.Value;
                    }

                    // When only list values are allowed and the popup did not take the stored
                    // value, for example "9" removed by a handler or by ConfigItemInfos, an entry
                    // with text and value "9" is appended and selected so the stored value stays
                    // visible. On reuse passes the popup is cleared and the entry already exists,
                    // so it is not appended again.
                    if ((popupSelectionControl.SelectedValue != configItem.Value) && ((configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) == WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed))
                    {
                        // The current value may not have been added, because of whatever reason.
                        // However if only list-values are allowed this situation produces a "Non-existent value"-error-message:
                        TreeListItem item = new TreeListItem(configItem.Value, configItem.Value);
                        this.OnPopulatingItem(popupSelectionControl, item, configItem);
                        popupSelectionControl.Items.Add(item);
                        popupSelectionControl.SelectedValue = configItem.Value;
                    }
                    #region Optimized code to handle the popup selection control within first-time requests
                    if (!bCreateChildItems)
                    {
                        // On reuse passes the existing popup rebuilds its item child controls
                        // after the selection change above.
                        popupSelectionControl.RecreateItemChildControls();
                    }
                    #endregion
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates the popup used by list and flag items. The mode is DropDownList when only list values
        /// are allowed and Combo otherwise, and checkboxes are enabled only for Flag items.
        /// </summary>
        private PopupSelectionControl NewPopupSelectionControl(ConfigFieldControl configControl, ConfigItemGlobal configItem, string strSkinID)
        {
            PopupSelection.PopupSelectionControl myPopupSelectionControl = new PopupSelection.PopupSelectionControl();

            // False during the first data-source binding and true from the second one on, as
            // counted by gridView_DataBinding.
            myPopupSelectionControl.InitialLoad = this.DataBoundCount > 1;

            // PopupSelectionControl may have EnableViewState = false
            // since there are reqest each time the Items-collection is filled
            myPopupSelectionControl.EnableViewState = false;

            if (ColumnWidth != Unit.Empty)
            {
                // Only a set ColumnWidth is passed on. Unit.Empty leaves the popup at its own
                // default width.
                myPopupSelectionControl.ControlWidth = ColumnWidth;
            }
            myPopupSelectionControl.SkinID = strSkinID;
            if ((configItem.ShowFormat & WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed) == WebShowFormat.ShowFormats.OnlyValuesFromListAreAllowed)
            {
                myPopupSelectionControl.ControlMode = PopupSelection.PopupSelectionControl.ControlModes.DropDownList;
            }
            else
            {
                myPopupSelectionControl.ControlMode = PopupSelection.PopupSelectionControl.ControlModes.ComboBox;
            }
            if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
            {
                myPopupSelectionControl.CheckboxesEnabled = true;
            }

            // Uses the same hashed ID as every other main control, so validators built by
            // ConstructBaseValidator can target it.
            myPopupSelectionControl.ID = GetConfigItemID(configItem);
            myPopupSelectionControl.Enabled = !configControl.Readonly;
            if (ResizeInputControls)
            {
                myPopupSelectionControl.Style.Add(HtmlTextWriterStyle.Width, GetWidth(this.m_columnWidth, SELECTBOX_WIDTH_DIFF).ToString());
            }
            if (this.MaxTextSelectedLength > 0)
            {
                myPopupSelectionControl.MaxTextSelectedLength = this.MaxTextSelectedLength;
            }

            return myPopupSelectionControl;
        }

		protected void SetAttribute(System.Web.UI.WebControls.WebControl control, string strAttributeName, string strValue)
		{
			// Overwrites an existing attribute and adds a missing one, so the control ends with
			// exactly one value for the name.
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
		/// Decides whether list entries are written "value - info" or "info - value". It returns
		/// false as soon as the part after the first " - " of some entry equals the default value,
		/// meaning values come second. With entries "Low - 1" and "High - 2" and default "1", the
		/// result is false. Entries without " - " are ignored, and no match returns true.
		/// </summary>
		protected bool IsValueOnFirstPosition(string[] astrValuesAndInfos, string strDefaultValue)
		{
			strDefaultValue.Trim();
			foreach (string strValueTemp in astrValuesAndInfos)
			{
				if (strValueTemp.IndexOf(" - ") >= 0)
				{
					if (strValueTemp.Split(new string[] { " - " }, StringSplitOptions.None)[1] == strDefaultValue)
					{
						return false;
					}
				}
			}
			return true;
		}

		protected string GetQualifiedConfigValue(ConfigItemGlobal configItem, string strValueAndInfo)
		{
			// With all ShowAll bits set, the entry is stored exactly as written, including any " -
			// info" part.
			if ((configItem.ShowFormat & WebShowFormat.ShowFormats.ShowAll) == WebShowFormat.ShowFormats.ShowAll)
			{
				return strValueAndInfo; //information is not formatted
			}

			string strConfigValue;
			bool bValueOnFirstPosition = IsValueOnFirstPosition(configItem.Values, configItem.DefaultValue);
			string[] aValueWithInfo = strValueAndInfo.Split(new string[] { " - " }, StringSplitOptions.None);
			// An entry without " - " is its own value. For "1 - Low" with values first the result
			// is "1". For "Low - 1" with the default found in second position it is also "1". The
			// layout check runs again for every entry, over all of the item's Values.
			if (bValueOnFirstPosition || (aValueWithInfo.Length < 2))
			{
				strConfigValue = aValueWithInfo[0];
			}
			else
			{
				strConfigValue = aValueWithInfo[1];
			}
			return strConfigValue;
		}

		protected override DataControlField CreateField()
		{
			// DataControlField.CloneField creates the copy through this method, so copies of this
			// column are ConfigurationField instances.
			return new ConfigurationField();
		}

		protected string ConvertToFlags(string strValue)
		{
			// Splits a comma list and drops empty parts before ORing. "1,4,,8" gives "13".
			string[] values = strValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			return ConvertToFlags(values);
		}

		protected string ConvertToFlags(string[] astrValues)
		{
			// ORs the integer values. Entries that are not numeric are skipped through the
			// FormatException catch. {"1", "x", "4"} gives "5", and an empty array gives "0".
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

		protected string ConvertToOrderedList(string strStringList)
		{
			// Turns commas into semicolons and adds a trailing one. "a,b" becomes "a;b;" and an
			// empty string becomes ";".
			return strStringList.Replace(",", ";") + ";";
		}

		public static void ClearDataGridFields(IEnumerable dataGrids)
		{
			// Every element must be the project DataGrid, or the foreach cast throws
			// InvalidCastException. In each grid, every ConfigurationField column rebuilds its
			// controls' displayed values.
			foreach (Evtaria.Web.UI.Controls.DataGrid.DataGrid dataGrid in dataGrids)
			{
				foreach (System.Web.UI.WebControls.DataControlField dataControlField in dataGrid.Columns)
				{
					if (dataControlField is ConfigurationField)
					{
						(dataControlField as ConfigurationField).ClearControlValues();
					}
				}
			}
		}

		public static void CreateConfigurationFieldValidator(ConfigFieldControl fieldControl, ConfigurationField configField, CustomValidator customValidator, params string[] configItemNames)
		{
			// Validation happens only when the validator fires on the server. If the field's item
			// name matches one of configItemNames, case-insensitively, and its main control is a
			// TextBox, CharacterValidationHelper sets IsValid and the returned message becomes
			// ErrorMessage and ToolTip. Otherwise IsValid is left unchanged. Every call adds
			// another handler to the same validator.
			customValidator.ServerValidate += delegate (object senderObject, ServerValidateEventArgs validateArgs)
			{
				ConfigFieldControl label = FindAssociatedLabel(fieldControl);

				string strMessage = null;
				foreach (string strConfigItemName in configItemNames)
				{
					if (fieldControl.ConfigItem.Name.Equals(strConfigItemName, StringComparison.InvariantCultureIgnoreCase))
					{
						TextBox textBox = fieldControl.MainControl as TextBox;

						if (textBox != null)
						{
							validateArgs.IsValid = CharacterValidationHelper.DoValidation(textBox.Text, fieldControl.ConfigItem.Display, out strMessage);
							customValidator.ErrorMessage = strMessage;
							customValidator.ToolTip = strMessage;
						}
					}
				}
			};
		}

		#region OVERRIDE Initialize
		/// <summary>
		/// Remembers the parent GridView and subscribes its DataBinding and DataBound once per
		/// instance. The stored delegates keep a repeated Initialize call from subscribing again.
		/// Any other control type skips the hooks and goes straight to the base implementation.
		/// </summary>
		public override bool Initialize(bool sortingEnabled, Control control)
		{
			if(control != null && control is GridView)
			{
				this.m_gridViewParent = control as GridView;

				if (this.m_dataBinding == null)
				{
					this.m_dataBinding = new System.EventHandler(gridView_DataBinding);
					this.m_gridViewParent.DataBinding += this.m_dataBinding;
				}
				if (this.m_dataBound == null)
				{
					this.m_dataBound = new System.EventHandler(gridView_DataBound);
					this.m_gridViewParent.DataBound += this.m_dataBound;
				}
			}
			return base.Initialize(sortingEnabled, control);
		}
		#endregion OVERRIDE Initialize

		private EventHandler m_dataBinding = null;
		private EventHandler m_dataBound = null;
		private GridView m_gridViewParent = null;

		private void gridView_DataBinding(object sender, EventArgs e)
		{
			// Bindings through a DataSourceID, where DataSource is null, are not counted, so
			// InitialLoad on popups stays false for them.
			if (this.m_gridViewParent.DataSource != null)
			{
                this.DataBoundCount++;
            }
		}

        private void gridView_DataBound(object sender, EventArgs e)
        {
		}

        public delegate void AddListItemDelegate(object sender, AddListItemEventargs e);

        public delegate void SetDefaultListValueDelegate(object sender, SetDefaultListValueEventArgs e);

        /// <summary>
        /// These three delegates type the sender as ConfigColumnControl, while the others use
        /// object.
        /// </summary>
        public delegate void ConstructControlDelegate(ConfigColumnControl sender, ConstructControlEventArgs args);

		public delegate void GetControlValueDelegate(ConfigColumnControl sender, ConfigColumnControl.GetControlValueEventArgs args);

		public delegate void GetControlLabelDelegate(ConfigColumnControl sender, ConfigColumnControl.GetControlLabelEventArgs args);

		public delegate void ValidatorCreatedDelegate(object sender, ValidatorCreatedEventargs eventArgs);

		public delegate void ConfigurationFieldControlCreatedDelegate(object sender, ConfigurationFieldControlCreatedEventArgs e);

        public delegate void ConfigurationFieldControlCreatingDelegate(object sender, ConfigurationFieldControlCreatingEventArgs e);

        public delegate void PopulatingItemDelegate(object sender, ConfigColumnControl.PopulatingItemEventArgs e);

        /// <summary>
        /// Passed to PopulatingItem for every list entry added: the empty entry, each predefined or
        /// time-zone value, and the synthetic current-value entry. It carries the popup, the item
        /// about to be added and the config item.
        /// </summary>
        public class PopulatingItemEventArgs : EventArgs
        {
            public ConfigItemGlobal ConfigItem { get; private set; }

            public TreeListItem ListItem { get; private set; }

            public PopupSelectionControl PopupSelection { get; private set; }

            public PopulatingItemEventArgs(PopupSelectionControl popupSelection, TreeListItem listItem, ConfigItemGlobal configItem)
            {
                this.PopupSelection = popupSelection;
                this.ListItem = listItem;
                this.ConfigItem = configItem;
            }
        }
	}
}
