/*
 * Base payload for Windows push messages: message text plus a flag that sets duty reminders apart
 * from other pushes. It has no [JsonObject] attribute, but its [JsonProperty] names still set the
 * keys.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Push
{
    public class WindowsPush
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string IsDutyReminder = "isDtyRmdr";
            public const string MessageText = "msgtxt";
        }

        #endregion

        #region Fields

        [JsonProperty(JsonPropertyNames.IsDutyReminder)]
        public Boolean IsDutyReminder { get; set; }

        [JsonProperty(JsonPropertyNames.MessageText)]
        public string MessageText { get; set; }

        #endregion
    }
}
