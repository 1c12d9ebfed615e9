/*
 * Turns media types, channel strings of the form "Type/Site", and service strings into
 * MediaChannel objects and display data: localized names, descriptions, icon URLs, image controls
 * and tooltips. Channel data comes from the media type manifests of MediaDataManager, and each
 * display field goes through the StringTable resource lookup, which falls back to the raw text
 * when no resource exists. The list of available media types is kept in a static cache on first
 * success. It is then filtered per call by an allowed-type mask, the message processing type and
 * the normal, subscription or internal user rules. The keywords FF, FM and CB are handled before
 * any manifest or enum parsing and get fixed icons and texts. The instance address methods use
 * UsesFixedAddress to choose between a user's fixed profile field and a per-site contact address.
 */
using System;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Resources;
using System.Threading;
using System.Globalization;

using System.Linq;

using Evtaria.DataAccess.EA.Configuration;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Database;

using Evtaria.Web.UI.Controls.ScheduleControl;
using Evtaria.Common.Definitions;
using Evtaria.Common.Conversion;
using Definitions = Evtaria.Common.Definitions;

using Evtaria.Xml;
using Evtaria.Web.UI.Controls.ConfigurationControl;

using Evtaria.Models.Profiles;
using Evtaria.Models.Modules;

namespace Evtaria.Web.UI
{
    public class MediaChannelManager
    {
        /// <summary>
        /// FF is a workflow keyword rather than an enum value. GetMediaChannel, the image methods
        /// and the name methods test for it, case-sensitively, before parsing a string as a media
        /// type.
        /// </summary>
        public const string MEDIA_TYPE_FIND_ME_FOLLOW_ME = "FF";
        // The sites of the telephone contact addresses.
        public const string CONTACT_MEDIA_WORK_SITE = "Work";
        public const string CONTACT_MEDIA_HOME_SITE = "Home";
        public const string CONTACT_MEDIA_MOBILE_SITE = "Mobile";
        /// <summary>
        /// FM has the same value as ROUTE_FM and is handled the same way as FF by the channel,
        /// image and name lookups.
        /// </summary>
        public const string MEDIA_TYPE_FAVOURITE = "FM";
        public const string MEDIA_TYPE_CHANNEL_BROADCAST = "CB";
        /// <summary>
        /// GetMediaTypeFromService compares service strings against this value with a
        /// case-sensitive Equals and maps a match to the SIGNL enum value.
        /// </summary>
        public const string MEDIA_TYPE_SIGNL = "Signl";

        public const string ROUTE_FF = "FF";
        public const string ROUTE_FM = "FM";
        public const string ROUTE_CB = "CB";

        /// <summary>
        /// GetMediaTypeFromService returns Unknown for any of these values. IsSiteNameRestricted
        /// tests the same three strings one by one rather than through this array.
        /// </summary>
        public static readonly string[] CHANNEL_WORKFLOWS = new string[] { ROUTE_FF, ROUTE_FM, ROUTE_CB };

        /// <summary>
        /// This mask applies to normal users in GetLicensedAndLoadedMediaTypes. Licensed types
        /// outside it are cleared from the result.
        /// </summary>
        public const MediaType.MediaTypes ImplementedMediaTypes = MediaType.MediaTypes.Sms | MediaType.MediaTypes.Mms | MediaType.MediaTypes.Email | MediaType.MediaTypes.IM | MediaType.MediaTypes.VTS | MediaType.MediaTypes.Pager | MediaType.MediaTypes.Fax | MediaType.MediaTypes.Push | MediaType.MediaTypes.PushIP;
        /// <summary>
        /// This mask applies to non-normal users. It matches ImplementedMediaTypes except that Push
        /// is left out, so Push is cleared for them even when licensed.
        /// </summary>
        public const MediaType.MediaTypes ImplementedSubscriptionMediaTypes = MediaType.MediaTypes.Sms | MediaType.MediaTypes.Mms | MediaType.MediaTypes.Email | MediaType.MediaTypes.IM | MediaType.MediaTypes.VTS | MediaType.MediaTypes.Pager | MediaType.MediaTypes.Fax | MediaType.MediaTypes.PushIP;

        /// <summary>
        /// This field is filled on first access to ResourceMgr and reused by every later resource
        /// lookup in this class.
        /// </summary>
        private static System.Resources.ResourceManager m_resourceMan;
        /// <summary>
        /// The null check is not locked, so concurrent first calls may each assign the field; later
        /// calls read the stored value.
        /// </summary>
        protected static System.Resources.ResourceManager ResourceMgr
        {
            get
            {
                if (m_resourceMan == null)
                {
                    m_resourceMan = Resources.StringTable.ResourceManager;
                }
                return m_resourceMan;
            }
        }

        /// <summary>
        /// The culture is read from the current thread on every lookup, so a resource string
        /// follows the culture of the request that asks for it.
        /// </summary>
        private static System.Globalization.CultureInfo Culture
        {
            get { return System.Threading.Thread.CurrentThread.CurrentCulture; }
        }

        /// <summary>
        /// This cache is shared by all callers. It stays null until the component manager proxy
        /// returns a non-null list, so a failed or null fetch is retried on the next call.
        /// </summary>
        private static List<MediaType> MediaTypes
        {
            get;
            set;
        }

