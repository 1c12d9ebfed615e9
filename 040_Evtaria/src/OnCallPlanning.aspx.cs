using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Common.Conversion;
using Evtaria.Common.Text;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Roles;
using Resources;

public partial class OnCallPlanning : BasePageSlim
{
    #region Inits
    private const string DEFAULT_PARENT_PAGE = "OnCallPlans.aspx";
    protected List<OnCallUserInfo> teamMembers = new List<OnCallUserInfo>();
    const string URL_PARAM_TEAMID = "teamid";
    const int COLOR_STEPS = 5;
    public const string COLOR_AUTO_ROTATION = "rgb(0,99,143)";
    /// <summary>
    /// Only requires the view permission at some positive scope; the check against this particular
    /// team happens in LoadTeam.
    /// </summary>
    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new[]
                       {
                           new Evtaria.Web.UI.Roles.PermissionRequirement
                               {
                                   Type = Evtaria.Models.AccessControl.PermissionTypes.ViewOnCallPlan, 
                                   Scope = RoleManager.ANY_POSITIVE_SCOPE
                               },
                       };
        }
    }

    /// <summary>
    /// True only for an authenticated identity whose user is not a subscription user.
    /// </summary>
    private bool UserHasPermissions
    {
        get
        {
            return MMIdentity != null && MMIdentity.IsAuthenticated && !MMIdentity.UserInfo.IsSubscriptionUser;
        }
    }

    protected string CurrentTeamname
    {
        get
        {
            return CurrentTeamNameValue.Value;
        }

        set
        {
            CurrentTeamNameValue.Value = value;
        }
    }

    protected string CurrentTeamnameToolTip { get; set; }

    /// <summary>
    /// There is no empty check here, unlike CurrentPlanID. LoadTeam fills the field on the first
    /// request, and a value that is not numeric makes Convert.ToInt32 throw.
    /// </summary>
    protected int CurrentTeamID
    {
        get
        {
            return Convert.ToInt32(CurrentTeamIDValue.Value);
        }

        set
        {
            CurrentTeamIDValue.Value = value.ToString();
        }
    }

    protected int CurrentPlanID
    {
        get
        {
            // LoadPlan sets it only when a plan exists, so a team without a plan leaves it unset;
            // an empty field then reads as 0.
            if (string.IsNullOrEmpty(CurrentPlanIDValue.Value))
                return 0;

            return Convert.ToInt32(CurrentPlanIDValue.Value);
        }

        set
        {
            CurrentPlanIDValue.Value = value.ToString();
        }
    }

    /// <summary>
    /// Falls back to the current display time when the client has not posted a date. Otherwise the
    /// posted text is parsed with the current culture.
    /// </summary>
    protected DateTime SelectedDate
    {
        get
        {
            if (string.IsNullOrEmpty(CurrentDateValue.Value))
                return DateTimeManager.GetDisplayNow();
            
            return DateTime.Parse(CurrentDateValue.Value);
        }
    }

    private bool MembersCanPlanStandIns { get; set; }

    public override bool DocumentEdgeModeEnabled
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Builds a comma-separated list of JavaScript Date constructor calls for the plan's holidays
    /// in the selected year, from Jan 1 up to but not including the next Jan 1. The month is
    /// reduced by one because JavaScript months start at zero, so 2024-03-15 becomes "new
    /// Date(2024, 2, 15)". With no holidays the result is an empty string.
    /// </summary>
    public string CurrentHolidaysArrayString
    {
        get
        {
            var holidayList = OnCallManager
                .GetHolidays(CurrentPlanID, new DateTime(SelectedDate.Year, 1, 1), new DateTime(SelectedDate.Year + 1, 1, 1))
                .Select(h => h.Holiday)
                .ToList();

            return string.Join(",", holidayList
                .Select(d => string.Format("new Date({0}, {1}, {2})", d.ToString("yyyy"), (d.Month - 1).ToString(), d.ToString("dd")))
                .ToArray());
        }
    }

    /// <summary>
    /// Same format and year range as CurrentHolidaysArrayString, but built from the plan's
    /// exception days.
    /// </summary>
    public string CurrentExceptionsArrayString
    {
        get
        {
            var exceptionsList = OnCallManager
                .GetExceptionDays(CurrentPlanID, new DateTime(SelectedDate.Year, 1, 1), new DateTime(SelectedDate.Year + 1, 1, 1))
                .Select(h => h.ExceptionDay)
                .ToList();

            return string.Join(",", exceptionsList
                .Select(d => string.Format("new Date({0}, {1}, {2})", d.ToString("yyyy"), (d.Month - 1).ToString(), d.ToString("dd")))
                .ToArray());
        }
    }
    #endregion

    #region Events and Misc Functions
    /// <summary>
    /// Every request first seeds the calendar with today's date; pre-render later replaces this
    /// with stored dates. On the first request, a numeric teamid loads the page and records
    /// "&amp;teamId=N" as the page-state appendix so returning here reopens the same team. A
    /// missing or non-numeric id redirects with a permission error.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {
        var selectedDates = new List<DateTime>();
        selectedDates.Add(DateTimeManager.GetDisplayNow());
        m_calendarMarkHolidays.SelectedHolidayDates = selectedDates;

        if (!IsPostBack)
        {
            SetMetroButtonStyleForIE9();
            int parsedValue;
            if (int.TryParse(Request.QueryString[URL_PARAM_TEAMID], out parsedValue))
            {
                LoadInformation(parsedValue);
                CurrentPageState.GotoPageAppendix = string.Format("&teamId={0}", parsedValue);
            }
            else
            {
                RedirectWithError(UserMessages.ERROR_PAGE_PERMISSIONS);
            }
        }
    }

    /// <summary>
    /// Evaluates data-binding expressions for the page and its controls on every request, postbacks
    /// included.
    /// </summary>
    protected override void OnPageLoad(object sender, EventArgs e)
    {
        DataBind();
    }

    /// <summary>
    /// Runs after postback event handlers, so the calendar shows the holidays and exceptions as
    /// stored at that point for its selected year. The headline links to the team edit page and
    /// passes this page's state id so that page can refer back.
    /// </summary>
    protected override void OnPagePreRender(EventArgs e)
    {
        m_linkHeadline.NavigateUrl = string.Format("~/pages/ServiceTeams.aspx?action=edit&Id={0}&{1}={2}",
            CurrentTeamID,
            Evtaria.Web.UI.BasePageSlim.QUERY_PARAM_REFER_STATE_ID,
            CurrentPageStateId);
        m_linkHeadline.Text = CurrentTeamname;
        m_linkHeadline.ToolTip = CurrentTeamnameToolTip;
        m_lblHeadlineHolidaysDialog.Text = string.Format("{0} {1}", StringTable.ON_CALL_DIALOG_HOLIDAYS_HEADLINE, CurrentTeamname);
        m_lblHeadlineOnCallTimesDialog.Text = string.Format("{0} {1}", StringTable.ONCALL_DIALOG_TIMES_HEADLINE, CurrentTeamname);
        m_lblHeadlineRotationDialog.Text = string.Format("{0} {1}", StringTable.ONCALL_ROTATION_HEADLINE, CurrentTeamname);

        m_calendarMarkHolidays.SelectedHolidayDates = OnCallManager
            .GetHolidays(CurrentPlanID, m_calendarMarkHolidays.SelectedYear)
            .Select(h => h.Holiday)
            .ToList();

        m_calendarMarkHolidays.SelectedExceptionDates = OnCallManager
            .GetExceptionDays(CurrentPlanID, m_calendarMarkHolidays.SelectedYear)
            .Select(h => h.ExceptionDay)
            .ToList();
    }

    /// <summary>
    /// Adds an extra "IE9" CSS class to both month-switch images when the user agent contains
    /// either Trident token.
    /// </summary>
    private void SetMetroButtonStyleForIE9()
    {
        if (Request.UserAgent != null &&
            (Request.UserAgent.IndexOf("Trident/5") > -1 ||    // IE9
            Request.UserAgent.IndexOf("Trident/6") > -1))      // IE10
        {
            SwitchNextMonth.Attributes["class"] += " IE9";
            SwitchPrevMonth.Attributes["class"] += " IE9";
        }
    }

    private void LoadInformation()
    {
        LoadInformation(CurrentTeamID);
    }

    /// <summary>
    /// LoadTeam reads CurrentPlanID and MembersCanPlanStandIns, which LoadPlan sets, so this call
    /// order matters.
    /// </summary>
    private void LoadInformation(int nTeamID)
    {
        LoadPlan(nTeamID);
        LoadTeam(nTeamID);
    }

    /// <summary>
    /// Does nothing for ids of zero or less.
    /// </summary>
    private void LoadTeam(int teamID)
    {
        if (teamID > 0)
        {
            UserInfo user = MMIdentity.UserInfo;

            if (!RoleManager.HasViewOnCallPermissions(user, teamID) &&
                (!MembersCanPlanStandIns || (!ServiceTeamDataManager.IsTeamMember(teamID, user.Id) && !ServiceTeamDataManager.IsTeamManager(teamID, user.Id))))
            {
                RedirectForInsufficientPermissions();
            }

            SetActionVisibility(teamID);

            ServiceTeam team = ServiceTeamDataManager.GetServiceTeam(teamID);

            if (null == team)
            {
                RedirectWithError(UserMessages.ERROR_PAGE_PERMISSIONS);
                return;
            }

            if (null != team.ServiceTeamName)
            {
                CurrentTeamnameToolTip = team.ServiceTeamName;

                // Names longer than 26 characters are cut to 26 for the headline, while the
                // tooltip keeps the full name. The cut is made on the team object itself, before
                // HTML encoding.
                if (team.ServiceTeamName.Length > 26)
                {
                    team.ServiceTeamName = StringHelper.SafeSubstring(team.ServiceTeamName, 0, 26);
                }
            }

            CurrentTeamname = Server.HtmlEncode(team.ServiceTeamName);
            CurrentTeamID = teamID;

            // Uses the team's time zone, or the default display zone when none is set. After this
            // line, GetDisplayNow returns team-local time, which picks the month and year for the
            // member list.
            string displayTimeZone = !string.IsNullOrEmpty(team.TimeZoneID) ?
                team.TimeZoneID :
                DateTimeManager.DEFAULT_TIMEZONE_DISPLAY.Id;

            DateTimeManager.TimeZoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(displayTimeZone);

            DateTime currentDateTime = DateTimeManager.GetDisplayNow().Date;

            teamMembers = OnCallManager.GetTeamMembers(
                user,
                    teamID,
                    CurrentPlanID,
                currentDateTime.Month,
                currentDateTime.Year);

            // Hides auto-rotation when the team has no members to rotate.
            if (teamMembers.Count == 0)
            {
                divAutoRotation.Visible = false;
            }

            TeamMemberRepeater.DataSource = teamMembers;
            TeamMemberRepeater.DataBind();
        }
    }

    /// <summary>
    /// Writes the edit and options permissions as "true"/"false" strings for client script. The
    /// options permission makes the times labels clickable, and without edit permission
    /// auto-rotation is hidden.
    /// </summary>
    private void SetActionVisibility(int teamId)
    {
        bool hasOnCallPermission = RoleManager.HasEditOnCallPermissions(MMIdentity.UserInfo, teamId);
        bool hasOnCallOptionsPermissions = RoleManager.HasEditOnCallOptionsPermissions(MMIdentity.UserInfo, teamId);

        HasPlanningPermissions.Value = hasOnCallPermission.ToString().ToLower();
        HasSettingsPermissions.Value = hasOnCallOptionsPermissions.ToString().ToLower();
        m_linkHeadline.Enabled = RoleManager.HasEditTeamPermissions(MMIdentity.UserInfo, teamId);

        if (hasOnCallOptionsPermissions)
        {
            OnCallTimesValue.CssClass += " Clickable";
            HandoverTimeValue.CssClass += " Clickable";
        }

        if (!hasOnCallPermission)
        {
            divAutoRotation.Visible = false;
        }
    }

    private void LoadPlan(int nTeamID)
    {
        if (nTeamID > 0)
        {
            var plan = OnCallManager.GetPlan(nTeamID, MMIdentity.ID);

            if (null != plan)
            {
                CurrentPlanID = plan.ID;
                SetBasicInformation(plan, nTeamID);

                bool hasStandInsPermission = ((plan.Options & OnCallPlanOptions.MembersCanPlanStandIns) !=
                                              OnCallPlanOptions.None &&
                                              ServiceTeamDataManager.IsTeamMember(nTeamID, MMIdentity.ID));

                HasStandInPlanningPermissions.Value = hasStandInsPermission.ToString().ToLower();
            }
        }
    }

    private void SetBasicInformation(OnCallPlanInfo plan, int nTeamID)
    {
        PlannedUntilValue.Text = plan.PlannedUntil.HasValue ?
            plan.PlannedUntil.Value.ToShortDateString() :
            StringTable.ONCALL_INFO_NOT_PLANNED;

        // A gap is shown only if it falls before the planned-until date. For example, a gap on 10
        // June with planning until 30 June shows 10 June. A gap on or after that date, or a
        // missing date, shows the no-gap text.
        GapsOnValue.Text = plan.FirstGap.HasValue && plan.PlannedUntil.HasValue && plan.FirstGap.Value < plan.PlannedUntil.Value ?
            plan.FirstGap.Value.ToShortDateString() :
            StringTable.ONCALL_INFO_NO_GAP;

        OptionAutosnap.Value = plan.PlanerInfo.IsAutosnapActive.ToString().ToLower();
        // The gap timeframe is read only when notification is active; an empty string tells the
        // client the option is off.
        OptionNotifyOnGap.Value = plan.PlanerInfo.IsNotifyOnGapActive ? plan.PlanerInfo.NotifyGapTimeframe.Value.ToString() : "";
        MembersCanPlanStandIns = (plan.Options & OnCallPlanOptions.MembersCanPlanStandIns) != OnCallPlanOptions.None;
        OptionMembersCanPlanStandIns.Value = MembersCanPlanStandIns.ToString().ToLower();
        OptionReadonlyPastShifts.Value = ((plan.Options & OnCallPlanOptions.ReadonlyPastShifts) != OnCallPlanOptions.None).ToString().ToLower();

        // The all-day flag is tested for all of its bits with ==, while the other options test for
        // any bit against None.
        Is24x7OnCall.Value = ((plan.Options & OnCallPlanOptions.AlldayOnCall) == OnCallPlanOptions.AlldayOnCall).ToString().ToLower();

        // Formats the handover time as two-digit hours and minutes, so 7 h 5 min becomes "07:05".
        HandoverTime.Value = string.Format("{0:D2}:{1:D2}", plan.HandoverTime.Hours, plan.HandoverTime.Minutes);

        ServiceTeam team = ServiceTeamDataManager.GetServiceTeam(nTeamID);
        TimeZoneInfo timezone = team == null ?
            DateTimeManager.DEFAULT_TIMEZONE_DISPLAY :
            team.TimeZoneInfo;

        // The time zone label is worked out for the current UTC instant.
        TimesDialogSubHeadlineTimezone.Text = string.Format(
            StringTable.ONCALL_DIALOG_TIMES_BASED_ON_TIMEZONE,
            DateTimeManager.GetTimeZoneString(timezone, DateTime.UtcNow, true));
    }

    /// <summary>
    /// Null counts as 0. Only exactly 1 takes the singular text, so 0 and 2 both get the plural.
    /// </summary>
    public static string GetUserDescription(int? nNumberShifts)
    {
        nNumberShifts = nNumberShifts ?? 0;
        return string.Format("{0} {1}", nNumberShifts, nNumberShifts == 1 ? StringTable.ONCALL_USER_NUMBER_SHIFTS_ONE : StringTable.ONCALL_USER_NUMBER_SHIFTS);
    }

    /// <summary>
    /// Stores the message in the session for the target page, then redirects.
    /// </summary>
    private void RedirectWithError(string strErrorMessage)
    {
        SaveMessageInSession(strErrorMessage, PageHeaderInfoType.Error);
        RedirectWithoutError();
    }

    /// <summary>
    /// Tries the requesting page first, then the referring page state's URL, then OnCallPlans.aspx.
    /// </summary>
    private void RedirectWithoutError()
    {
        if (UrlManager.IsRequestingPageSet())
        {
            UrlManager.ReturnToRequestingPage(Response);
        }
        else
        {
            var refPage = PageState.GetReferringPageState();

            if (refPage != null)
                UrlManager.Redirect(refPage.GotoPageURL, true);
            else
                UrlManager.Redirect(DEFAULT_PARENT_PAGE, true);
        }
    }
    #endregion

    #region Repeater Events
    /// <summary>
    /// While the footer is bound, Items holds only the data rows, so zero rows shows the
    /// empty-members label.
    /// </summary>
    protected void TeamMemberRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (TeamMemberRepeater.Items.Count < 1 && e.Item.ItemType == ListItemType.Footer)
        {
            ((Label)e.Item.FindControl("EmptyTeamMembers")).Visible = true;
        }
    }
    #endregion
    #region Button Events
    protected void BackButton_Click(object sender, EventArgs e)
    {
        RedirectWithoutError();
    }
    #endregion

    #region UI Support
    /// <summary>
    /// Clearing and re-adding the inline styles makes the header panel visible with its margin.
    /// </summary>
    private void SetHeader(string strMessage, HeaderTypes headerType)
    {
        m_panelHeader.Style.Clear();
        m_panelHeader.Style.Add("display", "block");
        m_panelHeader.Style.Add("margin-bottom", "15px");

        m_header.SetHeader(strMessage, headerType);
    }
    #endregion
    /// <summary>
    /// The first placeholder is empty, so team "Ops" gives " (Ops)". The name is already
    /// HTML-encoded.
    /// </summary>
    public string GetDialogTitleForOnCallTimes()
    {
        return string.Format("{0} ({1})", string.Empty, CurrentTeamname);
    }

    public string GetDialogTitleForHolidays()
    {
        return string.Format("{0} ({1})", string.Empty, CurrentTeamname);
    }

    protected override void UpdateTimeZoneInfo()
    {
        UpdateTimeZoneInfo(true);
    }

    /// <summary>
    /// Gives a single canReassign attribute whose value is its own name.
    /// </summary>
    protected Dictionary<string, string> GetCanReassignShiftAttribute()
    {
        return new Dictionary<string, string> { { "canReassign", "canReassign" } };
    }
}
