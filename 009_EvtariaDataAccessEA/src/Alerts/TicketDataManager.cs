/*
 * Reads and updates alert records, here stored in the MMTICKETS table, through a LINQ to SQL data
 * context. Most public methods either open a context with GetDataContext or hand a lambda to
 * ExecuteNonTableLocking. They then build a scoped query through GetAlertInfoBase or
 * GetAlertsQuery, using the caller's scope, user and global-admin flag, and narrow it to one alert
 * or group it into counts. Single-alert reads can attach further detail groups (general,
 * notifications or responses, destinations, originating event) to an AlertDetails object. Edits
 * made on queried entities reach the database only when the caller calls SubmitChanges. The
 * remaining methods turn time-bucketed counts into a 24-hour line graph and parse dates typed into
 * a search box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using System.Data.Linq.SqlClient;
using System.Data.Linq;
using System.Globalization;
using Evtaria.Models.Alerts;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Models.Events;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models.Reports;
using Evtaria.Models;
using System.Drawing;
using Evtaria.DataAccess.EA.OnCall;

namespace Evtaria.DataAccess.EA.Alerts
{
    public partial class TicketDataManager : BaseDataManager
    {
        public static void UpgradeAlerts(int iCommandTimeout)
        {
            // Only the command timeout is changed before the stored procedure runs; it does all of
            // the upgrade work on the server.
            using(MMEADataContext context = GetDataContext())
            {
                context.CommandTimeout = iCommandTimeout;
                context.sp_UpgradeTicketsAndNotifications();
            }
        }

        public static void RemoveFromOverdue(int nAlertId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The private overload issues its UPDATE straight away, so SubmitChanges here has
                // no pending entity changes from it.
                RemoveFromOverdue(context, nAlertId);
                context.SubmitChanges();
            }
        }

        public static void RemoveFromOverdue(int[] alerts)
        {
            using(MMEADataContext context = GetDataContext())
            {
                // Each id goes through the single-id public overload.
                foreach (int nAlertId in alerts)
                    RemoveFromOverdue(nAlertId);

                context.SubmitChanges();
            }
        }

        private static void RemoveFromOverdue(MMEADataContext context, int nAlertId)
        {
            // ExecuteCommand turns {0} and {1} into SQL parameters and runs at once. The bitwise
            // OR sets the lowest bit of OPTIONS and keeps every other bit as it was, so running it
            // again on the same row changes nothing.
            context.ExecuteCommand(@"UPDATE MMTICKETS SET OPTIONS = Options | {0} WHERE ID = {1} ", 1, nAlertId);
        }

        public static void ChangeSeverity(UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, byte nSeverity)
        {
            using (MMEADataContext context = GetDataContext())
            {
                ChangeSeverityInContext(context, userInfo, scope, isGSA, nAlertId, nSeverity);
                context.SubmitChanges();
            }
        }

        public static void ChangeSeverities(UserInfo userInfo, ScopeTypes scope, bool isGSA, int[] alertIds, byte nSeverity)
        {
            using(MMEADataContext context = GetDataContext())
            {
                // All severity edits share one context, so the single SubmitChanges below writes
                // them together.
                foreach (int nAlertId in alertIds)
                    ChangeSeverityInContext(context, userInfo, scope, isGSA, nAlertId, nSeverity);

                context.SubmitChanges();
            }
        }

        private static void ChangeSeverityInContext(MMEADataContext context, UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, byte nSeverity)
        {
            // The lookup goes through the caller's scoped alert query, so an alert outside the
            // user's scope is not found.
            AlertDetail ticket = GetAlertsQuery(context, userInfo, scope, isGSA).FirstOrDefault(alertQuery => alertQuery.ID == nAlertId);

            // A missing or out-of-scope id is skipped without an error, so a batch with some
            // unknown ids still updates the rest.
            if (ticket == null)
                return;

            // Only the tracked entity changes here; the caller's SubmitChanges writes the new
            // severity.
            ticket.Severity = nSeverity;
        }

        public static Alert GetAlert(UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId)
        {
            return ExecuteNonTableLocking<Alert>(30, (context) => GetAlert(context, userInfo, scope, isGSA, nAlertId, null));
        }

        public static Alert GetAlert(UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, DateTimeOffset? lastModified)
        {
            return ExecuteNonTableLocking<Alert>(30, (context) => GetAlert(context, userInfo, scope, isGSA, nAlertId, lastModified));
        }

        internal static Alert GetAlert(MMEADataContext context, UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, DateTimeOffset? lastModified)
        {
            // Profile infos are always loaded on this path, unlike the user-less overload, where a
            // flag decides.
            var parameters = new GetAlertsParameters(scope, userInfo, isGSA) { LoadProfileInfos = true, LastModified = lastModified };
            var query = GetAlertInfoBase(context, parameters).Where(a => a.ID == nAlertId);
            var alertQuery = GetAlertQueryDetails(context, query, false);
            // Returns null when no alert with this id passes the scope and parameter filters.
            return alertQuery.FirstOrDefault();
        }

        public static Alert GetAlert(int alertId, AlertsLoadWith loadWith = AlertsLoadWith.None, EntityFilter entityTenantFilter = null)
        {
            // There is no user and the call runs with global-admin rights over every alert; a
            // filter narrows them to the alerts of its entity.
            var scope = ScopeTypes.System;
            var getParams = new GetAlertsParameters(scope, null, true)
            {
                EntityFilter = entityTenantFilter,
                LoadProfileInfos = loadWith.HasFlag(AlertsLoadWith.ProfileInfos)
            };
            return ExecuteNonTableLocking(30, (context) =>
            {
                var query = GetAlertInfoBase(context, getParams).Where(a => a.ID == alertId);
                var alertQuery = GetAlertQueryDetails(context, query, false);
                var alert = alertQuery.FirstOrDefault();
                if (alert != null)
                {
                    var alertDetails = new AlertDetails();
                    alert.Details = alertDetails;

                    if (loadWith.HasFlag(AlertsLoadWith.GeneralDetails))
                        LoadAlertDetails_General(context, alert, alertDetails, null);

                    if (loadWith.HasFlag(AlertsLoadWith.UserNotifications))
                        LoadAlertDetails_UserNotifications(context, alert, alertDetails);
                    else if (loadWith.HasFlag(AlertsLoadWith.AlertResponses))
                        LoadAlertDetails_Responses(context, alert, alert.Details);

                    if (loadWith.HasFlag(AlertsLoadWith.AlertDestinations))
                        LoadAlertDetails_AlertDestinations(context, alert, alertDetails, null);

                    if (loadWith.HasFlag(AlertsLoadWith.EventDetails))
                        LoadAlertDetails_EventDetails(context, alert, alertDetails);
                }
                return alert;
            });
        }

        public static int? GetAlertPolicyID(int nAlertId)
        {
            using(MMEADataContext context = GetDataContext())
            {
                // Returns null both when no alert has this id, since FirstOrDefault on a nullable
                // int yields null, and when the alert's PolicyID is null.
                return (from alertDetails in context.AlertDetails
                        where alertDetails.ID == nAlertId
                        select alertDetails.PolicyID
                ).FirstOrDefault();
            }         
        }

        public static Alert GetAlertDetails(UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId)
        {
            return GetAlertDetails(userInfo, scope, isGSA, nAlertId, null);
        }

        public static Alert GetAlertDetails(UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, DateTimeOffset? lastModified)
        {
            return ExecuteNonTableLocking<Alert>(30, (context) => GetAlertDetails(context, userInfo, scope, isGSA, nAlertId, lastModified));
        }

        internal static Alert GetAlertDetails(MMEADataContext context, UserInfo userInfo, ScopeTypes scope, bool isGSA, int nAlertId, DateTimeOffset? lastModified)
        {
            // The scoped single-alert read runs first; the detail loaders below run only for an
            // alert the user can see.
            Alert alert = GetAlert(context, userInfo, scope, isGSA, nAlertId, lastModified);
            if (alert != null)
            {
                var alertDetails = new AlertDetails();
                alert.Details = alertDetails;
                // Unlike the flag-driven overload, all four detail groups are loaded, and the user
                // is passed to those loaders that take one.
                LoadAlertDetails_General(context, alert, alertDetails, userInfo);
                LoadAlertDetails_UserNotifications(context, alert, alertDetails);
                LoadAlertDetails_AlertDestinations(context, alert, alertDetails, userInfo);
                LoadAlertDetails_EventDetails(context, alert, alertDetails);
            }          
            return alert;
        }

        private static AlertActions GetAction(TicketMessageStatus status)
        {
            // Escalated and Forwarded both map to Forward, and Followup and EventGroup both map to
            // Update; any other status gives Undefined.
            switch (status)
            {
                case TicketMessageStatus.Followup: return AlertActions.Update;
                case TicketMessageStatus.Escalated: return AlertActions.Forward;
                case TicketMessageStatus.Forwarded: return AlertActions.Forward;
                case TicketMessageStatus.EventGroup: return AlertActions.Update;
                case TicketMessageStatus.Annotated: return AlertActions.Close;
                default: return AlertActions.Undefined;
            }
        }

        internal static void LoadAlertDetails_EventDetails(Evtaria.DataAccess.EA.Database.MMEADataContext context, Evtaria.Models.Alerts.Alert alert, Evtaria.Models.Alerts.AlertDetails detail)
        {
            // Does nothing when the details carry no originating event id, leaving
            // OriginatingEvent as it was.
            if (detail.OriginatingEventId != null)
            {
                // System events are found by message index, every other trigger type by event id,
                // and both results go into the same property.
                if (detail.OriginatingEventType == Evtaria.Common.Definitions.TriggerEventTypes.SystemEvent)
                {
                    var systemEvent = EventProviderDataManager.GetSystemEventByMsgIndex(context, detail.OriginatingEventId.Value);
                    detail.OriginatingEvent = systemEvent;
                }
                else
                {
                    var eaEvent = EventProviderDataManager.GetEventByEventId(context, detail.OriginatingEventId.Value);
                    detail.OriginatingEvent = eaEvent;
                }
            }
        }

        public static List<AlertAnnotationInfo> GetAnnotationInfos(int alertId)
        {
            return ExecuteNonTableLocking(30, (context) => GetAnnotationInfos(context, alertId));
        }

        internal static List<AlertAnnotationInfo> GetAnnotationInfos(MMEADataContext context, int alertId)
        {
            // Annotations come back oldest first, ordered by creation date.
            var entities = context.AlertAnnotations.Where(a => a.AlertId == alertId).OrderBy(a => a.CreationDate).Select(a => a.ToAlertAnnotationInfo());
            return entities.ToList();
        }

        public static Graph GetAlertReport(UserInfo userInfo)
        {
            Graph graph = new Graph()
            {
                Width = 1077.7f,
                PlotWidth = 932f,
                Height = 357.2f,
                PlotHeight = 223f,
                OriginX = 89f,
                OriginY = 237f,
                Shapes = new List<GraphPath>()
            };

            var shape = new GraphPath();

            // The window starts 23 hours back, truncated to the whole hour. At 14:37 UTC it starts
            // at 15:00 the previous day, which gives 24 hourly buckets: 15:00, 16:00 and so on up
            // to 14:00 today.
            var start = DateTime.UtcNow.Subtract(new TimeSpan(23, 0, 0));
            start = new DateTime(start.Year, start.Month, start.Day, start.Hour, 0, 0);

            var permissions = RoleDataManager.GetUserPermissions(userInfo, false);
            var isGSA = RoleDataManager.IsGlobalAdmin(userInfo.Id);
            // Counts use the scope the user holds for the ViewAlert permission.
            var viewPermission = permissions.FirstOrDefault(p => p.Permission == PermissionTypes.ViewAlert);

            // The inner call returns a sparse map from bucket index to count, and the outer call
            // expands it into one entry per hour from start to now, with zeros filled in.
            var counts = GetAlertCounts(
                GetAlertCounts(userInfo, viewPermission.ScopeType, isGSA, null, null, null, start, 60),
                                        start, DateTime.UtcNow, 60
                                );

            shape.MaxValue = counts.Max();

            float gap = graph.PlotWidth / 24;
            // The vertical scale maps the largest count to the full plot height; a maximum of zero
            // is treated as one so that the division stays defined.
            float height = graph.PlotHeight / (shape.MaxValue == 0 ? 1 : shape.MaxValue);

            shape.Points = new List<System.Drawing.PointF>();

            var origin = new PointF(graph.OriginX, graph.OriginY);

            for (int i = 0; i < counts.Count; i++)
            {
                var value = counts[i];

                // With a plot width of 932 split into 24, each hour is about 38.83 units apart.
                // Bucket 0 sits at x 89 and bucket 23 at about 982.2, and higher counts give
                // smaller y values because y grows downward from the origin at 237.
                float xValue = i * gap + origin.X;
                float yValue = origin.Y - (value * height);

                shape.Points.Add(new PointF(xValue, yValue));
            }

            // The first point is taken out so that it can open the path as a move-to, and the rest
            // follow as line-to coordinates.
            var start2 = shape.Points.First();
            shape.Points.RemoveAt(0);

            const string strSeparator = ",";

            var strStartPoint = string.Format("{0}{1}{2}", start2.X.ToString(CultureInfo.InvariantCulture), strSeparator, start2.Y.ToString(CultureInfo.InvariantCulture));
            var strPoints = string.Join(" ", shape.Points.Select(p => string.Format("{0}{1}{2}", p.X.ToString(CultureInfo.InvariantCulture), strSeparator, p.Y.ToString(CultureInfo.InvariantCulture))).ToArray());

            // The result has the form "M x,y L x,y x,y ...", with invariant-culture numbers so
            // that a culture using decimal commas cannot break the coordinate syntax.
            shape.Data = string.Format("M {0} L {1}", strStartPoint, strPoints);

            graph.Shapes.Add(shape);

            var xAxisLabels = new List<DateTime>();
            xAxisLabels.Add(start);

            // Five labels at 6-hour steps: start plus 0, 6, 12, 18 and 24 hours. A 15:00 start
            // gives 3pm, 9pm, 3am, 9am and 3pm, formatted with "htt" and lowercased.
            for (int i = 0; i < 4; i++)
                xAxisLabels.Add(start.AddHours((i + 1) * 6));

            graph.XAxisLabels = xAxisLabels.Select(t => t.ToString("htt", CultureInfo.InvariantCulture).ToLower()).ToList();

            var yValues = new List<float>();
            var maxValue = graph.Shapes.Select(s => s.MaxValue).Max();

            // Below 2 the axis is fixed at 0, 1 and 2, so small counts still get a readable scale.
            if (maxValue < 2)
                yValues.AddRange(new float[] { 0, 1, 2 });
            else
            {
                yValues.Add(0);
                yValues.Add(maxValue / 2);
                yValues.Add(maxValue);
            }

            // Zero is formatted separately because the "#.##" pattern renders zero as an empty
            // string.
            graph.YAxisLabels = yValues.Select(n => n == 0 ? n.ToString() : n.ToString("#.##")).ToList();

            return graph;
        }

        public static Dictionary<AlertStatusViews, int> GetAlertStatusCounts(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertSeverities? severity,
            EntityFilter entityFilter)
        {
            return GetAlertStatusCounts(userInfo, scope, isGSA, severity, entityFilter, null);
        }

        public static Dictionary<AlertStatusViews, int> GetAlertStatusCounts(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertSeverities? severity,
            EntityFilter entityFilter, string strSearchText)
        {
            // Status counts use a timeout of 180, longer than the 30 used for single-alert reads.
            return ExecuteNonTableLocking(180, (context) =>
            {
                var options = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Search = strSearchText,
                    EntityFilter = entityFilter
                };
                options.Severity = severity;

                var query = GetAlertInfoBase(context, options);

                // One count per view status that occurs, as the alerts' ViewStatus holds it; a
                // view with no alerts has no key, which the callers read as zero.
                return query.GroupBy(t => t.ViewStatus).Select(g =>
                    new
                    {
                        Status = (AlertStatusViews)g.Key,
                        Count = g.Count()
                    }).ToDictionary(t => t.Status, t => t.Count);
            });
        }

        public static List<int> GetAlertCounts(Dictionary<int, int> dictCounts, DateTime dtStart, DateTime dtEnd, int nMinutesInterval)
        {
            // Bucket index 0 is dtStart, and each later index is one interval further on, up to
            // and including dtEnd.
            var minuteInterval = new TimeSpan(0, nMinutesInterval, 0);

            var lstCounts = new List<int>();
            var current = dtStart;
            int nIndexOfGap = 0;

            // The loop adds one entry per interval and defaults missing keys to zero. For example,
            // from 15:00 to 17:30 at 60 minutes it yields indexes 0, 1 and 2 for 15:00, 16:00 and
            // 17:00, and 18:00 is past the end.
            for (DateTime dt = dtStart; dt <= dtEnd; dt = current = current + minuteInterval, nIndexOfGap++)
            {
                int nCountValue = 0;
                if (dictCounts.ContainsKey(nIndexOfGap))
                    nCountValue = dictCounts[nIndexOfGap];

                lstCounts.Add(nCountValue);
            }

            return lstCounts;
        }

        public static Dictionary<int, int> GetAlertCounts(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertSeverities? severity,
            EntityFilter entityFilter, string strSearchText, DateTime dtStart, int iMinutesInterval = 30)
        {
            return ExecuteNonTableLocking((context) =>
            {
                var options = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Search = strSearchText,
                    EntityFilter = entityFilter
                };

                options.Severity = severity;
                // Only alerts stamped between dtStart and the current UTC time are counted; this
                // bound is read on each call.
                var query = GetAlertInfoBase(context, options).Where(alert => alert.TimeStamp >= dtStart && alert.TimeStamp <= DateTime.UtcNow);

                return (from alert in query
                        group 1 by new
                        {
                            // DateDiffMinute is translated into SQL minute arithmetic, and the
                            // integer division puts each alert into its bucket. With a 15:00 start
                            // and a 60-minute interval, an alert at 16:59 falls in bucket 1 (119 /
                            // 60). The interval must be nonzero.
                            gap = SqlMethods.DateDiffMinute(dtStart, alert.TimeStamp) / iMinutesInterval
                        } into g
                        select new
                        {
                            gap = g.Key.gap,
                            count = g.Count()
                        }).ToDictionary(t => t.gap, t => t.count);
            }, 180);
        }

        private static DateTime? ParseDateForSearch(string strText)
        {
            if (strText == null)
                return null;

            strText = strText.Trim();
            DateTime dt;

            // Exact ISO-like formats are tried first, from most to least precise, so a bare
            // "yyyy-MM-dd" gets midnight as its time.
            if (!DateTime.TryParseExact(strText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
            {
                if (!DateTime.TryParseExact(strText, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
                {
                    if (!DateTime.TryParseExact(strText, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
                    {
                        // The current culture is tried before the invariant culture, so a
                        // locale-specific text is read the local way first.
                        if (!DateTime.TryParse(strText, out dt))
                        {
                            if (!DateTime.TryParse(strText, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
                                return null;
                        }
                    }
                }
            }

            return dt;
        }

        private static bool ParseDateRangeForSearch(string strText, out DateTime? dtStart, out DateTime? dtEnd)
        {
            dtStart = null;
            dtEnd = null;

            if (strText == null)
                return false;

            // The separator needs a space on one side because the dates themselves use "-" inside
            // "yyyy-MM-dd"; splitting on a bare "-" would break them apart. Parts keep their
            // surrounding spaces, which the date parser trims.
            var strDates = strText.Split(new string[] { " -" }, StringSplitOptions.RemoveEmptyEntries);
            if (strDates.Length < 2)
            {
                // Used when " -" gives fewer than two parts, as in "A- B". If either split gives
                // more than two parts, only the first two are read.
                strDates = strText.Split(new string[] { "- " }, StringSplitOptions.RemoveEmptyEntries);
                if (strDates.Length < 2)
                    return false;
            }

            var dtStart2 = ParseDateForSearch(strDates[0]);
            var dtEnd2 = ParseDateForSearch(strDates[1]);

            // Both ends must parse; otherwise both outputs stay null and the method returns false,
            // so no half-open range is returned.
            if (dtStart2 != null && dtEnd2 != null)
            {
                dtStart = dtStart2;
                dtEnd = dtEnd2;
                return true;
            }
                
            return false;
        }
    }
}
