/*
 * Saves a block of duties over the edited duty's date range from the timeblock popup. Once input
 * is validated and the start-to-end span is valid, it builds duty times per account, refuses them
 * if any slot is taken, inserts them and closes the window. Failures become an alert. A flag stops
 * a second save on the same page instance, and the calendar restores the last session date on a
 * first request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data.Odbc;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  public class ExtendedWebPageScheduleTimeblock : WebPageScheduleTimeblock
  {
    #region private fields
    /// <summary>
    /// Set after a save attempt completes, including one that ended in an alert. The return for
    /// unvalidated input leaves it false.
    /// </summary>
    private bool m_bSaved = false;
    #endregion

    #region ctor
    public ExtendedWebPageScheduleTimeblock()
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
          if (m_bInputValidated == false)
            return;

          if (!dateTimeHelper.IsValidTimeSpan(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd))
          {
            throw new WebUIException(Properties.Resources.ERROR_MESSAGE_DATETIME_NO_TIMESPAN);
          }

          List<Holiday> allHolidaysInTap = null;
          bool bIncludeHolidays = true;
          if (Request.Form[ID_INPUT_CHECKBOX_INCLUDE_HOLIDAYS] == null)
          {
            bIncludeHolidays = false;
            // When holidays are excluded, the holidays inside the duty's start-to-end range are
            // read up front and passed by ref to GetDutiesToInsert. When holidays are included,
            // the list stays null.
            allHolidaysInTap = DatabaseReadHolidays(m_dutyAccount.DutyStart, m_dutyAccount.DutyEnd);
          }

          // The result is keyed by an int with an array of times per key. The whole set is checked
          // for a taken slot before anything is inserted.
          Dictionary<int, DateTime[]> accountsToFillNew = GetDutiesToInsert(bIncludeHolidays, ref allHolidaysInTap);
          if (!DatabaseIsDutySlotFree(accountsToFillNew))
          {
            string strAccountType = Properties.Resources.ACCOUNT_TYPE_GROUP;
            // The account type in the message comes from the edited duty's Type here, not from a
            // page-level schedule type.
            if (this.m_dutyAccount.Type == Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes.EscSchedule)
              strAccountType = Properties.Resources.ACCOUNT_TYPE_ESC;
            throw new WebUIException(string.Format(
              Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strAccountType));
          }
          DatabaseInsertNewDuties(accountsToFillNew);

          strScript = "LeaveScheduleTimeblockWindowExt();";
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
          throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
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
