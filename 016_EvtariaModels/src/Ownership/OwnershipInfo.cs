/*
 * Links one entity, identified by id and entity type, to its owner, identified the same way, so
 * owner and owned can be of different kinds. Options is a raw integer carried in the data contract
 * with no meaning defined here.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Models.Ownership
{
    [Serializable]
    [DataContract()]
    public class OwnershipInfo
    {
        [DataMember()]
        public Int32 EntityId
        {
            get;
            set;
        }

        [DataMember()]
        public EntityTypes EntityType
        {
            get;
            set;
        }

        [DataMember()]
        public Int32 OwnerId
        {
            get;
            set;
        }

        [DataMember()]
        public EntityTypes OwnerType
        {
            get;
            set;
        }

        [DataMember()]
        public Int32 Options
        {
            get;
            set;
        }
    }
}
