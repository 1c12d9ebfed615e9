/*
 * Serves the on-call plan calendar as static page methods that client script calls by POST. Each
 * method first runs its own checks, such as whether the given shift or rotation IDs belong to the
 * plan and whether past shifts are read-only. It then passes its work as a lambda to
 * PerformWebMethodAction, which restores the user context, checks the team permission for the plan
 * and wraps the result or an error in a PageMethodResult. Shift conflicts raised by OnCallManager
 * are turned into a dedicated error result. Holiday and exception-day edits are kept in session,
 * per year, until CalendarSave writes them all to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.IO;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.OnCall;
using Evtaria.Web.UI;
using Evtaria.Web.UI.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Web.Services;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Roles;

public partial class OnCallHandler : Evtaria.Web.UI.BasePageSlim, System.Web.SessionState.IRequiresSessionState
{
    #region [Properties]

    /// <summary>
    /// Session keys shared by the calendar methods: two hold per-year date dictionaries, and the
    /// third records which plan those dictionaries belong to.
    /// </summary>
    private const string SESSION_SELECTED_HOLIDAY_DATES = "OnCallSelectedHolidayDates";
    private const string SESSION_SELECTED_EXCEPTION_DATES = "OnCallSelectedExceptionDates";
    private const string SESSION_SELECTED_DATES_PLAN_ID = "OnCallSelectedDatesPlanID";

    public bool IsReusable => true;

    #endregion

    #region [Overridden and WebMethods]

    /// <summary>
    /// These lifecycle overrides do nothing, because all of this page's work happens in the static
    /// web methods below.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {
    }

    protected override void OnPageLoad(object sender, EventArgs e)
	{

	}

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    public static PageMethodResult PerformWebMethodAction(WebMethodAction action, int? planID, PermissionTypes permission, bool allowIfMembersCanPlanStandIns = false)
    {
        // This must run before MMIdentity.Current is read, because these static methods run
        // without the normal page login path.
        MMIdentity.RestoreUserContextOrLoginAsADUser();
        LanguageDisplayManager.SetDefaultLanguageCulture();
        UserInfo current = MMIdentity.Current?.UserInfo;
        if (current != null && planID != null)
        {
            int? teamID = OnCallManager.GetTeamIDByPlanID(planID.Value);
            // The scope depends on the user's role for this permission, so the same permission can
            // reach a different set of teams for different users.
            ScopeTypes? scope = RoleManager.GetPermissionScope(current, permission);
            if (teamID != null && RoleManager.HasTeamPermissions(current, teamID.Value, scope))
            {
                // Delegates to the base overload, which runs the action and wraps its return
                // value.
                return PerformWebMethodAction(action);
            }
            else if (allowIfMembersCanPlanStandIns)
            {
                OnCallPlanOptions planOptions = OnCallManager.GetPlanOptions(planID.Value);
                if (planOptions.HasFlag(OnCallPlanOptions.MembersCanPlanStandIns) == true)
                {
                    if (ServiceTeamDataManager.IsTeamMember(teamID.Value, current.Id) ||
                        ServiceTeamDataManager.IsTeamManager(teamID.Value, current.Id))
                    {
                        return PerformWebMethodAction(action);
                    }
                }
            }
        }

        // A plan that can't be resolved and a user without rights get the same generic permission
        // error.
        return new PageMethodResult { Status = "ERROR", Result = null, StatusDescription = Resources.UserMessages.ERROR_ENTITY_PERMISSION };
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult SaveTimes(int nPlanID, bool bIs24x7OnCall, string strHandoverTime, OnCallManager.OnCallJsonTimeObject[] arrayTimes)
    {
        // The action returns true so the client gets a non-null Result on success.
        return PerformWebMethodAction(() =>
        {
            OnCallManager.SetTimes(nPlanID, bIs24x7OnCall, strHandoverTime, arrayTimes);
            return true;
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetTimes(int nPlanID)
    {
        // Reading the times needs edit rights, since they are only shown in the plan editor.
        return PerformWebMethodAction(() => OnCallManager.GetTimes(nPlanID).ToArray(), nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult SaveSettings(int nPlanID, bool bAutosnap, int? nNotifyOnGaps, bool bMembersCanPlanStandIns, bool bReadonlyPastShifts)
    {
        MMIdentity.RestoreUserContextOrLoginAsADUser();
        LanguageDisplayManager.SetDefaultLanguageCulture();
        UserInfo user = MMIdentity.Current?.UserInfo;
        if (user != null)
        {
            int? teamID = OnCallManager.GetTeamIDByPlanID(nPlanID);
            if (teamID != null)
            {
                // Users with edit-options rights take the first branch, which saves both plan-wide
                // and personal options. Users with only on-call edit rights fall back to the
                // second branch, which saves just their own planner preferences.
                bool isManager = RoleManager.HasEditOnCallPermissions(user, teamID.Value);

                if (RoleManager.HasEditOnCallOptionsPermissions(user, teamID.Value))
                {

                    // The parameterless overload is used because permission has already been
                    // settled above.
                    return PerformWebMethodAction(() =>
                    {
                        OnCallManager.SetPlanOptions(nPlanID, bMembersCanPlanStandIns, bReadonlyPastShifts);
                        OnCallManager.SetPlanerOptions(nPlanID, user.Id, bAutosnap, nNotifyOnGaps);
                        return true;
                    });
                }
                else if (isManager)
                {
                    return PerformWebMethodAction(() =>
                    {
                        OnCallManager.SetPlanerOptions(nPlanID, user.Id, bAutosnap, nNotifyOnGaps);
                        return true;
                    });
                }
            }
        }

        // Reached when there is no user, the plan has no team, or the user has neither permission.
        return new PageMethodResult { Status = "ERROR", Result = null, StatusDescription = Resources.UserMessages.ERROR_ENTITY_PERMISSION };
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetShifts(int nPlanID, int nTeamID, DateTime dateStart, DateTime dateEnd)
    {
        // Returns a single payload, so one call can draw the calendar: the shifts and rotations
        // ordered by start, the plan options and the holidays of the start date's year.
        return PerformWebMethodAction(() =>
        {
            OnCallShiftInfo[] shifts = OnCallManager.GetShifts(MMIdentity.Current.UserInfo, nPlanID, nTeamID, dateStart, dateEnd)
                .OrderBy(s => s.DateStart)
                .ToArray();
            List<OnCallRotationInfo> rotations = OnCallManager.GetRotations(nPlanID, dateStart, dateEnd)
                .OrderBy(r => r.DateStart)
                .ToList();

            return new LayeredShiftInfo
            {
                Shifts = shifts,
                Rotations = rotations,
                PlanOptions = OnCallManager.GetPlanOptions(nPlanID),
                Holidays = DateTimeManager.ToDatesString(OnCallManager.GetHolidays(nPlanID, dateStart.Year).Select(h => h.Holiday).ToList())
            };
        }, nPlanID, PermissionTypes.ViewOnCallPlan, true);
    }

    /// <summary>
    /// Gets the shifts of a layer between dateStart and dateEnd.
    /// </summary>
    /// <param name="nPlanID">Plan ID</param>
    /// <param name="nTeamID">Team ID</param>
    /// <param name="dateStart">Start Date</param>
    /// <param name="dateEnd">End Date</param>
    /// <param name="nLayer">Layer</param>
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetLayeredShifts(int nPlanID, int nTeamID, DateTime dateStart, DateTime dateEnd, int nLayer)
    {
        // The same payload as GetShifts, limited to one layer and without PlanOptions.
        return PerformWebMethodAction(() =>
        {
            // The integer from the client is cast straight to the enum, so a value outside the
            // defined layers passes through unchanged.
            OnCallShiftLayers? layer = (OnCallShiftLayers)nLayer;
            OnCallShiftInfo[] shifts = OnCallManager.GetShifts(MMIdentity.Current.UserInfo, nPlanID, nTeamID, dateStart, dateEnd, layer, false, true)
                .OrderBy(s => s.DateStart)
                .ToArray();
            List<OnCallRotationInfo> rotations = OnCallManager.GetRotations(nPlanID, dateStart, dateEnd)
                .OrderBy(r => r.DateStart)
                .ToList();

            return new LayeredShiftInfo
            {
                Shifts = shifts,
                Rotations = rotations,
                Holidays = DateTimeManager.ToDatesString(OnCallManager.GetHolidays(nPlanID, dateStart.Year).Select(h => h.Holiday).ToList())
            };
        }, nPlanID, PermissionTypes.ViewOnCallPlan, true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetStandInsForDay(int nPlanID, int nTeamID, DateTime date)
    {
        return PerformWebMethodAction(() =>
        {
            // Get all shifts for the day
            List<OnCallShiftInfo> lsShifts =
                OnCallManager.GetShifts(
                    MMIdentity.Current.UserInfo,
                    nPlanID,
                    nTeamID,
                    date.Date,
                    date.Date.AddDays(1),
                    OnCallShiftLayers.Primary,
                    true,
                    false);

            // Sort by time
            lsShifts.Sort((x, y) => x.DateStart.CompareTo(y.DateStart));

            return lsShifts;
        }, nPlanID, PermissionTypes.ViewOnCallPlan, true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult SaveStandIns(int nPlanID, int nTeamID, DateTime date, OnCallStandIn[] aStandIns, int[] aDeleteIDs)
    {
        if ((aStandIns != null && aStandIns.Any(s => s.ShiftID != null && IsShiftInPlan(s.ShiftID.Value, nPlanID) == false)) ||
            (aDeleteIDs != null && aDeleteIDs.Any(id => IsShiftInPlan(id, nPlanID) == false)))
        {
            return EntityPermissionError;
        }
        if (IsStartDateOfModifiedShiftValid(nPlanID, date) == false)
        {
            return PastSchedulingError;
        }
        return PerformWebMethodAction(() =>
        {
            bool bValid = true;

            if ((aStandIns != null) && (aStandIns.Length > 0))
            {
                foreach (OnCallStandIn standin in aStandIns)
                {
                    // TimeStart and TimeEnd are seconds after midnight of the given day.
                    TimeSpan tsStart = TimeSpan.FromSeconds(standin.TimeStart);
                    TimeSpan tsEnd = TimeSpan.FromSeconds(standin.TimeEnd);
                    // An end at or before the start is taken to mean the next day. For example,
                    // start 79200 (22:00) and end 21600 (06:00) become 22:00 to 30:00, which is
                    // 06:00 the following day. Start 0 with end 0 gives a full 24 hours.
                    tsEnd = (tsEnd <= tsStart) ? tsEnd.Add(TimeSpan.FromDays(1)) : tsEnd; // Check for time use 00:00:00 (no time use would be 0 anymore since no strings are being used)

                    // Full date and time for start/end
                    standin.DateTimeStart = date.Date.Add(tsStart);
                    // The end may fall on the next calendar day because of the rollover above.
                    standin.DateTimeEnd = date.Date.Add(tsEnd);

                    // Check for existing shifts - check start/end date of the standin
                    int nResult = 0;
                    if (OnCallManager.HasTeamOnCall(nTeamID, standin.DateTimeStart, false) == true)
                    {
                        nResult |= 1;
                    }
                    // Bit 2 checks one second before the end, because a shift ending exactly at
                    // DateTimeEnd doesn't cover that moment.
                    if (OnCallManager.HasTeamOnCall(nTeamID, standin.DateTimeEnd.AddSeconds(-1), false) == true)
                    {
                        nResult |= 2;
                    }
                    standin.Result = nResult;

                    if (nResult < 3)
                    {
                        bValid = false;
                    }
                }

                // Perform saves (if valid)
                if (bValid)
                {
                    foreach (OnCallStandIn standin in aStandIns)
                    {
                        if (standin.ShiftID == null)
                        {
                            OnCallManager.CreateStandIn(nPlanID, standin.UserID, standin.DateTimeStart, standin.DateTimeEnd);
                        }
                        else
                        {
                            OnCallManager.UpdateStandIn(standin.ShiftID.Value, standin.DateTimeStart, standin.DateTimeEnd);
                        }
                    }
                }
            }
            if (bValid == true)
            {
                OnCallManager.DeleteShifts(aDeleteIDs);
            }

            // The array is returned with the DateTimeStart, DateTimeEnd and Result filled in
            // above.
            return aStandIns;
        }, nPlanID, PermissionTypes.EditOnCallPlan, true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CreateShift(OnCallShiftInfo newShift, bool bAutosnap, bool bSnapBackupToPrimary, bool bOverlap)
    {
        // Only the new shift's start date is checked against the read-only-past rule.
        if (IsStartDateOfModifiedShiftValid(newShift.OnCallPlanID, newShift.DateStart) == false)
        {
            return PastSchedulingError;
        }
        return PerformWebMethodAction(() =>
        {
            try
            {
                // A negative ProfileID marks the request as a rotation rather than a single shift,
                // and a rotation returns no shift to the client.
                if (newShift.ProfileID < 0)
                {
                    OnCallManager.CreateRotation(newShift, bOverlap);
                    return null;
                }
                else
                {
                    return OnCallManager.CreateShift(newShift, bAutosnap, bSnapBackupToPrimary, bOverlap);
                }
            }
            catch (ShiftConflictException)
            {
                // The conflict result is returned as the action's value, so it ends up nested
                // inside the wrapping PageMethodResult.
                return ShiftConflictError;
            }
        }, newShift.OnCallPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult ResizeShift(int nShiftID, int nPlanID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
    {
        // Like SaveStandIns, this ties the shift to the plan whose permission is checked below.
        if (IsShiftInPlan(nShiftID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        if (IsStartDateOfModifiedShiftValid(nPlanID, dateStart) == false)
        {
            return PastSchedulingError;
        }
        // Resizing and moving both end in OnCallManager.MoveShift, because each just sets a new
        // start and end.
        return PerformWebMethodAction(() =>
        {
            try
            {
                // bOverlap is passed on unchanged; a refused overlap surfaces as
                // ShiftConflictException.
                OnCallManager.MoveShift(nShiftID, dateStart, dateEnd, bOverlap);
                return true;
            }
            catch (ShiftConflictException)
            {
                return ShiftConflictError;
            }
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult MoveShift(int nShiftID, int nPlanID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
    {
        if (IsShiftInPlan(nShiftID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        if (IsStartDateOfModifiedShiftValid(nPlanID, dateStart) == false)
        {
            return PastSchedulingError;
        }
        return PerformWebMethodAction(() =>
        {
            try
            {
                OnCallManager.MoveShift(nShiftID, dateStart, dateEnd, bOverlap);
                return true;
            }
            catch (ShiftConflictException)
            {
                return ShiftConflictError;
            }
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult ReassignShift(int nPlanID, int nShiftID, int nProfileID, string strColor)
    {
        if (IsShiftInPlan(nShiftID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        // Returns whatever the manager returns for the reassignment. strColor is forwarded
        // unchanged.
        return PerformWebMethodAction(() => OnCallManager.ReassignShift(nPlanID, nShiftID, nProfileID, strColor), nPlanID, PermissionTypes.EditOnCallPlan);
    }
    
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult SwapShifts(int nFirstShiftID, int nSecondShiftID)
    {
        // Both shifts must resolve to the same plan. If both are unknown, null equals null and the
        // check passes, but the null plan ID then fails the permission check.
        int? nPlanId = OnCallDataManager.GetPlanIdByShift(nFirstShiftID);
        if (nPlanId != OnCallDataManager.GetPlanIdByShift(nSecondShiftID))
        {
            return EntityPermissionError;
        }
        return PerformWebMethodAction(() =>
        {
            OnCallManager.SwapShifts(nFirstShiftID, nSecondShiftID);
            return true;
        }, nPlanId, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult ReassignSingleDay(int nPlanID, int nShiftID, int nProfileID, string dateStart, string strColor)
    {
        if (IsShiftInPlan(nShiftID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        // dateStart stays a string and is passed to the manager without parsing here.
        return PerformWebMethodAction(() => OnCallManager.ReassignSingleDay(nPlanID, nShiftID, nProfileID, dateStart, strColor), nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult DeleteShift(int nShiftID)
    {
        // The plan is taken from the shift itself, so an unknown shift gives a null plan ID and
        // the permission error.
        int? nPlanId = OnCallDataManager.GetPlanIdByShift(nShiftID);
        return PerformWebMethodAction(() =>
        {
            OnCallManager.DeleteShift(nShiftID);
            return true;
        }, nPlanId, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult FillGapShift(int nPlanID, int nShiftID)
    {
        if (IsShiftInPlan(nShiftID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        // Checked against the read-only-past rule nowhere; only plan membership and edit rights
        // gate it.
        return PerformWebMethodAction(() =>
        {
            OnCallManager.FillGapShift(nPlanID, nShiftID);
            return true;
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetPlanAndUserInfo(int nTeamID, int nPlanID, int? nCurrentMonth, int nCurrentYear, int nLayer)
    {
        // The layer integer is cast to the enum without a range check, as in GetLayeredShifts.
        return PerformWebMethodAction(() => OnCallManager.GetPlanAndUserInfo(MMIdentity.Current.UserInfo, nTeamID, nPlanID, nCurrentMonth, nCurrentYear, (OnCallShiftLayers)nLayer),
            nPlanID, 
            PermissionTypes.ViewOnCallPlan, 
            true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult ExportToPDF(DateTime currentDateValue, int iCurrentPlanId, bool bIsMonthView)
    {
        return PerformWebMethodAction(() =>
        {
            // The page instance handling this request supplies the DateTimeManager, which the
            // static context can't reach otherwise.
            OnCallHandler instance = HttpContext.Current.CurrentHandler as OnCallHandler;

            var team = OnCallManager.GetTeamByPlanID(iCurrentPlanId);
            if (team == null)
            {
                return null;
            }

            // The manager is created on first use, so GetTimeZoneString below has an instance to
            // work with.
            if (instance.DateTimeManager == null)
            {
                instance.InitDateTimeManager();
            }

            DateTimeManager dtm = instance.DateTimeManager;
            // The generation stamp uses the team's time zone, or the default display zone when the
            // team has none.
            string strGeneratedDate = dtm.GetTimeZoneString(team.TimeZoneInfo ?? Evtaria.Web.UI.DateTimeManager.DEFAULT_TIMEZONE_DISPLAY, dtm.GetDisplayNow(), true);

			OnCallPdfExport onCallPdfExport = new OnCallPdfExport();
			// Month view passes the month; year view passes null so the whole year is exported.
			var createPdfResults = onCallPdfExport.CreatePDF(iCurrentPlanId, currentDateValue.Year, bIsMonthView == false ? (int?)null : currentDateValue.Month, strGeneratedDate);
			PdfSharpCore.Pdf.PdfDocument document = createPdfResults.Document;
			// Keeps the first title part to 70 characters plus "...", so a 100-character part
			// becomes 73 characters.
			if (createPdfResults.TitlePart1.Length > 70)
			{
				createPdfResults.TitlePart1 = createPdfResults.TitlePart1.Substring(0, 70) + "...";
			}
			// A random number keeps file names apart when the same plan and period are exported
			// more than once.
			var guidHashCode = Math.Abs(Guid.NewGuid().GetHashCode()).ToString();
			string sFileName = string.Format("{0}_{1}.pdf",
				createPdfResults.TitlePart1 + createPdfResults.TitlePart2 + createPdfResults.TitlePart3,
				guidHashCode);
			// Spaces and hyphens become underscores, and the loop below collapses runs of them.
			// For example, "A - B" becomes "A___B", then "A__B", then "A_B".
			sFileName = sFileName.Replace(' ', '_').Replace('-', '_');
			for (; sFileName.IndexOf("__") >= 0; sFileName = sFileName.Replace("__", "_")) { };
			sFileName = IOHelper.MakeFileNameValid(sFileName, '_');
			string sFilePath = @"\OnCallPdfExports\" + sFileName;

			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				// The document is rendered to memory, so the bytes can be stored in the database
				// rather than on disk.
				document.Save(stream, false);

				// The stored path is a virtual key that the file handler resolves. It is not a
				// location on the server's disk.
				Evtaria.DataAccess.EA.FileContentsDataManager.InsertAttachmentAndClearPrevious(stream.ToArray(), sFileName, sFilePath, Evtaria.FileContentTypes.PdfExport, iCurrentPlanId, 1);
			}

			// Returns a URL relative to the site, which the client opens to download the stored
			// PDF.
			return "FileHandler.ashx?path=" + HttpUtility.UrlEncode(sFilePath);
        }, iCurrentPlanId, PermissionTypes.ViewOnCallPlan);
    }


    #region [Calendar properties and methods]

    /// <summary>
    /// Holds edited holidays per year. The getter returns a fresh empty dictionary when the session
    /// has none, and that dictionary is not stored until a setter assigns it. Setting null clears
    /// the entry.
    /// </summary>
    private static Dictionary<int, List<DateTime>> SelectedHolidayDates
    {
        get
        {
            Dictionary<int, List<DateTime>> dictYearsHolidays = HttpContext.Current.Session[SESSION_SELECTED_HOLIDAY_DATES] as Dictionary<int, List<DateTime>>;
            if (dictYearsHolidays == null)
            {
                dictYearsHolidays = new Dictionary<int, List<DateTime>>();
            }
            return dictYearsHolidays;
        }

        set
        {
            HttpContext.Current.Session[SESSION_SELECTED_HOLIDAY_DATES] = value;
        }
    }

    /// <summary>
    /// The same per-year cache for exception days, with the same getter and setter rules.
    /// </summary>
    private static Dictionary<int, List<DateTime>> SelectedExceptionDates
    {
        get
        {
            Dictionary<int, List<DateTime>> dictYearsHolidays = HttpContext.Current.Session[SESSION_SELECTED_EXCEPTION_DATES] as Dictionary<int, List<DateTime>>;
            if (dictYearsHolidays == null)
            {
                dictYearsHolidays = new Dictionary<int, List<DateTime>>();
            }
            return dictYearsHolidays;
        }

        set
        {
            HttpContext.Current.Session[SESSION_SELECTED_EXCEPTION_DATES] = value;
        }
    }

    /// <summary>
    /// Drops both caches when the session last edited a different plan, so dates from one plan are
    /// never saved into another. The current plan is always recorded afterwards.
    /// </summary>
    private static void EnsureSelectedDatesForPlan(int iPlanID)
    {
        int? storedPlanID = HttpContext.Current.Session[SESSION_SELECTED_DATES_PLAN_ID] as int?;
        if (storedPlanID != null && storedPlanID.Value != iPlanID)
        {
            SelectedHolidayDates = null;
            SelectedExceptionDates = null;
        }
        HttpContext.Current.Session[SESSION_SELECTED_DATES_PLAN_ID] = iPlanID;
    }

    /// <summary>
    /// Replaces one year's list in place and writes the dictionary back to session, which also
    /// stores it the first time.
    /// </summary>
    private static void SetSelectedHolidayDates(int iYear, List<DateTime> selectedDates)
    {
        Dictionary<int, List<DateTime>> dictYearsHolidays = SelectedHolidayDates;
        List<DateTime> holidays;
        if (dictYearsHolidays.ContainsKey(iYear))
        {
            holidays = dictYearsHolidays[iYear];
        }
        else
        {
            holidays = new List<DateTime>();
            dictYearsHolidays.Add(iYear, holidays);
        }
        holidays.Clear();
        holidays.AddRange(selectedDates);
        SelectedHolidayDates = dictYearsHolidays;
    }

    /// <summary>
    /// Same in-place replacement as SetSelectedHolidayDates, but for the exception-day cache.
    /// </summary>
    private static void SetSelectedExceptionDates(int iYear, List<DateTime> selectedDates)
    {
        Dictionary<int, List<DateTime>> dictYearsExceptions = SelectedExceptionDates;
        List<DateTime> exceptionDates;
        if (dictYearsExceptions.ContainsKey(iYear))
        {
            exceptionDates = dictYearsExceptions[iYear];
        }
        else
        {
            exceptionDates = new List<DateTime>();
            dictYearsExceptions.Add(iYear, exceptionDates);
        }
        exceptionDates.Clear();
        exceptionDates.AddRange(selectedDates);
        SelectedExceptionDates = dictYearsExceptions;
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CalendarGetCachedSelectedDates(int iPlanID, int iYear)
    {
        // Serves each list from the session cache for that year when present, otherwise from the
        // database. This way unsaved edits survive when the user moves between years.
        return PerformWebMethodAction(() =>
        {
            EnsureSelectedDatesForPlan(iPlanID);
            Dictionary<int, List<DateTime>> dictHolidays = SelectedHolidayDates;
            // The holiday and exception lookups are separate, so one list can come from cache
            // while the other comes from the database.
            List<DateTime> holidays = dictHolidays.ContainsKey(iYear)
                ? dictHolidays[iYear]
                : OnCallManager.GetHolidays(iPlanID, iYear).Select(h => h.Holiday).ToList();

            Dictionary<int, List<DateTime>> dictExceptions = SelectedExceptionDates;
            List<DateTime> exceptionDates = dictExceptions.ContainsKey(iYear)
                ? dictExceptions[iYear]
                : OnCallManager.GetExceptionDays(iPlanID, iYear).Select(h => h.ExceptionDay).ToList();

            return new SelectedDates
            {
                Holidays = DateTimeManager.ToDatesString(holidays),
                Exceptions = DateTimeManager.ToDatesString(exceptionDates)
            };
        }, iPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CalendarGetSelectedDates(int iPlanID, int iYear)
    {
        // Always reads from the database, but still calls EnsureSelectedDatesForPlan, so opening
        // another plan discards the cache. A cache for the same plan is left in place.
        PageMethodResult pmResult = PerformWebMethodAction(() =>
        {
            // Get all holidays from DB, like we normally do
            EnsureSelectedDatesForPlan(iPlanID);
            return new SelectedDates
            {
                Holidays = DateTimeManager.ToDatesString(OnCallManager.GetHolidays(iPlanID, iYear).Select(h => h.Holiday).ToList()),
                Exceptions = DateTimeManager.ToDatesString(OnCallManager.GetExceptionDays(iPlanID, iYear).Select(h => h.ExceptionDay).ToList())
            };
        }, iPlanID, PermissionTypes.EditOnCallPlan);

        return pmResult;
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CalendarCacheSelectedDates(int iYear, SelectedDates selectedDates)
    {
        // Takes no plan ID, so the cached dates belong to whichever plan
        // EnsureSelectedDatesForPlan last recorded in the session.
        return PerformWebMethodAction(() =>
        {
            // Store the dates to the session
            SetSelectedHolidayDates(iYear, selectedDates.ListHolidays);
            SetSelectedExceptionDates(iYear, selectedDates.ListExceptions);

            return true;
        }, true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CalendarCancel()
    {
        // Discards unsaved edits for every year. The recorded plan ID stays.
        return PerformWebMethodAction(() =>
        {
            // Clear stored holidays
            SelectedHolidayDates = null;
            SelectedExceptionDates = null;
            return true;
        }, true);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult CalendarSave(int iPlanID, int iYear, SelectedDates selectedDates, DateTime visibleDate)
    {
        // Adds the visible year's dates to the cache and then writes every cached year to the
        // database. For example, if the user cached year A, switched to year B and saved, both A
        // and B are written. The visible year is then reloaded and the caches are cleared.
        return PerformWebMethodAction(() =>
        {
            EnsureSelectedDatesForPlan(iPlanID);

            // Store the dates to the session
            SetSelectedHolidayDates(iYear, selectedDates.ListHolidays);

            // Now process all stored holidays, and save them to the DB
            Dictionary<int, List<DateTime>> dictHolidays = SelectedHolidayDates;
            foreach (int year in dictHolidays.Keys)
            {
                List<DateTime> holidays = dictHolidays[year];
                // Each cached year replaces that year's holidays as a whole; years that were never
                // cached are left untouched.
                OnCallManager.SetHolidays(iPlanID, year, holidays);
            }

            // Get all holidays again, after they were added to the DB
            List<OnCallPlanHolidayInfo> lsHolidays = OnCallManager.GetHolidays(iPlanID, visibleDate.Year);

            // Clear stored holidays
            SelectedHolidayDates = null;

            // Exceptions are cached and saved only after the holiday cache has already been
            // cleared, so the two lists are handled independently.
            SetSelectedExceptionDates(iYear, selectedDates.ListExceptions);

            Dictionary<int, List<DateTime>> dictExceptionDates = SelectedExceptionDates;
            foreach (int year in dictExceptionDates.Keys)
            {
                List<DateTime> exceptions = dictExceptionDates[year];
                OnCallManager.SetExceptionDays(iPlanID, year, exceptions);
            }

            // Get all exception days again, after they were added to the DB
            List<OnCallPlanExceptionDayInfo> excs = OnCallManager.GetExceptionDays(iPlanID, visibleDate.Year);

            // Clear stored exception days
            SelectedExceptionDates = null;
            return new SelectedDates
            {
                Holidays = DateTimeManager.ToDatesString(lsHolidays.Select(d => d.Holiday).ToList()),
                Exceptions = DateTimeManager.ToDatesString(excs.Select(d => d.ExceptionDay).ToList())
            };
        }, iPlanID, PermissionTypes.EditOnCallPlan);
    }

    /// <summary>
    /// Unlike the year overloads, these helpers take a date range.
    /// </summary>
    private static List<DateTime> GetHolidays(int iPlanId, DateTime dtStartDate, DateTime dtEndDate)
    {
        return OnCallManager.GetHolidays(iPlanId, dtStartDate, dtEndDate).Select(h => h.Holiday).ToList();
    }

    private static List<DateTime> GetExceptionDays(int iPlanId, DateTime dtStartDate, DateTime dtEndDate)
    {
        return OnCallManager.GetExceptionDays(iPlanId, dtStartDate, dtEndDate).Select(h => h.ExceptionDay).ToList();
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetHolidaysAndExceptions(int iPlanId, DateTime startDate, DateTime endDate)
    {
        return PerformWebMethodAction(() =>
        {
            List<DateTime> lsHolidays = GetHolidays(iPlanId, startDate, endDate);
            List<DateTime> lsExceptions = GetExceptionDays(iPlanId, startDate, endDate);
            // Fills the string-list properties with ISO yyyy-MM-dd dates instead of the
            // ToDatesString form used by the other calendar methods.
            return new SelectedDates()
            {
                ListStringHolidays = lsHolidays.Select(d => string.Format("{0}", d.ToString("yyyy-MM-dd"))).ToList(),
                ListStringExceptions = lsExceptions.Select(d => string.Format("{0}", d.ToString("yyyy-MM-dd"))).ToList()
            };
        }, iPlanId, PermissionTypes.ViewOnCallPlan, true);
    }

    #endregion


    /// <summary>
    /// Gets a PageMethodResult indicating a conflict when creating or moving a shift.
    /// </summary>
    private static PageMethodResult ShiftConflictError
    {
        get
        {
            // Builds a new instance on each access, with both a title and a description for the
            // client's dialog.
            return new PageMethodResult() { Result = null, Status = "ERROR", StatusDescription = Resources.UserMessages.ERROR_ONCALL_PLAN_DATA_OUTDATED, StatusTitle = Resources.UserMessages.ERROR_ONCALL_PLAN_DATA_OUTDATED_TITLE };
        }
    }

    /// <summary>
    /// A single instance created at type initialization and returned by every method that rejects
    /// past edits.
    /// </summary>
    private static PageMethodResult PastSchedulingError = new PageMethodResult() { Result = null, Status = "ERROR", StatusDescription = Resources.UserMessages.ERROR_ONCALL_PAST_SCHEDULE_IS_READONLY, StatusTitle = Resources.UserMessages.ERROR_ONCALL_PAST_SCHEDULE_IS_READONLY_TITLE };

    /// <summary>
    /// The payload of GetShifts and GetLayeredShifts. PlanOptions keeps its default value in the
    /// layered variant.
    /// </summary>
    [Serializable]
    public class LayeredShiftInfo
    {
        public OnCallShiftInfo[] Shifts { get; set; }
        public List<OnCallRotationInfo> Rotations { get; set; }
        /// <summary>
        /// A ToDatesString result holding one year of plan holidays.
        /// </summary>
        public string Holidays { get; set; }
        public OnCallPlanOptions PlanOptions { get; set; }
    }


    private static PageMethodResult EntityPermissionError
    {
        get
        {
            return new PageMethodResult { Status = "ERROR", Result = null, StatusDescription = Resources.UserMessages.ERROR_ENTITY_PERMISSION };
        }
    }

    private static bool IsShiftInPlan(int nShiftID, int nPlanID)
    {
        // An unknown shift gives null, which never equals a plan ID, so the check fails.
        return OnCallDataManager.GetPlanIdByShift(nShiftID) == nPlanID;
    }

    private static bool IsRotationInPlan(int nRotationID, int nPlanID)
    {
        // A missing rotation gives a null PlanID and therefore false.
        return OnCallManager.GetRotation(nRotationID)?.PlanID == nPlanID;
    }

    private static bool IsStartDateOfModifiedShiftValid(int nPlanID, DateTime dateStart)
    {
        // If past shifts are read-only for the plan, changes are only allowed from today on (in the plan's time zone)
        OnCallPlanInfo plan = OnCallManager.GetPlanById(nPlanID);
        // A plan that can't be found, or one without ReadonlyPastShifts, allows any start date.
        if (plan != null && (plan.Options & OnCallPlanOptions.ReadonlyPastShifts) != 0)
        {
            // Compares with today's date in the plan's time zone. For example, at 22:00 UTC a plan
            // at UTC+3 is already on the next day, so a start on the UTC date is rejected.
            DateTime currentPlanDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, plan.TimeZoneInfo);
            // Only the date part counts: an earlier time of day on the current plan date is still
            // accepted, and dateStart is not converted between zones.
            if (dateStart.Date < currentPlanDate.Date)
            {
                return false;
            }
        }
        return true;
    }


    #endregion

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult GetRotationInfo(int nRotationID)
    {
        // The plan is read from the stored rotation, so an unknown rotation ID gives the
        // permission error.
        int? nPlanId = OnCallManager.GetRotation(nRotationID)?.PlanID;

        return PerformWebMethodAction(() =>
        {
            return OnCallManager.GetRotation(nRotationID);

        }, nPlanId, PermissionTypes.ViewOnCallPlan);
    }
    
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult SetRotationInfo(OnCallRotationInfo rotationInfo)
    {
        // The stored rotation's plan must match the plan claimed in the payload, because that
        // claimed plan is the one whose permission is checked.
        if (IsRotationInPlan(rotationInfo.ID, rotationInfo.PlanID.Value) == false)
        {
            return EntityPermissionError;
        }
        return PerformWebMethodAction(() =>
        {
            return OnCallManager.SaveRotation(rotationInfo);
        }, rotationInfo.PlanID.Value, PermissionTypes.EditOnCallPlan);
    }
    
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult ResizeRotation(int nRotationID, int nPlanID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
    {
        // Resizing and moving a rotation both call MoveRotation with the new range, mirroring the
        // shift endpoints.
        if (IsRotationInPlan(nRotationID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        if (IsStartDateOfModifiedShiftValid(nPlanID, dateStart) == false)
        {
            return PastSchedulingError;
        }
        return PerformWebMethodAction(() =>
        {
            try
            {
                OnCallManager.MoveRotation(nRotationID, dateStart, dateEnd, bOverlap);
                return true;
            }
            catch (ShiftConflictException)
            {
                return ShiftConflictError;
            }
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult MoveRotation(int nRotationID, int nPlanID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
    {
        if (IsRotationInPlan(nRotationID, nPlanID) == false)
        {
            return EntityPermissionError;
        }
        if (IsStartDateOfModifiedShiftValid(nPlanID, dateStart) == false)
        {
            return PastSchedulingError;
        }
        return PerformWebMethodAction(() =>
        {
            try
            {
                OnCallManager.MoveRotation(nRotationID, dateStart, dateEnd, bOverlap);
                return true;
            }
            catch (ShiftConflictException)
            {
                return ShiftConflictError;
            }
        }, nPlanID, PermissionTypes.EditOnCallPlan);
    }

    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    [System.Web.Services.WebMethod(EnableSession = true)]
    public static PageMethodResult DeleteRotation(int nRotationID)
    {
        // As with DeleteShift, the plan comes from the stored rotation, and a missing rotation
        // yields the permission error.
        int? nPlanId = OnCallManager.GetRotation(nRotationID)?.PlanID;

        return PerformWebMethodAction(() =>
        {
            OnCallManager.DeleteRotation(nRotationID);
            return true;
        }, nPlanId, PermissionTypes.EditOnCallPlan);
    }
}
