/*
 * Describes one profile contact address, with the media type kept as text, plus an extension that
 * finds an address by typed media type and site. Only MediaType, Site, DeviceType and Address are
 * data members; the device details, options, profile id and timestamp stay outside the data
 * contract. Validation requires MediaType and caps it, Site and Address at 255 characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.Models.Profiles
{
    [Serializable]
    [DataContract()]
    public class ContactAddressInfo
    {
        [DataMember()]
        [Required()]
        [StringLength(255)]
        public string MediaType
        {
            get;
            set;
        }

        [DataMember()]
        [StringLength(255)]
        public string Site
        {
            get;
            set;
        }

        [DataMember()]
        public string DeviceType
        {
            get;
            set;
        }

        [DataMember()]
        [StringLength(255)]
        public string Address
        {
            get;
            set;
        }

        public string Address2
        {
            get;
            set;
        }

        public string AppVersion
        {
            get;
            set;
        }

        public string DeviceId
        {
            get;
            set;
        }

        public string DeviceName
        {
            get;
            set;
        }

        public string DeviceVersion
        {
            get;
            set;
        }

        public string Meta
        {
            get;
            set;
        }

        public ContactAddressOptions Options
        {
            get;
            set;
        }

        public int ProfileId
        {
            get;
            set;
        }

        public DateTime? Timestamp
        {
            get;
            set;
        }
    }

    public static class ContactAddressExtensions
    {
        /// <summary>
        /// Compares each MediaType with the text from MediaTypesToString and each Site with
        /// String.Equals, which is ordinal and treats two nulls as equal, so a null site matches
        /// only entries without a site. It returns null when nothing matches, and an entry with a
        /// null MediaType makes the call throw.
        /// </summary>
        public static ContactAddressInfo FirstOrDefault(this IEnumerable<ContactAddressInfo> addresses, MediaType.MediaTypes mediaType, string site)
        {
            return addresses.Where(m => m.MediaType.Equals(MediaType.MediaTypesToString(mediaType)) && String.Equals(site, m.Site)).FirstOrDefault();
        }
    }
}
