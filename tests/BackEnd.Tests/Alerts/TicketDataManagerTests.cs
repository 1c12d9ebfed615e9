using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using Xunit;

namespace BackEnd.Tests.Alerts
{
    /// <summary>
    /// The ticket data manager's alert queries on the MariaDB that 011_EvtariaDatabase/sql/create.sh
    /// starts. Every test writes its own alerts, tagged with a fresh token in the subject, and
    /// reads back only those.
    /// </summary>
    public class TicketDataManagerTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static readonly Random s_random = new Random();

        static TicketDataManagerTests()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

        static int NewId()
        {
            lock (s_random)
                return s_random.Next(100000000, 2000000000);
        }

        /// <summary>
        /// Writes a ticket, its alert row and the destination user's entity; with a tenant, the
        /// destination user is put in it (a null tenant makes the user public).
        /// </summary>
        static int WriteAlert(string strSubject, AlertStatus status, AlertStatusViews view, AlertSeverities severity, int nUserId, bool bTenant = false, int? nTenantId = null)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                var ticket = new MMTICKET { STATUS = status.ToString().ToLower(), TYPE = (int)AlertTypes.User, DESTINATIONID = nUserId, DESTINATION = "user" + nUserId, PRIORITY = (int)severity, CREATIONTIME = DateTime.UtcNow, ALERTTEXT = "text " + strSubject, MSGDATA = "<mm_message/>", OPTIONS = 0 };
                var entity = new Entity { EntityType = (int)EntityTypes.User, EntityID = nUserId, Name = "user" + nUserId, DisplayName = "User " + nUserId };
                dc.MMTICKETs.InsertOnSubmit(ticket);
                dc.Entities.InsertOnSubmit(entity);
                if (bTenant)
                    dc.TenantEntities.InsertOnSubmit(new TenantEntity { TenantID = nTenantId, EntityType = (int)EntityTypes.User, EntityID = nUserId });
                dc.SubmitChanges();

