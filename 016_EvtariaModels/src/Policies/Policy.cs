/*
 * PolicyBasic holds a policy's id, name and optional event provider and event type ids, and Policy
 * adds optional owner and access-control item ids. The base also carries DataContract, so the
 * inherited members are serialized along with Policy's own.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Policies
{
    [Serializable]
    [DataContract()]
    public class Policy : PolicyBasic
    {
        [DataMember()]
        public int? OwnerId
        {
            get;
            set;
        }

        [DataMember()]
        public int? AccessControlItemId
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract()]
    public class PolicyBasic
    {
        [DataMember()]
        public int Id
        {
            get;
            set;
        }

        [DataMember()]
        public String Name
        {
            get;
            set;
        }

        [DataMember()]
        public int? EventProviderId
        {
            get;
            set;
        }

        [DataMember()]
        public int? EventTypeId
        {
            get;
            set;
        }
    }
}
