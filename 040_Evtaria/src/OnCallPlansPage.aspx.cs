/*
 * Lists on-call plan tiles for teams under the tabs MyTeams, PlannedTeams and AllTeams, where the
 * last two appear only for users with system-wide view permission. The chosen tab and that
 * permission flag live in the session, so they last across requests. InitCurrentView rebinds the
 * tiles on every init and again after a tab click. Clicking a tile redirects to the planning page
 * for that team, and the first load shows any message left in the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA;
using Evtaria.Web.UI;
using static Evtaria.Web.UI.TileControl;
using Evtaria.Web.UI.Dashboard;
using Evtaria.Web.UI.Roles;
using Evtaria.Common.Conversion;
using Evtaria.Models.AccessControl;

public partial class OnCallPlansPage : Evtaria.Web.UI.BasePageSlim
{
    #region Init

    private const string CSS_CLASS_NAVIGATION_LINK_NORMAL = "PageNavigation";
    private const string CSS_CLASS_NAVIGATION_LINK_SELECTED = "PageNavigationSelected";

    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return PermissionRequirements.ViewOnCall;
        }
    }

    private enum OnCallPlanView
    {
        MyTeams,
        PlannedTeams,
        AllTeams,
    }

    /// <summary>
    /// Kept in the session, so the tab survives postbacks and later visits in the same session. It
    /// reads null when unset or when the slot holds another type.
    /// </summary>
    private OnCallPlanView? CurrentView
    {
        get
        {
            return Session["OnCallPlans_CurrentView"] as OnCallPlanView?;
        }
        set
        {
            Session["OnCallPlans_CurrentView"] = value;
        }
    }

    /// <summary>
    /// True when the user holds the view permission at system scope, despite the key's name.
    /// </summary>
    private bool ReadAll
    {
        get
        {
            // Set on the first request, and again when the session slot is empty; reading it
            // before that throws because the session slot is null.
            return (bool)Session["OnCallPlans_ReadOwnOnly"];
        }
        set
        {
            Session["OnCallPlans_ReadOwnOnly"] = value;
        }
    }

    public override bool DocumentEdgeModeEnabled
    {
        get
        {
            return true;
        }
    }

    #endregion Init

    #region Events and Miscellaneous Functions
    /// <summary>
    /// Without an identity nothing runs, not even the tile binding. The permission is recomputed on
    /// every first request, so a changed permission takes effect on the next fresh visit.
    /// </summary>
    protected override void OnPageInit(EventArgs e)
    {
        if (MMIdentity == null)
        {
            return;
        }

        if (!IsPostBack || Session["OnCallPlans_ReadOwnOnly"] == null)
        {
            ReadAll = RoleManager.ValidatePermissions(
               MMIdentity.UserInfo,
               new PermissionRequirement
               {
                   Type = PermissionTypes.ViewOnCallPlan,
                   Scope = ScopeTypes.System
               });
        }

        InitCurrentView();
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string message = string.Empty;
            var headerType = PageHeaderInfoType.None;
            // Shows a message once when a session message exists, for example one set by a page
            // that redirected here with an error.
            GetMessageFromSession(ref message, ref headerType);
            if (headerType != PageHeaderInfoType.None && !string.IsNullOrEmpty(message))
            {
                m_header.SetHeader(message, headerType);
                m_header.Visible = true;
                return;
            }
        }

        m_header.Visible = false;
    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }
    #endregion Events and Miscellaenous Functions

    #region OnCallPlanControls
    /// <summary>
    /// The default tab is parsed from an application setting, with MyTeams passed as the fallback.
    /// The Planned and All links and their spacers show only when ReadAll is true. If the user has
    /// no view scope, the list stays empty and the no-items block appears.
    /// </summary>
    protected void InitCurrentView()
    {
        IEnumerable<DashboardTileInfo> oncalls = Enumerable.Empty<DashboardTileInfo>();

        if (CurrentView == null)
        {
            CurrentView = EnumHelper.ParseToEnum(ApplicationSettings.OnCallPageDefaultTab, OnCallPlanView.MyTeams);
        }

        m_linkMyTeams.Visible = true;
        m_lblSpacerPlannedTeams.Visible = m_linkPlannedTeams.Visible = ReadAll;
        m_lblSpacerAllTeams.Visible = m_linkAllTeams.Visible = ReadAll;

        m_linkMyTeams.CssClass = CurrentView == OnCallPlanView.MyTeams ? CSS_CLASS_NAVIGATION_LINK_SELECTED : CSS_CLASS_NAVIGATION_LINK_NORMAL;
        m_linkPlannedTeams.CssClass = CurrentView == OnCallPlanView.PlannedTeams ? CSS_CLASS_NAVIGATION_LINK_SELECTED : CSS_CLASS_NAVIGATION_LINK_NORMAL;
        m_linkAllTeams.CssClass = CurrentView == OnCallPlanView.AllTeams ? CSS_CLASS_NAVIGATION_LINK_SELECTED : CSS_CLASS_NAVIGATION_LINK_NORMAL;

        var scope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.ViewOnCallPlan);

        if (scope != null)
        {
            // When both flags are false, which is the AllTeams tab, the dashboard query filters by
            // neither ownership nor planning.
            var showOwned = CurrentView == OnCallPlanView.MyTeams;
            var showPlannedTeams = CurrentView == OnCallPlanView.PlannedTeams;
            oncalls = DashboardManager.GetOnCallDashboard(MMIdentity.UserInfo, (ScopeTypes)scope, showOwned, showPlannedTeams);
        }

        if (CurrentView != null)
        {
            switch (CurrentView.Value)
            {
                case OnCallPlanView.MyTeams:
                    m_lblNoItems.Text = Resources.StringTable.DASHBOARD_ON_CALL_PLANS_NO_ITEMS_MANAGED;
                    break;

                case OnCallPlanView.PlannedTeams:
                    m_lblNoItems.Text = Resources.StringTable.DASHBOARD_ON_CALL_PLANS_NO_ITEMS_PLANNED;
                    break;
                case OnCallPlanView.AllTeams:
                    m_lblNoItems.Text = Resources.StringTable.DASHBOARD_ON_CALL_PLANS_NO_ITEMS;
                    break;
            }
        }
        else
            m_lblNoItems.Text = Resources.StringTable.DASHBOARD_ON_CALL_PLANS_NO_ITEMS;

        m_repeaterTiles.DataSource = oncalls;
        m_repeaterTiles.DataBind();

        m_divNoItems.Visible = oncalls.Count() == 0;
    }

    /// <summary>
    /// Ignores events that are not tile clicks and negative tile ids. The target URL carries this
    /// page's state id so the planning page can return here.
    /// </summary>
    protected void OnTileClicked(object sender, EventArgs e)
    {
        try
        {
            Logger.LogDebug("ON TILE CLICKED START");
            var message = e as ClickedEventArgs;
            if (message == null)
                return;

            if (message.TileId < 0) return;

            var url = string.Format("~/pages/OnCallPlanning.aspx?teamId={0}&{1}={2}",
                message.TileId,
                Evtaria.Web.UI.BasePageSlim.QUERY_PARAM_REFER_STATE_ID,
                CurrentPageStateId);

            Logger.LogDebugFormat("Redirecting to '{0}'...", url);
            UrlManager.Redirect(url);
        }
        catch (System.Threading.ThreadAbortException)
        {
            return;
        }
        catch (Exception ex)
        {
            Logger.LogErrorFormat("Unexpected error while handling tile click. Exception: {0}", Logger.FormatExceptionLogString(ex));
        }
        finally
        {
            Logger.LogDebug("ON TILE CLICKED END");
        }
    }

    /// <summary>
    /// Senders are matched by reference. An unknown sender leaves the view unchanged, but the tiles
    /// are still rebound.
    /// </summary>
    protected void OnNavigationLinkClicked(object sender, EventArgs e)
    {
        if (sender == m_linkMyTeams)
        {
            CurrentView = OnCallPlanView.MyTeams;
        }
        else if (sender == m_linkPlannedTeams)
        {
            CurrentView = OnCallPlanView.PlannedTeams;
        }
        else if (sender == m_linkAllTeams)
        {
            CurrentView = OnCallPlanView.AllTeams;
        }

        InitCurrentView();
    }

    #endregion
}
