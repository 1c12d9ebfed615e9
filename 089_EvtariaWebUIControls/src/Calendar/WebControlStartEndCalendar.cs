/*
 * Start/end date picker that shows a calendar beside start and end date boxes, optional time boxes
 * and an optional preset drop-down. The whole child tree is built once in OnInit by ToWebControl.
 * Presets, CSS classes and EnableTime therefore only shape the layout when set before Init. View
 * state remembers which date box is active. A calendar selection writes into the active box.
 * Focusing the inactive box posts back with that box's ID, and RaisePostBackEvent makes it active.
 * OnPreRender then moves the focus, the tooltip and the selector image to the active box.
 */
using System;
using System.Collections.Generic;

using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common.DateAndTime;

namespace Evtaria.Web.UI.Controls.Calendar
{
	[ToolboxData("<{0}:WebControlStartEndCalendar runat=server></{0}:WebControlStartEndCalendar>")]
	public class WebControlStartEndCalendar : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// View state key for the ID of the active date box; only the two date-box IDs are accepted
		/// as values.
		/// </summary>
		private const string VIEWSTATE_KEY_ACTIVE_INPUT = "VIEWSTATE_KEY_ACTIVE_INPUT";

		private const string ID_CALENDAR = "ID_CALENDAR";
		/// <summary>
		/// Public so pages can locate the boxes; the date-box IDs double as postback arguments.
		/// </summary>
		public const string ID_TEXTBOX_DATE_START = "ID_TEXTBOX_DATE_START";
		public const string ID_TEXTBOX_DATE_END = "ID_TEXTBOX_DATE_END";
		public const string ID_TEXTBOX_TIME_START = "ID_TEXTBOX_TIME_START";
		public const string ID_TEXTBOX_TIME_END = "ID_TEXTBOX_TIME_END";

		/// <summary>
		/// Keys are insertion indexes "0", "1", … matching the drop-down item values; the
		/// dictionary is not persisted, so presets must be re-added on every request in the same
		/// order or the lookup in the change handler fails.
		/// </summary>
		private Dictionary<string, TimeFrame> m_dictTimeFramePresets = null;
		private DropDownList m_ddlistTimeFramePresets = null;
		private WebControlCalendar m_Calendar = null;
		private TableCell m_tdDateStart = null;
		private TableCell m_tdDateEnd = null;
		private TextBox m_tbDateStart = null;
		private TextBox m_tbDateEnd = null;
		private TextBox m_tbTimeStart = null;
		private TextBox m_tbTimeEnd = null;
		private Label m_labelDateStart = null;
		private Label m_labelDateEnd = null;
		private Label m_labelDateTimePreset = null;
		private Label m_labelTimeStart = null;
		private Label m_labelTimeEnd = null;
		private Image m_imageInputSelector = null;
		private string m_strTooltipActiveDateInput = "";
		private TimeFrame m_TimeFrame = new TimeFrame();
		private string m_strCssClassTable = null;
		private string m_strCssClassTextBox = null;
		private string m_strCssClassDropDownList = null;
		private bool m_bEnableTime = true;

		#region Properties

