/*
 * Maps two kinds of user record, subscription users and MMPROFILE rows, onto the shared
 * UserBasicInfo and UserInfo DTOs. The basic conversions copy only the id and the two names. The
 * full conversions also fetch Active Directory info and roles through the data managers. When
 * asked, they fill contact addresses from the record's own fields and then from a per-user contact
 * address list. Each conversion returns null for a null record. The two-argument SubscriptionUser
 * conversion fetches the Active Directory info itself and hands off to the three-argument
 * overload, which callers that already hold that info can call directly.
 */
namespace Evtaria.DataAccess.EA.Profiles
{
    using System.Linq;
    using Common.Conversion;
    using Common.Definitions;
    using Common.Definitions.EnterpriseAlert;
    using Evtaria.DataAccess.EA.AccessControl;
    using Evtaria.DataAccess.EA.ActiveDirectory;
    using Evtaria.DataAccess.EA.Database;
    using Evtaria.DataAccess.EA.Media;
    using Models.ActiveDirectory;
    using Models.AccessControl;
    using Models.Feeds;
    using Models.PageFrame;
    using Models.Profiles;
    using SubscriptionUserStatus = Evtaria.Common.Definitions.EnterpriseAlert.SubscriptionUserStatus;

    /// <summary>
    /// Extension method to convert profile and user records to <c>UserInfo</c> and <c>UserBasicInfo</c>.
    /// </summary>
    public static class UserInfoExtensions
    {
        /// <summary>
        /// Converts <c>SubscriptionUser</c> record to <c>UserBasicInfo</c> DTO.
        /// </summary>
        /// <param name="user">User as <c>SubscriptionUser</c>.</param>
        /// <returns>User as <c>UserBasicInfo</c>.</returns>
        internal static UserBasicInfo ToUserBasicInfo(this SubscriptionUser user)
        {
            if (user == null)
            {
                return null;
            }

            // Name comes from UserName and FullName from Name, so the pairing is crossed relative
            // to the property names; keep it aligned with the MMPROFILE overloads, where PROFNAME
            // feeds Name and ADRNAME feeds FullName.
            return new UserBasicInfo
            {
                Id = user.ID,
                Name = user.UserName,
                FullName = user.Name,
            };
        }

        /// <summary>
        /// Converts <c>MMPROFILE</c> record to <c>UserBasicInfo</c> DTO.
        /// </summary>
        /// <param name="profile">User profile as <c>MMPROFILE</c>.</param>
        /// <returns>User profile as <c>UserBasicInfo</c>.</returns>
        internal static UserBasicInfo ToUserBasicInfo(this MMPROFILE profile)
        {
            if (profile == null)
            {
                return null;
            }

            return new UserBasicInfo
            {
                Id = profile.ID,
                Name = profile.PROFNAME,
                FullName = profile.ADRNAME,
            };
        }

        /// <summary>
        /// Converts <c>SubscriptionUser</c> record to <c>UserInfo</c> DTO.
        /// </summary>
        /// <param name="profile">User profile as <c>SubscriptionUser</c>.</param>
        /// <param name="bLoadAddresses">Include address information.</param>
        /// <returns>User profile as <c>UserInfo</c>.</returns>
        internal static UserInfo ToUserInfo(this SubscriptionUser profile, bool bLoadAddresses)
        {
            if (profile == null)
            {
                return null;
            }

            // The lookup uses ObjectTypes.SubscriptionProfile, while the MMPROFILE conversion uses
            // ObjectTypes.Profile. Passing the same ID under the other object type would query a
            // different kind of directory link.
            var activeDirectoryInfo = ActiveDirectoryDataManager.GetActiveDirectoryInfo(ObjectTypes.SubscriptionProfile,
                profile.ID);

            // Delegates so the DTO is built in one place whether the Active Directory info was
            // looked up here or supplied by the caller.
            return profile.ToUserInfo(activeDirectoryInfo, bLoadAddresses);
        }

