/*
 * Page methods that read per-user page-frame data: page info, the menu, and the tile states for
 * the dashboard or the shortcuts. Each public method passes an internal action to
 * PerformWebMethodAction. That action fetches the data from MenuManager or MenuDataManager and
 * returns it as Result with the OK status. Because the class implements IReadOnlySessionState,
 * ASP.NET gives these calls read-only session access, so any session writes made during them are
 * not kept.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.Script.Services;
using Evtaria.Web.UI.Menu;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Dashboard;
using Evtaria.DataAccess.EA.Menu;

public class PageFrameReadonlyHandler : BasePageSlim, IRequiresSessionState, IReadOnlySessionState
{
    protected override void OnPageInit(EventArgs e) { }

    protected override void OnPageLoad(object sender, EventArgs e) { }

    protected override void OnPagePreRender(EventArgs e) { }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetPageInfo(string strCurrentPage)
    {
        return PerformWebMethodAction(delegate() { return GetPageInfoAction(strCurrentPage); }, false);
    }

    internal static PageMethodResult GetPageInfoAction(string strCurrentPage)
    {
        // Stays null when no user is identified, so the caller then gets an OK status with a null
        // Result.
        InfoPage Page = null;

        var identity = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current;
        
        // An identity whose ID is 0 is treated like no identity at all.
        if(identity != null && identity.ID != 0)
        {
            // A MenuManager is built for each call from the current identity, whereas the
            // tile-state actions below use static MenuManager methods.
            var menuManager = new MenuManager(identity);
            Page = menuManager.GetPage(strCurrentPage);
        }

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = Page, StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetMenu(string strCurrentPage)
    {
        return PerformWebMethodAction(delegate() { return GetMenuAction(strCurrentPage); }, false);
    }

    internal static PageMethodResult GetMenuAction(string strCurrentPage)
    {
        InfoMenu Menu = null;

        var identity = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current;

        // Uses the same identity rule as GetPageInfoAction: no identity, or ID 0, yields an OK
        // status with a null Result.
        if (identity != null && identity.ID != 0)
        {
            var menuManager = new MenuManager(identity);
            Menu = menuManager.GetMenu(strCurrentPage);
        }

        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = Menu, StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetDashboardTileStates(int nMenuUserItemID)
    {
        return PerformWebMethodAction(delegate() { return GetDashboardTileStatesAction(nMenuUserItemID); }, true);
    }

    internal static PageMethodResult GetDashboardTileStatesAction(int nMenuUserItemID)
    {
        // Tile states are fetched for whatever menu item id the client sends.
        var tileStates = MenuManager.GetTileStates(nMenuUserItemID);
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = tileStates, StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetShortcutTileStates()
    {
        return PerformWebMethodAction(delegate() { return GetShortcutTileStatesAction(); }, true);
    }

    internal static PageMethodResult GetShortcutTileStatesAction()
    {
        // Looks up the current user's shortcut menu item and then uses the same GetTileStates path
        // as GetDashboardTileStates with that item's ID, so the client sends no id.
        var shortcutMenu = MenuDataManager.GetShortcutMenuItem(Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo);
        List<DashboardTileInfo> tileState = MenuManager.GetTileStates(shortcutMenu.ID);
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = tileState, StatusDescription = string.Empty };
    }


}
