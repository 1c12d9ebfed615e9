/*
 * Mobile app settings as JSON: two URLs, ringtone names per alert level and for reminders,
 * reminder options and the time of the last update. Several property names differ from their keys
 * (Id is "sid", RemindPush is "reminderActive", the ringtones end in "Tone"). Keys should
 * therefore be taken from JsonPropertyNames, not from the property names.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Settings
{
    [JsonObject]
    public class SettingsInfoData
    {
        #region  Types

        public class JsonPropertyNames
        {
            public const string AlertCenterUrl = "alertCenterUrl";
            public const string AscendingAlertRingtone = "ascAlertRingtone";
            public const string CriticalRingtone = "critTone";
            public const string Id = "sid";
            public const string LowRingtone = "lowTone";
            public const string MajorRingtone = "majorTone";
            public const string MyScheduleUrl = "myScheduleUrl"; 
            public const string ReminderBackup = "reminderBackup";
            public const string ReminderRingtone = "reminderTone";
            public const string ReminderTimes = "reminderTimes";
            public const string RemindPush = "reminderActive";
            public const string Updated = "updated";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.AlertCenterUrl)]
        public string AlertCenterUrl { get; set; }

        [JsonProperty(JsonPropertyNames.AscendingAlertRingtone)]
        public Boolean AscendingAlertRingtone { get; set; }

        [JsonProperty(JsonPropertyNames.CriticalRingtone)]
        public string CriticalRingtone { get; set; }

        /// <summary>
        /// Nullable, so settings with no id send JSON null under "sid".
        /// </summary>
        [JsonProperty(JsonPropertyNames.Id)]
        public Nullable<int> Id { get; set; }

        [JsonProperty(JsonPropertyNames.LowRingtone)]
        public string LowRingtone { get; set; }

        [JsonProperty(JsonPropertyNames.MajorRingtone)]
        public string MajorRingtone { get; set; }

        [JsonProperty(JsonPropertyNames.MyScheduleUrl)]
        public string MyScheduleUrl { get; set; }        

        [JsonProperty(JsonPropertyNames.ReminderBackup)]
        public Boolean ReminderBackup { get; set; }

        [JsonProperty(JsonPropertyNames.ReminderRingtone)]
        public string ReminderRingtone { get; set; }

        /// <summary>
        /// An Int32 array with no unit or order enforced here. Null when the key is absent.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ReminderTimes)]
        public Int32[] ReminderTimes { get; set; }

        /// <summary>
        /// Serialized as "reminderActive", and a missing key reads as false.
        /// </summary>
        [JsonProperty(JsonPropertyNames.RemindPush)]
        public Boolean RemindPush { get; set; }

        /// <summary>
        /// Non-nullable, so a missing "updated" key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Updated)]
        public DateTime Updated { get; set; }

        #endregion
    }
}
