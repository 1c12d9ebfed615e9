using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Data.Odbc;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;
using System.Text;
 
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.EnhancedAspNetControls;
using Evtaria.Database;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
	public class WebPageScheduleShiftWork : WebPage
	{
        /// <summary>
        /// A RotationRhythmData structure holds information about the shift work to create.
        /// </summary>
        public struct RotationRhythmData
        {
            public delegate List<Holiday> HolidayProviderDelegate(DateTime dtStart, DateTime dtEnd);

            DutyAccount[] m_arrayDutyAccounts;
            public DutyAccount[] DutyAccounts { get { return m_arrayDutyAccounts; } set { m_arrayDutyAccounts = value; } }

            DateTime[] m_arrayDutyDays;
            public DateTime[] DutyDays { get { return m_arrayDutyDays; } set { m_arrayDutyDays = value; } }

            string[] m_arrayShiftIdentifiers;
            /// <summary>
            /// Maybe reordered by some rotation operations.
            /// </summary>
            public string[] ShiftIdentifiers { get { return m_arrayShiftIdentifiers; } set { m_arrayShiftIdentifiers = value; } }

            string[] m_arrayShiftRotationRhythm;
            public string[] ShiftRotationRhythm { get { return m_arrayShiftRotationRhythm; } set { m_arrayShiftRotationRhythm = value; } }

            Dictionary<string, DateTime[]> m_dictShiftTimes;
            public Dictionary<string, DateTime[]> ShiftTimes { get { return m_dictShiftTimes; } set { m_dictShiftTimes = value; } }

            List<Holiday> m_listHolidays;
            public List<Holiday> Holidays { get { return m_listHolidays; } set { m_listHolidays = value; } }

            HolidayProviderDelegate m_HolidayProvider; 
            public HolidayProviderDelegate MessageHandler { get { return m_HolidayProvider; } }

            public RotationRhythmData(DutyAccount[] arrayDutyAccounts, HolidayProviderDelegate holidayProvider)
            {
                // Init optional members
                m_arrayDutyDays = null;
                m_arrayShiftIdentifiers = null;
                m_arrayShiftRotationRhythm = null;
                m_dictShiftTimes = null;
                m_listHolidays = new List<Holiday>();

                // Init mandatory members
                m_arrayDutyAccounts = arrayDutyAccounts;
                m_HolidayProvider = holidayProvider;
            }

            public void InitFromPost(DateTime dtVisibleDate, string strShiftTimeFormat)
            {
                // The order of these steps matters. The rhythm check needs ShiftIdentifiers from
                // the shift parse, and the holiday lookup needs DutyDays from the period parse.
                try { FromPostParseDefinedShifts(); }
                catch (Exception e)
                {
                    throw new Web.UI.WebUIException(String.Format(
                        Properties.Resources.ERROR_MESSAGE_SHIFTWORK_BAD_INPUT_SHIFTTIMES,
                        strShiftTimeFormat), e);
                }
                try { FromPostParseRotationRhythm(); }
                catch (Exception e)
                {
                    throw new Web.UI.WebUIException(
                        Properties.Resources.ERROR_MESSAGE_SHIFTWORK_BAD_INPUT_ROTATION_RHYTHM, e);
                }
                try { FromPostParseRotationPeriod(dtVisibleDate); }
                catch (Exception e)
                {
                    throw new Web.UI.WebUIException(
                        Properties.Resources.ERROR_MESSAGE_SHIFTWORK_BAD_INPUT_ROTATION_PERIOD, e);
                }
                try { FromPostParseStartAccount(); }
                catch (Exception e)
                {
                    throw new Web.UI.WebUIException(
                        Properties.Resources.ERROR_MESSAGE_SHIFTWORK_BAD_INPUT_ROTATION_START, e);
                }
                try { FromPostParseHolidaysToExclude(); }
                catch (Exception e) { throw new WebUIException(WebUIException.MMErrors.InternalError, e); }

                // Failsave for misconfigured shift table
                if (DutyAccounts.Length != ShiftIdentifiers.Length)
                {
                    throw new Web.UI.WebUIException(
                        Properties.Resources.ERROR_MESSAGE_SHIFTWORK_SHIFTS_NOT_EQ_ACCOUNTS);
                }
            }

            private void FromPostParseDefinedShifts()
            {
                DateTimeHelper dtHelper = new DateTimeHelper();
                List<string> listShiftIdentifiers = new List<string>();

                //
                // Extract the combination of duty times for each shift.
                // 
                foreach (string strPostKey in HttpContext.Current.Request.Form.AllKeys)
                {
                    if (strPostKey.Contains(ID_INPUT_DUTY_TIMES))
                    {
                        // The identifier is the segment after the first underscore in the key, for
                        // example "A" from the text box ID built as InputDutyTimes_A.
                        string strShiftIdentifier =
                            strPostKey.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries).GetValue(1).ToString();
                        listShiftIdentifiers.Add(strShiftIdentifier);

                        DateTime dtShiftStart = new DateTime();
                        DateTime dtShiftEnd = new DateTime();

                        string strDutyTimes = HttpContext.Current.Request.Form[strPostKey];
                        if (strDutyTimes.Length > 0)
                        {
                            // The separator between start and end time is the duty time format without its time parts
                            string strDateTimeFormat = String.Format(
                                Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, "", "");

                            List<string> listDateTimes = new List<string>(
                                strDutyTimes.Split(new string[] { strDateTimeFormat }, StringSplitOptions.RemoveEmptyEntries));

                            // A value without a separator yields one entry, so indexing [1]
                            // throws. InitFromPost turns that into the shift times error.
                            dtShiftStart = DateTime.Parse(listDateTimes[0]);
                            dtShiftEnd = DateTime.Parse(listDateTimes[1]);
                        }

                        // Prerequisites for further parsing
                        if (null == m_dictShiftTimes) m_dictShiftTimes = new Dictionary<string, DateTime[]>();

                        // Shift times must be half an hour possible
                        if (!dtHelper.IsHalfHourDateTime(dtShiftStart) || !dtHelper.IsHalfHourDateTime(dtShiftEnd))
                            throw new ApplicationException("A shift time is no half hour DateTime.");

                        // Commit shift time record
                        m_dictShiftTimes.Add(strShiftIdentifier, new DateTime[] { dtShiftStart, dtShiftEnd });
                    }
                }

                // Check if anything is wrong what could cause exceptions
                if (null == m_dictShiftTimes) { throw new ApplicationException("The shift times could not be extracted from the posted form."); }
                if (listShiftIdentifiers.Count == 0) { throw new ApplicationException("The shift identifiers could not be extracted from the posted form."); }
                if (listShiftIdentifiers.Count != m_dictShiftTimes.Count) { throw new ApplicationException("The shift identifiers and the according shift times could not " +
                    "be extracted properly from the posted form."); }

                // Commit shift identifiers
                m_arrayShiftIdentifiers = listShiftIdentifiers.ToArray();
            }

            private void FromPostParseRotationRhythm()
            {
                //
                // Format:  Contains letter for all rotation steps separated by ';' e.g : A;B;B;C;C;C;C
                //
                string strRotationRhythm = HttpContext.Current.Request.Form[ID_INPUT_TEXTBOX_ROTATION_RHYTHM];
                // StringSplitOptions.None keeps empty entries, so "A;;B" gives an empty step, and
                // Convert.ToChar rejects it below.
                m_arrayShiftRotationRhythm = strRotationRhythm.Split(new string[] { ";" }, StringSplitOptions.None);
                // Check for compliance
                foreach (string strShift in ShiftRotationRhythm)
                {
                    // Convert.ToChar(string) throws unless the entry is exactly one character.
                    // Only the uppercase letters A to Z, codes 65 to 90, are accepted.
                    int nLetter = Convert.ToChar(strShift);
                    if (nLetter < 65 || nLetter > 90) // A = 65, Z = 90
                    { throw new ApplicationException("The rotation rhythm does not only conatin valid shift identifiers."); }
                }

                // Every shift identifier specified in rotation rhythm must be defined
                foreach (string strRotationShiftID in ShiftRotationRhythm)
                {
                    if (Array.IndexOf(ShiftIdentifiers, strRotationShiftID) == -1)
                    { throw new ApplicationException("The rotation rhythm contains letters which are not shift identifiers!"); }
                }
            }

            private void FromPostParseRotationPeriod(DateTime dtVisibleDate)
            {
                DateTimeHelper dtHelper = new DateTimeHelper();
                List<DateTime> listDutyDays = new List<DateTime>();
                //
                // Format: Description of the time span to apply the rotation rhythm to. 
                //
                string strRotationPeriod = HttpContext.Current.Request.Form[ID_INPUT_DROPDOWN_ROTATION_PERIOD];
                // A missing dropdown value throws here, and InitFromPost turns it into the
                // rotation period error.
                if (null == strRotationPeriod) { throw new NullReferenceException("Form does not contain the selected rotation period."); }

                if (strRotationPeriod == Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_WEEK)
                { listDutyDays = dtHelper.GetWeekDatesAroundDateList(dtVisibleDate); }
                else if (strRotationPeriod == Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_MONTH)
                { listDutyDays = dtHelper.GetMonthDatesAroundDate(dtVisibleDate); }
                else if (strRotationPeriod == Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_YEAR)
                { listDutyDays = dtHelper.GetYearDatesAroundDateList(dtVisibleDate); }
                else if (strRotationPeriod == Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS)
                {
                    // The holidays-only period asks the provider for the holidays between the
                    // first and last day of the year range around the visible date.
                    List<DateTime> listDates = dtHelper.GetYearDatesAroundDateList(dtVisibleDate);
                    listDutyDays = Holiday.HolidayListToDateTimeList(
                        m_HolidayProvider(listDates[0], listDates[listDates.Count - 1]));
                }
                m_arrayDutyDays = listDutyDays.ToArray();
            }

            private void FromPostParseStartAccount()
            {
                if (null == m_arrayDutyAccounts)
                    throw new NullReferenceException("The duty accounts must be assigned before loading the start account of them from post.");

                //
                // The selected start account does not require any validation. It defines which shift
                // is assigned to most first shift of the rotation rhythm. Therefore we just swap the
                // selected start account with the account at the first position of the list.
                // This ensures, that the selected account equals alway the first shift (A) in the rotation.
                //
                string strSelectedStartAccount =  HttpContext.Current.Request.Form[ID_INPUT_DROPDOWN_ROTATION_START];
                // Work on a copy so DutyAccounts stays unchanged until the swap is committed at
                // the end. This is a swap, not a rotation: for accounts X,Y,Z with Z selected, the
                // order becomes Z,Y,X.
                DutyAccount[] arrayReorderedDutyAccounts = (DutyAccount[])DutyAccounts.Clone();

                // Do nothing if start account selected perfect match
                if (arrayReorderedDutyAccounts[0].AccountName == strSelectedStartAccount) { return; }

                // Find position of start account to rotate in array
                int nArraySelectedStartAccountIndex = -1;
                for (int n = 0; n < arrayReorderedDutyAccounts.Length; n++)
                {
                    if (arrayReorderedDutyAccounts[n].AccountName == strSelectedStartAccount)
                    { nArraySelectedStartAccountIndex = n; break; }
                }

                // Rotate
                DutyAccount dutyAccount = arrayReorderedDutyAccounts[0];
                arrayReorderedDutyAccounts[0] = arrayReorderedDutyAccounts[nArraySelectedStartAccountIndex];
                arrayReorderedDutyAccounts[nArraySelectedStartAccountIndex] = dutyAccount;

                // Commit
                DutyAccounts = arrayReorderedDutyAccounts;
            }

            private void FromPostParseHolidaysToExclude()
            {
                // An unchecked checkbox is not posted at all, so a null value means the user wants
                // holidays excluded. In the holidays-only period nothing is excluded, so Holidays
                // stays empty.
                if (null == HttpContext.Current.Request.Form[ID_INPUT_CHECKBOX_ROTATION_HOLIDAYS] &&
                    HttpContext.Current.Request.Form[ID_INPUT_DROPDOWN_ROTATION_PERIOD] != 
                    Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS)
                {
                    // The range ends one day after the last duty day, so a shift that ends on the
                    // following day can still be checked against a holiday.
                    Holidays = m_HolidayProvider(DutyDays[0], DutyDays[DutyDays.Length - 1].AddDays(1));
                }
            }
        } // End of subtype definition

        // Configuration constants
        public const string WEBPAGE_NAME = "WebPageScheduleShiftwork"; // Default is filename without extension
        public const string CSS_CLASS_TABLE_SHIFTWORK = "TableScheduleShiftWork";
        public const string CSS_CLASS_TABLE_DUTY_TIMES = "TableDutyTimes";
        public const string CSS_CLASS_TABLE_DUTY_ROTATION = "TableDutyRotation";
        public const string CSS_CLASS_CELL_SPACER = "TableScheduleShiftWorkSpacerCell";
        protected const String ID_SAVE_BUTTON = "ID_SAVE_BUTTON";

        // Input options of the properties dialog
        public const string ID_INPUT_DUTY_TIMES = "InputDutyTimes";
        public const string ID_INPUT_DROPDOWN_ROTATION_START = "InputRotationStartAccount";
        public const string ID_INPUT_DROPDOWN_ROTATION_PERIOD = "InputRotationPeriod";
        public const string ID_INPUT_TEXTBOX_ROTATION_RHYTHM = "InputRotationRhythm";
        public const string ID_INPUT_CHECKBOX_ROTATION_HOLIDAYS = "InputRotationIncludeHolidays";

        // Parameter / ViewState keys
        public const string VIEWSTATE_KEY_DUTYACCOUNTS = "VIEWSTATE_KEY_DUTYACCOUNTS";
        
        // The key for the form value containing an error notice
        public const string ERROR_SUCCESS = "ERROR_SUCCESS";

        // Configuration constants
        public const int MAX_ROTATION_ACCOUNTS = 26; // This results from the posibilites for the definition of the rotation rhythm

        // Private members
        int[] m_arrayAccountIDs = new int[0];
        string[] m_arrayRotationPeriods = new string[0];
        string m_strRotationRhythmDefaultText = "";
        System.Web.UI.Control m_SaveMenu;
        private DateTime m_VisibleDate;

        // Accessors
        protected int[] AccountIDs
        {
            get
            {
                // An empty array means the IDs have not been read yet. An empty request value is
                // read again on each access.
                if (m_arrayAccountIDs.Length == 0)
                {
                    m_arrayAccountIDs = WebIOHelper.GetInstance().GetRequestParamIntArray(RequestParam.ReqParams.SchedulerParams, ';');
                }
                return m_arrayAccountIDs;
            }
        }


        protected string[] RotationPeriods
        {
            get
            {
                if (m_arrayRotationPeriods.Length == 0)
                {
                    m_arrayRotationPeriods = new string[] {
                        Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_WEEK,
                        Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_MONTH,
                        Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_YEAR,
                        Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS};
                }
                return m_arrayRotationPeriods;
            }
        }

        protected string RotationRhythmDefaultText
        {
            get
            {
                if (m_strRotationRhythmDefaultText.Length == 0)
                {
                    // Create default string containing a number of rhythms is dependent on the number of accounts - see "MAX_ROTATION_ACCOUNTS")
                    for (int n = 0; n < AccountIDs.Length; n++)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            if (m_strRotationRhythmDefaultText.Length > 0) { m_strRotationRhythmDefaultText += ";"; }
                            // In the default rhythm each letter appears twice. For example, 3
                            // accounts give A;A;B;B;C;C.
                            m_strRotationRhythmDefaultText += (Convert.ToChar(n + 65)).ToString();
                        }
                    }
                }
                return m_strRotationRhythmDefaultText;
            }
        }

        protected DateTime VisibleDate
        {
            get
            {
                // Year 1 is the default DateTime, which means the date has not been loaded yet. If
                // parsing fails, the default is kept and parsing is tried again on the next
                // access.
                if (m_VisibleDate.Year == 1)
                {
                    String timeStr = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.SchedulerTime);
                    try
                    {
                        // The request parameter holds Base64-encoded ASCII text that is parsed as
                        // a date.
                        m_VisibleDate = DateTime.Parse(System.Text.ASCIIEncoding.ASCII.GetString(Convert.FromBase64String(timeStr)));
                    }
                    catch (Exception)
                    {
                    }
                }
                return m_VisibleDate;
            }
        }

        protected string ShiftTimeFormat
        {
            get
            {
                // Creates a format string like: "H:mm - H:mm"<- example for English US
                string strTimeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                return String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT, strTimeFormat, strTimeFormat);
            }
        }

        // Methods
        /// <summary>
        /// Called by master page before displaying the page.
        /// </summary>
        /// <returns></returns>
        override public bool HandleWebRequest()
        {
            String strErrorMessage = "";
            try
            {
                LoadOriginalDutyUrlInJSWindowScope();

                // Prepare save button
                InitSaveMenu();

                // The limit applies to both showing the page and saving.
                if (AccountIDs.Length > MAX_ROTATION_ACCOUNTS)
                {
                    throw new WebUIException(String.Format(Properties.Resources.ERROR_MESSAGE_SHIFTWORK_TO_MANY_SHIFTS, MAX_ROTATION_ACCOUNTS));
                }
                
                if (WebIOHelper.GetInstance().SearchValueInForm(ID_SAVE_BUTTON) == ID_SAVE_BUTTON)
                {
                    PerformSaveAction();
                }

                // Set page caption
                Page.Header.Title = Properties.Resources.WP_SCHEDULESHIFTWORK_TITLE;

                return true;
            }
            catch (WebUIException ex)
            {
                // The popup closes itself and shows the message in the window that opened it.
                strErrorMessage = String.Format("var wnd = window.opener;window.close();wnd.alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(strErrorMessage.GetType(), strErrorMessage.GetHashCode().ToString(), strErrorMessage, true);
            }

            return false;
        }




        /// <summary>
        /// A wrapper method ensures no exceptions can be thrown into the page context.
        /// </summary>
        protected virtual void PerformSaveAction()
        {
            string strErrorMessage = "";
            try
            {
                try
                {
                    // Load database data
                    DutyAccount[] DutyAccounts = DatabaseLoadDutyAccounts();
                    // Structure to ease processing of data
                    RotationRhythmData cData = new RotationRhythmData(DutyAccounts, DatabaseReadHolidays);
                    // Full cycle - extract, store and validate form values
                    cData.InitFromPost(VisibleDate, ShiftTimeFormat);

                    // List of shift slots which must be provided, before creating duty data block
                    List<DutyAccount> listDutiesToSchedule = GetDutiesToInsert(ref cData);

                    // Refuse to schedule if one of these positions is already assigned
                    if (!DatabaseIsDutySlotFree(listDutiesToSchedule))
                    {
                        String strType = Properties.Resources.ACCOUNT_TYPE_GROUP;
                        if (ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule) strType = Properties.Resources.ACCOUNT_TYPE_ESC;

                        throw new Evtaria.Web.UI.WebUIException(String.Format(Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strType));
                    }

                    // Store data in database
                    if (!DatabaseInsertDudyTimes(listDutiesToSchedule.ToArray()))
                    {
                        throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.DatabaseInsertFailed);
                    }

                    // Close window
                    strErrorMessage = "LeavePopUpWindow();";
                    // The popup is closed only after the insert has succeeded.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetHashCode().ToString(), strErrorMessage, true);
                }
                // Database Errors
                catch (System.Data.Odbc.OdbcException e)
                {
                    throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, e);
                }

                // Any exception shall rethrow a WebException - the message of which shall be shown to the user
                catch (WebUIException e) { throw e; }
                catch (Exception e) { throw new WebUIException(WebUIException.MMErrors.InternalError, e); }
            }
            catch (WebUIException e)
            {
                strErrorMessage = String.Format("alert('{0}');", e.Message);
                Page.ClientScript.RegisterStartupScript(strErrorMessage.GetType(), strErrorMessage.GetHashCode().ToString(), strErrorMessage, true);
            }
        }

        /// <summary>
        /// Processes the data structure and returns an instance which contains all account timings to
        /// insert.
        /// </summary>
        /// <param name="rotationRhythmData"></param>
        /// <returns></returns>
        protected List<DutyAccount> GetDutiesToInsert(ref RotationRhythmData rotationRhythmData)
        {
            //
            // Here we setup the schedule rotation, just by using the rotation algorithm to
            // compose the rotation rhythm of all the period using the definition we collected
            // and processed historically.
            //

            List<DutyAccount> listDutiesToSchedule = new List<DutyAccount>();
            int nCurrentRotationDay = 0;
            bool bIsLastDayInPeriod = false;

            // Loop all scheduling days, defining every shift slot
            foreach (DateTime dtCurrentRotationDay in rotationRhythmData.DutyDays)
            {
                // Days which are excluded public holidays are skipped
                if (GetHolidayByDateTime(dtCurrentRotationDay, rotationRhythmData.Holidays, true) == null)
                {
                    bIsLastDayInPeriod = false;
                    // nCurrentRotationDay counts only the days that were scheduled, but it is
                    // compared with the length of the full DutyDays array.
                    if (nCurrentRotationDay == rotationRhythmData.DutyDays.Length - 1)
                    {
                        bIsLastDayInPeriod = true;
                    }

                    // Let the rotation selection algorithm cycle at its current day with the remaining
                    // days to cover
                    SynchronizeShiftOrderWithRotationRhythm(
                        nCurrentRotationDay, ref rotationRhythmData);

                    // Loop row of shift slots. A row of shifts is of the same length as number of accounts
                    // For each entry in the row of shift slots there is assigned an account.

                    int accIdx = 0;
                    foreach (DutyAccount account in rotationRhythmData.DutyAccounts)
                    {
                        // A row entry tells the corresponding shift identifier e.g. ABC
                        string strShiftIdentifier = rotationRhythmData.ShiftIdentifiers[accIdx];

                        // Define the duty account for the shift idnetifier
                        // (The duty accounts is processed for multiple accounts so there can be multiple rows for different days)
                        listDutiesToSchedule.AddRange(
                            GetDutyAccountTimesByShift(account, strShiftIdentifier, dtCurrentRotationDay, ref rotationRhythmData, bIsLastDayInPeriod));

                        accIdx++;
                    }

                    nCurrentRotationDay++;
                } // End of "if is no public holiday"
            }

            return listDutiesToSchedule;
        } // End of GetDutiesToInsert method

        /// <summary>
        /// This method extracts a limited duty account  information subset from the inner data
        /// of a shift work rotation rhythm.
        /// </summary>
        /// <param name="account">The account to modify and put into the return collection</param>
        /// <param name="strShiftIdentifier">The character or shift type identifying the according duty times.</param>
        /// <param name="dtCurrentRotationDay">The day inside the rotation rhythm data structure from which date enrty.</param>
        /// <param name="rotationRhythmData">The rotation rhythm data.</param>
        /// <param name="bIsLastDay">Tells if the current schedule day this day is last day in the cycle</param>
        /// <returns></returns>
        private DutyAccount[] GetDutyAccountTimesByShift(
            DutyAccount account,
            string strShiftIdentifier,
            DateTime dtCurrentRotationDay,
            ref RotationRhythmData rotationRhythmData,
            bool bIsLastDay)
        {
            
            List<DutyAccount> listDutyAccountTimes = new List<DutyAccount>();

            // Just a helper class
            DateTimeHelper dtHelper = new DateTimeHelper();

            DutyAccount dutyAccount = null;
            DateTime dtShiftStart = rotationRhythmData.ShiftTimes[strShiftIdentifier][0];
            DateTime dtShiftEnd = rotationRhythmData.ShiftTimes[strShiftIdentifier][1];

            // When no times were given for the shift, the shift is not scheduled at all. We return an
            // empty array for this purpose
            if (dtShiftStart == DateTime.MinValue || dtShiftEnd == DateTime.MinValue)
            { return listDutyAccountTimes.ToArray(); }

            // A shift ending at or before its start time of day ends on the next day
            int nOffsetToRotationDayDate = (dtShiftStart.TimeOfDay >= dtShiftEnd.TimeOfDay) ? 1 : 0;

            dutyAccount = new DutyAccount(account);
            dutyAccount.DutyStart = dtHelper.MergeDateAndTimeComponents(dtCurrentRotationDay, dtShiftStart);
            dutyAccount.DutyEndVisible= dtHelper.MergeDateAndTimeComponents(dtCurrentRotationDay.AddDays(nOffsetToRotationDayDate), dtShiftEnd);

            //
            // When scheduling on holidays only, a duty ending outside of the duty days is split
            //
            if (!IsDateInDateTimeArray(rotationRhythmData.DutyDays, dutyAccount.DutyEndVisible) &&
                Request.Form[ID_INPUT_DROPDOWN_ROTATION_PERIOD] == Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS)
            {
                // Shorten first step, since the rotation rhythm contained more days then in the current duty range
                dutyAccount.DutyEndVisible = dtHelper.CopyDayComponent(dutyAccount.DutyEndVisible, 0, 0, 0);
                listDutyAccountTimes.Add(dutyAccount);

                // There must be a second step inside the collection to ensure all rotation days are covered
                for (int n = 0; n < rotationRhythmData.DutyDays.Length; n++)
                {
                    if (rotationRhythmData.DutyDays[n].Date == dutyAccount.DutyStart.Date)
                    {
                        // The last duty day has no following day to carry the second part, so only
                        // the shortened first part is kept.
                        if (rotationRhythmData.DutyDays.Length <= n + 1) { break; } // Failsave

                        DateTime dtDate = dtHelper.CopyDayComponent(rotationRhythmData.DutyDays[n + 1]);

                        dutyAccount = new DutyAccount(account);
                        dutyAccount.DutyStart = dtDate;
                        dutyAccount.DutyEndVisible = dtHelper.MergeDateAndTimeComponents(dtDate, dtShiftEnd);
                        listDutyAccountTimes.Add(dutyAccount);
                        break;
                    }
                }
            }
            else if (null != GetHolidayByDateTime(dutyAccount.DutyEndVisible, rotationRhythmData.Holidays, true))
            {
                // shorten first slot just like above - to the day before holiday
                dutyAccount.DutyEndVisible = dtHelper.CopyDayComponent(dutyAccount.DutyEndVisible, 0, 0, 0);
                listDutyAccountTimes.Add(dutyAccount);

                DateTime dtNextDayAfterHoliday = dutyAccount.DutyEndVisible;
                // Skip consecutive holidays, so that two holidays in a row move the second part
                // forward by two days.
                while (GetHolidayByDateTime(dtNextDayAfterHoliday, rotationRhythmData.Holidays, true) != null)
                {
                    dtNextDayAfterHoliday = dtNextDayAfterHoliday.AddDays(1);
                }

                // To ensure the first and the last duty time in any range get an assigned shift we need
                // to process the resulting second slot aswell

                dutyAccount = new DutyAccount(account);
                dutyAccount.DutyStart = dtNextDayAfterHoliday;
                dutyAccount.DutyEndVisible = dtHelper.MergeDateAndTimeComponents(dtNextDayAfterHoliday, dtShiftEnd);
                // The second part is dropped when it would end after the last day of the period.
                if (dutyAccount.DutyEndVisible.Date <= rotationRhythmData.DutyDays[rotationRhythmData.DutyDays.Length - 1].Date)
                {
                    listDutyAccountTimes.Add(dutyAccount);
                }
            }
            else
            {
                // Commit account as is
                listDutyAccountTimes.Add(dutyAccount);
            }
    

            return listDutyAccountTimes.ToArray();
        }

        /// <summary>
        /// This method makes sure the order of the shift code chayacters matches the shift rotation rhythm.
        /// In fact it does does not change the rhythm, just splits the shift characters and reorders them
        /// to get the required start point for the next day to use with the rotation rhythm.
        /// </summary>
        /// <param name="nAbsoluteDayIndex">Index of the day in rotation</param>
        /// <param name="rotationRhythmData">The rotation rhythm data holding the shift identifiers and the rhythm</param>
        private void SynchronizeShiftOrderWithRotationRhythm(int nAbsoluteDayIndex,
            ref RotationRhythmData rotationRhythmData)
        {
            int nRhythmFractionOffset = nAbsoluteDayIndex;
            // Reduce the day index modulo the rhythm length. For example, with a 7-step rhythm,
            // day 9 uses step 2.
            while (nRhythmFractionOffset >= rotationRhythmData.ShiftRotationRhythm.Length)
            {
                nRhythmFractionOffset -= rotationRhythmData.ShiftRotationRhythm.Length;
            }

            // Rotate the identifiers left until the first one equals this day's rhythm letter. For
            // example, ABC with rhythm letter B becomes BCA. This loop ends only because
            // FromPostParseRotationRhythm has already checked that every rhythm letter is in
            // ShiftIdentifiers.
            while (rotationRhythmData.ShiftRotationRhythm[nRhythmFractionOffset]
                != rotationRhythmData.ShiftIdentifiers[0])
            {
                List<string> listShift = new List<string>();
                for (int n = 1; n < rotationRhythmData.ShiftIdentifiers.Length; n++)
                {
                    listShift.Add(rotationRhythmData.ShiftIdentifiers[n]);
                }
                listShift.Add(rotationRhythmData.ShiftIdentifiers[0]);
                rotationRhythmData.ShiftIdentifiers = listShift.ToArray();
            }
        }


        // Specific database access methods
        /// <summary>
        /// Assures the database does not contain any duty times inside the scheduling range.
        /// </summary>
        protected bool DatabaseIsDutySlotFree(List<DutyAccount> listDutiesToSchedule)
        {
            // Quick scan if scheduling is done at once
            if (Request.Form[ID_INPUT_DROPDOWN_ROTATION_PERIOD] !=
                Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS)
            {
                // When the period is continuous, all slots are checked together in one call.
                return !DatabaseIsAnyDutyAlreadyPresent(listDutiesToSchedule.ToArray());
            }
            
            // Needs complex scanning when schedule should only happen on holidays  -
            // then there could be slots occupied between every single duty account
            else
            {
                foreach (DutyAccount dutyAccount in listDutiesToSchedule)
                {
                    // In the holidays-only period each slot is checked on its own, because free
                    // gaps lie between the duty days.
                    if (DatabaseIsAnyDutyAlreadyPresent(new DutyAccount[] { dutyAccount })) { return false; }
                }
            }

            // No duty time record is present - everything can be scheduled
            return true;
        }


        /// <summary>
        /// Loads all record sets from the user database containing data required for schedule edit/view.
        /// </summary>
        /// <returns></returns>
        protected DutyAccount[] DatabaseLoadDutyAccounts()
        {
            string strSql = "";
            string strAccountNameColumnName = "";

            List<DutyAccount> listAccounts = new List<DutyAccount>();
            OdbcDataReader resultSet = null;
            
            //
            // Dynamize account table according to which type of account has to be loaded.
            // (Dynamic names (e.g. column names or table names) must be loaded in this extra step.
            //
            strSql = "SELECT ID, {0}, DESCRIPTION, GROUPACTIVE FROM {1} WHERE ";

            int nIdx = 0;
            // The IDs are integers, so they are formatted straight into the OR chain.
            foreach (int nAccountID in AccountIDs)
            {
                if (nIdx > 0) { strSql += " OR "; }
                strSql += String.Format("ID = {0}", nAccountID.ToString());

                nIdx++;
            }

            // Please note that the following lines tightly depend on the place holder order in SQL-String
            if (ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                strAccountNameColumnName = "GROUPNAME";
                strSql = String.Format(strSql, strAccountNameColumnName, "MMGROUPS");
            }
            else if (ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule)
            {
                strAccountNameColumnName = "ESCGROUP";
                strSql = String.Format(strSql, strAccountNameColumnName, "MMESCGROUPS");
            }

            // Connect to database
            DatabaseHelper dh = new DatabaseHelper();
            dh.ConnectionString = Properties.Settings.Default.MMXSPConnectionString;
            
            //
            // Load result set and fetch data from result set
            //
            using (resultSet = dh.ExecuteSQLQuery(strSql))
            {
                if (resultSet == null) return listAccounts.ToArray();
                    
                // Fetch data
                while (resultSet.Read())
                {
                    DutyAccount da = new DutyAccount();
                    try
                    {
                        da.IDAccount = int.Parse(resultSet["ID"].ToString());
                        da.AccountName = resultSet[strAccountNameColumnName].ToString();
                        da.AccountDescription = resultSet["DESCRIPTION"].ToString();
                        // A GROUPACTIVE value of "1" means the account is active, and any other
                        // value means it is not.
                        da.IsAccountActive = resultSet["GROUPACTIVE"].ToString().Equals("1");
                        da.IsDutyActive = true;
                        da.Type = ScheduleType;
                        da.IDSchedule = ScheduleID;
                    }
                    catch (Exception)
                    {
                        // ignore any errors and continue fetching data from RS
                        continue;
                    }
                    // Append account to result colleciton
                    listAccounts.Add(da);
                }
            }
            

            // No fetch an return fetched data
            return listAccounts.ToArray();
        }

        // Inplementation of abstract WebControl methods
        /// <summary>
        /// Generates a table containing the verison of the web base control which is displayable on a page.
        /// </summary>
        /// <returns></returns>
        public override System.Web.UI.Control ToWebControl()
        {
            // Create base structure
            Table tableShiftWork = new Table() {
                CellPadding = 0,
                CellSpacing = 0,
                CssClass = CSS_CLASS_TABLE_SHIFTWORK
            };

            TableRow tableRow = null;
            int nColumnIndex = 0;

            //
            // Setup first part of shift work: the definition of the times
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(GetWebControlDutyTimes());

            // Aligning column
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_CELL_SPACER;


            //
            // Setup second part of shift work: the selection of the rotation properties
            //
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(GetWebControlRotationProperties());

            // Commit row
            tableShiftWork.Rows.Add(tableRow);


            // Add save button
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].ColumnSpan = 3;
            tableRow.Cells[nColumnIndex].Controls.Add(new LiteralControl("<br /><br />"));
            // The save menu is created here if HandleWebRequest has not created it yet.
            if (null == m_SaveMenu) { InitSaveMenu(); }
            tableRow.Cells[nColumnIndex].Controls.Add(m_SaveMenu);
            tableRow.Cells[nColumnIndex].Attributes.Add("align", "center");

            // Commit row
            tableShiftWork.Rows.Add(tableRow);

            //
            // Return the compiled control
            //
            return tableShiftWork;
        }

        private WebControl GetWebControlDutyTimes()
        {
            //
            // The following block defines the shift times (duty times)
            //
            Table tableShiftWork = new Table();
            tableShiftWork.CellPadding = 0;
            tableShiftWork.CellSpacing = 0;
            tableShiftWork.CssClass = CSS_CLASS_TABLE_DUTY_TIMES;

            TableRow tableRow = null;
            int nColumnIndex = 0;

            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_SUPER_PROPERTY_LABEL;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DUTYTIMES + PROPERTY_APPENDIX;

            // Commit row
            tableShiftWork.Rows.Add(tableRow);

            // Exit method if there is nothing to show
            if (AccountIDs.Length == 0) { return tableShiftWork; }

            tableRow.Cells[nColumnIndex].ColumnSpan = 2;

            // Loop through all accounts and to pre fill them with reasonable times
            int nAccIdx = 0;
            foreach (int accountID in AccountIDs)
            {
                // Create row for a shift
                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell());
                nColumnIndex = tableRow.Cells.Count - 1;
                tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_PROPERTY_LABEL;
                tableRow.Cells[nColumnIndex].Text = String.Format(
                    Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_INDEX, (nAccIdx + 1), Convert.ToChar(nAccIdx + 65)) + PROPERTY_APPENDIX;
   
                // Offset the starting and ending time by this value
                int nMagicalHourOffset = 6;

                // Calculate some predefined start times
                DateTime dtShiftStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    GetDefaultStartTimeHour(nAccIdx, AccountIDs.Length, nMagicalHourOffset), 0, 0);
                DateTime dtShiftEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    GetDefaultEndTimeHour(nAccIdx, AccountIDs.Length, nMagicalHourOffset), 0, 0);

                // Create a Text Box for the shift time
                TextBox textBoxShiftWork = new TextBox();
                // The letter suffix after "_" is what FromPostParseDefinedShifts reads back as the
                // shift identifier.
                textBoxShiftWork.ID = ID_INPUT_DUTY_TIMES + "_" + Convert.ToChar(nAccIdx + 65).ToString();
                textBoxShiftWork.CssClass = CSS_CLASS_TEXTBOX;
                textBoxShiftWork.ToolTip = String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT_HELP,
                    Convert.ToChar(nAccIdx + 65), ShiftTimeFormat);
                textBoxShiftWork.Text = String.Format(Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_DURYTIME_FORMAT,
                    dtShiftStart.ToShortTimeString(), dtShiftEnd.ToShortTimeString());
                tableRow.Cells.Add(new TableCell());
                nColumnIndex = tableRow.Cells.Count - 1;
                tableRow.Cells[nColumnIndex].Controls.Add(textBoxShiftWork);

                // Commit row
                tableShiftWork.Rows.Add(tableRow);

                // One round done
                nAccIdx++;
            }

            return tableShiftWork;
        }

        private WebControl GetWebControlRotationProperties()
        {
            //
            // Drop down list with name of start account
            //
            WebControlDropDownList dropDownListStartAccount = new WebControlDropDownList();
            dropDownListStartAccount.ID = ID_INPUT_DROPDOWN_ROTATION_START;
            dropDownListStartAccount.CssClass = CSS_CLASS_DROPDOWN;

            Account[] arrayAccounts = DatabaseLoadDutyAccounts();
            string[] arrayAccountNames = Account.GetAccountNames(arrayAccounts);

            dropDownListStartAccount.DataSource = arrayAccountNames;
            dropDownListStartAccount.DataBind();

            //
            // Drop down list with rotation periods
            //
            WebControlDropDownList dropDownListRotationPeriod = new WebControlDropDownList();
            dropDownListRotationPeriod.ID = ID_INPUT_DROPDOWN_ROTATION_PERIOD;
            dropDownListRotationPeriod.CssClass = CSS_CLASS_DROPDOWN;
            dropDownListRotationPeriod.DataSource = RotationPeriods;

            // Enable / disable included holidays
            String strJavaScript = String.Format(
                "JavaScript:OnRotationPeriodSelectionChanged('{0}','{1}','{2}');",
                ID_INPUT_DROPDOWN_ROTATION_PERIOD,
                ID_INPUT_CHECKBOX_ROTATION_HOLIDAYS,
                Properties.Resources.WP_SCHEDULESHIFTWORK_DATA_ROTATION_PERIOD_HOLIDAYS);

            // The script enables or disables the holidays checkbox depending on whether the
            // holidays-only period is selected.
            dropDownListRotationPeriod.Attributes.Add("onchange", strJavaScript);
            dropDownListRotationPeriod.DataBind();

            //
            // Textbox with rotation rhythm
            //
            TextBox textBoxRotationRhythm = new TextBox();
            textBoxRotationRhythm.ID = ID_INPUT_TEXTBOX_ROTATION_RHYTHM;
            textBoxRotationRhythm.CssClass = CSS_CLASS_TEXTBOX;
            textBoxRotationRhythm.Text = RotationRhythmDefaultText;
            textBoxRotationRhythm.ToolTip = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION_RHYTHM_HELP;

            //
            // Checkbox to include public holidays in rotation rhythm
            //
            CheckBox checkboxIncludePublicHolidays = new CheckBox();
            checkboxIncludePublicHolidays.ID = ID_INPUT_CHECKBOX_ROTATION_HOLIDAYS;

            // Re enable the checkbox if the "include holidays" wasnt set before (e.g. due to wrong user input
            // which reloaded the current web page
            if (Request.Form[ID_INPUT_CHECKBOX_ROTATION_HOLIDAYS] != null || Request.HttpMethod == "GET")
            {
                checkboxIncludePublicHolidays.Checked = true;
            }

            //
            // Create table wrapper for rotation properties
            //
            Table tableShiftWork = new Table() {
                CellPadding = 0,
                CellSpacing = 0,
                CssClass = CSS_CLASS_TABLE_DUTY_ROTATION
            };

            TableRow tableRow = null;
            int nColumnIndex = 0;

            //
            // Super label row
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION + PROPERTY_APPENDIX;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_SUPER_PROPERTY_LABEL;
            tableRow.Cells[nColumnIndex].ColumnSpan = 2;
            tableShiftWork.Rows.Add(tableRow);

            //
            // Rotation Period
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION_PERIOD + PROPERTY_APPENDIX;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_PROPERTY_LABEL;
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(dropDownListRotationPeriod);
            tableShiftWork.Rows.Add(tableRow);

            //
            // Include public holidays
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION_INCLUDE_HOLIDAYS;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_PROPERTY_LABEL;
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(checkboxIncludePublicHolidays);
            tableShiftWork.Rows.Add(tableRow);


            //
            // Start account
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_PROPERTY_LABEL;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION_STARTWITH + PROPERTY_APPENDIX;
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(dropDownListStartAccount);

            // Commit Row
            tableShiftWork.Rows.Add(tableRow);

            //
            // Rotation rhythm
            //
            tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].CssClass = CSS_CLASS_PROPERTY_LABEL;
            tableRow.Cells[nColumnIndex].Text = Properties.Resources.WP_SCHEDULESHIFTWORK_LABEL_ROTATION_RHYTHM + PROPERTY_APPENDIX;
            tableRow.Cells.Add(new TableCell());
            nColumnIndex = tableRow.Cells.Count - 1;
            tableRow.Cells[nColumnIndex].Controls.Add(textBoxRotationRhythm);

            // Commit Row
            tableShiftWork.Rows.Add(tableRow);

            //
            // Return the compiled control
            //
            return tableShiftWork;
        }

        /// <summary>
        /// Calculates a scheduling slot's default start hour depending on number of slots
        /// to distribute every time frame equally for every slot.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="nAccountCount"></param>
        /// <param name="nHourOffset"></param>
        /// <returns></returns>
        private int GetDefaultStartTimeHour(int nIndex, int nAccountCount, int nHourOffset)
        {
           int nShiftEnd = 0;
           try
           {
               // Integer division spreads the default shifts evenly over the day. With 3 accounts
               // and offset 6, the starts are 6, 14 and 22. With 5 accounts, 24/5 is 4, so the
               // starts are 6, 10, 14, 18 and 22. A count of zero throws DivideByZeroException,
               // which is caught, and the hour stays 0.
               nShiftEnd = nIndex * (24 / nAccountCount) + nHourOffset;
               // Wrap into the 0..23 range: 30 becomes 6, and exactly 24 becomes 0 in the next
               // check.
               if (nShiftEnd > 24)
               {
                   nShiftEnd -= 24;
               }
               if (nShiftEnd == 24)
               {
                   nShiftEnd = 0;
               }
           }
           catch (Exception)
           {
           }

           
           return nShiftEnd;
        }

        private int GetDefaultEndTimeHour(int nIndex, int nAccountCount, int nHourOffset)
        {
            int nShiftEnd = 0;
            try
            {
               // The end is the start plus one slot length. With 3 accounts and offset 6, the ends
               // are 14, 22 and 30, which wraps to 6.
               nShiftEnd = (nIndex * (24 / nAccountCount)) + (24 / AccountIDs.Length) + nHourOffset;
               if (nShiftEnd > 24)
               {
                   nShiftEnd -= 24;
               }
               if (nShiftEnd == 24)
               {
                   nShiftEnd = 0;
               }
           }
           catch (Exception)
           {
           }

           return nShiftEnd;
        }

        /// <summary>
        /// Creates the save and close button.
        /// </summary>
        protected void InitSaveMenu()
        {
            m_SaveMenu = GetSaveAndCloseButtonPost(ID_SAVE_BUTTON);
        }

    }
}
