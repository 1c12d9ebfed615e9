using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using BackEnd.Tests.Portal;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Xunit;

namespace BackEnd.Tests.PortalPages
{
    /// <summary>
    /// The portal's alert, callout, report, dashboard and feed pages, requested by a signed-in user
    /// from the site as the README hosts it (see PortalSite), over rows of their own in MMEA. The
    /// server's stand-in sends no licence: pages that name a licensed component refuse, and their
    /// page methods answer behind that check.
    /// </summary>
    public class PortalPagesTests : IClassFixture<PortalSite>, IDisposable
    {
        private readonly PortalSite m_site;

        private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(5) };

        private readonly int m_nId = new Random().Next(100000000, 2000000000);

        private readonly int m_nProfileId;

        private string m_strLastPage = "";

        public PortalPagesTests(PortalSite site)
        {
            m_site = site;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                m_nProfileId = dc.ExecuteQuery<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", site.UserName).Single();
                if (dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [Entities] WHERE [EntityType] = 1 AND [EntityID] = {0}", m_nProfileId).Single() == 0)
                    dc.ExecuteCommand("INSERT INTO [Entities] ([EntityType], [EntityID], [Deleted], [Name], [DisplayName]) VALUES (1, {0}, 0, {1}, {1})", m_nProfileId, site.UserName);

                // A role with each permission at the one scope its pages ask for: the reports' at
                // Yes, subscribing at Self, the tenants' at Public (a global administrator), the
                // others at System.
                dc.ExecuteCommand("INSERT INTO [Roles] ([ID], [Name], [Enabled], [Type]) VALUES ({0}, {1}, 1, 0)", m_nId, "role" + m_nId);
                foreach (PermissionTypes permission in Enum.GetValues(typeof(PermissionTypes)))
                {
                    if (permission == PermissionTypes.None || permission == PermissionTypes.IsGlobalAdministrator || permission == PermissionTypes.UnusedPermission)
                        continue;
                    ScopeTypes scope = permission == PermissionTypes.EditTenants ? ScopeTypes.Public
                        : permission == PermissionTypes.SubscribePostSiftReport ? ScopeTypes.Self
                        : permission == PermissionTypes.AdministratePostShiftReport || permission == PermissionTypes.ViewEventsHistory ? ScopeTypes.Yes
                        : ScopeTypes.System;
                    dc.ExecuteCommand("INSERT INTO [RolePermissions] ([RoleID], [Scope], [Permission]) VALUES ({0}, {1}, {2})", m_nId, (int)scope, (int)permission);
                }
                dc.ExecuteCommand("INSERT INTO [ProfileRoles] ([RoleID], [ProfileID]) VALUES ({0}, {1})", m_nId, m_nProfileId);
            }

            Send("Login.aspx", null);
            Assert.Contains("\"Status\":\"OK\"", Send("Login.aspx/CompleteLogin", string.Format("{{\"strUsername\":\"{0}\",\"strPassword\":\"{1}\"}}", site.UserName, PortalSite.PASSWORD)));
        }

