using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// A rotation that generates shifts from DateStart in steps of Interval seconds.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallRotationInfo
    {
        #region Properties

        [DataMember()]
        public int ID { get; set; }

        /// <summary>
        /// Has no value if the rotation is within OnCallGroupInfo
        /// </summary>
        [DataMember()]
        public int? PlanID { get; set; }

        [DataMember()]
        public DateTime DateStart { get; set; }

        /// <summary>
        /// Has no value if the rotation is within OnCallGroupInfo
        /// </summary>
        [DataMember()]
        public DateTime? DateEnd { get; set; }

        /// <summary>
        /// Seconds
        /// </summary>
        [DataMember()]
        public int Interval { get; set; }

        /// <summary>
        /// If a new rotation is starting, or old rotation users have changed, use this information to compute the start time
        /// </summary>
        [DataMember()]
        public int StartHierarchy { get; set; }

        /// <summary>
        /// If a new rotation is starting, or old rotation users have changed, use this information to compute the start time
        /// </summary>
        [DataMember()]
        public int StartIntervalPos { get; set; }

        [DataMember()]
        public OnCallRotationOptions Options { get; set; }

        /// <summary>
        /// RotationUsers, TeamID and TeamName are not data members, so they are lost in
        /// DataContract serialization.
        /// </summary>
        public List<OnCallRotationUserInfo> RotationUsers { get; set; }
        public int? TeamID { get; set; }
        public string TeamName { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Not serialized. It is only usable on the server side or with other serializers.
        /// </summary>
        public string DateStartJavaScript
        {
            get { return DateTimeToJavascriptDate(DateStart); }
        }

        public string DateEndJavaScript
        {
            // An open end yields an empty string, not null, unlike OnCallPlanInfo, which returns
            // null.
            get { return (DateEnd.HasValue ? DateTimeToJavascriptDate((DateTime)DateEnd) : string.Empty); }
        }

        private string DateTimeToJavascriptDate(DateTime date)
        {
                return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        #endregion
    }
}