        /// <summary>
        /// Converts <c>SubscriptionUser</c> record to <c>UserInfo</c> DTO.
        /// </summary>
        /// <param name="profile">User profile as <c>SubscriptionUser</c>.</param>
        /// <param name="activeDirectoryInfo">Optional Active Directory info object.</param>
        /// <param name="bLoadAddresses">Include address information.</param>
        /// <returns>User profile as <c>UserInfo</c>.</returns>
        internal static UserInfo ToUserInfo(this SubscriptionUser profile, ActiveDirectoryInfo activeDirectoryInfo, bool bLoadAddresses)
        {
            if (profile == null)
            {
                return null;
            }

            // Status is fixed to Online rather than read from the record. The record's own Status
            // feeds SubscriptionUserStatus instead, with None passed as the fallback value.
            // TimeZoneID stays null when the user has no TimeZone, through the null-conditional
            // access. Roles cost an extra query on every conversion, even when bLoadAddresses is
            // false.
            var profileInfo = new UserInfo
            {
                Id = profile.ID,
                Name = profile.UserName,
                FullName = profile.Name,
                Description = profile.Description,
                EntityType = EntityTypes.SubscriptionUser,
                Status = UserStatus.Online,
                SubscriptionUserStatus = EnumHelper.ConvertEnum(profile.Status, SubscriptionUserStatus.None),
                Options = profile.Options,
                IsActive = true, // SubscriptionUser entries are always active

                Roles = RoleDataManager.GetRolesForSubscriptionUser(profile.ID, false)
                    .Select(r => r.ToRoleBasicInfo()).ToList(),
                DisplayLanguage = profile.DisplayLanguage,
                TimeZoneID = profile.TimeZone?.TimeZoneID,
                ColorTheme = EnumHelper.TryParseToEnum<ColorThemes>(profile.ColorTheme),
                ActiveDirectory = activeDirectoryInfo
            };

            // When addresses are not requested, Addresses stays null rather than empty, so
            // consumers must check it before reading channels.
            if (bLoadAddresses)
            {
                profileInfo.Addresses = new UserAddressInfo();

                // The fixed record fields are written first; the contact address loop below only
                // fills channels these lines do not touch.
                profileInfo.Addresses.EMail = profile.EmailAddress;
                profileInfo.Addresses.Mobile = profile.MobileNumber;
                profileInfo.Addresses.VoiceWork = profile.PhoneNumber;
                profileInfo.Addresses.Pager = profile.PagerNumber;
                profileInfo.Addresses.Fax = profile.FaxNumber;

                // Entries are applied in list order, so when two entries map to the same channel
                // the later one wins. For example, two VTS entries with Site "Mobile" leave
                // VoiceMobile holding the second address.
                var contactAddressInfoList = MediaDataManager.GetSubscriptionContactAddresses(profile.ID);
                foreach (var contactAddressInfo in contactAddressInfoList)
                {
                    // Media types with no case here are skipped, as are VTS entries whose Site is
                    // neither "Mobile" nor "Home"; the Site match is an exact, case-sensitive
                    // string comparison.
                    switch (MediaType.MediaTypesFromString(contactAddressInfo.MediaType))
                    {
                        case MediaType.MediaTypes.VTS:
                            switch (contactAddressInfo.Site)
                            {
                                case "Mobile":
                                    profileInfo.Addresses.VoiceMobile = contactAddressInfo.Address;
                                    break;
                                case "Home":
                                    profileInfo.Addresses.VoiceHome = contactAddressInfo.Address;
                                    break;
                            }
                
                            break;
                        // Subscription users take their instant message address only from this
                        // contact list. The MMPROFILE conversion reads it from the ADRSIP field
                        // instead and has no IM case.
                        case MediaType.MediaTypes.IM:
                            profileInfo.Addresses.InstantMessage = contactAddressInfo.Address;
                            break;
                        case MediaType.MediaTypes.Push:
                            profileInfo.Addresses.Smartphone = contactAddressInfo.Address;
                            break;
                        case MediaType.MediaTypes.Other:
                            // Only entries whose Device is exactly "CISCO" are used. Other devices
                            // under the Other media type leave CiscoIpPhone unset. The MMPROFILE
                            // path checks DeviceType rather than Device.
                            if (contactAddressInfo.Device == "CISCO") {
                                profileInfo.Addresses.CiscoIpPhone = contactAddressInfo.Address;
                            }
        
                            break;
                    }
                }
            }

            return profileInfo;
        }

