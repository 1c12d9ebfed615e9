/*
 * Provides the data access for media type manifests and for the contact addresses stored per
 * profile and per subscription user, plus the profile's media chain string. Manifest reads go
 * through a static dictionary shared by all threads. It holds every manifest under one negative
 * key, the global-only set under another, and each profile's view (global plus private) under that
 * profile's id. Every read and write of that dictionary in this class happens under m_cacheLock,
 * and any insert or delete of a manifest clears the whole dictionary. Contact address methods work
 * straight against the database, mostly through a data context opened per call. Each call submits
 * its queued inserts, updates and deletes with SubmitChanges before the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Definitions;
using System.Data.SqlClient;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.Media
{
    /// <summary>
    /// Manifest lookups are static and cached; contact address and media chain operations open
    /// their own data context on every call and keep no state between calls.
    /// </summary>
    public class MediaDataManager : BaseDataManager
    {
        /// <summary>
        /// Cache key for the list that includes private (profile-bound) manifests; these keys share
        /// the dictionary with profile-id keys, so no profile id in use may equal -1 or -2.
        /// </summary>
        private static readonly int CACHE_KEY_ALL_MANIFESTS = -1;
        /// <summary>
        /// Cache key for the global-only list, meaning manifests whose ProfileID is null.
        /// </summary>
        private static readonly int CACHE_KEY_GLOBAL_MANIFESTS = -2;

        /// <summary>
        /// Maps a cache key to the manifest array read for it; the key is either one of the two
        /// negative constants or a profile id, and a null key is never stored here.
        /// </summary>
        private static Dictionary<int?, MediaTypesManifest[]> m_mediaTypesManifests = new Dictionary<int?, MediaTypesManifest[]>();
        /// <summary>
        /// Guards the dictionary above, because Dictionary is not safe for concurrent writers and
        /// the class is used statically from any thread.
        /// </summary>
        private static readonly object m_cacheLock = new object();
        /// <summary>
        /// Within this class every access to this property happens inside lock(m_cacheLock); any
        /// other code in the assembly that uses it should take the same lock.
        /// </summary>
        internal static Dictionary<int?, MediaTypesManifest[]> MediaTypesManifestCache 
        {
            get
            {
                if (m_mediaTypesManifests == null)
                    m_mediaTypesManifests = new Dictionary<int?, MediaTypesManifest[]>();
                return m_mediaTypesManifests;
            }
        }

        /// <summary>
        /// Reads the database directly instead of the cache, with private manifests included.
        /// Because nProfileID is a plain int, global manifests (ProfileID null) never match, so
        /// only a manifest bound to that profile counts.
        /// </summary>
        public bool SiteExists(MediaType.MediaTypes mediaType, string strSite, int nProfileID)
        {
            using (var dc = GetDataContext())
            {
                var manifests = GetMediaTypesManifests(dc, true);
                // Any runs on the IQueryable, so the match is checked by the database before the
                // context is disposed.
                return manifests.Any(m => m.MediaType == MediaType.MediaTypesToString(mediaType) && m.Site == strSite && m.ProfileID == nProfileID);
            }
        }

        /// <summary>
        /// Returns only the global manifests, cached under CACHE_KEY_GLOBAL_MANIFESTS.
        /// </summary>
        public static MediaTypesManifest[] GetMediaTypesManifests()
        {
            return GetMediaTypesManifests(false);
        }
        /// <summary>
        /// Cannot use GetMediaTypesMisnifests(null), because null is also a profile id for non private (profile) manifests
        /// </summary>
        public static MediaTypesManifest[] GetMediaTypesManifests(bool bIncludePrivateManifests)
        {
            // Picks the cache slot: true reads key -1 (all manifests), false reads key -2 (global
            // only).
            int cacheKey = bIncludePrivateManifests ? CACHE_KEY_ALL_MANIFESTS : CACHE_KEY_GLOBAL_MANIFESTS;
            // The database read happens inside the lock, so concurrent first callers wait and the
            // table is queried only once per key, but every cache reader is blocked while that
            // query runs.
            lock (m_cacheLock)
            {
                // A key present with a null value counts as a miss and is reloaded.
                if (MediaTypesManifestCache.ContainsKey(cacheKey) && MediaTypesManifestCache[cacheKey] != null)
                    return MediaTypesManifestCache[cacheKey];
                using (var dc = GetDataContext())
                {
                    // ToArray runs the query while the context is still open; the same array
                    // instance is stored and handed to every later caller, so changing its
                    // contents changes the cached data.
                    var manifests = GetMediaTypesManifests(dc, bIncludePrivateManifests).ToArray();
                    MediaTypesManifestCache[cacheKey] = manifests;
                    return manifests;
                }
            }
        }
        /// <summary>
        /// Builds a deferred query and runs nothing itself; the caller must enumerate it before
        /// disposing the context. The captured flag becomes part of the SQL: true keeps every row,
        /// false keeps only rows with a null ProfileID.
        /// </summary>
        private static IQueryable<MediaTypesManifest> GetMediaTypesManifests(MMEADataContext context, bool bIncludePrivateManifests)
        {
            return context.MediaTypesManifests.OrderBy(m => m.DisplayOrder).Where(m => bIncludePrivateManifests ? true : m.ProfileID == null);
        }

        /// <summary>
        /// Uses the cached entry when one exists.
        /// </summary>
        public static MediaTypesManifest[] GetMediaTypesManifestsByProfile(int? nProfileId)
        {
            return GetMediaTypesManifestsByProfile(nProfileId, true);
        }

        /// <summary>
        /// Retrieves a list of media type manifests for a profile. This includes manifests with the specified
        /// profile and global types.
        /// </summary>
        public static MediaTypesManifest[] GetMediaTypesManifestsByProfile(int? nProfileId, bool bRetrieveFromCache)
        {
            // A null profile means global manifests only, served from key -2; returning here also
            // keeps null out of the dictionary, since Dictionary throws on a null key.
            if (nProfileId == null)
                return GetMediaTypesManifests();
            lock (m_cacheLock)
            {
                if (MediaTypesManifestCache.ContainsKey(nProfileId) && MediaTypesManifestCache[nProfileId] != null)
                {
                    // With bRetrieveFromCache false, the cached entry is removed first and read
                    // again below.
                    if (bRetrieveFromCache) return MediaTypesManifestCache[nProfileId];
                    MediaTypesManifestCache.Remove(nProfileId);
                }
                using (var dc = GetDataContext())
                {
                    // Starts from all manifests ordered by DisplayOrder, then keeps the global
                    // rows plus those of this profile. For profile 5 the result is every row with
                    // ProfileID null or 5, and rows of other profiles are left out.
                    var manifests = GetMediaTypesManifests(dc, true).Where(m => m.ProfileID == null || m.ProfileID == nProfileId).ToArray();
                    // Stored under the profile id itself; a later insert or delete clears it
                    // together with every other entry.
                    MediaTypesManifestCache[nProfileId] = manifests;
                    return manifests;
                }
            }
        }

        /// <summary>
        /// Gets the global media type manifest that matches the specified media type, site and device.
        /// </summary>
        private static MediaTypesManifest GetMediaTypesManifest(MediaType.MediaTypes mediaType, string strSite, string strDevice)
        {
            // Passes a null profile, so only global manifests can match.
            return GetMediaTypesManifest(MediaType.MediaTypesToString(mediaType), strSite, strDevice, null);
        }
        /// <summary>
        /// Converts the enum to the stored media type string and delegates to the string overload.
        /// </summary>
        public static MediaTypesManifest GetMediaTypesManifest(MediaType.MediaTypes mediaType, string strSite, string strDevice, int? nProfileId)
        {
            return GetMediaTypesManifest(MediaType.MediaTypesToString(mediaType), strSite, strDevice, nProfileId);
        }
        /// <summary>
        /// Gets the media type manifest that matches the specified media type, site and device. Global manifests
        /// and manifests of the specified profile are considered.
        /// </summary>
        /// <returns>null if no match was found</returns>
        public static MediaTypesManifest GetMediaTypesManifest(string strMediaType, string strSite, string strDevice, int? nProfileId)
        {
            // Filters the cached array in memory and re-sorts it by DisplayOrder, so when several
            // manifests match, the one with the lowest DisplayOrder is returned.
            return GetMediaTypesManifestsByProfile(nProfileId).OrderBy(m => m.DisplayOrder).Where(m =>
            {
                // The media type compare is ordinal and case-sensitive.
                if (!m.MediaType.Equals(strMediaType))
                    return false;
                // A null site matches only a null site, and a non-null one matches only an equal
                // string; an empty string therefore does not match a null site.
                if (!((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))))
                    return false;
                // The device follows the same null-only-matches-null rule as the site.
                if (!((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.Equals(m.Device))))
                    return false;
                // With a null profile the source already holds only global manifests; with a
                // profile id it holds global rows plus that profile's rows.
                return m.ProfileID == null || m.ProfileID == nProfileId;
            }).FirstOrDefault();
        }

        /// <summary>
        /// Global manifests only, because the profile is null.
        /// </summary>
        internal static MediaTypesManifest[] GetMediaTypesManifests(MediaType.MediaTypes mediaType)
        {
            return GetMediaTypesManifests(MediaType.MediaTypesToString(mediaType), null);
        }
        public static MediaTypesManifest[] GetMediaTypesManifests(MediaType.MediaTypes mediaType, int? nProfileId)
        {
            return GetMediaTypesManifests(MediaType.MediaTypesToString(mediaType), nProfileId);
        }
        /// <summary>
        /// Gets the media type manifests that match the specified media type. Global manifests
        /// and manifests of the specified profile are considered.
        /// </summary>
        public static MediaTypesManifest[] GetMediaTypesManifests(string strMediaType, int? nProfileId)
        {
            // Returns every manifest of the given media type visible to the profile, in
            // DisplayOrder, with site and device ignored; an empty array means none matched.
            return GetMediaTypesManifestsByProfile(nProfileId).OrderBy(m=>m.DisplayOrder).Where(m =>
            {
                if (!m.MediaType.Equals(strMediaType))
                    return false;
                return m.ProfileID == null || m.ProfileID == nProfileId;
            }).ToArray();
        }

        /// <summary>
        /// Returns null and writes nothing when info is null; otherwise returns the new row's ID
        /// and also writes it back to info.Id.
        /// </summary>
        public static int? InsertMediaTypesManifest(MediaTypesManifestInfo info)
        {
            if (info == null) return null;

            using (var dc = GetDataContext())
            {
                // With no order given, the new manifest goes after the current last one: if the
                // highest DisplayOrder is 7 it gets 8, and in an empty table Max yields null, so
                // it gets 1.
                MediaTypesManifest dbInfo = new MediaTypesManifest
                {
                    MediaType = info.MediaType,
                    MediaTypeDisplay = info.MediaTypeDisplay,
                    MediaTypeTooltipDisplay = info.MediaTypeTooltip,
                    Icon = info.MediaTypeIcon,
                    Site = info.Site,
                    SiteDisplay = info.SiteDisplay,
                    AddressDisplayName = info.AddressDisplay,
                    AddressTooltipDisplay = info.AddressTooltip,
                    Meta = info.Meta,
                    DisplayOrder = info.Order == null ? (dc.MediaTypesManifests.Max(m => m.DisplayOrder) ?? 0) + 1 : info.Order,
                    Options = (int)info.Options,
                    ProfileID = info.ProfileId,
                    Device = info.Device
                };
                dc.MediaTypesManifests.InsertOnSubmit(dbInfo);
                // After SubmitChanges the data context has filled in the generated ID on dbInfo,
                // which the lines below read.
                dc.SubmitChanges();
                // Every cached list may now be stale, including per-profile entries that include
                // global rows, so the whole cache is dropped instead of a single key.
                ClearMediaTypesManifestCache();
                info.Id = dbInfo.ID;
                return dbInfo.ID;
            }
        }

        /// <summary>
        /// Checks for a manifest with the same media type and site, ignoring case and ignoring
        /// device, among the global manifests plus those of info.ProfileId (global only when that
        /// is null).
        /// </summary>
        public static bool ExistsMediaTypesManifest(MediaTypesManifestInfo info) 
        {
            if (info == null) return false;

            // Lower-cased once here so the lambda compares against fixed values; a null site or
            // media type only matches a manifest whose value is also null.
            string strSiteLower = info.Site == null ? null : info.Site.ToLower();
            string strMediaLower = info.MediaType == null ? null : info.MediaType.ToLower();
            return GetMediaTypesManifestsByProfile(info.ProfileId).Any(m => ((m.MediaType == null && info.MediaType == null) || (m.MediaType != null && m.MediaType.ToLower() == strMediaLower)) &&
                                                                            ((m.Site == null && info.Site == null) || (m.Site != null && m.Site.ToLower() == strSiteLower)));
        }

        /// <summary>
        /// Takes the same lock as the readers so a clear cannot interleave with a load that is
        /// writing a key.
        /// </summary>
        private static void ClearMediaTypesManifestCache()
        {
            lock (m_cacheLock)
                MediaTypesManifestCache.Clear();
        }

        /// <summary>
        /// Deletes the manifest together with the contact addresses that use it, in one
        /// SubmitChanges, and does nothing if the id is not found.
        /// </summary>
        public static void DeleteMediaTypesManifest(int nManifestId)
        {
            using (var dc = new MMEADataContext())
            {
                MediaTypesManifest dbInfo = dc.MediaTypesManifests.FirstOrDefault(m => m.ID == nManifestId);
                if (dbInfo == null)
                    return;

                //Cascade delete of contact addresses
                var contactAddresses = dc.ProfileContactAddresses.Where(a => a.MediaType == dbInfo.MediaType && a.Site == dbInfo.Site);
                // A manifest without a device treats null and empty device values on addresses as
                // the same; a manifest with a device removes only addresses with exactly that
                // device.
                if (string.IsNullOrEmpty(dbInfo.Device))
                    contactAddresses = contactAddresses.Where(a => a.Device == null || string.Empty.Equals(a.Device));
                else
                    contactAddresses = contactAddresses.Where(a => dbInfo.Device.Equals(a.Device));
                // A private manifest removes only that profile's addresses, while a global one
                // removes matching addresses of every profile.
                if (dbInfo.ProfileID != null)
                    contactAddresses = contactAddresses.Where(a => a.ProfileID == dbInfo.ProfileID);

                dc.ProfileContactAddresses.DeleteAllOnSubmit(contactAddresses);

                // Queued after the address deletions; both are sent by the single SubmitChanges
                // below.
                dc.MediaTypesManifests.DeleteOnSubmit(dbInfo);
                dc.SubmitChanges();
            }
            // Runs after the context is disposed; if SubmitChanges throws, this line is not
            // reached and the cache is left as it was.
            ClearMediaTypesManifestCache();
        }

        #region Contact Address Managment

        /// <summary>
        /// Converts every address row of the profile with ToContactAddress inside the open context
        /// and returns them as a list, which is empty when the profile has none.
        /// </summary>
        public static List<ContactAddressInfo> GetContactAddresses(int iProfileID)
        {
            using (var dc = GetDataContext())
            {
                return dc.ProfileContactAddresses.Where(m => m.ProfileID == iProfileID).Select(m => m.ToContactAddress()).ToList();
            }
        }

        /// <summary>
        /// Returns just the address text, or null when no item matches.
        /// </summary>
        public static string GetContactAddress(MediaType.MediaTypes mediaType, string strSite, ProfileContactAddress[] contactAddresses)
        {
            var address = GetContactAddressItem(mediaType, strSite, contactAddresses);
            if (address != null)
                return address.Address;
            return null;
        }
        /// <summary>
        /// Searches the given array in memory, not the database. It matches media type and site and
        /// ignores device, so with several devices on one site the first entry in array order wins.
        /// </summary>
        public static ProfileContactAddress GetContactAddressItem(MediaType.MediaTypes mediaType, string strSite, ProfileContactAddress[] contactAddresses)
        {
            string strMediaType = MediaType.MediaTypesToString(mediaType);
            return contactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                               ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site)))).FirstOrDefault();
        }
        /// <summary>
        /// Same as the overload above but also requires the device to match.
        /// </summary>
        public static string GetContactAddress(MediaType.MediaTypes mediaType, string strSite, string strDevice, ProfileContactAddress[] contactAddresses)
        {
            var address = GetContactAddressItem(mediaType, strSite, strDevice, contactAddresses);
            if (address != null)
                return address.Address;
            return null;
        }
        /// <summary>
        /// The device uses the null-only-matches-null rule: a null strDevice finds only entries
        /// without a device.
        /// </summary>
        public static ProfileContactAddress GetContactAddressItem(MediaType.MediaTypes mediaType, string strSite, string strDevice, ProfileContactAddress[] contactAddresses)
        {
            string strMediaType = MediaType.MediaTypesToString(mediaType);
            return contactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                               ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                               ((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.Equals(m.Device)))).FirstOrDefault();
        }

        /// <summary>
        /// Queries the database for one profile, matching media type and site but not device, and
        /// returns only the address column or null.
        /// </summary>
        public static string GetContactAddress(int iProfileID, MediaType.MediaTypes mediaType, string strSite)
        {
            using (var dc = GetDataContext())
            {
                string strMediaType = MediaType.MediaTypesToString(mediaType);
                return dc.ProfileContactAddresses.Where(m => m.ProfileID == iProfileID &&
                                                        m.MediaType.Equals(strMediaType) &&
                                                        ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site)))).Select(m => m.Address).FirstOrDefault();
            }
        }

        /// <summary>
        /// Looks up by DeviceId instead of the device type and ignores site; a null strDeviceID
        /// finds only rows whose DeviceId is null.
        /// </summary>
        public static ProfileContactAddress GetContactAddressByDeviceID(int iProfileID, MediaType.MediaTypes mediaType, string strDeviceID)
        {
            using (var dc = GetDataContext())
            {
                string strMediaType = MediaType.MediaTypesToString(mediaType);
                return dc.ProfileContactAddresses.Where(ca => ca.ProfileID == iProfileID &&
                                                              ca.MediaType.Equals(strMediaType) &&
                                                              ((strDeviceID == null && ca.DeviceId == null) || (strDeviceID != null && ca.DeviceId != null && strDeviceID.Equals(ca.DeviceId)))).FirstOrDefault();
            }
        }

        /// <summary>
        /// Removes every address of the profile and media type with that DeviceId, and returns true
        /// only when at least one row existed and was deleted.
        /// </summary>
        public static bool DeleteContactAddressByDeviceID(int iProfileID, MediaType.MediaTypes mediaType, string strDeviceID)
        {
            using (var dc = GetDataContext())
            {
                string strMediaType = MediaType.MediaTypesToString(mediaType);
                var addresses = dc.ProfileContactAddresses.Where(ca => ca.ProfileID == iProfileID &&
                                                             ca.MediaType.Equals(strMediaType) &&
                                                             ((strDeviceID == null && ca.DeviceId == null) || (strDeviceID != null && ca.DeviceId != null &&  strDeviceID.Equals(ca.DeviceId))));
                // Any issues its own query before the deletion, so the rows are read twice.
                if (addresses.Any())
                {
                    dc.ProfileContactAddresses.DeleteAllOnSubmit(addresses);
                    dc.SubmitChanges();
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Passes a null device id; strDeviceVersion also stays null, so an existing row keeps its
        /// stored version.
        /// </summary>
        public static void UpdateContactAddress(int nProfileId, string strMediaType, string strSite, string strDevice, string strAddress)
        {
            UpdateContactAddress(nProfileId, strMediaType, strSite, strDevice, strAddress, null);
        }
        /// <summary>
        /// An empty or null address turns the update into a delete for that profile, media type,
        /// site and device. Otherwise the row for this profile, media type and site is updated or
        /// created.
        /// </summary>
        public static void UpdateContactAddress(int nProfileId, string strMediaType, string strSite, string strDevice, string strAddress, string strDeviceId, string strDeviceVersion = null)
        {
            if (string.IsNullOrEmpty(strAddress))
            {
                DeleteContactAddress(nProfileId, strMediaType, strSite, strDevice);
                return;
            }
            using (var dc = GetDataContext())
            {
                // This comparison is ordinal and case-sensitive, while the ContactAddressInfo
                // overload compares the media type ignoring case.
                if (string.Equals(strMediaType, MediaTypePush))
                {
                    //When the device must identified by an id, prepare deletion of all addresses bound to the same device.
                    if (strDevice == "BB" && !string.IsNullOrEmpty(strDeviceId))
                        dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                                                                                                           m.Device.Equals(strDevice) &&
                                                                                                                           m.Site.Equals(strSite) &&
                                                                                                                           m.DeviceId.Equals(strDeviceId) &&
                                                                                                                           m.ProfileID != nProfileId));
                    else if (!string.IsNullOrEmpty(strDevice) && !string.IsNullOrEmpty(strAddress))
                        dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                                                                                                           m.Device.Equals(strDevice) &&
                                                                                                                           m.Site.Equals(strSite) &&
                                                                                                                           m.Address.Equals(strAddress) &&
                                                                                                                           m.ProfileID != nProfileId));
                }
                // Device is not part of the lookup, so a profile has one row per media type and
                // site; updating with another device overwrites that row's device instead of
                // adding a row.
                ProfileContactAddress dbAddress = dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                                                                        m.ProfileID == nProfileId && 
                                                                                        ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site)))).FirstOrDefault();

                bool bNew = false;
                if (dbAddress == null)
                {
                    dbAddress = new ProfileContactAddress();
                    bNew = true;
                }
                dbAddress.MediaType = strMediaType;
                dbAddress.ProfileID = nProfileId;
                dbAddress.Site = strSite;
                dbAddress.Address = strAddress;
                dbAddress.Device = strDevice;
                dbAddress.DeviceId = strDeviceId;
                // DeviceName receives the same value as DeviceId.
                dbAddress.DeviceName = strDeviceId;
                // A caller that names no version keeps the stored one.
                if (strDeviceVersion != null)
                    dbAddress.DeviceVersion = strDeviceVersion;
                // Only a new row needs InsertOnSubmit; an existing row is tracked by the context
                // and its changed fields are saved by the same SubmitChanges.
                if (bNew) dc.ProfileContactAddresses.InsertOnSubmit(dbAddress);

                // One SubmitChanges sends the queued deletions of other profiles' rows and this
                // profile's insert or update together.
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// A null argument throws ArgumentNullException, and an empty address deletes using
        /// DeviceType as the device. Otherwise, for push, duplicates held by other profiles are
        /// removed first, and then this profile's row is updated or inserted.
        /// </summary>
        public static void UpdateContactAddress(ContactAddressInfo address)
        {
            if (address == null) 
                throw new ArgumentNullException("address");
            if (string.IsNullOrEmpty(address.Address))
            {
                DeleteContactAddress(address.ProfileId, address.MediaType, address.Site, address.DeviceType);
                return;
            }

            using (var dc = GetDataContext())
            {
                // Push is detected ignoring case here, so media type strings that differ only in
                // case still take the push path.
                bool isPush = string.Equals(address.MediaType, MediaTypePush, StringComparison.OrdinalIgnoreCase);
                //When the device must identified by an id, prepare deletion of all addresses bound to the same device.
                if (isPush && !string.IsNullOrEmpty(address.DeviceType) && !string.IsNullOrEmpty(address.DeviceId))
                {
                    //Additional consistency checks based on device. Since there are no valid unique constraints and the device id was added later on
                    //we cannot easily deduce which constraints should apply. So we have to delete all addresses which match the given parameters in some 
                    //manner to ensure consistency.
                    switch (address.DeviceType)
                    {
                        // BlackBerry: removes other profiles' push rows with the same device type,
                        // site and device id.
                        case "BB":
                            //Tell all profiles that using the same device to delete their addresses - the BlackBerry device pin is unique. Acutally the site is not required.
                            dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(address.MediaType) &&
                                                                                                                               m.Device.Equals(address.DeviceType) &&
                                                                                                                               m.Site.Equals(address.Site) &&
                                                                                                                               m.DeviceId.Equals(address.DeviceId) &&
                                                                                                                               m.ProfileID != address.ProfileId));
                            break;
                        // WP runs two deletions. The first removes rows with the same device id
                        // that are either on another site or owned by another profile, which
                        // includes this profile's own rows on other sites. The second removes
                        // other profiles' rows with the same address.
                        case "WP":
                            //Tell all profiles that using the same device to delete their addresses. The Windows device search must include the device id, the device address and the site.
                            //Cannot be done by stored procedures (user defined types are not supported by LinqToSql)
                            dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(address.MediaType) &&
                                                                                                                     m.Device.Equals(address.DeviceType) &&
                                                                                                                     m.DeviceId.Equals(address.DeviceId) &&
                                                                                                                     (!m.Site.Equals(address.Site) || m.ProfileID != address.ProfileId)));
                            dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(address.MediaType) &&
                                                                                                                     m.Device.Equals(address.DeviceType) &&
                                                                                                                     m.Address.Equals(address.Address) &&
                                                                                                                     m.ProfileID != address.ProfileId));
                            break;
                        // Any other device type: removes other profiles' rows of that device type
                        // that share either the device id or the address.
                        default:
                            //Tell all profiles that registered one of both: the same token id or the same device (address for Android). Delete them because it seems to be the same device.
                            //Cannot be done by stored procedures (user defined types are not supported by LinqToSql)
                            dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(address.MediaType) &&
                                                                                                                     m.Device.Equals(address.DeviceType) &&
                                                                                                                     (m.DeviceId.Equals(address.DeviceId) || m.Address.Equals(address.Address)) &&
                                                                                                                     m.ProfileID != address.ProfileId));
                            break;
                    }

                    // Submitting here means the lookup below runs against the table after those
                    // deletions, so it cannot pick up a row that was just removed, such as this
                    // profile's own row on another site in the WP case.
                    dc.SubmitChanges();
                }

                // The cast gives the conditional operator a common type for the two lambdas, so
                // one expression can be passed to Where. Push rows are keyed by profile, device
                // type and device id with site ignored; other media are keyed by profile and site.
                ProfileContactAddress dbAddress = dc.ProfileContactAddresses.Where(isPush
                                                                                       ? (Expression<Func<ProfileContactAddress, bool>>) (
                                                                                             m => m.MediaType.Equals(address.MediaType) &&
                                                                                                  m.ProfileID == address.ProfileId &&
                                                                                                  address.DeviceType != null && address.DeviceType == m.Device &&
                                                                                                  address.DeviceId != null && address.DeviceId == m.DeviceId
                                                                                             )
                                                                                       : (m =>
                                                                                          m.MediaType.Equals(address.MediaType) &&
                                                                                          m.ProfileID == address.ProfileId &&
                                                                                          ((address.Site == null && m.Site == null) || address.Site != null && address.Site == m.Site))).FirstOrDefault();
                // In the push lookup, a null DeviceType or DeviceId never matches, so such a call
                // always inserts a new row. For example, a push address with DeviceType "WP" and
                // DeviceId null adds a row even if the profile already has one for that device.
                if (dbAddress == null)
                {
                    dbAddress = new ProfileContactAddress();
                    // Inserted before being filled; nothing is sent until the SubmitChanges below.
                    dc.ProfileContactAddresses.InsertOnSubmit(dbAddress);
                }

                // The fields are copied by the ContactAddressInfo itself, for both new and
                // existing rows.
                address.FillProfileContactAddress(dbAddress);

                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes the push address from every profile that holds it; an empty or null address does
        /// nothing.
        /// </summary>
        public static void DeletePushAddress(string strAddress)
        {
            if (string.IsNullOrEmpty(strAddress))
                return;

            using (var dc = GetDataContext())
            {
                dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(MediaTypePush) &&
                                                                                       m.Address.Equals(strAddress)));
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Rewrites the push address on every profile that holds the old value, with each row
        /// updated in memory and all of them saved in one SubmitChanges. An empty old address does
        /// nothing.
        /// </summary>
        public static void UpdatePushAddress(string strOldAddress, string strNewAddress)
        {
            if (string.IsNullOrEmpty(strOldAddress))
                return;
            if (string.IsNullOrEmpty(strNewAddress))
                DeletePushAddress(strOldAddress);

            using (var dc = GetDataContext())
            {
                var addresses = dc.ProfileContactAddresses.Where(m => m.MediaType.Equals(MediaTypePush) && m.Address.Equals(strOldAddress));
                foreach (var address in addresses)
                    address.Address = strNewAddress; 
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Computed once when the type is initialized, from the same enum-to-string conversion that
        /// the manifest methods use.
        /// </summary>
        private static readonly string MediaTypePush = MediaType.MediaTypesToString(MediaType.MediaTypes.Push);
        
        /// <summary>
        /// Collects the distinct domain parts of e-mail style mobile numbers from both the profile
        /// mobile field and SMS or MMS contact addresses.
        /// </summary>
        public static List<string> GetEmailsDomainsForMobileNumbers()
        {
            using (var dc = GetDataContext())
            {
                // Takes everything after the first "@", so a value "a@b@c" yields "b@c"; this is
                // translated to SQL and runs in the database.
                var queryMobileNumbers = dc.MMPROFILEs.Where(p => p.ADRMOBILE != null && p.ADRMOBILE.IndexOf("@") != -1).Select(p => p.ADRMOBILE.Substring(p.ADRMOBILE.IndexOf("@")+1));
                // A value ending in "@" gives an empty domain, which is dropped.
                queryMobileNumbers = queryMobileNumbers.Where(q => q.Length>0).Distinct();

                string strSMS = MediaType.MediaTypesToString(MediaType.MediaTypes.Sms);
                string strMMS = MediaType.MediaTypesToString(MediaType.MediaTypes.Mms);
                var queryExternalMobileNumbers = dc.ProfileContactAddresses.Where(p => (p.MediaType == strSMS || p.MediaType == strMMS) 
                                                                                        && p.Address.IndexOf("@") != -1).Select(p => p.Address.Substring(p.Address.IndexOf("@")+1));
                queryExternalMobileNumbers = queryExternalMobileNumbers.Where(q => q.Length>0).Distinct();

                // Union already removes duplicates across the two sources; the list is built while
                // the context is open.
                return queryMobileNumbers.Union(queryExternalMobileNumbers).Distinct().ToList();
            }
        }

        /// <summary>
        /// Deletes the profile's rows with that media type and exactly that site and device, where
        /// null matches only null. Several identical rows are all removed, and no match is not an
        /// error.
        /// </summary>
        public static void DeleteContactAddress(int iProfileID, string strMediaType, string strSite, string strDevice)
        {
            using (var dc = GetDataContext())
            {
                dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(c => c.ProfileID == iProfileID &&
                                                                                                   c.MediaType == strMediaType &&
                                                                                                   ((strSite == null && c.Site == null) || (strSite != null && c.Site == strSite)) &&
                                                                                                   ((strDevice == null && c.Device == null) || (strDevice != null && c.Device == strDevice))));
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes every row of the profile with that device and address, across all media types
        /// and sites; empty arguments make it a no-op.
        /// </summary>
        public static void DeleteDeviceByAddress(int nProfileId, string strDevice, string strDeviceAddress)
        {
            if (string.IsNullOrEmpty(strDevice) || string.IsNullOrEmpty(strDeviceAddress))
                return;

            using (var dc = GetDataContext())
            {
                dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(c => c.ProfileID == nProfileId &&
                                                                                                   c.Device == strDevice &&
                                                                                                   c.Address == strDeviceAddress));
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Same as DeleteDeviceByAddress, but keyed by device id.
        /// </summary>
        public static void DeleteDeviceById(int nProfileId, string strDevice, string strDeviceId)
        {
            if (string.IsNullOrEmpty(strDevice) || string.IsNullOrEmpty(strDeviceId))
                return;

            using (var dc = GetDataContext())
            {
                dc.ProfileContactAddresses.DeleteAllOnSubmit(dc.ProfileContactAddresses.Where(c => c.ProfileID == nProfileId &&
                                                                                                   c.Device == strDevice &&
                                                                                                   c.DeviceId == strDeviceId));
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Clears the Disabled flag on the matching row and returns true only when something was
        /// written; a missing row or an already enabled row returns false.
        /// </summary>
        public static bool EnableContactAddress(int nProfileId, string strMediaType, string strSite, string strDevice)
        {
            using (var dc = GetDataContext())
            {
                ProfileContactAddress dbAdr = dc.ProfileContactAddresses.Where(m => m.ProfileID == nProfileId &&
                                       m.MediaType.Equals(strMediaType) &&
                                       ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                       ((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.ToLower().Equals(m.Device.ToLower())))).FirstOrDefault();
                if (dbAdr == null)
                    return false;
                // A null Options value is turned into an explicit None and counts as a change.
                if (dbAdr.Options == null)
                {
                    dbAdr.Options = (int)ContactAddressOptions.None;
                    dc.SubmitChanges();
                    return true;
                }
                if ((((ContactAddressOptions)dbAdr.Options) & ContactAddressOptions.Disabled) == ContactAddressOptions.Disabled)
                {
                    ContactAddressOptions options = (ContactAddressOptions)dbAdr.Options;
                    // Only the Disabled bit is cleared and all other bits stay set; for example,
                    // Disabled plus one other flag becomes just that other flag.
                    options &= ~ContactAddressOptions.Disabled;
                    dbAdr.Options = (int)options;
                    dc.SubmitChanges();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Mirror of EnableContactAddress: sets the Disabled flag and returns true only when the
        /// value changed.
        /// </summary>
        public static bool DisableContactAddress(int nProfileId, string strMediaType, string strSite, string strDevice)
        {
            using (var dc = GetDataContext())
            {
                ProfileContactAddress dbAdr = dc.ProfileContactAddresses.Where(m => m.ProfileID == nProfileId &&
                                       m.MediaType.Equals(strMediaType) &&
                                       ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                       ((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.ToLower().Equals(m.Device.ToLower())))).FirstOrDefault();
                if (dbAdr == null)
                    return false;
                if (dbAdr.Options == null)
                {
                    // A null Options value becomes exactly Disabled, with no other flags set.
                    dbAdr.Options = (int)ContactAddressOptions.Disabled;
                    dc.SubmitChanges();
                    return true;
                }
                if ((((ContactAddressOptions)dbAdr.Options) & ContactAddressOptions.Disabled) != ContactAddressOptions.Disabled)
                {
                    ContactAddressOptions options = (ContactAddressOptions)dbAdr.Options;
                    // ORs in Disabled and leaves any other flags as they were.
                    options |= ContactAddressOptions.Disabled;
                    dbAdr.Options = (int)options;
                    dc.SubmitChanges();
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// A missing row counts as not enabled, while a row with null Options counts as enabled.
        /// </summary>
        public static bool IsContactAddressEnabled(int nProfileId, string strMediaType, string strSite, string strDevice)
        {
            using (var dc = GetDataContext())
            {
                ProfileContactAddress dbAdr = dc.ProfileContactAddresses.Where(m => m.ProfileID == nProfileId &&
                                       m.MediaType.Equals(strMediaType) &&
                                       ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                       ((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.ToLower().Equals(m.Device.ToLower())))).FirstOrDefault();
                if (dbAdr == null)
                    return false;
                if (dbAdr.Options == null)
                    return true;
                return (dbAdr.Options & (int)ContactAddressOptions.Disabled) != (int)ContactAddressOptions.Disabled;
            }
        }

        /// <summary>
        /// Gets the profile for the specified contact address. A null media type will match all media types
        /// A null site will match all sites. Null site and media type would then return the first matching address 
        /// </summary>
        public static MMPROFILE GetProfileByAddress(string strAddress, string strMedia, string strSite, string strDevice)
        {
            if (string.IsNullOrEmpty(strAddress))
                return null;
            using (var dc = GetDataContext())
            {
                var query = dc.ProfileContactAddresses.Where(c => strAddress.Equals(c.Address));
                // An empty string is treated like null for media, site and device, so it removes
                // that filter instead of matching empty values.
                if (!string.IsNullOrEmpty(strMedia))
                    query = query.Where(c => strMedia.Equals(c.MediaType));
                if (!string.IsNullOrEmpty(strSite))
                    query = query.Where(c => strSite.Equals(c.Site));
                if (!string.IsNullOrEmpty(strDevice))
                    query = query.Where(c => strDevice.Equals(c.Device));
                // Follows the row's link to its profile; without an ordering, which row is first
                // among several matches is up to the database.
                return query.Select(c => c.MMPROFILE).FirstOrDefault();
            }
        }

        #region subscription user contact address managment
        /// <summary>
        /// Returns all stored rows for the subscription user as an array; it is empty when there
        /// are none.
        /// </summary>
        public static SubscriptionUserContactAddress[] GetSubscriptionContactAddresses(int iSubscriptionUserID)
        {
            using (var dc = GetDataContext())
            {
                return dc.SubscriptionUserContactAddresses.Where(m => m.SubscriptionUserID == iSubscriptionUserID).ToArray();
            }
        }

        /// <summary>
        /// Searches the given array in memory, in the same way as the profile-level
        /// GetContactAddress, and returns the address text or null.
        /// </summary>
        public static string GetSubscriptionUserContactAddress(MediaType.MediaTypes mediaType, string strSite, SubscriptionUserContactAddress[] contactAddresses)
        {
            var address = GetSubscriptionUserContactAddressItem(mediaType, strSite, contactAddresses);
            if (address != null)
                return address.Address;
            return null;
        }
        /// <summary>
        /// Matches media type and site with null matching only null, ignores device, and returns
        /// the first match in array order.
        /// </summary>
        public static SubscriptionUserContactAddress GetSubscriptionUserContactAddressItem(MediaType.MediaTypes mediaType, string strSite, SubscriptionUserContactAddress[] contactAddresses)
        {
            string strMediaType = MediaType.MediaTypesToString(mediaType);
            return contactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                               ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site)))).FirstOrDefault();
        }
        /// <summary>
        /// Like the overload above, but also requires the device to match.
        /// </summary>
        public static string GetSubscriptionUserContactAddress(MediaType.MediaTypes mediaType, string strSite, string strDevice, SubscriptionUserContactAddress[] contactAddresses)
        {
            var address = GetSubscriptionUserContactAddressItem(mediaType, strSite, strDevice, contactAddresses);
            if (address != null)
                return address.Address;
            return null;
        }
        public static SubscriptionUserContactAddress GetSubscriptionUserContactAddressItem(MediaType.MediaTypes mediaType, string strSite, string strDevice, SubscriptionUserContactAddress[] contactAddresses)
        {
            string strMediaType = MediaType.MediaTypesToString(mediaType);
            return contactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                               ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                               ((strDevice == null && m.Device == null) || (strDevice != null && m.Device != null && strDevice.Equals(m.Device)))).FirstOrDefault();
        }

        /// <summary>
        /// Database variant: returns only the address text of the first matching row, or null.
        /// </summary>
        public static string GetSubscriptionUserContactAddress(int iSubscriptionUserID, MediaType.MediaTypes mediaType, string strSite)
        {
            var address = GetSubscriptionUserContactAddressItem(iSubscriptionUserID, mediaType, strSite);
            if (address != null)
                return address.Address;
            return null;
        }
        /// <summary>
        /// Matches subscription user, media type and site, and ignores device.
        /// </summary>
        public static SubscriptionUserContactAddress GetSubscriptionUserContactAddressItem(int iSubscriptionUserID, MediaType.MediaTypes mediaType, string strSite)
        {
            using (var dc = GetDataContext())
            {
                string strMediaType = MediaType.MediaTypesToString(mediaType);
                return dc.SubscriptionUserContactAddresses.Where(m => m.SubscriptionUserID == iSubscriptionUserID &&
                                                        m.MediaType.Equals(strMediaType) &&
                                                        ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site)))).FirstOrDefault();
            }
        }

        /// <summary>
        /// Empty or null address deletes instead. Otherwise the row for the user, media type and
        /// site is updated or created, and its device is overwritten because device is not part of
        /// the lookup.
        /// </summary>
        public static void UpdateSubscriptionUserContactAddress(int iSubscriptionUserID, string strMediaType, string strSite, string strDevice, string strAddress)
        {
            if (string.IsNullOrEmpty(strAddress))
            {
                DeleteSubscriptionUserContactAddress(iSubscriptionUserID, strMediaType, strSite, strDevice);
                return;
            }
            using (var dc = GetDataContext())
            {
                SubscriptionUserContactAddress dbAddress = dc.SubscriptionUserContactAddresses.Where(m => m.MediaType.Equals(strMediaType) &&
                                                                                        ((strSite == null && m.Site == null) || (strSite != null && m.Site != null && strSite.Equals(m.Site))) &&
                                                                                        m.SubscriptionUserID == iSubscriptionUserID).FirstOrDefault();

                bool bNew = false;
                if (dbAddress == null)
                {
                    dbAddress = new SubscriptionUserContactAddress();
                    bNew = true;
                }
                dbAddress.MediaType = strMediaType;
                dbAddress.SubscriptionUserID = iSubscriptionUserID;
                dbAddress.Site = strSite;
                dbAddress.Address = strAddress;
                dbAddress.Device = strDevice;
                if (bNew) dc.SubscriptionUserContactAddresses.InsertOnSubmit(dbAddress);

                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Deletes all of the user's rows with that media type and exactly that site and device,
        /// where null matches only null.
        /// </summary>
        public static void DeleteSubscriptionUserContactAddress(int iSubscriptionUserID, string strMediaType, string strSite, string strDevice)
        {
            using (var dc = GetDataContext())
            {
                dc.SubscriptionUserContactAddresses.DeleteAllOnSubmit(dc.SubscriptionUserContactAddresses.Where(c => c.SubscriptionUserID == iSubscriptionUserID && 
                                                                                                                      c.MediaType == strMediaType && 
                                                                                                                      ((strSite == null && c.Site == null) || (strSite != null && c.Site == strSite)) && 
                                                                                                                      ((strDevice == null && c.Device == null) || (strDevice != null && c.Device == strDevice))));
                dc.SubmitChanges();
            }
        }

        #endregion
        #endregion

        #region Media Chain
        /// <summary>
        /// MEDIACHAIN is a list of media names, each ending in ";". Every occurrence of strMedia is
        /// removed, then a doubled separator is collapsed once: "EMAIL;SMS;PUSH;" without "SMS"
        /// becomes "EMAIL;;PUSH;" and then "EMAIL;PUSH;".
        /// </summary>
        public static void RemoveFromMediaChain(int nProfileId, string strMedia)
        {
            if (string.IsNullOrEmpty(strMedia))
                return;
            using (var dc = GetDataContext())
            {
                MMPROFILE dbProfile = dc.MMPROFILEs.FirstOrDefault(p => p.ID == nProfileId);
                // An unknown profile id does nothing.
                if (dbProfile == null)
                    return;
                dbProfile.MEDIACHAIN = dbProfile.MEDIACHAIN.Replace(strMedia, string.Empty);
                dbProfile.MEDIACHAIN = dbProfile.MEDIACHAIN.Replace(";;", ";");
                dc.SubmitChanges();
            }
        }
        /// <summary>
        /// Appends the media name followed by ";" to the end of the chain, so "EMAIL;" plus "SMS"
        /// becomes "EMAIL;SMS;".
        /// </summary>
        public static void AddToMediaChain(int nProfileId, string strMedia)
        {
            if (string.IsNullOrEmpty(strMedia))
                return;
            using (var dc = GetDataContext())
            {
                MMPROFILE dbProfile = dc.MMPROFILEs.FirstOrDefault(p => p.ID == nProfileId);
                if (dbProfile == null)
                    return;
                // The presence check is a substring test, so nothing is appended when strMedia
                // already occurs anywhere in the chain text.
                if (!dbProfile.MEDIACHAIN.Contains(strMedia))
                    dbProfile.MEDIACHAIN = string.Format("{0}{1};", dbProfile.MEDIACHAIN, strMedia);
                // Called even when nothing changed; the data context then has no pending changes
                // to send.
                dc.SubmitChanges();
            }
        }
        #endregion
    }
}
