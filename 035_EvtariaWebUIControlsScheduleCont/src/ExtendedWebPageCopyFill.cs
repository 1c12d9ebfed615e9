/*
 * Adds the save step, the copy-source input table and a calendar date restore to the copy-and-fill
 * popup. On save, the code checks that input was validated and that both the copy-source and
 * insert ranges are valid spans. It then builds the duties to insert, refuses them all if any slot
 * is taken, inserts them and registers a script that leaves the popup. Each failure in these steps
 * becomes a WebUIException, and its message is shown in a browser alert instead of the window
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.ScheduleControl.Properties;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  public class ExtendedWebPageCopyFill : WebPageCopyFill
  {
    #region private fields
    /// <summary>
    /// Set when a save attempt finishes, whether it inserted or only showed an alert. Later calls
    /// to PerformSaveAction on the same page instance then do nothing.
    /// </summary>
    private bool m_bSaved = false;
    #endregion

    #region ctor
    public ExtendedWebPageCopyFill()
      : base()
    {
    }
    #endregion

    #region public methods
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
          // Returning here skips the m_bSaved assignment at the end, so a later call on the same
          // instance can still save once the input counts as validated.
          if (m_bInputValidated == false)
            return;

          // Both ranges are checked before any database work, and either one failing aborts with
          // the bad-timespans message.
          if ((! dateTimeHelper.IsValidTimeSpan(CopySourceStart, CopySourceEnd))
            || (! dateTimeHelper.IsValidTimeSpan(InsertStart, InsertEnd)))
          {
            throw new WebUIException(Properties.Resources.ERROR_MESSAGE_COPY_FILL_BAD_TIMESPANS);
          }

          bool bIncludeHolidays = true;
          // Browsers post a checkbox only when it is checked, so a missing form key means holidays
          // are excluded.
          if (Request.Form[ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS] == null)
            bIncludeHolidays = false;


          List<DutyAccount> slotsToFill = GetDutiesToInsert(bIncludeHolidays);
          // The whole list is checked before anything is inserted, so no duty is written when even
          // one slot is already taken.
          if(!DatabaseIsDutySlotFree(slotsToFill))
          {
            string strAccountType = Properties.Resources.ACCOUNT_TYPE_GROUP;
            if (this.ScheduleType == Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes.EscSchedule)
              strAccountType = Properties.Resources.ACCOUNT_TYPE_ESC;
            throw new WebUIException(string.Format(
              Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strAccountType));
          }

          // A false result from the insert is reported with the same error code used for ODBC
          // failures.
          if(!this.DatabaseInsertDudyTimes(slotsToFill.ToArray()))
            throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed);

          strScript = "LeavePopUpWindowExt();";
          // The type and key come from this instance, so registering the close script again in the
          // same request adds nothing.
          Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetHashCode().ToString(), strScript, true);
        }
        catch (OdbcException ex)
        {
          // ODBC errors are wrapped so the outer handler shows them like any other WebUIException.
          // Other exception types are rethrown past the outer handler and leave the method without
          // an alert.
          throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, ex);
        }
        catch (WebUIException ex)
        {
          // handle web UI exceptions passed
          throw ex;
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
      catch (WebUIException ex)
      {
        // The script text's own hash is the key, so the same message is registered once per
        // request.
        strScript = string.Format("alert('{0}');", ex.Message);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
      }

      m_bSaved = true;
    }

    /// <summary>
    /// Builds a five-row table for the copy-source range: a label row and an input row for the
    /// start, a spacer row, then a label row and an input row for the end.
    /// </summary>
    protected override Control GetWebControlInputFieldsCopySrc()
    {
      // Called before the textboxes are filled, so any change it makes to m_bInputValidated or the
      // copy-source times is already visible to the code below.
      this.HandleWebRequest();

      TextBox inputCopySrcStart = new TextBox();
      inputCopySrcStart.CssClass = CSS_CLASS_TEXTBOX;
      inputCopySrcStart.ID = ID_INPUT_COPYSRC_TIME_START;
      inputCopySrcStart.Text = CopySourceStart.ToShortTimeString();
      if (this.Request.HttpMethod == "POST")
      {
        // On a postback the box echoes the posted text when the input was validated, and otherwise
        // falls back to the stored start. For example, a stored 08:00 with a validated post of
        // 09:30 shows 09:30.
        inputCopySrcStart.Text = m_bInputValidated ? this.Request.Form[ID_INPUT_COPYSRC_TIME_START] : CopySourceStart.ToShortTimeString();
      }

      TextBox inputCopySrcEnd = new TextBox();
      inputCopySrcEnd.ID = ID_INPUT_COPYSRC_TIME_END;
      inputCopySrcEnd.CssClass = CSS_CLASS_TEXTBOX;
      inputCopySrcEnd.Text = CopySourceEnd.ToShortTimeString();
      if (this.Request.HttpMethod == "POST")
      {
        inputCopySrcEnd.Text = m_bInputValidated ? this.Request.Form[ID_INPUT_COPYSRC_TIME_END] : CopySourceEnd.ToShortTimeString();
      }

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
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_FROM));
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      // Each index is taken as Count - 1 right after a cell is added. Here the third cell gets
      // index 2 and holds the start-time label built with the current culture's short time
      // pattern.
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(
        string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_FROM,
        CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      // The hand-pointer image goes only beside the start day box when its ID matches the active
      // input stored in ViewState. Otherwise the cell gets a clear pixel image.
      if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
        && m_inputCopySrcDayStart.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
      {
        m_inputCopySrcDayStart.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
        row.Cells[iAddedColumn].Controls.Add(imgActiveCalendarInput);
      }
      else
      {
        row.Cells[iAddedColumn].Controls.Add(WebPage.GetClearPixelImage());
      }
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(m_inputCopySrcDayStart);
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(inputCopySrcStart);
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      // A single-cell spacer row between the start and end inputs.
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl("<br />"));
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(Properties.Resources.WP_SCHEDULETIMESPAN_DAY_TO));
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(new LiteralControl(
        string.Format(Properties.Resources.WP_SCHEDULETIMESPAN_TIME_TO,
        CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)));
      tableInput.Rows.Add(row);

      row = new System.Web.UI.WebControls.TableRow();
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      // Same marker rule as the start row, tested against the end day box.
      if (ViewState[VIEWSTATE_KEY_ACTIVE_INPUT] != null
        && m_inputCopySrcDayEnd.ID == ViewState[VIEWSTATE_KEY_ACTIVE_INPUT].ToString())
      {
        m_inputCopySrcDayEnd.ToolTip = Properties.Resources.WP_SCHEDULETIMESPAN_TOOLTIP_ACTIVECALENDARINPUT;
        row.Cells[iAddedColumn].Controls.Add(imgActiveCalendarInput);
      }
      else
      {
        row.Cells[iAddedColumn].Controls.Add(WebPage.GetClearPixelImage());
      }
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(m_inputCopySrcDayEnd);
      row.Cells.Add(new System.Web.UI.WebControls.TableCell());
      iAddedColumn = row.Cells.Count - 1;
      row.Cells[iAddedColumn].Controls.Add(inputCopySrcEnd);
      tableInput.Rows.Add(row);

      return tableInput;
    }

    /// <summary>
    /// Runs the base setup first. Then, on the first request of the page, if the session holds a
    /// value under this key, that date's month is shown in the calendar. The stored value must be a
    /// boxed DateTime, or the cast throws.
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
