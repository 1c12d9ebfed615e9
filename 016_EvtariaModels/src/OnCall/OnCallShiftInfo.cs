using System;
using Evtaria.Models.Profiles;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// One concrete on-call period of a profile within a plan.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallShiftInfo
    {
        #region Properties

        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int OnCallPlanID { get; set; }

        [DataMember()]
        public int? ProfileID { get; set; }

        /// <summary>
        /// UserExists below is not a data member, so clients never receive it.
        /// </summary>
        [DataMember()]
        public string ProfileName { get; set; }

        /// <summary>
        /// Info for the client if the profile actually exists in the planing. Not saved.
        /// </summary>
        public bool UserExists { get; set; }

        /// <summary>
        /// The user color
        /// </summary>
        [DataMember()]
        public string ShiftColor { get; set; }

        /// <summary>
        /// The color of the plan
        /// </summary>
        [DataMember()]
        public string PlanColor { get; set; }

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
        /// Start as javascript date
        /// </summary>
        public string DateStartJavaScript
        {
            get { return DateTimeToJavascriptDate(DateStart); }
        }

        /// <summary>
        /// End as javascript date
        /// </summary>
        public string DateEndJavaScript
        {
            get { return DateTimeToJavascriptDate(DateEnd); }
        }

        /// <summary>
        /// The layer. Attention: Use CanFillGap to check if can be used
        /// </summary>
        public OnCallShiftLayers Layer
        {
            // Hierarchy 0 with the StandIn flag gives StandIn, 0 without it gives Primary, and 1
            // or more gives Backup. Negative values fall through to Primary.
            get
            {
                if (Hierarchy == 0 && (Options & OnCallShiftOptions.StandIn) == OnCallShiftOptions.StandIn)
                    return OnCallShiftLayers.StandIn;
                else if (Hierarchy == 0)
                    return OnCallShiftLayers.Primary;
                else if (Hierarchy >= 1)
                    return OnCallShiftLayers.Backup;
                return OnCallShiftLayers.Primary;
            }
        }

        /// <summary>
        /// If available, the shift can be used to fill a GAP
        /// </summary>
        public bool CanFillGap
        {
            // Plain auto property, not serialized here, unlike the team shift variant which is a
            // data member.
            get;
            set;
        }

        /// <summary>
        /// Options feeds Layer, so changing the StandIn flag changes the layer for hierarchy 0.
        /// </summary>
        [DataMember()]
        public OnCallShiftOptions Options { get; set; }

        /// <summary>
        /// Can only be read
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// To identify if the shift was created by a rotation
        /// </summary>
        public bool IsRotationShift { get; set; }
        #endregion

        /// <summary>
        /// The JavaScript date strings are properties without DataMember, so they are not sent
        /// through the data contract.
        /// </summary>
        private string DateTimeToJavascriptDate(DateTime date)
        {
                return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion

    }
}
