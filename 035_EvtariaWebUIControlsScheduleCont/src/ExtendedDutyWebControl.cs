/*
 * Renders a duty schedule: a month calendar with an account selector on the left, and on the right
 * a week grid with half-hour rows in which each duty's time slots are merged into one cell showing
 * its name and time range. CreateChildControls creates the calendar only once, selects the week
 * around the chosen date (kept in session between requests) and rebuilds the layout.
 * GetWebControlWeekView marks occupied slots with the account's hash code, and FormatDutyCells
 * turns those runs into merged hoster cells, recording a DutyAccountWebCrtlInfo for each. Calendar
 * clicks and month paging both go through SetSelectedDate, which a flag guards so its own calendar
 * changes are not treated as user clicks. At pre-render each recorded duty gets a SetDutyHeight
 * startup script and is passed to the page's duty management.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Globalization;


using Evtaria.Web.UI.Controls;
using Evtaria.Common;
using Evtaria.Common.Text;
using Evtaria.Database;
using Evtaria.Web;

#endregion

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Zeigt die Duty-Einteilung im DateTimePicker und in der Ansicht an.
    /// </summary>
    public class ExtendedDutyWebControl : DutyWebControl
    {
        #region Public properts

        /// <summary>
        /// FormatDutyCells recreates this list on every week-grid build, so an assigned value is
        /// replaced the next time the controls are created; it then holds one entry per merged duty
        /// cell that had a matching account.
        /// </summary>
        public List<DutyAccountWebCrtlInfo> DutyAccounts
        {
            get
            {
                return m_listDutyAccounts;
            }
            set
            {
                m_listDutyAccounts = value;
            }
        }

        /// <summary>
        /// Builds the layout lazily on first read; CreateChildControls assigns the backing field
        /// directly, so each rebuild replaces the cached tree.
        /// </summary>
        public Control DutyWebControl
        {
            get
            {
                if (m_dutyWebControl == null)
                {
                    m_dutyWebControl = GetDutyWebControl();
                }
                return m_dutyWebControl;
            }
        }

        /// <summary>
        /// Backing storage for the calendar; CreateChildControls treats a null value as the signal
        /// to create and configure a new calendar and to replay its postback.
        /// </summary>
        protected override System.Web.UI.WebControls.Calendar DateTimePicker
        {
            get
            {
                return m_calendar;
            }
            set
            {
                m_calendar = value;
            }
        }

        public string CssScheduleContainer
        {
            get;
            set;
        }

        public string CssLeftScheduleColumn
        {
            get;
            set;
        }

        public string CssRightScheduleColumn
        {
            get;
            set;
        }

        public string CssDateTimePickerCell
        {
            get;
            set;
        }

        public string CssAccountSelectionCell
        {
            get;
            set;
        }

        public string CssWeekViewCell
        {
            get;
            set;
        }

        public int DutyTimeFrameCellHeight
        {
            get
            {
                return m_DutyTimeFrameCellHeight;
            }
            set
            {
                m_DutyTimeFrameCellHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value></value>
        public override DateTime? SelectedDate
        {
            get
            {
                return base.SelectedDate;
            }
            // The setter discards the value; the selection changes only through SetSelectedDate,
            // which is driven by calendar clicks, month paging or the date kept in session.
            set
            {
            }
        }

        #endregion

        #region Private member

        /// <summary>
        /// True while SetSelectedDate updates the calendar, so DutyWebControl_SelectionChanged
        /// ignores the selection events raised during that update.
        /// </summary>
        private bool m_bSettingDate = false;
        /// <summary>
        /// The duty whose merged cell FormatDutyCells is currently filling;
        /// GetWebControlDutyTimeframe reads it to attach the spacer panel, so it must be set before
        /// that call.
        /// </summary>
        private DutyAccountWebCrtlInfo m_currentDutyInfo = null;
        private Control m_accountControl = null;
        /// <summary>
        /// Keyed by the unique element hash of each merged cell group; OnPreRender walks these
        /// entries to register the height scripts.
        /// </summary>
        private Dictionary<string, DutyAccountWebCrtlInfo> m_dictDutyInfos = new Dictionary<string, DutyAccountWebCrtlInfo>();
        private List<DutyAccountWebCrtlInfo> m_listDutyAccounts = null;
        private int m_DutyTimeFrameCellHeight = 11;
        protected Control m_dutyWebControl = null;
        private System.Web.UI.WebControls.Calendar m_calendar = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads HttpContext.Current.Handler as a Page and adds a style block to its header, so the
        /// constructor needs a current request whose handler is a Page with a server-side head.
        /// </summary>
        public ExtendedDutyWebControl(string strImageUrlHeaderBackground, string strCalendarSkinId, System.Drawing.Color colorLinkColorCalendar)
            : base()
        {
            this.m_strImageUrlHeaderBackground = strImageUrlHeaderBackground;
            this.m_strCalendarSkinId = strCalendarSkinId;
            this.m_colorLinkColorCalendar = colorLinkColorCalendar;

            int iVal = 0;

            // Widens the time column when the culture's short time pattern is longer than five
            // characters: a pattern such as h:mm tt (7 characters) gives 11%, while HH:mm (5
            // characters) gives 6%.
            if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Length > 5)
            {
                iVal = 11;
            }
            else
            {
                iVal = 6;
            }

            // The doubled braces produce literal braces in the CSS rule, and the class name and
            // percentage fill the two placeholders.
            string strLiteralControl = string.Format("<style>.{0} {{ width:{1}% }}</style>", CSS_CLASS_WEEKVIEW_TIMESDAYS_CELL, iVal);

            ((Page)HttpContext.Current.Handler).Header.Controls.Add(new LiteralControl(strLiteralControl));
        }

        #endregion

        #region Create Controls

        /// <summary>
        /// Builds a one-row, two-column table: the left cell stacks the calendar above the account
        /// selector, and the right cell holds the week grid from GetWebControlWeekView. Each Css
        /// property is applied only when it is not empty.
        /// </summary>
        protected override Control GetDutyWebControl()
        {
            // Main container for the seg for the calendare and the account combobox
            Table mainTable = new Table();

            mainTable.CellPadding = 0;
            mainTable.CellSpacing = 0;
            mainTable.BorderWidth = Unit.Empty;

            mainTable.Width = new Unit(100, UnitType.Percentage);

            if (!string.IsNullOrEmpty(CssScheduleContainer))
            {
                mainTable.CssClass = CssScheduleContainer;
            }

            TableRow mainRow = new TableRow();

            mainTable.Rows.Add(mainRow);

            TableCell mainLeftCell = new TableCell();

            if (!string.IsNullOrEmpty(CssLeftScheduleColumn))
            {
                mainLeftCell.CssClass = CssLeftScheduleColumn;
            }

            mainRow.Cells.Add(mainLeftCell);

            Table selectTable = new Table();

            selectTable.CellPadding = 0;
            selectTable.CellSpacing = 0;
            selectTable.Width = new Unit(100, UnitType.Percentage);

            TableRow selectRow = null;
            TableCell selectCell = null;

            selectRow = new TableRow();

            selectCell = new TableCell();

            if (!string.IsNullOrEmpty(CssDateTimePickerCell))
            {
                selectCell.CssClass = CssDateTimePickerCell;
            }


            // DateTimePicker must already exist here; CreateChildControls creates it before this
            // method is called.
            selectCell.Controls.Add(DateTimePicker);

            selectRow.Cells.Add(selectCell);
            
            selectTable.Rows.Add(selectRow);

            selectRow = new TableRow();

            selectCell = new TableCell();

            if (!string.IsNullOrEmpty(CssAccountSelectionCell))
            {
                selectCell.CssClass = CssAccountSelectionCell;
            }

            // PageDutyManagement is read as an ExtendedWebPageDutyManagement, and its
            // AccountControl is reset to null before DoGetAccountControl supplies the control
            // placed here, which is also kept in m_accountControl. Without a PageDutyManagement
            // the selection cell stays empty.
            if (this.PageDutyManagement != null)
            {
                ((this.PageDutyManagement as ExtendedWebPageDutyManagement)).AccountControl = null;
                Control accountControl = (this.PageDutyManagement as ExtendedWebPageDutyManagement).DoGetAccountControl();
                selectCell.Controls.Add(accountControl);
                m_accountControl = accountControl;
            }

            selectRow.Cells.Add(selectCell);

            selectTable.Rows.Add(selectRow);

            mainLeftCell.Controls.Add(selectTable);

            // The variable is reused for the right column cell, which holds the week grid.
            mainLeftCell = new TableCell();

            if (!string.IsNullOrEmpty(CssRightScheduleColumn))
            {
                mainLeftCell.CssClass = CssRightScheduleColumn;
            }

            mainRow.Cells.Add(mainLeftCell);

            selectTable = new Table();

            selectTable.CellPadding = 0;
            selectTable.CellSpacing = 0;
            selectTable.Width = new Unit(100, UnitType.Percentage);

            selectRow = new TableRow();

            selectCell = new TableCell();

            if (!string.IsNullOrEmpty(CssWeekViewCell))
            {
                selectCell.CssClass = CssWeekViewCell;
            }

            selectCell.Controls.Add(GetWebControlWeekView());
            selectRow.Cells.Add(selectCell);

            selectTable.Rows.Add(selectRow);

            mainLeftCell.Controls.Add(selectTable);

            return mainTable;
        }

        /// <summary>
        /// Selects the week around the newly visible date, so paging through months moves the week
        /// grid as well, and then runs the base handling.
        /// </summary>
        protected override void DutyWebControl_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
        {
            System.Web.UI.WebControls.Calendar cal = sender as System.Web.UI.WebControls.Calendar;
            this.SetSelectedDate(cal.VisibleDate);
            base.DutyWebControl_VisibleMonthChanged(sender, e);
        }

        /// <summary>
        /// Clears and rebuilds the whole tree on every call, but configures the calendar and
        /// replays its postback only when the calendar did not exist yet (bNew).
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            bool bNew = this.DateTimePicker == null;

            if (this.DateTimePicker == null)
            {
                this.DateTimePicker = new NewCalendarControl();

                // SelectionMode is set to Day here and overwritten with DayWeek further down; the
                // later value is the one in effect.
                this.DateTimePicker.SelectionMode = CalendarSelectionMode.Day;
                this.DateTimePicker.DayNameFormat = DayNameFormat.Short;
                this.DateTimePicker.TitleFormat = TitleFormat.MonthYear;
                this.DateTimePicker.Enabled = true;
                this.DateTimePicker.UseAccessibleHeader = true;
                this.DateTimePicker.CellPadding = 4;

                this.DateTimePicker.ID = ID_DATETIME_PICKER;

                // Setzen vor dem SelectionChanged
                SetSelectedDate(null);

                // The handlers are attached after SetSelectedDate(null) has preset the week, so
                // that first selection does not run through them.
                this.DateTimePicker.SelectionChanged += new EventHandler(DutyWebControl_SelectionChanged);
                this.DateTimePicker.VisibleMonthChanged += new MonthChangedEventHandler(DutyWebControl_VisibleMonthChanged);

                this.DateTimePicker.UseAccessibleHeader = true;
                this.DateTimePicker.EnableViewState = true;
                this.DateTimePicker.SelectionMode = CalendarSelectionMode.DayWeek;

                this.DateTimePicker.CssClass = CSS_CLASS_CALENDAR;
                this.DateTimePicker.TodayDayStyle.CssClass = CSS_CLASS_CALENDAR_TODAY;
                this.DateTimePicker.WeekendDayStyle.CssClass = CSS_CLASS_CALENDAR_WEEKEND;
                this.DateTimePicker.TitleStyle.CssClass = CSS_CLASS_CALENDAR_TITLE;
                this.DateTimePicker.SelectorStyle.CssClass = CSS_CLASS_CALENDAR_SELECTOR;
                this.DateTimePicker.SelectedDayStyle.CssClass = CSS_CLASS_CALENDAR_SELECTED_DAY;
                this.DateTimePicker.OtherMonthDayStyle.CssClass = CSS_CLASS_CALENDAR_OTHER_MONTH;
                this.DateTimePicker.NextPrevStyle.CssClass = CSS_CLASS_CALENDAR_NEXT_PREV;
                this.DateTimePicker.NextPrevStyle.ForeColor = this.LinkColorCalendar;
                this.DateTimePicker.DayStyle.CssClass = CSS_CLASS_CALENDAR_DAY;
                this.DateTimePicker.DayHeaderStyle.CssClass = CSS_CLASS_CALENDAR_DAY_HEADER;

                // The skin is applied only when a skin ID was supplied to the constructor.
                if (!String.IsNullOrEmpty(this.CalendarSkinId))
                {
                    this.DateTimePicker.SkinID = this.CalendarSkinId;
                    DateTimePicker.ApplyStyleSheetSkin(Page);
                }
            }

            this.m_ScriptCode.Text = "InitDocument();m_bContextMenuDisabled = true;";

            this.Controls.Add(this.m_ScriptCode);

            // Assigned directly, not through the lazy DutyWebControl getter, so a rebuild always
            // replaces the previous layout.
            m_dutyWebControl = GetDutyWebControl();

            this.Controls.Add(this.DutyWebControl);

            // Prüfen ob ein Kalender-Datum gesetzt und submittet wurde
            if (bNew)
            {
                // Because the calendar was just created, the posted event is checked here by hand.
                // When __EVENTTARGET ends with the picker ID and __EVENTARGUMENT is not empty,
                // ProcessPostback passes the argument to the calendar. The calendar then raises
                // its selection or month-change event, which reaches SetSelectedDate.
                string strEventTarget = HttpContext.Current.Request.Form["__EVENTTARGET"];
                string strEventArgument = HttpContext.Current.Request.Form["__EVENTARGUMENT"];

                if (strEventTarget != null && strEventTarget.EndsWith(ID_DATETIME_PICKER) && !string.IsNullOrEmpty(strEventArgument))
                {
                    (this.DateTimePicker as NewCalendarControl).ProcessPostback();
                }
            }
        }

        /// <summary>
        /// Public entry point for a rebuild; the existing calendar is kept, so no postback replay
        /// happens.
        /// </summary>
        public void RecreateChildControls()
        {
            CreateChildControls();
        }

        #endregion

        /// <summary>
        /// Exposes the protected EnsureChildControls, which builds the tree only if it has not been
        /// built yet.
        /// </summary>
        public void DoEnsureChildControls()
        {
            this.EnsureChildControls();
        }


        #region Client script

        /// <summary>
        /// Left empty because the height scripts for each duty are registered from OnPreRender
        /// through RegisterDutyHeightScript.
        /// </summary>
        public override void RegisterHeightScript(string strDivID, string strUniqueScriptID)
        {
            // do notting, the acutal script to calculate the height
            // is executed from within the function RegisterDutyHeightScript
        }

        public override void FireEventHandlers()
        {            
            // do notting
        }

        /// <summary>
        /// Registers SetDutyHeight for the duty's inner cell, hoster cell and spacer. The key
        /// includes the unique element hash, so each duty gets its own script, and a second
        /// registration with the same type and key is not added again.
        /// </summary>
        protected override void RegisterDutyHeightScript(string strDivID, string strCellID, string strSpaceID, string strUniqueScriptID)
        {
            string cmd = string.Format("SetDutyHeight('{0}', '{1}', '{2}');", strDivID, strCellID, strSpaceID);
            m_Page.ClientScript.RegisterStartupScript(GetType(), "DutyScript" + strUniqueScriptID, cmd, true);
        }

        protected override void OnDutyRenderControl(HtmlTextWriter writer)
        {
            // do notting. We need this method call for displaying the duty controls with in the calendar
        }

        #endregion
      
        /// <summary>
        /// Picks the given date, otherwise the date kept in session, otherwise today at midnight.
        /// It then recomputes the week dates, shows that month, selects every week date in the
        /// calendar and stores the last of them in session. A later call without a date therefore
        /// starts from that stored date.
        /// </summary>
        private void SetSelectedDate(DateTime? dtDate)
        {
            m_bSettingDate = true;

            DateTime? dtSelectedDate = null;
            
            if (!dtDate.HasValue)
            {
                if (HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"] != null)
                {
                    dtSelectedDate = (DateTime) HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"];
                }
            }
            else
            {
                dtSelectedDate = dtDate.Value;
            }

            if (dtSelectedDate == null)
            {
                //
                // Setzen des Default-Datums auf den heutigen Tag
                //

                dtSelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            }

            m_dtSelectedDate = dtSelectedDate;

            // The resulting week dates drive the calendar selection below.
            m_dictWeekDates = GetWeekDatesAroundDate();

            this.DateTimePicker.VisibleDate = dtSelectedDate.Value;

            // The old selection is cleared so that only the current week stays highlighted.
            this.DateTimePicker.SelectedDates.Clear();

            DateTime dtLastDate = dtSelectedDate.Value;

            // fill the date to last date shoing date
            foreach (DateTime date in m_dictWeekDates.Values)
            {
                this.DateTimePicker.SelectedDates.Add(date);
                dtLastDate = date;
            }          

            // Stores the last week date, not the chosen date; if the week dictionary is empty,
            // dtLastDate remains the chosen date.
            HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"] = dtLastDate;

            m_bSettingDate = false;
        }

        /// <summary>
        /// Ignores events raised while SetSelectedDate is changing the calendar. Otherwise the
        /// calendar's SelectedDate becomes the new selection; after a week-selector click this is
        /// the first of the selected dates.
        /// </summary>
        protected override void DutyWebControl_SelectionChanged(object sender, EventArgs e)
        {
            if (m_bSettingDate)
            {
                return;
            }

            System.Web.UI.WebControls.Calendar cal = sender as System.Web.UI.WebControls.Calendar;
            this.SetSelectedDate(cal.SelectedDate);
        }

        protected override void ProceedPost()
        {
            //do notting
        }

        #region Web control creation methods

        /// <summary>
        /// Builds the content of a duty's merged cell: a one-cell table whose cell carries
        /// strControlID and is stored as dutyInfo.WebControl. The cell holds the account name and
        /// the time range, and for Single or Start segments a spacer panel and a checkbox.
        /// </summary>
        protected override Control GetWebControlDutyTimeframe(DutyAccountWebCrtlInfo dutyInfo, string strControlID, string strSpaceId)
        {
            Table outerTable = new Table();

            outerTable.CellPadding = 0;
            outerTable.CellSpacing = 0;
            outerTable.CssClass = CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY;

            TableRow outerRow = new TableRow();

            outerTable.Rows.Add(outerRow);

            TableCell outerCell = new TableCell();
            outerCell.ID = strControlID;

            outerRow.Cells.Add(outerCell);

            dutyInfo.WebControl = outerCell;

            // Kann vom abgeleiteten Objekt implementiert werden
            this.OnRenderDuty(dutyInfo);

            // Names longer than 60 characters are cut to 60, get '...' appended and show the full
            // name as tooltip. A 75-character name shows its first 60 characters plus '...', while
            // a 40-character name shows in full with an empty tooltip.
            Label lblDuty = new Label();

            string strAccountNameFormated = dutyInfo.DutyAccount.AccountName.Length > 60 ? dutyInfo.DutyAccount.AccountName.Substring(0, 60) : dutyInfo.DutyAccount.AccountName;
            string strAccountNameToolTip = dutyInfo.DutyAccount.AccountName.Length > 60 ? dutyInfo.DutyAccount.AccountName : "";

            lblDuty.Text = Evtaria.Common.Text.StringHelper.FormatText(strAccountNameFormated, 10, -1, false);

            if (dutyInfo.DutyAccount.AccountName.Length > 60)
            {
                lblDuty.Text += "...";
            }

            lblDuty.ToolTip = strAccountNameToolTip;
            lblDuty.CssClass = CSS_CLASS_WEEKVIEW_DUTY_TEXT_ACCOUNT;

            outerCell.Controls.Add(lblDuty);

            // Separates the account name from the time range.
            outerCell.Controls.Add(new LiteralControl(",<br />"));

            Label lblDutyStart = null;

            Label lblDutyEnd = new Label();
            lblDutyEnd.CssClass = CSS_CLASS_WEEKVIEW_DUTY_TEXT_TIMEFRAME;
            DateTimeHelper dtHelper = new DateTimeHelper();

            // Simple Duty
            if (dutyInfo.DutyRangeType == DutyDayRangeType.Single)
            {
                // A single-day duty shows only its start and end times. Other range types show
                // each end as a short date with the year text removed by Replace, followed by the
                // time, because such a duty crosses days.
                lblDutyEnd.Text = DateTimeHelper.ToTimeString(ToDisplayTime(dutyInfo.DutyAccount.DutyStart)) + " - " + DateTimeHelper.ToTimeString(ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible));
            }
            else
            {
                lblDutyEnd.Text = ToDisplayTime(dutyInfo.DutyAccount.DutyStart).ToShortDateString().Replace(ToDisplayTime(dutyInfo.DutyAccount.DutyStart).Year.ToString(), "");
                lblDutyEnd.Text += " ";
                lblDutyEnd.Text += DateTimeHelper.ToTimeString(ToDisplayTime(dutyInfo.DutyAccount.DutyStart));
                lblDutyEnd.Text += " - ";
                lblDutyEnd.Text += ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).ToShortDateString().Replace(ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).Year.ToString(), "");
                lblDutyEnd.Text += " ";
                lblDutyEnd.Text += DateTimeHelper.ToTimeString(ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible));
                lblDutyEnd.Text += "<br />";


                // An extra empty label follows the range text only for multi-day segments.
                lblDutyStart = new Label();
            }

            outerCell.Controls.Add(lblDutyEnd);

            if (lblDutyStart != null)
            {
                outerCell.Controls.Add(lblDutyStart);
            }

            // Only Single and Start segments get the spacer and the checkbox, so a duty spanning
            // several days shows them once. The checkbox ID is built from the duty's IDDuty.
            if (dutyInfo.DutyRangeType == DutyDayRangeType.Single || dutyInfo.DutyRangeType == DutyDayRangeType.Start)
            {
                CheckBox chxSelected = new CheckBox();
                chxSelected.ID = "ID_CHK_DUTY_" + dutyInfo.DutyAccount.IDDuty.ToString();
                chxSelected.CssClass = CSS_CLASS_CHECKBOX_DUTY;

                Panel m_pnlSpace = new Panel();
                m_pnlSpace.ID = strSpaceId;

                // Writes to m_currentDutyInfo, not to the dutyInfo parameter; FormatDutyCells sets
                // both to the same object before the call, and OnPreRender later uses this panel's
                // ClientID as the spacer ID.
                m_currentDutyInfo.SpacerPanel = m_pnlSpace;

                outerCell.Controls.Add(m_pnlSpace);
                outerCell.Controls.Add(chxSelected);
            }

            return outerTable;
        }

        /// <summary>
        /// Builds the week grid: a title row spanning 8 columns (the time column plus the week
        /// days), a day-name row with holiday names, then 48 slot rows, one for each full and half
        /// hour. Each occupied slot cell holds its account's hash code as text for a while, so
        /// FormatDutyCells can find and merge it.
        /// </summary>
        protected override Control GetWebControlWeekView()
        {
            string strCellCssClass = "";
            string strCellCssClassDuty = "";

            Table tbl = new Table();
            m_calendarTable = tbl;
            tbl.CssClass = CSS_CLASS_WEEKVIEW;
            tbl.ID = ID_CALENDARX_VIEW;
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;

            TableRow row = null;

            int iCellIndex = 0;

            // First Row ...

            row = new TableRow();

            row.Cells.Add(new TableCell());
            iCellIndex = row.Cells.Count - 1;

            row.Cells[iCellIndex].ColumnSpan = 8;

            row.Cells[iCellIndex].CssClass = CSS_CLASS_WEEKVIEW_TITLE;

            row.Cells[iCellIndex].Style.Add(HtmlTextWriterStyle.BackgroundImage, ImageUrlHeaderBackground);

            row.Cells[iCellIndex].Text = GetWeekDateRangeText();

            tbl.Rows.Add(row);

            // Seconds Row ...

            row = new TableRow();

            row.Cells.Add(new TableCell());
            iCellIndex = row.Cells.Count - 1;

            // Top-left cell above the time column; its width comes from the style block added in
            // the constructor.
            row.Cells[iCellIndex].CssClass = CSS_CLASS_WEEKVIEW_TIMESDAYS_CELL;

            // Column order follows the key order of WeekDates, and the slot loop below uses the
            // same order, so the columns line up with these headers.
            foreach (DayOfWeek day in WeekDates.Keys)
            {
                row.Cells.Add(new TableCell());
                iCellIndex = row.Cells.Count - 1;
                row.Cells[iCellIndex].Controls.Add(new LiteralControl(CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day)));
                row.Cells[iCellIndex].CssClass = CSS_CLASS_WEEKVIEW_DAYS;

                // Check for holiday
                Holiday holiday = WebPage.GetHolidayByDateTime(WeekDates[day], Holidays, true);
                if (holiday != null)
                {
                    Panel pnlHoliday = new Panel();
                    pnlHoliday.Controls.Add(new LiteralControl(holiday.Name));
                    row.Cells[iCellIndex].Controls.Add(pnlHoliday);
                }
            }

            tbl.Rows.Add(row);

            // next rows ...
            
            List<string> arrayDutyHashes = new List<string>();

            // For hour h, row1 is the h:00 slot and row2 the h:30 slot; 24 hours give 48 rows,
            // each starting with a time label cell.
            for (int h = 0; h < 24; h++)
            {
                DutyAccount account = null;

                TableRow row1 = new TableRow();

                row1.Cells.Add(new TableCell());
                iCellIndex = row1.Cells.Count - 1;
                row1.Cells[iCellIndex].Text = DateTimeHelper.ToTimeString(new DateTime(1, 1, 1, h, 0, 0, CultureInfo.CurrentCulture.Calendar));
                row1.Cells[iCellIndex].CssClass = CSS_CLASS_WEEKVIEW_TIMES;
                row1.Cells[iCellIndex].HorizontalAlign = HorizontalAlign.Center;

                TableRow row2 = new TableRow();

                row2.Cells.Add(new TableCell());
                iCellIndex = row2.Cells.Count - 1;
                row2.Cells[iCellIndex].Text = DateTimeHelper.ToTimeString(new DateTime(1, 1, 1, h, 30, 0, CultureInfo.CurrentCulture.Calendar));
                row2.Cells[iCellIndex].CssClass = CSS_CLASS_WEEKVIEW_TIMES;
                row2.Cells[iCellIndex].HorizontalAlign = HorizontalAlign.Center;

                foreach (DayOfWeek day in WeekDates.Keys)
                {
                    Holiday testHoliday = WebPage.GetHolidayByDateTime(WeekDates[day], Holidays, true);

                    // Holiday columns get the holiday variants of the empty-slot and hoster-cell
                    // classes.
                    if (testHoliday != null)
                    {
                        strCellCssClass = CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY_HOLIDAY;
                        strCellCssClassDuty = CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL_HOLIDAY;
                    }
                    else
                    {
                        strCellCssClass = CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY;
                        strCellCssClassDuty = CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL;
                    }

                    // Looks up the account that occupies this day at h:00; the same lookup is done
                    // for h:30 below.
                    account = GetAccountForDutyDisplayTime(WeekDates[day], h, 0);

                    row1.Cells.Add(new TableCell());
                    iCellIndex = row1.Cells.Count - 1;

                    if (account != null)
                    {
                        // The hash code marks the cell so that FormatDutyCells can group the cells
                        // of one account; each hash is collected only once.
                        string strDutyCellID = account.GetHashCode().ToString();

                        row1.Cells[iCellIndex].Text = strDutyCellID;

                        if (!arrayDutyHashes.Contains(strDutyCellID))
                            arrayDutyHashes.Add(strDutyCellID);
                    }
                    else
                    {
                        row1.Cells[iCellIndex].CssClass = strCellCssClass;
                    }

                    account = GetAccountForDutyDisplayTime(WeekDates[day], h, 30);

                    row2.Cells.Add(new TableCell());
                    iCellIndex = row2.Cells.Count - 1;

                    if (account != null)
                    {
                        string strDutyCellID = account.GetHashCode().ToString();

                        row2.Cells[iCellIndex].Text = strDutyCellID;

                        if (!arrayDutyHashes.Contains(strDutyCellID))
                            arrayDutyHashes.Add(strDutyCellID);
                    }
                    else
                    {
                        row2.Cells[iCellIndex].CssClass = strCellCssClass;
                    }
                }   // foreach day of week

                tbl.Rows.Add(row1);
                tbl.Rows.Add(row2);
            }

            // Formartiert und erstellt die Webcontrols für die Duty-Accounts. Theoretisch sollte dies nach dem
            // erstellen aller Controls erfolgen
            this.FormatDutyCells(ref tbl, arrayDutyHashes.ToArray(), strCellCssClassDuty);

            return tbl;
        }

        /// <summary>
        /// Turns the marker cells into merged duty cells. GetTableCellsByText returns, for each
        /// hash, an array of cell groups. In each group the first cell is kept, with RowSpan equal
        /// to the group size, and the remaining cells are removed from the table. Both collections
        /// are recreated on every call, so infos from an earlier build are dropped.
        /// </summary>
        protected override void FormatDutyCells(ref Table table, string[] arrayDutyHashes, string strCssClassHosterCell)
        {
            m_listDutyAccounts = new List<DutyAccountWebCrtlInfo>();
            m_dictDutyInfos = new Dictionary<string, DutyAccountWebCrtlInfo>();
            Dictionary<string, TableCell[][]> arrayCellsByText = GetTableCellsByText(ref table, arrayDutyHashes);

            System.Collections.IEnumerator enu = arrayCellsByText.Keys.GetEnumerator();

            while (enu.MoveNext())
            {
                string strDutyHash = enu.Current.ToString();

                List<TableCell> arrayAllTableCells = new List<TableCell>();

                TableCell[][] arrayCells = arrayCellsByText[strDutyHash];

                if (arrayCells.Length > 0)
                {
                    int iCurrentDuty = 0;

                    foreach (TableCell[] cells in arrayCells)
                    {
                        if (cells.Length > 0)
                        {
                            DutyAccount account = null;
                            DutyAccountWebCrtlInfo currentDutyInfo = null;
                            TableCell mergeCell = cells[0];

                            string strUniqueElementHash = cells.GetHashCode().ToString();

                            // A group of three cells, for example, gives its first cell RowSpan 3
                            // and leaves two cells for removal.
                            mergeCell.RowSpan = cells.Length;

                            // The hash is resolved back to an account in DataSource, which is read
                            // as a List<DutyAccount>. Without a DataSource or a match, the cell
                            // keeps its RowSpan but gets no content, no ID and no info entry.
                            if (this.DataSource != null)
                            {
                                account = DutyAccount.GetDutyAccountByHashCode(((List<DutyAccount>) DataSource).ToArray(), strDutyHash);
                            }
                            if (account != null)
                            {
                                // iCurrentDuty is the group's position among this account's groups
                                // and arrayCells.Length is the number of groups; the second of
                                // three segments, for example, gets 1 and 3.
                                currentDutyInfo = new DutyAccountWebCrtlInfo(account, iCurrentDuty, arrayCells.Length);

                                m_listDutyAccounts.Add(currentDutyInfo);

                                // The IDs for the hoster cell, inner cell and spacer share the
                                // group array's hash code, which also keys m_dictDutyInfos;
                                // Dictionary.Add throws if that key appears twice.
                                string strControlID = ID_TD_DUTY_HOSTER + strUniqueElementHash;
                                string strDivID = ID_DIV_DUTY + strUniqueElementHash;
                                string spacerID = ID_DIV_DUTY_SPACER + strUniqueElementHash;

                                mergeCell.Text = "";
                                mergeCell.CssClass = strCssClassHosterCell;
                                mergeCell.ID = strControlID;

                                // Must be set before GetWebControlDutyTimeframe is called, because
                                // that method attaches the spacer panel to m_currentDutyInfo.
                                m_currentDutyInfo = currentDutyInfo;

                                this.m_currentDutyInfo.Cell = mergeCell;
                                this.m_currentDutyInfo.DivId = strDivID;
                                this.m_currentDutyInfo.ProvisionalSpacerId = spacerID;
                                this.m_currentDutyInfo.UniqueElementHash = strUniqueElementHash;

                                m_dictDutyInfos.Add(strUniqueElementHash, m_currentDutyInfo);

                                Table tableTimeFrame = this.GetWebControlDutyTimeframe(currentDutyInfo, strDivID, spacerID) as Table;

                                mergeCell.Controls.Add(tableTimeFrame);
                            }

                            // Cells after the first are covered by the RowSpan and are collected
                            // for removal.
                            for (int j = 1; j < cells.Length; j++)
                            {
                                arrayAllTableCells.Add(cells[j]);
                            }

                            // Counted even when no account was found, so the indexes match the
                            // group positions.
                            iCurrentDuty++;
                        }
                    }

                    // Removal waits until all groups of this hash have been processed.
                    this.RemoveTableCells(arrayAllTableCells.ToArray(), ref table);
                }
            }
            // Hook called once, after all duty cells are formatted.
            this.OnRenderDutyFinished();

        }

        #endregion

        /// <summary>
        /// Registers the height scripts at pre-render, when the control tree is complete, so the
        /// ClientID values match the rendered elements.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (m_dictDutyInfos != null)
            {
                foreach (DutyAccountWebCrtlInfo info in m_dictDutyInfos.Values)
                {
                    string strSpacerID;

                    // ProvisionalSpacerId is used when no spacer panel was created, which is the
                    // case for segments that are neither Single nor Start.
                    if (info.SpacerPanel == null)
                    {
                        strSpacerID = info.ProvisionalSpacerId;
                    }
                    else
                    {
                        strSpacerID = info.SpacerPanel.ClientID;
                    }

                    // After its script is registered, each info is passed to PreRenderDuty on
                    // PageDutyManagement, read as an ExtendedWebPageDutyManagement.
                    RegisterDutyHeightScript(info.WebControl.ClientID, info.Cell.ClientID, strSpacerID, info.UniqueElementHash);

                    (this.PageDutyManagement as ExtendedWebPageDutyManagement).PreRenderDuty(info);
                }
            }
        }

        /// <summary>
        /// Calendar subclass that exposes the protected RaisePostBackEvent, so CreateChildControls
        /// can replay a posted calendar event on a calendar created in this request.
        /// </summary>
        private class NewCalendarControl : System.Web.UI.WebControls.Calendar
        {
            public NewCalendarControl()
            {
            }

            public void ProcessPostback()
            {
                // Passes __EVENTARGUMENT from the current form to the calendar, which reads it as
                // a day, week or month-navigation command.
                RaisePostBackEvent(HttpContext.Current.Request.Form["__EVENTARGUMENT"]);
            }
        }
    }
}