        /// <summary>
        /// Converts <c>MMPROFILE</c> record to <c>UserInfo</c> DTO.
        /// </summary>
        /// <param name="profile">User profile as <c>MMPROFILE</c>.</param>
        /// <param name="bLoadAddresses">Include address information.</param>
        /// <returns>User profile as <c>UserInfo</c>.</returns>
        internal static UserInfo ToUserInfo(this MMPROFILE profile, bool bLoadAddresses = false)
        {
            if (profile == null)
            {
                return null;
            }

            // Unlike the SubscriptionUser path, this overload always does its own Active Directory
            // lookup, so callers cannot reuse info they already hold.
            var activeDirectoryInfo = ActiveDirectoryDataManager.GetActiveDirectoryInfo(ObjectTypes.Profile, profile.ID);

            // Status comes from PROFSTATUS, with Online passed as the fallback value. IsActive is
            // true only when PROFACTIVE is exactly 1, so null, 0 or 2 all give false.
            // DisplayLanguage and ColorTheme come from the optional ProfilesExtension, so a
            // profile without one passes null for both. MediaChain, CostCenter and Department are
            // filled only on this path.
            var profileInfo = new UserInfo
            {
                Id = profile.ID,
                Name = profile.PROFNAME,
                FullName = profile.ADRNAME,
                Description = profile.DESCRIPTION,
                MediaChain = profile.MEDIACHAIN,
                EntityType = EntityTypes.User,

                Status = EnumHelper.ConvertEnum(profile.PROFSTATUS, UserStatus.Online),
                Options = profile.OPTIONS,
                IsActive = profile.PROFACTIVE != null && profile.PROFACTIVE == 1,

                Roles = RoleDataManager.GetRolesForUser(profile.ID, false)
                    .Select(r => r.ToRoleBasicInfo()).ToList(),
                TimeZoneID = profile.TimeZone?.TimeZoneID,
                DisplayLanguage = profile.ProfilesExtension?.DisplayLanguage,
                ColorTheme = EnumHelper.TryParseToEnum<ColorThemes>(profile.ProfilesExtension?.ColorTheme),
                CostCenter = profile.COSTCENTER,
                Department = profile.ADRDEPARTMENT,

                ActiveDirectory = activeDirectoryInfo
            };

            if (bLoadAddresses)
            {
                profileInfo.Addresses = new UserAddressInfo();
                profileInfo.Addresses.EMail = profile.ADREMAIL;
                profileInfo.Addresses.Mobile = profile.ADRMOBILE;
                profileInfo.Addresses.VoiceWork = profile.ADRPHONE;
                // The instant message address comes from the ADRSIP field and is not overwritten
                // by the loop below, which has no IM case.
                profileInfo.Addresses.InstantMessage = profile.ADRSIP;
                profileInfo.Addresses.Pager = profile.ADRPAGER;
                profileInfo.Addresses.Fax = profile.ADRFAX;

                // Profiles read their contact addresses through GetContactAddresses, not the
                // subscription variant used for SubscriptionUser records.
                var contactAddressInfoList = MediaDataManager.GetContactAddresses(profile.ID);
                foreach (var contactAddressInfo in contactAddressInfoList)
                {
                    switch (MediaType.MediaTypesFromString(contactAddressInfo.MediaType))
                    {
                        case MediaType.MediaTypes.VTS:
                            switch (contactAddressInfo.Site)
                            {
                                case "Mobile":
                                    profileInfo.Addresses.VoiceMobile = contactAddressInfo.Address;
                                    break;
                                case "Home":
                                    profileInfo.Addresses.VoiceHome = contactAddressInfo.Address;
                                    break;
                            }

                            break;
                        // The VTS and Push handling matches the SubscriptionUser path, including
                        // the rule that the last matching entry wins.
                        case MediaType.MediaTypes.Push:
                            profileInfo.Addresses.Smartphone = contactAddressInfo.Address;
                            break;
                        case MediaType.MediaTypes.Other:
                            if (contactAddressInfo.DeviceType == "CISCO")
                            {
                                profileInfo.Addresses.CiscoIpPhone = contactAddressInfo.Address;
                            }
                            break;
                    }
                }
            }

            return profileInfo;
        }
    }
}
