/*
 * Places a plan user inside a rotation at a hierarchy level with options. Only the first five
 * properties are data members, so the profile and color fields are left out of data-contract
 * serialization and must be filled separately.
 */
using System;
using Evtaria.Models.Profiles;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable()]
    [DataContract()]
    public class OnCallRotationUserInfo
    {
        #region Properties

        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int RotationID { get; set; }

        [DataMember()]
        public int Hierarchy { get; set; }

        [DataMember()]
        public OnCallRotationUserOptions Options { get; set; }

        [DataMember()]
        public int PlanUserID { get; set; }

        /// <summary>
        /// Nullable, so a rotation user need not resolve to a profile.
        /// </summary>
        public int? ProfileID { get; set; }

        public string ProfileName { get; set; }

        /// <summary>
        /// The user color
        /// </summary>
        public string UserColor { get; set; }

        /// <summary>
        /// The color of the plan
        /// </summary>
        public string PlanColor { get; set; }

        #endregion
    }
}
