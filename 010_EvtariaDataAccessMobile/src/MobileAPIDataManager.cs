/*
 * Registers and deregisters mobile push devices for a user profile. Registration stores the device
 * as a push contact address and makes sure the profile has a push media-type manifest for the
 * device type and site. It then adds that channel to the user's notification profiles, or to the
 * plain media chain string when there are none. Deregistration backs up the channel's media chain
 * entry before deleting the address. SetConnectionString must succeed before RegisterPushDevice,
 * which otherwise throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Mobile.Common;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.Mobile
{
    public class MobileAPIDataManager : BaseDataManager
    {
        /// <summary>
        /// Serves as the media type of every push address and manifest, and as both the display and
        /// tooltip text for unrecognised device codes.
        /// </summary>
        private static readonly string MEDIA_TYPE_PUSH = Common.Definitions.MediaType.MediaTypesToString(Common.Definitions.MediaType.MediaTypes.Push);
        private static readonly string MEDIA_TYPE_PUSH_ICON_URL = "~/images/Media/push_notification.png";

        /// <summary>
        /// String-table keys stored as the manifest's display and tooltip text, one pair for each
        /// device code.
        /// </summary>
        private static readonly string STRING_TABLE_KEY_PUSH_WP = "MEDIA_TYPE_PUSH_WORK_WP";
        private static readonly string STRING_TABLE_KEY_PUSH_WP_TOOLTIP = "MEDIA_TYPE_PUSH_WORK_WP_TOOLTIP";
        private static readonly string STRING_TABLE_KEY_PUSH_BB = "MEDIA_TYPE_PUSH_WORK_BB";
        private static readonly string STRING_TABLE_KEY_PUSH_BB_TOOLTIP = "MEDIA_TYPE_PUSH_WORK_BB_TOOLTIP";
        private static readonly string STRING_TABLE_KEY_PUSH_IOS = "MEDIA_TYPE_PUSH_WORK_IOS";
        private static readonly string STRING_TABLE_KEY_PUSH_IOS_TOOLTIP = "MEDIA_TYPE_PUSH_WORK_IOS_TOOLTIP";
        private static readonly string STRING_TABLE_KEY_PUSH_ANDROID = "MEDIA_TYPE_PUSH_WORK_ANDROID";
        private static readonly string STRING_TABLE_KEY_PUSH_ANDROID_TOOLTIP = "MEDIA_TYPE_PUSH_WORK_ANDROID_TOOLTIP";

        /// <summary>
        /// Set only by SetConnectionString and checked only by RegisterPushDevice.
        /// </summary>
        private static bool _bInitialized;

        public static bool SetConnectionString(string strConnection, bool bConvertToSql)
        {
            _bInitialized = SetDatabaseConnection(strConnection, bConvertToSql);

            return _bInitialized;
        }

        /// <summary>
        /// Turns a device name into a site label: it title-cases the name under the current culture
        /// and then strips every non-word character, so "my phone-2" becomes "MyPhone2". A blank
        /// name gives "Home".
        /// </summary>
        private static string DeviceNameToSite(string strDeviceName)
        {
            if (string.IsNullOrWhiteSpace(strDeviceName))
                return "Home";

            strDeviceName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(strDeviceName);
            strDeviceName = Regex.Replace(strDeviceName, @"[^\w]", string.Empty);

            return strDeviceName;
        }

        /// <summary>
        /// Picks the display and tooltip keys for a device code set by RegisterPushDevice. Any
        /// other code, including null, falls back to MEDIA_TYPE_PUSH for both.
        /// </summary>
        private static void GetMediaTypeStrings(string strDevice, out string strMediaType, out string strMediaTypeTooltip)
        {
            switch (strDevice)
            {
                case "WP":
                    strMediaType = STRING_TABLE_KEY_PUSH_WP;
                    strMediaTypeTooltip = STRING_TABLE_KEY_PUSH_WP_TOOLTIP;
                    break;
                case "IOS":
                    strMediaType = STRING_TABLE_KEY_PUSH_IOS;
                    strMediaTypeTooltip = STRING_TABLE_KEY_PUSH_IOS_TOOLTIP;
                    break;
                case "BB":
                    strMediaType = STRING_TABLE_KEY_PUSH_BB;
                    strMediaTypeTooltip = STRING_TABLE_KEY_PUSH_BB_TOOLTIP;
                    break;
                case "ANDROID":
                    strMediaType = STRING_TABLE_KEY_PUSH_ANDROID;
                    strMediaTypeTooltip = STRING_TABLE_KEY_PUSH_ANDROID_TOOLTIP;
                    break;
                default:
                    strMediaType = MEDIA_TYPE_PUSH;
                    strMediaTypeTooltip = MEDIA_TYPE_PUSH;
                    break;
            }
        }

        /// <summary>
        /// Returns false with only a warning for null device info, but throws when the manager is
        /// uninitialized. Any failure while storing the address or manifest is logged and returns
        /// false. Failures while updating the media chain or notification profiles are logged as
        /// warnings, and the method still returns true.
        /// </summary>
        public static bool RegisterPushDevice(int nProfileId, DeviceInfo deviceInfo)
        {
            if (deviceInfo == null)
            {
                Logger.LogWarn("Failed: Device Information is NULL.");

                return false;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The addresses arrive URL-encoded and are decoded before storage. The stored
                // device name prefers DisplayName, while the site below is derived from Name.
                var contactAddress = new ContactAddressInfo
                {
                    ProfileId = nProfileId,
                    MediaType = MEDIA_TYPE_PUSH,

                    Address = WebUtility.UrlDecode(deviceInfo.Address),
                    Address2 = WebUtility.UrlDecode(deviceInfo.Address2),

                    DeviceId = deviceInfo.Id,
                    DeviceVersion = deviceInfo.Version,

                    DeviceName = !string.IsNullOrWhiteSpace(deviceInfo.DisplayName) ? deviceInfo.DisplayName : deviceInfo.Name,

                    Options = Models.Profiles.ContactAddressOptions.None,
                    AppVersion = deviceInfo.AppVersion,

                    Timestamp = System.DateTime.UtcNow
                };

                // Device types not listed leave DeviceType and Site as the initializer left them,
                // and the manifest lookup and media chain entry then use those values.
                switch (deviceInfo.Type)
                {
                    case DeviceTypes.WindowsPhone:
                    case DeviceTypes.Windows:
                        contactAddress.DeviceType = "WP";
                        contactAddress.Site = DeviceNameToSite(deviceInfo.Name);
                        break;
                    case DeviceTypes.Android:
                        contactAddress.DeviceType = "ANDROID";
                        contactAddress.Site = DeviceNameToSite(deviceInfo.Name);
                        break;
                    case DeviceTypes.iOS:
                        contactAddress.DeviceType = "IOS";
                        contactAddress.Site = DeviceNameToSite(deviceInfo.Name);
                        break;
                    case DeviceTypes.BlackBerry:
                        contactAddress.DeviceType = "BB";
                        contactAddress.Site = DeviceNameToSite(deviceInfo.Name);
                        break;
                }

                // One push manifest exists per profile, device code and site. A second device with
                // the same type and name reuses the existing manifest instead of creating another.
                var dbManifest = MediaDataManager.GetMediaTypesManifestsByProfile(nProfileId, false)
                    .FirstOrDefault(m => m.MediaType == MEDIA_TYPE_PUSH && m.Device == contactAddress.DeviceType && m.Site == contactAddress.Site);

                MediaTypesManifestInfo manifestInfo = null;

                if (dbManifest == null)
                {
                    string strMediaType = string.Empty;
                    string strMediaTypeTooltip = string.Empty;

                    GetMediaTypeStrings(contactAddress.DeviceType, out strMediaType, out strMediaTypeTooltip);

                    // New manifests get display order 6 and the informational, SMS and checked
                    // option flags.
                    manifestInfo = new MediaTypesManifestInfo
                    {
                        ProfileId = nProfileId,

                        Device = contactAddress.DeviceType,

                        MediaType = MEDIA_TYPE_PUSH,
                        MediaTypeIcon = MEDIA_TYPE_PUSH_ICON_URL,
                        MediaTypeDisplay = strMediaType,
                        MediaTypeTooltip = strMediaTypeTooltip,

                        Site = contactAddress.Site,
                        SiteDisplay = contactAddress.Site,

                        AddressDisplay = contactAddress.Site,
                        AddressTooltip = contactAddress.Site,

                        Order = 6,

                        Options = MediaTypeManifestOptions.ForInformationalUse | MediaTypeManifestOptions.ForSms | MediaTypeManifestOptions.Checked
                    };

                    MediaDataManager.InsertMediaTypesManifest(manifestInfo);
                }
                else
                {
                    manifestInfo = MediaTypesManifestInfo.FromMediaTypesManifest(dbManifest);
                }

                // The address is written only after the manifest exists, so the channel it belongs
                // to is already present.
                MediaDataManager.UpdateContactAddress(contactAddress);

                // The entry is formatted as "<media type>/<site>". It is the token searched for
                // and prepended in the plain media chain string.
                var strMediaChainEntry = string.Format("{0}/{1}", manifestInfo.MediaType, manifestInfo.Site);

                try
                {
                    // The default notification profile is the first one without a time frame, or
                    // the first profile when all of them have one.
                    var notProfile = default(NotificationProfile);

                    var notProfiles = NotificationProfilesDataManager.GetNotificationProfiles(nProfileId);

                    if (notProfiles != null && notProfiles.Count > 0)
                    {
                        notProfile = notProfiles.FirstOrDefault(n => n.TimeFrameProfileID == null);

                        if (notProfile == null)
                        {
                            notProfile = notProfiles.First();
                        }
                    }

                    if (notProfile == null)
                    {
                        Logger.LogInfoFormat("Adding channel '{0}' to media chain of user with id={1}...",
                            strMediaChainEntry, nProfileId);

                        var dbProfile = UserDataManager.GetUserInfoById(nProfileId);

                        if (dbProfile != null)
                        {
                            // Without notification profiles, the channel goes to the front of the
                            // user's media chain string unless it is already present
                            // (case-insensitive). For a chain "Email/Work" the result is
                            // "<entry>;Email/Work"; a chain that starts with ";" gets no extra
                            // separator.
                            if (string.IsNullOrEmpty(dbProfile.MediaChain))
                            {
                                ProfileDataManager.UpdateMediaChain(nProfileId, strMediaChainEntry);
                            }
                            else if (dbProfile.MediaChain.IndexOf(strMediaChainEntry, StringComparison.CurrentCultureIgnoreCase) < 0)
                            {
                                if (!dbProfile.MediaChain.StartsWith(";"))
                                {
                                    dbProfile.MediaChain = strMediaChainEntry + ";" + dbProfile.MediaChain;
                                }
                                else
                                {
                                    dbProfile.MediaChain = strMediaChainEntry + dbProfile.MediaChain;
                                }

                                ProfileDataManager.UpdateMediaChain(nProfileId, dbProfile.MediaChain);
                            }
                        }
                    }
                    else
                    {
                        // Backup records for this manifest show where the channel used to sit in
                        // each media chain. An Order of -1 marks a channel that was removed by
                        // hand.
                        var items = NotificationProfilesDataManager.GetMediaChainItemsBackup(nProfileId, manifestInfo.Id.Value, null);

                        var defaultProfile = notProfile;

                        // Only profiles whose chain lacks this media type are changed. The default
                        // profile gains the channel unless it was removed by hand. Every other
                        // profile gains it only when a backup shows the channel was there and was
                        // not removed by hand.
                        foreach (var np in notProfiles)
                        {
                            if (!np.MediaChain.MediaChainItems.Any(m => m.MediaTypeID == manifestInfo.Id))
                            {
                                var backup = items.FirstOrDefault(b => b.MediaChainID == np.MediaChainID && b.MediaTypeID == manifestInfo.Id);

                                if (np == defaultProfile)
                                {
                                    if (backup != null && backup.Order == -1)
                                    {
                                        Logger.LogInfoFormat("Skipping add channel '{0}' to default notification profile of user with id={1} because the channel was manually removed before.",
                                            strMediaChainEntry, nProfileId);

                                        continue;
                                    }

                                    Logger.LogInfoFormat("Adding channel '{0}' to default notification profile of user with id={1}...",
                                            strMediaChainEntry, nProfileId);
                                }
                                else
                                {
                                    if (backup == null || backup.Order == -1)
                                    {
                                        Logger.LogInfoFormat("Skipping add channel '{0}' to notification profile {1} of user with id={2} because the channel was not in this profile before.",
                                            strMediaChainEntry, np.ID, nProfileId);

                                        continue;
                                    }

                                    Logger.LogInfoFormat("Adding channel '{0}' to notification profile {1} of user with id={2}...",
                                            strMediaChainEntry, np.ID, nProfileId);
                                }

                                // The new item is first appended after the highest existing Order,
                                // or at 1 for an empty chain, and saved. It is moved to its final
                                // position below.
                                var media = new MediaChainItem
                                {
                                    MediaTypeID = manifestInfo.Id.Value,
                                    MediaChainID = np.MediaChain.ID,
                                    Options = 0,
                                    Order = (np.MediaChain.MediaChainItems != null && np.MediaChain.MediaChainItems.Any() ? np.MediaChain.MediaChainItems.Max(m => m.Order) : 0) + 1
                                };

                                np.MediaChain.MediaChainItems.Add(media);

                                NotificationProfilesDataManager.UpdateNotificationProfile(np);

                                // The restored position is the backup's Order, or 0 without a
                                // backup, which sorts the new item ahead of all others.
                                var order = backup != null ? backup.Order : 0;

                                {
                                    notProfile = null;

                                    // Profiles are reloaded so the reordering works on the stored
                                    // item. Reassigning notProfiles does not change the list the
                                    // outer foreach walks, because foreach keeps its own
                                    // enumerator.
                                    notProfiles = NotificationProfilesDataManager.GetNotificationProfiles(nProfileId);

                                    if (notProfiles != null && notProfiles.Count > 0)
                                    {
                                        var save = notProfiles.FirstOrDefault(n => n.ID == np.ID);

                                        if (save != null)
                                        {
                                            media = save.MediaChain.MediaChainItems.FirstOrDefault(m => { return m.MediaTypeID == media.MediaTypeID; });

                                            if (media != null)
                                            {
                                                // The others are renumbered from 1, skipping the
                                                // restored slot. With A(1), B(2), C(3) and the new
                                                // item restored to 2, the stable sort gives A, new,
                                                // B, C, and the result is A=1, new=2, B=3, C=4.
                                                media.Order = order;

                                                order = 1;

                                                foreach (var m in save.MediaChain.MediaChainItems.OrderBy(m => m.Order))
                                                {
                                                    if (m != media)
                                                    {
                                                        if (order == media.Order) ++order;
                                                        m.Order = order;
                                                        ++order;
                                                    }
                                                }

                                                NotificationProfilesDataManager.UpdateNotificationProfile(save);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogWarnFormat("Error adding channel '{0}' to notification profile of user with id={1}: {2}",
                        strMediaChainEntry, nProfileId, Logger.FormatExceptionLogString(e));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return false;
        }

        /// <summary>
        /// Does not check initialization. Returns false when no push address matches the device id,
        /// and otherwise returns the result of the delete.
        /// </summary>
        public static bool DeregisterPushDevice(int nProfileId, string deviceId)
        {
            var dbAddress = MediaDataManager.GetContactAddressByDeviceID(nProfileId, Common.Definitions.MediaType.MediaTypes.Push, deviceId);

            if (dbAddress != null)
            {
                var dbManifest = MediaDataManager.GetMediaTypesManifest(Common.Definitions.MediaType.MediaTypes.Push, dbAddress.Site, dbAddress.Device, nProfileId);

                if (dbManifest != null)
                {
                    // Runs before the address is deleted and only when a manifest exists.
                    // RegisterPushDevice reads backups through GetMediaChainItemsBackup when it
                    // re-adds the channel.
                    NotificationProfilesDataManager.BackupMediaChainItem(nProfileId, dbManifest.ID, null);
                }

                return MediaDataManager.DeleteContactAddressByDeviceID(nProfileId, Common.Definitions.MediaType.MediaTypes.Push, deviceId);
            }

            return false;
        }
    }
}
