namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    /// <summary>
    /// Created by ContactAddressConverter whenever the JSON has a "countryCode" key.
    /// </summary>
    [JsonObject]
    public class PhoneContactAddressInfo : ContactAddressInfo
    {
        /// <summary>
        /// ISO 3166-1 alpha-2 code of a phone number (e.g. +49 for Germany)
        /// </summary>
        [JsonProperty("countryCode")]
        public string PhoneNumberCountryCode { get; set; }

        /// <summary>
        /// Flag that indicates whether a phone number has been validated.
        /// "NONE" means not confirmed yet.
        /// "VALIDATED" means already confirmed.
        /// "FAILED" means the confirmation has failed.
        /// </summary>
        [JsonProperty("validationStatus")]
        public PhoneAddressValidationStatus ValidationStatus { get; set; }
    }
}
