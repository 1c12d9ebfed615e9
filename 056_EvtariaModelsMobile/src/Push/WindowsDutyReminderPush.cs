/*
 * Duty-reminder push payload for Windows, adding a reminder time to the WindowsPush fields. Its
 * JsonPropertyNames hides the base class's instead of extending it, so base keys need
 * WindowsPush.JsonPropertyNames.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Push
{
    [JsonObject]
    public class WindowsDutyReminderPush : WindowsPush
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string DutyReminderTime = "dtyRmdrTme";
        }

        #endregion

        #region Fields

        [JsonProperty(JsonPropertyNames.DutyReminderTime)]
        public DateTime DutyReminderTime { get; set; }

        #endregion
    }
}
