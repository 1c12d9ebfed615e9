/*
 * Answers, as JSON, whether the user with the given id has a PIN. Only the flag is carried, never
 * the PIN itself.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class UserHasPinResponse
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string HasPin = "hasPin";
            public const string Id = "id";
        }

        #endregion Types

        #region Properties

        [JsonProperty(JsonPropertyNames.HasPin)]
        public Boolean HasPin { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int Id { get; set; }

        #endregion Properties
    }
}
