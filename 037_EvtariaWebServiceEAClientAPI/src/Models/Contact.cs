/*
 * Builds a serializable contact view of a database profile: the profile name, display name and a
 * list of addresses. Each address carries a media type string and, for voice numbers, a site
 * label. The addresses come from the profile's email, mobile and phone columns, plus home and
 * mobile voice numbers looked up through MediaDataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.WebService.EAClientAPI.Models
{
    [Serializable]
    [DataContract]
    public class Contact
    {
        #region Properties

        [DataMember]
        [Required]
        public string Profname { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<ContactAddress> Addresses { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Addresses are added in a fixed order: email, SMS, work voice, home voice, mobile voice.
        /// Any null or empty source is skipped, so a profile with no addresses gets an empty list,
        /// never null.
        /// </summary>
        internal static Contact FromMMPROFILE(MMPROFILE profile)
        {
            if (profile == null) return null;

            var addresses = new List<ContactAddress>();

            // Both lookups run for every non-null profile, whatever the profile's own address
            // columns hold.
            string strHomePhone = MediaDataManager.GetContactAddress(profile.ID, MediaType.MediaTypes.VTS, "Home");
            string strMobilePhone = MediaDataManager.GetContactAddress(profile.ID, MediaType.MediaTypes.VTS, "Mobile");

            if (!string.IsNullOrEmpty(profile.ADREMAIL))
                addresses.Add(new ContactAddress
                {
                    MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Email),
                    Address = profile.ADREMAIL
                });
            // ADRMOBILE is published as an SMS address, while the looked-up "Mobile" number below
            // is a voice address, so a profile can carry both.
            if (!string.IsNullOrEmpty(profile.ADRMOBILE))
                addresses.Add(new ContactAddress
                {
                    MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Sms),
                    Address = profile.ADRMOBILE
                });
            // The profile's own phone column is labelled "Work" to set it apart from the Home and
            // Mobile voice entries.
            if (!string.IsNullOrEmpty(profile.ADRPHONE))
                addresses.Add(new ContactAddress
                {
                    MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS),
                    Site = "Work",
                    Address = profile.ADRPHONE
                });
            if (!string.IsNullOrEmpty(strHomePhone))
                addresses.Add(new ContactAddress
                {
                    MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS),
                    Site = "Home",
                    Address = strHomePhone
                });
            if (!string.IsNullOrEmpty(strMobilePhone))
                addresses.Add(new ContactAddress
                {
                    MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS),
                    Site = "Mobile",
                    Address = strMobilePhone
                });

            return new Contact
            {
                Profname = profile.PROFNAME,
                Name = profile.ADRNAME,
                Addresses = addresses
            };
        }

        /// <summary>
        /// Null profiles in the sequence become null entries in the list, because FromMMPROFILE
        /// returns null for them.
        /// </summary>
        internal static List<Contact> FromMMPROFILEs(IEnumerable<MMPROFILE> profiles)
        {
            return profiles.Select(FromMMPROFILE).ToList();
        }

        #endregion Methods

        /// <summary>
        /// Address entry; the StringLength attributes cap each field at 255 characters when
        /// data-annotation validation runs.
        /// </summary>
        [Serializable]
        [DataContract]
        public class ContactAddress
        {
            #region Properties

            [DataMember]
            [Required]
            [StringLength(255)]
            public string MediaType { get; set; }

            [DataMember]
            [StringLength(255)]
            public string Site { get; set; }

            [DataMember]
            [StringLength(255)]
            public string Address { get; set; }

            #endregion Properties
        }
    }
}