		public WebControlCalendar Calendar
		{
			get {
				return m_Calendar;
			}
		}
		/// <summary>
		/// The labels are created empty in the constructor; callers supply their text through these
		/// properties.
		/// </summary>
		public Label LabelDateStart
		{
			get {
				return m_labelDateStart;
			}
		}
		public Label LabelDateEnd
		{
			get {
				return m_labelDateEnd;
			}
		}
		public Label LabelDateTimePreset
		{
			get {
				return m_labelDateTimePreset;
			}
		}
		public Label LabelTimeStart
		{
			get {
				return m_labelTimeStart;
			}
		}
		public Label LabelTimeEnd
		{
			get {
				return m_labelTimeEnd;
			}
		}
		public Image ImageInputSelector
		{
			get {
				return m_imageInputSelector;
			}
		}
		public string TooltipActiveDateInput
		{
			get {
				return m_strTooltipActiveDateInput;
			}
			set {
				m_strTooltipActiveDateInput = value;
			}
		}
		/// <summary>
		/// Joins date and time text with a space; with time disabled the time boxes stay empty
		/// unless SetTimeFrame filled them, leaving only a trailing space after each date.
		/// </summary>
		public TimeFrame GetTimeFrame()
		{
			return TimeFrame.FromString(m_tbDateStart.Text + " " + m_tbTimeStart.Text, m_tbDateEnd.Text + " " + m_tbTimeEnd.Text);
		}
		/// <summary>
		/// Uses the current culture's short date and time formats; the time boxes are filled even
		/// when time input is disabled.
		/// </summary>
		public void SetTimeFrame(TimeFrame timeFrame)
		{
			m_tbDateStart.Text = timeFrame.Start.ToShortDateString();
			m_tbTimeStart.Text = timeFrame.Start.ToShortTimeString();
			m_tbDateEnd.Text = timeFrame.End.ToShortDateString();
			m_tbTimeEnd.Text = timeFrame.End.ToShortTimeString();
		}
		public string CssClassTable
		{
			get {
				return m_strCssClassTable;
			}
			set {
				m_strCssClassTable = value;
			}
		}
		public string CssClassTextBox
		{
			get {
				return m_strCssClassTextBox;
			}
			set {
				m_strCssClassTextBox = value;
			}
		}
		public string CssClassDropDownList
		{
			get {
				return m_strCssClassDropDownList;
			}
			set {
				m_strCssClassDropDownList = value;
			}
		}
		public bool EnableTime
		{
			get {
				return m_bEnableTime;
			}
			set {
				m_bEnableTime = value;
			}
		}
		/// <summary>
		/// The key is the count before insertion, so the first preset gets "0"; presets only get
		/// their drop-down rows if added before OnInit builds the table.
		/// </summary>
		public void AddTimeFramePreset(string strText, TimeFrame timeFrame)
		{
			string key = m_dictTimeFramePresets.Count.ToString();
			m_dictTimeFramePresets.Add(key, timeFrame);
			m_ddlistTimeFramePresets.Items.Add(new ListItem(strText, key));
		}
		public void AddTimeFramePreset(TimeFramePreset timeFramePreset)
		{
			string key = m_dictTimeFramePresets.Count.ToString();
			m_dictTimeFramePresets.Add(key, timeFramePreset.TimeFrame);
			m_ddlistTimeFramePresets.Items.Add(new ListItem(timeFramePreset.Text, key));
		}
		public void AddTimeFramePresets(TimeFramePreset[] timeFramePresets)
		{
			foreach (TimeFramePreset preset in timeFramePresets) {
				AddTimeFramePreset(preset);
			}
		}

		#endregion Properties

		#region Constructor & Destructor

		/// <summary>
		/// Creates every child up front so properties, labels and presets can be configured before
		/// Init.
		/// </summary>
		public WebControlStartEndCalendar()
		{
			m_Calendar = new WebControlCalendar();
			m_tbDateStart = new TextBox();
			m_tbDateEnd = new TextBox();
			m_tbTimeStart = new TextBox();
			m_tbTimeEnd = new TextBox();
			m_labelDateStart = new Label();
			m_labelDateEnd = new Label();
			m_labelTimeStart = new Label();
			m_labelTimeEnd = new Label();
			m_labelDateTimePreset = new Label();
			m_imageInputSelector = new Image();
			m_tdDateStart = new TableCell();
			m_tdDateEnd = new TableCell();
			m_ddlistTimeFramePresets = new DropDownList();
			m_dictTimeFramePresets = new Dictionary<string, TimeFrame>();

			InitCalendarControl();
		}

		#endregion Constructor & Destructor

		#region Derived Methods

