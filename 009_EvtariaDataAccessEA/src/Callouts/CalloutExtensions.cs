/*
 * Maps callout and callout-instance database entities into model objects by copying each field
 * across. A null entity maps to null instead of throwing, so callers can pass the result of a
 * lookup that may find nothing.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.Callouts;

namespace Evtaria.DataAccess.EA.Callouts
{
    internal static class CalloutExtensions
    {
        public static CalloutInstanceInfo ToCalloutInstanceInfo(this EmergencyCalloutInstance calloutInstance)
        {
            // An absent instance stays absent in the model rather than becoming an empty object.
            if (calloutInstance == null)
            {
                return null;
            }

            // Status is converted by a plain numeric cast to AlertStatus, so an integer with no
            // matching member passes through unchecked as an undefined enum value.
            return new CalloutInstanceInfo
            {
                Id = calloutInstance.ID,
                CalloutId = calloutInstance.EmergencyCalloutID,
                Code = calloutInstance.Code,
                Name = calloutInstance.Name,
                StartedTime = calloutInstance.Started,
                Status = (Common.Definitions.EnterpriseAlert.AlertStatus)calloutInstance.Status,
                StatusDescription = calloutInstance.StatusDescription
            };
        }

        public static CalloutInfo ToCalloutInfo(this EmergencyCallout callout)
        {
            // Same rule of null in, null out as the instance mapping.
            if (callout == null)
            {
                return null;
            }

            return new CalloutInfo
            {
                Id = callout.ID,
                Name = callout.Name,
                Code = callout.Code,
                EventProviderId = callout.EventProviderID,
                Options = callout.Options,
                OwnerID = callout.OwnerID,
                MessageText = callout.MessageText
            };
        }
    }
}
