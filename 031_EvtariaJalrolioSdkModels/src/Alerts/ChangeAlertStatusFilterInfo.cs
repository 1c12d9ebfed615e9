using System;
using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Categories;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// For changing the alert status of a filtered set of alerts filtered. May close the alerts e.g for multiple acknoledgement
    /// </summary>
    [JsonObject]
    public class ChangeAlertStatusFilterInfo
    {
        /// <summary>
        /// (optional)  upper bounded date for the start of the alert's status change history, default is current date
        /// </summary>
        [JsonProperty(PropertyName = "maxDate")]
        public DateTime? MaxDate { get; set; }

        /// <summary>
        /// (optional)  lower bounded date for the start of the alert's status change history, default is minimum possible date
        /// </summary>
        [JsonProperty(PropertyName = "minDate")]
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// (optional) get all alerts only if their categories are in this list, default is all categories
        /// </summary>
        [JsonProperty(PropertyName = "categoryIds")]
        public List<string> CategoryIds { get; set; }

        /// <summary>
        /// (optional) get all alerts only if their teams are in this list, default is all teams
        /// </summary>
        [JsonProperty(PropertyName = "teamIds")]
        public List<string> TeamIds { get; set; }

        /// <summary>
        ///  Whether to include all or only the closest (latest) alert status change history in the incoming results.
        /// </summary>
        [JsonProperty(PropertyName = "scope")]
        public StatusChangeScope Scope { get; set; } = StatusChangeScope.Default;
    }
}