        /// <summary>
        /// The static constructor sets the connection from the configured connection string and
        /// ignores any exception. A missing configuration entry therefore does not stop the type
        /// from loading.
        /// </summary>
        static MediaChannelManager()
        {
            try
            {
                Evtaria.DataAccess.EA.BaseDataManager.SetDatabaseConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This constructor has no catch. If the named connection string entry is missing, the
        /// indexer returns null and reading ConnectionString throws a NullReferenceException.
        /// </summary>
        public MediaChannelManager()
        {
            Evtaria.DataAccess.EA.BaseDataManager.SetDatabaseConnection(ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"].ConnectionString, true);
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "ff" returns false here, while
        /// IsNotificationChannelWorkflow accepts it.
        /// </summary>
        public static bool IsSiteNameRestricted(string strName)
        {
            return ((strName == ROUTE_FF) || (strName == ROUTE_CB) || (strName == ROUTE_FM));
        }

        /// <summary>
        /// Only manifest channels are counted, because both FF and FM pseudo-channels are excluded
        /// by the two false flags.
        /// </summary>
        public static int GetSiteCount(MediaType.MediaTypes mediaType)
        {
            return GetSiteCount(GetMediaChannelsForMediaType(mediaType, false, false));
        }

        /// <summary>
        /// Sites are made distinct through List.Contains, and a null Site counts as one distinct
        /// value. For example, the sites Work, Home, Work and null give a count of 3.
        /// </summary>
        public static int GetSiteCount(List<MediaChannel> listMediaChannels)
        {
            List<string> a_listSites = new List<string>();
            foreach (MediaChannel mediaChannel in listMediaChannels)
            {
                if (!a_listSites.Contains(mediaChannel.Site))
                    a_listSites.Add(mediaChannel.Site);
            }
            return a_listSites.Count;
        }

        public static MediaChannel GetMediaChannel(string strMediaChannel)
        {
            return GetMediaChannel(strMediaChannel, null);
        }

        /// <summary>
        /// Every path here returns a new MediaChannel: the FF or FM pseudo-channel, the first
        /// matching manifest channel, or a keyword channel. For example, "Sms/FF" gives the FF
        /// channel for Sms, and "Sms" alone takes the first Sms manifest whatever its site.
        /// </summary>
        public static MediaChannel GetMediaChannel(string strMediaChannel, string strDevice)
        {
            Evtaria.Common.Definitions.MediaType.MediaTypes _MediaType;
            string _strSite;

            ParseMediaChannelString(strMediaChannel, out _MediaType, out _strSite);
            // The site part can name a workflow keyword, as in "Email/FF". In that case the
            // pseudo-channel is built without any manifest lookup.
            if (_strSite == MEDIA_TYPE_FIND_ME_FOLLOW_ME)
                return GetMediaChannel(MEDIA_TYPE_FIND_ME_FOLLOW_ME, _MediaType);

            if (_strSite == MEDIA_TYPE_FAVOURITE)
                return GetMediaChannel(MEDIA_TYPE_FAVOURITE, _MediaType);

            MediaTypesManifest mediaTypeManifest = MediaDataManager.GetMediaTypesManifests(true).Where(delegate(MediaTypesManifest m)
            {
                // With no site in the string, any manifest of the type matches and the first one
                // returned wins. With a site given, the site must match exactly and
                // case-sensitively.
                return m.MediaType.Equals(Definitions.MediaType.MediaTypesToString(_MediaType)) && (_strSite == null || string.Equals(m.Site, _strSite));
            }).FirstOrDefault();
            if (mediaTypeManifest == null)
            {
                // When no manifest matches, the site text becomes the keyword of a keyword
                // channel. This keyword may be null when the string held only a type.
                return GetMediaChannel(_strSite, _MediaType);
            }

            return GetMediaChannel(_MediaType, mediaTypeManifest);
        }

        /// <summary>
        /// This builds a pseudo-channel with a null ManifestID and no Site or Device, and sets
        /// AddressDisplay and SiteDisplay to the same text. Route comes from GetRoutingService for
        /// the keyword.
        /// </summary>
        public static MediaChannel GetMediaChannel(string strKeyword, MediaType.MediaTypes mediaType)
        {
            string strMediaTypeDisplay = GetMediaTypeNameFromStringTable(mediaType);

            // search for a resource string like 'MEDIA_TYPE_AT_Work_SMS_ROUTE' or this one: 'MEDIA_TYPE_EVERYONE_Service_ROUTE'
            string strAddressDisplay = GetResourceString(String.Format("MEDIA_TYPE_{0}_{1}_ROUTE", strKeyword, mediaType.ToString().ToUpper()), strMediaTypeDisplay);
            return new MediaChannel()
            {
                MediaType = mediaType,
                ManifestID = null,
                Route = Evtaria.Common.Definitions.MediaType.GetRoutingService(mediaType, strKeyword),
                AddressDisplay = strAddressDisplay,
                SiteDisplay = strAddressDisplay,
                MediaTypeDisplay = strMediaTypeDisplay,
                MediaTypeImage = GetMediaTypeImage(strKeyword, null)
            };
        }

        /// <summary>
        /// The caller must pass a non-null manifest. Its display fields are run through
        /// GetResourceString, which returns the text itself when no resource exists, so a manifest
        /// may hold either resource keys or literal text.
        /// </summary>
        private static MediaChannel GetMediaChannel(MediaType.MediaTypes mediaType, MediaTypesManifest mediaTypeManifest)
        {
            Image imgIcon = new Image();
            imgIcon.ImageUrl = mediaTypeManifest.Icon;
            imgIcon.ToolTip = GetMediaTypeNameFromStringTable(mediaType);

            MediaChannel mediaChannel = new MediaChannel()
            {
                MediaType = mediaType,
                ManifestID = mediaTypeManifest.ID,
                Route = Definitions.MediaType.GetRoutingService(mediaType, mediaTypeManifest.Site),
                MediaTypeDisplay = GetResourceString(mediaTypeManifest.MediaTypeDisplay),
                MediaTypeDisplayTooltip = GetResourceString(mediaTypeManifest.MediaTypeTooltipDisplay),
                AddressDisplay = GetResourceString(mediaTypeManifest.AddressDisplayName),
                AddressDisplayTooltip = GetResourceString(mediaTypeManifest.AddressTooltipDisplay),
                SiteDisplay = GetResourceString(mediaTypeManifest.SiteDisplay),
                MediaTypeImage = imgIcon,
                Site = mediaTypeManifest.Site,
                Device = mediaTypeManifest.Device
            };

            // An empty or missing display in the manifest falls back to the localized enum name.
            // The tooltip fields get no such fallback and may stay null.
            if (string.IsNullOrEmpty(mediaChannel.MediaTypeDisplay))
            {
                mediaChannel.MediaTypeDisplay = GetMediaTypeNameFromStringTable(mediaType);
            }
            
            return mediaChannel;
        }

        /// <summary>
        /// The result lists the FF channel first, then FM, then one channel per manifest of the
        /// type in manifest order. This order holds whenever the flags request the pseudo-channels.
        /// </summary>
        public static List<MediaChannel> GetMediaChannelsForMediaType(MediaType.MediaTypes mediaType, bool bIncludeFF, bool bIncludeFM)
        {
            MediaChannel channel = null;

            List<MediaChannel> listMediaTypes = new List<MediaChannel>();

            // The manifest type string is compared with MediaTypesToString(mediaType) using
            // Equals, so the match is case-sensitive. This query calls GetMediaTypesManifests
            // without the argument that GetMediaChannel(string, string) passes.
            var mediaTypesManifestsForSelectedMediaType = from m in MediaDataManager.GetMediaTypesManifests()
                         where m.MediaType.Equals(Definitions.MediaType.MediaTypesToString(mediaType))
                         select m;

            if (bIncludeFF)
            {
                // put FF/FM on top
                channel = GetMediaChannel(MEDIA_TYPE_FIND_ME_FOLLOW_ME, mediaType);
                listMediaTypes.Add(channel);
            }

            if (bIncludeFM)
            {
                // put FF/FM on top
                channel = GetMediaChannel(MEDIA_TYPE_FAVOURITE, mediaType);
                listMediaTypes.Add(channel);
            }
            foreach (MediaTypesManifest manifest in mediaTypesManifestsForSelectedMediaType)
            {
                channel = GetMediaChannel(mediaType, manifest);
                listMediaTypes.Add(channel);
            }

            return listMediaTypes;
        }

        /// <summary>
        /// The cache is filled only through the component manager proxy. The direct
        /// ComponentManager fallback below is used when the cache is null or empty, and its result
        /// is sorted but never stored, so the fallback runs again on every call until the proxy
        /// succeeds.
        /// </summary>
        public static List<MediaType> GetAvailableMediaTypeInfos(MediaType.MediaTypes? mediaTypesAllowed = null, Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType? messageProcessingType = null)
        {
            if (MediaTypes == null)
            {
                MediaTypes = Modules.ComponentManagerProxy.Instance.GetLicensedAndLoadedMediaTypes();
                if (MediaTypes != null)
                {
                    SetDefaultMediaTypeOrder(MediaTypes);
                }
            }

            // ToList makes a new list, so the RemoveAll filters below do not shrink the shared
            // cache. The MediaType elements themselves are still shared.
            List<MediaType> listMediaTypes = MediaTypes?.ToList();
            
            if (listMediaTypes?.Any() != true)
            {
                ComponentManager cbcInterface = Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager.GetInstance();
                if (cbcInterface == null)
                {
                    // A missing ComponentManager instance is reported as an exception rather than
                    // as an empty list.
                    throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding);
                }

                // The 60-second timeout is set on the shared instance before the request, and the
                // same value is passed to GetMediaTypes.
                cbcInterface.RequestTimeout = new TimeSpan(0, 0, 60);
                listMediaTypes = cbcInterface.GetMediaTypes(false, true, cbcInterface.RequestTimeout);
                if (listMediaTypes == null)
                {
                    // A null reply gives an empty list, so callers such as IsMediaTypeAvailable
                    // see no types rather than an exception.
                    return new List<Definitions.MediaType>();
                }

                SetDefaultMediaTypeOrder(listMediaTypes);
            }

            if (mediaTypesAllowed != null)
            {
                // An entry is removed when its type shares no bit with the mask. For example, a
                // mask of Sms|Email keeps the Sms and Email entries and drops Fax.
                listMediaTypes.RemoveAll(m => (m.Type & mediaTypesAllowed) == 0);
            }

            if (messageProcessingType == Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending)
            {
                // This is used in User Configuration, if the user may only send messages.
                // He shall not be able to connect to inbound routes.
                MediaType.MediaTypes mediasSendingOnly = MediaType.MediaTypes.Pager | MediaType.MediaTypes.Fax | MediaType.MediaTypes.Push | MediaType.MediaTypes.PushIP;
                // Any entry whose type shares a bit with Pager, Fax, Push or PushIP is removed for
                // Sending. Any other processing type, or none, skips this filter.
                listMediaTypes.RemoveAll(m => (m.Type & mediasSendingOnly) > 0);
            }

            return listMediaTypes;
        }

        /// <summary>
        /// The Type of every available entry is OR-ed onto Unknown. For example, entries for Sms
        /// and Email give Sms|Email.
        /// </summary>
        public static MediaType.MediaTypes GetAvailableMediaTypes(MediaType.MediaTypes? mediaTypesAllowed = null)
        {
            MediaType.MediaTypes mediaTypes = MediaType.MediaTypes.Unknown;
            foreach (MediaType mediaType in GetAvailableMediaTypeInfos(mediaTypesAllowed))
            {
                mediaTypes |= mediaType.Type;
            }
            return mediaTypes;
        }

        public static bool IsMediaTypeAvailable(string strMediaType)
        {
            return IsMediaTypeAvailable(Definitions.MediaType.MediaTypesFromString(strMediaType));
        }

        /// <summary>
        /// The single type is passed as the allowed mask, so the result is true when any available
        /// entry shares a bit with it. Each call may reach the component manager while the cache is
        /// still empty.
        /// </summary>
        public static bool IsMediaTypeAvailable(MediaType.MediaTypes mediaType)
        {
            return GetAvailableMediaTypeInfos(mediaType).Any();
        }

        /// <summary>
        /// Exactly five "Type/Site" paths map to device codes, matched case-insensitively; any
        /// other path, including a plain "Push", gives null. GetPushDevice turns these codes into
        /// PushDevice values, and GetDefaultDeviceDisplay turns them into display names.
        /// </summary>
        public static string GetDefaultDevice(string strMediaPath)
        {
            if (!string.IsNullOrEmpty(strMediaPath))
            {
                if (strMediaPath.Equals("Push/Work", StringComparison.InvariantCultureIgnoreCase))
                    return "BB";
                if (strMediaPath.Equals("Push/Home", StringComparison.InvariantCultureIgnoreCase))
                    return "WP";
                if (strMediaPath.Equals("Push/Mobile", StringComparison.InvariantCultureIgnoreCase))
                    return "IOS";
                if (strMediaPath.Equals("Push/Android", StringComparison.InvariantCultureIgnoreCase))
                    return "ANDROID";
                if (strMediaPath.Equals("PushIP/Cisco", StringComparison.InvariantCultureIgnoreCase))
                    return "CISCO";
            }
            return null;
        }

        public static MediaType.MediaTypes GetLicensedAndLoadedMediaTypes()
        {
            return GetLicensedAndLoadedMediaTypes(true, true);
        }

        public static MediaType.MediaTypes GetLicensedAndLoadedMediaTypes(bool bNormalUser)
        {
            // One flag drives both parameters, so false means a subscription user who is not
            // internal, and IM is cleared as well.
            return GetLicensedAndLoadedMediaTypes(bNormalUser, bNormalUser);
        }

        /// <summary>
        /// Example: licensed Sms|Push|IM with bNormalUser false and bInternalUser false gives Sms.
        /// Push is outside the subscription mask and IM is cleared. With bNormalUser true,
        /// bInternalUser is ignored.
        /// </summary>
        public static MediaType.MediaTypes GetLicensedAndLoadedMediaTypes(bool bNormalUser, bool bInternalUser)
        {
            MediaType.MediaTypes mediaTypesLicensed = MediaType.MediaTypes.Unknown;

            foreach (MediaType mediaType in GetAvailableMediaTypeInfos())
            {
                mediaTypesLicensed |= mediaType.Type;
            }

            if (bNormalUser == true)
            {
                mediaTypesLicensed &= ImplementedMediaTypes;
            }
            else
            {
                mediaTypesLicensed &= ImplementedSubscriptionMediaTypes;
                if (bInternalUser == false)
                {
                    mediaTypesLicensed &= (~MediaType.MediaTypes.IM);
                }
            }
            return mediaTypesLicensed;
        }

        public static MediaType.MediaTypes GetLicensedAndLoadedMultiChannelMediaTypes(bool bNormalUser)
        {
            return GetLicensedAndLoadedMultiChannelMediaTypes(bNormalUser, bNormalUser);
        }

        /// <summary>
        /// A type is kept only when it has more than one manifest. For example, Sms with Work and
        /// Home manifests is kept, while Email with a single manifest is dropped.
        /// </summary>
        public static MediaType.MediaTypes GetLicensedAndLoadedMultiChannelMediaTypes(bool bNormalUser, bool bInternalUser)
        {
            MediaType.MediaTypes mediaTypes = GetLicensedAndLoadedMediaTypes(bNormalUser, bInternalUser);
            MediaType.MediaTypes mediaTypesWithMoreChannels = MediaType.MediaTypes.Unknown;
            // Each value that EnumHelper.ToEnumerable yields for the mask triggers its own
            // manifest query.
            foreach (MediaType.MediaTypes myTypes in EnumHelper.ToEnumerable(mediaTypes))
            {
                if (MediaDataManager.GetMediaTypesManifests(myTypes, null).Length > 1)
                {
                    mediaTypesWithMoreChannels |= myTypes;
                }
            }
            return mediaTypesWithMoreChannels;
        }

        /// <summary>
        /// This uses the (true, true) normal-user mask and adds only manifest channels, with no FF
        /// or FM pseudo-channels.
        /// </summary>
        public static List<MediaChannel> GetLicensedAndLoadedMediaChannels()
        {
            MediaType.MediaTypes mediaTypes = GetLicensedAndLoadedMediaTypes();
            List<MediaChannel> listMediaTypes = new List<MediaChannel>();
            foreach (MediaType.MediaTypes myTypes in EnumHelper.ToEnumerable(mediaTypes))
            {
                listMediaTypes.AddRange(GetMediaChannelsForMediaType(myTypes, false, false));
            }
            return listMediaTypes;
        }

        /// <summary>
        /// The list is sorted in place by each type's position in the fixed order below. A type
        /// that is not listed gets an index of -1 and sorts first, so [Email, WebPortal, Sms]
        /// becomes [WebPortal, Sms, Email]. List.Sort is not stable, so entries of equal rank may
        /// change places.
        /// </summary>
        public static void SetDefaultMediaTypeOrder(List<Evtaria.Common.Definitions.MediaType> listMediaTypes)
        {
            var listDefaultOrder = new List<MediaType.MediaTypes>();

            listDefaultOrder.Add(MediaType.MediaTypes.Sms);
            listDefaultOrder.Add(MediaType.MediaTypes.Mms);
            listDefaultOrder.Add(MediaType.MediaTypes.VTS);
            listDefaultOrder.Add(MediaType.MediaTypes.Push);
            listDefaultOrder.Add(MediaType.MediaTypes.PushIP);
            listDefaultOrder.Add(MediaType.MediaTypes.IM);
            listDefaultOrder.Add(MediaType.MediaTypes.Email);
            listDefaultOrder.Add(MediaType.MediaTypes.Pager);
            listDefaultOrder.Add(MediaType.MediaTypes.Fax);

            Comparison<MediaType> sortMethod = (x, y) =>
            {
                int indexOfX = listDefaultOrder.IndexOf(x.Type);
                int indexOfY = listDefaultOrder.IndexOf(y.Type);

                return indexOfX.CompareTo(indexOfY);
            };

            listMediaTypes.Sort(sortMethod);
        }

        /// <summary>
        /// True means the address comes from a fixed user profile field; false means a per-site
        /// contact address. For example, (Sms, null) gives true, (Sms, "Home") gives false, and VTS
        /// is fixed only for the exact, case-sensitive site "Work". The switch matches single enum
        /// values only, so a combined flag value falls to default and returns true.
        /// </summary>
        public bool UsesFixedAddress(MediaType.MediaTypes mediaType, string strSite, bool bSubscriptionUser)
        {
            switch (mediaType)
            {
                case MediaType.MediaTypes.Email: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.Fax: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.IM: return !bSubscriptionUser;
                case MediaType.MediaTypes.Mms: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.Other: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.Pager: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.Push: return false;
                case MediaType.MediaTypes.PushIP: return false;
                case MediaType.MediaTypes.Sms: return string.IsNullOrEmpty(strSite);
                case MediaType.MediaTypes.Unknown: return false;
                case MediaType.MediaTypes.VTS: return string.Equals(strSite, "Work");
                default: return true;
            }
        }

        /// <summary>
        /// On the fixed path the result is never null: a missing value gives an empty string, and
        /// contactAddress stays null. On the contact path the result is null when no entry matches
        /// the type and site, so callers can tell the two outcomes apart.
        /// </summary>
        public string GetUserAddress(UserInfo user, MediaType.MediaTypes mediaType, string strSite, out ContactAddressInfo contactAddress)
        {
            contactAddress = null;

            if (UsesFixedAddress(mediaType, strSite, false))
            {
                return user.Addresses?.GetAddressByMedia(mediaType) ?? string.Empty;
            }

            contactAddress = user.ContactAddresses.FirstOrDefault(mediaType, strSite);
            return contactAddress?.Address;
        }

        /// <summary>
        /// Passing true makes IM use the contact-address path for subscription users. In the fixed
        /// switch, Sms and Mms both read MobileNumber, and any type without a case returns an empty
        /// string.
        /// </summary>
        public string GetUserAddress(EAPortal.Data.MMEA.SubscriptionUsersRow user, MediaType.MediaTypes mediaType, string strSite,
            SubscriptionUserContactAddress[] contactAddresses, out SubscriptionUserContactAddress profileContactAddress)
        {
            profileContactAddress = null;

            if (UsesFixedAddress(mediaType, strSite, true))
            {
                switch (mediaType)
                {
                    case MediaType.MediaTypes.Email: return user.EmailAddress ?? String.Empty;
                    case MediaType.MediaTypes.Fax: return user.FaxNumber ?? String.Empty;
                    case MediaType.MediaTypes.Mms: return user.MobileNumber ?? String.Empty;
                    case MediaType.MediaTypes.Pager: return user.PagerNumber ?? String.Empty;
                    case MediaType.MediaTypes.Sms: return user.MobileNumber ?? String.Empty;
                    case MediaType.MediaTypes.VTS: return user.PhoneNumber ?? String.Empty;
                    default: return String.Empty;
                }
            }

            profileContactAddress = MediaDataManager.GetSubscriptionUserContactAddressItem(mediaType, strSite, contactAddresses);
            return profileContactAddress?.Address;
        }

        public int GetContactMediaId(MediaTypesManifest mediaTypeManifest)
        {
            MediaType.MediaTypes _mediaType = Definitions.MediaType.MediaTypesFromString(mediaTypeManifest.MediaType);
            return GetContactMediaId(_mediaType, mediaTypeManifest.Site);
        }

        /// <summary>
        /// The id is the string hash of the "Type/Site" address. Equal addresses give equal ids
        /// within one process, but two different addresses can share an id.
        /// </summary>
        public int GetContactMediaId(MediaType.MediaTypes mediaType, string strSite)
        {
            string mediaTypeName = GetContactMediaAddress(mediaType, strSite);
            return mediaTypeName.GetHashCode();
        }

        public string GetContactMediaAddress(MediaTypesManifest mediaTypeManifest)
        {
            return GetContactMediaAddress(Definitions.MediaType.MediaTypesFromString(mediaTypeManifest.MediaType), mediaTypeManifest.Site);
        }

        /// <summary>
        /// For example, (Sms, "Work") gives the Sms type string plus "/Work". A null site gives the
        /// type string alone, while an empty site leaves a trailing slash.
        /// </summary>
        public static string GetContactMediaAddress(MediaType.MediaTypes mediaType, string strSite)
        {
            string address = Definitions.MediaType.MediaTypesToString(mediaType);
            if (strSite != null)
                address += "/" + strSite;
            return address;
        }

        public Evtaria.Common.Definitions.MediaType.MediaTypes GetMediaTypeFromMediaChannelString(string strMediaChannel)
        {
            if (string.IsNullOrEmpty(strMediaChannel))
                return Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
            // Empty segments are dropped, so a leading slash does not matter: "/Sms/Work" and
            // "Sms/Work" both give the Sms type. Only the first segment is parsed.
            string[] strArrSite = strMediaChannel.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArrSite.Length >= 1)
            {
                return Definitions.MediaType.MediaTypesFromString(strArrSite[0]);
            }
            return Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
        }

        /// <summary>
        /// The outputs are always assigned. For example, "Sms/Work/Extra" gives Sms and "Work" and
        /// ignores the rest, "Sms" gives a null site, and an empty string or "/" gives Unknown with
        /// a null site.
        /// </summary>
        public static void ParseMediaChannelString(string strMediaChannel, out Evtaria.Common.Definitions.MediaType.MediaTypes mediaType, out string strSite)
        {
            if (string.IsNullOrEmpty(strMediaChannel))
            {
                mediaType = Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
                strSite = null;
                return;
            }
            string[] strArrSite = strMediaChannel.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArrSite.Length > 1)
            {
                mediaType = Definitions.MediaType.MediaTypesFromString(strArrSite[0]);
                strSite = strArrSite[1];
            }
            else if (strArrSite.Length == 1)
            {
                mediaType = Definitions.MediaType.MediaTypesFromString(strArrSite[0]);
                strSite = null;
            }
            else
            {
                mediaType = Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
                strSite = null;
            }
        }

        public MediaTypesManifest GetMediaTypeManifest(MediaType.MediaTypes mediaType, MediaTypesManifest[] manifests)
        {
            // The match uses the enum ToString name, not MediaTypesToString, so it finds a
            // manifest only when the manifest stores that exact name. The result is null when
            // nothing matches.
            return manifests.Where(m => m.MediaType == mediaType.ToString()).FirstOrDefault();
        }

        /// <summary>
        /// Manifests are counted, not types, so two Sms manifests add 2. Each manifest also calls
        /// IsMediaTypeAvailable, which reads the available type list again.
        /// </summary>
        public int GetAvailableMediaChannelCount(bool bNormalUser, bool bInternalUser)
        {
            int iCount = 0;
            MediaTypesManifest[] manifests = MediaDataManager.GetMediaTypesManifests();
            MediaType.MediaTypes mediaTypes = GetLicensedAndLoadedMediaTypes(bNormalUser, bInternalUser);
            foreach (MediaTypesManifest manifest in manifests)
            {
                MediaType.MediaTypes mediaType = Definitions.MediaType.MediaTypesFromString(manifest.MediaType);
                if (IsMediaTypeAvailable(mediaType))
                {
                    if (mediaTypes.HasFlag(mediaType))
                        iCount++;
                }
            }
            return iCount;
        }

        /// <summary>
        /// A null key gives null. A key with no resource returns the key itself, which is why
        /// callers detect a missing resource by comparing the result with the key.
        /// </summary>
        protected static string GetResourceString(string strDisplayKey)
        {
            if (strDisplayKey == null)
                return null;
            string retVal = ResourceMgr.GetString(strDisplayKey, Culture);
            if (retVal == null)
                return strDisplayKey;
            return retVal;
        }

        /// <summary>
        /// The alternative is used when the primary resource is missing, because the lookup then
        /// returns the key, or when it is empty. The alternative also goes through the lookup, so
        /// plain text passed as the alternative comes back unchanged.
        /// </summary>
        protected static string GetResourceString(string strDisplayKey, string strDisplayKeyAlternative)
        {
            string strResourceValue = GetResourceString(strDisplayKey);
            if (string.IsNullOrEmpty(strResourceValue) || (strDisplayKey == strResourceValue))
            {
                strResourceValue = GetResourceString(strDisplayKeyAlternative);
            }
            return strResourceValue;
        }

        protected static string GetResourceString(string strDisplayKey, bool bTryShortValue)
        {
            // For example, "X" with bTryShortValue tries "X_SHORT" first, then falls back to the
            // value of "X", or to "X" itself when that is missing too.
            if (bTryShortValue) return GetResourceString(strDisplayKey + "_SHORT", strDisplayKey);
            return GetResourceString(strDisplayKey);
        }

        public static string GetMediaTypeNameFromStringTableForService(string strServiceX, bool bHasAttachments)
        {
            return GetMediaTypeNameFromStringTable(GetMediaTypeFromService(strServiceX, bHasAttachments));
        }

        /// <summary>
        /// Only single enum values have a case, so a combined mask or an unlisted value gives the
        /// unknown text.
        /// </summary>
        public static string GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            switch (mediaType)
            {
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Sms: return Resources.StringTable.MESSAGE_TYPE_SMS;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Mms: return Resources.StringTable.MESSAGE_TYPE_MMS;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Email: return Resources.StringTable.MESSAGE_TYPE_EMAIL;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.IM: return Resources.StringTable.MESSAGE_TYPE_IM;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Pager: return Resources.StringTable.MESSAGE_TYPE_PAGER;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.VTS: return Resources.StringTable.MESSAGE_TYPE_VOICE;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Fax: return Resources.StringTable.MESSAGE_TYPE_FAX;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Push: return Resources.StringTable.MESSAGE_TYPE_PUSH;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.PushIP: return Resources.StringTable.MESSAGE_TYPE_PUSH_IP;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.WebPortal: return Resources.StringTable.MESSAGE_TYPE_WEBPORTAL;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.SIGNL: return Resources.StringTable.MESSAGE_TYPE_SIGNL;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Other: return Resources.StringTable.MESSAGE_TYPE_OTHER;
                default: return Resources.StringTable.MESSAGE_TYPE_UNKNOWN;
            }
        }

