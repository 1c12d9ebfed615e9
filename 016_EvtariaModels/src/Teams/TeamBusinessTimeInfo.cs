using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Teams
{
    /// <summary>
    /// One business-hours frame of a team, from DayStart at TimeStart to DayEnd at TimeEnd. A
    /// TimeEnd of 24:00 ends the frame at midnight of DayEnd.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TeamBusinessTimeInfo
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int TeamID { get; set; }

        [DataMember]
        public WeekDays DayStart { get; set; }

        [DataMember]
        public WeekDays DayEnd { get; set; }

        [DataMember]
        public TimeSpan TimeStart { get; set; }

        [DataMember]
        public TimeSpan TimeEnd { get; set; }

        [DataMember]
        public int Options { get; set; }
    }
}
