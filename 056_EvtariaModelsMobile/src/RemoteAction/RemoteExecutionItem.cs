/*
 * Request to execute a remote action as JSON: the action id, an optional alert id, parameter
 * values and a PIN string.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class RemoteExecutionItem
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string ActionId = "actionid";
            public const string AlertId = "alertid";
            public const string Parameters = "params";
            public const string Pin = "pin";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.ActionId)]
        public int ActionId { get; set; }

        /// <summary>
        /// Nullable, so a run with no alert sends null under "alertid".
        /// </summary>
        [JsonProperty(JsonPropertyNames.AlertId)]
        public Nullable<int> AlertId { get; set; }

        [JsonProperty(JsonPropertyNames.Parameters)]
        public ExecutableJobParameter[] Parameters { get; set; }

        /// <summary>
        /// A plain string, put into the JSON body exactly as given.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Pin)]
        public string Pin { get; set; }

        #endregion
    }
}
