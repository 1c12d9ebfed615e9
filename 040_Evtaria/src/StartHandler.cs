/*
 * Start-up page methods that return configuration read through HomePropertiesManager: the endpoint
 * properties and the system contact address properties. Each public method wraps an internal
 * action in PerformWebMethodAction, and that action returns the properties as Result with the OK
 * status. The class takes read-only session state, and its lifecycle overrides do nothing.
 */
using System;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.SessionState;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Models.PageFrame;

public class StartHandler : BasePageSlim, IRequiresSessionState, IReadOnlySessionState
{
    public const string JS_LOGGING_LEVEL_DEBUG = "DEBUG";
    public const string JS_LOGGING_LEVEL_INFO = "INFO";
    public const string JS_LOGGING_LEVEL_WARN = "WARN";
    public const string JS_LOGGING_LEVEL_ERROR = "ERROR";

    protected override void OnPageInit(EventArgs e) { }

    protected override void OnPageLoad(object sender, EventArgs e) { }

    protected override void OnPagePreRender(EventArgs e) { }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetEndpoints()
    {
        return PerformWebMethodAction(() => { return GetEndpointsAction();}, true);
    }

    internal static PageMethodResult GetEndpointsAction()
    {
        // The two actions differ only in the HomePropertyTypes value they pass to GetProperties.
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = HomePropertiesManager.GetProperties(HomePropertyTypes.Endpoints), StatusDescription = string.Empty };
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetSystemContactAddresses()
    {
        return PerformWebMethodAction(() => { return GetSystemContactAddressesAction(); }, true);
    }

    internal static PageMethodResult GetSystemContactAddressesAction()
    {
        return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK, Result = HomePropertiesManager.GetProperties(HomePropertyTypes.SystemContactAddresses), StatusDescription = string.Empty };
    }
}
