/*
 * Renders a week planner for duties: an ASP.NET calendar picker on the left and, beside it, a
 * table with one column per day of the selected week and one row per half hour. Each duty from the
 * bound List<DutyAccount> is drawn as a merged block in every day column it covers. RenderControl
 * builds the layout table. GetWebControlWeekView writes the hash code of the covering duty into
 * each slot, and FormatDutyCells then groups equal hashes column by column, turns the first cell
 * into a row-spanning host holding the duty panel and removes the rest. Slot times are converted
 * from the display zone to the database zone before they are compared with duty start and end, and
 * labels are converted back for display. Deletion works through posted checkboxes whose IDs carry
 * the duty ID; assigning DutyDeleteTriggerID parses the current POST and raises DeleteDutys.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using Evtaria.Web.UI.Controls.Calendar;
using System.Collections.Generic;
using Evtaria.Common.Text;
using Evtaria.Web.Helper;
using System.Drawing;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Derives from DataBoundControl, so duties arrive through DataSource, which ValidateDataSource
    /// restricts to exactly List&lt;DutyAccount&gt;; GetAccountForDutyDisplayTime and
    /// FormatDutyCells cast it back to that type.
    /// </summary>
    public class DutyWebControl : DataBoundControl
    {
        /// <summary>
        /// OnSelectionChanged raises this with the stored selected date, not with the whole range
        /// the calendar selected.
        /// </summary>
        public delegate void DutyDateSelectionChangedHandler(DateTime selectedDate);
        /// <summary>
        /// Lets handlers adjust the panel of one duty block; the info's WebControl already points
        /// to that panel when the event fires.
        /// </summary>
        public delegate void RenderDutyEventHandler(DutyAccountWebCrtlInfo dutyInfo);
        public delegate void RenderDutyFinishedEventHandler();

        /// <summary>
        /// Receives the duty IDs parsed from the names of the posted duty checkboxes.
        /// </summary>
        public delegate void DeleteDutysEventHandler(int[] nDutyIDs);
        public delegate void DeleteVisibleDutysEventHandler();

        /// <summary>
        /// Position of one day column within a duty's run of columns. GetWebControlDutyTimeframe
        /// shows only times for Single and dates with times otherwise, and it adds the delete
        /// checkbox only for Single and Start.
        /// </summary>
        public enum DutyDayRangeType
        {
            Single = 0,
            Start = 1,
            Middle = 2,
            End = 3
        }

        public enum DutyTimeMinuteType
        {
            Invalid = 0,
            HalfHourStart = 1,
            HalfHourEnd = 2
        }

        #region Protected Constants
        //Control Ids:
        protected const string ID_DATETIME_PICKER = "ID_DATETIME_PICKER";
        protected const string ID_CALENDARX_VIEW = "ID_CALENDARX_VIEW";
        /// <summary>
        /// ID_TD_DUTY_HOSTER, ID_DIV_DUTY and ID_DIV_DUTY_SPACER are prefixes that FormatDutyCells
        /// joins with a per-column hash code, giving each block its own IDs for the client height
        /// script.
        /// </summary>
        protected const string ID_DIV_DUTY = "ID_DIV_DUTY";
        protected const string ID_TD_DUTY_HOSTER = "ID_TD_DUTY_HOSTER";
        /// <summary>
        /// Prefix of each delete checkbox ID; ProceedPost picks posted form keys that contain it
        /// and reads the number after the separator as the duty ID.
        /// </summary>
        protected const string ID_CHK_DUTY = "ID_CHK_DUTY";
        protected const string ID_DIV_DUTY_SPACER = "ID_DIV_DUTY_SPACER";
        protected const string INDEXER_SEPARATOR = "_";

        //CSS Classes to be used:
        protected const string CSS_CLASS_CALENDAR = "Calendar";
        protected const string CSS_CLASS_CALENDAR_TODAY = "CalendarToday";
        protected const string CSS_CLASS_CALENDAR_WEEKEND = "CalendarWeekend";
        protected const string CSS_CLASS_CALENDAR_TITLE = "CalendarTitle";
        protected const string CSS_CLASS_CALENDAR_SELECTOR = "CalendarSelector";
        protected const string CSS_CLASS_CALENDAR_SELECTED_DAY = "CalendarSelectedDay";
        protected const string CSS_CLASS_CALENDAR_OTHER_MONTH = "CalendarOtherMonth";
        protected const string CSS_CLASS_CALENDAR_NEXT_PREV = "CalendarNextPrev";
        protected const string CSS_CLASS_CALENDAR_DAY = "CalendarDayStyle";
        protected const string CSS_CLASS_CALENDAR_DAY_HEADER = "CalendarDayHeaderStyle";
        protected const string CSS_CLASS_WEEKVIEW = "WeekView";
        protected const string CSS_CLASS_WEEKVIEW_TITLE = "WeekViewTitle";
        protected const string CSS_CLASS_WEEKVIEW_DAYS = "WeekViewDays";
        protected const string CSS_CLASS_WEEKVIEW_TIMES = "WeekViewTimes";
        protected const string CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY = "WeekViewEmptyTimeFrame";
        protected const string CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY_HOLIDAY = "WeekViewEmptyTimeFrameHoliday";
        protected const string CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY = "WeekViewDutyTimeFrame";
        protected const string CSS_CLASS_WEEKVIEW_TIMESDAYS_CELL = "WeekViewTimesDaysCell";
        protected const string CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL = "WeekViewDutyHosterCell";
        protected const string CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL_HOLIDAY = "WeekViewDutyHosterCellHoliday";
        protected const string CSS_CLASS_WEEKVIEW_DUTY_TEXT_ACCOUNT = "WeekViewDutyTextAccount";
        protected const string CSS_CLASS_WEEKVIEW_DUTY_TEXT_TIMEFRAME = "WeekViewDutyTextTimeframe";
        protected const string CSS_CLASS_WEEKVIEW_DUTY_TEXT_RANGEINDEX = "WeekViewDutyTextRangeIndex";
        protected const string CSS_CLASS_CHECKBOX_DUTY = "CheckboxDuty";


        /// <summary>
        /// Line length passed to StringHelper.FormatText for the account name shown in each duty
        /// block.
        /// </summary>
        protected const int MAX_LINE_LEN_DUTY_ACCOUNT_NAME = 10;
        #endregion

        #region Members
        protected Color m_colorLinkColorCalendar = Color.Black;
        /// <summary>
        /// Resolved from an embedded web resource when the control is constructed. It serves as the
        /// picker's title background and as the CSS background-image value of the week title cell.
        /// </summary>
        protected string m_strImageUrlHeaderBackground = WebResourceHelper.GetInstance().GetWebResourceUrl("images.header_background.gif");
        protected string m_strCalendarSkinId = "";
        /// <summary>
        /// Script block calling InitDocument(); OnDutyRenderControl adds it to Controls when
        /// rendering.
        /// </summary>
        protected WebControlScripting m_ScriptCode = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
        /// <summary>
        /// Taken from the current HTTP handler at construction, so the control must be created
        /// during a request; used to register the client height scripts.
        /// </summary>
        protected Page m_Page = (Page)HttpContext.Current.Handler;
        /// <summary>
        /// Set by GetWebControlWeekView to the table it has just built.
        /// </summary>
        protected Table m_calendarTable;
        protected WebControlCalendar m_dtPicker;
        /// <summary>
        /// Cache of the week's dates keyed by weekday; WeekDates fills it lazily and the
        /// SelectedDate setter rebuilds it.
        /// </summary>
        protected Dictionary<DayOfWeek, DateTime> m_dictWeekDates;
        /// <summary>
        /// Null means no date has been chosen; GetWeekDatesAroundDate then falls back to the
        /// picker's visible date or to today.
        /// </summary>
        protected DateTime? m_dtSelectedDate = null;
        /// <summary>
        /// Stays null until the TimeZoneDisplay or TimeZoneDatabase getter fills in its default.
        /// </summary>
        public TimeZoneInfo m_timeZoneDisplay = null;
        public TimeZoneInfo m_timeZoneDatabase = null;
        protected string m_strDutyDeleteTriggerID = "";
        protected string m_strDutyDeleteVisibleTriggerID = "";
        /// <summary>
        /// Starts empty so holiday lookups work without a caller setting Holidays.
        /// </summary>
        protected List<Holiday> m_listHolidays = new List<Holiday>();
        #endregion

        #region Public Properties
        public WebPageDutyManagement PageDutyManagement { get; set; }

        public Color LinkColorCalendar
        {
            get { return m_colorLinkColorCalendar; }
            set { m_colorLinkColorCalendar = value; }
        }

        public string ImageUrlHeaderBackground
        {
            get { return m_strImageUrlHeaderBackground; }
            set { m_strImageUrlHeaderBackground = value; }
        }

        public string CalendarSkinId
        {
            get { return this.m_strCalendarSkinId; }
            set { this.m_strCalendarSkinId = value; }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// The setter keeps the value only if it is a WebControlCalendar; because of the as cast,
        /// any other Calendar is stored as null.
        /// </summary>
        protected virtual System.Web.UI.WebControls.Calendar DateTimePicker
        {
            get { return this.m_dtPicker; }
            set { this.m_dtPicker = value as WebControlCalendar; }
        }

        protected Dictionary<DayOfWeek, DateTime> WeekDates
        {
            get 
            {
                // Computed on first read from the selected or visible date at that moment. Later
                // changes to the picker's month are not reflected until SelectedDate is set again.
                if (this.m_dictWeekDates == null)
                {
                    m_dictWeekDates = this.GetWeekDatesAroundDate();
                }
                return this.m_dictWeekDates; 
            }
        }
        #endregion

        #region Property Wrappers
        public DateTime FirstWeekDate
        {
            // Looks up the culture's first weekday, so the cached dictionary must contain a key
            // for it.
            get { return WeekDates[CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek]; }
        }

        public DateTime LastWeekDate
        {
            get
            {
                // Advances the key enumerator once per key, which leaves it on the last key in
                // enumeration order; with seven keys, the seventh MoveNext lands on the last
                // weekday.
                IEnumerator enumerator = WeekDates.Keys.GetEnumerator();
                for (int i = 0; i < WeekDates.Keys.Count; i++)
                {
                    enumerator.MoveNext();
                }
                DateTime dtReturn = WeekDates[(DayOfWeek)enumerator.Current];
                // Adds 23:59:59 so the value marks the end of that day rather than its start.
                return dtReturn.Add(new TimeSpan(23, 59, 59));
            }
        }

        public Color SelectedDayBackColor
        {
            set
            {
                // Ignored while the picker has not been created yet.
                if (this.DateTimePicker != null)
                {
                    this.DateTimePicker.SelectedDayStyle.BackColor = value;
                }
            }
        }

        public Color TodayDayForeColor
        {
            set
            {
                if (this.DateTimePicker != null)
                {
                    this.DateTimePicker.TodayDayStyle.ForeColor = value;
                }
            }
        }

        public string DutyDeleteTriggerID
        {
            get { return this.m_strDutyDeleteTriggerID; }
            set
            {
                m_strDutyDeleteTriggerID = value;
                // Assigning this ID also processes the current request's form, so DeleteDutys
                // handlers must be attached before this property is set.
                this.ProceedPost();
            }
        }

        public string DutyDeleteVisibleTriggerID
        {
            get { return this.m_strDutyDeleteVisibleTriggerID; }
            set
            {
                m_strDutyDeleteVisibleTriggerID = value;
            }
        }

        public virtual DateTime? SelectedDate
        {
            get { return this.m_dtSelectedDate; }
            set
            {
                m_dtSelectedDate = value;
                // Rebuilds the week cache at once so WeekDates, FirstWeekDate and LastWeekDate
                // follow the new date; with null it falls back to the visible date or today.
                m_dictWeekDates = this.GetWeekDatesAroundDate();

                // Moves the picker's shown month to the chosen date; this dereferences
                // DateTimePicker, so the picker must exist first.
                if (value.HasValue)
                    DateTimePicker.VisibleDate = value.Value;
            }
        }

        public DateTime VisibleDate
        {
            get 
            {
                // Year 1 is the picker's DateTime.MinValue default, meaning no month has been
                // shown yet; the first date of the cached week is returned instead.
                if (DateTimePicker.VisibleDate.Year == 1)
                {
                    return WeekDates[CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek];
                }
                else
                {
                    return DateTimePicker.VisibleDate;
                }
            }
        }

        public List<Holiday> Holidays
        {
            get { return m_listHolidays; }
            set { m_listHolidays = value; }
        }
        #endregion

        #region Events
        public event DeleteDutysEventHandler DeleteDutys;
        public event DeleteVisibleDutysEventHandler DeleteVisibleDutys;

        public event RenderDutyEventHandler RenderDuty;
        public event RenderDutyFinishedEventHandler RenderDutyFinished;

        public event DutyDateSelectionChangedHandler SelectionChanged;

        public event MonthChangedEventHandler VisibleMonthChanged;
        #endregion

        #region Constructors
        public DutyWebControl()
        {
        }

        /// <summary>
        /// Sets the appearance fields before CreateChildControls so the new picker uses them for
        /// its title image, skin and next/previous link colour.
        /// </summary>
        public DutyWebControl(string strImageUrlHeaderBackground, string strCalendarSkinId, Color colorLinkColorCalendar)
        {
            m_strImageUrlHeaderBackground = strImageUrlHeaderBackground;
            m_strCalendarSkinId = strCalendarSkinId;
            m_colorLinkColorCalendar = colorLinkColorCalendar;

            this.CreateChildControls();

            int nDefaultAccountColWidthPercent = 0;
            // Sizes the time column from the culture's short time pattern. A pattern longer than
            // five characters, such as the seven-character h:mm tt with an AM/PM marker, gets 11
            // percent; HH:mm, with exactly five, gets 6 percent.
            int nTimeLength = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Length;
            
            if (nTimeLength > 5)
            {
                nDefaultAccountColWidthPercent = 11;
            }
            else
            {
                nDefaultAccountColWidthPercent = 6;
            }
            // Doubled braces make string.Format emit literal CSS braces. The style goes into the
            // page head, which must be a server-side head element because Page.Header is null
            // without one.
            string strCellCss = string.Format("<style>.{0} {{ width:{1}% }}</style>", CSS_CLASS_WEEKVIEW_TIMESDAYS_CELL, nDefaultAccountColWidthPercent);
            ((Page)HttpContext.Current.Handler).Header.Controls.Add(new LiteralControl( strCellCss));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Forwards to the WebControlCalendar; the cast requires the picker to be of that type.
        /// </summary>
        public virtual void FireEventHandlers()
        {
            ((WebControlCalendar)(this.DateTimePicker)).FireEventHandlers();
        }
        #endregion
        
        #region Protected Methods
        #region Control Creation and WebControl Rendering Methods
        /// <summary>
        /// Creates the embedded child control.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // Builds the picker only once, so repeated calls keep the same instance and do not
            // attach the event handlers twice.
            if (this.DateTimePicker == null)
            {
                this.DateTimePicker = new WebControlCalendar();
                this.DateTimePicker.SelectionMode = CalendarSelectionMode.Day;
                this.DateTimePicker.DayNameFormat = DayNameFormat.Short;
                this.DateTimePicker.TitleFormat = TitleFormat.MonthYear;

                this.DateTimePicker.Enabled = true;
                this.DateTimePicker.UseAccessibleHeader = true;

                
                this.DateTimePicker.CellPadding = 4;
                this.DateTimePicker.ID = ID_DATETIME_PICKER;
                this.DateTimePicker.SelectionChanged += new EventHandler(this.DutyWebControl_SelectionChanged);
                this.DateTimePicker.VisibleMonthChanged += new MonthChangedEventHandler(this.DutyWebControl_VisibleMonthChanged);
                this.DateTimePicker.UseAccessibleHeader = true;
                this.DateTimePicker.EnableViewState = true;

                // This later assignment overrides the Day mode set above, so users can select
                // either a day or a whole week.
                this.DateTimePicker.SelectionMode = CalendarSelectionMode.DayWeek;
                ((WebControlCalendar)(this.DateTimePicker)).WeekOfSelectedDaySelected = true;

                this.DateTimePicker.CssClass = CSS_CLASS_CALENDAR;
                this.DateTimePicker.TodayDayStyle.CssClass = CSS_CLASS_CALENDAR_TODAY;
                this.DateTimePicker.WeekendDayStyle.CssClass = CSS_CLASS_CALENDAR_WEEKEND;
                this.DateTimePicker.TitleStyle.CssClass = CSS_CLASS_CALENDAR_TITLE;
                this.DateTimePicker.SelectorStyle.CssClass = CSS_CLASS_CALENDAR_SELECTOR;
                this.DateTimePicker.SelectedDayStyle.CssClass = CSS_CLASS_CALENDAR_SELECTED_DAY;
                this.DateTimePicker.OtherMonthDayStyle.CssClass = CSS_CLASS_CALENDAR_OTHER_MONTH;
                this.DateTimePicker.NextPrevStyle.CssClass = CSS_CLASS_CALENDAR_NEXT_PREV;
                this.DateTimePicker.NextPrevStyle.ForeColor = LinkColorCalendar;
                this.DateTimePicker.DayStyle.CssClass = CSS_CLASS_CALENDAR_DAY;
                this.DateTimePicker.DayHeaderStyle.CssClass = CSS_CLASS_CALENDAR_DAY_HEADER;

                ((WebControlCalendar)(this.DateTimePicker)).BackgroundImageUrlTitle = this.ImageUrlHeaderBackground;
                ((WebControlCalendar)(this.DateTimePicker)).HeaderBottomBorder = "1px solid #999999";

                // A skin is applied only when an ID was given; ApplyStyleSheetSkin uses the Page
                // this control belongs to.
                if (!String.IsNullOrEmpty(this.CalendarSkinId))
                {
                    this.DateTimePicker.SkinID = this.CalendarSkinId;
                    this.DateTimePicker.ApplyStyleSheetSkin(this.Page);
                }
            }
        }

        protected virtual void ProceedPost()
        {
            // Does nothing unless the request is a POST whose form contains the trigger control's
            // key.
            if (HttpContext.Current.Request.HttpMethod == "POST")
            {
                if (Array.IndexOf(HttpContext.Current.Request.Form.AllKeys, m_strDutyDeleteTriggerID) != -1)
                {

                    List<int> listDutys = new List<int>();
                    
                    // Browsers post only checked checkboxes, so each key containing the checkbox
                    // prefix stands for a duty chosen for deletion.
                    foreach (string strKey in HttpContext.Current.Request.Form.AllKeys)
                    {
                        if (strKey.Contains(ID_CHK_DUTY))
                        {
                            // Parses the number after the underscore in the key, which
                            // GetWebControlDutyTimeframe set to the duty's IDDuty.
                            listDutys.Add(WebIOHelper.GetInstance().GetSeperatedIntFromString(strKey, INDEXER_SEPARATOR));
                        }
                    }
                    // DeleteDutys is raised only when at least one duty was checked.
                    if (listDutys.Count > 0)
                    {
                        OnDeleteDuties(listDutys.ToArray());
                    }
                }
            }
        }
        
        protected void OnDeleteDuties(int[] nDutyIDs)
        {
            if (this.DeleteDutys != null)
            {
                this.DeleteDutys(nDutyIDs);
            }
        }

        protected void OnDeleteVisibleDuties()
        {
            if (this.DeleteVisibleDutys != null)
            {
                this.DeleteVisibleDutys();
            }
        }

        protected void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                // Reads the stored date through Value, which throws when no date is stored, so a
                // date must be set before this is called.
                this.SelectionChanged(this.m_dtSelectedDate.Value);
            }
        }

        protected virtual void DutyWebControl_SelectionChanged(object sender, EventArgs e)
        {
            #region Set SelectedDate
            // Takes the calendar's date only when none is stored yet; an existing SelectedDate is
            // kept.
            if (!this.m_dtSelectedDate.HasValue)
            {
                System.Web.UI.WebControls.Calendar controlCalendar = sender as System.Web.UI.WebControls.Calendar;
                this.SelectedDate = controlCalendar.SelectedDate;
            }
            #endregion

            #region Fire SelectionChanged-Event
            if (((WebControlCalendar)(this.DateTimePicker)).WeekOfSelectedDaySelected && this.DateTimePicker.SelectedDates.Count == 1)
            {
                //Workaround: Clicking on a week in this mode will fire the event two times but all
                //dates will be included...
                //Thus, we only fire this event when two ore more dates are selected in this mode...
                return;
            }
            this.OnSelectionChanged();
            #endregion
        }

        /// <summary>
        /// Re-raises the picker's month change with the picker as sender.
        /// </summary>
        protected virtual void DutyWebControl_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
        {
            if (this.VisibleMonthChanged != null)
            {
                this.VisibleMonthChanged(sender, e);
            }
        }
        #endregion

        #region Helper Methods (Scripts, Datetime...)
        public override void RenderControl(HtmlTextWriter writer)
        {
            // Adds the script and the layout table to Controls during rendering, then lets the
            // base class render them.
            this.OnDutyRenderControl(writer);
            base.RenderControl(writer);
        }
        protected virtual void OnDutyRenderControl(HtmlTextWriter writer)
        {
            this.m_ScriptCode.Text = "InitDocument();";
            // Added before GetDutyWebControl runs, so it is the first child if the collection
            // started empty.
            this.Controls.Add(this.m_ScriptCode);

            this.Controls.Add(this.GetDutyWebControl());
        }

        protected override void ValidateDataSource(object dataSource)
        {
            base.ValidateDataSource(dataSource);

            // Compares exact types, so a subclass of List<DutyAccount> or any other list type is
            // rejected.
            if (dataSource.GetType() != typeof(List<DutyAccount>))
            {
                throw new Exception("Data is not in a valid format!");
            }
        }

        #endregion
        
        #region Rendering Methods
        /// <summary>
        /// Builds the outer layout: a two-row table whose left column holds the picker above the
        /// first child control, and whose right cell spans both rows and holds the week view.
        /// </summary>
        protected virtual Control GetDutyWebControl()
        {
            Table tableReturn = new Table();
            tableReturn.CellPadding = 0;
            tableReturn.CellSpacing = 0;
            tableReturn.Width = new Unit(100f, UnitType.Percentage);

            TableRow rowCurrent = null;
            int nCurrentCell = 0;

            rowCurrent = new TableRow();
            rowCurrent.Cells.Add(new TableCell());
            nCurrentCell = rowCurrent.Cells.Count - 1;
            rowCurrent.Cells[nCurrentCell].Controls.Add(this.DateTimePicker);
            rowCurrent.Cells[nCurrentCell].Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
            rowCurrent.Cells[nCurrentCell].Style.Add(HtmlTextWriterStyle.Height, "10px");

            TableCell cellWeekView = new TableCell();
            cellWeekView.RowSpan = 2;
            rowCurrent.Cells.Add(cellWeekView);
            nCurrentCell = rowCurrent.Cells.Count - 1;
            rowCurrent.Cells[nCurrentCell].Controls.Add(this.GetWebControlWeekView());
            rowCurrent.Cells[nCurrentCell].Style.Add(HtmlTextWriterStyle.PaddingLeft, "10px");
            rowCurrent.Cells[nCurrentCell].Width = new Unit(100f, UnitType.Percentage);

            tableReturn.Rows.Add(rowCurrent);


            rowCurrent = new TableRow();
            rowCurrent.Cells.Add(new TableCell());
            nCurrentCell = rowCurrent.Cells.Count - 1;
            // Moves the first child control into the lower-left cell under the picker; during
            // OnDutyRenderControl this is the script block if Controls started empty. Adding it to
            // the cell takes it out of this control's own collection.
            if (this.Controls.Count > 0)
            {
                rowCurrent.Cells[nCurrentCell].Controls.Add(this.Controls[0]);

                rowCurrent.Cells[nCurrentCell].Style.Add(HtmlTextWriterStyle.VerticalAlign, "bottom");
            }
            tableReturn.Rows.Add(rowCurrent);

            return tableReturn;
        }

        /// <summary>
        /// Builds the week table: a title row, a weekday header row, then the slot rows. Slot cells
        /// carry duty hash placeholders until FormatDutyCells merges them.
        /// </summary>
        protected virtual Control GetWebControlWeekView()
        {
            string strCssClassTimeFrame = "";
            string strCssClassHosterCell = "";
            Table tableReturn = new Table();
            this.m_calendarTable = tableReturn;

            tableReturn.CssClass = CSS_CLASS_WEEKVIEW;
            tableReturn.ID = ID_CALENDARX_VIEW;
            tableReturn.CellPadding = 0;
            tableReturn.CellSpacing = 0;

            TableRow rowCurrent = null;
            int nCurrentCell = 0;

            #region Date Range Row
            rowCurrent = new TableRow();
            rowCurrent.Cells.Add(new TableCell());
            nCurrentCell = rowCurrent.Cells.Count - 1;
            // Spans the time column plus the day columns.
            rowCurrent.Cells[nCurrentCell].ColumnSpan = 8;
            rowCurrent.Cells[nCurrentCell].CssClass = CSS_CLASS_WEEKVIEW_TITLE;
            rowCurrent.Cells[nCurrentCell].Style.Add(HtmlTextWriterStyle.BackgroundImage, this.ImageUrlHeaderBackground);
            rowCurrent.Cells[nCurrentCell].Text = GetWeekDateRangeText();
            tableReturn.Rows.Add(rowCurrent);
            #endregion

            #region Weekday Column Header Row
            rowCurrent = new TableRow();
            rowCurrent.Cells.Add(new TableCell());
            nCurrentCell = rowCurrent.Cells.Count - 1;
            rowCurrent.Cells[nCurrentCell].CssClass = CSS_CLASS_WEEKVIEW_TIMESDAYS_CELL;

            foreach (DayOfWeek dayWeek in this.WeekDates.Keys)
            {
                rowCurrent.Cells.Add(new TableCell());
                nCurrentCell = rowCurrent.Cells.Count - 1;
                rowCurrent.Cells[nCurrentCell].Controls.Add(new LiteralControl(CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(dayWeek)));
                rowCurrent.Cells[nCurrentCell].CssClass = CSS_CLASS_WEEKVIEW_DAYS;

                // A matching holiday adds its name under the abbreviated day name.
                Holiday holiday = WebPage.GetHolidayByDateTime(WeekDates[dayWeek], Holidays, true);

                if (holiday != null)
                {
                    Panel panelHoliday = new Panel();
                    panelHoliday.Controls.Add(new LiteralControl(holiday.Name));
                    rowCurrent.Cells[nCurrentCell].Controls.Add(panelHoliday);
                }
            }
            tableReturn.Rows.Add(rowCurrent);
            #endregion

            
            // Collects each distinct duty hash written into a slot cell, so FormatDutyCells knows
            // which texts to group.
            List<string> listDutyHashes = new List<string>();
            // Builds 48 slot rows, one full-hour row and one half-hour row per hour, each starting
            // with its time label.
            for (int nHour = 0; nHour < 24; nHour++)
            {
                DutyAccount dutyCellCurrent = null;

                #region Full Hour Row
                rowCurrent = new TableRow();
                rowCurrent.Cells.Add(new TableCell());
                nCurrentCell = rowCurrent.Cells.Count - 1;
                // Year, month and day of 1 serve only to format the hour with the culture's short
                // time pattern.
                rowCurrent.Cells[nCurrentCell].Text = new DateTime(1,1,1,nHour,0,0, CultureInfo.CurrentCulture.Calendar).ToShortTimeString();
                rowCurrent.Cells[nCurrentCell].CssClass = CSS_CLASS_WEEKVIEW_TIMES;
                #endregion

                #region Half Hour Row
                TableRow rowHalfHourCurrent = new TableRow();
                rowHalfHourCurrent.Cells.Add(new TableCell());
                nCurrentCell = rowHalfHourCurrent.Cells.Count - 1;
                rowHalfHourCurrent.Cells[nCurrentCell].Text = new DateTime(1, 1, 1, nHour, 30, 0, CultureInfo.CurrentCulture.Calendar).ToShortTimeString();
                rowHalfHourCurrent.Cells[nCurrentCell].CssClass = CSS_CLASS_WEEKVIEW_TIMES;
                #endregion

                #region Days/Timeslot Cells
                foreach (DayOfWeek dayWeek in this.WeekDates.Keys)
                {
                    // Holiday days use separate classes for empty slots and for duty host cells.
                    if (WebPage.GetHolidayByDateTime(WeekDates[dayWeek], Holidays, true) != null)
                    {
                        strCssClassTimeFrame = CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY_HOLIDAY;
                        strCssClassHosterCell = CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL_HOLIDAY;
                    }
                    else
                    {
                        strCssClassTimeFrame = CSS_CLASS_WEEKVIEW_TIMEFRAME_EMPTY;
                        strCssClassHosterCell = CSS_CLASS_WEEKVIEW_DUTY_HOSTER_CELL;
                    }

                    // A covered slot gets the duty's hash code as placeholder text, which
                    // FormatDutyCells later replaces with the duty panel; an empty slot gets the
                    // empty-slot class instead.
                    dutyCellCurrent = GetAccountForDutyDisplayTime(WeekDates[dayWeek], nHour, 0);
                    rowCurrent.Cells.Add(new TableCell());
                    nCurrentCell = rowCurrent.Cells.Count - 1;
                    if (dutyCellCurrent != null)
                    {
                        string strDutyHash = dutyCellCurrent.GetHashCode().ToString();
                        rowCurrent.Cells[nCurrentCell].Text = strDutyHash;
                        if (!listDutyHashes.Contains(strDutyHash))
                        {
                            listDutyHashes.Add(strDutyHash);
                        }
                    }
                    else
                    {
                        rowCurrent.Cells[nCurrentCell].CssClass = strCssClassTimeFrame;
                    }

                    dutyCellCurrent = GetAccountForDutyDisplayTime(WeekDates[dayWeek], nHour, 30);
                    rowHalfHourCurrent.Cells.Add(new TableCell());
                    nCurrentCell = rowHalfHourCurrent.Cells.Count - 1;
                    if (dutyCellCurrent != null)
                    {
                        string strDutyHash = dutyCellCurrent.GetHashCode().ToString();
                        rowHalfHourCurrent.Cells[nCurrentCell].Text = strDutyHash;
                        if (!listDutyHashes.Contains(strDutyHash))
                        {
                            listDutyHashes.Add(strDutyHash);
                        }
                    }
                    else
                    {
                        rowHalfHourCurrent.Cells[nCurrentCell].CssClass = strCssClassTimeFrame;
                    }
                }
                #endregion

                // The half-hour row follows its hour row, so rows run in time order and a duty's
                // slots in one column form a contiguous block.
                tableReturn.Rows.Add(rowCurrent);
                tableReturn.Rows.Add(rowHalfHourCurrent);
            }

            // Grouping and merging wait until all 48 rows exist, because row spans and the cells
            // to remove depend on whole columns.
            FormatDutyCells(ref tableReturn, listDutyHashes.ToArray(), strCssClassHosterCell);

            return tableReturn;
        }

        /// <summary>
        /// Builds the panel inside a duty's host cell: the account name, the time range and, for
        /// Single or Start columns, a spacer and a delete checkbox.
        /// </summary>
        protected virtual Control GetWebControlDutyTimeframe(DutyAccountWebCrtlInfo dutyInfo, string strControlID, string strSpaceId)
        {
            Panel panelReturn = new Panel();
            panelReturn.CssClass = CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY;
            panelReturn.ID = strControlID;

            // The panel is attached to the info and RenderDuty is raised before any label is
            // added, so handlers see an empty panel and anything they add comes first.
            dutyInfo.WebControl = panelReturn;
            
            if (this.RenderDuty != null)
            {
                this.RenderDuty(dutyInfo);
            }

            Label lblAccountName = new Label();
            lblAccountName.Text = StringHelper.FormatText(dutyInfo.DutyAccount.AccountName, MAX_LINE_LEN_DUTY_ACCOUNT_NAME, -1, false);
            lblAccountName.CssClass = CSS_CLASS_WEEKVIEW_DUTY_TEXT_ACCOUNT;
            panelReturn.Controls.Add(lblAccountName);
            panelReturn.Controls.Add(new LiteralControl(",<br />"));

            Label lblTimefragme = null;
            Label lblTimefragmeBreak = null;


            lblTimefragme = new Label();
            lblTimefragme.CssClass = CSS_CLASS_WEEKVIEW_DUTY_TEXT_TIMEFRAME;
            DateTimeHelper dtHelper = new DateTimeHelper();
            DateTime timeDutyEndMinusHalfHour = dtHelper.HalfHourEndToHalfHour(dutyInfo.DutyAccount.DutyEnd);
            // Single shows only times because the block lies within one day; the other types show
            // dates too because the duty spans several columns.
            if (dutyInfo.DutyRangeType == DutyDayRangeType.Single)
            {
                lblTimefragme.Text = this.ToDisplayTime(dutyInfo.DutyAccount.DutyStart).ToShortTimeString() + " - " + this.ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).ToShortTimeString();
            }
            else
            {
                // Strips the year's digits from the short date string, leaving day and month with
                // their separators; ToDisplayTime moves the stored time into the display zone
                // first.
                lblTimefragme.Text = this.ToDisplayTime(dutyInfo.DutyAccount.DutyStart).ToShortDateString().Replace(this.ToDisplayTime(dutyInfo.DutyAccount.DutyStart).Year.ToString(),"");
                lblTimefragme.Text += " ";
                lblTimefragme.Text += this.ToDisplayTime(dutyInfo.DutyAccount.DutyStart).ToShortTimeString();
                lblTimefragme.Text += " - ";
                lblTimefragme.Text += this.ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).ToShortDateString().Replace(this.ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).Year.ToString(), "");
                lblTimefragme.Text += " ";
                lblTimefragme.Text += this.ToDisplayTime(dutyInfo.DutyAccount.DutyEndVisible).ToShortTimeString();
                
                lblTimefragme.Text += "<br />";

                lblTimefragmeBreak = new Label();
            }
            
            panelReturn.Controls.Add(lblTimefragme);
            if (lblTimefragmeBreak != null)
            {
                panelReturn.Controls.Add(lblTimefragmeBreak);
            }

            if (dutyInfo.DutyRangeType == DutyDayRangeType.Single || dutyInfo.DutyRangeType == DutyDayRangeType.Start)
            {
                #region Rendering the Checkbox for Deleting Duties
                CheckBox checkSelectDutyCurrent = new CheckBox();
                // The ID is the ID_CHK_DUTY prefix, the separator and IDDuty, which is the form
                // ProceedPost expects.
                checkSelectDutyCurrent.ID = "ID_CHK_DUTY_" + dutyInfo.DutyAccount.IDDuty.ToString();
                checkSelectDutyCurrent.CssClass = CSS_CLASS_CHECKBOX_DUTY;

                Panel panelDutySpacer = new Panel();
                // The spacer's ID goes to SetDutyHeight together with the panel and host cell IDs.
                panelDutySpacer.ID = strSpaceId;
                panelReturn.Controls.Add(panelDutySpacer);
                panelReturn.Controls.Add(checkSelectDutyCurrent);
                #endregion
            }
            return panelReturn;
        }

        protected void OnRenderDuty(DutyAccountWebCrtlInfo dutyInfo)
        {
            if (this.RenderDuty != null)
            {
                this.RenderDuty(dutyInfo);
            }
        }

        protected Dictionary<DayOfWeek, DateTime> GetWeekDatesAroundDate()
        {
            // Chooses the anchor date by priority: the stored selected date, then the picker's
            // visible date unless it is still the Year 1 default, then today. DateTimeHelper
            // builds the week around it.
            DateTime dtCurrrent = DateTime.Today;
            if (this.m_dtSelectedDate.HasValue)
            {
                dtCurrrent = this.m_dtSelectedDate.Value;
            }
            else if (DateTimePicker.VisibleDate.Year != 1)
            {
                dtCurrrent = DateTimePicker.VisibleDate;
            }

            DateTimeHelper Helper = new DateTimeHelper();
            return Helper.GetWeekDatesAroundDate(dtCurrrent);
        }

        protected DutyAccount GetAccountForDutyDisplayTime(DateTime dtWeekDay, int nHour, int nMinutes)
        {
            // No data source or an empty list means no slot is covered.
            if (this.DataSource == null)
            {
                return null;
            }
            List<DutyAccount> listDutyAccount = (List<DutyAccount>)(this.DataSource);

            if (listDutyAccount.Count == 0)
            {
                return null;
            }

            // Converts the slot's display time into database time. If that time does not exist in
            // the display zone, it steps back by 30 minutes, up to six times.
            DateTime dtDutyCellCheck =
                this.ToPrevValidDatabaseTime(new DateTime(dtWeekDay.Year, dtWeekDay.Month, dtWeekDay.Day, nHour, nMinutes, 0, CultureInfo.CurrentCulture.Calendar),
                TimeSpan.FromMinutes(30), 6);

            foreach (DutyAccount dutyAccount in listDutyAccount)
            {
                // A duty whose end falls in hour 0 and equals the slot does not claim that slot,
                // so a duty ending at 00:00 leaves the next day's first slot free; other end times
                // are inclusive.
                if (dtDutyCellCheck == dutyAccount.DutyEnd)
                {
                    if (dutyAccount.DutyEnd.Hour == 0)
                    {
                        continue;
                    }
                }
                // Both bounds are inclusive and the first matching duty in list order wins, so
                // where duties overlap, the earlier one in the list is shown in that slot.
                if (dtDutyCellCheck >= dutyAccount.DutyStart && dtDutyCellCheck <= dutyAccount.DutyEnd)
                {
                    return dutyAccount;
                }
            }
            return null;
        }

        protected string GetWeekDateRangeText()
        {
            string strReturn = "";
            // LastWeekDate carries 23:59:59, but the long date format leaves the time out.
            strReturn += this.FirstWeekDate.ToLongDateString();

            strReturn += " - ";

            strReturn += this.LastWeekDate.ToLongDateString();

            return strReturn;
        }

        /// <summary>
        /// For each text, returns the matching cells grouped by column index, with groups sorted by
        /// ascending index and cells in row order; columns without a match are left out. A hash
        /// found in four rows of column 3 and two rows of column 4 yields two groups, of four cells
        /// and two cells.
        /// </summary>
        protected Dictionary<string, TableCell[][]> GetTableCellsByText(ref Table table, string[] arrayCellTexts)
        {
            Dictionary<string, TableCell[][]> dictionaryReturn = new Dictionary<string, TableCell[][]>();
            foreach (string strCellText in arrayCellTexts)
            {
                Dictionary<int, List<TableCell>> dictionaryFoundCells = new Dictionary<int, List<TableCell>>();
                foreach (TableRow rowCurrent in table.Rows)
                {
                    for (int i = 0; i < rowCurrent.Cells.Count; i++)
                    {
                        TableCell cellCurrent = rowCurrent.Cells[i];
                        // Index i counts cells within the row, which equals the day column only
                        // while no cell has been removed from the table.
                        if (cellCurrent.Text == strCellText)
                        {
                            if (!dictionaryFoundCells.ContainsKey(i))
                            {
                                dictionaryFoundCells.Add(i, new List<TableCell>());
                            }
                            dictionaryFoundCells[i].Add(cellCurrent);
                        }
                    }
                }

                List<TableCell[]> listFoundCells = new List<TableCell[]>();
                IEnumerator enumerator = dictionaryFoundCells.GetEnumerator();
                List<int> lstIndexes = new List<int>();
                while (enumerator.MoveNext())
                {
                    KeyValuePair<int, List<TableCell>> cellCurrent = (KeyValuePair<int, List<TableCell>>)enumerator.Current; 
                    lstIndexes.Add(cellCurrent.Key);
                }

                int[] idxArray = lstIndexes.ToArray();
                // Dictionary enumeration order is not guaranteed, so indexes are sorted to return
                // day columns from left to right.
                Array.Sort(idxArray);
                foreach (int idx in idxArray)
                {
                    listFoundCells.Add(dictionaryFoundCells[idx].ToArray());
                }
        
                dictionaryReturn.Add(strCellText, listFoundCells.ToArray());
            }

            return dictionaryReturn;
        }

        protected void RemoveTableCells(TableCell[] arrayCellsToRemove, ref Table table)
        {
            // Compares cells by reference and scans every row for each one.
            foreach (TableCell cellToRemove in arrayCellsToRemove)
            {
                foreach (TableRow rowCurrent in table.Rows)
                {
                    for (int i = 0; i < rowCurrent.Cells.Count; i++)
                    {
                        if (rowCurrent.Cells[i] == cellToRemove)
                        {
                            rowCurrent.Cells.RemoveAt(i);
                        }
                    }
                }
            }
        }

        protected virtual void FormatDutyCells(ref Table table, string[] arrayDutyHashes, string strCssClassHosterCell)
        {
            // Groups are collected once, before any cell is removed, so the column indexes inside
            // them are still the original day columns.
            Dictionary<string, TableCell[][]> tablecellCollection = this.GetTableCellsByText(ref table, arrayDutyHashes);
            IEnumerator enumerator = tablecellCollection.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                #region Init Variables
                string strDutyHash = enumerator.Current.ToString();
                List<TableCell> dutyCellsToMerge = new List<TableCell>();
                TableCell[][] foundCellRows = tablecellCollection[strDutyHash];
                #endregion

                if (foundCellRows.Length == 0)
                {
                    continue;
                }

                #region Merge Cells, Add Duty Controls
                // Counts column groups, so the first day column of a duty gets 0; this index and
                // the group count are passed to DutyAccountWebCrtlInfo.
                int nDutyRange = 0;
                foreach (TableCell[] cellCurrentRow in foundCellRows)
                {
                    if (cellCurrentRow.Length == 0)
                    {
                        continue;
                    }
                    DutyAccount dutyCurrent = null;
                    DutyAccountWebCrtlInfo dutyControlInfo = null;

                    TableCell cellMain = cellCurrentRow[0];
                    // Hash code of this column's cell array, which differs per group and keeps the
                    // host, panel, spacer and script IDs apart.
                    string strCurrentDutyHashCode = cellCurrentRow.GetHashCode().ToString();


                    // The first cell spans as many rows as the group has cells, which matches the
                    // slots because a duty's cells in one column are contiguous.
                    cellMain.RowSpan = cellCurrentRow.Length;

                    if (this.DataSource != null)
                    {
                        // Finds the duty again from its hash text; if none matches, the cell keeps
                        // its row span and placeholder text and gets no panel.
                        dutyCurrent = DutyAccount.GetDutyAccountByHashCode(((List<DutyAccount>)this.DataSource).ToArray(), strDutyHash);
                    }
                    if (dutyCurrent != null)
                    {
                        dutyControlInfo = new DutyAccountWebCrtlInfo(dutyCurrent, nDutyRange, foundCellRows.Length);

                        string strIdHoster = ID_TD_DUTY_HOSTER + strCurrentDutyHashCode;
                        string strIdDutyTimeframe = ID_DIV_DUTY + strCurrentDutyHashCode;
                        string strIdSpacer = ID_DIV_DUTY_SPACER + strCurrentDutyHashCode;

                        cellMain.Text = "";
                        cellMain.CssClass = strCssClassHosterCell;
                        cellMain.ID = strIdHoster;
                        cellMain.Controls.Add(this.GetWebControlDutyTimeframe(dutyControlInfo, strIdDutyTimeframe, strIdSpacer));
                        RegisterDutyHeightScript(strIdDutyTimeframe, strIdHoster, strIdSpacer, strCurrentDutyHashCode);
                    }

                    // Cells after the first are gathered and removed once all groups of this duty
                    // are handled, leaving the row-spanning first cell in their place.
                    for (int i = 1; i < cellCurrentRow.Length; i++)
                    {
                        dutyCellsToMerge.Add(cellCurrentRow[i]);
                    }
                    nDutyRange++;
                }

                this.RemoveTableCells(dutyCellsToMerge.ToArray(), ref table);
                #endregion
            }
            // Raised once after all duties have been merged, even when there were none.
            if (RenderDutyFinished != null)
            {
                RenderDutyFinished();
            }
        }

        protected void OnRenderDutyFinished()
        {
            if (this.RenderDutyFinished != null)
            {
                this.RenderDutyFinished();
            }
        }

        protected virtual void RegisterDutyHeightScript(string strDivID, string strCellID, string strSpaceID, string strUniqueScriptID)
        {
            // Startup script that runs SetDutyHeight on the client with the panel, host cell and
            // spacer IDs; the registration key includes the unique ID, so each block registers its
            // own call.
            string strCode = string.Format("SetDutyHeight('{0}', '{1}', '{2}');", strDivID, strCellID, strSpaceID);
            m_Page.ClientScript.RegisterStartupScript(this.GetType(), "DutyScript" + strUniqueScriptID, strCode, true);
        }

        public virtual void RegisterHeightScript(string strDivID, string strUniqueScriptID)
        {
            // Passes the div ID together with the picker and week table IDs to SetAccountHeight; a
            // second registration with the same unique ID is ignored by RegisterStartupScript.
            string strCode = string.Format("SetAccountHeight('{0}', '{1}', '{2}');", strDivID, ID_DATETIME_PICKER, ID_CALENDARX_VIEW);
            m_Page.ClientScript.RegisterStartupScript(this.GetType(), "SetAccountHeight" + strUniqueScriptID, strCode, true);
        }
        #endregion
        #endregion

        #region time zone
        public TimeZoneInfo TimeZoneDisplay
        {
            get
            {
                // Defaults to the server's local time zone on first read.
                if (m_timeZoneDisplay == null)
                    m_timeZoneDisplay = TimeZoneInfo.Local;

                return m_timeZoneDisplay;
            }
            set { m_timeZoneDisplay = value; }
        }

        public TimeZoneInfo TimeZoneDatabase
        {
            get
            {
                // Defaults to UTC, so stored duty times are treated as UTC unless another zone is
                // set.
                if (m_timeZoneDatabase == null)
                    m_timeZoneDatabase = TimeZoneInfo.Utc;

                return m_timeZoneDatabase;
            }
            set { m_timeZoneDatabase = value; }
        }

        /// <summary>
        /// Null passes through as null; any other value goes to the non-nullable overload.
        /// </summary>
        public DateTime? ToDisplayTime(DateTime? dtSource)
        {
            if (dtSource == null)
                return null;

            return ToDisplayTime(dtSource.Value);
        }

        /// <summary>
        /// Converts from the database zone to the display zone.
        /// </summary>
        public DateTime ToDisplayTime(DateTime dtSource)
        {
            return ConvertTime(dtSource, TimeZoneDatabase, TimeZoneDisplay);
        }

        public DateTimeOffset? ToDisplayTime(DateTimeOffset? dtSource)
        {
            if (dtSource == null)
                return null;

            return ToDisplayTime(dtSource.Value);
        }

        /// <summary>
        /// Starts from the UTC instant, so the offset of the incoming value does not affect the
        /// result.
        /// </summary>
        public DateTimeOffset ToDisplayTime(DateTimeOffset dtSource)
        {
            // The offset is the zone's offset at this instant, so daylight saving time is included.
            return new DateTimeOffset(ConvertTime(dtSource.UtcDateTime, TimeZoneInfo.Utc, TimeZoneDisplay), TimeZoneDisplay.GetUtcOffset(dtSource.UtcDateTime));
        }

        public DateTime? ToDatabaseTime(DateTime? dtSource)
        {
            if (dtSource == null)
                return null;

            return ToDatabaseTime(dtSource.Value);
        }

        /// <summary>
        /// Converts from the display zone to the database zone; ToPrevValidDatabaseTime depends on
        /// the ArgumentException this throws for a time skipped by a daylight saving change in the
        /// display zone.
        /// </summary>
        public DateTime ToDatabaseTime(DateTime dtSource)
        {
            return ConvertTime(dtSource, TimeZoneDisplay, TimeZoneDatabase);
        }

        public DateTimeOffset? ToDatabaseTime(DateTimeOffset? dtSource)
        {
            if (dtSource == null)
                return null;

            return ToDatabaseTime(dtSource.Value);
        }

        public DateTimeOffset ToDatabaseTime(DateTimeOffset dtSource)
        {
            // Uses the database zone's base offset, which leaves daylight saving out.
            return new DateTimeOffset(ConvertTime(dtSource.UtcDateTime, TimeZoneInfo.Utc, TimeZoneDatabase), TimeZoneDatabase.BaseUtcOffset);
        }

        /// <summary>
        /// Tries the given time, then earlier times one step apart, until the conversion succeeds.
        /// With a 30-minute step and 6 steps it tries offsets of 0 to 180 minutes back, seven
        /// attempts in all; if the seventh also throws, the ArgumentException is rethrown. A 02:30
        /// slot inside a spring-forward gap is checked as 02:00, or as 01:30 if that is also
        /// missing.
        /// </summary>
        public DateTime ToPrevValidDatabaseTime(DateTime dtSource, TimeSpan tsStepSize, int nMaxSteps)
        {
            int nStepsCounter = 0;
            while (true)
            {
                try
                {
                    return ToDatabaseTime(dtSource.Subtract(TimeSpan.FromSeconds(tsStepSize.TotalSeconds * nStepsCounter)));
                }
                catch (ArgumentException)
                {
                    if (nStepsCounter >= nMaxSteps)
                        throw;

                    nStepsCounter++;
                    continue;
                }
            }
        }

        private static DateTime ConvertTime(DateTime dtSource, TimeZoneInfo infoSource, TimeZoneInfo infoDestination)
        {
            // Looks both zones up by ID among the system zones. A zone not found there throws
            // TimeZoneNotFoundException, and a time that is invalid in the source zone throws
            // ArgumentException.
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dtSource, infoSource.Id, infoDestination.Id);
        }
        #endregion
    }
}
