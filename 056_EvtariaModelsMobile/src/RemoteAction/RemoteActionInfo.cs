/*
 * Summary of one remote action as JSON: name, description, whether it shows on the dashboard, when
 * it last ran, the parameters it takes and whether a PIN is needed to run it.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class RemoteActionInfo
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Description = "dscrptn";
            public const string DisplayOnDashboard = "ondashboard";
            public const string Id = "id";
            public const string LastExecutionDate = "lexdate";
            public const string Name = "name";
            public const string ParameterDefinitions = "prmdf";
            public const string PinRequired = "pinreq";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.Description)]
        public string Description { get; set; }

        [JsonProperty(JsonPropertyNames.DisplayOnDashboard)]
        public Boolean DisplayOnDashboard { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so JSON null is sent when no last execution date is set. In JobDetails, by
        /// contrast, a missing date defaults to MinValue.
        /// </summary>
        [JsonProperty(JsonPropertyNames.LastExecutionDate)]
        public DateTime? LastExecutionDate { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        /// <summary>
        /// The key "prmdf" (the constant ParameterDefinitions) maps to Parameters. Each entry is a
        /// Parameter definition.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ParameterDefinitions)]
        public Parameter[] Parameters { get; set; }

        /// <summary>
        /// Only a flag. The PIN value itself goes in RemoteExecutionItem.Pin.
        /// </summary>
        [JsonProperty(JsonPropertyNames.PinRequired)]
        public Boolean PinRequired { get; set; }

        #endregion
    }
}
