/*
 * Describes the channels a notification can be routed to. Four fixed channels (Default, FF, FM,
 * CB) map to no media type; the others are backed by a MediaType value. GetMediaType converts a
 * channel type to a media type, GetAddress turns a type and an optional site into the address
 * string, and the string overload parses text such as "Voice-Call/Work" back into that address.
 * GetAvailableChannels builds the full list and keeps only the channels whose media type is
 * licensed and loaded and also reachable through routes.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Resources;
using System;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Media
{
    public class NotificationChannel
    {
        /// <summary>
        /// These are the address strings for the four fixed channels. The string overload of
        /// GetAddress also checks the FF, FM and CB values when they appear as sites.
        /// </summary>
        public const string TYPE_DEFAULT = "Default";
        public const string TYPE_FF = "FF";
        public const string TYPE_FM = "FM";
        public const string TYPE_CB = "CB";

        public string Address
        {
            get;
            set;
        }
        public string ShortName
        {
            get;
            set;
        }
        public string Display
        {
            get;
            set;
        }
        public NotificationChannelTypes Type
        {
            get;
            set;
        }

        public MediaType.MediaTypes? GetMediaType()
        {
            return GetMediaType(Type);
        }

        /// <summary>
        /// Returns null for the Default, FF, FM and CB types.
        /// </summary>
        public static MediaType.MediaTypes? GetMediaType(NotificationChannelTypes type)
        {
            // The four fixed types leave before the cast, so they always give null.
            switch (type)
            {
                case NotificationChannelTypes.Default:
                case NotificationChannelTypes.FF:
                case NotificationChannelTypes.FM:
                case NotificationChannelTypes.CB:
                    return null;
            }

            // The channel type's number is reused as the media type. It is returned only if it
            // equals a single defined member, so a number with no member, or a combination of
            // flags without a member of its own, gives null.
            MediaType.MediaTypes cType = (MediaType.MediaTypes)type;
            foreach (MediaType.MediaTypes iType in Enum.GetValues(typeof(MediaType.MediaTypes)))
            {
                if (iType == cType)
                {
                    return cType;
                }
            }
            return null;
        }

        public static string GetAddress(NotificationChannelTypes type)
        {
            // Same as passing no site.
            return GetAddress(type, null);
        }

        public static string GetAddress(NotificationChannelTypes type, string strSite)
        {
            // Fixed channels ignore strSite. Media channels ask MediaType.GetRoutingService,
            // passing the site.
            switch (type)
            {
                case NotificationChannelTypes.Default:
                    return TYPE_DEFAULT;
                case NotificationChannelTypes.FF:
                    return TYPE_FF;
                case NotificationChannelTypes.FM:
                    return TYPE_FM;
                case NotificationChannelTypes.CB:
                    return TYPE_CB;
                default:
                    MediaType.MediaTypes? nMediaType = GetMediaType(type);
                    // Reached for types outside the four fixed ones whose number has no single
                    // MediaTypes member.
                    if (nMediaType == null)
                        return null;
                    return MediaType.GetRoutingService((MediaType.MediaTypes)nMediaType, strSite);
            }
        }

        /// <summary>
        /// Get all availible channels. Availible refers to the allocated and active MediaTypes by the current EA installation.
        /// </summary>
        public static List<NotificationChannel> GetAvailableChannels(int[] tenantIds = null)
        {
            // Holds sixteen entries in display order. Voice appears four times, with the sites FF,
            // Work, Home and Mobile passed to GetAddress.
            List<NotificationChannel> lstChannels = new List<NotificationChannel>()
            {
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Default,
                    Address = GetAddress(NotificationChannelTypes.Default),
                    Display = StringTable.MEDIA_TYPE_DEFAULT,
                    ShortName = StringTable.MEDIA_TYPE_DEFAULT_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.FF,
                    Address = GetAddress(NotificationChannelTypes.FF),
                    Display = StringTable.MEDIA_TYPE_FF,
                    ShortName = StringTable.MEDIA_TYPE_FF_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.FM,
                    Address = GetAddress(NotificationChannelTypes.FM),
                    Display = StringTable.MEDIA_TYPE_FM,
                    ShortName = StringTable.MEDIA_TYPE_FM_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.CB,
                    Address = GetAddress(NotificationChannelTypes.CB),
                    Display = StringTable.MEDIA_TYPE_CB,
                    ShortName = StringTable.MEDIA_TYPE_CB_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.SMS,
                    Address = GetAddress(NotificationChannelTypes.SMS),
                    Display = StringTable.MESSAGE_TYPE_SMS,
                    ShortName = StringTable.MESSAGE_TYPE_SMS
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.MMS,
                    Address = GetAddress(NotificationChannelTypes.MMS),
                    Display = StringTable.MESSAGE_TYPE_MMS,
                    ShortName = StringTable.MESSAGE_TYPE_MMS
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Voice,
                    Address = GetAddress(NotificationChannelTypes.Voice, TYPE_FF),
                    Display = String.Format("{0} ({1})", StringTable.MEDIA_TYPE_VOICE_CALL, StringTable.MEDIA_TYPE_FF_VOICE_ROUTE),
                    ShortName = StringTable.MEDIA_TYPE_FF_VOICE_ROUTE
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Voice,
                    Address = GetAddress(NotificationChannelTypes.Voice, "Work"),
                    Display = String.Format("{0} ({1})", StringTable.MEDIA_TYPE_VOICE_CALL, StringTable.MEDIA_TYPE_VOICE_CALL_WORK),
                    ShortName = StringTable.MEDIA_TYPE_VOICE_CALL_WORK
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Voice,
                    Address = GetAddress(NotificationChannelTypes.Voice, "Home"),
                    Display = String.Format("{0} ({1})", StringTable.MEDIA_TYPE_VOICE_CALL, StringTable.MEDIA_TYPE_VOICE_CALL_HOME),
                    ShortName = StringTable.MEDIA_TYPE_VOICE_CALL_HOME
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Voice,
                    Address = GetAddress(NotificationChannelTypes.Voice, "Mobile"),
                    Display = String.Format("{0} ({1})", StringTable.MEDIA_TYPE_VOICE_CALL, StringTable.MEDIA_TYPE_VOICE_CALL_MOBILE),
                    ShortName = StringTable.MEDIA_TYPE_VOICE_CALL_MOBILE
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Push,
                    Address = GetAddress(NotificationChannelTypes.Push),
                    Display = StringTable.MESSAGE_TYPE_PUSH,
                    ShortName = StringTable.MESSAGE_TYPE_PUSH_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.PushIP,
                    Address = GetAddress(NotificationChannelTypes.PushIP),
                    Display = StringTable.MESSAGE_TYPE_PUSH_IP,
                    ShortName = StringTable.MESSAGE_TYPE_PUSHIP_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.IM,
                    Address = GetAddress(NotificationChannelTypes.IM),
                    Display = StringTable.MESSAGE_TYPE_IM,
                    ShortName = StringTable.MESSAGE_TYPE_IM_SHORT
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Email,
                    Address = GetAddress(NotificationChannelTypes.Email),
                    Display = StringTable.MESSAGE_TYPE_EMAIL,
                    ShortName = StringTable.MESSAGE_TYPE_EMAIL
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Fax,
                    Address = GetAddress(NotificationChannelTypes.Fax),
                    Display = StringTable.MESSAGE_TYPE_FAX,
                    ShortName = StringTable.MESSAGE_TYPE_FAX
                },
                new NotificationChannel
                {
                    Type = NotificationChannelTypes.Paging,
                    Address = GetAddress(NotificationChannelTypes.Paging),
                    Display = StringTable.MESSAGE_TYPE_PAGER,
                    ShortName = StringTable.MESSAGE_TYPE_PAGER_SHORT
                }
            };

            // Intersects the two bit sets, so a media type stays only if it is licensed and loaded
            // and also available by routes. tenantIds is passed on as given and is null by
            // default.
            MediaType.MediaTypes availableMedias = MediaChannelManager.GetLicensedAndLoadedMediaTypes() & RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds);
           
            // Removes only channels whose media type is missing from that set. The four fixed
            // channels get null from GetMediaType and always stay, and the rest keep their order.
            lstChannels.RemoveAll(delegate(NotificationChannel c)
            {
                // The second GetMediaType call runs only when the first returned a value, so
                // reading Value cannot fail.
                return c.GetMediaType() != null && !availableMedias.HasFlag(c.GetMediaType().Value);
            });
            return lstChannels;
        }

        public static string GetAddress(string strChannel)
        {
            if (String.IsNullOrEmpty(strChannel))
            {
                // Null or empty text gives null before any splitting.
                return null;
            }

            // The text is "Type" or "Type/Site". Empty parts from repeated slashes are dropped, so
            // "Voice//Home" still yields type Voice and site Home.
            string[] aChannel = strChannel.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            strChannel = aChannel[0];

            // Maps display spellings to enum names, so "Voice-Call" parses as Voice and "E-mail"
            // as Email. The replacement is case-sensitive.
            strChannel = strChannel.Replace("Voice-Call", "Voice");
            strChannel = strChannel.Replace("E-mail", "Email");

            // Text that names no NotificationChannelTypes member gives null.
            NotificationChannelTypes? nType = EnumHelper.TryParseToEnum<NotificationChannelTypes>(strChannel, true);
            if (!nType.HasValue)
            {
                return null;
            }

            // Only the second part is used as the site, and any further parts are ignored.
            string strSite = aChannel.Length > 1 ? aChannel[1] : null;
            if (!String.IsNullOrEmpty(strSite))
            {
                // Comparisons are exact and case-sensitive: "Email/FF" loses its site and becomes
                // GetAddress(Email, null), while "Voice/FF" keeps it.
                if (strSite == TYPE_FF && nType.Value != NotificationChannelTypes.Voice)
                {
                    // Only allow FF for Voice.
                    strSite = null;
                }
                else if (strSite == TYPE_FM || strSite == TYPE_CB)
                {
                    // FM and CB are removed as sites for every channel type.
                    strSite = null;
                }
            }
            // Any other site, such as Home, is passed on as it is: "Voice-Call/Home" becomes
            // GetAddress(Voice, "Home").
            return GetAddress(nType.Value, strSite);
        }
    }
}