		protected override void OnInit(EventArgs e)
		{
			// The tree is built here, so CSS classes, EnableTime and presets read at this point
			// are fixed for the request.
			Controls.Add(ToWebControl());
			base.OnInit(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			// Runs after postback events, so the active box already reflects any
			// RaisePostBackEvent from this request.
			SetActiveInput();
			base.OnPreRender(e);
		}

		#endregion Derived Methods

		#region Public Methods

		/// <summary>
		/// One row: the calendar cell, then the input fields cell aligned to the top.
		/// </summary>
		public Control ToWebControl()
		{
			Table tableMain = new Table();
			tableMain.CssClass = m_strCssClassTable;
			tableMain.CellPadding = 0;
			tableMain.CellSpacing = 0;
			TableRow tabelRow = new TableRow();
			TableCell tableCell = null;

			tabelRow = new TableRow();
			tableCell = new TableCell();
			tableCell.Controls.Add(this.m_Calendar);
			tabelRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			tableCell.Controls.Add(GetWebControlInputFields());
			tableCell.VerticalAlign = VerticalAlign.Top;
			tabelRow.Cells.Add(tableCell);
			tableMain.Rows.Add(tabelRow);
			return tableMain;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Columns per row: first cell empty, or the selector image holder for the date rows;
		/// second the date or preset; third the time.
		/// </summary>
		private Control GetWebControlInputFields()
		{
			m_tbDateStart.ID = ID_TEXTBOX_DATE_START;
			m_tbDateStart.CssClass = m_strCssClassTextBox;

			m_tbDateEnd.ID = ID_TEXTBOX_DATE_END;
			m_tbDateEnd.CssClass = m_strCssClassTextBox;

			Table tableInput = new Table();
			tableInput.CssClass = m_strCssClassTable;
			tableInput.CellPadding = 2;
			tableInput.CellSpacing = 0;
			TableRow tableRow = null;
			int iCell = 0;

			// Preset rows appear only when presets were added before this runs.
			if (m_ddlistTimeFramePresets.Items.Count > 0) {
				tableRow = new TableRow();
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells[iCell].Controls.Add(this.m_labelDateTimePreset);
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableInput.Rows.Add(tableRow);
				tableRow = new TableRow();
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells[iCell].Controls.Add(m_ddlistTimeFramePresets);
				m_ddlistTimeFramePresets.CssClass = m_strCssClassTextBox;
				tableInput.Rows.Add(tableRow);

				// AutoPostBack makes choosing a preset post back so the change handler can fill
				// the boxes.
				m_ddlistTimeFramePresets.AutoPostBack = true;
				m_ddlistTimeFramePresets.SelectedIndexChanged += new EventHandler(m_ddlistTimeFramePresets_SelectedIndexChanged);

				tableRow = new TableRow();
				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells[0].Controls.Add(new LiteralControl("<br /><br />"));
				tableInput.Rows.Add(tableRow);
			}
			tableRow = new TableRow();
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(this.m_labelDateStart);
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(this.m_labelTimeStart);
			tableInput.Rows.Add(tableRow);
			tableRow = new TableRow();
			// Kept as a field so SetActiveInput can place the selector image beside the start box.
			tableRow.Cells.Add(m_tdDateStart);
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(m_tbDateStart);

			// When time is disabled the time boxes never join the tree, so they get no ID and post
			// no values.
			if (m_bEnableTime == true) {
				m_tbTimeStart.CssClass = m_strCssClassTextBox;
				m_tbTimeStart.ID = ID_TEXTBOX_TIME_START;
				// Limits input to the longest time the culture's short time pattern can produce.
				m_tbTimeStart.MaxLength = GetMaxShortTimeLength();

				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells[iCell].Controls.Add(m_tbTimeStart);
			}
			tableInput.Rows.Add(tableRow);
			tableRow = new TableRow();

			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[0].Controls.Add(new LiteralControl("<br /><br />"));
			tableInput.Rows.Add(tableRow);
			tableRow = new TableRow();
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(this.m_labelDateEnd);
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(this.m_labelTimeEnd);
			tableInput.Rows.Add(tableRow);
			tableRow = new TableRow();
			tableRow.Cells.Add(m_tdDateEnd);
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells.Add(new TableCell());
			iCell = tableRow.Cells.Count - 1;
			tableRow.Cells[iCell].Controls.Add(m_tbDateEnd);

			if (m_bEnableTime == true) {
				m_tbTimeEnd.ID = ID_TEXTBOX_TIME_END;
				m_tbTimeEnd.CssClass = m_strCssClassTextBox;
				m_tbTimeEnd.MaxLength = GetMaxShortTimeLength();

				tableRow.Cells.Add(new TableCell());
				iCell = tableRow.Cells.Count - 1;
				tableRow.Cells[iCell].Controls.Add(m_tbTimeEnd);
			}
			tableInput.Rows.Add(tableRow);
			return tableInput;
		}

		/// <summary>
		/// Longest short time string of the current culture over all hours of a day.
		/// </summary>
		private static int GetMaxShortTimeLength()
		{
			int iMax = 0;
			for (int iHour = 0; iHour < 24; iHour++) {
				int iLength = new DateTime(2000, 1, 1, iHour, 59, 59).ToShortTimeString().Length;
				if (iLength > iMax) {
					iMax = iLength;
				}
			}
			return iMax;
		}

		/// <summary>
		/// A missing or unknown stored value is reset to the start box and written back before
		/// being returned.
		/// </summary>
		private string GetActiveInput()
		{
			// Set default active input
			if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] == null || 
				(ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() != ID_TEXTBOX_DATE_START && 
				ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() != ID_TEXTBOX_DATE_END)) {
					ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = ID_TEXTBOX_DATE_START;
			}
			return ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString();
		}
		/// <summary>
		/// The active box gets the tooltip, the focus and the selector image, and loses its onfocus
		/// script; the inactive box gets an onfocus postback carrying its own ID, which
		/// RaisePostBackEvent uses to swap them.
		/// </summary>
		private void SetActiveInput()
		{
			if (GetActiveInput() == ID_TEXTBOX_DATE_END) {
				// The selector image is only shown when an ImageUrl was set.
				if (ImageInputSelector.ImageUrl != "") {
					m_tdDateEnd.Controls.Add(ImageInputSelector);
				}
				m_tbDateEnd.ToolTip = m_strTooltipActiveDateInput;
				m_tbDateEnd.Attributes.Remove("onfocus");
				m_tbDateEnd.Focus();

				m_tbDateStart.ToolTip = "";
				string strPostBackStart = Page.ClientScript.GetPostBackEventReference(this, m_tbDateStart.ID);
				m_tbDateStart.Attributes.Add("onfocus", strPostBackStart);
			}
			else {
				if (ImageInputSelector.ImageUrl != "") {
					m_tdDateStart.Controls.Add(ImageInputSelector);
				}
				m_tbDateStart.ToolTip = m_strTooltipActiveDateInput;
				m_tbDateStart.Attributes.Remove("onfocus");
				m_tbDateStart.Focus();

				m_tbDateEnd.ToolTip = "";
				string strPostBackEnd = Page.ClientScript.GetPostBackEventReference(this, m_tbDateEnd.ID);
				m_tbDateEnd.Attributes.Add("onfocus", strPostBackEnd);
			}
		}

