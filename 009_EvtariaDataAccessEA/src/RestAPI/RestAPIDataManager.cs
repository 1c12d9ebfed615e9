/*
 * Reads, creates, updates and deletes REST API client records through a LINQ to SQL data context
 * from GetDataContext, mapping entities to RestAPIClientInfo. The read methods pair each client
 * with the service ID of its linked outbound webhook, which the two static delegates find by
 * following ServerClient relations between module services. UpdateOutboundWebhookServiceID keeps
 * that relation in step with the info object's OutboundWebhookServiceID. Contexts are opened per
 * call and disposed before returning, and writes that span several tables run in a
 * TransactionScope so their separate SubmitChanges calls commit together or not at all.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.RestAPI;
using System.Transactions;

namespace Evtaria.DataAccess.EA.RestAPI
{
    public class RestAPIDataManager : BaseDataManager
    {
        /// <summary>
        /// Single throws unless exactly one module has the outbound webhooks provider name;
        /// FirstOrDefault returns null when no item of that module is the service that
        /// UpdateOutboundWebhookServiceID related to the client's service.
        /// </summary>
        static readonly Func<MMEADataContext, RestAPIClient, ModuleConfigurationItem> GetOutboundWebhookConfigItem =
            (context, apiClient) => context.Modules.Single(m => (m.ModuleName == Evtaria.Common.Constants.ComponentNames.OUTBOUND_WEBHOOKS))
                .ModuleConfigurationItems.FirstOrDefault(mci => context.ModuleServiceRelations.Any(r => r.RelationType == (int) Evtaria.Models.Modules.ModuleServiceRelationTypes.ServerClient
                    && context.ModuleServices.Any(ms => ms.ID == r.ModuleServiceID && ms.ModuleID == apiClient.ModuleConfigurationItem.ModuleID && ms.ServiceID == apiClient.ModuleConfigurationItem.ServiceID)
                    && context.ModuleServices.Any(ms => ms.ID == r.RelatedModuleServiceID && ms.ServiceID == mci.ServiceID)));

        /// <summary>
        /// Yields the webhook configuration item's service ID, or null when no item matches or its
        /// ID is zero or less.
        /// </summary>
        static readonly Func<MMEADataContext, RestAPIClient, string> GetOutboundWebhookServiceID =
            (context, apiClient) =>
                GetOutboundWebhookConfigItem(context, apiClient).With(
                    mci => (mci.ID > 0) ? mci.ServiceID : null);

        /// <summary>
        /// Returns every client. ToList runs the query while the context is still open, since the
        /// context is disposed when the using block ends. withParameters is passed on to the
        /// mapping, but no load options are set here, unlike in the private overload.
        /// </summary>
        public static List<RestAPIClientInfo> GetRestAPIClients(bool withParameters = false)
        {
            using (var context = GetDataContext())
            {
                return context.RestAPIClients.Select(c => new { c, outboundWebhookServiceId = GetOutboundWebhookServiceID(context, c)}).Select(h => h.c.ToRestAPIClientInfo(withParameters, h.outboundWebhookServiceId)).ToList();
            }
        }

        /// <summary>
        /// Returns null when no client has the ID.
        /// </summary>
        public static RestAPIClientInfo GetRestAPIClient(int id, bool withParameters = false)
        {
            return GetRestAPIClient(c => c.ID == id, withParameters);
        }

        /// <summary>
        /// The client that holds the API key, with its module service, or null.
        /// </summary>
        public static RestAPIClientInfo GetRestAPIClientByApiKey(string apiKey, bool withParameters = false)
        {
            RestAPIClientInfo client = GetRestAPIClient(c => c.APIKey == apiKey, withParameters);
            if (client != null)
                client.ModuleServiceId = ModuleServiceDataManager.GetModuleServiceID(client.ModuleId, client.ServiceID.ToString());
            return client;
        }

        /// <summary>
        /// Shared by both single-client lookups. The predicate stays an expression so that it is
        /// translated to SQL. FirstOrDefault returns the first match, or null.
        /// </summary>
        private static RestAPIClientInfo GetRestAPIClient(System.Linq.Expressions.Expression<Func<RestAPIClient, bool>> predicate, bool withParameters)
        {
            using (var context = GetDataContext())
            {
                // LINQ to SQL accepts LoadOptions only before the context runs its first query, so
                // this must stay ahead of the query below. It loads each event provider's
                // parameters together with the provider.
                if (withParameters)
                    context.LoadOptions = new DataLoadOptions().With(ld =>
                        ld.LoadWith<EventProvider>(ep => ep.EventParameters));

                return context.RestAPIClients.Where(predicate).Select(c => new { c, outboundWebhookServiceId = GetOutboundWebhookServiceID(context, c)}).Select(
                    h => h.c.ToRestAPIClientInfo(withParameters, h.outboundWebhookServiceId)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Brings the ServerClient relation between the client's module service and an
        /// OutboundWebhooks module service in line with OutboundWebhookServiceID, where null means
        /// no webhook.
        /// </summary>
        public static void UpdateOutboundWebhookServiceID(RestAPIClientInfo restApiClient)
        {
            var outboundWebhookConfigID = restApiClient.OutboundWebhookServiceID;
            using (var context = GetDataContext())
            {
                var restApiModuleServiceID = ModuleServiceDataManager.GetModuleServiceID(context, restApiClient.ModuleId, restApiClient.ServiceID.ToString());
                // Finds the first ServerClient relation whose source is the client's module
                // service, joined to the related module service so that its ServiceID can be
                // compared.
                var outboundWebHookConfig =
                        context.ModuleServiceRelations
                            .Join(context.ModuleServices, r => r.RelatedModuleServiceID, ms_webHook => ms_webHook.ID,
                                  (r, ms_webHook) => new {r, ms_webHook})
                            .Where(h => (h.r.ModuleServiceID == restApiModuleServiceID)
                                        && (h.r.RelationType == (int) Evtaria.Models.Modules.ModuleServiceRelationTypes.ServerClient))
                            .Select(h => new {h.r, ModuleServiceID = h.ms_webHook.ServiceID})
                            .FirstOrDefault();

                // There are four cases. No relation and no ID does nothing; no relation and an ID
                // inserts a relation; a relation and no ID deletes it; a relation and a different
                // ID repoints it. For example, a relation to service 5 with ID 7 set is repointed
                // to the OutboundWebhooks module service for 7, while ID 5 leaves it untouched.
                if (outboundWebHookConfig == null)
                {
                    if (outboundWebhookConfigID != null)
                    {
                        var moduleServiceRelation = new ModuleServiceRelation
                        {
                            ModuleServiceID = restApiModuleServiceID,
                            RelatedModuleServiceID = ModuleServiceDataManager.GetModuleServiceID(context, "OutboundWebhooks", outboundWebhookConfigID.ToString()),
                            RelationType = (int)Evtaria.Models.Modules.ModuleServiceRelationTypes.ServerClient
                        };
                        context.ModuleServiceRelations.InsertOnSubmit(moduleServiceRelation);
                        context.SubmitChanges();
                    }
                }
                else
                {
                    if (outboundWebhookConfigID == null)
                    {
                        context.ModuleServiceRelations.DeleteOnSubmit(outboundWebHookConfig.r);
                        context.SubmitChanges();
                    }
                    else
                    {
                        // The values are compared as strings, because the joined ServiceID is text
                        // and the ID is turned to text with ToString.
                        if (outboundWebHookConfig.ModuleServiceID != outboundWebhookConfigID.ToString())
                        {
                            outboundWebHookConfig.r.RelatedModuleServiceID = ModuleServiceDataManager.GetModuleServiceID(context, "OutboundWebhooks", outboundWebhookConfigID.ToString());
                            context.SubmitChanges();
                        }
                    }
                }
            }
        }

        public static void AddRestAPIClient(RestAPIClientInfo apiClientInfo)
        {
            using (var context = GetDataContext())
            {
                using (var transactionScope = new TransactionScope())
                {
                    // The first Update is called with false before the insert. SubmitChanges then
                    // writes the row so the database assigns its IDs, after which Update runs
                    // again with true and is submitted in the same transaction.
                    var restApiClient =
                        new RestAPIClient().With(c => c.Update(apiClientInfo, false));
                    // A client with no module set is attached to the module that ModuleDataManager
                    // finds for "mmwebservice" and "RestAPI".
                    if (restApiClient.ModuleConfigurationItem.ModuleID <= 0)
                    {
                        restApiClient.ModuleConfigurationItem.Module =
                            ModuleDataManager.GetModule(context, "mmwebservice",
                                                        "RestAPI");
                    }

                    context.RestAPIClients.InsertOnSubmit(restApiClient);
                    context.SubmitChanges();
                    restApiClient.Update(apiClientInfo, true);
                    context.SubmitChanges();
                    transactionScope.Complete();
                    // The generated IDs are copied back to the caller's object only after
                    // Complete, so the object is left unchanged if any earlier step throws.
                    apiClientInfo.ID = restApiClient.ID;
                    apiClientInfo.EventProvider.ID = restApiClient.EventProviderID;
                }
            }
        }

        /// <summary>
        /// Updates the stored client when ID is above zero and a row with that ID exists.
        /// Otherwise, including an ID with no matching row, it falls through to AddRestAPIClient,
        /// which opens its own context after this one is disposed.
        /// </summary>
        public static void AddOrUpdateRestAPIClient(RestAPIClientInfo apiClientInfo)
        {
            using (var context = GetDataContext())
            {
                if (apiClientInfo.ID > 0)
                {
                    // Parameters are loaded with the provider only when the caller sent some. This
                    // is set before the query so that the option is still accepted.
                    if (apiClientInfo.EventParameters != null)
                        context.LoadOptions = new DataLoadOptions().With(ld =>
                            ld.LoadWith<EventProvider>(ep => ep.EventParameters));

                    var restApiClient =
                        context.RestAPIClients.Where(c => c.ID == apiClientInfo.ID).FirstOrDefault();
                    if (restApiClient != null)
                    {
                        using (var transactionScope = new TransactionScope())
                        {
                            restApiClient.Update(apiClientInfo, true);
                            // The rows that GetParametersToDelete returns are deleted in the same
                            // SubmitChanges as the update, inside the transaction.
                            var eventParametersToDelete =
                                restApiClient.GetParametersToDelete(apiClientInfo);
                            if (eventParametersToDelete.Any())
                                context.EventParameters.DeleteAllOnSubmit(eventParametersToDelete);
                            context.SubmitChanges();
                            transactionScope.Complete();
                            // Returning here skips the add, and the using blocks still dispose the
                            // scope and the context.
                            return;
                        }
                    }
                }
            }
            
            AddRestAPIClient(apiClientInfo);
        }

        /// <summary>
        /// Nothing happens when no client has the ID. The configuration item and then the event
        /// provider are deleted, each submitted separately but inside one transaction, so both
        /// removals commit or neither does.
        /// </summary>
        public static void DeleteRestAPIClient(int id)
        {
            using (var context = GetDataContext())
            {
                var restApiClient = context.RestAPIClients.Where(c => c.ID == id).FirstOrDefault();
                if (restApiClient != null)
                {
                    using (var transactionScope = new TransactionScope())
                    {
                        context.ModuleConfigurationItems.DeleteOnSubmit(restApiClient.ModuleConfigurationItem);
                        context.SubmitChanges();
                        context.EventProviders.DeleteOnSubmit(restApiClient.EventProvider);
                        context.SubmitChanges();
                        transactionScope.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the clients whose IDs are in ids, which LINQ to SQL turns into an IN list. An
        /// empty list matches no rows.
        /// </summary>
        public static void DeleteRestAPIClients(IEnumerable<int> ids)
        {
            using (var context = GetDataContext())
            {
                var restApiClients = context.RestAPIClients.Where(c => ids.Contains(c.ID));
                if (restApiClients != null)
                {
                    using (var transactionScope = new TransactionScope())
                    {
                        // The event providers are read into a list before the first SubmitChanges,
                        // so the list is fixed from the clients as they stood before their
                        // configuration items were removed. The query is deferred and would
                        // otherwise run again later.
                        var eventProviders =
                            restApiClients.Select(c => c.EventProvider).ToList();
                        context.ModuleConfigurationItems.DeleteAllOnSubmit(restApiClients.Select(c => c.ModuleConfigurationItem));
                        context.SubmitChanges();
                        context.EventProviders.DeleteAllOnSubmit(eventProviders);
                        context.SubmitChanges();
                        transactionScope.Complete();
                    }
                }
            }
        }
    }
}
