using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Evtaria.Common.Security;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Models.AccessControl;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Models;
using Evtaria.WebService.EAClientAPI.Models.Messages;
using Evtaria.Xml;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.WebStarts
{
    /// <summary>
    /// The client API (037) as the mobile client API drives it: a user's alerts, a push device's
    /// registration and the commands it hands to the server's queue.
    /// </summary>
    public class ClientAPIFaultTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static ClientAPIFaultTests()
        {
            DataManager.SetConnectionString(ODBC_CONNECTION, true);
        }

        /// <summary>
        /// An active profile, as the portal stores one; with a role, a custom role that lets it
        /// view the alerts of its own scope.
        /// </summary>
        internal static ClientProfile InsertProfile(bool bWithRole)
        {
            string strName = "webstart" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var profile = new MMPROFILE { PROFNAME = strName, ADRNAME = strName, PROFACTIVE = 1 };
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();
                if (bWithRole)
                {
                    var role = new Role { Name = strName, Enabled = true, Type = (int)RoleTypes.Custom };
                    context.Roles.InsertOnSubmit(role);
                    context.SubmitChanges();
                    context.RolePermissions.InsertOnSubmit(new RolePermission { RoleID = role.ID, Permission = (int)PermissionTypes.ViewAlert, Scope = (int)ScopeTypes.Self });
                    context.ProfileRoles.InsertOnSubmit(new ProfileRole { RoleID = role.ID, ProfileID = profile.ID });
                    context.SubmitChanges();
                }
                return new ClientProfile { Id = profile.ID, Name = strName, Device = "ANDROID" };
            }
        }

        /// <summary>
        /// An open alert addressed to the user, as the server stores one: its ticket, its alert
        /// row, its place in the user's own alerts, and the user, public to all tenants.
        /// </summary>
        internal static int WriteAlert(ClientProfile profile, string strSubject)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var ticket = new MMTICKET { STATUS = "open", TYPE = (int)AlertTypes.User, DESTINATIONID = profile.Id, DESTINATION = profile.Name, PRIORITY = (int)AlertSeverities.Major, CREATIONTIME = DateTime.UtcNow, ALERTTEXT = strSubject, MSGDATA = "<mm_message/>", OPTIONS = 0 };
                var entity = new Entity { EntityType = (int)EntityTypes.User, EntityID = profile.Id, Name = profile.Name, DisplayName = profile.Name };
                context.MMTICKETs.InsertOnSubmit(ticket);
                context.Entities.InsertOnSubmit(entity);
                context.SubmitChanges();
                context.AlertDetails.InsertOnSubmit(new AlertDetail
                {
                    ID = ticket.ID, ShortID = ticket.ID % 10000, Status = (byte)AlertStatus.Open, ViewStatus = (byte)Evtaria.Models.Alerts.AlertStatusViews.Open,
                    Severity = (byte)AlertSeverities.Major, TimeStamp = ticket.CREATIONTIME, Type = (byte)AlertTypes.User, DestinationID = profile.Id,
                    DestinationEntityID = entity.ID, Subject = strSubject, AlertText = strSubject, AlertDestinationID = 0, DeliveriesRequired = 1, AcknowledgementsRequired = 1, SourceType = 0
                });
                context.ProfilesGroupsGroupScopes.InsertOnSubmit(new ProfilesGroupsGroupScope { GroupID = profile.Id, GroupScopes = ticket.ID, Source = 0 });
                if (!context.TenantEntities.Any(te => te.EntityType == (int)EntityTypes.User && te.EntityID == profile.Id))
                    context.TenantEntities.InsertOnSubmit(new TenantEntity { TenantID = null, EntityType = (int)EntityTypes.User, EntityID = profile.Id });
                context.SubmitChanges();
                return ticket.ID;
            }
        }

        /// <summary>
        /// A user's alerts come back whether a role grants the user a scope for them or the user
        /// has no role at all (own alerts then).
        /// </summary>
        [Fact]
        public void AUsersAlertsAreListedWithOrWithoutARole()
        {
            foreach (bool bWithRole in new[] { true, false })
            {
                ClientProfile profile = InsertProfile(bWithRole);
                int nAlertId = WriteAlert(profile, "alert of " + profile.Name);

                var alerts = DataManager.GetAlertsByType(profile, 10, true, true);

                Assert.Contains(nAlertId, alerts.Select(a => a.ID));
            }
        }

        [Fact]
        public void ARegisteredPushDeviceKeepsItsVersion()
        {
            ClientProfile profile = InsertProfile(false);

            Assert.True(DataManager.RegisterPushAdress(profile, "token-" + profile.Name, "device-" + profile.Name, "android", "14.2"));

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                ProfileContactAddress address = context.ProfileContactAddresses.Single(a => a.ProfileID == profile.Id);
                Assert.Equal(new[] { "Push", "Android", "ANDROID", "token-" + profile.Name, "device-" + profile.Name, "14.2" },
                    new[] { address.MediaType, address.Site, address.Device, address.Address, address.DeviceId, address.DeviceVersion });
            }
        }

        /// <summary>
        /// A command reaches the queue that the server reads for the client API, though nothing
        /// had opened that queue in this process before.
        /// </summary>
        [Fact]
        public void AnAlertsOffCommandReachesTheServersQueue()
        {
            CXMLMessage received = null;
            string strUser = "alice" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Read as a stored connection reads it: Mono's queues keep a receive begun on them
            // after Exit, which would take the next message for the server, e.g. of a later site.
            var module = new MSMQConnectionStored
            {
                MessageQueueName = "mmeaclientapirest",
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.In,
                CreateQueueIfNotExists = true,
                MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage =>
                    {
                        if (xmlMessage.GetNodeValue("mm_message/mm_command/param[@name=\"UserNames\"]/value") == strUser)
                            received = xmlMessage;
                        return MessageHandlerResults.MessageHandled;
                    }
                }
            };
            // Sent before anything in this process opened the queue, as the site sends it.
            QueueManager.SendAlertsOffCommand(strUser);
            module.Init();
            try
            {
                for (int i = 0; i < 100 && received == null; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.NotNull(received);
                Assert.Equal("NotifyIfGroupsEmpty", received.GetNodeValue("mm_message/mm_command/@name"));
                Assert.Equal(CXMLMessage.CreateModuleAddress("Internal Profile Manager"), received.GetNodeValue("mm_message/mm_header/@service_to"));
            }
            finally
            {
                module.Exit();
            }
        }

        /// <summary>
        /// A conference started through the mobile API, as the README starts the API, is
        /// handed to the server's side of the client API's queue; the client API's module, on a
        /// queue of its own, leaves it there.
        /// </summary>
        [Fact]
        public void AConferenceStartedThroughTheMobileApiReachesTheServer()
        {
            ClientProfile profile = InsertProfile(false);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-client-api.sql"))
                    context.ExecuteCommand(strStatement);
                context.ExecuteCommand("UPDATE [MMPROFILES] SET [PROFPWD] = {0} WHERE [ID] = {1}", CryptHelper.ComputeHash(profile.Id, "secret"), profile.Id);
            }

            using (var mobile = new SiteHost(SiteHost.ProjectSite("038_EvtariaWebServiceEAClientAPIMobi"), "mmeaclientapi", "web:mmeaclientapirest"))
            using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) })
            {
                HttpResponseMessage response = client.PostAsync(mobile.Url("identity/connect/token"), new FormUrlEncodedContent(new Dictionary<string, string>
                    { { "grant_type", "password" }, { "username", profile.Name }, { "password", "secret" }, { "scope", "api" } })).Result;
                string strToken = (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["access_token"];

                var start = new HttpRequestMessage(HttpMethod.Post, mobile.Url("conference/start"))
                    { Content = new StringContent("{\"userIds\":[" + profile.Id + "],\"originatorNumber\":\"+49301234567\"}", System.Text.Encoding.UTF8, "application/json") };
                start.Headers.Authorization = new AuthenticationHeaderValue("Bearer", strToken);
                response = client.SendAsync(start).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                string strExternalId = (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["externalId"];

                Func<CXMLMessage, bool> conference = m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strExternalId;
                for (int i = 0; i < 100 && !mobile.Received.Any(conference); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Contains(mobile.Received, m => conference(m));
            }
        }
    }
}
