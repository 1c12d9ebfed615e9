/*
 * Renders an editable tree of XSL filter conditions as an ASP.NET composite control, and lets the
 * user add, group by AND or OR, ungroup and delete conditions through postbacks. Provider, event
 * type, conditions string and the XslConditionsBuilder itself are kept through a State wrapper
 * over ViewState. CreateChildControls creates or parses the builder when none is stored, then
 * walks its root group recursively into nested tables, registering each drawn condition and
 * visible group in two dictionaries keyed by the XSL objects. Selection lives client-side in
 * hidden fields holding "1"; the Selected* properties read those back and cache them, the click
 * handlers change the builder, and RecreateChildControls redraws the tree. RenderControl syncs
 * hidden fields and CSS classes just before output, and a condition link raises ParameterSelected
 * so the host page can edit that condition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Policies;
using Resources;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Controls;
using Resources;
using Evtaria.Xml.Xsl;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// 
    /// </summary>
	[DefaultProperty("Text"), 
	ToolboxData("<{0}:TableTitleControl runat=server></{0}:TableTitleControl>")] 
	public class ConditionControl : CompositeControl
	{
		public enum DataSelectionActions
		{
			SelectConditionPart1,
			SelectConditionType
		}

		public enum Actions
		{
			ConditionAdd,
			ConditionGroupAnd,
			ConditionGroupOr,
			ConditionsRemove,
			ConditionsChangeType,
			ConditionsUngroup
		}

		#region Attributes 

		/// <summary>
		/// Set when TableTitleText is assigned; OnPreRender then rebuilds the child controls if
		/// they already exist, so a title set late in the request still reaches the
		/// TableTitleControl.
		/// </summary>
		private bool m_bControlChanged = false;
        
		// selected Conditions and ConditionGroup lists
		private List<ConditionItemGroup>	m_selectedConditionGroups = null;
		/// <summary>
		/// Per-request selection caches, each filled on its first read and reused after that.
		/// CreateChildControls does not reset them, so later reads in the same request return the
		/// items first read, even after the dictionaries are rebuilt.
		/// </summary>
		private List<ConditionItem>			m_selectedConditions = null;
		private int[]						m_arrSelectedConditionIds = null;
		private List<ConditionItem>         m_allSelectedConditions = null;

		/// <summary>
		/// Created in the constructor over this control's ViewState. Every persisted property
		/// (enabled flag, builder, conditions string, service, provider and event type ids) is read
		/// and written through it.
		/// </summary>
		private State m_state;
		
		private string m_tableTitleText = null;
		private TableTitleControl m_tableTitle = null;
		private ExtendedTable m_tbConditions = null;
		private Control m_conditionsControl = null;

		public const string WEBPAGE_NAME_PROP = "WebPageRuleProperties";
		public const string WEBPAGE_NAME_DATA = "WebPageDataSelection";
		public const string CONTROL_NAME = "FilterControl";
		public const string WEBPAGE_NAME = "WebPageDataInput";
		public const string PROPERTY_APPENDIX = " ";
		public const string INDEXER_SEPARATOR = "_";
		public const string ID_TABLE_ALLCONDITIONS = "ConditionTable";
		private const string ID_CONDITION_ROW = "ConditionRow";
		private const string ID_LINK_CONDITION_PART1 = "ConditionPart1Link";
		private const string ID_LINK_CONDITION_PART2 = "ConditionPart2Link";
		private const string ID_LINK_CONDITION_TYPE = "ConditionTypeLink";
		private const string ID_MENU_CONDITIONS_ITEM_SELECTROWS = "ConditionsMenuSelRows";
		private const string ID_MENU_CONDITION_ITEM_SELECTROWS = "ConditionMenuItemSelRows";
		public const string ID_INPUT_CONDITION_PART1 = "ConditionPart1Input";
		public const string ID_INPUT_CONDITION_PART2 = "ConditionPart2Input";
		public const string ID_INPUT_CONDITION_TYPE = "ConditionTypeInput";
		private const string ID_MENU_MAIN = "menuConditions";
		private const string ID_MENU_SINGLE_CONDITION = "menuSingleCondition";
		private const string ID_MENU_CONDITIONS = "menuSingleConditions";
		#endregion

		#region Events
		/// <summary>
		/// 
		/// </summary>
		public event ConditionParameterSelectedDelegate ParameterSelected;
		#endregion
		
		#region Properties
        /// <summary>
        /// 
        /// </summary>
        public int CellPadding { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionsTable { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionsTableEmpty { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionsRow { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupWrapper { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupTable { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupCell { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupWrapperSelected { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupDeleteButton { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupCellText { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupCellDelete { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassGroupDeleteImageUrl { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string ActionHeaderControlSkinID { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassActionHeader { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassDeleteButtonCell { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassDeleteButton { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionTable { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionRow { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionCell { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionLinkCell { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionCellSelected { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionLink { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CssClassConditionLinkNotSet { get; set; }

        private string KEY_ENABLED = "ControlEnabled";

		/// <summary>
		/// 
		/// </summary>
		public bool ControlEnabled {
			// Reads true when nothing is stored. Setting it rebuilds existing children, because it
			// decides between links and labels, shows or hides delete buttons, enables the action
			// buttons and adds the "Disabled" link class suffix.
			get { return State.GetBool(KEY_ENABLED, true); }
			set { State.SetValue(KEY_ENABLED, value, true); if (ChildControlsCreated) RecreateChildControls(); }
		}

		/// <summary>
		/// 
		/// </summary>
		public override bool Enabled {
			// The base enabled state always reports true, and assignments are redirected to
			// ControlEnabled. Disabling therefore changes what the children render rather than the
			// WebControl's own enabled state.
			get { return true; }
			set { ControlEnabled = value; }
		}

		/// <summary>
		/// Maps each visible XslConditionGroup to its UI item. CreateChildControls replaces it with
		/// an empty dictionary and GetWebComponentAllConditions refills it, so after a rebuild it
		/// holds only groups of the current tree.
		/// </summary>
		private Dictionary<XslConditionGroup, ConditionItemGroup> m_dictConditionGroupItems = new Dictionary<XslConditionGroup, ConditionItemGroup>();

		/// <summary>
		/// 
		/// </summary>
		public Dictionary<XslConditionGroup, ConditionItemGroup> ConditionGroupItems { get { return m_dictConditionGroupItems; } }


		/// <summary>
		/// Selected condition groups (has to be injected in page)
		/// </summary>
		protected List<ConditionItemGroup> SelectedConditionGroups {
			// A group counts as selected when its hidden field already holds "1", or when the
			// posted form holds "1" under the field's UniqueID, the name the browser posts a
			// hidden input under. The result is computed once and cached.
			get {
				if (m_dictConditionGroupItems == null)
					return null;

				if (m_selectedConditionGroups == null)
					m_selectedConditionGroups = 
                        ( from c in m_dictConditionGroupItems.Values 
                            where c.SelectedField.Value == "1" || 
            				(this.Page != null && this.Page.Request.Form[c.SelectedField.UniqueID] != null && this.Page.Request.Form[c.SelectedField.UniqueID] == "1")
                          select c ).ToList();
					

				return m_selectedConditionGroups;
			}
		}

        private Dictionary<XslCondition, ConditionItem> m_dictConditionItems = new Dictionary<XslCondition, ConditionItem>();
        /// <summary>
        /// Gets the condition items (has to be injected in page).
        /// </summary>
        /// <value>The condition items.</value>
        public Dictionary<XslCondition, ConditionItem> ConditionItems { get { return m_dictConditionItems; } }


		/// <summary>
		/// Selected condition (has to be injected in page)
		/// </summary>
		protected List<ConditionItem> SelectedConditions {
			// Same rule as SelectedConditionGroups, applied to the hidden field of each registered
			// condition.
			get {
				if (m_dictConditionItems == null)
					return null;

				if (m_selectedConditions == null)
					m_selectedConditions = 
                        ( from c in m_dictConditionItems.Values 
                            where c.SelectedField.Value == "1" || 
                                (this.Page != null && this.Page.Request.Form[c.SelectedField.UniqueID] != null && this.Page.Request.Form[c.SelectedField.UniqueID] == "1")
                        select c ).ToList();

				return m_selectedConditions;
			}
		}


		/// <summary>
		/// Selected condition ids
		/// </summary>
		protected int[] SelectedConditionIds
		{
			get 
			{ 
				if (m_dictConditionItems == null)
					return null;

				if (m_arrSelectedConditionIds == null)
				{
					// Projects the cached selected conditions to their condition IDs. An empty
					// selection gives an empty array rather than null, so callers can test Length;
					// e.g. selected conditions with IDs 4 and 7 give { 4, 7 }.
					if (SelectedConditions.Count > 0)
						m_arrSelectedConditionIds = ( from c in SelectedConditions select c.Condition.ID ).ToArray();
					else
						m_arrSelectedConditionIds = new int[0];
				}

				return m_arrSelectedConditionIds; 
			}
		}

		/// <summary>
		/// 
		/// </summary>
		protected List<ConditionItem> AllSelectedConditions {
			get {
				if ((m_dictConditionItems == null) || (m_dictConditionGroupItems == null)) {
					return null;
                }
                // Union of the directly selected conditions and the conditions of every selected
                // group, with duplicates dropped. For example, A selected plus group G selected
                // with Items {A, B} gives [A, B]. A group's Items holds only conditions drawn
                // directly under it, so conditions inside a nested group are not picked up through
                // the outer group.
                if (m_allSelectedConditions == null) {
                    // add the selected conditions
                    List<ConditionItem> allSelectedConditions = new List<ConditionItem>(SelectedConditions);
                    // add the conditions in a selected group
                    foreach (ConditionItemGroup conditionItemGroup in SelectedConditionGroups)
                    {
                        foreach (ConditionItem conditionItem in conditionItemGroup.Items)
                        {
                            if (!allSelectedConditions.Contains(conditionItem))
                                allSelectedConditions.Add(conditionItem);
                        }
                    }
                    m_allSelectedConditions = allSelectedConditions;
				}
				return m_allSelectedConditions;
			}
		}

		private int m_iConditionDropDownIndex = 1000;

        protected Evtaria.Web.UI.State	State { get { return m_state; } }

		///
		///<summary>
		// always return TitleTitleText otherwise: DialogConditions in MessageFilterEditor.ascx couldn't set value.
		//</summary>
        public string TableTitleText { get { if (string.IsNullOrEmpty(m_tableTitleText)) m_tableTitleText = StringTable.RULE_PROPERTY_CONDITION; return m_tableTitleText; } set { m_tableTitleText = value; m_bControlChanged = true; } }
        
        private List<DDMenuControl> m_listMenuControls = new List<DDMenuControl>();

		/// <summary>
		/// 
		/// </summary>
		public string DeleteButtomImageUrl { get; set; }

		/// <summary>
		/// 
		/// </summary>
		private int m_iMessageOptions;

		/// <summary>
		/// 
		/// </summary>
		public int MessageOptions {
			get { return m_iMessageOptions; }
            // Kept only in a field, not in State, so it must be supplied again on each request. It
            // is read only when CreateChildControls parses XslConditionsString into a new builder.
            set { m_iMessageOptions = value; if (ChildControlsCreated) RecreateChildControls(); }
        }
        

        private const string CONDITIONS_BUILDER = "ConditionsBuilder";
		/// <summary>
		/// 
		/// </summary>
		public XslConditionsBuilder XslConditionsBuilder {
			// The builder that owns the condition tree. It is persisted through State, so the
			// edits the action handlers make on it carry over between postbacks.
			// CreateChildControls creates one only when this returns null.
			get { return State[CONDITIONS_BUILDER] as XslConditionsBuilder; }
			set { State[CONDITIONS_BUILDER] = value; }
		}

		private const string CONDITIONS = "Conditions";
		/// <summary>
		/// 
		/// </summary>
		public string XslConditionsString {
			// The raw conditions string, used only to parse a builder when none is stored. After a
			// builder exists, setting a new string does not replace it, so the displayed tree
			// stays unchanged.
			get { return State[CONDITIONS] as string; }
			set {
				SetConditions(value);
                if (ChildControlsCreated)
                    RecreateChildControls();
			} // recreate the controls
		}

		private const string SERVICE_ID = "ServiceID";
		/// <summary>
		/// 
		/// </summary>
		public string ServiceID {
			get { return State.GetString(SERVICE_ID); }
			// Stores the new id, copies it onto an existing builder and redraws the children.
			set { State.GetString(SERVICE_ID); State.SetValue(SERVICE_ID, value, null); if (XslConditionsBuilder != null) XslConditionsBuilder.ServiceID = value; if (ChildControlsCreated) RecreateChildControls(); }
		}

		private const string EVENT_PROVIDER_ID = "ProviderID";
		/// <summary>
		/// 
		/// </summary>
		public int EventProviderID {
			// -1 means no provider. SourceEventProvider then returns null, and CreateChildControls
			// draws no title or table.
			get { return State.GetInt(EVENT_PROVIDER_ID, -1); }
			set {
                // Stored first, so the following SourceEventProvider read already uses the new id.
                // An existing builder then gets that provider and the event type name of the
                // current EventTypeID, or null when that id is 0 or below.
                State.SetValue(EVENT_PROVIDER_ID, value, -1);
				if (XslConditionsBuilder != null) {
					var provider = this.SourceEventProvider;
					XslConditionsBuilder.Provider = provider;

					string eventTypeName = null;
					var eventTypeID = this.EventTypeID;
					if (eventTypeID > 0)
						eventTypeName = EventProviderDataManager.GetEventTypeName(eventTypeID);
					
					XslConditionsBuilder.Provider = provider;
					XslConditionsBuilder.EventTypeName = eventTypeName;
				}

				if (ChildControlsCreated)
                    RecreateChildControls();
			}
		}

		private const string EVENT_TYPE_ID = "EventTypeID";
		/// <summary>
		/// 
		/// </summary>
		public int EventTypeID {
			get { return State.GetInt(EVENT_TYPE_ID, -1); }
			set {
				// The builder is updated before the new id is stored, so the type name is looked
				// up from the incoming value instead of State. The provider comes from the stored
				// EventProviderID.
				if (XslConditionsBuilder != null) {
					var provider = this.SourceEventProvider;
					string eventTypeName = null;
					if (value > 0)
						eventTypeName = EventProviderDataManager.GetEventTypeName(value);
					
					XslConditionsBuilder.Provider = provider;
					XslConditionsBuilder.EventTypeName = eventTypeName;
				}

				State.SetValue(EVENT_TYPE_ID, value, -1);

				if (ChildControlsCreated)
                    RecreateChildControls();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string EventTypeName {
			get {
				var eventTypeID = EventTypeID;
				// Ids of 0 or below mean no event type and give null. Any other id is looked up
				// again on every read.
				if (eventTypeID <= 0)
					return null;
				return EventProviderDataManager.GetEventTypeName(eventTypeID);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string SourceEventProviderName { get { var provider = this.SourceEventProvider; return provider == null? null: provider.Name; } }

		/// <summary>
		/// 
		/// </summary>
		public EventProvider SourceEventProvider {
			get {
				// Looked up again on every access, and CreateChildControls reads it several times.
				// Any id other than -1 goes to the lookup.
				var eventProviderID = EventProviderID;
				if (eventProviderID != -1)
					return EventProviderManager.GetEventProviderByID(eventProviderID);
				return null;
			}
        }
        #endregion

		#region Con-/destructors
		/// <summary>
		/// 
		/// </summary>
		public ConditionControl() {
			m_state = new State(ViewState, this);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetConditionsString() {
            // Serialises the builder's current tree to an XSL string. Returns null while no
            // builder exists, for example before child creation when only the conditions string
            // has been set.
            if (XslConditionsBuilder != null)
				return XslConditionsBuilder.GetXslDocument().ToString();
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="conditions"></param>
		private void SetConditions(string conditions) {
			State[CONDITIONS] = conditions;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="iEventProviderID"></param>
		/// <param name="iMessageOptions"></param>
		/// <param name="strXslConditionsString"></param>
		public void SetConditionDetails(int iEventProviderID, int iMessageOptions, string strXslConditionsString) {
			// Writes the provider id straight into State, bypassing the EventProviderID setter, so
			// an existing builder keeps its previous Provider and EventTypeName. The conditions
			// string is used only if no builder is stored yet.
			State.SetValue(EVENT_PROVIDER_ID, iEventProviderID, -1);

			m_iMessageOptions = iMessageOptions;
			SetConditions(strXslConditionsString);

			if (ChildControlsCreated)
                RecreateChildControls();
		}
		#endregion
		
		#region Render
        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
		public override void RenderControl(HtmlTextWriter writer) {
			// Runs after the postback handlers. For each condition it adds the client onclick that
			// toggles selection, passing the hidden field's client ID and the selected and normal
			// classes. It then writes pending server-side deselections into the hidden field, and
			// picks the cell class from the field's value so the first paint matches the
			// selection.
			foreach (var cell in m_dictConditionItems.Values) {
				if (ControlEnabled)
					cell.Cell.Attributes.Add("onclick", string.Format("SelectConditionCell(this, '{0}', '{1}', '{2}', [], []);", cell.SelectedField.ClientID, CssClassConditionCellSelected, CssClassConditionCell));

				if (cell.SelectionChanged) {
					if (cell.IsSelected)
						cell.SelectedField.Value = "1";
					else
						cell.SelectedField.Value = "0";
				}
				// Only "1" means selected. Empty or "0" both give the normal class.
				if (cell.SelectedField.Value == "1")
					cell.Cell.CssClass = CssClassConditionCellSelected;
				else
					cell.Cell.CssClass = CssClassConditionCell;
			}

			// The same three steps for group cells, using the group wrapper classes and the
			// SelectionGroupCell client function.
			foreach (var cell in m_dictConditionGroupItems.Values) {
				if (ControlEnabled)
					cell.Cell.Attributes.Add("onclick", string.Format("SelectionGroupCell(this, '{0}', '{1}', '{2}', [], []);", cell.SelectedField.ClientID, CssClassGroupWrapperSelected, CssClassGroupWrapper));
				
				if (cell.SelectionChanged) {
					if (cell.IsSelected)
						cell.SelectedField.Value = "1";
					else
						cell.SelectedField.Value = "0";
				}
				if (cell.SelectedField.Value == "1")
					cell.Cell.CssClass = CssClassGroupWrapperSelected;
				else
					cell.Cell.CssClass = CssClassGroupWrapper;
			}
			base.RenderControl(writer);
		}
		#endregion

		#region Create ChildControls
		/// <summary>
		/// 
		/// </summary>
		protected override void CreateChildControls() {
            // Clears the old children and starts fresh dictionaries, so only items of the tree
            // drawn now remain registered for rendering and for the click handlers.
            Controls.Clear();
			m_dictConditionGroupItems = new Dictionary<XslConditionGroup, ConditionItemGroup>();
			m_dictConditionItems = new Dictionary<XslCondition, ConditionItem>();

			if (!string.IsNullOrEmpty(CssClass))
				Attributes.Add("class", CssClass);

			if (SourceEventProvider != null) {

				// ConditionsBuilder was NOT set with EventProvider
				if (XslConditionsBuilder == null) {
					// Creates the builder only when none is stored: an empty one when the
					// conditions string is empty, otherwise one parsed from the string with
					// MessageOptions, provider, service and event type name.
					string strConditions = XslConditionsString;
					if (string.IsNullOrEmpty(strConditions))
						XslConditionsBuilder = new XslConditionsBuilder(SourceEventProvider, ServiceID, EventTypeName);
					else
						XslConditionsBuilder = XslConditionsBuilder.ParseXslString(strConditions, MessageOptions, SourceEventProvider, ServiceID, EventTypeName);
                }

				m_tableTitle = new TableTitleControl { EnableViewState = false, SkinID = "Default", Text = TableTitleText };
				Controls.Add(m_tableTitle);

				// The outer table has two rows: the action buttons first, then the condition tree.
				// Its styling is applied in the StyleTable handler.
				m_tbConditions = new ExtendedTable { EnableViewState = false, CellPadding = 0, CellSpacing = 0 };
				m_tbConditions.StyleTable += m_tbConditions_StyleTable;

				// Action Header Controls
				HtmlTableRow tr = new HtmlTableRow();
				HtmlTableCell tc = new HtmlTableCell();
				tr.Cells.Add(tc);
				tc.Controls.Add(GetActionHeaderControls());
				m_tbConditions.Rows.Add(tr);

				// Conditions
				tr = new HtmlTableRow();
				tc = new HtmlTableCell();
				tr.Cells.Add(tc);
				CreateConditionControls(tc);
				m_tbConditions.Rows.Add(tr);

				Controls.Add(m_tbConditions);
			}

			// Discards view state recorded for earlier children, so state saved for a previous
			// tree layout is not loaded into the rebuilt controls.
			ClearChildViewState();
			base.CreateChildControls();
			ChildControlsCreated = true;
		}

		/// <summary>
		/// styling the table after create all the child controls
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_tbConditions_StyleTable(object sender, EventArgs e) {
			m_tbConditions.CssClass = "TableGeneral";
			m_tbConditions.CssClassTableHeader = "TableGeneralHeader";
			m_tbConditions.CssClassTableHeaderCellFirst = "TableDetailsHeaderCellFirst";
			m_tbConditions.CssClassTableHeaderCellLast = "TableDetailsHeaderCellLast";
			m_tbConditions.LabelAppendix = "";
			m_tbConditions.HeaderIncluded = true;
			m_tbConditions.RequiredFieldsBold = true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tcParentCell"></param>
		private void CreateConditionControls(HtmlTableCell tcParentCell)
		{
			// Wraps the condition tree in a one-cell table whose class marks it as empty or
			// filled. The tree walk always runs first, so the dictionaries are filled even when
			// the result is replaced by the empty message.
			Table tbParent = new Table { CellPadding = 0, CellSpacing = 0 };

			TableRow tr = null;
			int iCurrentCell = 0;

			tr = new TableRow();
			tr.Cells.Add(new TableCell());
			iCurrentCell = tr.Cells.Count - 1;
			Control ctrlConditions = GetWebComponentAllConditions(XslConditionsBuilder.XslConditions);
			ctrlConditions.ID = ID_TABLE_ALLCONDITIONS;
			
			// The cast holds because GetWebComponentAllConditions returns a Table on every path.
			Table tbCondition = (Table)ctrlConditions;
			// With nothing visible, the tree rows are thrown away and one padded cell shows the
			// empty text. The text is formatted with the provider's display name, which is an
			// empty string when no provider has that name. SourceEventProvider is non-null here,
			// because CreateChildControls only calls this when it is.
			if (!XslConditionsBuilder.HasVisibleConditions()) {
				tbParent.CssClass = CssClassConditionsTableEmpty;
				
				tbCondition.Rows.Clear();
				tbCondition.CellPadding = 10;
				TableCell tcNoninvited = new TableCell();
				tcNoninvited.Text = string.Format(StringTable.TEXT_CONDITIONS_EMPTY, GetDisplayNameOfFilterGroup(SourceEventProvider.Name));
				TableRow row= new TableRow();
				row.Cells.Add(tcNoninvited);
				tbCondition.Rows.Add(row);
			} else {
				tbParent.CssClass = CssClassConditionsTable;
			}
			
			tr.Cells[iCurrentCell].Controls.Add(ctrlConditions);
			tbParent.Rows.Add(tr);

			m_conditionsControl = tbParent;
			tcParentCell.Controls.Add(m_conditionsControl);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="strID"></param>
		/// <param name="clickEventHandler"></param>
		/// <param name="strImageUrl"></param>
		/// <param name="strText"></param>
		/// <returns></returns>
		private ActionControl NewActionControl(string strID, System.EventHandler clickEventHandler, string strImageUrl, string strText) {
			// Buttons are disabled with the control. CausesValidation is false, so page validators
			// do not block the editing postbacks.
			ActionControl ctrlReturn = new ActionControl { Enabled = ControlEnabled, SkinID = ActionHeaderControlSkinID, ID = strID };
			ctrlReturn.Click += clickEventHandler;
			ctrlReturn.ImageUrl = strImageUrl;
			ctrlReturn.Text = strText;
			ctrlReturn.CausesValidation = false;
			return ctrlReturn;
		}

        /// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private Control GetActionHeaderControls() {
			// Fixed IDs let each button be found again after a rebuild on postback, so its Click
			// handler runs. The five buttons map to add, group AND, group OR, unlink and
			// delete-selected.
			HtmlGenericControl cr = new HtmlGenericControl("div");
			cr.Attributes.Add("class", CssClassActionHeader);

			cr.Controls.Add(NewActionControl("m_btAddCondition", new System.EventHandler(this.m_btAddCondition_Click), "../images/Filter/funnel.png", StringTable.POPUP_FILTEREDITOR_ADD_CONDITION));
			cr.Controls.Add(NewActionControl("m_btGroupAnd", new System.EventHandler(this.m_btGroupAnd_Click), "../images/Filter/logic_and.png", StringTable.POPUP_FILTEREDITOR_GROUP_AND));
			cr.Controls.Add(NewActionControl("m_btGroupOr", new System.EventHandler(this.m_btGroupOr_Click), "../images/Filter/logic_or.png", StringTable.POPUP_FILTEREDITOR_GROUP_OR));
			cr.Controls.Add(NewActionControl("m_btUnlink", new System.EventHandler(this.m_btUnlink_Click), "../images/Alarm/logic_unlink.png", StringTable.ALERT_POLICY_CONDITIONS_UNLINK));
			cr.Controls.Add(NewActionControl("m_btDeleteSelected", new System.EventHandler(this.m_btDeleteSelectedItems_Click), "../images/Alarm/funnel_delete.png", StringTable.ACTION__CONDITIONS_DELETE));
		
			return cr;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		private Control GetWebComponentAllConditions(XslConditionGroup conditions) {
			// Recursively turns one XslConditionGroup into a table of rows. A visible group gets a
			// first cell spanning its child count, holding the AND/OR panel, and is registered in
			// the group dictionary; an invisible group draws no panel, and its conditions are
			// attached to no group item. The first child shares the row with that panel, and each
			// later child starts a new row.
			Table tb = new Table { CssClass = CssClassGroupTable, CellPadding = CellPadding, CellSpacing = 0 };
			
			TableRow tr = null;

			// use this to get some infos of the added parts
			int iAddedParts = 0;
			int iCurrentCell = 0;
			int iCurRow = -1;

			// Generic table that contains all the different parts
			tr = new TableRow();

			ConditionItemGroup conditionItemGroup = null;
			if (conditions.IsVisible) {
				if (!m_dictConditionGroupItems.ContainsKey(conditions)) {
					conditionItemGroup = new ConditionItemGroup();
					conditionItemGroup.ConditionGroup = conditions;
					m_dictConditionGroupItems.Add(conditions, conditionItemGroup);
				} else
					conditionItemGroup = m_dictConditionGroupItems[conditions];

				TableCell tc = new TableCell();
				tr.Cells.Add(tc);
				iCurrentCell = tr.Cells.Count - 1;
				// The span equals the number of children, so the AND/OR cell runs down beside all
				// child rows.
				tc.RowSpan = conditions.Count;
				conditionItemGroup.Cell = tc;
				tc.Controls.Add(GetWebComponentConditionsLinkType(conditionItemGroup, conditions));
				tc.CssClass = CssClassGroupWrapper;
			}

			// start
			for (int i = 0; i < conditions.Count; i++) {
				// Conditions that CanShow rejects are skipped before iAddedParts is counted, so
				// the next shown child still shares the current row.
				if (conditions[i] is XslCondition) {
					// Condition is filtered out because it should not be shown except if it 
					// is a required/preset condition without value and, thus have to be 
					// filled by the user anyway
					if ( ! XslConditionsBuilder.CanShow(conditions[i] as XslCondition))
						continue;
 				
					// create a new line
					if (iAddedParts > 0) { 
						tr = new TableRow();
					}
					tr.Cells.Add(new TableCell());
					iCurrentCell = tr.Cells.Count - 1;

					tr.Cells[iCurrentCell].Controls.Add(GetWebComponentSingleCondition(conditionItemGroup, conditions[i] as XslCondition));
					if (conditions.IsVisible)
						tr.Cells[iCurrentCell].CssClass = CssClassConditionsRow;
						
					tb.Rows.Add(tr);
					// Remembers the row of the latest drawn condition; nested groups do not update
					// it.
					iCurRow = tb.Rows.Count - 1;
				} else if (conditions[i] is XslConditionGroup) {

					// create a new line
					if (iAddedParts > 0) {
						tr = new TableRow(); 
					}
					tr.Cells.Add(new TableCell());
					iCurrentCell = tr.Cells.Count - 1;

					tr.Cells[iCurrentCell].Controls.Add(GetWebComponentAllConditions(conditions[i] as XslConditionGroup));
					if (conditions.IsVisible)
						tr.Cells[iCurrentCell].CssClass = CssClassConditionsRow;

					// A cell's RowSpan is 0 unless set, so this is true when the latest condition
					// row does not start with the group's spanning cell. The nested group is then
					// inserted above that row. For example, children [c1, c2, g1] in a visible
					// group give rows c1 (beside the panel), g1, c2. When the latest condition
					// shares the first row with the panel, or no condition has been drawn yet, the
					// group row is appended.
					if ((iCurRow > -1) && (tb.Rows[iCurRow].Cells[0].RowSpan == 0))
						tb.Rows.AddAt(iCurRow, tr);
					else
						tb.Rows.Add(tr);
				}
				iAddedParts++;
			}

			return tb;
		}

		/// <summary>
		///  Defines but does not add the table of the WebComponents
		/// </summary>
		/// <param name="group"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		private Control GetWebComponentSingleCondition(ConditionItemGroup group, XslCondition condition) {
			// Draws one condition as a selectable cell holding a hidden selection field, a link or
			// label, and a delete button. The cell, field and button IDs are built from the
			// condition ID, so posted values and click events match the same condition after a
			// rebuild. The item is reused if the condition was already registered during this
			// walk.
			Table tb = new Table { 
				CellPadding = CellPadding, 
				CellSpacing = 0, 
				Width = new Unit(100, UnitType.Percentage),
				CssClass = CssClassConditionTable
			};

			TableRow tr = new TableRow();
			tr.CssClass = CssClassConditionRow;

			ConditionItem conditionItem;
			if (!m_dictConditionItems.ContainsKey(condition)) {
				conditionItem = new ConditionItem();
				conditionItem.Condition = condition;
				m_dictConditionItems.Add(condition, conditionItem);
			} else
 				conditionItem = m_dictConditionItems[condition];

			// group is null when the parent group is invisible; the condition then belongs to no
			// group item.
			if ((group != null) && ( ! group.Items.Contains(conditionItem)))
				group.Items.Add(conditionItem);
			TableCell tcConditionSelected = new TableCell();
			tcConditionSelected.ID = "tc_" + condition.ID.ToString();
			tcConditionSelected.CssClass = CssClassConditionCell;
			conditionItem.Cell = tcConditionSelected;

			HiddenField forControl = new HiddenField();
			forControl.ID  = "hid_" + condition.ID.ToString();
			tcConditionSelected.Controls.Add(forControl);
			conditionItem.SelectedField = forControl;

			Table tbCondition = new Table { CellPadding = 0, CellSpacing = 0, Width = new Unit(100, UnitType.Percentage) };
			TableRow trCondition = new TableRow();
			tbCondition.Rows.Add(trCondition);

			TableCell tcCondition = new TableCell();
			tcCondition.CssClass = CssClassConditionLinkCell;

			string linkClass = CssClassConditionLinkNotSet;
			// The condition counts as filled only if Element1 is non-empty and not the "none"
			// match field, Element2 is non-null and not "none", it has a parent group, and its
			// type is not None. Otherwise it shows the generic edit prompt with the not-set link
			// class.
			bool hasParameter = !string.IsNullOrEmpty(condition.Element1) && 
								!condition.Element1.Equals(StringTable.MATCHFIELD_NONE) &&
								condition.Element2 != null &&
								!condition.Element2.Equals(StringTable.MATCHFIELD_NONE) &&
								condition.Group != null &&
								condition.Type != XslCondition.ConditionType.None;

			
			string text = StringTable.ALERT_POLICY_EDIT_CONDITION;
			
			if (hasParameter)
			{
				string parameterName = null;
				var provider = this.SourceEventProvider;
				// Without a loaded provider the raw Element1 is shown. Otherwise Element1 is
				// resolved as an XPath to the parameter's display name, falling back to Element1
				// when no parameter matches.
				if (provider == null || !provider.IsLoaded)
				{
                    parameterName = condition.Element1;
                }
				else
				{
					var parameter = EventParameterManager.GetEventParameterByXPath(condition.Element1, this.SourceEventProvider, this.EventTypeID);
					if (parameter != null)
						parameterName = parameter.ParameterDisplayName;
                    else
						parameterName = condition.Element1;
				}
				if (parameterName != null)
				{
					string conditionType = condition.GetConditionType();
					
					string matchText = condition.Element2;
					// For module or service parameters the match value is reformatted for display
					// before it goes into the text.
					if (ModulePathConditionsManager.IsModuleOrServiceParameter(SourceEventProvider, condition))
						matchText = ModulePathManager.GetServiceAndModuleDisplay(matchText);

					text = string.Format(StringTable.ALERT_POLICY_CONDITION_FORMAT, parameterName, conditionType, matchText);
					linkClass = CssClassConditionLink;
				}
				
			}

			// The suffix is appended to whichever class was chosen, e.g. "CondLink" becomes
			// "CondLinkDisabled".
			if (!ControlEnabled)
				linkClass += "Disabled";

			WebControl condLink = null;
			if (ControlEnabled)
			{
				LinkButton linkButton = new LinkButton { 
					EnableViewState = false,
					CssClass = linkClass,
					ID = "lnkCondition_" + condition.ID.ToString()
				};
				// The link sits inside the selectable cell, whose onclick toggles selection.
				// CancelBubble(this) runs client-side before the postback.
				linkButton.OnClientClick = "CancelBubble(this);";
				linkButton.Click += new System.EventHandler(this.linkCondition_Click);
				// Stored so linkCondition_Click can find this condition from the sender. It stays
				// null when the control is disabled and a label is used.
				conditionItem.Link = linkButton;
				linkButton.Text = text;
				condLink = linkButton;
			}
			else
			{
				Label label = new Label { EnableViewState = false, CssClass = linkClass, Text = text };
				condLink = label;
			}
			
			tcCondition.Controls.Add(condLink);

			trCondition.Cells.Add(tcCondition);

			if (ControlEnabled) {
				TableCell tcDelete = new TableCell();
				tcDelete.CssClass = CssClassDeleteButtonCell;

				ImageButtonControl forControls = new ImageButtonControl();
				forControls.ID = "btDelete_" + condition.ID.ToString();
				forControls.ImageUrl = DeleteButtomImageUrl;
				forControls.CssClass = CssClassDeleteButton;
				// Tag carries the builder's condition object to the delete handler.
				forControls.Tag = condition;
				forControls.Click += new System.EventHandler(this.m_btDeleteCondition_Click);
				tcDelete.Controls.Add(forControls);
				trCondition.Cells.Add(tcDelete);
			}

			tcConditionSelected.Controls.Add(tbCondition);
			tr.Cells.Add(tcConditionSelected);
			tb.Rows.Add(tr);

			return tb;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void linkCondition_Click(object sender, EventArgs e) {
			// Matches the sender by reference against the stored links. The handler runs on the
			// controls created for this postback, so the sender is among the current items. No
			// match gives null, which SelectCondition ignores.
			var condition = (from c in m_dictConditionItems.Values where c.Link == (sender as LinkButton) select c.Condition).FirstOrDefault();
			SelectCondition(condition);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="condition"></param>
		private void SelectCondition(XslCondition condition) {
			// Fires only when a handler is attached and a condition was found. The args carry the
			// builder's own condition object.
			if (ParameterSelected != null && condition != null) {
				var args = new ConditionParameterSelectArgs(condition);
				ParameterSelected(this, args);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="conditionItemGroup"></param>
		/// <returns></returns>
        private Control GetWebComponentConditionsLinkType(ConditionItemGroup conditionItemGroup, XslConditionGroup conditions)
        {
            // Builds the panel inside a visible group's spanning cell. It holds the group's hidden
            // selection field ("hidgroup_" plus the group ID), a label showing AND for the and
            // link type and OR for any other, and, when enabled, a delete button whose Tag is the
            // group and whose click ungroups it.
            Table tb = new Table { CellPadding = 0, CellSpacing = 0 };

            TableRow tr = new TableRow();

            // all the cell have the same rowspan and the same rows will always belong to this group.
            TableCell tcGroupCell = new TableCell();
            tcGroupCell.RowSpan = 3;
            tcGroupCell.CssClass = CssClassGroupCell;

            // selected,hidden field for the controls below
            HiddenField forControl = new HiddenField();
            forControl.ID = "hidgroup_" + conditions.ID.ToString();
            tcGroupCell.Controls.Add(forControl);

            conditionItemGroup.SelectedField = forControl;


            Table tbLinkType = new Table { CellPadding = 0, CellSpacing = 0, Width = new Unit(100, UnitType.Percentage) };
            TableRow trLinkType = new TableRow();

            TableCell tcLinkType = new TableCell();
            tcLinkType.CssClass = CssClassGroupCellText;
            Label lbText = new Label();
            if (conditions.ConditionsLinkType == XslConditionGroup.LinkType.and)
                lbText.Text = StringTable.CONDITION_TYPE_AND;
            else
                lbText.Text = StringTable.CONDITION_TYPE_OR;
            tcLinkType.Controls.Add(lbText);
            trLinkType.Cells.Add(tcLinkType);

            if (ControlEnabled)
            {
                TableCell tcDelete = new TableCell();
                tcDelete.CssClass = CssClassGroupCellDelete;
                ImageButtonControl imgDelete = new ImageButtonControl();

                imgDelete.ID = "btDeleteGroup_" + conditions.ID.ToString();
                imgDelete.ImageUrl = CssClassGroupDeleteImageUrl;
                imgDelete.CssClass = CssClassGroupDeleteButton;
                imgDelete.Tag = conditions;
                imgDelete.Click += new System.EventHandler(this.m_btDeleteGroup_Click);
                tcDelete.Controls.Add(imgDelete);

                LiteralControl spacer = new LiteralControl("&nbsp;");
                tcDelete.Controls.Add(spacer);

                trLinkType.Cells.Add(tcDelete);
            }

            tbLinkType.Rows.Add(trLinkType);

            tcGroupCell.Controls.Add(tbLinkType);

            tr.Cells.Add(tcGroupCell);

            tb.Rows.Add(tr);

            return tb;
        }
		#endregion
		
		#region Actions
        /// <summary>
        /// 
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public bool UpdateCondition(XslCondition condition)
        {
            // Finds the builder's own condition with the same ID and copies Element1, Element2 and
            // the condition type from the argument onto it. The argument can therefore be a
            // separate copy edited elsewhere. Returns false, changing nothing, when the ID is not
            // in the tree.
            var cond = XslConditionsBuilder.XslConditions.GetConditionByID(condition.ID, true);
            if (cond == null)
                return false;
            XslConditionsBuilder.UpdateCondition(cond, condition.Element1, condition.Element2, condition.GetConditionType(), true);
            if (ChildControlsCreated)
                RecreateChildControls();
            return true;
        }

        /// <summary>
        /// Gets a event provider by its name.
        /// </summary>
        /// <param name="strGroupName">The string group name.</param>
        /// <returns></returns>
        public static string GetDisplayNameOfFilterGroup(string strGroupName)
        {
            // Returns an empty string, not null, when no provider has that name.
            EventProvider provider = Evtaria.Web.UI.Policies.EventProviderManager.GetEventProviderByName(strGroupName, true);
            if (provider != null)
                return provider.ProviderDisplayName;
            return "";
        }

		/// <summary>
		/// 
		/// </summary>
		private void RecreateChildControlsIfCreated() {
            // Before the first creation nothing is rebuilt; CreateChildControls will later draw
            // from the current builder anyway.
            if (ChildControlsCreated)
                RecreateChildControls();
		}

		/// <summary>
		/// 
		/// </summary>
		private void DeselectConditions() {
			// Marks each cached selected item as changed and unselected. RenderControl turns these
			// flags into hidden-field values of "0" for items still in the dictionaries.
			foreach (var condition in SelectedConditions) {
				condition.SelectionChanged = true;
				condition.IsSelected = false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void DeselectGroups() {
			foreach (var group in SelectedConditionGroups) {
				group.SelectionChanged = true;
				group.IsSelected = false;
			}
		}
		#endregion
		#region Event Handler

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btAddCondition_Click(object sender, System.EventArgs e) {
			// Exactly one selected group receives the new condition. No selection or several
			// selected groups pass -1, which adds it to the root group. The tree is redrawn before
			// ParameterSelected fires, so the new condition is already on screen when the host
			// reacts.
			XslCondition condition;
			// add condition in SelectedGroup
			if (SelectedConditionGroups != null && SelectedConditionGroups.Count == 1)
				condition = XslConditionsBuilder.AddCondition(SelectedConditionGroups[0].ConditionGroup.ID);
			else // no Selection -> add to parent XslConditionGroup
				condition = XslConditionsBuilder.AddCondition(-1);

			RecreateChildControlsIfCreated();

			// select it, so they know its there and they can relate easlier to it
			if (condition != null)
				SelectCondition(condition);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btDeleteGroup_Click(object sender, System.EventArgs e) {
			// Ungroups the group carried in the button's Tag, then redraws.
			XslConditionGroup group = (sender as ImageButtonControl).Tag as XslConditionGroup;

			XslConditionsBuilder.UngroupConditions(group.ID);
			RecreateChildControlsIfCreated();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btDeleteCondition_Click(object sender, System.EventArgs e) {
			// Removes the single condition from the button's Tag. The redraw must come before
			// RemoveGroupsWithSingleConditions, because that method reads ConditionGroupItems,
			// which reflects the builder only after a rebuild. If groups were merged, the tree is
			// drawn a second time.
			XslCondition condition = (sender as ImageButtonControl).Tag as XslCondition;
			if (condition != null) {
				XslConditionsBuilder.RemoveCondition(new int[] { condition.ID });
				RecreateChildControlsIfCreated();
				if (RemoveGroupsWithSingleConditions())
					RecreateChildControlsIfCreated(); // some conditions were merged directly, so reload the groups
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btGroupAnd_Click(object sender, System.EventArgs e) {
			// Change the mode if just one condition group is selected
			if (SelectedConditionGroups != null && SelectedConditionGroups.Count == 1
					&& SelectedConditionGroups[0].ConditionGroup.ConditionsLinkType == XslConditionGroup.LinkType.or)
				XslConditionsBuilder.ChangeConditionsLinkType(SelectedConditionGroups[0].ConditionGroup.ID);
			else if (SelectedConditionIds != null && SelectedConditionIds.Length > 0)
				XslConditionsBuilder.GroupConditionsAnd(SelectedConditionIds);

			// Selection is cleared after either branch, and even when nothing was changed.
			DeselectConditions();
			DeselectGroups();

			RecreateChildControlsIfCreated();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool RemoveGroupsWithSingleConditions()
        {
            // Get rid of ConditionGroups with only ONE condition, always! (The "OR group" is not required, if there is jsut one condition in it.
            bool conditionsWereMerge = false;

            // Collapses every registered group that has exactly one child and a parent group,
            // moving its condition into the parent. For example, root > G{c} makes c a direct
            // child of root. The root group has no parent and is left as it is. Returns true when
            // any condition moved, so the caller redraws again.
            if (this.ConditionGroupItems != null)
			{
                foreach (ConditionItemGroup itemGroup in this.ConditionGroupItems.Values.Where(g => g.ConditionGroup.Count == 1).ToList())//.ToList() because we want to change the collection beeing enumerated (building an new one vial ToList)
				{
					// A group whose only child is a nested group has no item at index 0 and is
					// skipped.
					if (itemGroup.Items.Count == 0)
						continue;
					ConditionItem item = itemGroup.Items[0];
					XslConditionGroup newGroup = itemGroup.ConditionGroup.Group;

					// change only, if there is a parent group
					if (newGroup != null)
					{
						// The condition is removed from its group first and then added to the
						// parent group.
						XslConditionsBuilder.RemoveCondition(new int[] { item.Condition.ID });
						XslConditionsBuilder.AddCondition(newGroup, item.Condition);
						conditionsWereMerge = true;
					}
				}
			}
			return conditionsWereMerge;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btUnlink_Click(object sender, System.EventArgs e) {
			// Remove groups from seleced groups
			if (SelectedConditionGroups != null)
				foreach (ConditionItemGroup itemGroup in SelectedConditionGroups) {
					// Every selected group is ungrouped first, before selected conditions are
					// processed.
					XslConditionsBuilder.UngroupConditions(itemGroup.ConditionGroup.ID);
				}

			// Remove selected conditions
			if (SelectedConditions != null)
				foreach (ConditionItem item in SelectedConditions) {
					// Check if the select condition is in a selected group
					bool isConditionInSelectedGroup = false;
					// Conditions belonging to a selected group were handled by the ungrouping
					// above and are left alone. Those sitting directly in the root group have
					// nowhere higher to go and are also left.
					if (SelectedConditionGroups != null)
						isConditionInSelectedGroup = SelectedConditionGroups.Where(g => g.ConditionGroup.Contains(item.Condition)).Count() > 0;

					if (!isConditionInSelectedGroup)
						if (!XslConditionsBuilder.XslConditions.Contains(item.Condition)) {
							XslConditionGroup cg = null;
							// Moves the condition up one level: to its group's parent when one
							// exists, otherwise through the single-argument AddCondition. For
							// example, root > G1 > G2 > c puts c into G1.
							if (item.Condition.Group != null && item.Condition.Group.Group != null)
								cg = item.Condition.Group.Group;
							XslConditionsBuilder.RemoveCondition(new int[] { item.Condition.ID });
							if (cg != null)
								XslConditionsBuilder.AddCondition(cg, item.Condition);
							else
								XslConditionsBuilder.AddCondition(item.Condition);
						}
				}

			DeselectConditions();
			DeselectGroups();

			// Redraw, then collapse groups left with one condition, and redraw again if any moved.
			RecreateChildControlsIfCreated();
			if (RemoveGroupsWithSingleConditions())
				RecreateChildControlsIfCreated();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btDeleteSelectedItems_Click(object sender, System.EventArgs e) {
			// Remove selected conditions
			if (AllSelectedConditions != null)
				foreach (ConditionItem item in AllSelectedConditions) {
					// One removal call per condition, covering conditions selected directly and
					// those in selected groups. Selection is not cleared afterwards, since the
					// removed items are no longer drawn.
					XslConditionsBuilder.RemoveCondition(new int[] { item.Condition.ID });
				}

			RecreateChildControlsIfCreated();
			if (RemoveGroupsWithSingleConditions())
				RecreateChildControlsIfCreated();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btGroupOr_Click(object sender, System.EventArgs e) {

			// Change the mode if just one condition group is selected
			if (SelectedConditionGroups != null && SelectedConditionGroups.Count == 1
				&& SelectedConditionGroups[0].ConditionGroup.ConditionsLinkType == XslConditionGroup.LinkType.and)
				XslConditionsBuilder.ChangeConditionsLinkType(SelectedConditionGroups[0].ConditionGroup.ID);
			// Both checks run on the same click. A single selected AND group is switched to OR,
			// and any selected conditions are then grouped with OR as well.
			if (SelectedConditionIds != null && SelectedConditionIds.Length > 0)
				XslConditionsBuilder.GroupConditionsOr(SelectedConditionIds);

			DeselectConditions();
			DeselectGroups();

			RecreateChildControlsIfCreated();
		}
		#endregion

		#region Event Overrides
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e) {
			// Picks up a TableTitleText set after child creation by redrawing before rendering.
			if (m_bControlChanged && ChildControlsCreated)
                RecreateChildControls();
			base.OnPreRender(e);
		}
		#endregion
	}
}
