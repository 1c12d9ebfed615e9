using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// A shift seen from the team plan. Unlike OnCallShiftInfo, its date strings and CanFillGap are
    /// serialized.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallTeamShiftInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int OnCallPlanID { get; set; }

        [DataMember()]
        public int? TeamID { get; set; }

        [DataMember()]
        public string TeamName { get; set; }

        [DataMember()]
        public string ShiftColor { get; set; }  //The user color

        [DataMember()]
        public DateTime DateStart { get; set; }

        [DataMember()]
        public DateTime DateEnd { get; set; }

        /// <summary>
        /// If multiple profiles are active at the same time, "hierarchy" defines the priority, from 0. “0” = primary on call, 1 = first escalation stage,  2 = second escalation stagen, etc.
        /// </summary>
        [DataMember()]
        public int Hierarchy { get; set; }

        #region Not used in business logic

        /// <summary>
        /// Get-only data members are serialized out, but values coming back from the client are
        /// ignored.
        /// </summary>
        [DataMember()]
        public string DateStartJavaScript
        {
            get { return DateTimeToJavascriptDate(DateStart); }
        }

        [DataMember()]
        public string DateEndJavaScript
        {
            get { return DateTimeToJavascriptDate(DateEnd); }
        }

        /// <summary>
        /// True: can be used for GAP detection, false: not
        /// </summary>
        /// <remarks>This value should be set to false by the UI in case of fixed user (example: admin standin), otherwise the new Times-Object will remove this shift</remarks>
        [DataMember()]
        public bool CanFillGap { get; set; }

        /// <summary>
        /// The layer. Attention: Use CanFillGap to check if can be used
        /// </summary>
        public OnCallShiftLayers Layer
        {
            get
            {
                // Same mapping as OnCallShiftInfo.Layer. Keep both in step.
                if (Hierarchy == 0 && (Options & OnCallShiftOptions.StandIn) == OnCallShiftOptions.StandIn)
                    return OnCallShiftLayers.StandIn;
                else if (Hierarchy == 0)
                    return OnCallShiftLayers.Primary;
                else if (Hierarchy >= 1)
                    return OnCallShiftLayers.Backup;
                return OnCallShiftLayers.Primary;
            }
        }

        [DataMember()]
        public OnCallShiftOptions Options { get; set; }

        #endregion

        private string DateTimeToJavascriptDate(DateTime date)
        {
                return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

    }
}
