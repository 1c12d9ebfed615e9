/*
 * Converts REST API client entities to RestAPIClientInfo models and applies such models back onto
 * entities. Reading goes through ToRestAPIClientInfo and ToRestAPIEventParameterInfo, which take
 * most fields from the client's ModuleConfigurationItem. Writing goes through the two Update
 * methods. The client-level Update hands provider fields to EventProvider.Update, then reconciles
 * RestAPIEventParameters by ID: it updates matches and adds unmatched info items.
 * GetParametersToDelete computes the opposite side, namely the entity parameters whose IDs no
 * longer appear in the info list.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models.Events;
using Evtaria.Models.RestAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.RestAPI
{
    static class RestAPIExtensions
    {
        public static RestAPIClientInfo ToRestAPIClientInfo(this RestAPIClient apiClient, bool withParams, string webhookServiceId)
        {
            // Delegates with 0 as the module service ID.
            return ToRestAPIClientInfo(apiClient, withParams, 0, webhookServiceId);
        }

        public static RestAPIClientInfo ToRestAPIClientInfo(this RestAPIClient apiClient, bool withParams, int moduleServiceId, string webhookServiceId)
        {
            // The parse result is ignored, so a missing or malformed ServiceID leaves serviceId as
            // Guid.Empty. ModuleConfigurationItem must be non-null here.
            Guid.TryParse(apiClient.ModuleConfigurationItem.ServiceID, out var serviceId);
            Guid? outboundWebhookServiceId = null;
            // Unlike ServiceID, an unparseable webhook ID yields null rather than Guid.Empty.
            if (Guid.TryParse(webhookServiceId, out var id))
            {
                outboundWebhookServiceId = id;
            }
            // The same withParams flag controls both the client's event parameters and the
            // provider conversion. When it is false, EventParameters is null rather than empty.
            return new RestAPIClientInfo
            {
                ID = apiClient.ID,
                ServiceID = serviceId,
                OutboundWebhookServiceID = outboundWebhookServiceId,
                Name = apiClient.ModuleConfigurationItem.Name,
                ModuleId = apiClient.ModuleConfigurationItem.ModuleID,
                ModuleServiceId = moduleServiceId,
                Active = apiClient.ModuleConfigurationItem.IsActive,
                Status = apiClient.ModuleConfigurationItem.Status,
                StatusCode = apiClient.ModuleConfigurationItem.StatusCode,
                StatusDescription = apiClient.ModuleConfigurationItem.StatusDescription,
                StatusDescriptionDE = apiClient.ModuleConfigurationItem.StatusDescription_DE,
                ErrorCode = apiClient.ModuleConfigurationItem.ErrorCode,
                LastStatusUpdate = apiClient.ModuleConfigurationItem.LastStatusUpdate,
                LastModified = apiClient.LastModified,
                APIKey = apiClient.APIKey,
                Options = EnumHelper.ParseToEnum<RestAPIClientOptions>(apiClient.Options, default(RestAPIClientOptions)),
                EventParameters = withParams ? apiClient.RestAPIEventParameters?.Select(p => p.ToRestAPIEventParameterInfo()).ToList() : null,
                EventProvider = apiClient.EventProvider.ToEventProviderInfo(withParams)
            };
        }

        public static RestAPIEventParameterInfo ToRestAPIEventParameterInfo(this RestAPIEventParameter parameter)
        {
            return new RestAPIEventParameterInfo
            {
                ID = parameter.ID,
                Path = parameter.Path,
                Options = EnumHelper.ParseToEnum<RestAPIEventParameterOptions>(parameter.Options, default(RestAPIEventParameterOptions)),
                RestAPIClientID = parameter.RestAPIClientID,
                EventParameter = parameter.EventParameter.ToEventParameterInfo()
            };
        }

        public static List<EventParameter> GetParametersToDelete(this RestAPIClient apiClient, RestAPIClientInfo apiClientInfo)
        {
            // If either list is null, the result is an empty list. For example, entity parameter
            // IDs 1, 2, 3 and info IDs 2, 3, 0 return only parameter 1's EventParameter, and info
            // items with ID 0 match nothing.
            return apiClientInfo.EventParameters != null && apiClient.RestAPIEventParameters != null ?
                apiClient.RestAPIEventParameters.Where(prm => !apiClientInfo.EventParameters.Any(p => p.ID == prm.ID)).Select(prm => prm.EventParameter).ToList() :
                new List<EventParameter>();
        }

        public static void Update(this RestAPIClient apiClient, RestAPIClientInfo apiClientInfo, bool bUpdateParameters)
        {
            // A null info leaves the entity completely unchanged.
            if (apiClientInfo == null)
            {
                return;
            }

            // The ID is copied only onto an unsaved entity (ID 0), so an existing ID is never
            // overwritten.
            if (apiClient.ID == 0)
            {
                apiClient.ID = apiClientInfo.ID;
            }

            if (apiClient.ModuleConfigurationItem == null)
            {
                // Created on demand so the field copies below have a target.
                apiClient.ModuleConfigurationItem = new ModuleConfigurationItem();
            }
            apiClient.ModuleConfigurationItem.IsActive = apiClientInfo.Active;
            apiClient.ModuleConfigurationItem.Name = apiClientInfo.Name;
            apiClient.ModuleConfigurationItem.ServiceID = apiClientInfo.ServiceID.ToString();
            apiClient.ModuleConfigurationItem.Status = apiClientInfo.Status;
            apiClient.ModuleConfigurationItem.StatusCode = apiClientInfo.StatusCode;
            apiClient.ModuleConfigurationItem.StatusDescription = apiClientInfo.StatusDescription;
            apiClient.ModuleConfigurationItem.StatusDescription_DE = apiClientInfo.StatusDescriptionDE;
            apiClient.ModuleConfigurationItem.ErrorCode = apiClientInfo.ErrorCode;
            // The timestamp is passed through DateTimeHelper.RemoveMilliseconds before being
            // stored.
            apiClient.ModuleConfigurationItem.LastStatusUpdate = Common.Helper.DateTimeHelper.RemoveMilliseconds(apiClientInfo.LastStatusUpdate);
            apiClient.LastModified = apiClientInfo.LastModified;
            apiClient.APIKey = apiClientInfo.APIKey;
            apiClient.Options = (int)(apiClientInfo.Options);
            // A provider entity is created only when the info carries one.
            if (apiClient.EventProvider == null && apiClientInfo.EventProvider != null)
            {
                apiClient.EventProvider = new EventProvider();
            }
            // This clears EventParameters on the caller's own info object, so EventProvider.Update
            // receives no provider-level parameter list. The cast requires the info's
            // EventProvider to be an EventProviderInfo.
            if ( bUpdateParameters)
            {
                ((EventProviderInfo)apiClientInfo.EventProvider).EventParameters = null;
            }
            apiClient.EventProvider.Update(apiClientInfo.EventProvider);
            // This is assigned after Update, so the provider's ServiceID matches the client's
            // ServiceID whatever Update wrote.
            apiClient.EventProvider.ServiceID = apiClientInfo.ServiceID.ToString();

            // Without bUpdateParameters, the existing RestAPIEventParameters are left as they are.
            if (!bUpdateParameters)
            {
                return;
            }

            // Reconciliation runs only when both lists exist; a null list on either side skips
            // adding and updating entirely.
            if (apiClientInfo.EventParameters != null && apiClient.RestAPIEventParameters != null)
            {
                // ToList takes a snapshot, because the loop below adds to the same collection.
                foreach (var prm in apiClient.RestAPIEventParameters.ToList())
                {
                    // Entity parameters with no matching info yield null here, and Update returns
                    // early on null, so they stay unchanged. Their removal is found separately
                    // through GetParametersToDelete.
                    var parameterInfo = apiClientInfo.EventParameters.FirstOrDefault(p => p.ID == prm.ID);
                    prm.Update(parameterInfo);
                }

                // Add new parameters
                foreach (var prmInfo in apiClientInfo.EventParameters.Where(prm => !apiClient.RestAPIEventParameters.Any(p => p.ID == prm.ID)).ToList())
                {
                    // Items counted as new are those whose ID matches no entity parameter, which
                    // typically includes ID 0.
                    var newPrm = new RestAPIEventParameter();
                    newPrm.Update(prmInfo);
                    // Set after Update because Update may create the EventParameter; this ties the
                    // new parameter to the client's provider.
                    newPrm.EventParameter.ProviderID = apiClient.EventProviderID;
                    apiClient.RestAPIEventParameters.Add(newPrm);
                }
            }
        }

        public static void Update(this RestAPIEventParameter parameter, RestAPIEventParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                return;
            }

            // Same rule as for the client: the info ID is adopted only while the entity is
            // unsaved.
            if (parameter.ID == 0)
            {
                parameter.ID = parameterInfo.ID;
            }
            parameter.Path = parameterInfo.Path;
            parameter.Options = (int)parameterInfo.Options;
            // An EventParameter entity is created only when the info supplies one.
            if (parameter.EventParameter == null && parameterInfo.EventParameter != null)
            {
                parameter.EventParameter = new EventParameter();
            }
            parameter.EventParameter.Update(parameterInfo.EventParameter);
        }
    }
}
