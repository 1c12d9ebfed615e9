/*
 * Result of an adoption check: a validity flag, a plan code, and counts of available and required
 * licenses. Nothing here ties IsValid to the counts; whoever builds the result sets each value.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Branches
{
    [JsonObject]
    public class AdoptionValidationResult
    {
        [JsonProperty("availableLicenses")]
        public int AvailableLicenses { get; set; }

        [JsonProperty("isValid")]
        public bool IsValid { get; set; }

        [JsonProperty("planCode")]
        public string PlanCode { get; set; }

        [JsonProperty("requiredLicenses")]
        public int RequiredLicenses { get; set; }
    }
}