        /// <summary>
        /// Sms and Mms share the mobile phone label. Types without an address label, such as Push,
        /// give an empty string rather than null.
        /// </summary>
        public static string GetMediaTypeAddressDisplayNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            switch (mediaType)
            {
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Sms: return Resources.StringTable.PROFILE_PROPERTY_MOBILE_PHONE;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Mms: return Resources.StringTable.PROFILE_PROPERTY_MOBILE_PHONE;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Email: return Resources.StringTable.PROFILE_PROPERTY_EMAIL;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.IM: return Resources.StringTable.PROFILE_PROPERTY_SIP;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Pager: return Resources.StringTable.PROFILE_PROPERTY_PAGER;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.VTS: return Resources.StringTable.PROFILE_PROPERTY_PHONE;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Fax: return Resources.StringTable.PROFILE_PROPERTY_FAX;
                default: return string.Empty;
            }
        }

        /* MEDIA CHANNEL */
        public static string GetMediaChannelNameFromStringTable(string strMediaType)
        {
            if (!string.IsNullOrEmpty(strMediaType))
            {
                string strMediaTypeName = GetDefaultDeviceDisplay(strMediaType);
                if (strMediaTypeName != null)
                {
                    return strMediaTypeName;
                }
                else
                {
                    MediaChannel mediaChannel = GetMediaChannel(strMediaType);
                    if (mediaChannel != null)
                    {
                        if (mediaChannel.MediaChannelDisplay != null)
                        {
                            return mediaChannel.MediaChannelDisplay;
                        }
                    }
                }
            }
            return GetMediaTypeNameFromStringTable(strMediaType);
        }

