/*
 * Drives a page for adding or editing one duty timespan in a group or escalation schedule, with a
 * calendar for picking days and text boxes for day and time. SavePostedValues parses the posted
 * day and time fields into m_dutyAccount and sets m_bInputValidated; HandleWebRequest then sets up
 * the calendar, reads the task, duty id and active input from the request, fills the day boxes
 * and, when the save button was posted, calls PerformSaveAction. PerformSaveAction saves only if
 * SavePostedValues succeeded earlier in the same request. Edit mode keeps the original account id,
 * start and end in ViewState between the first GET and later postbacks. ToWebControl builds the
 * table of calendar, inputs and save menu.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI.Controls.ScheduleControl;
using Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters;
using Evtaria.Web.UI.Controls.Calendar;
using Evtaria.Web.Helper;
using System.Globalization;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Holds the per-request state of the timespan dialog: the duty being built (m_dutyAccount),
    /// the input that calendar picks go to, and whether the posted input parsed.
    /// </summary>
    public class WebPageScheduleTimespan : WebPage
    {
        /// <summary>
        /// Chooses between inserting a new duty row and updating the row named by the DutyAccount
        /// request parameter; read in HandleWebRequest and used again in the slot check and the
        /// save.
        /// </summary>
        public enum Tasks
        {
            AddTimespan,
            EditTimespan
        }

        public const string WEBPAGE_NAME = "WebPageScheduleTimespan";

        /// <summary>
        /// Created once per page instance and configured in InitCalendarControl; its SelectedDates
        /// feed the day text boxes.
        /// </summary>
        protected WebControlCalendar m_Calendar = new WebControlCalendar();
        /// <summary>
        /// Stays null until InitSaveMenu runs, either from HandleWebRequest or lazily from
        /// ToWebControl.
        /// </summary>
        protected Control m_SaveMenu = null;
        /// <summary>
        /// Given its ID and onfocus script in InitTextboxDayStart; the ID doubles as the form key
        /// SavePostedValues reads.
        /// </summary>
        protected TextBox m_inputDutyDayStart = new TextBox();
        protected TextBox m_inputDutyDayEnd = new TextBox();
        /// <summary>
        /// Carries schedule type, ids and the start and end times from parsing and database reads
        /// through to the insert or update.
        /// </summary>
        protected DutyAccount m_dutyAccount = new DutyAccount();

        protected Tasks m_Task = Tasks.AddTimespan;

        /// <summary>
        /// Set only at the end of a fully successful SavePostedValues; PerformSaveAction returns
        /// without saving while it is false.
        /// </summary>
        protected bool m_bInputValidated = false;
        /// <summary>
        /// Set by Calendar_SelectionChanged and read by InitTextboxDayEnd to decide whether a
        /// calendar pick overwrites the end day.
        /// </summary>
        private bool m_bCalendarSelectionChanged = false;

        protected const string CSS_CLASS_TABLE = "TableScheduleTimespan";
        protected const string CSS_CLASS_TD_LABEL = "TableCellLabel";
        private const string CSS_CLASS_CALENDAR = "Calendar";
        private const string CSS_CLASS_CALENDAR_TODAY = "CalendarToday";
        private const string CSS_CLASS_CALENDAR_WEEKEND = "CalendarWeekend";
        private const string CSS_CLASS_CALENDAR_TITLE = "CalendarTitle";
        private const string CSS_CLASS_CALENDAR_SELECTOR = "CalendarSelector";
        private const string CSS_CLASS_CALENDAR_SELECTED_DAY = "CalendarSelectedDay";
        private const string CSS_CLASS_CALENDAR_OTHER_MONTH = "CalendarOtherMonth";
        private const string CSS_CLASS_CALENDAR_NEXT_PREV = "CalendarNextPrev";
        private const string CSS_CLASS_CALENDAR_DAY = "CalendarDayStyle";
        private const string CSS_CLASS_CALENDAR_DAY_HEADER = "CalendarDayHeaderStyle";

        /// <summary>
        /// These IDs are used both as control IDs and as keys into Request.Form, so renaming one
        /// breaks parsing of the posted value.
        /// </summary>
        protected const string ID_SAVE_BUTTON = "ID_SAVE_BUTTON";
        protected const string ID_CALENDAR = "ID_CALENDAR";
        protected const string ID_INPUT_DUTYDAY_START = "ID_INPUT_DUTYDAY_START";
        protected const string ID_INPUT_DUTYDAY_END = "ID_INPUT_DUTYDAY_END";
        protected const string ID_INPUT_DUTYTIME_START = "ID_INPUT_DUTYTIME_START";
        protected const string ID_INPUT_DUTYTIME_END = "ID_INPUT_DUTYTIME_END";

        /// <summary>
        /// ViewState keys; the three original-duty keys are written only on the first GET of an
        /// edit and are read back on postbacks and in DatabaseIsDutySlotFree.
        /// </summary>
        protected const string VIEWSTATE_KEY_ACTIVE_INPUT = "VIEWSTATE_KEY_ACTIVE_INPUT";
        protected const string VIEWSTATE_KEY_OPENER_URL = "VIEWSTATE_KEY_OPENER_URL";
        protected const string VIEWSTATE_KEY_IDACCOUNT_ORIGIGINAL = "VIEWSTATE_KEY_IDACCOUNT";
        protected const string VIEWSTATE_KEY_DUTYACTIVE_ORIGINAL = "VIEWSTATE_KEY_DUTYACTIVE";
        protected const string VIEWSTATE_KEY_DUTYSTART_ORIGINAL = "VIEWSTATE_KEY_DUTYSTART";
        protected const string VIEWSTATE_KEY_DUTYEND_ORIGINAL = "VIEWSTATE_KEY_DUTYEND"; 
        protected const string VIEWSTATE_KEY_SELECTED_CALENDAR_DAY = "VIEWSTATE_KEY_SELECTED_CALENDAR_DAY";

        /// <summary>
        /// Write-only; forwards to the calendar style, but InitCalendarControl later assigns the
        /// same style from base.SelectedDayBackColor, so a value set here earlier is replaced.
        /// TodayDayForeColor behaves the same.
        /// </summary>
        public System.Drawing.Color SelectedDayBackColor
        {
            set
            {
                if (m_Calendar != null)
                    m_Calendar.SelectedDayStyle.BackColor = value;
            }
        }

        public System.Drawing.Color TodayDayForeColor
        {
            set
            {
                if (m_Calendar != null)
                    m_Calendar.TodayDayStyle.ForeColor = value;
            }
        }

        /// <summary>
        /// Parses start and end day/time from the form into m_dutyAccount. Both halves are
        /// attempted even if the start fails, so each field gets a value; the last caught error is
        /// rethrown and reported as a browser alert. Any failure leaves m_bInputValidated false,
        /// which blocks the save.
        /// </summary>
        public override void SavePostedValues()
        {
            DateTimeHelper cDTHelper = new DateTimeHelper();

            try
            {
                DateTime dutyDayTimeStart = DateTime.MinValue;
                DateTime dutyDayTimeEnd = DateTime.MinValue;
                TimeSpanParseException parseExcCaught = null;

                try
                {
                    cDTHelper.ParseStartDateAndTimeFromStrings(Request.Form[ID_INPUT_DUTYDAY_START], Request.Form[ID_INPUT_DUTYTIME_START], out dutyDayTimeStart);
                    m_dutyAccount.DutyStart = this.ToDatabaseTime(dutyDayTimeStart);
                }
                catch (TimeSpanStartParseException exStartParse)
                {
                    m_dutyAccount.DutyStart = this.ToDatabaseTime(dutyDayTimeStart);
                    parseExcCaught = exStartParse;
                }

                // Runs regardless of the start result so both halves are checked in one post.
                try
                {
                    cDTHelper.ParseEndDateAndTimeFromStrings(Request.Form[ID_INPUT_DUTYDAY_END], Request.Form[ID_INPUT_DUTYTIME_END], out dutyDayTimeEnd);
                    m_dutyAccount.DutyEndVisible = this.ToDatabaseTime(dutyDayTimeEnd);
                }
                catch (TimeSpanEndParseException exEndParse)
                {
                    m_dutyAccount.DutyEndVisible = dutyDayTimeEnd;
                    parseExcCaught = exEndParse;
                }

                // If both halves failed, parseExcCaught holds the end error, so only the end
                // problem is reported; e.g. an unreadable start and end date clears only the end
                // box.
                if (parseExcCaught != null)
                    throw parseExcCaught;
                
                // Reached only when neither parse threw; this is the sole place that allows
                // PerformSaveAction to save.
                m_bInputValidated = true;
            }
            catch (ArgumentNullException)
            { } // needs nothing to do. Input is null
            catch (TimeSpanParseException exTimeParse)
            {
                // A bad date clears the offending day box on the client and removes that end of
                // the calendar range; a bad time only shows the expected time pattern.
                string sAlertMessage = "";
                WebControlScripting cScripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);

                if (exTimeParse.PartCausedError == TimeSpanParseException.ErrorParts.Date)
                {
                    // The exception subtype tells which box failed: start errors clear
                    // ID_INPUT_DUTYDAY_START, anything else clears the end box.
                    if (exTimeParse is TimeSpanStartParseException)
                    {
                        cScripting.Text += string.Format("{0}('{1}');", "ClearTextboxText", ID_INPUT_DUTYDAY_START);
                        m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.Start);
                    }
                    else
                    {
                        cScripting.Text += string.Format("{0}('{1}');", "ClearTextboxText", ID_INPUT_DUTYDAY_END);
                        m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.End);
                    }
                    // The message is filled with the current culture's short date pattern so the
                    // user sees the accepted format.
                    sAlertMessage = string.Format(Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_DATE, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                }
                else
                {
                    sAlertMessage = string.Format(Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }

                cScripting.AddJSWindowAlert(sAlertMessage);
                Page.Controls.Add(cScripting);
            }
            catch (HalfHourTimeException)
            {
                // Raised for times that do not fit the required interval; only an alert is shown
                // and no input is cleared.
                WebControlScripting cScripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);

                cScripting.AddJSWindowAlert(Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME_INTERVAL);
                Page.Controls.Add(cScripting);
            }
        }

        /// <summary>
        /// Builds the page state for one request. Order matters: the calendar is set up before the
        /// day text boxes because they read its selection and m_bCalendarSelectionChanged. Returns
        /// true on success; any error becomes a WebUIException whose message is shown as an alert,
        /// and false is returned.
        /// </summary>
        public override bool HandleWebRequest()
        {
            string sScriptMessageBox = "";

            try
            {
                try
                {
                    LoadOriginalDutyUrlInJSWindowScope();
                    InitCalendarControl();

                    InitSaveMenu();

                    // The task comes from the request on every call, so each postback must keep
                    // the EnumTask parameter to stay in edit mode.
                    m_Task = (Tasks)Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamEnum(typeof(Tasks), Evtaria.Web.Helper.RequestParam.ReqParams.EnumTask);

                    m_dutyAccount.Type = this.ScheduleType;
                    m_dutyAccount.IDSchedule = this.ScheduleID;
                    // For an add, the DutyAccount request parameter is the account id; for an edit
                    // the same parameter is read as the duty id.
                    if (m_Task == Tasks.AddTimespan)
                    {
                        // get original escalationlevel and duty type from webIO
                        m_dutyAccount.IDAccount = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.DutyAccount);

                        Page.Header.Title = string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TITLE_ADD, Properties.Resources.ACCOUNT_TYPE_GROUP);
                        if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.EscSchedule)
                        {
                            Page.Header.Title = string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TITLE_ADD, Properties.Resources.ACCOUNT_TYPE_ESC);
                        }
                    }
                    else if (m_Task == Tasks.EditTimespan)
                    {
                        m_dutyAccount.IDDuty = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.DutyAccount);

                        // Only the first GET of an edit reads the duty from the database and
                        // stores its originals; postbacks rely on those ViewState entries, so a
                        // postback without a prior GET has no stored account id.
                        if (Request.HttpMethod == "GET")
                        {
                            // fetch account and duty info from database by id
                            DatabaseFetchExistingDuty(m_dutyAccount.IDDuty);
                            ViewState[VIEWSTATE_KEY_IDACCOUNT_ORIGIGINAL] = m_dutyAccount.IDAccount;
                            ViewState[VIEWSTATE_KEY_DUTYSTART_ORIGINAL] = m_dutyAccount.DutyStart;
                            ViewState[VIEWSTATE_KEY_DUTYEND_ORIGINAL] = m_dutyAccount.DutyEnd;
                        }
                        else
                        {
                            // The account id is restored from ViewState; start and end are not
                            // reloaded here and come from SavePostedValues instead.
                            m_dutyAccount.IDAccount = int.Parse(ViewState[VIEWSTATE_KEY_IDACCOUNT_ORIGIGINAL].ToString());
                        }

                        Page.Header.Title = Properties.Resources.WP_SCHEDULETIMESPAN_TITLE_EDIT;
                    }

                    // Stores which day box calendar picks go to; an empty InputName parameter
                    // falls back to the start-day box.
                    ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.InputName);
                    if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString().Equals(string.Empty))
                        ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = ID_INPUT_DUTYDAY_START;

                    // The active-input value comes from the request, so it is
                    // JavaScript-string-encoded before going into the quoted FocusTextBox
                    // argument.
                    string sFocusTextbox = string.Format("FocusTextBox('{0}');", HttpUtility.JavaScriptStringEncode(ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()));
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "FocusScript", sFocusTextbox, true);

                    // A fresh GET clears every marked calendar range; postbacks without a calendar
                    // user event redraw the last saved range.
                    if (Page.Request.HttpMethod == "GET")
                        m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.All);

                    if (!WebIOHelper.GetInstance().IsUserEventAvailable(m_Calendar.ID))
                        m_Calendar.MarkupLastSelectedRange();

                    // Start is filled before end because InitTextboxDayEnd may derive the end day
                    // from the same calendar selection.
                    InitTextboxDayStart();
                    InitTextboxDayEnd();

                    // The key is checked first so Request.Form[ID_SAVE_BUTTON] is known to exist
                    // before ToString is called; the posted value must equal the button ID.
                    if (Array.IndexOf(Request.Form.AllKeys, ID_SAVE_BUTTON) != -1 &&
                        Request.Form[ID_SAVE_BUTTON].ToString() == ID_SAVE_BUTTON)
                    {
                        PerformSaveAction();
                    }

                    return true;
                }
                catch (System.Data.Odbc.OdbcException odbce)
                {
                    // ODBC errors become DatabaseGeneric, WebUIExceptions pass through, and
                    // anything else becomes InternalError, so the outer handler only deals with
                    // WebUIException.
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, odbce);
                }
                catch (WebUIException exSched)
                {
                    throw exSched;
                }
                catch (Exception exGeneric)
                {
                    throw new WebUIException(WebUIException.MMErrors.InternalError, exGeneric);
                }
            }
            catch (WebUIException ex)
            {
                // The exception message is placed inside a single-quoted JavaScript alert
                // registered as a startup script, keyed by the script's hash.
                sScriptMessageBox = string.Format("alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(sScriptMessageBox.GetType(), sScriptMessageBox.GetHashCode().ToString(), sScriptMessageBox, true);
            }

            // Reached only after an error was turned into an alert.
            return false;
        }

        /// <summary>
        /// Saves the parsed duty if input was validated, the span is valid and the slot is free,
        /// then registers LeaveScheduleTimespanWindow to close the dialog. WebUIExceptions are
        /// shown as alerts here and not rethrown, so HandleWebRequest still returns true after a
        /// refused save.
        /// </summary>
        protected virtual void PerformSaveAction()
        {
            DateTimeHelper cDTHelper = new DateTimeHelper();
            string sScriptMessageBox = "";

            try
            {
                try
                {
                    if (!m_bInputValidated)
                        return;

                    // Checks DutyStart against DutyEnd; the failure message says no timespan was
                    // given.
                    if (!cDTHelper.IsValidTimeSpan(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd))
                        throw new WebUIException(Properties.Resources.ERROR_MESSAGE_DATETIME_NO_TIMESPAN);

                    // An occupied slot produces a message naming the account type: escalation for
                    // EscSchedule, group for everything else.
                    if (!DatabaseIsDutySlotFree())
                    {
                        string strAccType = Properties.Resources.ACCOUNT_TYPE_GROUP;
                        if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.EscSchedule)
                            strAccType = Properties.Resources.ACCOUNT_TYPE_ESC;

                        throw new WebUIException(string.Format(Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strAccType));
                    }


                    // A task other than add or edit saves nothing but still closes the window.
                    if (m_Task == Tasks.AddTimespan)
                        DatabaseInsertNewDuty();
                    else if (m_Task == Tasks.EditTimespan)
                        DatabaseUpdateDuty();

                    sScriptMessageBox = "LeaveScheduleTimespanWindow();";
                    Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetHashCode().ToString(), sScriptMessageBox, true);
                }
                catch (System.Data.Odbc.OdbcException odbce)
                {
                    // Database errors are wrapped so the alert below shows them.
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, odbce);
                }
                catch (WebUIException webuiex)
                {
                    throw webuiex;
                }
                catch (Exception e)
                {
                    // Exceptions other than ODBC and WebUIException escape this method and are
                    // wrapped as InternalError by HandleWebRequest.
                    throw e;
                }
            }
            catch (WebUIException ex)
            {
                sScriptMessageBox = string.Format("alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(sScriptMessageBox.GetType(), sScriptMessageBox.GetHashCode().ToString(), sScriptMessageBox, true);
            }
        }

        /// <summary>
        /// Loads one duty by id into m_dutyAccount from the group table for GroupSchedule and from
        /// the escalation table for every other type. Anything but exactly one row raises
        /// DatabaseReadFailed.
        /// </summary>
        private void DatabaseFetchExistingDuty(int nDutyID)
        {
            DataSetSchedules.MMGROUPSCHEDULESRow cGroupDuty = null;
            DataSetSchedules.MMESCSCHEDULESRow cEscDuty = null;

            if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                MMGROUPSCHEDULESTableAdapter groupScheduleTableAdapter = new MMGROUPSCHEDULESTableAdapter();
                DataSetSchedules.MMGROUPSCHEDULESDataTable groupScheduleDataTable = groupScheduleTableAdapter.GetGroupDutyByID(nDutyID);
                if (groupScheduleDataTable.Rows.Count != 1)
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);

                cGroupDuty = (DataSetSchedules.MMGROUPSCHEDULESRow)groupScheduleDataTable.Rows[0];
                m_dutyAccount.IDAccount = cGroupDuty.GROUPID;
                // The active flag is true only when ACTIVE equals 1.
                m_dutyAccount.IsDutyActive = cGroupDuty.ACTIVE.Equals(1);
                m_dutyAccount.DutyStart = cGroupDuty.RELATIONBEGIN;
                m_dutyAccount.DutyEnd = cGroupDuty.RELATIONEND;
            }
            else
            {
                MMESCSCHEDULESTableAdapter escScheduleTableAdapter = new MMESCSCHEDULESTableAdapter();
                DataSetSchedules.MMESCSCHEDULESDataTable escscheduleDataTable = escScheduleTableAdapter.GetEscDutyByID(nDutyID);
                if (escscheduleDataTable.Rows.Count != 1)
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);

                cEscDuty = (DataSetSchedules.MMESCSCHEDULESRow)escscheduleDataTable.Rows[0];
                m_dutyAccount.IDAccount = cEscDuty.ESCGROUPID;
                m_dutyAccount.IsDutyActive = cEscDuty.ACTIVE.Equals(1);
                m_dutyAccount.DutyStart = cEscDuty.RELATIONBEGIN;
                m_dutyAccount.DutyEnd = cEscDuty.RELATIONEND;
            }
        }

        /// <summary>
        /// Counts existing duties of this schedule in the selected range and reports whether the
        /// slot is free. In edit mode the duty's own row may be counted once: if the original span
        /// (from ViewState) overlaps the new one the allowance is 1, so a count of 1 is free and 2
        /// is taken. When adding, any count above 0 is taken.
        /// </summary>
        protected bool DatabaseIsDutySlotFree()
        {
            DateTimeHelper cDTHelper = new DateTimeHelper();
            int nTimespansWithSelectedDates = 0;

            if (m_Task == Tasks.EditTimespan)
            {
                if (cDTHelper.IsTimeSpanOverlapping((DateTime)ViewState[VIEWSTATE_KEY_DUTYSTART_ORIGINAL], (DateTime)ViewState[VIEWSTATE_KEY_DUTYEND_ORIGINAL], m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd))
                    nTimespansWithSelectedDates = 1;
            }


            // Group schedules use the group count query; every other type uses the escalation
            // count.
            int? nResultRowsExisting = 0;
            if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                DUTYCOUNTSTableAdapter dutyCountSched = new DUTYCOUNTSTableAdapter();
                nResultRowsExisting = dutyCountSched.GetExistingGroupDutyCountInRange(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd, ScheduleID);
            }
            else
            {
                DUTYCOUNTSTableAdapter dutyCountSched = new DUTYCOUNTSTableAdapter();
                nResultRowsExisting = dutyCountSched.GetExistingEscDutyCountInRange(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd, ScheduleID);
            }

            // A null count from the adapter is treated as a failed read, not as a free slot.
            if (nResultRowsExisting == null)
                throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);

            if (nResultRowsExisting > nTimespansWithSelectedDates)
                return false;

            return true;
        }

        /// <summary>
        /// Inserts the duty as a new active row for the current account and schedule. Types other
        /// than group or escalation insert nothing, leave the count at 0 and so raise
        /// DatabaseInsertFailed, as does an insert reporting no rows.
        /// </summary>
        protected void DatabaseInsertNewDuty()
        {
            if (m_dutyAccount == null)
                throw new NullReferenceException("The duty account must not be null!");

            DateTimeHelper cCalendarHelper = new DateTimeHelper();

            int nRowAffectedCheck = 0;
            if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                MMGROUPSCHEDULESTableAdapter groupScheduleTableAdapter = new MMGROUPSCHEDULESTableAdapter();
                nRowAffectedCheck = groupScheduleTableAdapter.Insert(m_dutyAccount.IDAccount, m_dutyAccount.IDSchedule, (int)ScheduleStates.StateActive, m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd);
            }
            else if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.EscSchedule)
            {
                MMESCSCHEDULESTableAdapter escScheduleTableAdapter = new MMESCSCHEDULESTableAdapter();
                nRowAffectedCheck = escScheduleTableAdapter.Insert(m_dutyAccount.IDAccount, m_dutyAccount.IDSchedule, (int)ScheduleStates.StateActive, m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd);
            }

            if (nRowAffectedCheck < 1)
                throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed);
        }

        /// <summary>
        /// Updates the row with m_dutyAccount.IDDuty, rewriting account, schedule, times and state.
        /// The state is always written as StateActive, whatever IsDutyActive held when fetched.
        /// Zero affected rows, including for an unknown type, raise DatabaseUpdateFailed.
        /// </summary>
        protected void DatabaseUpdateDuty()
        {
            if (m_dutyAccount == null)
                throw new NullReferenceException("The duty account must not be null!");

            DateTimeHelper cCalendarHelper = new DateTimeHelper();

            int nRowAffectedCheck = 0;
            if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                MMGROUPSCHEDULESTableAdapter groupScheduleTableAdapter = new MMGROUPSCHEDULESTableAdapter();
                nRowAffectedCheck = groupScheduleTableAdapter.UpdateGroupDutyByID(m_dutyAccount.IDAccount, m_dutyAccount.IDSchedule, (int)ScheduleStates.StateActive, m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd, m_dutyAccount.IDDuty);
            }
            else if (m_dutyAccount.Type == ScheduleControl.ScheduleTypes.EscSchedule)
            {
                MMESCSCHEDULESTableAdapter escScheduleTableAdapter = new MMESCSCHEDULESTableAdapter();
                nRowAffectedCheck = escScheduleTableAdapter.UpdateEscDutyByID(m_dutyAccount.IDAccount, m_dutyAccount.IDSchedule, (int)ScheduleStates.StateActive, m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd, m_dutyAccount.IDDuty);
            }

            if (nRowAffectedCheck < 1)
                throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed);
        }

        private void Calendar_SelectionChanged(object sender, EventArgs e)
        {
            // The flag is true only when the pick differs from the shown date; e.g. visible date
            // the 1st, user clicks the 15th gives true and the calendar then shows the 15th's
            // month.
            m_bCalendarSelectionChanged = m_Calendar.VisibleDate != m_Calendar.SelectedDate;
            m_Calendar.VisibleDate = m_Calendar.SelectedDate;
        }

        private void Calendar_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
        { }

        private void Calendar_DayRender(object sender, DayRenderEventArgs e)
        { }

        /// <summary>
        /// Lays out a two-column table: calendar left and top-aligned input fields right, a spacer
        /// row, then the save menu centred across both columns.
        /// </summary>
        public override Control ToWebControl()
        {
            Table webSchedExceptionalTable = new Table();
            webSchedExceptionalTable.CssClass = CSS_CLASS_TABLE;
            webSchedExceptionalTable.CellPadding = 0;
            webSchedExceptionalTable.CellSpacing = 0;

            TableRow rowMaster = new TableRow();
            TableCell cellCtrl = null;

            rowMaster = new TableRow();
            cellCtrl = new TableCell();
            cellCtrl.Controls.Add(m_Calendar);
            rowMaster.Cells.Add(cellCtrl);

            cellCtrl = new TableCell();
            cellCtrl.Controls.Add(this.GetWebControlInputFields());
            cellCtrl.VerticalAlign = VerticalAlign.Top;
            rowMaster.Cells.Add(cellCtrl);

            webSchedExceptionalTable.Rows.Add(rowMaster);

            rowMaster = new TableRow();
            cellCtrl = new TableCell();
            cellCtrl.ColumnSpan = 2;
            cellCtrl.Text = "<br /><br /><br />";
            rowMaster.Cells.Add(cellCtrl);
            webSchedExceptionalTable.Rows.Add(rowMaster);

            // Builds the save menu if HandleWebRequest has not done so, so rendering works either
            // way.
            if (m_SaveMenu == null)
                this.InitSaveMenu();

            rowMaster = new TableRow();
            cellCtrl = new TableCell();
            cellCtrl.ColumnSpan = 2;
            cellCtrl.Controls.Add(m_SaveMenu);
            cellCtrl.Attributes.Add("align", "center");
            rowMaster.Cells.Add(cellCtrl);

            webSchedExceptionalTable.Rows.Add(rowMaster);

            return webSchedExceptionalTable;
        }

        /// <summary>
        /// Builds the label and input grid for start and end. The time boxes are new on every call
        /// with IDs matching the form keys SavePostedValues reads; unset times are shown from
        /// DateTime.MinValue unconverted, others through ToDisplayTime. The first column of each
        /// input row holds the hand image for the active day box or a clear pixel.
        /// </summary>
        protected virtual Control GetWebControlInputFields()
        {
            TextBox inputDutyTimeActiveStart = new TextBox();
            inputDutyTimeActiveStart.CssClass = CSS_CLASS_TEXTBOX;
            inputDutyTimeActiveStart.ID = ID_INPUT_DUTYTIME_START;
            if (m_dutyAccount.DutyStart == DateTime.MinValue)
                inputDutyTimeActiveStart.Text = m_dutyAccount.DutyStart.ToShortTimeString();
            else
                inputDutyTimeActiveStart.Text = this.ToDisplayTime(m_dutyAccount.DutyStart).ToShortTimeString();

            TextBox inputDutyTimeActiveEnd = new TextBox();
            inputDutyTimeActiveEnd.ID = ID_INPUT_DUTYTIME_END;
            inputDutyTimeActiveEnd.CssClass = CSS_CLASS_TEXTBOX;
            if (m_dutyAccount.DutyEndVisible == DateTime.MinValue)
                inputDutyTimeActiveEnd.Text = m_dutyAccount.DutyEndVisible.ToShortTimeString();
            else
                inputDutyTimeActiveEnd.Text = this.ToDisplayTime(m_dutyAccount.DutyEndVisible).ToShortTimeString();

            Image cImgActiveDuty = new Image();
            cImgActiveDuty.ImageUrl = this.ImageUrlHandpoint;
            cImgActiveDuty.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;

            Table tableInputLabels = new Table();
            tableInputLabels.CssClass = CSS_CLASS_TABLE;
            tableInputLabels.CellPadding = 2;
            tableInputLabels.CellSpacing = 0;

            TableRow rowInput = null;
            int nCellIndex = 0;
            rowInput = new TableRow();
            // Empty first cell keeps the label row aligned with the highlight column of the input
            // row below.
            rowInput.Cells.Add(new TableCell()); // place holder for highlight image
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_FROM + PROPERTY_APPENDIX));
            rowInput.Cells[nCellIndex].CssClass = CSS_CLASS_TD_LABEL;
            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(new LiteralControl(string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_FROM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
            rowInput.Cells[nCellIndex].CssClass = CSS_CLASS_TD_LABEL;
            tableInputLabels.Rows.Add(rowInput);

            rowInput = new TableRow();

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            // The hand image and tooltip go to the start-day row only if its ID matches the stored
            // active input; the end row uses the same test, so at most one row shows the image.
            if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null &&
                m_inputDutyDayStart.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
            {
                m_inputDutyDayStart.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
                rowInput.Cells[nCellIndex].Controls.Add(cImgActiveDuty);
            }
            else
            {
                rowInput.Cells[nCellIndex].Controls.Add(GetClearPixelImage());
            }

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(m_inputDutyDayStart);

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(inputDutyTimeActiveStart);
            tableInputLabels.Rows.Add(rowInput);

            // Single-cell spacer row between the start and end groups.
            rowInput = new TableRow();
            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(new LiteralControl("<br /><br />"));
            tableInputLabels.Rows.Add(rowInput);

            rowInput = new TableRow();
            rowInput.Cells.Add(new TableCell()); // place holder for highlight image
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_TO + PROPERTY_APPENDIX));
            rowInput.Cells[nCellIndex].CssClass = CSS_CLASS_TD_LABEL;
            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(new LiteralControl(string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_TO, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
            rowInput.Cells[nCellIndex].CssClass = CSS_CLASS_TD_LABEL;
            tableInputLabels.Rows.Add(rowInput);

            rowInput = new TableRow();

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null &&
                m_inputDutyDayEnd.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
            {
                m_inputDutyDayEnd.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
                rowInput.Cells[nCellIndex].Controls.Add(cImgActiveDuty);
            }
            else
            {
                rowInput.Cells[nCellIndex].Controls.Add(GetClearPixelImage());
            }

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(m_inputDutyDayEnd);

            rowInput.Cells.Add(new TableCell());
            nCellIndex = rowInput.Cells.Count - 1;
            rowInput.Cells[nCellIndex].Controls.Add(inputDutyTimeActiveEnd);
            tableInputLabels.Rows.Add(rowInput);

            return tableInputLabels;
        }

        /// <summary>
        /// Configures look and behaviour of the calendar, attaches its event handlers, calls
        /// FireEventHandlers and then syncs the visible month with ViewState. The DayWeek selection
        /// mode set later is the one in effect, replacing Day.
        /// </summary>
        protected virtual void InitCalendarControl()
        {
            m_Calendar.SelectionMode = CalendarSelectionMode.Day;
            m_Calendar.DayNameFormat = DayNameFormat.Short;
            m_Calendar.TitleFormat = TitleFormat.MonthYear;
            m_Calendar.Enabled = true;
            m_Calendar.UseAccessibleHeader = true;
            m_Calendar.CellPadding = 4;
            m_Calendar.ID = ID_CALENDAR;

            m_Calendar.SelectionChanged += new EventHandler(Calendar_SelectionChanged);
            m_Calendar.VisibleMonthChanged += new MonthChangedEventHandler(Calendar_VisibleMonthChanged);

            m_Calendar.DayRender += new DayRenderEventHandler(Calendar_DayRender);

            m_Calendar.UseAccessibleHeader = true;

            m_Calendar.EnableViewState = true;

            m_Calendar.SelectionMode = CalendarSelectionMode.DayWeek;
            m_Calendar.WeekOfSelectedDaySelected = false;

            m_Calendar.CssClass = CSS_CLASS_CALENDAR;
            m_Calendar.TodayDayStyle.CssClass = CSS_CLASS_CALENDAR_TODAY;
            m_Calendar.WeekendDayStyle.CssClass = CSS_CLASS_CALENDAR_WEEKEND;
            m_Calendar.TitleStyle.CssClass = CSS_CLASS_CALENDAR_TITLE;
            m_Calendar.SelectorStyle.CssClass = CSS_CLASS_CALENDAR_SELECTOR;
            m_Calendar.SelectedDayStyle.CssClass = CSS_CLASS_CALENDAR_SELECTED_DAY;
            m_Calendar.OtherMonthDayStyle.CssClass = CSS_CLASS_CALENDAR_OTHER_MONTH;
            m_Calendar.NextPrevStyle.CssClass = CSS_CLASS_CALENDAR_NEXT_PREV;
            m_Calendar.DayStyle.CssClass = CSS_CLASS_CALENDAR_DAY;
            m_Calendar.DayHeaderStyle.CssClass = CSS_CLASS_CALENDAR_DAY_HEADER;

            m_Calendar.NextPrevStyle.ForeColor = this.LinkColorCalendar;

            // These take the colours from the base page, replacing anything set earlier through
            // this class's SelectedDayBackColor or TodayDayForeColor setters.
            m_Calendar.SelectedDayStyle.BackColor = base.SelectedDayBackColor;
            m_Calendar.TodayDayStyle.ForeColor = base.TodayDayForeColor;

            m_Calendar.BackgroundImageUrlTitle = this.ImageUrlHeaderBackground;

            m_Calendar.FireEventHandlers();

            // remember the visible day in the viewstate
            if (m_Calendar.VisibleDate != DateTime.MinValue)
            {
                // A real visible date is remembered; when the calendar has none (MinValue) the
                // stored one is restored, so e.g. a calendar showing the 15th keeps that month
                // after a postback that only focuses a text box.
                ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] = m_Calendar.VisibleDate;
            }
            else
            {
                if (ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] != null)
                {
                    m_Calendar.VisibleDate = (DateTime)ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY];
                }
            }
        }

        /// <summary>
        /// Fills the start-day box: if the calendar has a selection and this box is active, the
        /// first selected date is shown and saved as the range begin, with the range marked when an
        /// end exists. Otherwise an existing DutyStart is shown; with neither, the box stays empty.
        /// </summary>
        private void InitTextboxDayStart()
        {
            m_inputDutyDayStart.ID = ID_INPUT_DUTYDAY_START;
            m_inputDutyDayStart.CssClass = CSS_CLASS_TEXTBOX;
            // Focusing the box posts the form to the current URL with InputName set to this box's
            // ID, which HandleWebRequest then stores as the active input.
            m_inputDutyDayStart.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", Evtaria.Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.InputName, m_inputDutyDayStart.ID))));

            if (m_Calendar.SelectedDates.Count > 0 &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputDutyDayStart.ID)
            {
                m_inputDutyDayStart.Text = ToDisplayTime(m_Calendar.SelectedDates[0]).ToShortDateString();
                m_Calendar.SaveSelectedRangeBegin();

                if (m_Calendar.IsSelectedRageEndAvailable)
                {
                    m_Calendar.MarkupSelectedRange();
                }
            }
            else if (m_dutyAccount.DutyStart != DateTime.MinValue)
            {
                m_inputDutyDayStart.Text = ToDisplayTime(m_dutyAccount.DutyStart).ToShortDateString();
            }
        }

        /// <summary>
        /// Fills the end-day box in one of three ways, checked in order: a default end one day
        /// after the pick, the last picked date when this box is active, or the stored
        /// DutyEndVisible.
        /// </summary>
        private void InitTextboxDayEnd()
        {
            m_inputDutyDayEnd.CssClass = CSS_CLASS_TEXTBOX;
            m_inputDutyDayEnd.ID = ID_INPUT_DUTYDAY_END;
            m_inputDutyDayEnd.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", Evtaria.Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.InputName, m_inputDutyDayEnd.ID))));

            // This branch runs while the start box is active and no end is set yet; e.g. picking
            // 10 March for the start fills the end box with 11 March.
            if (m_Calendar.SelectedDates.Count > 0 &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputDutyDayStart.ID &&
                m_dutyAccount.DutyEndVisible == DateTime.MinValue)
            {
                DateTime cDutyStart = m_Calendar.SelectedDates[0];
                if (cDutyStart != DateTime.MinValue)
                {
                    // The one-day default also sets DutyEndVisible, so later requests take the
                    // third branch instead of recomputing it.
                    DateTime cDutyEnd = cDutyStart.AddDays(1);
                    m_inputDutyDayEnd.Text = this.ToDisplayTime(cDutyEnd).ToShortDateString();
                    m_dutyAccount.DutyEndVisible = cDutyEnd;

                    m_Calendar.SaveSelectedRangeEnd();

                    if (m_Calendar.IsSelectedRageStartAvailable)
                    {
                        m_Calendar.MarkupSelectedRange();
                    }
                }
            }
            else if (m_Calendar.SelectedDates.Count > 0 &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null &&
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputDutyDayEnd.ID &&
                m_bCalendarSelectionChanged)
            {
                // Uses the last selected date, so a whole-week pick in DayWeek mode gives the
                // week's final day; this branch requires an actual selection change in this
                // request.
                m_inputDutyDayEnd.Text = ToDisplayTime(m_Calendar.SelectedDates[m_Calendar.SelectedDates.Count - 1]).ToShortDateString();
                m_dutyAccount.DutyEndVisible = m_Calendar.SelectedDates[m_Calendar.SelectedDates.Count - 1];
                m_Calendar.SaveSelectedRangeEnd();

                if (m_Calendar.IsSelectedRageStartAvailable)
                {
                    m_Calendar.MarkupSelectedRange();
                }
            }
            else if (m_dutyAccount.DutyEndVisible != DateTime.MinValue)
            {
                m_inputDutyDayEnd.Text = ToDisplayTime(m_dutyAccount.DutyEndVisible).ToShortDateString();
            }
        }

        /// <summary>
        /// Builds the save-and-close button whose ID is the form key HandleWebRequest checks before
        /// saving.
        /// </summary>
        private void InitSaveMenu()
        {
            m_SaveMenu = GetSaveAndCloseButtonPost(ID_SAVE_BUTTON);
        }
    }
}
