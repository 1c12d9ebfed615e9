/*
 * Runs a holiday management page: a paged overview of stored holidays with delete checkboxes and
 * edit links, above a form with a calendar for adding or editing one holiday. SavePostedValues
 * parses the posted form into HolidayBuffer and sets m_bInputValidated. HandleWebRequest
 * configures the overview table, save menu and calendar, then dispatches through HandleActions to
 * save, delete or load for editing. ToWebControl builds the layout from that state. OnActionSave
 * reads m_bInputValidated, so SavePostedValues must run earlier in the same request. Every
 * WebUIException ends up as a JavaScript alert rather than an error page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class WebPageManageHolidays : WebPage
    {
        /// <summary>
        /// Reads the action request parameter as an Actions value on every access. Any exception,
        /// such as a missing or unparsable parameter, yields None, so callers treat a bad parameter
        /// the same as no action at all.
        /// </summary>
        private Actions Action
        {
            get
            {
                try
                {
                    return (Actions)Web.Helper.WebIOHelper.GetInstance().GetRequestParamEnum(typeof(Actions), Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_ACTION);
                }
                catch(Exception)
                {
                    return Actions.None;
                }
            }
        }

        /// <summary>
        /// Lazily creates a default holiday the first time it is read: resource default name and
        /// description, active, permanent, and a single-day range in the current year. OnActionEdit
        /// replaces it with the loaded holiday. SavePostedValues overwrites its fields from the
        /// form. Assigning null makes the next read rebuild the defaults.
        /// </summary>
        private Holiday HolidayBuffer
        {
            get
            {
                if(this.m_Holiday == null)
                {
                    this.m_Holiday = new Holiday();
                    this.m_Holiday.Name = Properties.Resources.WP_HOLIDAYMANAGEMENT_ADD_DEFAULT_NAME;
                    this.m_Holiday.Description = Properties.Resources.WP_HOLIDAYMANAGEMENT_ADD_DEFAULT_DESCRIPTION;
                    // Begin and end get the same DateTime, so a new holiday starts as a one-day
                    // range.
                    this.m_Holiday.HolidayBegin = this.m_Holiday.HolidayEnd = new DateTime(DateTime.Now.Year, 12, 25);
                    this.m_Holiday.IsActive = true;
                    this.m_Holiday.IsPermanent = true;
                }
                return this.m_Holiday;
            }
            set
            {
                this.m_Holiday = value;
            }
        }

        /// <summary>
        /// Write-only; it forwards the colour to the calendar's selected-day style.
        /// InitCalendarControl later assigns base.SelectedDayBackColor to the same style, so a
        /// value set here before that call is replaced.
        /// </summary>
        public System.Drawing.Color SelectedDayBackColor
        {
            set
            {
                if(this.m_Calendar != null)
                {
                    this.m_Calendar.SelectedDayStyle.BackColor = value;
                }
            }
        }
        /// <summary>
        /// Same pattern as the selected-day colour. InitCalendarControl overwrites it with
        /// base.TodayDayForeColor.
        /// </summary>
        public System.Drawing.Color TodayDayForeColor
        {
            set
            {
                if(this.m_Calendar != null)
                {
                    this.m_Calendar.TodayDayStyle.ForeColor = value;
                }
            }
        }

        /// <summary>
        /// CSS class that HandleWebRequest copies onto the overview table. It defaults to an empty
        /// string.
        /// </summary>
        public string CssClassHolidayOverviewTable
        {
            get
            {
                return m_strCssClassHolidayOverviewTable;
            }
            set
            {
                m_strCssClassHolidayOverviewTable = value;
            }
        }
        /// <summary>
        /// Created on first access with the page and the base class's
        /// IncludeDescriptionHeaderStyleSheet setting. HandleWebRequest configures this one
        /// instance and GetWebControlHolidayOverview fills it, so both must use the property rather
        /// than a new table.
        /// </summary>
        public Evtaria.Web.UI.Controls.MessageMasterTable.MMTable MMTableHolidays
        {
            get
            {
                if(m_mmTableHolidays == null)
                {
                    m_mmTableHolidays = new Evtaria.Web.UI.Controls.MessageMasterTable.MMTable(this.Page, IncludeDescriptionHeaderStyleSheet);
                }
                return m_mmTableHolidays;
            }
        }

        /// <summary>
        /// Copies the posted form into HolidayBuffer and decides m_bInputValidated. The inner try
        /// wraps any non-WebUIException as InternalError. The outer catch turns every
        /// WebUIException into an alert script added to the page, so this method never lets one
        /// escape. After an error, m_bInputValidated keeps whatever value it had.
        /// </summary>
        public override void SavePostedValues()
        {
            try
            {
            try
            {
                DateTimeHelper helper = new DateTimeHelper();

                this.HolidayBuffer.ID = Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_POST_ID);
                this.HolidayBuffer.Name = Request.Form[ID_INPUT_HOLIDAY_NAME];
                this.HolidayBuffer.Description = Request.Form[ID_INPUT_HOLIDAY_DESCRIPTION];
                // A browser posts a checkbox only when it is checked, so a missing key means
                // unchecked.
                this.HolidayBuffer.IsActive = (this.Request.Form[ID_INPUT_HOLIDAY_ACTIVE] == null)? false : true;
                this.HolidayBuffer.IsPermanent = (this.Request.Form[ID_INPUT_HOLIDAY_PERMANENT] == null)? false : true;

                string strDate = Request.Form[ID_INPUT_HOLIDAY_DATE];
                // The duration format filled with two empty strings leaves only the text between
                // begin and end. For example, a format of "{0} - {1}" gives " - ".
                string strRangeSeparator = String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, "", "");

                // A completely blank form on Add or None returns before validation, so
                // m_bInputValidated stays false unless set earlier on this instance, and
                // OnActionSave then does nothing. Name and Description in the buffer have already
                // been overwritten with the posted values.
                if(String.IsNullOrEmpty(strDate) && 
                    String.IsNullOrEmpty(this.HolidayBuffer.Name) && String.IsNullOrEmpty(this.HolidayBuffer.Description))
                {
                    if(this.Action == Actions.Add || this.Action == Actions.None)
                    {
                        return;
                    }
                }

                // an empty input string for editing a holiday is an empty input
                if(strDate.Length == 0)
                {
                    // Clearing both dates to MinValue stops InitTextboxDate from refilling the
                    // textbox from the buffer. The input is marked invalid so no save happens.
                    this.HolidayBuffer.HolidayBegin = this.HolidayBuffer.HolidayEnd = DateTime.MinValue;
                    m_bInputValidated = false;
                    return;
                }

                // Input that ends with the separator is an unfinished range: a begin with no end
                // yet. It is marked invalid without an error message, and the buffer dates stay as
                // they were.
                if(strDate.EndsWith(strRangeSeparator))
                {
                    m_bInputValidated = false;
                    return;
                }

                DateTime dtRangeBegin = DateTime.MinValue;
                DateTime dtRangeEnd = DateTime.MinValue;

                try
                {
                    try
                    {
                        // On success, begin and end come from the text on either side of the
                        // separator. A span that fails the helper's IsValidTimeSpan check raises
                        // the bad-range message.
                        helper.ParseDateAndTimeRange(strDate, strRangeSeparator, out dtRangeBegin, out dtRangeEnd);
                        if(helper.IsValidTimeSpan(dtRangeBegin, dtRangeEnd) == false)
                        {
                            throw new Web.UI.WebUIException(Properties.Resources.ERROR_MESSAGE_HOLIDAY_BAD_RANGE);
                        }
                    }
                    catch(ArgumentException)
                    {
                        // This means that there was no seperator for a date range in the input string:
                        //    -> user is expecting to insert one date for this holiday, get the date like this 
                        //    -> use the same value for begin and end
                        //    if parse fails -> let the system do a FormatException
                        try
                        {
                            // With no separator, the whole string is parsed as one date using the
                            // current culture, and begin and end are set equal. Any parse failure
                            // is turned into a FormatException so the catch below can build the
                            // format hint.
                            dtRangeEnd = dtRangeBegin = DateTime.Parse(strDate);
                        }
                        catch(Exception)
                        {
                            throw new FormatException();
                        }
                    }
                    catch(FormatException ex)
                    {
                        throw ex;
                    }
                }
                catch(FormatException)
                {
                    // The message shows the expected input shape built from the culture's short
                    // date pattern. For example, "dd.MM.yyyy" with a "{0} - {1}" format gives
                    // "dd.MM.yyyy - dd.MM.yyyy".
                    throw new Evtaria.Web.UI.WebUIException(
                        String.Format(
                            Properties.Resources.ERROR_MESSAGE_INVALID_DATE_RANGE,
                            String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)
                        )
                    );
                }

                // Reached only after a successful parse of a single date or a range. Only here is
                // the buffer given new dates and the input marked valid.
                this.HolidayBuffer.HolidayBegin = dtRangeBegin;
                this.HolidayBuffer.HolidayEnd = dtRangeEnd;

                m_bInputValidated = true;
            }
            catch(Evtaria.Web.UI.WebUIException e)
            {
                throw e;
            }
            catch(Exception e)
            {
                // Any other failure becomes an InternalError WebUIException so that the outer
                // catch shows it as an alert.
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, e);
            }
            }
            catch(Evtaria.Web.UI.WebUIException uiEx)
            {
                // show the error message as alert
                WebControlScripting scripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
                // The alert is added as a script control at the end of the page's control
                // collection, and processing then continues normally.
                scripting.AddJSWindowAlert(uiEx.Message);
                this.Page.Controls.Add(scripting);
            }
        }

        /// <summary>
        /// Prepares the page for rendering and always returns true. The order matters. The table
        /// and menus are configured first, then the calendar is initialised, so HandleActions sees
        /// its selection state. An exception from HandleActions is held back until the date
        /// textbox, focus script and calendar markup are set up, so the form still renders with its
        /// state. The exception is then rethrown, and every WebUIException from this chain is
        /// registered as a client-side alert.
        /// </summary>
        public override bool HandleWebRequest()
        {
        string strJS = "";
        try
        {
        try
        {
            Exception ex = null;

            // set hidden fields in Scope with hidden input fields 
            // store Original Url to return to the Duty Manager with the JS-Api of the DutyManager
            LoadOriginalDutyUrlInJSWindowScope();

            // pass empty table information to mm-table control
            this.MMTableHolidays.CssClassEmptyTableCell = CSS_CLASS_TABLE_EMPTY_OVERVIEW;
            // Text the overview table shows when the current page of holidays is empty.
            this.MMTableHolidays.MessageOnEmptyTable = Properties.Resources.WP_HOLIDAYMANAGEMENT_NO_HOLIDAYS;
            this.MMTableHolidays.CssClass = this.CssClassHolidayOverviewTable;
            this.MMTableHolidays.TableControlsToAppend = Evtaria.Web.UI.Controls.MessageMasterTable.MMTable.TableControls.All;
            this.MMTableHolidays.CellPadding = 0;
            this.MMTableHolidays.CellSpacing = 0;

            // add a special url to mm-control to return back here
            this.MMTableHolidays.UrlOnAdd = Evtaria.Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new Evtaria.Web.Helper.RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_ACTION, Actions.Add.ToString()));

            this.MMTableHolidays.DescriptionHeader.IsActive = true;
            this.MMTableHolidays.DescriptionHeader.Title = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_TABLE_TITLE;
            this.MMTableHolidays.Paging.MaxRecordsPerPage = MAX_RECORDS_PER_HOLIDAY_PAGE;
            // Zero-based page index. GetWebControlHolidayOverview uses it as an offset of
            // PageIndex times 5 records. For example, page 2 loads records from offset 10.
            this.MMTableHolidays.Paging.PageIndex = Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Web.Helper.RequestParam.ReqParams.SCHEDULEPAGINGPAGE);

            // set images if available
            if(!String.IsNullOrEmpty(ImageUrlAddHoliday))
            {
                // Custom add and delete images are used only when set; otherwise the table keeps
                // its own defaults.
                this.MMTableHolidays.ImageUrlAdd = ImageUrlAddHoliday;
            }
            if(!String.IsNullOrEmpty(ImageUrlDeleteHoliday))
            {
                this.MMTableHolidays.ImageUrlDelete = ImageUrlDeleteHoliday;
            }

            // set dynamic menu properties of additional controls-menu in mm-control
            if(!String.IsNullOrEmpty(MenuSkinID))
            {
                // The additional-controls menu gets the same CSS id and skin as the save menu
                // built in InitSaveMenu.
                this.MMTableHolidays.MenuAdditionalControls.CssID = "menuMessagebox";
                this.MMTableHolidays.MenuAdditionalControls.SkinID = MenuSkinID;

                this.MMTableHolidays.MenuAdditionalControls.ApplyStyleSheetSkin(this.Page);
            }

            // init sheck menu
            InitSaveMenu();

            // init the calendar control
            InitCalendarControl();

            // handle all actions 
            try
            {
                // Caught and stored rather than thrown, so the steps below still run on a failed
                // save, delete or load.
                HandleActions();
            }
            catch (Exception e1)
            {
                ex = e1;
            }

            // init the calendar date input
            InitTextboxDate();

            // init the title in html head
            this.Page.Header.Title = Properties.Resources.WP_HOLIDAYMANAGEMENT_TITLE;

            // init focus script
            ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_ACTIVEINPUT);
            // With no active-input parameter, focus and calendar clicks go to the date textbox by
            // default.
            if(ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString().Equals(String.Empty))
            {
                ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = ID_INPUT_HOLIDAY_DATE;
            }
            // The id is JavaScript-encoded before it is placed inside the quoted argument of the
            // client-side FocusTextBox call.
            string strFocusScript = String.Format("FocusTextBox('{0}');", System.Web.HttpUtility.JavaScriptStringEncode(ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()));
            // Registered under a fixed key, so the page gets at most one focus script.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "FocusScript", strFocusScript, true);

            // check if calendar reference must be reinitialised 
            if(this.Page.Request.HttpMethod == "GET")
            {
                // A fresh GET starts with no highlighted ranges left over from an earlier visit.
                m_Calendar.ClearMarkupRangeSelections(Evtaria.Web.UI.Controls.Calendar.WebControlCalendar.MarkupRangeComponents.All);
            }

            if(!Web.Helper.WebIOHelper.GetInstance().IsUserEventAvailable(this.m_Calendar.ID))
            {
                // When this request carries no calendar event, the last selected range is
                // highlighted again so the marking survives other posts.
                this.m_Calendar.MarkupLastSelectedRange(); // no matter of other controls
            }

            // pass exception if any
            if(ex != null)
            {
                // Rethrows the held-back exception after rendering state is complete. The catches
                // below pass a WebUIException through and wrap anything else as InternalError, and
                // both reach the outer alert handler.
                throw ex;
            }

            return true;
        }
        catch(Evtaria.Web.UI.WebUIException e)
        {
            throw e;
        }
        catch(Exception e)
        {
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, e);
        }
        }
        catch(Evtaria.Web.UI.WebUIException e)
        {
            // fetch error message and handle it here from JScript 
            strJS = string.Format("alert('{0}');", System.Web.HttpUtility.JavaScriptStringEncode(e.Message));
            // Using the script's hash code as the key registers each distinct message once, while
            // different messages can each get their own alert.
            this.Page.ClientScript.RegisterStartupScript(strJS.GetType(), strJS.GetHashCode().ToString(), strJS, true);
        }
            return true;
        }

        /// <summary>
        /// Chooses one action per request, in priority order. First comes the save button posted
        /// with its own id as the value, then the delete button found among the form values. On a
        /// GET, Add and Edit show the inputs and Edit loads the holiday. Any other POST, such as a
        /// calendar click, redisplays the buffer that SavePostedValues filled.
        /// </summary>
        private void HandleActions()
        {
        // The IndexOf check makes sure the key exists before its value is read. The value must
        // also equal the id, so a differently valued field with the same name does not count as a
        // save.
        if(Array.IndexOf(Request.Form.AllKeys, ID_SAVE_BUTTON) != -1 && (Request.Form[ID_SAVE_BUTTON].ToString() == ID_SAVE_BUTTON))
        {
            OnActionSave();
        }
        else if(Web.Helper.WebIOHelper.GetInstance().SearchValueInForm(ID_DELETE_BUTTON).Length > 0)
        {
            OnActionDelete();
        }
        else if(Request.HttpMethod == "GET")
        {
            if(this.Action == Actions.Add || this.Action == Actions.Edit)
            {
                m_bFillInputs = true;
            }
            // The value stays -1 unless the action is Edit. It is only passed on in the Edit case.
            int iHolidayID = -1;
            if(this.Action == Actions.Edit)
            {
                // request param exist here, it is checked in save post values
                iHolidayID = Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_POST_ID);
                OnActionEdit(iHolidayID);
            }
        }
        else if(Request.HttpMethod == "POST")
        {
            m_bFillInputs = true;
        }
        }

        /// <summary>
        /// Does nothing unless SavePostedValues accepted the input. Edit updates the row by the
        /// buffer's ID and keeps the inputs filled. Add refuses to insert when holidays already
        /// exist for the same begin and end, then inserts and clears the form. Failures become
        /// WebUIExceptions with a database error code.
        /// </summary>
        private void OnActionSave()
        {
        if(!m_bInputValidated)
        {
                return;
        }

        if(this.Action == Actions.Edit)
        {
            try
            {
                // A false result means the update did not change exactly one row.
                if(!DatabaseUpdateHoliday(this.HolidayBuffer))
                {
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseUpdateFailed);
                }
            }
            catch (System.Data.Odbc.OdbcException e)
            {
                    // ODBC errors are wrapped with the same error code. A WebUIException thrown
                    // inside the try is not caught here, because the catch is limited to
                    // OdbcException.
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseUpdateFailed, e);
            }

            // now fill inputs with holidaybuffer
            m_bFillInputs = true;
        }
        else if(this.Action == Actions.Add)
        {
            // before adding check for same date already in db
            if(DatabaseReadHolidays(this.HolidayBuffer.HolidayBegin, this.HolidayBuffer.HolidayEnd).Count > 0)
            {
                // holiday is already in db
                m_bFillInputs = true;
                throw new Web.UI.WebUIException(Properties.Resources.ERROR_MESSAGE_HOLIDAY_EXISTS);
            }

            try
            {
                if(!DatabaseAddHoliday(this.HolidayBuffer))
                {
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseInsertFailed);
                }

            }
            catch (System.Data.Odbc.OdbcException e)
            {
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseInsertFailed, e);
            }

            // now fill inputs must not be set
            m_bFillInputs = false; // because of an additional action after 
        }
        }

        /// <summary>
        /// Replaces HolidayBuffer with the stored holiday, which HandleWebRequest then shows in the
        /// form and date textbox. An ODBC failure becomes DatabaseReadFailed.
        /// </summary>
        private void OnActionEdit(int nID)
        {
            try
            {
                this.HolidayBuffer = DatabaseLoadHolidayByID(nID);
            }
            catch (System.Data.Odbc.OdbcException e)
            {
                throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseReadFailed, e);
            }
        }

        /// <summary>
        /// Collects holiday IDs from the names of posted keys that contain the delete-checkbox id.
        /// Only checked boxes are posted, so only checked rows are deleted. AddTableRow names each
        /// checkbox with the holiday ID after the last underscore, and the ID is read back from
        /// there. With no checked rows it returns without touching the database.
        /// </summary>
        private void OnActionDelete()
        {
            List<int> liIDs = new List<int>();

            foreach(string sKey in System.Web.HttpContext.Current.Request.Form.AllKeys)
            {
                if(sKey.Contains(ID_CHECKBOX_DELETE))
                {
                    liIDs.Add(Evtaria.Web.Helper.WebIOHelper.GetInstance().GetSeperatedIntFromString(sKey, "_"));
                }
            }

            if(liIDs.Count == 0)
            {
                return;
            }

            try
            {
                // delete all in database which are checked 
                if(!DatabaseDeleteHolidays(liIDs.ToArray()))
                {
                    // DatabaseDeleteHolidays reports false when fewer or more rows were deleted
                    // than IDs were sent.
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseDeleteFailed);
                }
            }
            catch (System.Data.Odbc.OdbcException e)
            {
                    throw new Web.UI.WebUIException(Web.UI.WebUIException.MMErrors.DatabaseDeleteFailed, e);
            }
        }

        /// <summary>
        /// Loads one page of holidays, starting at lRecordStart and returning at most lRecordCount
        /// rows, and maps each row to a Holiday.
        /// </summary>
        private List<Holiday> DatabaseLoadHolidays(long lRecordStart, long lRecordCount)
        {
            Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter adapter = new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();
            DataSetSchedules.MMHOLIDAYSDataTable holidaytable = adapter.GetHolidaysPaged(lRecordStart, lRecordCount);

            List<Holiday> holidays = new List<Holiday>();
            foreach(DataSetSchedules.MMHOLIDAYSRow data in holidaytable.Rows)
            {
                Holiday holiday = new Holiday();
                holiday.ID = data.ID;
                holiday.Name = data.NAME;
                holiday.Description = data.DESCRIPTION;
                // ACTIVE and PERMANENT are stored as numbers. Only 1 maps to true, which matches
                // the Convert.ToInt32 encoding used when saving.
                holiday.IsActive = (data.ACTIVE.Equals(1))? true: false;
                holiday.HolidayBegin = data.HOLIDAYBEGIN;
                holiday.HolidayEnd = data.HOLIDAYEND;
                holiday.IsPermanent = (data.PERMANENT.Equals(1))? true: false;

                holidays.Add(holiday);
            }

            return holidays;
        }

        /// <summary>
        /// Returns the first row matching the ID. If nothing matches, it returns a freshly
        /// constructed Holiday with no fields set from the database.
        /// </summary>
        private Holiday DatabaseLoadHolidayByID(int nID)
        {
            Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter adapter = new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();
            DataSetSchedules.MMHOLIDAYSDataTable holidaytable = adapter.GetHolidayByID(nID);

            Holiday holiday = new Holiday();
            foreach(DataSetSchedules.MMHOLIDAYSRow data in holidaytable.Rows)
            {
                holiday.ID = data.ID;
                holiday.Name = data.NAME;
                holiday.Description = data.DESCRIPTION;
                holiday.IsActive = (data.ACTIVE.Equals(1))? true: false;
                holiday.HolidayBegin = data.HOLIDAYBEGIN;
                holiday.HolidayEnd = data.HOLIDAYEND;
                holiday.IsPermanent = (data.PERMANENT.Equals(1))? true: false;

                // Stops after the first row even if the query returns several.
                break;
            }          

            return holiday;
        }

        private bool DatabaseUpdateHoliday(Holiday holiday)
        {
            Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter adapter = new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();

            // Booleans are saved as 1 or 0 through Convert.ToInt32, matching the ACTIVE and
            // PERMANENT mapping on load.
            int nRowsAffected = adapter.UpdateHolidayByID(holiday.Name, holiday.Description, Convert.ToInt32(holiday.IsActive), holiday.HolidayBegin, holiday.HolidayEnd, Convert.ToInt32(holiday.IsPermanent), holiday.ID);

            // Success means exactly one row changed. Zero rows, for example for an unknown ID,
            // count as failure.
            if( nRowsAffected == 1)
            {
                    return true;
            }
            return false;
        }

        private bool DatabaseAddHoliday(Holiday holiday)
        {
            Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter adapter = new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();

            // The holiday's ID is not passed to the insert, so the buffer's ID does not affect the
            // new row.
            int nRowsAffected = adapter.Insert(holiday.Name, holiday.Description, Convert.ToInt32(holiday.IsActive), holiday.HolidayBegin, holiday.HolidayEnd, Convert.ToInt32(holiday.IsPermanent));

            if(nRowsAffected == 1)
            {
                return true;
            }
            return false;
        }

        private bool DatabaseDeleteHolidays(int[] arrayIDs)
        {
            Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter adapter = new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();

            int nRowsAffected = adapter.DeleteHolidays(arrayIDs);

            // Success requires one deleted row per ID. Any ID that no longer exists makes the
            // whole call report failure, even though the other rows are gone.
            if(nRowsAffected == arrayIDs.Length)
            {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the displayed month to the selected date, so picking a day from a neighbouring
        /// month switches the calendar to that month.
        /// </summary>
        private void Calendar_SelectionChanged(Object sender, EventArgs e)
        {
            // sets the calendar back visible date, to view the correct calendar
            this.m_Calendar.VisibleDate = this.m_Calendar.SelectedDate;            
        }

        private void Calendar_VisibleMonthChanged(Object sender, MonthChangedEventArgs e)
        {
        }

        private void Calendar_DayRender(Object sender, DayRenderEventArgs e)
        {           
        }

        /// <summary>
        /// Lays out the page as one table: the paged overview, a blank spacer row, then the
        /// add/edit form. It relies on HandleWebRequest having already set m_bFillInputs, the
        /// calendar and the table configuration.
        /// </summary>
        public override System.Web.UI.Control ToWebControl()
        {
            Table tbl = new Table();
            tbl.CssClass = CSS_CLASS_TABLE;
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;

            TableRow row = new TableRow();
            TableCell cell = null;

            // add table for holiday overview
            row = new TableRow();
            cell = new TableCell();
            cell.Controls.Add(GetWebControlHolidayOverview());
            cell.CssClass = CSS_CLASS_TABLE_CELL_OVERVIEW;
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            // add blind space
            row = new TableRow();
            cell = new TableCell();
            cell.ColumnSpan = 2;
            cell.Text = "<br /><br /><br /><br />";
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            // add table for adding/editing holidays
            row = new TableRow();
            cell = new TableCell();
            cell.Controls.Add(GetWebControlAddEditHoliday());
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            return tbl;
        }

        /// <summary>
        /// Sets the total for paging from the count query, converted to long through its string
        /// form. It then loads only the current page of records and fills the table.
        /// </summary>
        private Control GetWebControlHolidayOverview()
        {
            // mm-table: decrease record pages
            this.MMTableHolidays.Paging.TotalRecordCount = long.Parse(new Evtaria.Web.UI.Controls.ScheduleControl.DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter().GetHolidayCount().ToString());

            // get holidays from db, paging included 
            List<Holiday> liHolidays = DatabaseLoadHolidays(this.MMTableHolidays.Paging.PageIndex * this.MMTableHolidays.Paging.MaxRecordsPerPage, this.MMTableHolidays.Paging.MaxRecordsPerPage);
            this.MMTableHolidays.Paging.RecordCount = liHolidays.Count;

            // check if already at ID page but page is empty due to deletion of last record -> show one page with empty table and no arrows left/right
            if(this.MMTableHolidays.Paging.RecordCount == 0)
            {
                this.MMTableHolidays.TableControlsToAppend = Web.UI.Controls.MessageMasterTable.MMTable.TableControls.NoControls;
            }

            // add header to the table
            AddTableHeader(this.MMTableHolidays);

            foreach(Holiday holiday in liHolidays)
            {
                AddTableRow(this.MMTableHolidays, holiday);
            }

           return this.MMTableHolidays;
        }

        /// <summary>
        /// Builds the header row in the same column order that AddTableRow uses: checkbox, active,
        /// name, description, date, validity and edit. Both must change together.
        /// </summary>
        private void AddTableHeader(Evtaria.Web.UI.Controls.MessageMasterTable.MMTable table)
        {
            TableRow row = null;
            int nCount;

            row = new TableRow();
            row.CssClass = CSS_CLASS_OVERVIEW_TABLE_HEADER;

            row.Cells.Add(new TableCell()); // checkbox 
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "5%");

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_ACTIVE;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "8%");

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_NAME;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "20%");

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_DESCRIPTION;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "25%");

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_DATE;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "23%");

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_VALIDITY;
            row.Cells[nCount].Style.Add(HtmlTextWriterStyle.Width, "25%");

            row.Cells.Add(new TableCell()); // edit
            nCount = row.Cells.Count - 1;

            table.AddRow(row, true);
        }

        /// <summary>
        /// Builds one overview row in the same column order as AddTableHeader.
        /// </summary>
        private void AddTableRow(Evtaria.Web.UI.Controls.MessageMasterTable.MMTable table, Holiday holiday)
        {
            TableRow row = new TableRow();
            int nCount = 0;
            HyperLink link = null;

            row.Cells.Add(new TableCell()); // checkbox at first
            nCount = row.Cells.Count - 1;

            // add checkbox for deleting rows
            CheckBox chkRow = new CheckBox();
            // The ID is placed after the last underscore so that OnActionDelete can recover it
            // from the posted key.
            chkRow.ID = "chk_TableItem_" + holiday.ID.ToString();
            chkRow.CssClass = CSS_CLASS_CHECKBOX;
            row.Cells[nCount].Controls.Add(chkRow);

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            link = new HyperLink();
            if(holiday.IsActive)
            {
                link.ImageUrl = ImageUrlActive;
                link.Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_ACTIVE_HOLIDAY;
            }
            else
            {
                link.ImageUrl = ImageUrlInactive;
                link.Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_INACTIVE_HOLIDAY;
            }
            row.Cells[nCount].Controls.Add(link);

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;    
            row.Cells[nCount].ToolTip = holiday.Name;
            // Long text is cut to MAX_STRING_LEN characters plus "..." and HTML-encoded; the full
            // text stays in the tooltip. For example, a 30-character name shows its first 25
            // characters followed by "...".
            row.Cells[nCount].Text = System.Web.HttpUtility.HtmlEncode(holiday.Name.Length > MAX_STRING_LEN ? holiday.Name.Substring(0, MAX_STRING_LEN) + "..." : holiday.Name);

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].ToolTip = holiday.Description;
            row.Cells[nCount].Text = System.Web.HttpUtility.HtmlEncode(holiday.Description.Length > MAX_STRING_LEN ? holiday.Description.Substring(0, MAX_STRING_LEN) + "..." : holiday.Description);

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = holiday.Date;

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = holiday.Validity;

            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;  
            link = new HyperLink();
            link.ImageUrl = ImageUrlEdit;
            link.NavigateUrl = Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new Web.Helper.RequestParam(Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_POST_ID, holiday.ID.ToString()));
            // The second call builds on the URL returned by the first, so the link carries both
            // the holiday ID and the Edit action. HandleActions reads them on the GET that
            // follows.
            link.NavigateUrl = Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new Web.Helper.RequestParam(Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_ACTION, Actions.Edit.ToString()), link.NavigateUrl);
            link.Text = Properties.Resources.BUTTON_TEXT_EDIT;
            row.Cells[nCount].Controls.Add(link);
            row.Cells[nCount].Attributes.Add("align", "right");

            // add the row with no function
            table.AddRow(row, true, true);
        }

        /// <summary>
        /// Builds the editor: the calendar and the inputs side by side, a spacer, then the save
        /// menu. Both the calendar and the input cells are disabled unless the action is Add or
        /// Edit, so the plain overview shows a read-only form.
        /// </summary>
        private Control GetWebControlAddEditHoliday()
        {
            Table tbl = new Table();
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;
            tbl.CssClass = CSS_CLASS_TABLE_ADDEDIT;

            bool bEnabled = false;
            if(this.Action == Actions.Add || this.Action == Actions.Edit)
            {
                bEnabled = true;
            }

            // init the rows and cells
            TableRow row = new TableRow();
            TableCell cell = null;

            // add rows

            // adding calendar and inputs
            row = new TableRow();
            cell = new TableCell();
            cell.Controls.Add(this.m_Calendar);
            cell.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
            cell.Enabled = bEnabled;
            row.Cells.Add(cell);
            cell = new TableCell();    
            cell.Controls.Add(GetWebControlHolidayInputs(m_bFillInputs));
            cell.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
            cell.Enabled = bEnabled;
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new TableRow();
            cell = new TableCell();
            cell.ColumnSpan = 2;
            cell.Text = "<br /><br />";
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            // add save button line
            row = new TableRow();
            cell = new TableCell();
            cell.ColumnSpan = 2;
            // Covers a call made before HandleWebRequest has created the menu.
            if(this.m_SaveMenu == null)
            {
                    InitSaveMenu();
            }
            cell.Controls.Add(this.m_SaveMenu);
            cell.Attributes.Add("align", "center");
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            return tbl;
        }

        /// <summary>
        /// Builds the labelled inputs. With bFillInputs set, they show the HolidayBuffer values;
        /// otherwise they are empty or unchecked. The date textbox is shared with InitTextboxDate
        /// and keeps the text set there unless the inputs are cleared.
        /// </summary>
        private Control GetWebControlHolidayInputs(bool bFillInputs)
        {
            Table tbl = new Table();
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;
            tbl.CssClass = CSS_CLASS_TABLE_ADDEDIT_INPUTS;

            TableRow row = null;
            int nCount = 0;

            TextBox txtName = new TextBox();
            txtName.ID = ID_INPUT_HOLIDAY_NAME;
            txtName.CssClass = CSS_CLASS_TEXTBOX;
            txtName.Text = (bFillInputs)? this.HolidayBuffer.Name: "";

            TextBox txtDescription = new TextBox();
            txtDescription.ID = ID_INPUT_HOLIDAY_DESCRIPTION;
            txtDescription.CssClass = CSS_CLASS_TEXTBOX;
            txtDescription.Text = (bFillInputs)? this.HolidayBuffer.Description: "";
            txtDescription.Rows = 3;
            txtDescription.TextMode = TextBoxMode.MultiLine;

            CheckBox chkActive = new CheckBox();
            chkActive.ID = ID_INPUT_HOLIDAY_ACTIVE;
            chkActive.Checked = (bFillInputs)? this.HolidayBuffer.IsActive: false;

            CheckBox chkPermanent = new CheckBox();
            chkPermanent.ID = ID_INPUT_HOLIDAY_PERMANENT;
            chkPermanent.Checked = (bFillInputs)? this.HolidayBuffer.IsPermanent : false;

            // reset if necessary 
            if(!bFillInputs)
            {
                // Clearing here also discards any date that InitTextboxDate put into the textbox
                // earlier in the request.
                m_inputDate.Text = "";
            }

            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_NAME + PROPERTY_APPENDIX;
            row.Cells[nCount].CssClass = CSS_CLASS_PROPERTY_TD;
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Controls.Add(txtName);
            tbl.Rows.Add(row);

            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_DESCRIPTION + PROPERTY_APPENDIX;
            row.Cells[nCount].CssClass = CSS_CLASS_PROPERTY_TD;
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Controls.Add(txtDescription);
            tbl.Rows.Add(row);

            string strTooltip = "";
            // Despite the variable's name, this holds the full range pattern, such as "dd.MM.yyyy
            // - dd.MM.yyyy", not the bare separator that SavePostedValues uses. The tooltip shows
            // both the single-date pattern and this range pattern.
            string strRangeSeparator = String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            strTooltip = String.Format(Properties.Resources.WP_HOLIDAYMANAGEMENT_TOOLTIP_DATE, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, strRangeSeparator);
            this.m_inputDate.ToolTip = strTooltip;

            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_DATE + PROPERTY_APPENDIX;
            row.Cells[nCount].CssClass = CSS_CLASS_PROPERTY_TD;
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Controls.Add(m_inputDate);
            tbl.Rows.Add(row);

            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_OVERVIEW_ACTIVE + PROPERTY_APPENDIX;
            row.Cells[nCount].CssClass = CSS_CLASS_PROPERTY_TD;
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Controls.Add(chkActive);
            tbl.Rows.Add(row);

            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Text = Properties.Resources.WP_HOLIDAYMANAGEMENT_LABEL_PERMANENT + PROPERTY_APPENDIX; 
            row.Cells[nCount].CssClass = CSS_CLASS_PROPERTY_TD;
            row.Cells.Add(new TableCell());
            nCount = row.Cells.Count - 1;
            row.Cells[nCount].Controls.Add(chkPermanent);
            tbl.Rows.Add(row);

            return tbl;
        }

        // functions regarding calendar control
        protected virtual void InitCalendarControl()
        {
            // Configures the calendar's appearance, attaches its handlers, and keeps the visible
            // month across posts. It is called once per HandleWebRequest, before HandleActions and
            // InitTextboxDate read the selection.
            this.m_Calendar.SelectionMode = CalendarSelectionMode.Day;
            this.m_Calendar.DayNameFormat = DayNameFormat.Short;
            this.m_Calendar.TitleFormat = TitleFormat.MonthYear;

            this.m_Calendar.Enabled = true;
            this.m_Calendar.UseAccessibleHeader = true;
            this.m_Calendar.CellPadding = 4;
            this.m_Calendar.ID = ID_CALENDAR;

            this.m_Calendar.SelectionChanged += new EventHandler(this.Calendar_SelectionChanged);
            this.m_Calendar.VisibleMonthChanged += new MonthChangedEventHandler(this.Calendar_VisibleMonthChanged);
            this.m_Calendar.DayRender += new DayRenderEventHandler(this.Calendar_DayRender);

            this.m_Calendar.UseAccessibleHeader = true;

            this.m_Calendar.EnableViewState = true;

            // This later assignment replaces the Day mode set at the top, so the calendar renders
            // with DayWeek selection.
            this.m_Calendar.SelectionMode = CalendarSelectionMode.DayWeek;
            this.m_Calendar.WeekOfSelectedDaySelected = false;

            // style the calendar
            this.m_Calendar.CssClass = CSS_CLASS_CALENDAR;
            this.m_Calendar.TodayDayStyle.CssClass = CSS_CLASS_CALENDAR_TODAY;
            this.m_Calendar.WeekendDayStyle.CssClass = CSS_CLASS_CALENDAR_WEEKEND;
            this.m_Calendar.TitleStyle.CssClass = CSS_CLASS_CALENDAR_TITLE;
            this.m_Calendar.SelectorStyle.CssClass = CSS_CLASS_CALENDAR_SELECTOR;
            this.m_Calendar.SelectedDayStyle.CssClass = CSS_CLASS_CALENDAR_SELECTED_DAY;
            this.m_Calendar.OtherMonthDayStyle.CssClass = CSS_CLASS_CALENDAR_OTHER_MONTH;
            this.m_Calendar.NextPrevStyle.CssClass = CSS_CLASS_CALENDAR_NEXT_PREV;
            this.m_Calendar.DayStyle.CssClass = CSS_CLASS_CALENDAR_DAY;
            this.m_Calendar.DayHeaderStyle.CssClass = CSS_CLASS_CALENDAR_DAY_HEADER;

            this.m_Calendar.NextPrevStyle.ForeColor = LinkColorCalendar;
            // Takes the colours from the base class, which replaces any value set through this
            // class's colour setters before this call.
            this.m_Calendar.SelectedDayStyle.BackColor = base.SelectedDayBackColor;
            this.m_Calendar.TodayDayStyle.ForeColor = base.TodayDayForeColor;

            this.m_Calendar.BackgroundImageUrlTitle = ImageUrlHeaderBackground;

            // set event handlers
            this.m_Calendar.FireEventHandlers();

            // A non-empty visible date is stored in ViewState. When it is empty, the stored date
            // is restored, so the calendar stays on the month the user was viewing.
            if(this.m_Calendar.VisibleDate != DateTime.MinValue)
            {
                ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] = this.m_Calendar.VisibleDate;
            }
            else
            {
                if(ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] != null)
                {
                    this.m_Calendar.VisibleDate = (DateTime) ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY];
                }
            }
        }

        /// <summary>
        /// Sets up the date textbox and decides its text. When a calendar day is selected and the
        /// date box is the active input, the clicked date is added as the range begin or end.
        /// Otherwise, when the buffer has both dates, they are shown for editing.
        /// </summary>
        private void InitTextboxDate()
        {
            this.m_inputDate.ID = ID_INPUT_HOLIDAY_DATE;
            this.m_inputDate.CssClass = CSS_CLASS_TEXTBOX;
            // Focusing the box posts the form with the active-input parameter set to this textbox.
            // That is how a later calendar click knows which box to fill.
            this.m_inputDate.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", Evtaria.Web.Helper.WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new Evtaria.Web.Helper.RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.WP_MANAGEHOLIDAYS_ACTIVEINPUT, m_inputDate.ID))));

            // if calendar day clicked
            if(this.m_Calendar.SelectedDates.Count > 0 && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputDate.ID)
            { 
                // If the posted text already contains the trimmed separator, it is kept and the
                // clicked date is appended as the range end. For example, a posted "A - " followed
                // by a click on B gives "A - B".
                if(Request.Form[ID_INPUT_HOLIDAY_DATE] != null && Request.Form[ID_INPUT_HOLIDAY_DATE].Contains(String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, "", "").Trim()))
                {
                    this.m_inputDate.Text += this.Request.Form[ID_INPUT_HOLIDAY_DATE];
                }

                this.m_inputDate.Text += this.m_Calendar.SelectedDates[0].ToShortDateString();

                // save a markup range
                this.m_Calendar.SaveSelectedRangeBegin();
                if(this.m_Calendar.IsSelectedRageEndAvailable)
                {
                    this.m_Calendar.MarkupSelectedRange();
                }
            }
            // fill holiday in textbox when editing
            else if(HolidayBuffer.HolidayBegin != DateTime.MinValue && HolidayBuffer.HolidayEnd != DateTime.MinValue)
            {
                // A permanent single-day holiday is shown with the current year, keeping its
                // stored month and day.
                if(HolidayBuffer.HolidayBegin == HolidayBuffer.HolidayEnd && this.HolidayBuffer.IsPermanent == true)
                {
                    this.m_inputDate.Text = new DateTime(DateTime.Now.Year, HolidayBuffer.HolidayBegin.Month, HolidayBuffer.HolidayBegin.Day).ToShortDateString();
                }
                else
                {
                    this.m_inputDate.Text = HolidayBuffer.Date;
                }
            }
        }

        /// <summary>
        /// Creates a new save menu each time it is called, replacing any earlier one. The Save item
        /// uses ID_SAVE_BUTTON, which HandleActions looks for as both the posted key and its value.
        /// The Close item only runs the client-side LeavePopUpWindow script. The skin is applied
        /// only when MenuSkinID is set.
        /// </summary>
        protected virtual void InitSaveMenu()
        { 
            string strCloseUrl = "JavaScript:LeavePopUpWindow();";

            // creat save menu
            this.m_SaveMenu = new DropDownMenu.DDMenuControl(false);
            // init menu style
            this.m_SaveMenu.CssID = "menuMessagebox";
            this.m_SaveMenu.StyleSheetMain = "../styles/ddmenuMessagebox.css";
            this.m_SaveMenu.StyleSheetIE = "../styles/ddmenuPageIE.css";
            this.m_SaveMenu.StyleSheetNonIE = "../styles/ddmenuPageNonIE.css";
            this.m_SaveMenu.MenuItems.Add(new DropDownMenu.DDMenuItem(Properties.Resources.BUTTON_TEXT_SAVE, ImageUrlSave, ID_SAVE_BUTTON, true));
            this.m_SaveMenu.MenuItems.Add(new DropDownMenu.DDMenuItem(Properties.Resources.BUTTON_TEXT_CLOSE, strCloseUrl, ImageUrlClose));
            this.m_SaveMenu.Align = DropDownMenu.DDMenuControl.MenuAlign.Left;

            // set skin menu
            if(!String.IsNullOrEmpty(MenuSkinID))
            {
                this.m_SaveMenu.SkinID = MenuSkinID;
                this.m_SaveMenu.ApplyStyleSheetSkin(this.Page);
            }

        }

        /// <summary>
        /// Values of the action request parameter. None is also what the Action property returns
        /// when the parameter cannot be read.
        /// </summary>
        public enum Actions
        {
            Add = 0,
            Edit,
            Delete,
            None
        };

        // adding constants
        private const int MAX_STRING_LEN = 25;

        // resource constants
        public const string WEBPAGE_NAME = "WebPageManageHolidays";

        // this web controls css classes
        private const string CSS_CLASS_TABLE = "TableManageHolidays";
        private const string CSS_CLASS_TABLE_ADDEDIT = "TableManageHolidaysAddEdit";
        private const string CSS_CLASS_TABLE_ADDEDIT_INPUTS = "TableManageHolidaysAddEditInputs";
        private const string CSS_CLASS_TABLE_CELL_OVERVIEW = "TableManageHolidaysCellOverview";
        private const string CSS_CLASS_TABLE_EMPTY_OVERVIEW = "EmptyPopupTable";
       
        // calendar css classes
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
        private const string CSS_CLASS_CALENDAR_INSERT_END_DAY = "CalendarInsertEndDayStyle";

        // main html input ids
        protected const string ID_SAVE_BUTTON = "ID_SAVE_BUTTON";
        /// <summary>
        /// HandleActions looks for this among posted form values, not among the keys.
        /// </summary>
        private const string ID_DELETE_BUTTON = "DeleteButton";
        private const string ID_CALENDAR = "ID_CALENDAR";
        private const string ID_INPUT_HOLIDAY_NAME = "ID_INPUT_HOLIDAY_NAME";
        private const string ID_INPUT_HOLIDAY_DESCRIPTION = "ID_INPUT_HOLIDAY_DESCRIPTION";
        /// <summary>
        /// Also the default focus target and the default active input for calendar clicks.
        /// </summary>
        private const string ID_INPUT_HOLIDAY_DATE = "ID_INPUT_HOLIDAY_DATE";
        private const string ID_INPUT_HOLIDAY_ACTIVE = "ID_INPUT_HOLIDAY_ACTIVE";
        private const string ID_INPUT_HOLIDAY_PERMANENT = "ID_INPUT_HOLIDAY_PERMANENT";

        // view state keys
        private const string VIEWSTATE_KEY_ACTIVE_INPUT = "VIEWSTATE_KEY_ACTIVE_INPUT";
        private const string VIEWSTATE_KEY_OPENER_URL = "VIEWSTATE_KEY_OPENER_URL";
        private const string VIEWSTATE_KEY_IDACCOUNT_ORIGIGINAL = "VIEWSTATE_KEY_IDACCOUNT";

        // max records per holiday overview page 
        private const int MAX_RECORDS_PER_HOLIDAY_PAGE = 5;
        /// <summary>
        /// Holds the calendar's visible date between posts, so the viewed month is restored when
        /// the calendar does not report one.
        /// </summary>
        private const string VIEWSTATE_KEY_SELECTED_CALENDAR_DAY = "VIEWSTATE_KEY_SELECTED_CALENDAR_DAY";

        /// <summary>
        /// Backing field for HolidayBuffer. It stays null until that property is first read or
        /// assigned.
        /// </summary>
        Holiday m_Holiday = null;

        // members
        protected DropDownMenu.DDMenuControl m_SaveMenu; // holds the save menu
        /// <summary>
        /// Created together with the page object, so the colour setters and InitCalendarControl can
        /// use it without a null check in the normal flow.
        /// </summary>
        protected Evtaria.Web.UI.Controls.Calendar.WebControlCalendar m_Calendar = new Web.UI.Controls.Calendar.WebControlCalendar();
        /// <summary>
        /// Shared date textbox. InitTextboxDate sets its text and GetWebControlHolidayInputs places
        /// it in the form.
        /// </summary>
        private TextBox m_inputDate = new TextBox();
        /// <summary>
        /// Defaults to false, so without a successful parse OnActionSave returns without writing
        /// anything.
        /// </summary>
        bool m_bInputValidated; // indicates whether the holiday input is valid or not, set in SavePostedValues
        private string m_strCssClassHolidayOverviewTable = "";

        /// <summary>
        /// Backing field for MMTableHolidays. It is created on first access to that property.
        /// </summary>
        Evtaria.Web.UI.Controls.MessageMasterTable.MMTable m_mmTableHolidays;
        /// <summary>
        /// Decides whether GetWebControlHolidayInputs shows HolidayBuffer values. HandleActions and
        /// OnActionSave set it. It defaults to false, which renders an empty form.
        /// </summary>
        bool m_bFillInputs;
    }
}