        public void Dispose()
        {
            m_client.Dispose();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                foreach (string strTable in new[] { "[AlertNotificationDetails] WHERE [MMTICKETMESSAGEID] IN (SELECT [ID] FROM [MMTICKETMESSAGES] WHERE [TICKETID] = {0})",
                    "[MMTICKETMESSAGES] WHERE [TICKETID] = {0}", "[AlertDestinationDetails] WHERE [AlertID] = {0}", "[AlertDetails] WHERE [ID] = {0}", "[MMTICKETS] WHERE [ID] = {0}",
                    "[EmergencyCalloutAlerts] WHERE [EmergencyCalloutInstanceID] = {0}", "[EmergencyCalloutInstances] WHERE [ID] = {0}", "[EmergencyCallouts] WHERE [ID] = {0}",
                    "[PolicyTags] WHERE [PolicyID] = {0}", "[Tags] WHERE [ID] = {0}", "[Policies] WHERE [ID] = {0}", "[SubscriptionTags] WHERE [ID] = {0}",
                    "[ProfileRoles] WHERE [RoleID] = {0}", "[RolePermissions] WHERE [RoleID] = {0}", "[Roles] WHERE [ID] = {0}" })
                    dc.ExecuteCommand("DELETE FROM " + strTable, m_nId);
                dc.ExecuteCommand("DELETE FROM [AlertReportSubscribers] WHERE [ProfileID] = {0}", m_nProfileId);
                dc.ExecuteCommand("DELETE FROM [MMOUTBOUND] WHERE [USERNAME] = {0}", m_site.UserName);
            }
        }

        /// <summary>
        /// A GET, a POST of a form (form fields) or a page method's call (JSON); the cookies are
        /// kept, a redirect is not followed: it is answered as "302 " and its location.
        /// </summary>
        private string Send(string strPage, string strBody, bool bForm = false)
        {
            HttpResponseMessage response = strBody == null ? m_client.GetAsync(m_site.BaseUrl + strPage).Result
                : m_client.PostAsync(m_site.BaseUrl + strPage, new StringContent(strBody, Encoding.UTF8, bForm ? "application/x-www-form-urlencoded" : "application/json")).Result;
            m_strLastPage = response.Content.ReadAsStringAsync().Result;
            return response.StatusCode == HttpStatusCode.Found ? "302 " + response.Headers.Location : m_strLastPage;
        }

        /// <summary>
        /// Posts the last page's form back: its hidden fields, the event and the given fields
        /// ("name" is posted as a ticked check box, "name=value" with its value).
        /// </summary>
        private string PostBack(string strPage, string strTarget, string strArgument, params string[] astrFields)
        {
            var fields = Regex.Matches(m_strLastPage, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            fields["__EVENTTARGET"] = strTarget;
            fields["__EVENTARGUMENT"] = strArgument;
            foreach (string strField in astrFields)
                fields[strField.Split('=')[0]] = strField.Contains("=") ? strField.Substring(strField.IndexOf('=') + 1) : "on";
            return Send(strPage, string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))), true);
        }

        /// <summary>
        /// An alert to the user with one SMS notification; the policy is optional.
        /// </summary>
        private void WriteAlert(string strSubject, int nPolicyId = 0)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("INSERT INTO [MMTICKETS] ([ID], [STATUS], [TYPE], [DESTINATIONID], [DESTINATION], [PRIORITY], [CREATIONTIME], [ALERTTEXT], [MSGDATA], [OPTIONS]) VALUES ({0}, 'open', 1, {1}, {2}, 2, UTC_TIMESTAMP(3), {3}, '<mm_message/>', 0)",
                    m_nId, m_nProfileId, m_site.UserName, strSubject + " text");
                dc.ExecuteCommand("INSERT INTO [AlertDestinationDetails] ([AlertID], [Status], [ViewStatus], [Severity], [TimeStamp], [AlertOptions], [Type], [Medium], [DestinationID], [DeliveriesRequired], [AcknowledgementsRequired], [Deliveries], [Acknowledgements]) VALUES ({0}, 1, 1, 2, UTC_TIMESTAMP(3), 0, 1, 'Sms', {1}, 1, 1, 1, 0)",
                    m_nId, m_nProfileId);
                int nDestinationId = dc.ExecuteQuery<int>("SELECT [ID] FROM [AlertDestinationDetails] WHERE [AlertID] = {0}", m_nId).Single();
                dc.ExecuteCommand("INSERT INTO [AlertDetails] ([ID], [ShortID], [PolicyID], [Status], [ViewStatus], [Severity], [TimeStamp], [Type], [DestinationID], [DestinationEntityID], [Subject], [AlertText], [AlertDestinationID], [DeliveriesRequired], [AcknowledgementsRequired], [Deliveries], [Acknowledgements]) " +
                    "VALUES ({0}, {1}, {2}, 1, 1, 2, UTC_TIMESTAMP(3), 1, {3}, (SELECT [ID] FROM [Entities] WHERE [EntityType] = 1 AND [EntityID] = {3}), {4}, {5}, {6}, 1, 1, 1, 0)",
                    m_nId, m_nId % 10000, nPolicyId, m_nProfileId, strSubject, strSubject + " text", nDestinationId);
                dc.ExecuteCommand("INSERT INTO [MMTICKETMESSAGES] ([TICKETID], [PROFNAME], [PROFID], [PROFTYPE], [MSGINDEX], [SENDINGTIME], [SENDINGMEDIUM], [STATUS], [ORDER], [ITERATIONCOUNT], [OPTIONS], [ALERTDESTID]) VALUES ({0}, {1}, {2}, 1, 1, UTC_TIMESTAMP(3), 'Sms', 'delivered', 0, 0, 0, {3})",
                    m_nId, m_site.UserName, m_nProfileId, nDestinationId);
                dc.ExecuteCommand("INSERT INTO [AlertNotificationDetails] ([ID], [Status], [MMTICKETMESSAGEID]) SELECT [ID], 2048, [ID] FROM [MMTICKETMESSAGES] WHERE [TICKETID] = {0}", m_nId);
            }
        }

        [Fact]
        public void AlertCenterListsTheAlertsAndAnAlertsDetailsShowItsNotification()
        {
            string strSubject = "alert" + m_nId;
            WriteAlert(strSubject);

            Assert.Equal("302 /pages/AlertCenter.aspx", Send("Alerts.aspx", null));
            Assert.Contains("m_alertDetailsRetry", Send("AlertCenter.aspx", null));

            string strAlerts = Send("AlertHandler.aspx/GetAlerts", "{\"nEntityType\":917503,\"nEntityId\":null,\"nStatus\":7,\"nSeverity\":4,\"nPageIndex\":0,\"bCurrentPageOnly\":true,\"strSearch\":\"" + strSubject + "\",\"strRequestId\":\"1\"}");
            Assert.Contains("\"UniqueId\":" + m_nId + ",", strAlerts);

            string strDetails = Send("AlertHandler.aspx/GetAlertDetails", "{\"nAlert\":" + m_nId + ",\"bChangesOnly\":false}");
            Assert.Contains("\"Subject\":\"" + strSubject + "\"", strDetails);
            Assert.Contains("\"IconClass\":\"Sms\"", strDetails);
        }

        [Fact]
        public void CalloutPagesRefuseWithoutLicenceAndTheirMethodsAnswerBehindTheCheck()
        {
            WriteAlert("callout" + m_nId);
            string strCode = "C" + m_nId;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("INSERT INTO [EmergencyCallouts] ([ID], [EventProviderID], [Name], [Code], [MessageText], [AccessControlItemID], [OwnerID], [Options]) VALUES ({0}, 0, 'Fire', {1}, 'Leave the building', 0, {2}, 0)", m_nId, strCode, m_nProfileId);
                dc.ExecuteCommand("INSERT INTO [EmergencyCalloutInstances] ([ID], [EmergencyCalloutID], [Name], [Code], [MessageText], [Started], [StartedBy], [StartedByProfName], [Status], [StatusCode], [StatusDescription], [LastTimestamp], [Options]) VALUES ({0}, {0}, 'Fire', {1}, 'Leave the building', UTC_TIMESTAMP(3), {2}, {3}, 1, 0, 'open', UTC_TIMESTAMP(3), 0)", m_nId, strCode, m_nProfileId, m_site.UserName);
                dc.ExecuteCommand("INSERT INTO [EmergencyCalloutAlerts] ([EmergencyCalloutInstanceID], [AlertID], [AlertStatus], [Medium], [DestinationID], [DestinationName], [DestinationType], [Priority], [CreationTime], [Options], [GroupID], [TextID]) VALUES ({0}, {0}, 'open', 'Sms', {1}, {2}, 1, 2, UTC_TIMESTAMP(3), 0, 1, 1)", m_nId, m_nProfileId, m_site.UserName);
            }

            Assert.Equal("302 /pages/Error.aspx", Send("Callouts.aspx", null));
            Assert.Contains("not licensed", Send("Error.aspx", null));

            Assert.Contains("\"Code\":\"" + strCode + "\"", Send("JournalCallouts.aspx/GetCallouts", "{\"nView\":0,\"nPageIndex\":0,\"bCurrentPageOnly\":true,\"strSearchString\":\"" + strCode + "\"}"));
            // The instance's alert comes with its notification (the messages of its alerts).
            Assert.Contains("\"Notifications\":[{\"Id\":", Send("CalloutDetails.aspx/GetCalloutInstance", "{\"nId\":" + m_nId + "}"));
            Assert.Contains("\"Status\":\"ERROR\",\"StatusDescription\":\"Please add at least one destination.\"",
                Send("CalloutsRaise.aspx/RaiseSelectedCallout", "{\"callout\":{\"Id\":" + m_nId + ",\"Messages\":{\"m\":{\"Id\":\"m\",\"Message\":\"Leave\",\"NotificationChannelAddress\":\"Default\",\"Destinations\":[]}}}}"));
        }

        [Fact]
        public void ACalloutRunToACloudTeamListsItsMessages()
        {
            WriteAlert("cloudteam" + m_nId);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("INSERT INTO [EmergencyCallouts] ([ID], [EventProviderID], [Name], [Code], [MessageText], [AccessControlItemID], [OwnerID], [Options]) VALUES ({0}, 0, 'Fire', {1}, 'Leave the building', 0, {2}, 0)", m_nId, "T" + m_nId, m_nProfileId);
                dc.ExecuteCommand("INSERT INTO [EmergencyCalloutInstances] ([ID], [EmergencyCalloutID], [Name], [Code], [MessageText], [Started], [StartedBy], [StartedByProfName], [Status], [StatusCode], [StatusDescription], [LastTimestamp], [Options]) VALUES ({0}, {0}, 'Fire', {1}, 'Leave the building', UTC_TIMESTAMP(3), {2}, {3}, 1, 0, 'open', UTC_TIMESTAMP(3), 0)", m_nId, "T" + m_nId, m_nProfileId, m_site.UserName);
                dc.ExecuteCommand("INSERT INTO [EmergencyCalloutAlerts] ([EmergencyCalloutInstanceID], [AlertID], [AlertStatus], [Medium], [DestinationID], [DestinationName], [DestinationType], [Priority], [CreationTime], [Options], [GroupID], [TextID]) VALUES ({0}, {0}, 'open', 'Sms', {0}, 'cloud team', 8, 2, UTC_TIMESTAMP(3), 0, 1, 1)", m_nId);
            }

            string strRuns = Send("CalloutDetails.aspx/GetInstanceRunsBasicInfos", "{\"instanceId\":" + m_nId + ",\"filter\":\"\"}");
            Assert.Contains("\"Status\":\"OK\"", strRuns);
            Assert.Contains("\"Channels\":[{", strRuns);
        }

        [Fact]
        public void PostShiftReportSubscribesTheUserAndRefusesAnEmptyStart()
        {
            Assert.Contains("\"Status\":\"OK\"", Send("PostShiftReport.aspx/SubscribeMeToReport", "{}"));
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                Assert.Equal(1, dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [AlertReportSubscribers] WHERE [ProfileID] = {0}", m_nProfileId).Single());

            // The subscriber search is open to any grant; a Self grant finds only the user.
            Assert.Contains("\"Name\":\"Portal Test\"", Send("PostShiftReport.aspx/GetAvailableSubscribers", "{\"strSearch\":\"" + m_site.UserName + "\"}"));

            Assert.Contains("\"Status\":\"ERROR\"", Send("PostShiftReport.aspx/UpdateSettings", "{\"settings\":{\"Report\":{\"Interval\":\"24\",\"Start\":\"%20\",\"Subscribers\":[]}}}"));
        }

        [Fact]
        public void InsightsShowsATilePerPolicyTagAndTheUserTurnsAlertsOff()
        {
            string strTag = "tag" + m_nId;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("INSERT INTO [Policies] ([ID], [Name], [Active], [PolicyType], [PolicyFlags], [PolicyOptions], [Type]) VALUES ({0}, {1}, 1, 0, 0, 0, 0)", m_nId, "policy" + m_nId);
                dc.ExecuteCommand("INSERT INTO [Tags] ([ID], [Name], [Type], [Options]) VALUES ({0}, {1}, 0, 0)", m_nId, strTag);
                dc.ExecuteCommand("INSERT INTO [PolicyTags] ([TagID], [PolicyID]) VALUES ({0}, {0})", m_nId);
            }
            WriteAlert("insight" + m_nId, m_nId);

            Assert.Contains(strTag, Send("Insights.aspx", null));

            Send("Insights.aspx/ToggleAlertAvailability", "{}");
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                Assert.Equal(2, dc.ExecuteQuery<int>("SELECT [PROFSTATUS] FROM [MMPROFILES] WHERE [ID] = {0}", m_nProfileId).Single() & 2);
        }

        /// <summary>
        /// The week's count of one series, read from the statistic page's chart.
        /// </summary>
        private int WeekCount(string strPage, string strSeriesField, string strTitle)
        {
            PostBack(strPage, "", "", "PERIOD_PRESET_ThisWeek=PERIOD_PRESET_ThisWeek", "ctl00$ContentPlaceHolder_Content$" + strSeriesField);
            return int.Parse(Regex.Match(m_strLastPage, "title=\"(\\d+) " + strTitle).Groups[1].Value);
        }

        [Fact]
        public void StatisticPagesCountTheWeeksMessagesAndClosedAlerts()
        {
            Send("MessageStatistics.aspx", null);
            int nDelivered = WeekCount("MessageStatistics.aspx", "MessageState_delivered", "outbound messages with state Delivered");
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                dc.ExecuteCommand("INSERT INTO [MMOUTBOUND] ([MSGTIMESTAMP], [LASTTIMESTAMP], [LASTSTATUS], [USERNAME]) VALUES (UTC_TIMESTAMP(3), UTC_TIMESTAMP(3), 'delivered', {0})", m_site.UserName);
            Assert.Equal(nDelivered + 1, WeekCount("MessageStatistics.aspx", "MessageState_delivered", "outbound messages with state Delivered"));

            Send("TicketStatistics.aspx", null);
            PostBack("TicketStatistics.aspx", "", "", "BUSINESS_CASE_TicketsPerFinalState=BUSINESS_CASE_TicketsPerFinalState");
            int nClosed = WeekCount("TicketStatistics.aspx", "FinalState_closed", "alerts with final state Closed");
            WriteAlert("closed" + m_nId);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                dc.ExecuteCommand("UPDATE [MMTICKETS] SET [STATUS] = 'closed', [CLOSINGTIME] = UTC_TIMESTAMP(3) WHERE [ID] = {0}", m_nId);
            Assert.Equal(nClosed + 1, WeekCount("TicketStatistics.aspx", "FinalState_closed", "alerts with final state Closed"));
        }

        [Fact]
        public void AlertReportsCountTheWeeksAlertsPerPriority()
        {
            // The page opens on the alerts per priority, its query ordered by priority; the
            // priorities are no filter shown on the page, so only the week is posted.
            Send("TicketStatistics.aspx", null);
            Func<int> critical = () => int.Parse(Regex.Match(PostBack("TicketStatistics.aspx", "", "", "PERIOD_PRESET_ThisWeek=PERIOD_PRESET_ThisWeek"), "title=\"(\\d+) alerts with priority Critical").Groups[1].Value);
            int nCritical = critical();
            WriteAlert("priority" + m_nId);
            Assert.Equal(nCritical + 1, critical());

            // The alert's user is offered among the destinations under the user's type.
            Assert.Contains("Destination_1" + m_site.UserName + "\"", PostBack("TicketStatistics.aspx", "", "", "BUSINESS_CASE_TicketsPerDestination=BUSINESS_CASE_TicketsPerDestination"));
        }

        [Fact]
        public void SubscriptionFeedsListsTheFeedsAndDeletesTheTickedOne()
        {
            string strFeed = "feed" + m_nId;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                dc.ExecuteCommand("INSERT INTO [SubscriptionTags] ([ID], [Name], [Description], [IsADSynchronized], [IsPublic], [FeedOptions], [LastNotified], [IsEnabled]) VALUES ({0}, {1}, 'a feed', 0, 1, 0, UTC_TIMESTAMP(3), 1)", m_nId, strFeed);

            string strPage = Send("SubscriptionFeeds.aspx", null);
            Assert.Contains("updateActionBar(['Refresh', 'New'", strPage);
            Match row = Regex.Match(strPage, "name=\"([^\"]*chkRowSelector)\"(?:(?!</tr>).)*" + strFeed, RegexOptions.Singleline);
            Assert.True(row.Success);

            Assert.Contains("The subscription tags have been deleted.", PostBack("SubscriptionFeeds.aspx", "__Page", "ButtonId_Delete", row.Groups[1].Value));
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                Assert.Equal(0, dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [SubscriptionTags] WHERE [ID] = {0}", m_nId).Single());
        }
    }
}
