/*
 * Full record of one remote-action job as JSON. It covers which action ran (ActionId, ActionType,
 * Name, Definition), who created and executed it, and when it was created, started and executed.
 * It also holds the parameters it was given, its status and its result code. Users appear as
 * strings, not ids. Several keys drop vowels ("dscrptn", "crtnuser"), so take keys from the
 * constants rather than guessing them from property names.
 */
using Evtaria.Models.Mobile.RemoteAction.Enumerations;
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class JobDetails
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string ActionId = "aid";
            public const string ActionType = "type";
            public const string CreationUser = "crtnuser";
            public const string Definition = "definition";
            public const string DefinitionDescription = "definitiondscrptn";
            public const string Description = "dscrptn";
            public const string ExecutionDate = "execdate";
            public const string ExecutionParameters = "execparams";
            public const string ExecutionUser = "execuser";
            public const string Id = "id";
            public const string ModuleConnection = "mdlconnection";
            public const string Name = "name";
            public const string Options = "options";
            public const string ResultCode = "rsltcode";
            public const string CreationDate = "crtdate";
            public const string StartDate = "startdate";
            public const string Status = "status";
            public const string StatusDescription = "statusdscrptn";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.ActionId)]
        public int ActionId { get; set; }

        [JsonProperty(JsonPropertyNames.ActionType)]
        public RemoteActionTypes ActionType { get; set; }

        [JsonProperty(JsonPropertyNames.CreationUser)]
        public string CreationUser { get; set; }

        [JsonProperty(JsonPropertyNames.Definition)]
        public string Definition { get; set; }

        [JsonProperty(JsonPropertyNames.DefinitionDescription)]
        public string DefinitionDescription { get; set; }

        [JsonProperty(JsonPropertyNames.Description)]
        public string Description { get; set; }

        /// <summary>
        /// The property name and key differ: LastTimestamp is read from and written to "execdate",
        /// the key named ExecutionDate.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ExecutionDate)]
        public DateTime LastTimestamp { get; set; }

        /// <summary>
        /// Uses the same parameter type that RemoteExecutionItem sends, so values come back as
        /// strings. Null when the key is absent.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ExecutionParameters)]
        public ExecutableJobParameter[] ExecutionParameters { get; set; }

        [JsonProperty(JsonPropertyNames.ExecutionUser)]
        public string ExecutionUser { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int Id { get; set; }

        [JsonProperty(JsonPropertyNames.ModuleConnection)]
        public string ModuleConnection { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        /// <summary>
        /// A raw Int32 that this class neither interprets nor checks. It is passed through
        /// unchanged.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Options)]
        public Int32 Options { get; set; }

        [JsonProperty(JsonPropertyNames.ResultCode)]
        public Int32 ResultCode { get; set; }

        /// <summary>
        /// CreationDate, StartDate and LastTimestamp are non-nullable, so a missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(JsonPropertyNames.CreationDate)]
        public DateTime CreationDate { get; set; }

        [JsonProperty(JsonPropertyNames.StartDate)]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Status is an enum, while StatusDescription is free text. Nothing here keeps the two in
        /// step.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Status)]
        public RemoteJobStatus Status { get; set; }

        [JsonProperty(JsonPropertyNames.StatusDescription)]
        public string StatusDescription { get; set; }

        #endregion
    }
}
