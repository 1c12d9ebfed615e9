/*
 * Runs a pop-up page that copies duty entries from one date-time range, the copy source, into
 * another range, the insert range, repeating them until that range is full, and stores the result.
 * SavePostedValues parses the four posted day and time pairs, checks that the end times fall on
 * half hours and that the two ranges do not overlap, and sets m_bInputValidated. HandleWebRequest
 * sets up the calendar, the save menu and the day textboxes, and calls PerformSaveAction when the
 * save button was posted. PerformSaveAction gets the duty list from GetDutiesToInsert, which
 * shifts the source duties forward with GetDutyTimesCopy and crops them at the range edges, then
 * checks that the slots are free and inserts the duties. ToWebControl lays out the page from the
 * state these calls leave behind, and every error reaches the user as a JavaScript alert.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.Constants;
using Evtaria.Database;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.Calendar;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;
using TableCell = System.Web.UI.WebControls.TableCell;
using TableRow = System.Web.UI.WebControls.TableRow;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
	public class WebPageCopyFill : WebPage
	{
		public const string WEBPAGE_NAME = "WebPageCopyFill";
		
		/// <summary>
		/// One calendar instance shared by the layout, the textbox initialisers and the parse error
		/// handling. Being created with the page, it is never null in the code shown.
		/// </summary>
		protected WebControlCalendar m_Calendar = new WebControlCalendar();
		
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
		private const string CSS_CLASS_CALENDAR_INSERT_END_DAY = "CalendarInsertEndDayStyle";
		private const string CSS_CLASS_OPTIONS_CELL = "OptionsCell";

		private const string ID_SAVE_BUTTON = "ID_SAVE_BUTTON";
		
		private const string ID_CALENDAR = "ID_CALENDAR";
		public const string ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS = "ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS";
		protected const string ID_INPUT_COPYSRC_DAY_START = "ID_INPUT_COPYSRC_DAY_START";
		protected const string ID_INPUT_COPYSRC_DAY_END = "ID_INPUT_COPYSRC_DAY_END";
		/// <summary>
		/// The value of this constant, not its name, is the form key that SavePostedValues reads
		/// for the copy-source start time.
		/// </summary>
		protected const string ID_INPUT_COPYSRC_TIME_START = "ID_INPUT_DUTYTIME_START";
		protected const string ID_INPUT_COPYSRC_TIME_END = "ID_INPUT_DUTYTIME_END";
		protected const string ID_INPUT_INSERT_DAY_START = "ID_INPUT_INSERT_DAY_START";
		protected const string ID_INPUT_INSERT_DAY_END = "ID_INPUT_INSERT_DAY_END";
		protected const string ID_INPUT_INSERT_TIME_START = "ID_INPUT_INSERT_TIME_START";
		protected const string ID_INPUT_INSERT_TIME_END = "ID_INPUT_INSERT_TIME_END";
		
		/// <summary>
		/// The four day textboxes are fields, not locals, because the InitTextbox methods fill them
		/// during HandleWebRequest and the layout methods place them later in ToWebControl.
		/// </summary>
		protected TextBox m_inputCopySrcDayStart = new TextBox();
		protected TextBox m_inputCopySrcDayEnd = new TextBox();
		private TextBox m_inputInsertDayStart = new TextBox();
		private TextBox m_inputInsertDayEnd = new TextBox();
		
		protected const string VIEWSTATE_KEY_ACTIVE_INPUT = "VIEWSTATE_KEY_ACTIVE_INPUT";
		protected const string VIEWSTATE_KEY_OPENER_URL = "VIEWSTATE_KEY_OPENER_URL";
		protected const string VIEWSTATE_KEY_IDACCOUNT_ORIGIGINAL = "VIEWSTATE_KEY_IDACCOUNT";
		protected const string VIEWSTATE_KEY_SELECTED_CALENDAR_DAY = "VIEWSTATE_KEY_SELECTED_CALENDAR_DAY";
		
		private Control m_SaveMenu = null;
		
		/// <summary>
		/// The MinValue defaults mean "not yet parsed". The InitTextbox methods test for this with
		/// Year != 1 before they show a date.
		/// </summary>
		private DateTime m_dtCopySourceStart = DateTime.MinValue;
		private DateTime m_dtCopySourceEnd = DateTime.MinValue;
		private DateTime m_dtInsertStart = DateTime.MinValue;
		private DateTime m_dtInsertEnd = DateTime.MinValue;
		
		private TimeSpan m_timespanCopyToInsert = TimeSpan.Zero;

		/// <summary>
		/// Only SavePostedValues sets this, and only after every parse and the overlap check have
		/// passed. PerformSaveAction does nothing while it is false, and on a POST the time
		/// textboxes echo the raw input only when it is true.
		/// </summary>
		protected bool m_bInputValidated;

		protected DateTime CopySourceStart
		{
			get { return m_dtCopySourceStart; }
			set { m_dtCopySourceStart = value; }
		}

		protected DateTime CopySourceEnd
		{
			get { return m_dtCopySourceEnd; }
			set { m_dtCopySourceEnd = value; }
		}

		protected DateTime InsertStart
		{
			get { return m_dtInsertStart; }
			set
			{
				m_dtInsertStart = value;
				// The gap is computed only when the copy-source end is already known, so the
				// copy-source end must be assigned before InsertStart. SavePostedValues parses the
				// copy source first for this reason.
				if (m_dtCopySourceEnd != DateTime.MinValue)
				{
					// Example: copy source ending 10 Jan 18:00 and insert starting 12 Jan 08:00
					// give a gap of 1 day 14 hours. A negative gap results if the insert starts
					// earlier.
					TimespanCopyToInsert = m_dtInsertStart - CopySourceEnd;
				}
			}
		}

		protected DateTime InsertEnd
		{
			get { return m_dtInsertEnd; }
			set { m_dtInsertEnd = value; }
		}

        protected TimeSpan TimespanCopyToInsert
		{
			get { return m_timespanCopyToInsert; }
			set { m_timespanCopyToInsert = value; }
		}

		public Color SelectedDayBackColor
		{
			set
			{
				// InitCalendarControl later assigns base.SelectedDayBackColor to the same style,
				// so a value set here is replaced when that method runs. The same holds for
				// TodayDayForeColor.
				if (m_Calendar != null)
				{
					m_Calendar.SelectedDayStyle.BackColor = value;
				}	
			}
		}
		
		public Color TodayDayForeColor
		{
			set
			{
				if (m_Calendar != null)
				{
					m_Calendar.TodayDayStyle.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Parses the copy-source range first and the insert range second, each as a start and an
		/// end. The start and end of a pair are both tried before the first error is rethrown, so
		/// both properties receive whatever the helper produced. Any failure leaves
		/// m_bInputValidated false and adds an alert script to the page, so no save follows.
		/// </summary>
		public override void SavePostedValues()
		{
			DateTimeHelper dateTimeHelper = new DateTimeHelper();
			
			try
			{
				// reset times from last posted form data
                DateTime dtParameterCopySourceStart = DateTime.MinValue;
                DateTime dtParameterCopySourceEnd = DateTime.MinValue;
				DateTime dtParameterInsertStart = DateTime.MinValue;
				DateTime dtParameterInsertEnd = DateTime.MinValue;
				
				TimeSpanParseException exceptionTimeParse = null;
				string errorMessage = string.Empty;
				string functionFieldName = string.Empty;
				
				// Name of the client-side function called in the emitted script to empty the day
				// textbox whose parse failed.
				string strTextboxClearMethodName = "ClearTextboxText";
				
				#region COPY SRC
				
				try
				{
					// get copy source start time from textboxes and set property value
					try
					{
						// On a start parse failure the catch still assigns the out value, so
						// CopySourceStart holds whatever the helper wrote before throwing. The
						// time textbox then redisplays that value.
						dateTimeHelper.ParseStartDateAndTimeFromStrings(Request.Form[ID_INPUT_COPYSRC_DAY_START], Request.Form[ID_INPUT_COPYSRC_TIME_START], out dtParameterCopySourceStart);
						CopySourceStart = dtParameterCopySourceStart;
					}
					catch (TimeSpanStartParseException ex)
					{
						CopySourceStart = dtParameterCopySourceStart;
						exceptionTimeParse = ex;
					}

					try
					{
						// get copy source end time from textboxes and set property value
						dateTimeHelper.ParseEndDateAndTimeFromStrings(Request.Form[ID_INPUT_COPYSRC_DAY_END], Request.Form[ID_INPUT_COPYSRC_TIME_END], out dtParameterCopySourceEnd);
						
						// Only the end time is tested for a half-hour boundary. The start is not
						// checked here.
						if (!dateTimeHelper.IsHalfHourDateTime(dtParameterCopySourceEnd))
							throw new HalfHourTimeException();
						
						CopySourceEnd = dtParameterCopySourceEnd;
					}
					catch (TimeSpanEndParseException ex)
					{
						CopySourceEnd = dtParameterCopySourceEnd;
						exceptionTimeParse = ex;
					}
					
					// The error is rethrown only after both parts of the pair were attempted. If
					// both fail, the end error wins because it was stored last.
					if (exceptionTimeParse != null)
					{
						throw exceptionTimeParse;
					}
				}
				catch (TimeSpanParseException exParse)
				{
					WebControlScripting scriptingClear = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
					
					// A date error clears the faulty day textbox on the client and removes the
					// matching calendar markup, the range plus its start or end point. A time
					// error only picks a message formatted with the culture's short time pattern.
					if (exParse.PartCausedError == TimeSpanParseException.ErrorParts.Date)
					{
						errorMessage = string.Format(Resources.ERROR_MESSAGE_DATETIME_SELECTION_DATE, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
						
						// clear the faulty day textbox and its calendar markup
						if (exParse is TimeSpanStartParseException)
						{
							functionFieldName = ID_INPUT_COPYSRC_DAY_START;
							m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.Range | WebControlCalendar.MarkupRangeComponents.Start);
						}
						else
						{
							functionFieldName = ID_INPUT_COPYSRC_DAY_END;
							m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.Range | WebControlCalendar.MarkupRangeComponents.End);
						}
						
						scriptingClear.Text += string.Format("{0}('{1}');", strTextboxClearMethodName, functionFieldName);
						Page.Controls.Add(scriptingClear);
					}
					else
					{
						errorMessage = string.Format(Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
					}
					
					// Rethrows as a plain TimeSpanParseException carrying the user message, so the
					// outer handler below shows it as an alert and the insert range is never
					// parsed.
					throw new TimeSpanParseException(errorMessage);
				}
				
                #endregion

				#region INSERT RANGE

				try
				{
					// get insert range start time from textboxes and set property value
					try
					{
						// Assigning InsertStart also recomputes TimespanCopyToInsert from the
						// CopySourceEnd set above.
						dateTimeHelper.ParseStartDateAndTimeFromStrings(Request.Form[ID_INPUT_INSERT_DAY_START], Request.Form[ID_INPUT_INSERT_TIME_START], out dtParameterInsertStart);
						InsertStart = dtParameterInsertStart;
					}
					catch (TimeSpanStartParseException ex)
					{
						InsertStart = dtParameterInsertStart;
						exceptionTimeParse = ex;
					}

					try
					{
						// get insert range end time from textboxes and set property value
						dateTimeHelper.ParseEndDateAndTimeFromStrings(Request.Form[ID_INPUT_INSERT_DAY_END], Request.Form[ID_INPUT_INSERT_TIME_END], out dtParameterInsertEnd);
						
						if (!dateTimeHelper.IsHalfHourDateTime(dtParameterInsertEnd))
							throw new HalfHourTimeException();
						
						InsertEnd = dtParameterInsertEnd;
					}
					catch (TimeSpanEndParseException ex)
					{
						InsertEnd = dtParameterInsertEnd;
						exceptionTimeParse = ex;
					}
					
					if (exceptionTimeParse != null)
					{
						throw exceptionTimeParse;
					}
				}
				catch (TimeSpanParseException exParse)
				{
					WebControlScripting scriptingClear = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
					
					// Unlike the copy-source branch, this one leaves the calendar markup untouched
					// and only clears the textbox.
					if (exParse.PartCausedError == TimeSpanParseException.ErrorParts.Date)
					{
						errorMessage = string.Format(Resources.ERROR_MESSAGE_DATETIME_SELECTION_DATE, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
						
						// clear the faulty day textbox
						if (exParse is TimeSpanStartParseException)
						{
							functionFieldName = ID_INPUT_INSERT_DAY_START;
						}
						else
						{
							functionFieldName = ID_INPUT_INSERT_DAY_END;
						}
						
						scriptingClear.Text += string.Format("{0}('{1}');", strTextboxClearMethodName, functionFieldName);
						Page.Controls.Add(scriptingClear);
					}
					else
					{
						errorMessage = string.Format(Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
					}
					
					throw new TimeSpanParseException(errorMessage);
				}
				
                #endregion

				// The source and insert ranges may not overlap. Copying into the range being read
				// from would be rejected here before any database work.
				if (dateTimeHelper.IsTimeSpanOverlapping(CopySourceStart, CopySourceEnd, InsertStart, InsertEnd))
				{
					throw new WebUIException(Resources.ERROR_MESSAGE_COPY_FILL_BAD_INSERT_TIMESPAN);
				}
				
				m_bInputValidated = true;
			}
			catch (ArgumentNullException)
			{
			}
			catch (TimeSpanParseException ex)
			{
				WebControlScripting scripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
				scripting.AddJSWindowAlert(ex.Message);
				Page.Controls.Add(scripting);
			}
			catch (HalfHourTimeException)
			{
				WebControlScripting scripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
				scripting.AddJSWindowAlert(Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME_INTERVAL);
				Page.Controls.Add(scripting);
			}
			catch (WebUIException ex)
			{
				WebControlScripting scripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
				scripting.AddJSWindowAlert(ex.Message);
				Page.Controls.Add(scripting);
			}
		}

		/// <summary>
		/// Sets up the page on every request in a fixed order: calendar, save menu and title first,
		/// then the active-input state and calendar markup, then the day textboxes that depend on
		/// both, and the save action last. It returns true on success. A WebUIException becomes an
		/// alert and a false result, and any other exception is first wrapped as InternalError, so
		/// failures never escape as exceptions.
		/// </summary>
		public override bool HandleWebRequest()
		{
			string script = "";

			try
			{
				try
				{
					// Helper name used as it stands; it runs before any control is initialised.
					LoadOriginalDutyUrlInJSWindowScope();
					
					// init control - setting name, css classes and events handlers
					InitCalendarControl();
					
					InitSaveMenu();
					
					// Set Main Page Title
					Page.Header.Title = Resources.WP_COPYFILL_TITLE;

					// Handling of GET Requests
					ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.ACTIVE_INPUT);
					
					// default active input will be initial input field (required for day mark up of calendar)
					// if nothing is available from viewstate (first time)
					if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString().Equals(string.Empty))
						ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] = ID_INPUT_COPYSRC_DAY_START;
					
					// set focus to given or default input
					string focus = string.Format("FocusTextBox('{0}');", HttpUtility.JavaScriptStringEncode(ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()));
					Page.ClientScript.RegisterStartupScript(GetType(), "FocusScript", focus, true);
					
					// A fresh GET removes any start and end range markup left over from an earlier
					// use of the calendar.
					if ("GET".Equals(Page.Request.HttpMethod))
					{
						// initialize calendar , reset time range variable for allowed timespan to perform
						// a configuration
						m_Calendar.ClearMarkupRangeSelections(WebControlCalendar.MarkupRangeComponents.Start | WebControlCalendar.MarkupRangeComponents.End);
					}
					
					// When the calendar itself did not raise this post, the previous selection is
					// marked again, so navigating other fields keeps the range visible.
					if (!WebIOHelper.GetInstance().IsUserEventAvailable(m_Calendar.ID))
					{
						m_Calendar.MarkupLastSelectedRange();
					}

					// These must run after InitCalendarControl and the active-input setup, because
					// they read the calendar's selected dates and the active-input ViewState
					// entry.
					InitTextboxCopySrcDayStart();
					InitTextboxCopySrcDayEnd();
					InitTextboxInsertDayStart();
					InitTextboxInsertDayEnd();
					
					// FORM ACTION - SAVE_BUTTON
					if ((Array.IndexOf(Request.Form.AllKeys, ID_SAVE_BUTTON) != -1)
					   && (Request.Form[ID_SAVE_BUTTON].ToString() == ID_SAVE_BUTTON)
					   )
					{
						PerformSaveAction();
					}
					
					return true;
				}
				catch (WebUIException wex)
				{
					throw wex;
				}
				catch (Exception ex)
				{
					// Wraps an unexpected exception, for example the ApplicationException from
					// GetDutiesToInsert or anything PerformSaveAction passes on, as an
					// InternalError so the outer handler alerts it.
					throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
				}
			}
			catch (WebUIException ex)
			{
				script = string.Format("alert('{0}');", ex.Message);
				Page.ClientScript.RegisterStartupScript(script.GetType(), script.GetHashCode().ToString(), script, true);
			}

			return false;
		}
		
		// copies the duties of the copy source range into the insert range and stores them
		protected virtual void PerformSaveAction()
		{

			DateTimeHelper dateTimeHelper = new DateTimeHelper();
			string        script          = "";

			try
			{
				try
				{
					// Break out if validation didn't pass (Because of latest UI construction reason)
					if (!m_bInputValidated)
						return;

					// Both ranges must pass IsValidTimeSpan on their own. Non-overlap was already
					// checked during parsing.
					if (!dateTimeHelper.IsValidTimeSpan(CopySourceStart, CopySourceEnd) || !dateTimeHelper.IsValidTimeSpan(InsertStart, InsertEnd))
					{
						throw new WebUIException(Resources.ERROR_MESSAGE_COPY_FILL_BAD_TIMESPANS);
					}

					bool        bIncludeHolidays = true;
					
					// An unchecked checkbox is not posted at all, so a missing key means holidays
					// are excluded. GetWebControlCalendarAndOptions uses the same test to restore
					// the box.
					if (Request.Form[ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS] == null)
					{
						bIncludeHolidays = false;
					}
					
					List<DutyAccount> listToInsert = GetDutiesToInsert(bIncludeHolidays);
					
					// check free status of given duty slot (given by insert range)
					if (!DatabaseIsDutySlotFree(listToInsert))
					{
						// The error message names the kind of account whose slot is taken: ESC for
						// an EscSchedule, group for any other schedule type.
						string strTypeAccount = Resources.ACCOUNT_TYPE_GROUP;
						
						if (ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule)
						{
							strTypeAccount = Resources.ACCOUNT_TYPE_ESC;
						}
						
						throw new WebUIException(string.Format(Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strTypeAccount));
					}

					// The list is copied to an array for the insert. Nothing is written unless
					// every slot checked free.
					if (!DatabaseInsertDudyTimes(listToInsert.ToArray()))
					{
						throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed);
					}

					script = "LeavePopUpWindow();";
					Page.ClientScript.RegisterStartupScript(GetType(), GetHashCode().ToString(), script, true);
				}
				catch (OdbcException ex)
				{
					throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, ex);
				}
				catch (WebUIException ex)
				{
					throw ex;
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			catch (WebUIException ex)
			{
				script = string.Format("alert('{0}');", ex.Message);
				Page.ClientScript.RegisterStartupScript(script.GetType(), script.GetHashCode().ToString(), script, true);
			}
		}

		/// <summary>
		/// Builds the duties to insert by laying copies of the source duties end to end from
		/// InsertStart until InsertEnd is reached. Example: source 1 Jan 00:00 to 3 Jan 00:00
		/// holding 08:00 to 16:00 duties on 1 and 2 Jan, insert range 10 Jan 00:00 to 14 Jan 00:00.
		/// Both offsets are 8 h. The first run places duties on 10 and 11 Jan, the stride is 32 h +
		/// 16 h = 48 h, and the second run places 12 and 13 Jan. The 13 Jan duty ends at 16:00, and
		/// 16:00 + 8 h reaches InsertEnd, so the loop stops there.
		/// </summary>
		protected List<DutyAccount> GetDutiesToInsert(bool bIncludeHolidays)
		{
			List<DutyAccount> listToInsert = new List<DutyAccount>();
			
			// holidays have to be read in any case due to the fact that useless duty account copies
			// could have to be removed (holidays only) - insert range is dependant
			List<Holiday>	listHolidays = DatabaseReadHolidays(InsertStart, InsertEnd); 
			
			// get account entries in copy source time frame - use this information for filling user defined
			// insert range
			DutyAccount[] arrayToCopy = DatabaseReadDutyAccounts(CopySourceStart, CopySourceEnd).ToArray();
		
			// An empty source range becomes a WebUIException, which PerformSaveAction shows as an
			// alert.
			if (arrayToCopy.Length == 0)
			{
				throw new WebUIException(Resources.ERROR_MESSAGE_COPY_FILL_NO_CPY_SOURCE);
			}


			// convert duty account times to times available in UI in order to avoid type casting problems during
			// validation
			foreach (DutyAccount DA in arrayToCopy)
			{
				// Converts the read duties to display time in place, so the offsets and
				// comparisons below use the same time base as the range properties parsed from the
				// form.
				DA.DutyStart   = this.ToDisplayTime(DA.DutyStart);
				DA.DutyEnd     = this.ToDisplayTime(DA.DutyEnd);				
			}
			
			// get the type accounts offsets
			// - start = copy source start being later than the accounts start
			//   or the accounts start must be cropped to match copy source start
			// - end = copy source end being later than the accounts end
			//   or the accounts end must be cropped to match copy source end
			
			TimeSpan		timespanOffsetBefore = TimeSpan.Zero;
			TimeSpan		timespanOffsetAfter = TimeSpan.Zero;
			
			// May change the first and last source accounts in place, trimming them to the source
			// range. Otherwise it reports the empty lead and tail time as offsets, which each copy
			// run keeps so that gaps at the range edges repeat too.
			CropTimeBoundariesOrGetOffsets(ref arrayToCopy, ref timespanOffsetBefore, ref timespanOffsetAfter);
			
			DutyAccount[]	arrayCopyUncropped = null;
			
			// save current begin time for appending copied timespans
			DateTime		dtCopyAndPasteBegin = InsertStart;
			bool			hasNextCopyRun = true;
			
			// get copied account until insert end time is reached
			while (hasNextCopyRun)
			{
				// Each run shifts the whole source so its first duty starts at the run's begin
				// time plus the leading offset.
				DutyAccount[]	copiedAccounts = GetDutyTimesCopy(arrayToCopy, dtCopyAndPasteBegin + timespanOffsetBefore, ref listHolidays, bIncludeHolidays, out arrayCopyUncropped);
				
				if (copiedAccounts == null)
				{
					// GetDutyTimesCopy returns null only for an empty source, which the length
					// check above already rules out.
					throw new ApplicationException("One or more duties could not be copied.");
				}
				
				foreach (DutyAccount account in copiedAccounts)
				{
					// break out if account to insert has no duration
					// if offset to end has to be considered the account end has to be greater than or equal to
					// paste end minus end side offset
					if (account.DutyStart + timespanOffsetAfter >= InsertEnd)
					{
						hasNextCopyRun = false;
						break;
					}
					
					// add account to insert at least start was less than desired end
					listToInsert.Add(account);
					
					// if the signaled end is behind than desired ending - crop it (offset plus end time is greater than
					// desired insert range ending) to desired range
					if (account.DutyEndVisible + timespanOffsetAfter >= InsertEnd)
					{
						account.DutyEndVisible = InsertEnd - timespanOffsetAfter;
						
						// finish loop
						hasNextCopyRun = false;
					}
				}
				
				// get first and last accounts from call (if some were returned)
				DutyAccount	accountFirst = null;
				DutyAccount	accountLast = null;
				
				// get first and last item of last copy run
				DutyAccount.DetermineStartAndEndAccount(arrayCopyUncropped, ref accountFirst, ref accountLast);
				
				// width in time of complete copy range
				TimeSpan	copyWidth = accountLast.DutyEndVisible - accountFirst.DutyStart;
				
				// get additional width of offset (only the time is offset, day can't be offset)
                TimeSpan	tsOffsetsWidth = timespanOffsetBefore + timespanOffsetAfter;
				
				// move time for paste to end of pasted item (offset included)
				dtCopyAndPasteBegin += tsOffsetsWidth;
				// Next begin time equals the old begin time plus the span of one run and both
				// offsets. In the example this is 10 Jan 00:00 + 16 h + 32 h = 12 Jan 00:00.
				dtCopyAndPasteBegin += copyWidth;
			}
			
			// copy items are in sum having a width greater than required insert timespan
			// reduction of items width to desired width must be considered!!
			
			// finally - adapt available timespans to database format requirements
			foreach (DutyAccount account in listToInsert)
			{
				// Start and end are passed to separate helpers with a 30-minute step: the start to
				// the next valid time, the end to the previous one.
				account.DutyStart = ToNextValidDatabaseTime(account.DutyStart, TimeSpan.FromMinutes(30.0), 6);
				account.DutyEnd = ToPrevValidDatabaseTime(account.DutyEnd, TimeSpan.FromMinutes(30.0), 6);
			}
			
			return listToInsert;
		}

		/// <summary>
		/// Uses the earliest and latest accounts as found by DetermineStartAndEndAccount. A first
		/// account starting before CopySourceStart is trimmed to it. One starting later sets the
		/// leading offset instead, for example 08:00 against 00:00 gives 8 h. The same is done for
		/// the last account's visible end against CopySourceEnd. Exactly equal boundaries leave
		/// both offsets at zero. An empty array returns with the offsets untouched.
		/// </summary>
		private void CropTimeBoundariesOrGetOffsets(ref DutyAccount[] arrayToCopy, ref TimeSpan timespanOffsetBefore, ref TimeSpan timespanOffsetAfter)
		{
			if (arrayToCopy.Length == 0)
			{
				return;
			}
			
			DutyAccount	accountFirst = null;
			DutyAccount	accountLast = null;
			
			DutyAccount.DetermineStartAndEndAccount(arrayToCopy, ref accountFirst, ref accountLast);
			
			// if start is before or equals copy source start - set account to copy source start (removing overhanging times)
			// if start is later than subsequent calculations have to be made
			if (accountFirst.DutyStart < CopySourceStart)
			{
				// no offset required, shorten start to copy source start
				accountFirst.DutyStart = CopySourceStart;
			}
			else if (accountFirst.DutyStart > CopySourceStart)
			{
				// set offset for start range
				timespanOffsetBefore = accountFirst.DutyStart - CopySourceStart;
			}
			
			// if end is after copy source end - set account to end until end of copy source end
			if (accountLast.DutyEndVisible > CopySourceEnd)
			{
				accountLast.DutyEndVisible = CopySourceEnd;
			}
			else if (accountLast.DutyEndVisible < CopySourceEnd)
			{
				// set offset for end range
				timespanOffsetAfter = CopySourceEnd - accountLast.DutyEndVisible;
			}
		}
		
		/// <summary>
		/// Returns copies shifted by the distance between the first element's start and
		/// dtCopyBegin. Every shifted copy goes into arrayCopyUncropped, while the returned array
		/// can skip or trim copies on holidays. When no shift is needed, the source array itself is
		/// returned for both results, so later cropping changes those same objects.
		/// </summary>
		private DutyAccount[] GetDutyTimesCopy(DutyAccount[] arrayToCopy, DateTime dtCopyBegin, ref List<Holiday> listHolidays, bool bIncludeHolidays, out DutyAccount[] arrayCopyUncropped)
		{
			arrayCopyUncropped = arrayToCopy;
			
			if (arrayToCopy.Length == 0)
			{
				return null;
			}
			
			DateTime	dtBase = arrayToCopy[0].DutyStart;
			
			if (dtBase.Equals(dtCopyBegin))
			{
				// identity
				return arrayToCopy;
			}
			
			DateTimeHelper    dtHelper = new DateTimeHelper();
			List<DutyAccount> arrayResult = new List<DutyAccount>();
			List<DutyAccount> arrayResultUncropped = new List<DutyAccount>();
			
			// number of days source and destination point are apart from each other in time
			TimeSpan dtShift = dtCopyBegin - arrayToCopy[0].DutyStart;
			
			foreach (DutyAccount measuredDutyAccount in arrayToCopy)
			{
				// Each copy is a new DutyAccount made from the source one, so shifting never
				// changes the source array used by later runs.
				DutyAccount	transDutyAccount = new DutyAccount(measuredDutyAccount);
				
				transDutyAccount.DutyStart += dtShift;
				transDutyAccount.DutyEnd += dtShift;
				arrayResultUncropped.Add(transDutyAccount);
				
				// add to result if not being a holiday display hour
				if (bIncludeHolidays)
				{
					arrayResult.Add(transDutyAccount);
				}
				else
				{
					// With holidays excluded, a copy on holiday at both ends is dropped. A copy
					// whose start only is on a holiday begins at midnight after that holiday's
					// last day: a 26 Dec 20:00 start with a holiday ending 26 Dec becomes 27 Dec
					// 00:00. A copy whose end only is on a holiday ends at midnight of that
					// holiday's first day.
					Holiday	holidayStart = GetHolidayByDateTime(transDutyAccount.DutyStart, listHolidays, true);
					Holiday	holidayEnd = GetHolidayByDateTime(transDutyAccount.DutyEnd, listHolidays, true);
					
					// neither start nor end is a holiday - add
					if (holidayStart == null  && holidayEnd == null)
					{
						arrayResult.Add(transDutyAccount);
					}
					// is start a holidaY?
					else if (holidayStart != null  && holidayEnd == null)
					{
						// set start to end of holidaY
						transDutyAccount.DutyStart = holidayStart.HolidayEnd.Date.AddDays(1);
						
						// add to result
						arrayResult.Add(transDutyAccount);
					}
					// is end a holiday
					else if (holidayStart == null  && holidayEnd != null)
					{
						// set end to begin of holiday
						transDutyAccount.DutyEndVisible = holidayEnd.HolidayBegin.Date;
						
						// add to result
						arrayResult.Add(transDutyAccount);
					}
				}
			}
			
			arrayCopyUncropped = arrayResultUncropped.ToArray();

			return arrayResult.ToArray();
		}

		// read duty slots of insert range to check if an entry already exists
		protected bool DatabaseIsDutySlotFree(List<DutyAccount> listDutiesToSchedule)
		{
			foreach (DutyAccount account in listDutiesToSchedule)
			{
				if (DatabaseIsAnyDutyAlreadyPresent(new DutyAccount[] { account }))
				{
					return false;
				}
			}

			return true;
		}
		
		#region event handling


		/// <summary>
		/// Moves the visible month to the chosen day, so a date picked from an adjacent month
		/// becomes the shown month.
		/// </summary>
		private void Calendar_SelectionChanged(object sender, EventArgs e)
		{
			// show selected calendar section
			m_Calendar.VisibleDate = m_Calendar.SelectedDate;
		}

		private void Calendar_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
		{
			
		}

		private void Calendar_DayRender(object sender, DayRenderEventArgs e)
		{
		}


		#endregion
		#region making all visible

		/// <summary>
		/// Lays out one row with the calendar and options on the left, aligned top, and the copy
		/// and insert inputs on the right, then a spacer row and a centred row for the save menu.
		/// m_SaveMenu is assigned in InitSaveMenu, so HandleWebRequest must have run before this
		/// for the last row to hold the button.
		/// </summary>
		public override Control ToWebControl()
		{
			Table	tableTimespanSelection = new Table();
			
			tableTimespanSelection.CssClass = CSS_CLASS_TABLE;
			tableTimespanSelection.CellPadding = 0;
			tableTimespanSelection.CellSpacing = 0;
			
			// row for day select, week select controls
			TableRow	newTR = new TableRow();
			TableCell	newTD = null;

			// first cell(row) containing calendar control
			newTR = new TableRow();
			newTD = new TableCell();
			newTD.Controls.Add(GetWebControlCalendarAndOptions());
			newTD.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
			newTR.Cells.Add(newTD);

			// fill second cell - copy of schedule panel
			newTD = new TableCell();
			newTD.Controls.Add(GetWebControlCopyFillDates());
			newTR.Cells.Add(newTD);

			// add row
			tableTimespanSelection.Rows.Add(newTR);

			newTR = new TableRow();
			newTD = new TableCell();
			newTD.ColumnSpan = 2;
			newTD.Text = "<br />";
			newTR.Cells.Add(newTD);

			// add row
			tableTimespanSelection.Rows.Add(newTR);

			newTR = new TableRow();
			newTD = new TableCell();
			newTD.ColumnSpan = 2;
			newTD.Controls.Add(m_SaveMenu);
			newTD.Attributes.Add("align", "center");
			newTR.Cells.Add(newTD);
			
			// add row
			tableTimespanSelection.Rows.Add(newTR);
			
			return tableTimespanSelection;
		}

		/// <summary>
		/// Builds a one-column table: calendar, spacing, the options label, spacing, and the
		/// holiday checkbox.
		/// </summary>
		public Control GetWebControlCalendarAndOptions()
		{
			CheckBox			chkIncludeHolidays = new CheckBox();
			
			chkIncludeHolidays.ID = ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS;
			
			// set checked attribute if posted checked or http method GET
			if (Request.Form[ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS] != null
			   || Request.HttpMethod == "GET")
			{
				chkIncludeHolidays.Checked = true;
			}
			
			chkIncludeHolidays.Text = Resources.WP_COPYFILL_LABEL_INCLUDE_HOLIDAYS;
			
			Table	tableOptions = new Table();
			
			tableOptions.CssClass = CSS_CLASS_TABLE;
			tableOptions.CellPadding = 0;
			tableOptions.CellSpacing = 0;
	
			TableRow	newTR = new TableRow();
			// Holds the index of the row's last cell, found again after each Cells.Add.
			int     newTD = 0;
			
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(m_Calendar);
			tableOptions.Rows.Add(newTR);
	
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl("<br /><br />"));
			tableOptions.Rows.Add(newTR);
			
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_COPYFILL_OPTIONS + PROPERTY_APPENDIX));
			newTR.Cells[newTD].CssClass = CSS_CLASS_TD_LABEL;
			tableOptions.Rows.Add(newTR);
			
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl("<br />"));
			tableOptions.Rows.Add(newTR);
			
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(chkIncludeHolidays);

			newTR.Cells[newTD].CssClass = CSS_CLASS_OPTIONS_CELL;

			tableOptions.Rows.Add(newTR);
			
			return tableOptions;
		}
		
		/// <summary>
		/// Stacks the copy-source label, its input table, the insert-range label and its input
		/// table in one column.
		/// </summary>
		private Control GetWebControlCopyFillDates()
		{
			Table	tableSchedulePanel = new Table();
			
			tableSchedulePanel.CssClass = CSS_CLASS_TABLE;
			tableSchedulePanel.CellPadding = 0;
			tableSchedulePanel.CellSpacing = 0;
	
			TableRow	newTR = new TableRow();
			int     newTD = 0;
			
			// label handpoint - copy source - label start end - label duty-start-end
			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_COPYFILL_LABEL_COPY_SOURCE + PROPERTY_APPENDIX));
			newTR.Cells[newTD].CssClass = CSS_CLASS_TD_LABEL;
			tableSchedulePanel.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(GetWebControlInputFieldsCopySrc());
			tableSchedulePanel.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_COPYFILL_LABEL_INSERT_START_END + PROPERTY_APPENDIX));
			newTR.Cells[newTD].CssClass = CSS_CLASS_TD_LABEL;
			tableSchedulePanel.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(GetWebControlInputFieldsInsertStartEnd());
			tableSchedulePanel.Rows.Add(newTR);
			
			return tableSchedulePanel;
		}
		
		/// <summary>
		/// Builds a three-column grid: a marker column, the day textbox and the time textbox, for
		/// the start and then for the end. The marker column holds the handpoint image for the
		/// active input and a clear pixel elsewhere.
		/// </summary>
		protected virtual Control GetWebControlInputFieldsCopySrc()
		{
			TextBox taTimeStart = new TextBox();
			
			taTimeStart.CssClass = CSS_CLASS_TEXTBOX;
			
			taTimeStart.ID = ID_INPUT_COPYSRC_TIME_START;
			taTimeStart.Text = CopySourceStart.ToShortTimeString();
			
			if (Request.HttpMethod == "POST")
			{
				// After a failed validation the time is redrawn from the parsed property, so the
				// user sees what the server understood. After a successful one the raw posted text
				// is echoed back.
				taTimeStart.Text = (m_bInputValidated ? Request.Form[ID_INPUT_COPYSRC_TIME_START] : CopySourceStart.ToShortTimeString());
			}

			TextBox taTimeEnd = new TextBox();
			
			taTimeEnd.ID = ID_INPUT_COPYSRC_TIME_END;
			taTimeEnd.CssClass = CSS_CLASS_TEXTBOX;
			taTimeEnd.Text = CopySourceEnd.ToShortTimeString();
			
			if (Request.HttpMethod == "POST")
			{
				taTimeEnd.Text = (m_bInputValidated ? Request.Form[ID_INPUT_COPYSRC_TIME_END] : CopySourceEnd.ToShortTimeString());
			}
	

			// image handpoint
			System.Web.UI.WebControls.Image imgHandpoint = new System.Web.UI.WebControls.Image();
			imgHandpoint.ImageUrl = ImageUrlHandpoint;
			imgHandpoint.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;

			Table tableScheduleInput = new Table();
			
			tableScheduleInput.CssClass = CSS_CLASS_TABLE;
			tableScheduleInput.CellPadding = 2;
			tableScheduleInput.CellSpacing = 0;
	
			TableRow		newTR = null;
			int		newTD = 0;
			
			// label handpoint - copy source - label start end - label duty-start-end
			
			newTR = new TableRow();
			
			// Empty first cell over the marker column keeps the header labels above the textbox
			// columns.
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_SCHEDULETIMESPAN_DAY_FROM));
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			// The time label is formatted with the culture's short time pattern, matching the
			// format the parse error messages show.
			newTR.Cells[newTD].Controls.Add(new LiteralControl(string.Format(Resources.WP_SCHEDULETIMESPAN_TIME_FROM, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			// The same image instance can appear at most once, since the active input matches only
			// one textbox ID. The tooltip on the active textbox explains the handpoint.
			if ((ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null)
				&& (m_inputCopySrcDayStart.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()) )
			{
				// helper shall fade into active element (handpoint)
				m_inputCopySrcDayStart.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
				newTR.Cells[newTD].Controls.Add(imgHandpoint);
			}
			else
			{
				newTR.Cells[newTD].Controls.Add(GetClearPixelImage());
			}
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(m_inputCopySrcDayStart);
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(taTimeStart);
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl("<br />"));
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_SCHEDULETIMESPAN_DAY_TO));
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(string.Format(Resources.WP_SCHEDULETIMESPAN_TIME_TO, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			if ((ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null)
			    && (m_inputCopySrcDayEnd.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()) )
			{
				// helper shall fade into active element (handpoint)
				m_inputCopySrcDayEnd.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
				newTR.Cells[newTD].Controls.Add(imgHandpoint);
			}
			else
			{
				newTR.Cells[newTD].Controls.Add(GetClearPixelImage());
			}

			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(m_inputCopySrcDayEnd);
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(taTimeEnd);
			
			tableScheduleInput.Rows.Add(newTR);
			
			return tableScheduleInput;
		}
		
		/// <summary>
		/// Same layout and the same POST redraw rule as GetWebControlInputFieldsCopySrc, using the
		/// insert-range fields and properties.
		/// </summary>
		private Control GetWebControlInputFieldsInsertStartEnd()
		{
			TextBox taTimeStart = new TextBox();
			
			taTimeStart.CssClass = CSS_CLASS_TEXTBOX;

			taTimeStart.ID = ID_INPUT_INSERT_TIME_START;
			taTimeStart.Text = InsertStart.ToShortTimeString();

			if (Request.HttpMethod == "POST")
			{
				taTimeStart.Text = (m_bInputValidated ? Request.Form[ID_INPUT_INSERT_TIME_START] : InsertStart.ToShortTimeString());
			}
			
			TextBox taTimeEnd = new TextBox();
			
			taTimeEnd.ID = ID_INPUT_INSERT_TIME_END;
			taTimeEnd.CssClass = CSS_CLASS_TEXTBOX;
			taTimeEnd.Text = InsertEnd.ToShortTimeString();

			if (Request.HttpMethod == "POST")
			{
				taTimeEnd.Text = (m_bInputValidated ? Request.Form[ID_INPUT_INSERT_TIME_END] : InsertEnd.ToShortTimeString());
			}
	

			// image handpoint
			System.Web.UI.WebControls.Image imgHandpoint = new System.Web.UI.WebControls.Image();
			imgHandpoint.ImageUrl = ImageUrlHandpoint;
			imgHandpoint.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;

			Table tableScheduleInput = new Table();
			
			tableScheduleInput.CssClass = CSS_CLASS_TABLE;
			tableScheduleInput.CellPadding = 2;
			tableScheduleInput.CellSpacing = 0;
	
			TableRow newTR = null;
			int      newTD = 0;
			
			// label handpoint - copy source - label start end - label duty-start-end
			
			newTR = new TableRow();
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_SCHEDULETIMESPAN_DAY_FROM));
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(string.Format(Resources.WP_SCHEDULETIMESPAN_TIME_FROM, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			// The handpoint marks the insert start box when it is the active input, so the user
			// sees where the next calendar click will go.
			if ((ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null) 
				&& (m_inputInsertDayStart.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()) )
			{
				// helper shall fade into active element (handpoint)
				m_inputInsertDayStart.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
				newTR.Cells[newTD].Controls.Add(imgHandpoint);
			}
			else
			{
				newTR.Cells[newTD].Controls.Add(GetClearPixelImage());
			}
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(m_inputInsertDayStart);
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(taTimeStart);
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl("<br />"));
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(Resources.WP_SCHEDULETIMESPAN_DAY_TO));
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(new LiteralControl(string.Format(Resources.WP_SCHEDULETIMESPAN_TIME_TO, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
			
			tableScheduleInput.Rows.Add(newTR);

			newTR = new TableRow();
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			if ((ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null) 
			    && (m_inputInsertDayEnd.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString()) )
			{
				// helper shall fade into active element (handpoint)
				m_inputInsertDayEnd.ToolTip = Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
				newTR.Cells[newTD].Controls.Add(imgHandpoint);
			}
			else
			{
				newTR.Cells[newTD].Controls.Add(GetClearPixelImage());
			}
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(m_inputInsertDayEnd);
			
			newTR.Cells.Add(new TableCell());
			newTD = newTR.Cells.Count - 1;
			newTR.Cells[newTD].Controls.Add(taTimeEnd);
			
			tableScheduleInput.Rows.Add(newTR);
			
			return tableScheduleInput;
		}
		#endregion
		#region initiation with individual values for controls

		/// <summary>
		/// Configures the calendar, wires its events and restores the visible month. SelectionMode
		/// is set twice, and the later DayWeek value is the one in force.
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

			// Register Event Handlers
			m_Calendar.SelectionChanged += new EventHandler(Calendar_SelectionChanged);
			m_Calendar.VisibleMonthChanged += new MonthChangedEventHandler(Calendar_VisibleMonthChanged);
			m_Calendar.DayRender += new DayRenderEventHandler(Calendar_DayRender);			
			m_Calendar.UseAccessibleHeader = true;
			
			// enable viewstate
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
			
			// non css declarations
			m_Calendar.NextPrevStyle.ForeColor = this.LinkColorCalendar;
			// Takes the colours from the base page, not from the setters declared above.
			m_Calendar.SelectedDayStyle.BackColor = base.SelectedDayBackColor;
			m_Calendar.TodayDayStyle.ForeColor = base.TodayDayForeColor;

			// title back image
			m_Calendar.BackgroundImageUrlTitle = ImageUrlHeaderBackground;

			// initialize value change events
			m_Calendar.FireEventHandlers();
			
			// The visible month is kept in ViewState: a set date is stored, and an unset one is
			// restored from the stored value, so the calendar keeps its month across posts where
			// it did not change.
			if (m_Calendar.VisibleDate != DateTime.MinValue)
			{
				// set current user defined date into viewstate
				ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] = m_Calendar.VisibleDate;
			}
			else if (ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY] != null)
			{
				// set old date back from viewstate
				m_Calendar.VisibleDate = (DateTime) ViewState[VIEWSTATE_KEY_SELECTED_CALENDAR_DAY];
			}
		}
		
		/// <summary>
		/// Focusing the box posts the page with this box as the active input. While it is active
		/// and the calendar has a selection, the box takes the first selected day and the calendar
		/// records it as the range start. The range is marked only when an end is also recorded.
		/// Otherwise the box shows the parsed CopySourceStart date, or stays empty while that is
		/// still MinValue.
		/// </summary>
		private void InitTextboxCopySrcDayStart()
		{
			m_inputCopySrcDayStart.ID = ID_INPUT_COPYSRC_DAY_START;
			m_inputCopySrcDayStart.CssClass = CSS_CLASS_TEXTBOX;

			m_inputCopySrcDayStart.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.ACTIVE_INPUT, m_inputCopySrcDayStart.ID))));
			
			if (m_Calendar.SelectedDates.Count > 0
				&& ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
				&& ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputCopySrcDayStart.ID)
			{
				m_inputCopySrcDayStart.Text = m_Calendar.SelectedDates[0].ToShortDateString();
				// mark up first day of selection
				m_Calendar.SaveSelectedRangeBegin();
				
				// mark up also second end if it is already available
				if (m_Calendar.IsSelectedRageEndAvailable)
				{
					m_Calendar.MarkupSelectedRange();
				}
			}
			else
			{
				if (this.CopySourceStart.Year != 1)
				{
					m_inputCopySrcDayStart.Text = this.CopySourceStart.ToShortDateString();
				}
			}

		}

		private void InitTextboxCopySrcDayEnd()
		{
			m_inputCopySrcDayEnd.CssClass = CSS_CLASS_TEXTBOX;

			m_inputCopySrcDayEnd.ID = ID_INPUT_COPYSRC_DAY_END;
			m_inputCopySrcDayEnd.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.ACTIVE_INPUT, m_inputCopySrcDayEnd.ID))));
			
			if (m_Calendar.SelectedDates.Count > 0
			    && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
				&& ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputCopySrcDayEnd.ID)
			{
				// get last item of selection
				m_inputCopySrcDayEnd.Text = m_Calendar.SelectedDates[(m_Calendar.SelectedDates.Count-1)].ToShortDateString();
				// mark up second day of selection
				m_Calendar.SaveSelectedRangeEnd();
				
				// mark up also first end if available already
				if (m_Calendar.IsSelectedRageStartAvailable)
				{
					// Last save was end date (and start date was available already) - mark up range between both points in time
					m_Calendar.MarkupSelectedRange();
				}
			}
			else
			{
				if (this.CopySourceEnd.Year != 1)
				{
					m_inputCopySrcDayEnd.Text = CopySourceEnd.ToShortDateString();
				}
			}
		}
		
		private void InitTextboxInsertDayStart()
		{
			m_inputInsertDayStart.ID = ID_INPUT_INSERT_DAY_START;
			m_inputInsertDayStart.CssClass = CSS_CLASS_TEXTBOX;

			m_inputInsertDayStart.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.ACTIVE_INPUT, m_inputInsertDayStart.ID))));
			
			// Unlike the copy-source boxes, the insert boxes take a calendar date only when the
			// calendar raised this post, and they set no range markup.
			if (WebIOHelper.GetInstance().IsUserEventAvailable(m_Calendar.ID)
			    && m_Calendar.SelectedDates.Count > 0
			    && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
			    && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputInsertDayStart.ID)
			{
				m_inputInsertDayStart.Text = m_Calendar.SelectedDates[0].ToShortDateString();
			}
			else
			{
				if (this.InsertStart.Year != 1)
				{
					m_inputInsertDayStart.Text = InsertStart.ToShortDateString();
				}
			}		
		}
		
		private void InitTextboxInsertDayEnd()
		{
			m_inputInsertDayEnd.CssClass = CSS_CLASS_TEXTBOX;

			m_inputInsertDayEnd.ID = ID_INPUT_INSERT_DAY_END;
			m_inputInsertDayEnd.Attributes.Add("onfocus", string.Format("JavaScript:SendForm('{0}');", WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.ACTIVE_INPUT, m_inputInsertDayEnd.ID))));
			
			if (WebIOHelper.GetInstance().IsUserEventAvailable(m_Calendar.ID)
			    && m_Calendar.SelectedDates.Count > 0
			    && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
			    && ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString() == m_inputInsertDayEnd.ID)
			{
				// get last item
				m_inputInsertDayEnd.Text = m_Calendar.SelectedDates[(m_Calendar.SelectedDates.Count-1)].ToShortDateString();
			}
			else
			{
				if (this.InsertEnd.Year != 1)
				{
					m_inputInsertDayEnd.Text = InsertEnd.ToShortDateString();
				}
			}		
		}
		
		/// <summary>
		/// The button is posted under ID_SAVE_BUTTON, the key HandleWebRequest tests before calling
		/// PerformSaveAction.
		/// </summary>
		private void InitSaveMenu()
		{
			m_SaveMenu = this.GetSaveAndCloseButtonPost(ID_SAVE_BUTTON);
		}
		
		#endregion
	}
}
