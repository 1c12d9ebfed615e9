using System;
using System.Collections.Generic;
using Evtaria.Models.Profiles;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// A user of a plan with shift counts and contact data.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallUserInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int? ProfileID { get; set; }

        /// <summary>
        /// Marks whether the user currently takes part in planning. Users may be listed without
        /// being in the plan.
        /// </summary>
        [DataMember()]
        public bool IsInPlan { get; set; }

        [DataMember()]
        public string Name { get; set; }

        /// <summary>
        /// Can be null
        /// </summary>
        /// <remarks>Client sets. Needed to display customized</remarks>
        [DataMember()]
        public string UserColor { get; set; }

        /// <summary>
        /// Only used if profiles is Not fixed. Number of shifts
        /// </summary>
        [DataMember()]
        public int NumberShifts { get; set; }

        /// <summary>
        /// And part of NumberShifts. Calculated per team/plan for the current year
        /// </summary>
        [DataMember()]
        public int NumberPassedShiftsThisYear { get; set; }

        [DataMember()]
        public OnCallUserOptions Options { get; set; }

        /// <summary>
        /// Shifts of this user. The counts above are supplied separately and are not derived from
        /// this list.
        /// </summary>
        [DataMember()]
        public List<OnCallShiftInfo> Shifts { get; set; }

        [DataMember()]
        public Contact Contact { get; set; }

        /// <summary>
        /// Not a data member, so the image is only present server side.
        /// </summary>
        public string ProfileImageContent { get; set; }

    }
}