        /// <summary>
        /// A null name gives null. The match is against localized names in the current culture, so
        /// it depends on the request culture. If two list entries produce the same display name,
        /// for example duplicate types, Dictionary.Add throws an ArgumentException.
        /// </summary>
        public static MediaType GetMediaTypeFromStringTableName(string strStringTableName, List<Definitions.MediaType> listMediaTypes)
        {
            if (strStringTableName == null) return null;

            Dictionary<string, MediaType> dict = new Dictionary<string, MediaType>();
            foreach (MediaType mediaType in listMediaTypes)
            {
                string strMediaTypeNameC = GetMediaTypeNameFromStringTable(mediaType.Type);
                dict.Add(strMediaTypeNameC, mediaType);
            }
            if (dict.ContainsKey(strStringTableName))
                return dict[strStringTableName];
            
            return null;
        }

        public static MediaType GetMediaTypeFromStringTableName(string strStringTableName)
        {
            // The name is matched against the full available list, with no allowed-type or
            // processing filter.
            List<MediaType> listMediaTypes = GetAvailableMediaTypeInfos();
            return GetMediaTypeFromStringTableName(strStringTableName, listMediaTypes);
        }

        /// <summary>
        /// Unlike the other keyword checks in this class, these three comparisons ignore case, so
        /// "ff" also returns true.
        /// </summary>
        public static bool IsNotificationChannelWorkflow(string strMediaType)
        {
            if (string.Equals(strMediaType, MEDIA_TYPE_FIND_ME_FOLLOW_ME, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(strMediaType, MEDIA_TYPE_FAVOURITE, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(strMediaType, MEDIA_TYPE_CHANNEL_BROADCAST, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These checks are case-sensitive, so "ff" is parsed as a media type string. CB is handled
        /// here, unlike in GetMediaTypeDescription.
        /// </summary>
        public static string GetMediaTypeNameFromStringTable(string strMediaType)
        {
            if (strMediaType == MEDIA_TYPE_FIND_ME_FOLLOW_ME)
            {
                return Resources.StringTable.MEDIA_TYPE_FF_ABBR;
            }
            if (strMediaType == MEDIA_TYPE_FAVOURITE)
            {
                return Resources.StringTable.MEDIA_TYPE_FM_ABBR;
            }
            if (strMediaType == MEDIA_TYPE_CHANNEL_BROADCAST)
            {
                return Resources.StringTable.MEDIA_TYPE_CB_ABBR;
            }
            return GetMediaTypeNameFromStringTable(Definitions.MediaType.MediaTypesFromString(strMediaType));
        }

        public static string GetAbbreviatedMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            // For Sms the key is "MESSAGE_TYPE_SMS_ABBR". A missing resource returns the key
            // itself and triggers the fallback, while an existing resource with an empty value is
            // returned as empty.
            string abbreviatedResource = string.Format("MESSAGE_TYPE_{0}_ABBR", mediaType.ToString().ToUpper());
            string abbreviatedValue = GetResourceString(abbreviatedResource);
            if (abbreviatedValue == abbreviatedResource)
            {
                // fallback to normal name
                return GetMediaTypeNameFromStringTable(mediaType);
            }
            return abbreviatedValue;
        }

        /// <summary>
        /// FF and FM return their abbreviations instead of a description, while CB is parsed as a
        /// media type string.
        /// </summary>
        public static string GetMediaTypeDescription(string strMediaType)
        {
            if (strMediaType == MEDIA_TYPE_FIND_ME_FOLLOW_ME)
            {
                return GetMediaTypeNameFromStringTable(MEDIA_TYPE_FIND_ME_FOLLOW_ME);
            }
            if (strMediaType == MEDIA_TYPE_FAVOURITE)
            {
                return GetMediaTypeNameFromStringTable(MEDIA_TYPE_FAVOURITE);
            }
            return GetMediaTypeDescription(Definitions.MediaType.MediaTypesFromString(strMediaType));
        }

        /// <summary>
        /// Types without a case, such as Other, WebPortal or a combined mask, return an empty
        /// string.
        /// </summary>
        public static string GetMediaTypeDescription(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            string strDescription = "";
            switch (mediaType)
            {
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Sms:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_SMS;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Mms:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_MMS;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Email:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_EMAIL;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.IM:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_IM;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Pager:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_PAGING;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Fax:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_FAX;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Push:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_PUSH;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.PushIP:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_PUSH_IP;
                    break;
                case Evtaria.Common.Definitions.MediaType.MediaTypes.VTS:
                    strDescription = Resources.StringTable.MEDIA_TYPE_DESCRIPTION_VOICE;
                    break;
            }
            return strDescription;
        }

        public static Image GetMediaTypeImageFromService(string strServiceX, bool bHasAttachments)
        {
            return GetMediaTypeImage(GetMediaTypeFromService(strServiceX, bHasAttachments));
        }

        /// <summary>
        /// FF, FM and CB get fixed icons and texts. For any other non-empty string, the
        /// channel-based image is always built, because GetMediaChannel returns an object on every
        /// path. The service string and attachment flag are therefore used only when strMediaType
        /// is null or empty.
        /// </summary>
        public static Image GetMediaTypeImage(string strMediaType, string strServiceX, bool bHasAttachments, string strDevice)
        {
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FIND_ME_FOLLOW_ME)
            {
                return new Image()
                {
                    ToolTip = Resources.StringTable.MEDIA_TYPE_FF,
                    ImageUrl = "~/images/Media/user_find.png"
                };
            }
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FAVOURITE)
            {
                return new Image()
                {
                    ToolTip = Resources.StringTable.MEDIA_TYPE_FM,
                    ImageUrl = "~/images/Media/user_star.png"
                };
            }

            if (strMediaType == MediaChannelManager.MEDIA_TYPE_CHANNEL_BROADCAST)
            {
                return new Image()
                {
                    ToolTip = Resources.StringTable.MEDIA_TYPE_CB,
                    ImageUrl = "~/images/Media/channel_broadcast.png"
                };
            }

            Image imageFromKeyWord = GetMediaTypeImageFromMediaChannel(strMediaType, strDevice);
            if (imageFromKeyWord != null) return imageFromKeyWord;

            Image imageFromService = GetMediaTypeImage(GetMediaTypeFromService(strServiceX, bHasAttachments));
            if (imageFromService == null) throw new ArgumentNullException("imageFromService");
            return imageFromService;
        }

        /// <summary>
        /// Both halves of each condition match the same inputs, because GetDefaultDevice maps
        /// exactly these paths, case-insensitively. For example, "push/android" gives the ANDROID
        /// code and the matching display string. The plain "Push" and "PushIP" paths get generic
        /// names, and any other path gives null so that callers move on to their next step.
        /// </summary>
        public static string GetDefaultDeviceDisplay(string strMediaPath)
        {
            string strMediaPathDevice = GetDefaultDevice(strMediaPath);
            if ((strMediaPathDevice != null && strMediaPathDevice.Equals("BB", StringComparison.OrdinalIgnoreCase)) || (strMediaPath != null && strMediaPath.Equals("Push/Work", StringComparison.OrdinalIgnoreCase)))
                return Resources.StringTable.SMART_APP_BB;
            if ((strMediaPathDevice != null && strMediaPathDevice.Equals("WP", StringComparison.OrdinalIgnoreCase)) || (strMediaPath != null && strMediaPath.Equals("Push/Home", StringComparison.OrdinalIgnoreCase)))
                return Resources.StringTable.SMART_APP_WP;
            if ((strMediaPathDevice != null && strMediaPathDevice.Equals("IOS", StringComparison.OrdinalIgnoreCase)) || (strMediaPath != null && strMediaPath.Equals("Push/Mobile", StringComparison.OrdinalIgnoreCase)))
                return Resources.StringTable.SMART_APP_IOS;
            if ((strMediaPathDevice != null && strMediaPathDevice.Equals("ANDROID", StringComparison.OrdinalIgnoreCase)) || (strMediaPath != null && strMediaPath.Equals("Push/Android", StringComparison.OrdinalIgnoreCase)))
                return Resources.StringTable.SMART_APP_ANDROID;
            if ((strMediaPathDevice != null && strMediaPathDevice.Equals("CISCO", StringComparison.OrdinalIgnoreCase)) || (strMediaPath != null && strMediaPath.Equals("PushIP/Cisco", StringComparison.OrdinalIgnoreCase)))
                return Resources.StringTable.IP_PHONE_CISCO;
            if (strMediaPath != null && strMediaPath.Equals("Push", StringComparison.OrdinalIgnoreCase))
                return Resources.StringTable.SMART_APP;
            if (strMediaPath != null && strMediaPath.Equals("PushIP", StringComparison.OrdinalIgnoreCase))
                return Resources.StringTable.IP_PHONE;
            return null;
        }

        /// <summary>
        /// The tooltip is chosen in this order: the device display name, then the
        /// MediaChannelDisplay of the channel, then the type name set by GetMediaTypeImage. The
        /// empty check comes first, so a null or empty string returns null and lets the caller fall
        /// back to the service string.
        /// </summary>
        private static Image GetMediaTypeImageFromMediaChannel(string strMediaType, string strDevice)
        {
            if (!string.IsNullOrEmpty(strMediaType))
            {
                MediaChannel mediaChannel = GetMediaChannel(strMediaType);
                if (mediaChannel != null)
                {
                    Image imageDefault = GetMediaTypeImage(mediaChannel.MediaType);
                    if (imageDefault == null)
                        throw new ArgumentNullException("imageDefault");
                    string strMediaTypeName = GetDefaultDeviceDisplay(strMediaType);
                    if (strMediaTypeName != null)
                    {
                        imageDefault.ToolTip = strMediaTypeName;
                    }
                    else if (mediaChannel.MediaChannelDisplay != null)
                    {
                        imageDefault.ToolTip = mediaChannel.MediaChannelDisplay;
                    }                      
                    return imageDefault;
                }
            }
            return null;
        }

        public static string GetMediaTypeImageUrl(string strMediaType)
        {
            string strMediaPathDevice = GetDefaultDevice(strMediaType);
            return GetMediaTypeImageUrl(strMediaType, strMediaPathDevice);
        }

        public static string GetMediaTypeImageUrl(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            return GetMediaTypeImageUrl(mediaType, false);
        }

        /// <summary>
        /// Each type maps to a fixed URL, and an unlisted type gets the plain note icon. bInbound
        /// changes only the Push icon, which it swaps for a path relative to the page ("../")
        /// rather than to the application root ("~/").
        /// </summary>
        public static string GetMediaTypeImageUrl(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType, bool bInbound)
        {
            switch (mediaType)
            {
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Sms:
                    return "~/images/Media/sms.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Mms:
                    return "~/images/Media/photo_landscape2.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Email:
                    return "~/images/Media/mail2.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.IM:
                    return "~/images/Media/message.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Pager:
                    return "~/images/Media/pager.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.VTS:
                    return "~/images/Media/phone_speaker.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Fax:
                    return "~/images/Media/fax_machine.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Push:
                    if (bInbound)
                    {
                        return "../images/Media/mobilephone3.png";
                    }
                    return "~/images/Media/push_notification.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.PushIP:
                    return "~/images/Media/ipphonepush.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.WebPortal:
                    return "~/images/Media/alarm.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.SIGNL:
                    return "~/images/Media/signl.png";
                case Evtaria.Common.Definitions.MediaType.MediaTypes.Other:
                    return "~/images/Media/note_plain.png";
            }
            return "~/images/Media/note_plain.png";
        }

        public static string GetMediaTypeImageUrl(string strMediaType, string strDevice)
        {
            return GetMediaTypeImageUrl(strMediaType, strDevice, false);
        }

        public static string GetMediaTypeImageUrl(string strMediaType, bool bInbound)
        {
            string strMediaPathDevice = GetDefaultDevice(strMediaType);
            return GetMediaTypeImageUrl(strMediaType, strMediaPathDevice, bInbound);
        }

        /// <summary>
        /// FF, FM and CB have their own icons. For other non-empty strings, the media type of the
        /// resolved channel picks the icon. A null or empty string is parsed directly, and the icon
        /// depends on what the parser returns for it.
        /// </summary>
        public static string GetMediaTypeImageUrl(string strMediaType, string strDevice, bool bInbound)
        {
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FIND_ME_FOLLOW_ME)
            {
                return "~/images/Media/user_find.png";
            }
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FAVOURITE)
            {
                return "~/images/Media/user_star.png";
            }
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_CHANNEL_BROADCAST)
            {
                return "~/images/Media/channel_broadcast.png";
            }

