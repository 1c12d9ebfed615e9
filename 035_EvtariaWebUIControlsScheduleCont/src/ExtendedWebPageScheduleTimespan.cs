/*
 * Reads, validates and saves a single duty's start and end from the timespan popup.
 * DoSavePostedValues parses the posted day and time fields, stores them converted to database time
 * in m_dutyAccount and sets m_bInputValidated. It turns parse errors into alerts and calendar
 * resets, and returns the exception it handled or null. PerformSaveAction runs it and stops on any
 * error. It then checks the span and the slot, inserts or updates depending on m_Task, and closes
 * the popup. GetWebControlInputFields calls HandleWebRequest and builds the input table from the
 * stored times.
 */
using System;
using System.Globalization;
using System.Data.Odbc;
using System.Web.UI;

using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  public class ExtendedWebPageScheduleTimespan : WebPageScheduleTimespan
  {
    #region private vars
    /// <summary>
    /// Set after a save attempt finishes. Early returns for parse errors or unvalidated input leave
    /// it false, so a later call can try again.
    /// </summary>
    private bool m_bSaved = false;
    #endregion

    #region ctor
    public ExtendedWebPageScheduleTimespan()
      : base()
    {

    }
    #endregion

    #region public methods
    /// <summary>
    /// Public entry point that discards the result. Any alerts have already been registered by the
    /// time it returns.
    /// </summary>
    public override void SavePostedValues()
    {
      this.DoSavePostedValues();
    }

    /// <summary>
    /// Returns null on success, and also when an ArgumentNullException escapes, which is treated as
    /// no duty selected. For parse or half-hour errors it returns the exception it handled.
    /// </summary>
    private Exception DoSavePostedValues()
    {
      DateTimeHelper dateTimeHelper = new DateTimeHelper();
      try
      {
        DateTime dateTimeStart = System.DateTime.MinValue;
        DateTime dateTimeEnd = System.DateTime.MinValue;
        // Holds the last field error. The end fields are parsed even when the start failed, so if
        // both fail, the end error is the one reported.
        TimeSpanParseException tspEx = null;

        try
        {
          dateTimeHelper.ParseStartDateAndTimeFromStrings(
            Request.Form[ID_INPUT_DUTYDAY_START],
            Request.Form[ID_INPUT_DUTYTIME_START], out dateTimeStart);
          try
          {
            // An ArgumentException from the conversion is reported as a start time error; this
            // includes ArgumentNullException, which derives from it. So the no-duty handler below
            // only sees null errors that come from outside the two conversions.
            m_dutyAccount.DutyStart = ToDatabaseTime(dateTimeStart);
          }
          catch (ArgumentException ex)
          {
            throw new TimeSpanStartParseException(ex.Message)
            {
              PartCausedError = TimeSpanParseException.ErrorParts.Time
            };
          }
        }
        catch (TimeSpanStartParseException tspe)
        {
          // On failure the field still receives the local value: MinValue, or whatever the parse
          // wrote before failing.
          m_dutyAccount.DutyStart = dateTimeStart;
          tspEx = tspe;
        }
        try
        {
          dateTimeHelper.ParseEndDateAndTimeFromStrings(
            Request.Form[ID_INPUT_DUTYDAY_END],
            Request.Form[ID_INPUT_DUTYTIME_END], out dateTimeEnd);
          try
          {
            m_dutyAccount.DutyEndVisible = ToDatabaseTime(dateTimeEnd);
          }
          catch (ArgumentException ex)
          {
            throw new TimeSpanEndParseException(ex.Message)
            {
              PartCausedError = TimeSpanParseException.ErrorParts.Time
            };
          }
        }
        catch (TimeSpanEndParseException ex)
        {
          m_dutyAccount.DutyEndVisible = dateTimeEnd;
          tspEx = ex;
        }

        // Thrown only after both fields are stored, so the outer handler works from whichever
        // error came last.
        if (tspEx != null)
          throw tspEx;

        // Reached only when both fields parsed and converted; nothing in this method sets the flag
        // back to false.
        m_bInputValidated = true;
      }
      catch (ArgumentNullException)
      {
        // No duty was selected, so we did not save
        return (null);
      }
      catch (TimeSpanParseException ex)
      {
        string strAlert = "";
        WebControlScripting wcScripting = new WebControlScripting(WebControlScripting.ScriptLanguage.javascript);
        string strClearTextboxTextFkt = "ClearTextboxText";

        // A date error builds a ClearTextboxText call for the matching day box and clears that end
        // of the calendar's range selection. The alert then names the culture's short date
        // pattern. For example, a bad end date clears MarkupRangeComponents.End. A time error only
        // alerts, naming the short time pattern.
        if (ex.PartCausedError == TimeSpanParseException.ErrorParts.Date)
        {
          if (ex is TimeSpanStartParseException)
          {
            wcScripting.Text += string.Format("{0}('{1}');", strClearTextboxTextFkt, ID_INPUT_DUTYDAY_START);
            this.m_Calendar.ClearMarkupRangeSelections(Evtaria.Web.UI.Controls.Calendar.WebControlCalendar.MarkupRangeComponents.Start);
          }
          else
          {
            wcScripting.Text += string.Format("{0}('{1}');", strClearTextboxTextFkt, ID_INPUT_DUTYDAY_END);
            this.m_Calendar.ClearMarkupRangeSelections(Evtaria.Web.UI.Controls.Calendar.WebControlCalendar.MarkupRangeComponents.End);
          }
          strAlert = string.Format(Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_DATE, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }
        else
        {
          strAlert = string.Format(Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }
        string strScript = string.Format("alert('{0}')", strAlert);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
          // Returning the exception tells PerformSaveAction to stop without saving.
          return (ex);
      }
      catch (HalfHourTimeException ex)
      {
        // We have to round to half hour interval
        string strScript = string.Format("alert('{0}')", Properties.Resources.ERROR_MESSAGE_DATETIME_SELECTION_TIME_INTERVAL);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
        // Any HalfHourTimeException from the calls in the try ends in the interval alert and is
        // returned, so no save follows.
        return (ex);
      }
      return (null);
    }
    #endregion

    #region protected methods
    /// <summary>
    /// Parses the posted values itself, then saves them. The span is checked on DutyStart and
    /// DutyEnd, then the slot for the single duty. m_Task then picks an insert for AddTimespan or
    /// an update for EditTimespan. Any other task writes nothing but still registers the close
    /// script.
    /// </summary>
    protected override void PerformSaveAction()
    {
      if (m_bSaved == true)
        return;

      DateTimeHelper dateTimeHelper = new DateTimeHelper();
      string strScript = "";

      try
      {
        try
        {
          // A parse error has already shown its own alert, so this returns without the generic
          // alert and without setting m_bSaved.
          if (this.DoSavePostedValues() != null)
            // Error occured, so return
            return;

          // Only save, if all input fields were validate already
          if (m_bInputValidated == false)
            return;

          if (!dateTimeHelper.IsValidTimeSpan(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd))
          {
            throw new WebUIException(Properties.Resources.ERROR_MESSAGE_DATETIME_NO_TIMESPAN);
          }

          if (!DatabaseIsDutySlotFree())
          {
            string strAccountType = Properties.Resources.ACCOUNT_TYPE_GROUP;
            if (this.m_dutyAccount.Type == Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes.EscSchedule)
              strAccountType = Properties.Resources.ACCOUNT_TYPE_ESC;
            throw new WebUIException(string.Format(
              Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strAccountType));
          }



          if (m_Task == Tasks.AddTimespan)
          {
            DatabaseInsertNewDuty();
          }
          else if (m_Task == Tasks.EditTimespan)
          {
            DatabaseUpdateDuty();
          }

          strScript = "LeaveScheduleTimespanWindowExt();";
          Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetHashCode().ToString(), strScript, true);
        }
        catch (OdbcException ex)
        {
          throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, ex);
        }
        catch (WebUIException ex)
        {
          // handle web UI exceptions passed
          throw ex;
        }
        catch (Exception ex)
        {
          // Exceptions that are neither ODBC nor WebUIException are rethrown past the outer
          // handler. They leave this method without an alert, and m_bSaved stays false.
          throw ex;
        }
      }
      catch (WebUIException ex)
      {
        strScript = string.Format("alert('{0}');", ex.Message);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
      }

      m_bSaved = true;
    }

    /// <summary>
    /// Builds the same five-row layout as the copy-fill source inputs. Here the labels carry
    /// PROPERTY_APPENDIX and the TableCellLabel class, and the spacer row holds two line breaks.
    /// </summary>
    protected override System.Web.UI.Control GetWebControlInputFields()
    {
      this.HandleWebRequest();

      System.Web.UI.WebControls.TextBox inputTimeStart = new System.Web.UI.WebControls.TextBox();
      inputTimeStart.CssClass = CSS_CLASS_TEXTBOX;
      inputTimeStart.ID = ID_INPUT_DUTYTIME_START;
      // The boxes show the stored start and visible end run through ToDisplayTime and formatted
      // with the culture's short time pattern, not the raw posted text.
      inputTimeStart.Text = ToDisplayTime(m_dutyAccount.DutyStart).ToShortTimeString();

      System.Web.UI.WebControls.TextBox inputTimeEnd = new System.Web.UI.WebControls.TextBox();
      inputTimeEnd.ID = ID_INPUT_DUTYTIME_END;
      inputTimeEnd.CssClass = CSS_CLASS_TEXTBOX;
      inputTimeEnd.Text = ToDisplayTime(m_dutyAccount.DutyEndVisible).ToShortTimeString();

      System.Web.UI.WebControls.Image imgActiveCalendarInput = new System.Web.UI.WebControls.Image();
      imgActiveCalendarInput.ImageUrl = ImageUrlHandpoint;
      imgActiveCalendarInput.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;

      // Build input control
      System.Web.UI.WebControls.Table tableInput = new System.Web.UI.WebControls.Table();
      tableInput.CssClass = CSS_CLASS_TABLE;
      tableInput.CellPadding = 2;
      tableInput.CellSpacing = 0;

      System.Web.UI.WebControls.TableRow row = null;
      int iAddedColumn = 0;
      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_FROM + PROPERTY_APPENDIX));
      row.Cells[iAddedColumn].CssClass = "TableCellLabel";
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(
        string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_FROM,
        CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
      row.Cells[iAddedColumn].CssClass = "TableCellLabel";

      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      // The hand-pointer marker goes beside whichever day box ViewState records as the active
      // calendar input; the other box gets a clear pixel image.
      if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
        && m_inputDutyDayStart.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
      {
        m_inputDutyDayStart.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
        row.Cells[iAddedColumn].Controls.Add(imgActiveCalendarInput);
      }
      else
      {
        row.Cells[iAddedColumn].Controls.Add(WebPage.GetClearPixelImage());
      }
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(m_inputDutyDayStart);
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(inputTimeStart);
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl("<br /><br />"));
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_TO
        + PROPERTY_APPENDIX));
      row.Cells[iAddedColumn].CssClass = "TableCellLabel";
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(
        string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_TO,
        CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
      row.Cells[iAddedColumn].CssClass = "TableCellLabel";
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
        && m_inputDutyDayEnd.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
      {
        m_inputDutyDayEnd.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
        row.Cells[iAddedColumn].Controls.Add(imgActiveCalendarInput);
      }
      else
      {
        row.Cells[iAddedColumn].Controls.Add(WebPage.GetClearPixelImage());
      }
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(m_inputDutyDayEnd);
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(inputTimeEnd);
      tableInput.Rows.Add(row);

      return tableInput;
    }

    /// <summary>
    /// Same first-request restore of the calendar month from the session value as the other
    /// extended pages. The stored value must be a DateTime, or the cast throws.
    /// </summary>
    protected override void InitCalendarControl()
    {
      base.InitCalendarControl();
      // Remember the last used date
      if (!this.Page.IsPostBack && System.Web.HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"] != null)
        m_Calendar.VisibleDate = (DateTime)System.Web.HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"];
    }
    #endregion
  }
}
