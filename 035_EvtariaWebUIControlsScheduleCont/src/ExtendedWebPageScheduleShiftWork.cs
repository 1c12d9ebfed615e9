/*
 * Saves rotation duties from the posted form and guards the shift-work popup request.
 * HandleWebRequest loads the duty URL script, builds the save menu, rejects too many accounts and
 * calls PerformSaveAction when the save button was posted. PerformSaveAction turns the posted
 * rhythm into duty accounts, converts their times for the database, refuses them if any slot is
 * taken, inserts them and closes the popup. Save failures are shown in an alert.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Data.Odbc;

using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  public class ExtendedWebPageScheduleShiftWork : WebPageScheduleShiftWork
  {
    #region ctor
    public ExtendedWebPageScheduleShiftWork()
      : base()
    {
    }
    #endregion

    #region public methods
    protected override void PerformSaveAction()
    {
      string strScript = "";

      try
      {
        try
        {
          // The loaded accounts and the holiday reader are handed to RotationRhythmData, which
          // InitFromPost then fills from the form for the visible date and the shift time format.
          DutyAccount[] accountsDuty = DatabaseLoadDutyAccounts();

          RotationRhythmData shiftData = new RotationRhythmData(accountsDuty,
            new RotationRhythmData.HolidayProviderDelegate(DatabaseReadHolidays));
          shiftData.InitFromPost(VisibleDate, ShiftTimeFormat);

          List<DutyAccount> newAccountDuties = this.GetDutiesToInsert(ref shiftData);

          foreach (DutyAccount dutyAccount in newAccountDuties)
          {
            // Times are converted in place on each duty before the slot check, so both the check
            // and the insert see database time. DutyEnd itself is not changed here.
            dutyAccount.DutyStart = ToDatabaseTime(dutyAccount.DutyStart);
            dutyAccount.DutyEndVisible = ToDatabaseTime(dutyAccount.DutyEndVisible);
          }


          if (!DatabaseIsDutySlotFree(newAccountDuties))
          {
            string strAccountType = Properties.Resources.ACCOUNT_TYPE_GROUP;
            if (this.ScheduleType == Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes.EscSchedule)
              strAccountType = Properties.Resources.ACCOUNT_TYPE_ESC;
            throw new WebUIException(string.Format(
              Properties.Resources.ERROR_MESSAGE_DUTY_SLOT_INUSE, strAccountType));
          }
          if (!DatabaseInsertDudyTimes(newAccountDuties.ToArray()))
            throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed);

          strScript = "LeavePopUpWindowExt();";
          Page.ClientScript.RegisterStartupScript(this.GetType(), this.GetHashCode().ToString(), strScript, true);
        }
        catch (OdbcException oE)
        {
          throw new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, oE);
        }
        catch (WebUIException wuiE)
        {
          // handle web UI exceptions passed
          throw wuiE;
        }
        catch (Exception excE)
        {
          // Unexpected exceptions are wrapped as InternalError, so every failure in the save ends
          // in the alert below rather than escaping.
          throw new WebUIException(WebUIException.MMErrors.InternalError, excE);
        }
      }
      catch (WebUIException excE)
      {
        strScript = string.Format("alert('{0}');", excE.Message);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
      }
    }

    /// <summary>
    /// Returns true after a normal pass. On a WebUIException it closes the popup, shows the message
    /// in the opener window and returns false. Save errors are already caught inside
    /// PerformSaveAction, so this handler sees the account-count error and any raised by the calls
    /// before it.
    /// </summary>
    override public bool HandleWebRequest()
    {
      string strScript = "";

      try
      {
        LoadOriginalDutyUrlInJSWindowScope();
        InitSaveMenu();

        // Exactly MAX_ROTATION_ACCOUNTS accounts is still allowed; one more aborts before any save
        // is attempted.
        if (AccountIDs.Length > MAX_ROTATION_ACCOUNTS)
        {
          throw new WebUIException(string.Format(
            Properties.Resources.ERROR_MESSAGE_SHIFTWORK_TO_MANY_SHIFTS,
            MAX_ROTATION_ACCOUNTS));
        }
        if (WebIOHelper.GetInstance().SearchValueInForm(ID_SAVE_BUTTON) == ID_SAVE_BUTTON)
        {
          PerformSaveAction();
        }
        Page.Header.Title = Properties.Resources.WP_SCHEDULESHIFTWORK_TITLE;
        return(true);
      }
      catch (WebUIException ws)
      {
        strScript = string.Format("var wnd = window.opener;window.close();wnd.alert('{0}');", ws.Message);
        Page.ClientScript.RegisterStartupScript(
          strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
      }
      return(false);
    }

    #endregion
  }
}
