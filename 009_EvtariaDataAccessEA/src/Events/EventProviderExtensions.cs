/*
 * Converts event provider and parameter entities into their Info models and writes Info models
 * back onto the entities. ToEventProviderInfo copies the provider's fields and can also map each
 * parameter through ToEventParameterInfo. The provider Update overwrites the scalar fields, then
 * matches the entity's parameter collection against the incoming list by ID: it removes, updates
 * in place, and adds. Both Update methods pass optional strings through ToStringOrDefault, so null
 * or empty text gets a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Events;
using Evtaria.Common.Helper;

namespace Evtaria.DataAccess.EA.Events
{
    public static class EventProviderExtensions
    {
        public static EventProviderInfo ToEventProviderInfo(this EventProvider provider, bool withParams)
        {
            if (provider == null)
                return null;
            var result = new EventProviderInfo
            {
                ID = provider.ID,
                ServiceID = provider.ServiceID,
                Name = provider.Name,
                Description = provider.Description
            };
            // A display name that is null, empty or whitespace falls back to Name, so callers
            // always get a label when Name is set.
            result.DisplayName = string.IsNullOrWhiteSpace(provider.DisplayName) ? provider.Name : provider.DisplayName;
            result.ClientAddress = provider.ClientAddress;
            result.CreatedAt = provider.DateCreated;
            result.LicenseName = provider.LicenseName;
            result.ResponseAddress = provider.ResponseAddress;
            result.UserId = provider.UserID;
            result.Options = provider.ProviderOptions;
            result.Type = provider.ProviderType;
            result.ImageUrl = provider.ImageUrl;
            // When withParams is false, or the entity has no parameter collection, EventParameters
            // stays null.
            result.EventParameters = withParams
                ? provider.EventParameters?.Select(p => p.ToEventParameterInfo()).ToList()
                : null;
            return result;
        }

        public static EventParameterInfo ToEventParameterInfo(this EventParameter parameter)
        {
            return new EventParameterInfo
            {
                ID = parameter.ID,
                ProviderID = parameter.ProviderID,
                Name = parameter.Name,
                Description = parameter.Description,
                DisplayName = string.IsNullOrWhiteSpace(parameter.DisplayName) ? parameter.Name : parameter.DisplayName,
                XPath = parameter.XPath,
                Path = parameter.Path,
                Options = parameter.ParameterOptions
            };
        }
        

        public static void Update(this EventProvider provider, EventProviderInfo providerInfo)
        {
            if (providerInfo == null)
                return;
            // The ID is copied only onto a new entity whose ID is still 0, so an existing entity's
            // key is never overwritten.
            if(provider.ID == 0)
                provider.ID = providerInfo.ID;
            provider.Name = providerInfo.Name;
            provider.ServiceID = providerInfo.ServiceID;
            provider.Description = ToStringOrDefault(providerInfo.Description, "");
            // ToStringOrDefault checks only for null or empty, so a whitespace display name is
            // kept here, unlike in ToEventProviderInfo.
            provider.DisplayName = ToStringOrDefault(providerInfo.DisplayName, providerInfo.Name);
            provider.ClientAddress = ToStringOrDefault(providerInfo.ClientAddress, "");
            provider.DateCreated = DateTimeHelper.RemoveMilliseconds(providerInfo.CreatedAt);
            provider.LicenseName = providerInfo.LicenseName;
            provider.ResponseAddress = providerInfo.ResponseAddress;
            provider.UserID = providerInfo.UserId;
            provider.Options = (int)providerInfo.Options;
            provider.Type = (int)providerInfo.Type;
            provider.ImageUrl = providerInfo.ImageUrl;
            // A null incoming parameter list leaves the stored parameters untouched. This means an
            // Info built with withParams false does not delete parameters on the way back.
            if (providerInfo.EventParameters != null && provider.EventParameters != null)
            {
                // The snapshot lets Remove change provider.EventParameters without changing the
                // sequence being looped over. Example: stored IDs {1,2} and incoming IDs {2,3}
                // remove 1, update 2 and add 3.
                foreach (var prm in provider.EventParameters.Where(prm => !providerInfo.EventParameters.Any(p => p.ID == prm.ID)).ToList().ToArray())
                {
                    provider.EventParameters.Remove(prm);
                }

                foreach (var prm in provider.EventParameters.ToList())
                {
                    var updated = providerInfo.EventParameters.FirstOrDefault(p => p.ID == prm.ID);
                    Update(prm, updated);
                }

                // Incoming entries whose IDs are not stored yet become new entities. Update copies
                // their ID, since the new entity starts at 0, and then ProviderID is forced to
                // this provider.
                foreach (var prm in providerInfo.EventParameters.Where(prm => !provider.EventParameters.Any(p => p.ID == prm.ID)).ToList())
                {
                    var newParam = new EventParameter();
                    Update(newParam, prm);
                    newParam.ProviderID = provider.ID;
                    provider.EventParameters.Add(newParam);
                }
            }
            
        }

        public static void Update(this EventParameter parameter, EventParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
                return;
            if(parameter.ID == 0)
                parameter.ID = parameterInfo.ID;
            // As with ID, ProviderID is set only when unset, so an existing parameter keeps its
            // owner.
            if (parameter.ProviderID == 0)
                parameter.ProviderID = parameterInfo.ProviderID;
            parameter.Name = parameterInfo.Name;
            parameter.Description = ToStringOrDefault(parameterInfo.Description, "");
            parameter.DisplayName = ToStringOrDefault(parameterInfo.DisplayName, parameterInfo.Name);
            parameter.XPath = ToStringOrDefault(parameterInfo.XPath, "");
            parameter.Path = parameterInfo.Path;
            parameter.Options = (int) parameterInfo.Options;
        }

        /// <summary>
        /// Both null and "" give defaultValue, for example ("", "x") returns "x" and (" ", "x")
        /// returns " ".
        /// </summary>
        private static string ToStringOrDefault(string value, string defaultValue = "")
        {
            return !String.IsNullOrEmpty(value) ? value : defaultValue;
        }
    }
}
