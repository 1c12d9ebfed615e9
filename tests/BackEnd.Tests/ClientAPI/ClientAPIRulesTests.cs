using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Models.Alerts;
using Xunit;

namespace BackEnd.Tests.ClientAPI
{
    /// <summary>
    /// The rules the client API applies to what it hands to the apps and to the server: the
    /// media type of a device, the alert lists, the command words of an answer.
    /// </summary>
    public class ClientAPIRulesTests
    {
        private static Alert NewAlert(int nId, string strStatus, int nMinutesAgo)
        {
            return Alert.FromMMTICKET(new MMTICKET { ID = nId, STATUS = strStatus, CREATIONTIME = DateTime.UtcNow.AddMinutes(-nMinutesAgo) }, false);
        }

        [Theory]
        [InlineData("ios", "Push/Mobile")]
        [InlineData("ANDROID", "Push/Android")]
        [InlineData("cisco", "PushIP/Cisco")]
        [InlineData("unknown", "Push")]
        [InlineData(null, "Push")]
        public void ADeviceGetsItsPushMediaTypeAndRoute(string strDevice, string strMediaType)
        {
            Assert.Equal(strMediaType, Toolbox.GetMediaType(strDevice));
            Assert.Equal("/Routing/" + strMediaType, Toolbox.GetPushRoutingService(strDevice));
        }

        /// <summary>
        /// At most the given number of closed and of unsuccessful alerts are kept, the newest;
        /// open ones all; the list comes newest first. A forwarded alert counts as closed.
        /// </summary>
        [Fact]
        public void AlertListsKeepTheNewestFinishedAlertsNewestFirst()
        {
            var alerts = new List<Alert>
            {
                NewAlert(1, "closed", 50), NewAlert(2, "forwarded", 10), NewAlert(3, "closed", 30),
                NewAlert(4, "failed", 40), NewAlert(5, "canceled", 20), NewAlert(6, "error", 5),
                NewAlert(7, "open", 60), NewAlert(8, "open", 1)
            };

            List<Alert> sorted = Toolbox.SortTickets(alerts, 2);

            Assert.Equal(new[] { 8, 6, 2, 5, 3, 7 }, sorted.Select(a => a.ID).ToArray());
            Assert.Equal("closed", sorted.Single(a => a.ID == 2).Status);
            Assert.Null(Toolbox.SortTickets(new List<Alert> { NewAlert(9, "closed", 1) }, -1));
        }

        [Fact]
        public void TheCommandWordsFollowTheAlertLanguage()
        {
            try
            {
                TicketCommandStrings.SetCommandLanguage("de-DE");
                Assert.Equal(new[] { "JA", "NEIN", "FERTIG" }, new[] { Toolbox.AcceptTicket, Toolbox.DeclineTicket, Toolbox.CloseTicket });

                TicketCommandStrings.SetCommandLanguage("fr");
                Assert.Equal(new[] { "YES", "NO", "FIN" }, new[] { Toolbox.AcceptTicket, Toolbox.DeclineTicket, Toolbox.CloseTicket });
            }
            finally
            {
                TicketCommandStrings.SetCommandLanguage("en");
            }
        }
    }
}
