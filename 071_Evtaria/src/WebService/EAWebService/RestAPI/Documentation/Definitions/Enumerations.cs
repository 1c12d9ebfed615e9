/*
 * Readable descriptions for enumeration values, keyed first by enum type and then by enum value.
 * Only EventStatusCodes has entries.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using EAWS = Evtaria.WebService.EAWebService;
using EAWSD = Evtaria.WebService.EAWebService.RestAPI.Documentation;

using MMEAD = Evtaria.WebService.EAWebService.RestAPI.Models.Events;

namespace Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions
{
    internal static class Enumerations
    {
        /// <summary>
        /// Inner keys are boxed enum values. A lookup must pass the enum value itself, such as
        /// EventStatusCodes.Failed, and not its integer 2, because a boxed int never equals a boxed
        /// enum.
        /// </summary>
        internal static readonly Dictionary<Type, Dictionary<object, string>> EnumerationDescriptions = new Dictionary<Type, Dictionary<object, string>>()
        {
            { typeof(MMEAD.EventStatusCodes), new Dictionary<object, string>() {
                    { MMEAD.EventStatusCodes.Queued, "Event is queued for transmission to Enterprise Alert®" },
                    { MMEAD.EventStatusCodes.Transmitted, "Event was successfully transmitted to Enterprise Alert®" },
                    { MMEAD.EventStatusCodes.Failed, "Event transmission to Enterprise Alert® has failed" },
                    { MMEAD.EventStatusCodes.Processed, "Event was processed in Enterprise Alert®, policies may have been applied and alerts may have been created" },
                } },
        };
    }
}
