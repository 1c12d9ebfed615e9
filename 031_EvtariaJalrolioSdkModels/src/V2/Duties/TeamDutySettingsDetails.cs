using System;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    /// <summary>
    /// Provides details of team duty settings
    /// </summary>
    [JsonObject]
    public class TeamDutySettingsDetails
    {
        /// <summary>
        /// Send report to contacts on default contacts duty start times
        /// </summary>
        [JsonProperty("autosnapEnabled")]
        public bool AutosnapEnabled { get; set; }

        /// <summary>
        /// Reminder SMS to current on-duty user
        /// </summary>
        [JsonProperty("dutyAssistantEnabled")]
        public bool DutyAssistantEnabled { get; set; }

        /// <summary>
        /// handover time in minutes based on HandoverWeekDay  (480 Mo, 960 Tu, 1440 We, 1920 Th, 2400 Fr, 2880 Sa, 3360 Su), [0..10079]
        /// </summary>
        [JsonProperty("handoverTime")]
        public int HandoverTime { get; set; }

        /// <summary>
        /// date of next handover in UTC or <code>null</code> 		
        /// </summary>
        [JsonProperty("handoverDate")]
        public DateTime? HandoverDate { get; set; }
            
        /// <summary>
        /// Gets or sets the handover weekday value. Valid values are (1,2,3,4,5,6,7)for Monday (1) to Friday (5), Saturday (6) and Sunday (7)
        /// </summary>
        [JsonProperty("handoverWeekDay")]
        public int HandoverWeekDay { get; set; }
            
        /// <summary>
        /// recommended duty length in days [2..)
        /// </summary>
        [JsonProperty("dutyLength")] 
        public int DutyLength { get; set; }

        /// <summary>
        ///  Gets or sets the  minimum number of members that must be on duty at the same time
        /// </summary>
        [JsonProperty("minMemberOnDuty")]
        public int MinMembersOnDuty { get; set; }
        
        /// <summary>
        ///  If Scheduling is enabled then next duty change is calculated dynamically based on the number of members on duty, the minimum number of members to be on duty simultaneously and schedule shift times. 		
        /// </summary>
        [JsonProperty("schedulingEnabled")]
        public bool SchedulingEnabled { get; set; }
        
        /// <summary>
        /// Gets or sets the timezone value. See for valid values at https://support.microsoft.com/en-us/topic/windows-time-zone-id-values-8b812346-167d-ec00-9f97-2d6abd60c22e 	
        /// </summary>
        [JsonProperty("timezone")]
        public string? Timezone { get; set; }

        /// <summary>
        /// E-mail address which will be informed about status of duty reports. Please note that this notifications are processed in server (112 for Americas) timezone.
        /// </summary>
        [JsonProperty("shiftReportCarbonCopyMail")]
        public string? ShiftReportCarbonCopyMail { get; set; }
        
        /// <summary>
        /// Gets or sets the team id
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }
    }
}
