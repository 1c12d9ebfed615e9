/*
 * Request body carrying the required ownerEmail, set through its constructor.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    using Newtonsoft.Json;

    [JsonObject]
    public class SubscriptionAdoptionInfo
    {
        [JsonProperty("ownerEmail", Required = Required.Always)]
        public string OwnerEmail { get; set; }

        /// <summary>
        /// No parameterless constructor is declared, so code creating it must pass the address.
        /// </summary>
        public SubscriptionAdoptionInfo(string ownerMail)
        {
            OwnerEmail = ownerMail;
        }
    }
}
