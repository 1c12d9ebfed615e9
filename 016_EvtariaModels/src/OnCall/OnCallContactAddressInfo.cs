/*
 * Describes one contact address used in on-call planning: the owning entity's id, name and type,
 * the media type, site and address kind, the address plus a separate display form, a code and raw
 * integer options. Every property is a data member and none is computed, so the whole object
 * travels in the data contract.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallContactAddressInfo
    {
        [DataMember()]
        public int ID
        {
            get;
            set;
        }

        [DataMember()]
        public int EntityID
        {
            get;
            set;
        }

        [DataMember()]
        public String EntityName
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as the MediaTypes enum, unlike the string MediaType in
        /// Profiles.ContactAddressInfo, so moving between the two needs a conversion such as
        /// MediaType.MediaTypesToString.
        /// </summary>
        [DataMember()]
        public MediaType.MediaTypes MediaType
        {
            get;
            set;
        }

        [DataMember()]
        public String Site
        {
            get;
            set;
        }

        [DataMember()]
        public OnCallContactAddressTypes Type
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
        public String DisplayAddress
        {
            get;
            set;
        }

        [DataMember()]
        public String Address
        {
            get;
            set;
        }

        [DataMember()]
        public String Code
        {
            get;
            set;
        }

        [DataMember()]
        public int Options
        {
            get;
            set;
        }
    }
}
