/*
 * Keeps one address string per contact medium for a user, all as data members, plus an extension
 * that picks the address matching a MediaTypes value. The extension reads only EMail, Fax,
 * InstantMessage, Mobile, Pager and VoiceWork, so VoiceMobile, VoiceHome, Smartphone and
 * CiscoIpPhone are never returned by it.
 */
using System;
using Evtaria.Common.Definitions;
using System.Runtime.Serialization;

namespace Evtaria.Models.Profiles
{
    [Serializable]
    [DataContract()]
    public class UserAddressInfo
    {
        [DataMember()]
        public string EMail
        {
            get;
            set;
        }

        [DataMember()]
        public string Mobile
        {
            get;
            set;
        }

        [DataMember()]
        public string VoiceWork
        {
            get;
            set;
        }

        [DataMember()]
        public string VoiceMobile
        {
            get;
            set;
        }

        [DataMember()]
        public string VoiceHome
        {
            get;
            set;
        }

        [DataMember()]
        public string InstantMessage
        {
            get;
            set;
        }

        [DataMember()]
        public string Smartphone
        {
            get;
            set;
        }

        [DataMember()]
        public string Pager
        {
            get;
            set;
        }

        [DataMember()]
        public string Fax
        {
            get;
            set;
        }

        [DataMember()]
        public string CiscoIpPhone
        {
            get;
            set;
        }
    }

    public static class UserAddressExtensions
    {
        /// <summary>
        /// Never returns null: a missing field, Other, Unknown and any unlisted media type all give
        /// an empty string. The addresses argument must not be null for the mapped media types,
        /// since their fields are read directly.
        /// </summary>
        public static string GetAddressByMedia(this UserAddressInfo addresses, MediaType.MediaTypes mediaType)
        {
            switch (mediaType)
            {
                case MediaType.MediaTypes.Email:
                    return addresses.EMail ?? String.Empty;
                case MediaType.MediaTypes.Fax:
                    return addresses.Fax ?? String.Empty;
                case MediaType.MediaTypes.IM:
                    return addresses.InstantMessage ?? String.Empty;
                // Mms maps to the same Mobile number as Sms.
                case MediaType.MediaTypes.Mms:
                    return addresses.Mobile ?? String.Empty;
                case MediaType.MediaTypes.Other:
                    return String.Empty;
                case MediaType.MediaTypes.Pager:
                    return addresses.Pager ?? String.Empty;
                // Sms shares the Mobile number.
                case MediaType.MediaTypes.Sms:
                    return addresses.Mobile ?? String.Empty;
                case MediaType.MediaTypes.Unknown:
                    return String.Empty;
                // VTS is the only media type that yields a voice number, and it always takes the
                // work number.
                case MediaType.MediaTypes.VTS:
                    return addresses.VoiceWork ?? String.Empty;
                default:
                    return String.Empty;
            }
        }
    }
}
