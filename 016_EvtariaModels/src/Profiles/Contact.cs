/*
 * A contact with a required profile name, an optional display name and a list of
 * ContactAddressInfo entries. Only Profname is checked by data-annotation validation, so Name and
 * Addresses may be left null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.Models.Profiles
{
    [Serializable]
    [DataContract()]
    public class Contact
    {
        [DataMember()]
        [Required()]
        public string Profname
        {
            get;
            set;
        }

        [DataMember()]
        public string Name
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
    }
}