                dc.AlertDetails.InsertOnSubmit(new AlertDetail
                {
                    ID = ticket.ID,
                    ShortID = ticket.ID % 10000,
                    Status = (byte)status,
                    ViewStatus = (byte)view,
                    Severity = (byte)severity,
                    TimeStamp = ticket.CREATIONTIME,
                    Type = (byte)AlertTypes.User,
                    DestinationID = nUserId,
                    DestinationEntityID = entity.ID,
                    Subject = strSubject,
                    AlertText = ticket.ALERTTEXT,
                    Tags = "tag1",
                    AlertDestinationID = 0,
                    DeliveriesRequired = 1,
                    AcknowledgementsRequired = 1
                });
                dc.SubmitChanges();
                return ticket.ID;
            }
        }

        static List<Alert> Find(string strToken, ScopeTypes scope = ScopeTypes.System, UserInfo user = null, AlertStatusViews? view = null, AlertSeverities? severity = null, EntityFilter filter = null)
        {
            return TicketDataManager.GetAlertInfos(user, scope, true, view, severity, filter, null, null, strToken);
        }

        [Fact]
        public void WrittenAlertIsFoundAgainWithItsDestinationNotificationsAndResponses()
        {
            string strToken = Guid.NewGuid().ToString("N");
            int nUserId = NewId();
            int nAlertId = WriteAlert(strToken, AlertStatus.Accepted, AlertStatusViews.Acknowledged, AlertSeverities.Critical, nUserId);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                var message = new MMTICKETMESSAGE { TICKETID = nAlertId, PROFNAME = "user" + nUserId, PROFID = nUserId, PROFTYPE = (int)EntityTypes.User, MSGINDEX = 1, SENDINGTIME = DateTime.UtcNow, SENDINGMEDIUM = "Sms", STATUS = "acknowledged", ALERTDESTID = 7 };
                dc.MMTICKETMESSAGEs.InsertOnSubmit(message);
                dc.AlertResponses.InsertOnSubmit(new AlertResponse { AlertID = nAlertId, ProfileID = nUserId, ProfileName = "user" + nUserId, MediaType = "Sms", ServiceFrom = "test", Timestamp = DateTime.UtcNow, AlertAction = (int)AlertActions.Accept, ResponseText = "ok", AlertDestinationID = 7 });
                AlertDetail detail = dc.AlertDetails.Single(a => a.ID == nAlertId);
                var destination = new AlertDestinationDetail { AlertID = nAlertId, Status = detail.Status, ViewStatus = detail.ViewStatus, Severity = detail.Severity, TimeStamp = detail.TimeStamp, Type = detail.Type, Medium = "Sms", DestinationID = nUserId, DestinationEntityID = detail.DestinationEntityID, DeliveriesRequired = 1, AcknowledgementsRequired = 1 };
                dc.GetTable<AlertDestinationDetail>().InsertOnSubmit(destination);
                dc.SubmitChanges();
                detail.AlertDestinationID = destination.ID;
                dc.AlertNotificationDetails.InsertOnSubmit(new AlertNotificationDetail { ID = message.ID, Status = (int)TicketMessageStatus.Acknowledged, MMTICKETMESSAGEID = message.ID });
                dc.SubmitChanges();
            }

            Alert listed = Assert.Single(Find(strToken));
            Assert.Equal(nAlertId, listed.Id);
            Assert.Equal(AlertStatus.Accepted, listed.Status);
            Assert.Equal(AlertSeverities.Critical, listed.Severity);
            Assert.Equal(strToken, listed.Subject);
            Assert.Equal(nUserId, listed.Destination.ID);
            Assert.Equal("User " + nUserId, listed.Destination.DisplayName);

            Alert alert = TicketDataManager.GetAlertDetails(null, ScopeTypes.System, true, nAlertId);
            Assert.Equal(strToken, alert.Subject);
            Assert.Equal("Sms", alert.Details.Media);
            Assert.Equal(nUserId, Assert.Single(alert.Details.AlertDestinations).Destination.ID);
            AlertUserNotification userNotification = Assert.Single(alert.Details.UserNotifications);
            Assert.Equal(7, userNotification.AlertDestinationId);
            Assert.Equal(TicketMessageStatus.Acknowledged, Assert.Single(userNotification.Notifications).AlertMessageStatus);
            AlertUserResponse response = Assert.Single(userNotification.Responses);
            Assert.Equal(AlertActions.Accept, response.Action);
            Assert.Equal("ok", response.ResponseText);

            Assert.Null(TicketDataManager.GetAlert(nAlertId, AlertsLoadWith.None, new EntityFilter { Type = EntityTypes.User, Id = nUserId + 1 }));
            Assert.NotNull(TicketDataManager.GetAlert(nAlertId, AlertsLoadWith.None, new EntityFilter { Type = EntityTypes.User, Id = nUserId }));
        }

        [Fact]
        public void ViewAndSeverityFiltersNarrowTheListAndTheCounts()
        {
            string strToken = Guid.NewGuid().ToString("N");
            int nOpen = WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Major, NewId());
            int nClosed = WriteAlert(strToken, AlertStatus.Closed, AlertStatusViews.Closed, AlertSeverities.Low, NewId());
            int nInternal = WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.InternalFF, AlertSeverities.Major, NewId());

            Assert.Equal(new[] { nOpen }, Find(strToken, view: AlertStatusViews.Open).Select(a => a.Id));
            Assert.Equal(new[] { nClosed, nOpen }, Find(strToken, view: AlertStatusViews.AllVisible).Select(a => a.Id).OrderByDescending(n => n));
            Assert.Equal(3, Find(strToken, view: AlertStatusViews.None).Count);
            Assert.Equal(3, Find(strToken).Count);
            Assert.Equal(new[] { nInternal, nOpen }, Find(strToken, severity: AlertSeverities.Major).Select(a => a.Id).OrderByDescending(n => n));

            Dictionary<AlertStatusViews, int> counts = TicketDataManager.GetAlertStatusCounts(null, ScopeTypes.System, true, null, null, strToken);
            Assert.Equal(1, counts[AlertStatusViews.Open]);
            Assert.Equal(1, counts[AlertStatusViews.Closed]);
            Assert.Equal(1, counts[AlertStatusViews.InternalFF]);
            Assert.False(counts.ContainsKey(AlertStatusViews.Acknowledged));
        }

        [Fact]
        public void NewLogLinesCountTheWindowsAlertsThatAreNotClosed()
        {
            string strToken = Guid.NewGuid().ToString("N");
            WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Low, NewId());
            WriteAlert(strToken, AlertStatus.Closed, AlertStatusViews.Closed, AlertSeverities.Low, NewId());

            Dictionary<AlertStatusViews, int> counts = new TicketDataManager().GetAlertNewLogLines(DateTime.UtcNow.AddMinutes(-5), 10, ScopeTypes.System, null, true, null, null, strToken);
            KeyValuePair<AlertStatusViews, int> open = Assert.Single(counts);
            Assert.Equal(AlertStatusViews.Open, open.Key);
            Assert.Equal(1, open.Value);
        }

        [Fact]
        public void VisibleTicketsLeaveOutHiddenOnesAndGoToTheUsersOwnGroups()
        {
            string strToken = Guid.NewGuid().ToString("N");
            string strUser = "user" + strToken, strGroup = "group" + strToken;
            int nGroupId = NewId();
            MMTICKET[] tickets;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                var profile = new MMPROFILE { PROFNAME = strUser };
                dc.MMPROFILEs.InsertOnSubmit(profile);
                dc.MMPROFILEGROUPs.InsertAllOnSubmit(new[] { new MMPROFILEGROUP { IDPROFILEGROUP = nGroupId, NAME = strGroup }, new MMPROFILEGROUP { IDPROFILEGROUP = nGroupId + 1, NAME = "other" + strGroup } });
                dc.SubmitChanges();
                dc.MMPROFILEGROUPMEMBERs.InsertOnSubmit(new MMPROFILEGROUPMEMBER { IDPROFILE = profile.ID, IDPROFILEGROUP = nGroupId });
                // The last ticket is hidden: the bit 1 beside another option bit.
                tickets = new[] { strUser, strGroup, "other" + strGroup, strUser }.Select((strDestination, i) => new MMTICKET { STATUS = strToken, TYPE = (int)AlertTypes.User, DESTINATION = strDestination, PRIORITY = 0, CREATIONTIME = DateTime.UtcNow, ALERTTEXT = "text", MSGDATA = "<mm_message/>", OPTIONS = i == 3 ? (int)(AlertOptions.DontDisplayInOverdueTable | AlertOptions.ReIterateTicket) : 0 }).ToArray();
                dc.MMTICKETs.InsertAllOnSubmit(tickets);
                dc.SubmitChanges();
            }

            Assert.Equal(new[] { tickets[0].ID, tickets[1].ID }, TicketDataManager.GetTicketsByDestination(strUser, true).Select(t => t.ID).OrderBy(n => n));
            Assert.Equal(3, TicketDataManager.GetTicketCountByStatus(strToken, true));
            Assert.Equal(3, new TicketDataManager().GetNewEntriesCountFromQueue(strToken, true));
        }

        [Fact]
        public void TenantScopeShowsOnlyAlertsToTheUsersTenantsAndPublicDestinations()
        {
            string strToken = Guid.NewGuid().ToString("N");
            int nTenant = NewId(), nOtherTenant = NewId(), nUserId = NewId();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.TenantEntities.InsertOnSubmit(new TenantEntity { TenantID = nTenant, EntityType = (int)EntityTypes.User, EntityID = nUserId });
                dc.SubmitChanges();
            }
            int nSameTenant = WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Low, NewId(), true, nTenant);
            WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Low, NewId(), true, nOtherTenant);
            int nPublic = WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Low, NewId(), true, null);
            WriteAlert(strToken, AlertStatus.Open, AlertStatusViews.Open, AlertSeverities.Low, NewId());

            var user = new UserInfo { Id = nUserId };
            Assert.Equal(new[] { nPublic, nSameTenant }, Find(strToken, ScopeTypes.Tenant, user).Select(a => a.Id).OrderByDescending(n => n));
            Assert.Equal(4, Find(strToken, ScopeTypes.System, user).Count);
            Assert.Empty(Find(strToken, ScopeTypes.Tenant, null));
            Assert.Empty(Find(strToken, ScopeTypes.No, user));
        }
    }
}
