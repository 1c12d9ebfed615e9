using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.Results;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.RestAPI;
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.WebService.EAWebService.RestAPI;
using Evtaria.WebService.EAWebService.RestAPI.Models.Alerts;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.WebStarts
{
    /// <summary>
    /// The event provider web service's REST API (071) behind its licence check, which the site
    /// passes only with a licensed server: its controllers' actions called as the routes call
    /// them, on the module's proxy to a queue that the test reads as the server.
    /// </summary>
    public class EventProviderRestApiTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        /// <summary>
        /// A REST client of its own event provider, a service of the web service's module, and
        /// the outbound webhook module that the client lookup names, as setup registers them.
        /// </summary>
        private static string InsertRestClient()
        {
            string strKey = Guid.NewGuid().ToString("N");
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                if (!(context.ExecuteQuery<int>("SELECT COUNT(*) FROM [Modules] WHERE [ModuleName] = {0}", Evtaria.Common.Constants.ComponentNames.OUTBOUND_WEBHOOKS).Single() > 0))
                    context.ExecuteCommand("INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status]) VALUES ({0}, {1}, 1, 0, 0, 0)", "mmconnectorhost", Evtaria.Common.Constants.ComponentNames.OUTBOUND_WEBHOOKS);
                var provider = new EventProvider { Name = "rest" + strKey.Substring(0, 8), DisplayName = "Monitoring", ProviderType = EventProviderTypes.RestAPIEventProvider, ServiceID = Guid.NewGuid().ToString(), DateCreated = DateTime.UtcNow };
                context.EventProviders.InsertOnSubmit(provider);
                context.SubmitChanges();
                var service = new ModuleConfigurationItem { ModuleID = context.Modules.First().ID, ServiceID = provider.ServiceID, Name = provider.Name, IsActive = true, LastStatusUpdate = DateTime.UtcNow };
                context.ModuleConfigurationItems.InsertOnSubmit(service);
                context.SubmitChanges();
                context.RestAPIClients.InsertOnSubmit(new RestAPIClient { APIKey = strKey, Options = 0, EventProviderID = provider.ID, ModuleConfigurationItemID = service.ID, LastModified = DateTime.UtcNow });
                context.SubmitChanges();
            }
            return strKey;
        }

        internal sealed class ApiAssemblies : IAssembliesResolver
        {
            private readonly Assembly m_assembly;

            public ApiAssemblies(Assembly assembly)
            {
                m_assembly = assembly;
            }

            public ICollection<Assembly> GetAssemblies()
            {
                return new[] { m_assembly };
            }
        }

        private static T Controller<T>(HttpMethod method, string strUri, string strApiKey, string strJson) where T : ApiController, new()
        {
            var request = new HttpRequestMessage(method, "http://127.0.0.1" + strUri);
            if (strApiKey != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("ApiKey", strApiKey);
            if (strJson != null)
                request.Content = new StringContent(strJson, System.Text.Encoding.UTF8, "application/json");
            var config = new HttpConfiguration();
            // Controllers are looked for in the API's assembly only: this process also holds the
            // Service Manager console commands, whose WPF types Mono can't load.
            config.Services.Replace(typeof(IAssembliesResolver), new ApiAssemblies(typeof(T).Assembly));
            config.MapHttpAttributeRoutes();
            config.EnsureInitialized();
            return new T { Request = request, Configuration = config };
        }

        [Fact]
        public void AClientIsReadWithTheOutboundWebhookRelatedToIt()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strKey = InsertRestClient();
            var webhookId = Guid.NewGuid();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                int nModuleId = context.Modules.Single(m => m.ModuleName == Evtaria.Common.Constants.ComponentNames.OUTBOUND_WEBHOOKS).ID;
                context.ModuleConfigurationItems.InsertOnSubmit(new ModuleConfigurationItem { ModuleID = nModuleId, ServiceID = webhookId.ToString(), Name = "webhook", IsActive = true, LastStatusUpdate = DateTime.UtcNow });
                context.SubmitChanges();
            }
            Evtaria.Models.RestAPI.RestAPIClientInfo client = RestAPIDataManager.GetRestAPIClientByApiKey(strKey);
            Assert.Null(client.OutboundWebhookServiceID);

            client.OutboundWebhookServiceID = webhookId;
            RestAPIDataManager.UpdateOutboundWebhookServiceID(client);
            Assert.Equal(webhookId, RestAPIDataManager.GetRestAPIClientByApiKey(strKey).OutboundWebhookServiceID);
        }

        [Fact]
        public void ARaisedEventReachesTheServerAndAnAlertIsRead()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strQueue = "mmwebservicetest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            CXMLMessage received = null;
            var server = new MSMQConnectionStored
            {
                MessageQueueName = strQueue,
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                MessageQueueType = MessageQueueTypes.InOut,
                CreateQueueIfNotExists = true,
                MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = xmlMessage => MessageHandlerCheckResults.CanHandleMessage,
                    XmlMessageHandler = xmlMessage => { received = xmlMessage; return MessageHandlerResults.MessageHandled; }
                }
            };
            server.Init();

            // The module's proxy as the site sets it up, up to its licence check.
            var proxy = new MessageMasterProxyEA { ComponentName = "EventProviderAPI" };
            proxy.ModuleCommunicator2.MessageQueue = strQueue;
            proxy.ModuleCommunicator2.ServerSide = false;
            Type restProxy = typeof(BaseController).Assembly.GetType("Evtaria.WebService.EAWebService.RestAPI.MessageMasterProxyRestApi");
            typeof(BaseController).GetField("_MessageMasterProxy", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(restProxy, BindingFlags.Public | BindingFlags.Instance, null, new object[] { proxy }, null));
            try
            {
                string strKey = InsertRestClient();

                var unsigned = Controller<EventsController>(HttpMethod.Post, "/rest/events", null, @"{""Title"":""Disk full""}").RaiseEvent().Result;
                Assert.Equal(HttpStatusCode.Unauthorized, Assert.IsType<ResponseMessageResult>(unsigned).Response.StatusCode);
                Assert.IsType<BadRequestErrorMessageResult>(Controller<EventsController>(HttpMethod.Post, "/rest/events", strKey, " ").RaiseEvent().Result);

                var created = Assert.IsType<CreatedAtRouteNegotiatedContentResult<Evtaria.WebService.EAWebService.RestAPI.EventStatus>>(
                    Controller<EventsController>(HttpMethod.Post, "/rest/events", strKey, @"{""Title"":""Disk full"",""Host"":""srv1"",""Load"":97}").RaiseEvent().Result);
                Assert.Equal(EventStatusCodes.Queued, created.Content.StatusCode);
                Assert.Equal(created.Content.ExternalID, created.RouteValues["id"]);

                for (int i = 0; i < 100 && received == null; i++)
                    Thread.Sleep(100);
                Assert.NotNull(received);
                Assert.Equal("NewAlert", received.GetNodeValue("mm_message/mm_event/@name"));
                Assert.Equal(created.Content.ExternalID, received.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"));
                Assert.Equal("srv1", received.GetNodeValue("mm_message/mm_event/param[@name=\"Host\"]/value"));

                // An alert that an event of the client raised, and one of another source.
                var profile = ClientAPIFaultTests.InsertProfile(false);
                int nAlertId = ClientAPIFaultTests.WriteAlert(profile, "alert of " + profile.Name);
                int nOtherAlertId = ClientAPIFaultTests.WriteAlert(profile, "other alert of " + profile.Name);
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                {
                    ModuleConfigurationItem service = context.RestAPIClients.Single(c => c.APIKey == strKey).ModuleConfigurationItem;
                    AlertDetail detail = context.AlertDetails.Single(a => a.ID == nAlertId);
                    detail.SourceType = (int)EntityTypes.ModuleService;
                    detail.SourceID = ModuleServiceDataManager.GetModuleServiceID(service.ModuleID, service.ServiceID);
                    context.SubmitChanges();
                }
                var alert = Assert.IsType<OkNegotiatedContentResult<AlertInfo>>(Controller<AlertsController>(HttpMethod.Get, "/rest/alerts/" + nAlertId, strKey, null).GetAlert(nAlertId));
                Assert.Equal("alert of " + profile.Name, alert.Content.Subject);
                Assert.Equal(AlertStatusCodes.Open, alert.Content.Status);
                Assert.Equal(profile.Name, alert.Content.DestinationUser.UserName);
                Assert.Equal(HttpStatusCode.Forbidden, Assert.IsType<StatusCodeResult>(Controller<AlertsController>(HttpMethod.Get, "/rest/alerts/" + nOtherAlertId, strKey, null).GetAlert(nOtherAlertId)).StatusCode);
                Assert.IsType<NotFoundResult>(Controller<AlertsController>(HttpMethod.Get, "/rest/alerts/999999999", strKey, null).GetAlert(999999999));
            }
            finally
            {
                typeof(BaseController).GetField("_MessageMasterProxy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                proxy.Exit();
                server.Exit();
            }
        }
    }
}
