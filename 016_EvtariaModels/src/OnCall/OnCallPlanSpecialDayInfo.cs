/*
 * Data contract for a single dated day tied to an on-call plan through PlanID.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable()]
    [DataContract()]
    public class OnCallPlanSpecialDayInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int PlanID { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [DataMember()]
        public DateTime Day { get; set; }

        /// <summary>
        /// Kept as a plain int; no typed options view is defined on this class.
        /// </summary>
        [DataMember()]
        public int OptionsInt { get; set; }
    }
}
