/*
 * Presents the REST API clients held by RestAPIDataManager as an editable "Services" configuration
 * list and writes edits back to that store. When the OutboundWebhooks module is licensed, a
 * ModuleConfigurationXml for it is created on first use, and its own "Services" list is loaded
 * alongside so client entries can refer to webhook services. RequestConfig rebuilds the client
 * list from the store and stamps LastConfigRequest. Update inserts new entries, saves modified
 * ones, deletes clients whose entries were removed, prunes webhook services no client references,
 * and then pushes the webhook configuration. Update calls RequestConfig itself when the cached
 * data is older than 30 seconds.
 */
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.DataAccess.EA.RestAPI;
using Evtaria.Models.RestAPI;
using Evtaria.Web.UI.Policies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evtaria.Web.UI.Modules
{
    public class ModuleConfigurationRestAPI : ModuleConfigurationBase
    {
        /// <summary>
        /// Cached configuration of the licensed OutboundWebhooks module; it stays null while that
        /// module is not licensed, so lookups on it use ?. and yield a null list.
        /// </summary>
        private ModuleConfigurationXml _OutboundWebhooksConfig;

        /// <summary>
        /// Creates the webhook configuration once and reuses it; a null result is not cached, so a
        /// later call checks the license again.
        /// </summary>
        private ModuleConfigurationXml GetOutboundWebhooksConfig()
        {
            if (_OutboundWebhooksConfig == null)
            {
                ModuleUIInfo moduleMmcHost = ModuleManager.GetLicensedModule("OutboundWebhooks", "mmconnectorhost");

                if (moduleMmcHost == null)
                {
                    return null;
                }

                _OutboundWebhooksConfig = new ModuleConfigurationXml(moduleMmcHost);
            }

            return _OutboundWebhooksConfig;
        }

        public ModuleConfigurationRestAPI(ModuleUIInfo module)
            : base(module)
        {
        }

        public override bool ConfigIsUpToDate
        {
            get
            {
                // Config counts as current for 30 seconds: requested at 10:00:00 UTC, it is stale
                // from 10:00:30 on.
                return LastConfigRequest.AddSeconds(30) > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Clients as last read from the store, kept in step by Update so that removed entries can
        /// be found by comparing against the list members.
        /// </summary>
        private List<RestAPIClientInfo> RestAPIClients { get; set; }

        private ConfigItemList GetRestApiClientsConfigList(bool bClearExisting)
        {
            // Passing true discards both cached dictionaries, global items included, and rebuilds
            // "Services" from an empty template; false only creates what is missing.
            if (m_dictConfigurationItemsLists == null | bClearExisting)
            {
                m_dictConfigurationItemsGlobal = new Dictionary<string, ConfigItemGlobal>();
                m_dictConfigurationItemsLists = new Dictionary<string, ConfigItemList>();
            }

            if (!m_dictConfigurationItemsLists.ContainsKey("Services") | bClearExisting)
            {
                m_dictConfigurationItemsLists["Services"] = ConfigurationExtensionsRestAPI.CreateConfigList();
            }

            return m_dictConfigurationItemsLists["Services"];
        }

        public override void RequestConfig(TimeSpan? tsTimeout)
        {
            if (Module.InitializationStatus != ModuleInitializationStatuses.Initialized)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleNotInitialized, Module);
            }

            // The webhook config is loaded first because the client list's descriptor and each
            // member are built against its "Services" list.
            RequestOutboundWebhooksConfig(tsTimeout);

            ConfigItemList configListOutboundWebhooks = _OutboundWebhooksConfig?.GetConfigItemList("Services");

            ConfigItemList configListRestApiClients = GetRestApiClientsConfigList(true);

            ConfigurationExtensionsRestAPI.AddOutboundWebhookConfigDescriptor(configListRestApiClients, configListOutboundWebhooks);

            RestAPIClients = RestAPIDataManager.GetRestAPIClients(true);

            foreach (RestAPIClientInfo restAPIClientInfo in RestAPIClients)
            {
                ConfigItemListMember configItemListMember = restAPIClientInfo.ToConfigItemListMember(configListRestApiClients, configListOutboundWebhooks);
                // Each member is keyed by the client's stored ID; Update treats an ID of zero or
                // less as an entry not yet in the store.
                configListRestApiClients.Members.Add(configItemListMember.ID, configItemListMember);
            }

            ConfigLanguage = Thread.CurrentThread.CurrentCulture;
            LastConfigRequest = DateTime.UtcNow;
        }

        public void RequestOutboundWebhooksConfig(TimeSpan? tsTimeout)
        {
            ModuleConfigurationXml outboundWebhooksConfigXml = GetOutboundWebhooksConfig();

            if (outboundWebhooksConfigXml == null)
            {
                return;
            }

            outboundWebhooksConfigXml.RequestConfig(tsTimeout);
        }

        public override void Update(bool bUpdateAndRefresh, TimeSpan? requestTimeout = null, TimeSpan? updateTimeout = null)
        {
            if (!ConfigIsUpToDate)
            {
                RequestConfig(requestTimeout);
            }

            ConfigItemList configListOutboundWebhooks = _OutboundWebhooksConfig?.GetConfigItemList("Services");

            ConfigItemList webApiMembersList = GetRestApiClientsConfigList(false);
            var addedClients = new List<RestAPIClientInfo>();

            foreach (ConfigItemListMember webApiMember in webApiMembersList.Members.Values)
            {
                if (webApiMember.ID <= 0)
                {
                    var newClient = new RestAPIClientInfo { ModuleId = Module.Id };
                    ConfigurationExtensionsRestAPI.Update(newClient, webApiMember, configListOutboundWebhooks);
                    RestAPIDataManager.AddRestAPIClient(newClient);
                    RestAPIDataManager.UpdateOutboundWebhookServiceID(newClient);
                    // The store-assigned ID is written back to the member, but the list key stays
                    // the value the member was added under.
                    webApiMember.ID = newClient.ID;
                    addedClients.Add(newClient);
                    EventProviderManager.RefreshEventProvider(newClient.EventProvider.ID);
                }
                else if (webApiMember.Modified)
                {
                    RestAPIClientInfo restAPIClientInfo = RestAPIDataManager.GetRestAPIClient(webApiMember.ID);
                    ConfigurationExtensionsRestAPI.Update(restAPIClientInfo, webApiMember, configListOutboundWebhooks);
                    restAPIClientInfo.LastModified = DateTime.UtcNow;
                    RestAPIDataManager.AddOrUpdateRestAPIClient(restAPIClientInfo);
                    RestAPIDataManager.UpdateOutboundWebhookServiceID(restAPIClientInfo);
                    RestAPIClients.RemoveAll(c => c.ID == restAPIClientInfo.ID);
                    RestAPIClients.Add(restAPIClientInfo);

                    EventProviderManager.RefreshEventProvider(restAPIClientInfo.EventProvider.ID);
                }
            }

            // A stored client whose ID is no longer a key in the list was removed from the list
            // and is deleted from the store.
            IEnumerable<RestAPIClientInfo> clientsToDelete = RestAPIClients.Where(c => !webApiMembersList.Members.Keys.Any(id => id == c.ID));

            if (clientsToDelete.Any())
            {
                RestAPIDataManager.DeleteRestAPIClients(clientsToDelete.Select(c => c.ID));
                RestAPIClients.RemoveAll(c => clientsToDelete.Contains(c));
            }

            // New clients are appended only after the deletion pass; their fresh IDs need not
            // match any list key, so adding them earlier would mark them for deletion.
            RestAPIClients.AddRange(addedClients);

            if (configListOutboundWebhooks != null)
            {
                // Webhook services whose ServiceId no remaining client points to through
                // OutboundWebhookServiceID are removed before the webhook configuration is saved.
                var owhGuidsToDelete = configListOutboundWebhooks.Members.Values.Select(m => m.ServiceId).ToList()
                    .Where(owhGuid => !RestAPIClients.Any(c => c.OutboundWebhookServiceID == owhGuid));
                configListOutboundWebhooks.DeleteMembersByServiceId(owhGuidsToDelete);

                _OutboundWebhooksConfig.Update(bUpdateAndRefresh, requestTimeout, updateTimeout);
            }

            if (bUpdateAndRefresh)
            {
                // Reloads from the store so the list is rebuilt with the saved clients keyed by
                // their stored IDs.
                RequestConfig(requestTimeout);
            }
        }
    }
}
