/*
 * Code-behind for a page that lists schedules. Page init refuses the request unless license
 * restrictions are loaded and schedules are not disabled, then registers the client action-bar
 * setup. Load may add a New button, and pre-render sends the collected buttons to client script.
 * The static Refresh and Delete web methods go through PerformWebMethodAction with the
 * EditSchedule permission. Both return the list from GetSchedules, which sets each schedule's
 * allowed actions for the current user.
 */
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Script.Services;
using System.Collections.Generic;
using Evtaria.Models;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Schedules;
using Evtaria.Web.UI.License;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Roles;
using Resources;

public partial class pages_SchedulesPage : BasePageSlim
{
    public override bool DocumentEdgeModeEnabled
    {
        get { return true; }
    }

    public override bool HideDefaultHeadline
    {
        get { return false; }
    }

    protected override void OnPageInit(EventArgs e)
    {
        var restrictions = LicenseRestrictions.GetLicenseRestrictions();
        // A null restrictions object is treated the same as a disabled feature, so the page is
        // never rendered without license data.
        if(restrictions == null || restrictions.IsScheduleDisabled)
        {
            throw new System.UnauthorizedAccessException("Multi-Team Schedules not licensed!");
        }

        this.InitActionBar();
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
        if (RoleManager.HasCreateSchedulePermissions(MMIdentity.UserInfo))
        {
            // Passing false appends New to any buttons already collected instead of replacing
            // them.
            this.SetActionBar(ActionBarButtons.New, false);
        }
    }

    protected override void OnPagePreRender(EventArgs e)
    {
        this.UpdateActionBar();
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Refresh()
    {
        // The permission check and result wrapping happen in PerformWebMethodAction, and OnRefresh
        // runs inside it.
        return BasePageSlim.PerformWebMethodAction(OnRefresh, PermissionTypes.EditSchedule, RoleManager.ANY_POSITIVE_SCOPE);
    }

    internal static PageMethodResult OnRefresh()
    {
        UserInfo userInfo = MMIdentity.Current.UserInfo;

        return new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = GetSchedules(userInfo, null),
            StatusDescription = string.Empty
        };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult Delete(int[] scheduleIds)
    {
        return BasePageSlim.PerformWebMethodAction(() => OnDelete(scheduleIds), PermissionTypes.EditSchedule, RoleManager.ANY_POSITIVE_SCOPE);
    }

    internal static PageMethodResult OnDelete(int[] roleIds)
    {
        var userInfo = MMIdentity.Current.UserInfo;

        // A team-scope EditSchedule holder skips the per-schedule check. Anyone else is refused
        // the whole batch if even one id fails, and nothing is deleted. A null array skips the
        // check and goes straight to DeleteSchedules.
        bool isAdministrator = ValidatePermission(PermissionTypes.EditSchedule, ScopeTypes.Team);
        if (!isAdministrator && roleIds != null && roleIds.Any(id => !RoleManager.HasEditSchedulePermissions(userInfo, id)))
            return new PageMethodResult { Status = "ERROR", Result = GetSchedules(userInfo, null), StatusDescription = UserMessages.ERROR_DELETE_SCHEDULES };

        var result = ScheduleManager.DeleteSchedules(roleIds);

        // Every outcome, error or success, returns a freshly loaded list so the client can redraw.
        if (!result)
            return new PageMethodResult { Status = "ERROR", Result = GetSchedules(userInfo, null), StatusDescription = UserMessages.ERROR_DELETE_SCHEDULES };

        return new PageMethodResult
                   {
                       Status = PAGE_METHOD_STATUS_OK,
                       Result = GetSchedules(userInfo, null),
                       StatusDescription = string.Format(UserMessages.OK_DATA_DELETED, UserMessages.ENTITY_TEXT_SCHEDULES)
                   };
    }

    protected List<ActionBarButtons> CurrentButtons { get; set; }

    public enum ActionBarButtons
    {
        New,
        Delete
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        this.SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
    }

    /// <summary>
    /// The list is created lazily. When bHideOtherButtons is true, earlier buttons are cleared
    /// first. Duplicates are not filtered.
    /// </summary>
    private void SetActionBar(IEnumerable<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (this.CurrentButtons == null)
        {
            this.CurrentButtons = new List<ActionBarButtons>();
        }

        if (bHideOtherButtons)
        {
            this.CurrentButtons.Clear();
        }

        this.CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        string actionBarButtons = string.Empty;

        if (this.CurrentButtons != null)
        {
            // For example, CurrentButtons [New] becomes "'New'", so the client receives
            // ";updateActionBar(['New']);". A null list yields an empty array.
            actionBarButtons = string.Join(", ", this.CurrentButtons.Select(s =>
                                           string.Format("'{0}'", s.ToString())).ToArray()
                                          );
        }

        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", actionBarButtons), true);
    }

    public static List<ScheduleData> GetSchedules(UserInfo userInfo, string strSearchText)
    {
        List<ScheduleData> schedules = ScheduleManager.GetSchedules(userInfo, strSearchText);

        // The administrator check is done once rather than per schedule.
        bool isAdministrator = ValidatePermission(PermissionTypes.EditSchedule, ScopeTypes.Team);
        foreach (ScheduleData schedule in schedules)
        {
            if(schedule != null)
            { 
                // AllowedActions is reset to None first, so any flags set by ScheduleManager are
                // dropped. Delete is then granted only by the check below. Null entries are
                // skipped and stay in the list.
                schedule.AllowedActions = ScheduleActions.None;

                if (isAdministrator || RoleManager.HasEditSchedulePermissions(userInfo, schedule.ID))
                {
                    schedule.AllowedActions |= ScheduleActions.Delete;
                }
            }
        }

        return schedules;
    }
}