            if (!string.IsNullOrEmpty(strMediaType))
            {
                MediaChannel mediaChannel = GetMediaChannel(strMediaType);
                if (mediaChannel != null)
                {
                    return GetMediaTypeImageUrl(mediaChannel.MediaType, bInbound);
                }
            }

            return GetMediaTypeImageUrl(Definitions.MediaType.MediaTypesFromString(strMediaType), bInbound);
        }

        public static string GetMediaTypeImageTooltip(string strMediaType)
        {
            string strMediaPathDevice = GetDefaultDevice(strMediaType);
            return GetMediaTypeImageTooltip(strMediaType, strMediaPathDevice);
        }

        /// <summary>
        /// The tooltip is chosen in this order: the FF, FM or CB text; the MediaChannelDisplay of
        /// the channel; the device display name; and finally the localized name of the parsed type.
        /// This priority differs from GetMediaTypeImageFromMediaChannel, which puts the device name
        /// first.
        /// </summary>
        public static string GetMediaTypeImageTooltip(string strMediaType, string strDevice)
        {
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FIND_ME_FOLLOW_ME)
            {
                return Resources.StringTable.MEDIA_TYPE_FF;
            }
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_FAVOURITE)
            {
                return Resources.StringTable.MEDIA_TYPE_FM;
            }
            if (strMediaType == MediaChannelManager.MEDIA_TYPE_CHANNEL_BROADCAST)
            {
                return Resources.StringTable.MEDIA_TYPE_CB;
            }

            if (!string.IsNullOrEmpty(strMediaType))
            {
                MediaChannel mediaChannel = GetMediaChannel(strMediaType);
                if (mediaChannel != null)
                {
                    if (mediaChannel.MediaChannelDisplay != null)
                    {
                        return mediaChannel.MediaChannelDisplay;
                    }
                    else
                    {
                        string strMediaTypeName = GetDefaultDeviceDisplay(strMediaType);
                        if (strMediaTypeName != null)
                        {
                            return strMediaTypeName;
                        }
                    }
                }
            }

            return GetMediaTypeNameFromStringTable(Definitions.MediaType.MediaTypesFromString(strMediaType));
        }

        /// <summary>
        /// Tooltip and URL are resolved separately, so each one repeats the channel lookup for the
        /// same string.
        /// </summary>
        public static Image GetMediaTypeImage(string strMediaType, string strDevice)
        {
            return new Image()
            {
                ToolTip = GetMediaTypeImageTooltip(strMediaType, strDevice),
                ImageUrl = GetMediaTypeImageUrl(strMediaType, strDevice)
            };
        }

        public static Image GetMediaTypeImage(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
        {
            return new Image()
            {
                ToolTip = GetMediaTypeNameFromStringTable(mediaType),
                ImageUrl = GetMediaTypeImageUrl(mediaType)
            };
        }

        /// <summary>
        /// A null service string passes the first two checks and throws at the Split call. Workflow
        /// keywords give Unknown, and the exact "Signl" string gives its own enum value.
        /// </summary>
        public static Evtaria.Common.Definitions.MediaType.MediaTypes GetMediaTypeFromService(string strServiceX, bool bHasAttachments)
        {
            if (CHANNEL_WORKFLOWS.Contains(strServiceX))
                return Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;

            if (MEDIA_TYPE_SIGNL.Equals(strServiceX))
                return Definitions.MediaType.MediaTypes.SIGNL;

            Definitions.MediaType.MediaTypes mediaType = Definitions.MediaType.MediaTypes.Unknown;

            string[] strArrMessaging = strServiceX.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // For "/Routing/Sms/x" the split drops the leading empty entry and gives ["Routing",
            // "Sms", "x"], so index 1 holds the type, Sms. A bare "/Routing" leaves the type
            // Unknown.
            if (strServiceX.IndexOf("/Routing") == 0)
            {
                if (strArrMessaging.Length >= 2)
                    mediaType = Definitions.MediaType.MediaTypesFromString(strArrMessaging[1]);

            }
            else if (strServiceX.IndexOf("SMS-MMS") != -1)
            {
                // With three segments, the third names the type. With two segments, the attachment
                // flag decides between Mms and Sms, and any other count leaves Unknown.
                if (strArrMessaging.Length == 3)
                {
                    mediaType = Definitions.MediaType.MediaTypesFromString(strArrMessaging[2]);
                }
                else if (strArrMessaging.Length == 2)
                {
                    mediaType = bHasAttachments ? Evtaria.Common.Definitions.MediaType.MediaTypes.Mms : Evtaria.Common.Definitions.MediaType.MediaTypes.Sms;
                }
            }
            else
            {
                string strModuleName = CXMLMessage.GetModuleName(strServiceX);
                string strHostName = CXMLMessage.GetHostName(strServiceX);


                // The first component found in dictionary key order wins. With no match, or a null
                // dictionary, the result stays Unknown.
                Dictionary<string, Configuration.Components.ComponentInformation> dictComponents = Modules.ComponentManagerProxy.Instance.GetAllComponents();
                if (dictComponents != null)
                {
                    foreach (string strKey in dictComponents.Keys)
                    {
                        // && binds tighter than ||, so a component matches on an equal module
                        // name, or on a non-empty host name contained in its ModulePath.
                        if ((strModuleName == dictComponents[strKey].Name) ||
                            (strHostName.Length > 0) && (dictComponents[strKey].ModulePath.Contains(strHostName)))
                        {
                            mediaType = dictComponents[strKey].MediaType;
                            break;
                        }
                    }
                }
            }
            return mediaType;
        }

        /// <summary>
        /// The match is case-sensitive, so "ios" or a null code gives PushDevice.None. These are
        /// the same five codes that GetDefaultDevice produces.
        /// </summary>
        public static PushDevice GetPushDevice(string mediaTypeDevice)
        {
            switch (mediaTypeDevice)
            {
                case "ANDROID": return PushDevice.Android;
                case "BB": return PushDevice.BlackBerry;
                case "CISCO": return PushDevice.CiscoIp;
                case "WP": return PushDevice.WindowsPhone;
                case "IOS": return PushDevice.iOS;
                default: return PushDevice.None;
            }
        }

        /// <summary>
        /// This is the inverse of GetPushDevice for its five devices. PushDevice.None, or any other
        /// value, throws an ApplicationException instead of returning a code.
        /// </summary>
        public static string GetMediaTypeDevice(PushDevice pushDevice)
        {
            switch (pushDevice)
            {
                case PushDevice.Android: return "ANDROID";
                case PushDevice.BlackBerry: return "BB";
                case PushDevice.CiscoIp: return "CISCO";
                case PushDevice.WindowsPhone: return "WP";
                case PushDevice.iOS: return "IOS";
                default: throw new ApplicationException("Invalid push device: " + pushDevice.ToString());
            }
        }
    }
}
