/*
 * Serves a callout instance detail page and its script callbacks. On the first request it reads
 * the instance id from the query string, and the instance is exposed both as JSON through
 * CalloutInstanceJS and through session-enabled page methods. GetCallout checks the user's
 * ViewCalloutHistory scope, loads the instance, groups its alerts into messages, and turns each
 * alert and its per-user replies into the nested Info* classes. Each alert's status text depends
 * on its destination type: broadcast targets get an acknowledged count, escalation targets get the
 * number of users left, and all others get a localized status. The run page methods return the
 * instance's runs, either as a list where only the highest-index run is detailed or as one run on
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;

using Evtaria.Models;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Callouts;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Users;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models.Profiles;

public partial class pages_CalloutDetails : BasePage
{
  protected System.Web.UI.WebControls.Button m_btDummy;

  /// <summary>
  /// Kept in session under a fixed key, so every CalloutDetails page open in the same session reads
  /// and overwrites the same value.
  /// </summary>
  protected string Referrer
  {
    get { return this.Session["CalloutDetails.Referrer"] as string; }
    set { this.Session["CalloutDetails.Referrer"] = value; }
  }

  protected string ReferrerQuery
  {
    get { return this.Session["CalloutDetails.ReferrerQuery"] as string; }
    set { this.Session["CalloutDetails.ReferrerQuery"] = value; }
  }

  public override Boolean DocumentEdgeModeEnabled
  {
    get
    {
      return true;
    }
  }

  /// <summary>
  /// The page needs the EmergencyCallouts component to be available.
  /// </summary>
  protected override List<string> RequiredComponents
  {
    get
    {
      return new List<string> { "EmergencyCallouts" };
    }
  }

  /// <summary>
  /// Any positive scope of ViewCalloutHistory is enough to open the page; GetCallout re-checks the
  /// scope before returning data.
  /// </summary>
  protected override PermissionRequirement[] RequiredPermissions
  {
    get
    {
      return new PermissionRequirement[]
      {
        new PermissionRequirement
        {
          Type = PermissionTypes.ViewCalloutHistory,
          Scope = RoleManager.ANY_POSITIVE_SCOPE
        }
      };
    }
  }

  /// <summary>
  /// Each read calls GetCallout again and queries the instance anew. If the user lacks scope or the
  /// id is unknown, GetCallout returns null and the serializer writes null.
  /// </summary>
  public string CalloutInstanceJS
  {
    get
    {
      InfoCalloutInstance instance = GetCallout(MMIdentity, CurrentID, DateTimeManager);
      return new JavaScriptSerializer().Serialize(instance);
    }
  }

  private const String DEFAULT_PARENT_PAGE = "JournalCallouts.aspx";

  /// <summary>
  /// The id is parsed only on the first request. On postbacks this method leaves CurrentID
  /// unchanged.
  /// </summary>
  protected override void OnInit(EventArgs e)
  {
    base.OnInit(e);

    if (!IsPostBack)
    {
      int nId;

      // A missing or non-integer id, such as "abc", fails TryParse and sends the user away with
      // the permissions error message.
      if (int.TryParse(Request.QueryString["id"], out nId))
      {
        this.CurrentID = nId;
      }
      else
        RedirectWithError(Resources.UserMessages.ERROR_PAGE_PERMISSIONS);
    }
  }
  
  /// <summary>
  /// The message is saved in session before the redirect so that the target page can show it. The
  /// target is the referring page's URL if a referring page state exists, otherwise
  /// JournalCallouts.aspx.
  /// </summary>
  private void RedirectWithError(String strErrorMessage)
  {
    SaveMessageInSession(strErrorMessage, PageHeaderInfoType.Error);
    
    PageState psReferrer = PageState.GetReferringPageState();
    
    if (psReferrer != null)
    {
      UrlManager.Redirect(psReferrer.GotoPageURL, true);
    }
    else
    {
      UrlManager.Redirect(DEFAULT_PARENT_PAGE, true);
    }
  }
  
  /// <summary>
  /// Run, Destination, Person and Channel describe a tree: a run holds destinations, each
  /// destination holds persons and channels, and each person holds channels.
  /// </summary>
  public class Run
  {
    public int Index { get; set; }
    public List<Destination> Destinations { get; set; }
  }

  public class CalloutDetailItem
  {
    public string Name { get; set; }
    public string TypeCssClass { get; set; }
    public string NotificationMethod { get; set; }
    public string NotificationMethodCssClass { get; set; }
    public string State { get; set; }
    public string StateCssClass { get; set; }
    public string Time { get; set; }
  }

  public class Destination : CalloutDetailItem
  {
    public List<Person> Persons { get; set; }
    public List<Channel> Channels { get; set; }
  }

  public class Person : CalloutDetailItem
  {
    public List<Channel> Channels { get; set; }

    /// <summary>
    /// TypeCssClass is preset so every Person carries the "person" class without the caller setting
    /// it.
    /// </summary>
    public Person()
    {
      this.TypeCssClass = "person";
    }
  }

  public class Channel : CalloutDetailItem
  {
    public string ErrorMessage { get; set; }

    /// <summary>
    /// TypeCssClass is preset to "channel" for the same reason as in Person.
    /// </summary>
    public Channel()
    {
      this.TypeCssClass = "channel";
    }
  }

  /// <summary>
  /// StartedTime is the formatted display string and StartedTimeDate is the raw value. ActiveSince
  /// is filled only when the instance has a start time.
  /// </summary>
  public class InfoCalloutInstance
  {
    public int? CalloutId { get; set; }
    public string Code { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public Entity StartedBy { get; set; }
    public string StartedTime { get; set; }
    public DateTime? StartedTimeDate { get; set; }
    public DateTime CurrentTime { get; set; }
    public string ActiveSince { get; set; }
    public AlertStatus Status { get; set; }
    public string StatusDescription { get; set; }
    public DateTime? Timeout { get; set; }
    public List<InfoCalloutMessage> Messages { get; set; }
  }

  public class InfoCalloutMessage
  {
    public int GroupId { get; set; }
    public int TextId { get; set; }
    public string CreationTime { get; set; }
    public string Message { get; set; }
    public AlertSeverities Severity { get; set; }
    public List<InfoCalloutAlert> Alerts { get; set; }
  }

  public class InfoCalloutAlert
  {
    public Entity AcceptedBy { get; set; }
    public DateTime? AcceptedTime { get; set; }
    public Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes? AlertingTimes { get; set; }
    public DateTime? ClosingTime { get; set; }
    public Entity Destination { get; set; }
    public AlertTypes DestinationType { get; set; }
    public int Id { get; set; }
    public int Priority { get; set; }
    public AlertStatus Status { get; set; }
    public string StatusDescription { get; set; }
    public DateTime? Timeout { get; set; }
    public List<InfoCalloutNotification> Notifications { get; set; }
    public bool ShowStatusInformation { get; set; }
    public string StatusInformation { get; set; }
    public string TileColor { get; set; }
  }

  public class InfoCalloutNotification
  {
    public int Id { get; set; }
    public int? MessageIndex { get; set; }
    public string ReplyText { get; set; }
    public Entity Destination { get; set; }
    public string UserStatusColor { get; set; }
    public string UserRoleImageUrl { get; set; }
    public string ReplyTime { get; set; }
  }

  /// <summary>
  /// The call is wrapped in PerformWebMethodAction, and EnableSession makes the session available
  /// to the identity and scope lookups.
  /// </summary>
  [WebMethod(EnableSession = true)]
  [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
  public static PageMethodResult GetInstanceRunsBasicInfos(int instanceId, string filter)
  {
    return FundamentalBasePage.PerformWebMethodAction(delegate
    {
      return GetInstanceRunsBasicInfosAction(instanceId, filter);
    }, true);
  }

  /// <summary>
  /// The scope is taken from ViewCalloutHistory for the current user. The filter turns on
  /// failed-only mode only for the exact, case-sensitive string "failed"; null or "Failed" leaves
  /// it off.
  /// </summary>
  internal static PageMethodResult GetInstanceRunsBasicInfosAction(int instanceId, string filter)
  {
    UserInfo userInfo = MMIdentity.Current?.UserInfo;
    ScopeTypes scope = RoleManager.GetUserScope(userInfo, PermissionTypes.ViewCalloutHistory);
    bool showFailedRunsOnly = string.Equals(filter, "failed");
    // Runs are sorted by Index in descending order, so the run with the highest Index comes first.
    List<CalloutInstanceRun> instanceRuns = CalloutManager.GetInstanceRunsBasicInfos(userInfo, scope, instanceId, false).OrderByDescending(r => r.Index).ToList<CalloutInstanceRun>();

    // Only the first run is replaced by its full details, and only that run has the failed-only
    // filter applied. All other runs stay as basic infos until GetInstanceRunDetails is called for
    // them. Runs [3,2,1] give details for 3 only.
    if (instanceRuns.Any())
    {
      CalloutInstanceRun firstRun = instanceRuns[0];
      // The first run's UpdateIndex and RetryIndex are passed on, so the details match that run's
      // update and retry.
      instanceRuns[0] = CalloutManager.GetInstanceRunDetails(userInfo, scope, instanceId, firstRun.Index, showFailedRunsOnly, firstRun.UpdateIndex, firstRun.RetryIndex);
    }

    return new PageMethodResult(PageMethodStatusTypes.OK, null, null, instanceRuns);
  }

  [WebMethod(EnableSession = true)]
  [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
  public static PageMethodResult GetInstanceRunDetails(int instanceId, string filter, int index, int updateIndex, int retryIndex)
  {
    return FundamentalBasePage.PerformWebMethodAction(delegate
    {
      return GetInstanceRunDetailsAction(instanceId, filter, index, updateIndex, retryIndex);
    }, true);
  }

  /// <summary>
  /// This uses the same scope and filter rules as GetInstanceRunsBasicInfosAction but loads the
  /// single run selected by index, updateIndex and retryIndex.
  /// </summary>
  internal static PageMethodResult GetInstanceRunDetailsAction(int instanceId, string filter, int index, int updateIndex, int retryIndex)
  {
    UserInfo userInfo = MMIdentity.Current?.UserInfo;
    ScopeTypes scope = RoleManager.GetUserScope(userInfo, PermissionTypes.ViewCalloutHistory);
    bool showFailedRunsOnly = string.Equals(filter, "failed");
    CalloutInstanceRun run = CalloutManager.GetInstanceRunDetails(userInfo, scope, instanceId, index, showFailedRunsOnly, updateIndex, retryIndex);

    return new PageMethodResult(PageMethodStatusTypes.OK, null, null, run);
  }

  [WebMethod(EnableSession = true)]
  [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
  public static PageMethodResult GetActiveTimeFormatted(string strStartedTime)
  {
    // The "&nbsp;" placeholder is returned when the input is empty or when the current handler is
    // not a pages_CalloutDetails instance.
    return FundamentalBasePage.PerformWebMethodAction(delegate
    {
      if (!string.IsNullOrEmpty(strStartedTime))
      {
        pages_CalloutDetails page = HttpContext.Current.Handler as pages_CalloutDetails;
        if (page != null)
        {
          // The string is parsed with Convert.ToDateTime, which uses the current culture's date
          // format.
          DateTime dtStarted = Convert.ToDateTime(strStartedTime);
          
          // The page's DateTimeManager is created on first use, so the display string is formatted
          // with it.
          if (page.DateTimeManager == null)
          {
            page.InitDateTimeManager();
          }
          return page.DateTimeManager.GetTimespanDisplayString(dtStarted, true);
        }
      }
      return "&nbsp;";
    }, true);
  }

  /// <summary>
  /// Callback for the web page
  /// </summary>
  [WebMethod(EnableSession = true)]
  [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
  public static PageMethodResult GetCalloutInstance(int nId)
  {
    // A static method has no page instance, so a DateTimeManager is built for the current user to
    // format times for that user.
    return FundamentalBasePage.PerformWebMethodAction(delegate
    {
      MMIdentity user = MMIdentity.Current;

      return new PageMethodResult(PageMethodStatusTypes.OK, null, null, GetCallout(MMIdentity.Current, nId, DateTimeManager.CreateForUser(user)));
    }, true);
  }

  /// <summary>
  /// Returns null when the user has no positive ViewCalloutHistory scope or when no instance with
  /// that id is visible within the scope. Callers pass that null on unchanged.
  /// </summary>
  private static InfoCalloutInstance GetCallout(MMIdentity user, int nCalloutInstanceId, DateTimeManager dateTimeManager)
  {
    ScopeTypes? scope = RoleManager.GetPermissionScope(user.UserInfo, PermissionTypes.ViewCalloutHistory);

    if (!RoleManager.HasPositiveScope(scope))
    {
      return null;
    }

    CalloutInstanceInfo calloutInstance = CalloutManager.GetInstanceById(user.UserInfo, scope.Value, nCalloutInstanceId);

    if (calloutInstance == null)
    {
      return null;
    }

    // StartedTime starts as null and is set below only when the instance has a start time.
    // CurrentTime is taken from the date-time manager's display clock.
    InfoCalloutInstance info = new InfoCalloutInstance
    {
      CalloutId = calloutInstance.CalloutId,
      Code = calloutInstance.Code,
      Id = calloutInstance.Id,
      Name = calloutInstance.Name,
      StartedTime = null,
      Status = calloutInstance.Status,
      StatusDescription = calloutInstance.StatusDescription,
      Timeout = calloutInstance.Timeout,
      Messages = new List<InfoCalloutMessage>(),
      StartedTimeDate = calloutInstance.StartedTime,
      CurrentTime = dateTimeManager.GetDisplayNow()
    };

    if (calloutInstance.StartedTime.HasValue)
    {
      info.StartedTime = dateTimeManager.GetDateTimeDisplayString(calloutInstance.StartedTime.Value);
      info.ActiveSince = dateTimeManager.GetTimespanDisplayStringPos(calloutInstance.StartedTime.Value, true, true);
    }
    info.StartedBy = UserManager.GetUserEntity(calloutInstance.StartedBy, 42);

    // Alerts are grouped by GroupId and TextId together, so each pair becomes one message. Groups
    // are ordered by GroupId descending, then TextId ascending; keys (1,5),(2,3),(2,1) come out as
    // (2,1),(2,3),(1,5).
    var groupedAlerts = calloutInstance.CalloutAlerts
        .GroupBy((CalloutAlertInfo a) => new { a.GroupId, a.TextId })
        .OrderByDescending(g => g.Key.GroupId)
        .ThenBy(g => g.Key.TextId);

    foreach (var group in groupedAlerts)
    {
      // Alerts are sorted by destination name. The message's creation time, text and severity are
      // then taken from the alphabetically first alert in the group.
      List<CalloutAlertInfo> alerts = group.OrderBy((CalloutAlertInfo a) => a.DestinationName).ToList<CalloutAlertInfo>();

      if (alerts.Count > 0)
      {
        // The message is added before its alerts are filtered, so a message stays in the list even
        // when none of its alerts has a resolvable destination.
        InfoCalloutMessage message = new InfoCalloutMessage
        {
          TextId = group.Key.TextId,
          GroupId = group.Key.GroupId,
          CreationTime = dateTimeManager.GetDateTimeDisplayString(alerts[0].CreationTime),
          Message = alerts[0].Message,
          Severity = alerts[0].Severity,
          Alerts = new List<InfoCalloutAlert>()
        };
        info.Messages.Add(message);

        foreach (CalloutAlertInfo alert in alerts)
        {
          InfoCalloutAlert infoAlert = new InfoCalloutAlert
          {
            AcceptedBy = UserManager.GetUserEntity(alert.AcceptedByID, 42),
            AcceptedTime = alert.AcceptedTime,
            AlertingTimes = alert.AlertingTimes,
            ClosingTime = alert.ClosingTime,
            Destination = EntityManager.GetEntity(alert.DestinationType, alert.DestinationId, 42),
            DestinationType = alert.DestinationType,
            Id = alert.Id,
            Priority = alert.Priority,
            Status = alert.Status,
            Timeout = alert.Timeout,
            StatusDescription = GetStatusDescription(alert),
            Notifications = new List<InfoCalloutNotification>()
          };

          // An alert is kept only when its destination entity resolves. Alerts whose destination
          // lookup returns null get no tile and no notifications.
          if (infoAlert.Destination != null)
          {
            message.Alerts.Add(infoAlert);

            infoAlert.ShowStatusInformation = false;
            // The tile color depends only on the alert's status.
            infoAlert.TileColor = CalloutManager.GetTileColorByStatus(alert.Status).ToString();
            

            List<CalloutAlertMessageInfo> userMessages = CalloutMessageManager.MergeUserMessages(alert);


            // Replies are sorted by destination name except for OnDutyUser and StandbyUser alerts.
            // Those keep the order returned by MergeUserMessages, and so does any alert whose
            // AlertMessages is null.
            if (alert.DestinationType != AlertTypes.StandbyUser && alert.DestinationType != AlertTypes.OnDutyUser && alert.AlertMessages != null)
            {
                userMessages.Sort(delegate (CalloutAlertMessageInfo x, CalloutAlertMessageInfo y)
                {
                    return x.DestinationName.CompareTo(y.DestinationName);
                }
                );
            }

            foreach (CalloutAlertMessageInfo message2 in userMessages)
            {
              InfoCalloutNotification notification = new InfoCalloutNotification
              {
                UserStatusColor = CalloutMessageManager.GetUserStatusColor(alert, message2),
                UserRoleImageUrl = CalloutMessageManager.GetUserRoleImage(message2.DestinationRole, message2.DestinationId),
                ReplyTime = CalloutMessageManager.GetFormatedTime(dateTimeManager, message2.ReplyTime),
                Id = message2.Id,
                MessageIndex = message2.MessageIndex,
                ReplyText = message2.ReplyText
              };
              notification.Destination = UserManager.GetUserEntity(message2.DestinationId, 42) ?? new Entity()
                  {
                      ID = message2.DestinationId,
                      DisplayName = message2.DestinationName,
                      Name = message2.DestinationName
                  };

              infoAlert.Notifications.Add(notification);
            }
          }
        }
      }
    }

    return info;
  }

  /// <summary>
  /// Chooses the status text by destination type. Groups, roles and on-duty groups get an
  /// acknowledged count, on-duty and standby users get an escalation remainder, and all other types
  /// get the localized alert status.
  /// </summary>
  public static string GetStatusDescription(CalloutAlertInfo alertInfo)
  {
    AlertTypes type = alertInfo.DestinationType;

    switch (type)
    {
      case AlertTypes.UserGroup:
      case AlertTypes.UserRole:
      case AlertTypes.OnDutyGroup:
        return GetBroadcastStatusDescription(alertInfo);

      case AlertTypes.OnDutyUser:
      case AlertTypes.StandbyUser:
        return GetEscalationStatusDescription(alertInfo);

      case AlertTypes.User:
        return GetLocalizedAlertStatusDescription(alertInfo.Status);

      case AlertTypes.Social:
        return GetLocalizedAlertStatusDescription(alertInfo.Status);

      default:
        return GetLocalizedAlertStatusDescription(alertInfo.Status);
    }
  }

  /// <summary>
  /// When an alert is accepted or acknowledged by a device, the accepting user's name is shown if
  /// it is set, otherwise the localized status. Open and timed-out alerts show how many distinct
  /// users remain after the current one.
  /// </summary>
  private static string GetEscalationStatusDescription(CalloutAlertInfo alertInfo)
  {
    switch (alertInfo.Status)
    {
      case AlertStatus.Accepted:
      case AlertStatus.DeviceAcknowledgement:
        if (!string.IsNullOrEmpty(alertInfo.AcceptedBy))
        {
          return alertInfo.AcceptedBy;
        }
        return GetLocalizedAlertStatusDescription(alertInfo.Status);

      case AlertStatus.Open:
      case AlertStatus.TimedOut:
        // The distinct destination names, in first-seen order, form the escalation sequence.
        List<string> users = alertInfo.AlertMessages.Select(message => message.DestinationName).Distinct().ToList();
        // The current user is the first reply that is Open or Forwarded, or NotAccepted when the
        // alert's Priority is 2.
        string timedOutUser = alertInfo.AlertMessages.Where(message => message.Status == Constants.TicketMessageStatus.Open || message.Status == Constants.TicketMessageStatus.Forwarded || (message.Status == Constants.TicketMessageStatus.NotAccepted && alertInfo.Priority == 2)).Select(message => message.DestinationName).FirstOrDefault();
        // With users [A,B,C] and current user B, the index is 1 and 3-(1+1)=1 user remains. If no
        // reply matches, the current user is null, IndexOf returns -1, and all 3 users count as
        // remaining.
        int index = users.IndexOf(timedOutUser);
        return string.Format(Resources.StringTable.CALLOUT_INSTANCE_ALERT_ESCALATION_REMAINING, users.Count - (index + 1));

      default:
        return GetLocalizedAlertStatusDescription(alertInfo.Status);
    }
  }

  /// <summary>
  /// Counts the distinct destination names that have at least one Acknowledged reply, or a
  /// NotAccepted reply when Priority is not 2. Replies A:Acknowledged, A:Open and B:Open give 1 of
  /// 2.
  /// </summary>
  private static string GetBroadcastStatusDescription(CalloutAlertInfo alertInfo)
  {
    List<string> users = alertInfo.AlertMessages.Select(message => message.DestinationName).Distinct().ToList();

    int iAckCount = 0;

    foreach (string user in users)
    {
      if (alertInfo.AlertMessages.Any(m => m.DestinationName.Equals(user) && (m.Status == Constants.TicketMessageStatus.Acknowledged || (m.Status == Constants.TicketMessageStatus.NotAccepted && alertInfo.Priority != 2))))
      {
        iAckCount++;
      }
    }

    return string.Format(Resources.StringTable.CALLOUT_INSTANCE_ALERT_BROADCAST_ACKNOWLEDGED, iAckCount, users.Count);
  }

  /// <summary>
  /// This uses the same counting as the broadcast text, but the format receives the total first and
  /// the acknowledged count second.
  /// </summary>
  private static string GetFeedStatusInformation(CalloutAlertInfo alertInfo)
  {
    List<string> users = alertInfo.AlertMessages.Select(message => message.DestinationName).Distinct().ToList();

    int iAckCount = 0;

    foreach (string user in users)
    {
      if (alertInfo.AlertMessages.Any(m => m.DestinationName.Equals(user) && (m.Status == Constants.TicketMessageStatus.Acknowledged || (m.Status == Constants.TicketMessageStatus.NotAccepted && alertInfo.Priority != 2))))
      {
        iAckCount++;
      }
    }

    return string.Format(Resources.StringTable.CALLOUT_INSTANCE_ALERT_FEED_DELIVER_INFO, users.Count, iAckCount);
  }

  /// <summary>
  /// The text comes from the ticket converter's string table, so it follows that table's
  /// localization.
  /// </summary>
  private static string GetLocalizedAlertStatusDescription(AlertStatus alertStatus)
  {
    TicketConverter converter = new TicketConverter();
    return converter.GetAlertStatusFromStringTable(alertStatus);
  }
}
