using System;
using System.Linq;
using Evtaria.Xml;

namespace Evtaria.Common.Definitions
{
    /// <summary>
    /// A media type with an optional site, e.g. Sms with site "Work". The site may also be one of
    /// the reserved service names FF, FM or CB.
    /// </summary>
    public class MediaType
    {
        [Flags]
        public enum MediaTypes
        {
            Unknown = 0x0,
            Sms = 0x1,
            Mms = 0x2,
            Email = 0x4,
            IM = 0x8,
            VTS = 0x10,
            Pager = 0x20,
            Fax = 0x40,
            Push = 0x80,
            PushIP = 0x100,
            WebPortal = 0x200,
            SIGNL = 0x400,
            Other = 0x800,
            All = 0xFFF,
            Not = 0x1000,
            MobilePhone = 0x4000,
            Phone = 0x8000,
            WorkPhone = 0x10000,
            SIP_Message = 0x20000,
            MFax = 0x40000,
            MUnknown = 0x80000,
            StarBurst = 0x100000,
            TicketMessage = 0x200000,
            AlarmClientHTML = 0x400000,
            AlarmClientXML = 0x800000,
            AllUserDefinedMessages = 0x1000000,
            EADriver = 0x2000000,
            FilterText = 0x4000000,
        }

        public const string ROUTING_MODULE = "Routing";
        public const string SERVICE_FF = "FF";
        public const string SERVICE_FM = "FM";
        public const string SERVICE_CB = "CB";

        public MediaTypes Type { get; set; }
        public string Site { get; set; }

        public MediaType(MediaTypes type)
            : this(type, null)
        {
        }

        public MediaType(MediaTypes type, string strSite)
        {
            Type = type;
            Site = strSite;
        }

        /// <summary>
        /// "Sms" or, with the site, "Sms/Work".
        /// </summary>
        public string ToString(bool bWithSite)
        {
            string strMediaType = MediaTypesToString(Type);
            if (bWithSite && !string.IsNullOrEmpty(Site))
                strMediaType += "/" + Site;
            return strMediaType;
        }

        public override string ToString()
        {
            return ToString(true);
        }

        public string ToRoutingService()
        {
            return GetRoutingService(Type, Site);
        }

        /// <summary>
        /// The routing service of the media type without a site, e.g. "/Routing/VTS".
        /// </summary>
        public string DefaultPath
        {
            get { return GetRoutingService(Type, null); }
        }

        /// <summary>
        /// The entry of the list for the media type; a new one without a site when the list has
        /// none.
        /// </summary>
        public static MediaType GetMediaTypeByMedia(MediaTypes mediaType, System.Collections.Generic.IEnumerable<MediaType> mediaTypes)
        {
            MediaType found = mediaTypes == null ? null : mediaTypes.FirstOrDefault(m => m.Type == mediaType);
            return found ?? new MediaType(mediaType);
        }

        /// <summary>
        /// The reserved services FF, FM and CB are addressed by their bare name; every other site
        /// routes through "/Routing/Type/Site", or "/Routing/Type" without a site.
        /// </summary>
        public static string GetRoutingService(MediaTypes mediaType, string strSite)
        {
            if (strSite == SERVICE_FF || strSite == SERVICE_FM || strSite == SERVICE_CB)
                return strSite;
            string strService = "/" + ROUTING_MODULE + "/" + MediaTypesToString(mediaType);
            if (!string.IsNullOrEmpty(strSite))
                strService += "/" + strSite;
            return strService;
        }

        /// <summary>
        /// The media path a message to the device is sent on, the device standing as the site:
        /// "WebPortal/iPhone", or "WebPortal" without a device.
        /// </summary>
        public static string GetMediaPathForDevice(MediaTypes mediaType, string strDevice)
        {
            return new MediaType(mediaType, strDevice).ToString(true);
        }

        /// <summary>
        /// Several flags are written as "Sms;Mms"; Unknown is written as "Unknown".
        /// </summary>
        public static string MediaTypesToString(MediaTypes mediaTypes)
        {
            return mediaTypes.ToString().Replace(", ", ";");
        }

        /// <summary>
        /// Reads one name or a list separated by ';' or ',', ignoring case. Names that are no media
        /// type are skipped, so null, "" or an unknown name give Unknown.
        /// </summary>
        public static MediaTypes MediaTypesFromString(string strMediaTypes)
        {
            MediaTypes mediaTypes = MediaTypes.Unknown;
            if (string.IsNullOrEmpty(strMediaTypes))
                return mediaTypes;
            foreach (string strName in strMediaTypes.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MediaTypes mediaType;
                string strTrimmed = strName.Trim();
                if (!strTrimmed.All(char.IsDigit) && Enum.TryParse(strTrimmed, true, out mediaType))
                    mediaTypes |= mediaType;
            }
            return mediaTypes;
        }

        public static MediaTypes MediaTypesFromStringArray(string[] astrMediaTypes)
        {
            if (astrMediaTypes == null)
                return MediaTypes.Unknown;
            return MediaTypesFromString(string.Join(";", astrMediaTypes));
        }

        /// <summary>
        /// The media type a message is sent to ("mediatype_to"), or, for an inbound message, the
        /// one it came from ("mediatype_from"); a site after a '/' is ignored.
        /// </summary>
        public static MediaTypes GetMediaTypeOfMessage(CXMLMessage xmlMessage, bool bInbound = false)
        {
            string strMedia = xmlMessage.GetNodeValue(bInbound ? "mm_message/mm_header/@mediatype_from" : "mm_message/mm_header/@mediatype_to");
            if (string.IsNullOrEmpty(strMedia))
                return MediaTypes.Unknown;
            return MediaTypesFromString(strMedia.Split('/')[0]);
        }

        public static bool IsMediaTypeFF(string strMedia)
        {
            return IsMediaTypeOfService(strMedia, SERVICE_FF);
        }

        public static bool IsMediaTypeFM(string strMedia)
        {
            return IsMediaTypeOfService(strMedia, SERVICE_FM);
        }

        public static bool IsMediaTypeCB(string strMedia)
        {
            return IsMediaTypeOfService(strMedia, SERVICE_CB);
        }

        /// <summary>
        /// True for the bare service name or a media whose last part is it, e.g. "VTS/FF".
        /// </summary>
        private static bool IsMediaTypeOfService(string strMedia, string strService)
        {
            if (string.IsNullOrEmpty(strMedia))
                return false;
            return strMedia == strService || strMedia.EndsWith("/" + strService);
        }
    }
}