		#endregion Private Methods

		#region Calendar
		/// <summary>
		/// Called once from the constructor, so the event handlers are wired exactly once per
		/// instance.
		/// </summary>
		private void InitCalendarControl()
		{
			m_Calendar.SelectionMode = CalendarSelectionMode.Day;
			m_Calendar.DayNameFormat = DayNameFormat.Short;
			m_Calendar.TitleFormat = TitleFormat.MonthYear;
			m_Calendar.Enabled = true;
			m_Calendar.UseAccessibleHeader = true;
			m_Calendar.CellPadding = 4;

			m_Calendar.ID = ID_CALENDAR;

			m_Calendar.SelectionChanged += new System.EventHandler(Calendar_SelectionChanged);
			m_Calendar.VisibleMonthChanged += new MonthChangedEventHandler(Calendar_VisibleMonthChanged);
			m_Calendar.DayRender += new DayRenderEventHandler(Calendar_DayRender);
			m_Calendar.UseAccessibleHeader = true;
			m_Calendar.EnableViewState = true;
			m_Calendar.WeekOfSelectedDaySelected = false;
		}

		private void m_ddlistTimeFramePresets_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Looks up the preset by the selected item's value, its index key; the chosen frame
			// overwrites all four boxes.
			if (m_dictTimeFramePresets[m_ddlistTimeFramePresets.SelectedValue] != null) {
				SetTimeFrame(m_dictTimeFramePresets[m_ddlistTimeFramePresets.SelectedValue]);
			}
		}
		private void Calendar_SelectionChanged(object sender, EventArgs e)
		{
			// Keeps the visible month on the newly selected date.
			m_Calendar.VisibleDate = m_Calendar.SelectedDate;

			if (m_Calendar.SelectedDates.Count > 0) {
				if (GetActiveInput() == m_tbDateEnd.ID) {
					// The end box takes the last selected date and the start box the first; the
					// range is marked only once the other end has been saved.
					m_tbDateEnd.Text = m_Calendar.SelectedDates[m_Calendar.SelectedDates.Count - 1].ToShortDateString();
					m_Calendar.SaveSelectedRangeEnd();

					if (m_Calendar.IsSelectedRageStartAvailable == true) {
						m_Calendar.MarkupSelectedRange();
					}
				}
				else {
					m_tbDateStart.Text = m_Calendar.SelectedDates[0].ToShortDateString();
					m_Calendar.SaveSelectedRangeBegin();

					if (m_Calendar.IsSelectedRageEndAvailable == true) {
						m_Calendar.MarkupSelectedRange();
					}
				}
			}
		}

		private void Calendar_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
		{

		}

		private void Calendar_DayRender(object sender, DayRenderEventArgs e)
		{
		}
	
		#endregion Calendar

		#region Postback

		public void RaisePostBackEvent(string strEventArgument)
		{
			// Any argument other than the two date-box IDs is ignored, leaving the active box
			// unchanged.
			if (strEventArgument == ID_TEXTBOX_DATE_START || strEventArgument == ID_TEXTBOX_DATE_END) {
				ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = strEventArgument;
			}
		}

		#endregion Postback
	}
}
