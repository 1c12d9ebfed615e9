/*
 * Serves the callout journal page. On first load it shows any message left in session, and the
 * GetCallouts page method returns callout tiles to client script. GetCallouts runs
 * GetCalloutsAction through PerformWebMethodAction. The action finds this page as the current HTTP
 * handler, stores the requested view and page index in session, and turns them into index bounds
 * for CalloutManager.GetInstances. It maps each instance to a CalloutData with icon, color, code,
 * name and a time string, and returns failures as a PageMethodResult with Status "ERROR" rather
 * than an exception.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Callouts;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Roles;
using Resources;

namespace Evtaria.Web.UI
{
  public partial class JournalCalloutsPage : BasePageSlim
  {
    public static readonly int DEFAULT_AUTO_REFRESH_INTERVAL = 10000;

    /// <summary>
    /// Page size behind the index bounds in GetCalloutsAction; changing it shifts which callouts
    /// each page index covers.
    /// </summary>
    private const int DEFAULT_PAGE_SIZE = 100;

    /// <summary>
    /// Defines if the default headline should be used or not. Must be overridden by custom pages that have their own headline.
    /// Note the name for historical reasons, default was to hide it.
    /// </summary>
    public override bool HideDefaultHeadline => false;

    #region session variables

    private const string SESSION_KEY_CURRENT_VIEW = "JOURNAL_CALLOUTS_CURRENT_VIEW";

    public int CurrentView
    {
      // A missing or non-int session entry reads as 0, so a new session starts on view 0 (active
      // callouts only) and page 0.
      get => HttpContext.Current.Session[SESSION_KEY_CURRENT_VIEW] as int? ?? 0;
      set => HttpContext.Current.Session[SESSION_KEY_CURRENT_VIEW] = value;
    }

    private const string SESSION_KEY_CURRENT_PAGE = "JOURNAL_CALLOUTS_CURRENT_PAGE";

    public int CurrentPage
    {
      // Same fallback as CurrentView: an absent or non-int value gives page 0.
      get => HttpContext.Current.Session[SESSION_KEY_CURRENT_PAGE] as int? ?? 0;
      set => HttpContext.Current.Session[SESSION_KEY_CURRENT_PAGE] = value;
    }

    #endregion session variables

    #region BasePage-Overrides

    public override bool DocumentEdgeModeEnabled => true;

    #endregion BasePage-Overrides

    #region features

    /// <summary>
    /// Here you can specify all features that must be available, otherwise the page cannot be loaded at all.
    /// </summary>
    protected override List<string> RequiredComponents => new List<string>
    {
      "EmergencyCallouts"
    };

    #endregion features

    #region initializing

    protected override void OnPageInit(EventArgs e)
    {
      HeadLine = StringTable.CALLOUT_JOURNAL_HEADER;
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        string message = string.Empty;
        PageHeaderInfoType headerInfo = PageHeaderInfoType.None;
        // Both values stay empty and None unless GetMessageFromSession fills them; the header is
        // set only when both a type and a non-empty text came back.
        GetMessageFromSession(ref message, ref headerInfo);
        if ((headerInfo != PageHeaderInfoType.None) && !string.IsNullOrEmpty(message))
        {
          m_header.SetHeader(message, headerInfo);
          var code = @"errorInSession = true;";
          // Sets the client flag errorInSession at startup; the key is the script's hash, so
          // registering the same script twice in one request adds it once.
          ClientScript.RegisterStartupScript(code.GetType(), code.GetHashCode().ToString(), code, addScriptTags: true);
        }
      }
    }

    protected override void OnPagePreRender(EventArgs e)
    {

    }

    #endregion initializing

    #region web methods

    [WebMethod(EnableSession = true)]
    [ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult GetCallouts(int nView, int nPageIndex, bool bCurrentPageOnly, string strSearchString)
    {
      return PerformWebMethodAction(() => GetCalloutsAction(nView, nPageIndex, bCurrentPageOnly, strSearchString), RequirementOperation.Or, PermissionRequirements.ViewCalloutJournal);
    }

    internal static PageMethodResult GetCalloutsAction(int nView, int nPageIndex, bool bCurrentPageOnly, string strSearchString)
    {
      try
      {
        Logger.LogDebug("GET CALLOUTS START");
        Logger.LogDebugFormat("View Index: {0}", nView);
        Logger.LogDebugFormat("Page Index: {0}", nPageIndex);

        // A static page method has no page instance, so the handler serving this request is used
        // to reach the session properties and the identity; any other handler type, or a null
        // identity, ends in the permissions error.
        JournalCalloutsPage pageHandler = HttpContext.Current.Handler as JournalCalloutsPage;
        if (pageHandler == null || pageHandler.MMIdentity == null)
        {
          Logger.LogError("Error while getting callout instance infos. Security context could not be evaluated.");
          return new PageMethodResult { Status = "ERROR", StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS };
        }

        pageHandler.CurrentView = nView;
        pageHandler.CurrentPage = nPageIndex;

        // Only view 0 limits the query to active callouts; every other view value includes the
        // rest.
        bool activeOnly = nView == 0;
        // For page 2 with bCurrentPageOnly the values are 200 and 100 (the page size); without it
        // they are 0 and 300, covering pages 0 to 2 together.
        int? minIndex = bCurrentPageOnly ? nPageIndex * DEFAULT_PAGE_SIZE : 0;
        int? maxIndex = bCurrentPageOnly ? DEFAULT_PAGE_SIZE : (nPageIndex + 1) * DEFAULT_PAGE_SIZE;

        var userInfo = pageHandler.MMIdentity.UserInfo;
        // The read scope comes from the ViewCalloutHistory permission, while the page method
        // itself is gated on ViewCalloutJournal.
        var readScope = RoleManager.GetUserScope(userInfo, PermissionTypes.ViewCalloutHistory);
        
        List<CalloutInstanceInfo> instances = CalloutManager.GetInstances(userInfo, readScope, activeOnly, minIndex, maxIndex, strSearchString);
        // A null list counts as no data: the call still reports OK, with a null Result.
        if (instances == null)
        {
          Logger.LogDebugFormat("No callout instances found.");
          return new PageMethodResult { Status = PAGE_METHOD_STATUS_OK, Result = null };
        }
        Logger.LogDebugFormat("Callout instances returned: {0}", instances.Count);
        List<CalloutData> results = new List<CalloutData>();
        Logger.LogDebug("Creating control HTML...");
        foreach(CalloutInstanceInfo info in instances)
        {
          string timeString = string.Empty;
          if (info.StartedTime.HasValue)
          {
            // The date/time manager is set up lazily, only once an instance with a start time
            // needs formatting.
            if (pageHandler.DateTimeManager == null)
            {
              pageHandler.InitDateTimeManager();
            }
            // Open and Replied callouts show the time elapsed since start, every other status
            // shows the start date and time; instances without StartedTime get an empty
            // description.
            timeString = (info.Status == AlertStatus.Open || info.Status == AlertStatus.Replied) ? pageHandler.DateTimeManager.GetTimespanDisplayString(info.StartedTime.Value) : pageHandler.DateTimeManager.GetDateTimeDisplayString(info.StartedTime.Value);
          }
          results.Add(new CalloutData
          {
            ID = info.Id,
            IconUrl = CalloutManager.GetTileImageByStatus(info.Status),
            Color = CalloutManager.GetTileColorByStatus(info.Status).ToString(),
            Code = info.Code,
            Name = info.Name,
            Description = timeString
          });
        }
        Logger.LogDebugFormat("Returning results...");
        return new PageMethodResult
        {
          Status = PAGE_METHOD_STATUS_OK,
          Result = results
        };
      } 
      catch (Exception ex)
      {
        // Any exception, including those from the manager calls, is logged and reduced to the
        // generic journal error; the finally block still logs the end marker.
        Logger.LogErrorFormat("An unexpected error occurred while getting callout instance infos. Exception: {0}", Logger.FormatExceptionLogString(ex));
        return new PageMethodResult { Status = "ERROR", StatusDescription = UserMessages.ERROR_CALLOUTS_JOURNAL_UNKNOWN };
      } 
      finally
      {
        Logger.LogDebug("GET CALLOUTS END");
      }
    }
    #endregion WEB METHODS
  }
}
