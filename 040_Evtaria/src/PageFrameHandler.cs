/*
 * Page methods behind the page frame that change per-user state: dashboard shortcut pins and their
 * order, the display time zone, the language, closed notifications and the color theme. Most
 * public methods pass an internal action to BasePageSlim's PerformWebMethodAction. That action
 * calls a manager and wraps what it returns in a PageMethodResult with the OK status.
 * SelectDisplayTimeZone does its own lookup and catches its own exceptions instead. The class
 * implements only IRequiresSessionState, so ASP.NET gives these calls writable session state, and
 * the empty lifecycle overrides leave all work to the static methods.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.Script.Services;
using Evtaria.Web.UI.Menu;
using Evtaria.Web;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.DataAccess.EA.Menu;
using EAPortal.Old_App_Code.UI.Managers;
using Evtaria.Web.UI.Dashboard;
using EAPortal.Old_App_Code.SystemStatus;
using Evtaria.Common.Conversion;
using Evtaria.Models.PageFrame;

public class PageFrameHandler : BasePageSlim, IRequiresSessionState
{
    protected override void OnPageInit(EventArgs e) { }

    protected override void OnPageLoad(object sender, EventArgs e) { }

    protected override void OnPagePreRender(EventArgs e) { }
    
    /// <summary>
    /// Pins a menu item to the dashboard shortcuts; the client sends only the item id, and the work
    /// runs inside the PerformWebMethodAction wrapper.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult PinToDashboard(int nMenuUserItemID)
    {
        return PerformWebMethodAction(delegate() { return PinToDashboardAction(nMenuUserItemID); }, true);
    }

    internal static PageMethodResult PinToDashboardAction(int nMenuUserItemID)
    {
        // Result carries whatever MenuManager.AppendToShortcuts returns, unchanged, and Status is
        // OK whenever that call returns.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = MenuManager.AppendToShortcuts(nMenuUserItemID), StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult RemoveFromDashboard(int nMenuUserItemID)
    {
        return PerformWebMethodAction(delegate() { return RemoveFromDashboardAction(nMenuUserItemID); }, true);
    }

    internal static PageMethodResult RemoveFromDashboardAction(int nMenuUserItemID)
    {
        // The reverse of PinToDashboardAction, with the same result shape; Result is what
        // RemoveFromShortcuts returns.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = MenuManager.RemoveFromShortcuts(nMenuUserItemID), StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult MoveToIndex(int nMenuUserItemID, int nOldIndex, int nNewIndex)
    {
        return PerformWebMethodAction(delegate() { return MoveToIndexAction(nMenuUserItemID, nOldIndex, nNewIndex); }, true);
    }

    internal static PageMethodResult MoveToIndexAction(int nMenuUserItemID, int nOldIndex, int nNewIndex)
    {
        // Both the old and the new position are passed through untouched; MenuManager.MoveToIndex
        // performs the reordering and its return value becomes Result.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = MenuManager.MoveToIndex(nMenuUserItemID, nOldIndex, nNewIndex), StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SelectDisplayTimeZone(string strTimeZoneId)
    {
        // This method is not wrapped by PerformWebMethodAction, so the catch below is what turns
        // failures into a result.
        try
        {
            // The id must match one of the server's zone ids exactly: string equality here is
            // ordinal and case-sensitive. A null or unknown id finds nothing.
            var tzi = System.TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(t => t.Id == strTimeZoneId);
            if (tzi == null)
            {
                // An unknown zone is reported as an ERROR result rather than an exception, and
                // Result is left unset.
                return new PageMethodResult() { Status = "ERROR", StatusDescription = $"No timezone with ID '{strTimeZoneId}' found on server." };
            }
            bool bChanged = false;
            // The stored id is compared case-insensitively, so a change in case alone counts as no
            // change. For example, with "utc" stored and tzi.Id "UTC", nothing is written and
            // Result is false.
            if (!string.Equals(tzi.Id, DateTimeManager.SelectedDisplayTimezoneId, StringComparison.OrdinalIgnoreCase))
            {
                DateTimeManager.SelectedDisplayTimezoneId = tzi.Id;
                bChanged = true;
            }

            // Result is true only when the stored display time zone was actually replaced.
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = bChanged };
        }
        catch (Exception ex)
        {
            // Any exception, including one thrown by the SelectedDisplayTimezoneId setter, comes
            // back as an ERROR status carrying its message.
            return new PageMethodResult() { Status = "ERROR", StatusDescription = ex.Message };
        }
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ChangeLanguage(string strLanguage)
    {
        // This call and ChangeColorTheme use the PerformWebMethodAction overload without the
        // second argument.
        return PerformWebMethodAction(delegate() { return OnChangeLanguage(strLanguage); } );
    }

    internal static PageMethodResult OnChangeLanguage(string strLanguage)
    {
        // LanguageDisplayManager applies the language; the result only reports OK.
        LanguageDisplayManager.ChangeLanguage(strLanguage);        
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK };
    }

    // LogJsMessage: BasePageSlim's page method (a second copy here made Mono's page method table
    // refuse every page method of this page: it takes each name once).

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult NotificationClosed(string msgId)
    {
        return PerformWebMethodAction(delegate() { return OnNotificationClosed(msgId); }, true);
    }

    internal static PageMethodResult OnNotificationClosed(string msgId)
    {
        // The message id from the client is handed straight to SystemStatusManager.
        SystemStatusManager.OnNotificationClosed(msgId);
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ChangeColorTheme(string strColorTheme)
    {
        // The theme is stored here, before and outside the PerformWebMethodAction call, after the
        // string is parsed into a ColorThemes value.
        ThemeManager.SetUserColorTheme(EnumHelper.ParseToEnum<ColorThemes>(strColorTheme, ColorThemes.Classic));
        return PerformWebMethodAction(delegate() { return OnChangeColorTheme(strColorTheme); });
    }

    internal static PageMethodResult OnChangeColorTheme(string strLanguage)
    {
        // Only builds the OK result; the theme change has already happened in ChangeColorTheme.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK };
    }
}
