/*
 * Carries one backup person for an on-call shift: profile identity and status, optional image
 * content, contact addresses, and shift window, hierarchy and options. All of these are data
 * members except the derived alert flag. OnCallInfo keeps a list of these in Backups and repeats
 * the same profile and shift members for the primary person.
 */
using Evtaria.Common.Definitions;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallBackup
    {
        [DataMember()]
        public int? ProfileID
        {
            get;
            set;
        }

        [DataMember()]
        public String ProfileName
        {
            get;
            set;
        }

        [DataMember()]
        public int? ProfileStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the 2 bit of ProfileStatus; it is not a DataMember, so it is computed on each
        /// read. A null status gives false through lifted operators. For example, 3 gives true and
        /// 5 gives false.
        /// </summary>
        public Boolean HasAlertsOff
        {
            get
            {
                return (this.ProfileStatus & 2) == 2;
            }
        }

        [DataMember()]
        public string ProfileImageContent
        {
            get;
            set;
        }

        [DataMember()]
        public List<ContactAddressInfo> Addresses
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ShiftStart
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ShiftEnd
        {
            get;
            set;
        }

        [DataMember()]
        public int? ShiftHierarchy
        {
            get;
            set;
        }

        [DataMember()]
        public OnCallShiftOptions? ShiftOptions
        {
            get;
            set;
        }
    }
}
