/*
 * Lists countries with ISO code, currency, voice and SMS numbers and a VAT flag. These classes
 * carry no JsonProperty attributes, so the serializer's naming settings decide their keys.
 */
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Availability
{
    public class AvailabilityDefinitions
    {
        public List<Country> Countries { get; set; }
    }

    public class Country
    { 
        public string ISOCode { get; set; }
        public string Currency { get; set; }
        public string VoipPhoneNumber { get; set; }

        public string SmsPhoneNumber { get; set; }

        public bool VatRequired { get; set; } = false;
    }
}
