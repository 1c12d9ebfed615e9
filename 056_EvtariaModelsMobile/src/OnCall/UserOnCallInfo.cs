/*
 * Reports a user's on-call state for a team as JSON. Start and End are not stored directly. Each
 * is computed from a hidden date part and a hidden time-of-day part (DateStart/TimeStart,
 * DateEnd/TimeEnd), which other code may also set directly. DateTime.MinValue in the date part
 * marks the value as absent. The other [JsonIgnore] members (IsStandIn, IsRotationShift, PlanID)
 * never appear in the JSON.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.OnCall
{
    [JsonObject]
    public class UserOnCallInfo
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string BackupUserIDs = "buids";
            public const string End = "end";
            public const string IsBackup = "isbackup";
            public const string IsOnCall = "isoncall";
            public const string IsUpcomingOnCall = "isupcomming";
            public const string Start = "start";
            public const string TeamId = "tid";
            public const string UserId = "uid";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the key is absent. An empty JSON array gives a zero-length array.
        /// </summary>
        [JsonProperty(JsonPropertyNames.BackupUserIDs)]
        public Int32[] BackupUserIDs { get; set; }

        /// <summary>
        /// The getter joins DateEnd's date with TimeEnd and labels the result Utc. The setter
        /// splits a value back into those two parts, so End and its parts always agree.
        /// </summary>
        [JsonProperty(JsonPropertyNames.End)]
        public DateTime? End { 
            get
            {
                // A date part of MinValue returns null, whatever TimeEnd holds. A new instance
                // starts at default(DateTime), which equals MinValue, so End reads null until it
                // is set.
                if (this.DateEnd != DateTime.MinValue)
                {
                    var combinedEnd = (this.DateEnd.Date + this.TimeEnd);
                    // Only the Kind is changed, not the ticks. For example, a date at midnight
                    // plus a TimeEnd of 17:30 gives 17:30 that day marked Utc. A local time is
                    // relabelled, not converted.
                    return new DateTime(combinedEnd.Ticks, DateTimeKind.Utc);
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                // A non-null value is split into midnight of its day and its time of day. DateEnd
                // keeps the value's Kind, but the getter ignores it and reports Utc.
                if (value != null)
                {
                    this.DateEnd = value.Value.Date;
                    this.TimeEnd = value.Value.TimeOfDay;
                }
                else
                {
                    // Null resets both parts, so the getter returns null again. A value whose date
                    // is MinValue's own date also reads back as null.
                    this.DateEnd = DateTime.MinValue;
                    this.TimeEnd = TimeSpan.Zero;
                }
            }
        }

        [JsonProperty(JsonPropertyNames.IsBackup)]
        public Boolean IsBackup { get; set; }

        [JsonProperty(JsonPropertyNames.IsOnCall)]
        public Boolean IsOnCall { get; set; }

        [JsonProperty(JsonPropertyNames.IsUpcomingOnCall)]
        public Boolean IsUpcomingOnCall { get; set; }

        /// <summary>
        /// Mirrors End, using DateStart and TimeStart with the same MinValue marker and Utc
        /// labelling.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Start)]
        public DateTime? Start 
        { 
            get
            {
                if (this.DateStart != DateTime.MinValue)
                {
                    var combinedStart = (this.DateStart.Date + this.TimeStart);
                    return new DateTime(combinedStart.Ticks, DateTimeKind.Utc);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    this.DateStart = value.Value.Date;
                    this.TimeStart = value.Value.TimeOfDay;
                }
                else
                {
                    this.DateStart = DateTime.MinValue;
                    this.TimeStart = TimeSpan.Zero;
                }
            }
        }

        [JsonProperty(JsonPropertyNames.TeamId)]
        public int TeamID { get; set; }

        [JsonProperty(JsonPropertyNames.UserId)]
        public int? UserID { get; set; }

        /// <summary>
        /// Hidden from JSON. While this equals DateTime.MinValue, End reads as null.
        /// </summary>
        [JsonIgnore]
        public DateTime DateEnd { get; set; }

        [JsonIgnore]
        public DateTime DateStart { get; set; }

        [JsonIgnore]
        public bool IsStandIn { get; set; }

        [JsonIgnore]
        public bool IsRotationShift { get; set; }

        [JsonIgnore]
        public int PlanID { get; set; }

        /// <summary>
        /// Used only together with DateEnd. It has no effect while DateEnd is MinValue.
        /// </summary>
        [JsonIgnore]
        public TimeSpan TimeEnd { get; set; }

        [JsonIgnore]
        public TimeSpan TimeStart { get; set; }
        #endregion
    }
}
