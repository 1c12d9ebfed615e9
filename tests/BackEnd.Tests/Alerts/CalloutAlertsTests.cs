using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Callouts;
using Xunit;

namespace BackEnd.Tests.Alerts
{
    /// <summary>
    /// The alerts of a callout instance as the portal's callout pages read them, on the MariaDB of
    /// 011_EvtariaDatabase/sql/create.sh.
    /// </summary>
    public class CalloutAlertsTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static CalloutAlertsTests()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

        [Fact]
        public void InstanceAlertsComeWithTheirAlertDetailsMessagesAndFilters()
        {
            int nInstanceId = new Random().Next(100000000, 2000000000);
            int nAlertId;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                var ticket = new MMTICKET { STATUS = "accepted", TYPE = (int)AlertTypes.User, PRIORITY = 2, CREATIONTIME = DateTime.UtcNow, ALERTTEXT = "callout text", OPTIONS = (int)AlertOptions.FloodAlert };
                dc.MMTICKETs.InsertOnSubmit(ticket);
                dc.SubmitChanges();
                nAlertId = ticket.ID;
                dc.AlertDetails.InsertOnSubmit(new AlertDetail { ID = nAlertId, ShortID = 1, Status = (byte)AlertStatus.Accepted, ViewStatus = (byte)AlertStatusViews.Acknowledged, Severity = (byte)AlertSeverities.Critical, TimeStamp = ticket.CREATIONTIME, Type = (byte)AlertTypes.User, AlertText = "callout text", PolicyID = 42 });
                var calloutAlerts = new[]
                {
                    new EmergencyCalloutAlert { EmergencyCalloutInstanceID = nInstanceId, AlertID = nAlertId, AlertStatus = "accepted", Medium = "Sms", DestinationName = "user", DestinationType = (int)AlertTypes.User, CreationTime = DateTime.UtcNow, StatusChangeUserName = "taker", GroupID = 1 },
                    new EmergencyCalloutAlert { EmergencyCalloutInstanceID = nInstanceId, AlertStatus = "open", Medium = "Sms", DestinationName = "other", DestinationType = (int)AlertTypes.User, CreationTime = DateTime.UtcNow, GroupID = 2 }
                };
                dc.GetTable<EmergencyCalloutAlert>().InsertAllOnSubmit(calloutAlerts);
                for (int i = 1; i <= 3; i++)
                    dc.MMTICKETMESSAGEs.InsertOnSubmit(new MMTICKETMESSAGE { TICKETID = nAlertId, PROFNAME = "user", MSGINDEX = 0, SENDINGTIME = DateTime.UtcNow.AddSeconds(i), SENDINGMEDIUM = "Sms", STATUS = "open" });
                dc.SubmitChanges();
                // The last message sent is acknowledged, the two before it are open.
                List<MMTICKETMESSAGE> messages = dc.MMTICKETMESSAGEs.Where(m => m.TICKETID == nAlertId).OrderBy(m => m.ID).ToList();
                foreach (MMTICKETMESSAGE message in messages)
                    dc.AlertNotificationDetails.InsertOnSubmit(new AlertNotificationDetail { ID = message.ID, Status = (int)(message == messages.Last() ? TicketMessageStatus.Acknowledged : TicketMessageStatus.Open) });
                dc.SubmitChanges();
            }

            var parameters = new CalloutDataManager.QueryInstanceParameters(null, ScopeTypes.System, true) { LoadAlertDetails = true };
            List<CalloutAlertInfo> all = CalloutDataManager.GetCalloutAlertInfos(nInstanceId, parameters);
            Assert.Equal(2, all.Count);
            CalloutAlertInfo accepted = all.Single(a => a.AlertId == nAlertId);
            Assert.Equal(AlertStatus.Accepted, accepted.Status);
            Assert.Equal(AlertSeverities.Critical, accepted.Severity);
            Assert.Equal(AlertOptions.FloodAlert, accepted.AlertOptions);
            Assert.Equal(42, accepted.PolicyId);
            Assert.Equal("callout text", accepted.Message);
            Assert.Equal("taker", accepted.AcceptedBy);
            Assert.Equal(3, accepted.AlertMessages.Count);
            Assert.Equal(3, accepted.AlertMessageCount);

            Assert.Equal("other", Assert.Single(CalloutDataManager.GetCalloutAlertInfos(nInstanceId, parameters, 2)).DestinationName);
            parameters.AlertStatusFilter = new[] { AlertStatus.Open };
            Assert.Null(Assert.Single(CalloutDataManager.GetCalloutAlertInfos(nInstanceId, parameters)).AlertId);

            parameters.AlertStatusFilter = null;
            parameters.MaxAlertMessages = 2;
            parameters.AlertMessageStatusFilter = new[] { TicketMessageStatus.Open };
            accepted = CalloutDataManager.GetCalloutAlertInfos(nInstanceId, parameters).Single(a => a.AlertId == nAlertId);
            Assert.Equal(2, accepted.AlertMessages.Count);
            Assert.All(accepted.AlertMessages, m => Assert.Equal(TicketMessageStatus.Open, m.Status));
            Assert.Equal(2, accepted.AlertMessageCount);
            Assert.Equal(new[] { TicketMessageStatus.Acknowledged }, CalloutDataManager.GetCalloutAlertMessages(nAlertId, 2, 5).Select(m => m.Status).ToArray());
        }
    }
}
