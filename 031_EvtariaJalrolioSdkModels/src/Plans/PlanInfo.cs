/*
 * Describes a plan: its id, name and display texts, a list of PlanFeature name/value pairs, an
 * upgrade target code and add-on keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Plans
{
    [JsonObject()]
    public class PlanInfo
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("display")]
        public string Display { get; set; }

        [JsonProperty("featureDescription")]
        public string FeatureDescription { get; set; }

        /// <summary>
        /// This stays null when the JSON has no "features" key, because no default list is created.
        /// </summary>
        [JsonProperty("features")]
        public List<PlanFeature> Features { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("upgradeDescription")]
        public string UpgradeDescription { get; set; }

        [JsonProperty("upgradePlanCode")]
        public string UpgradePlanCode { get; set; }

        /// <summary>
        /// The C# names spell "AddOn" while the JSON keys spell "Addon"; the keys are what is sent
        /// and read.
        /// </summary>
        [JsonProperty("userAddonKey")]
        public string UserAddOnKey { get; set; }

        [JsonProperty("phoneNumberAddonKey")]
        public string PhoneNumberAddOnKey { get; set; }
    }
}
