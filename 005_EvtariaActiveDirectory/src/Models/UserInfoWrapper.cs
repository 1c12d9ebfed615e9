/*
 * Turns a directory principal into a user model, then fills it further from raw attributes chosen
 * by a property mapping. ToUserInfoWrapper does the base conversion from any Principal.
 * LoadExtendedProperties then needs the UserPrincipalExtended type to read attributes: it derives
 * the active flag and fills department, cost center, employee ID and contact addresses. Error must
 * already be set when LoadExtendedProperties runs, because any value other than None makes the
 * user count as active.
 */
using System;
using System.DirectoryServices.AccountManagement;

using Evtaria.Models.ActiveDirectory;
using Common = Evtaria.Models.Profiles;
using Evtaria.Models.Profiles;
using PersistencyModel = Evtaria.Models.Profiles;

namespace Evtaria.ActiveDirectory.Models
{
    /// <summary>
    /// User info
    /// </summary>
    public class UserInfoWrapper
    {
        public ErrorReasons Error { get; set; }
        public string ErrorDescription { get; set; }
        public bool Exists { get; set; }
        public UserInfo User { get; set; }

        /// <summary>
        /// Accepts any Principal, not only users. Error and Exists keep their defaults.
        /// </summary>
        internal static UserInfoWrapper ToUserInfoWrapper(Principal userPrincipal)
        {
            if (userPrincipal == null)
            {
                return null;
            }

            return new UserInfoWrapper { User = ToUserInfo(userPrincipal) };
        }

        /// <summary>
        /// Returns without change for null arguments or for a principal that is not a
        /// UserPrincipalExtended, so a plain UserPrincipal gets no extended fields. User is created
        /// here if it is still null.
        /// </summary>
        internal void LoadExtendedProperties(UserPrincipal userPrincipal, PropertyMappings addressMapping)
        {
            if (userPrincipal == null || addressMapping == null)
            {
                return;
            }

            var userExt = userPrincipal as UserPrincipalExtended;
            if (userExt == null)
            {
                return;
            }

            if (User == null)
            {
                User = ToUserInfo(userPrincipal);
            }

            // Active state
            var intActiveState = userExt.TryGetPropertyValue("userAccountControl") as int?;
            // Bit 0x0002 of userAccountControl is the account-disabled flag. A value of 512 gives
            // 512 & 2 = 0, so the user is active; 514 gives 2, so the user is inactive. A missing
            // or non-integer value, or an Error already set, falls back to active.
            if (intActiveState != null && Error == ErrorReasons.None)
            {
                // When userAccountControl second bit is not set, then the user is active
                // (see http://msdn.microsoft.com/en-us/library/windows/desktop/ms680832(v=vs.85).aspx for more information
                User.IsActive = (intActiveState & 0x0002) != 0x0002;
            }
            else
            {
                User.IsActive = true;
            }

            // Load extended fields
            User.Department = userExt.TryGetPropertyValue(addressMapping.Department.FieldValue) as string;
            User.CostCenter = userExt.TryGetPropertyValue(addressMapping.CostCenter.FieldValue) as string;

            if (User.ActiveDirectory == null)
            {
                User.ActiveDirectory = new ActiveDirectoryInfo();
            }
            User.ActiveDirectory.EmployeeID = userExt.TryGetPropertyValue(addressMapping.EmployeeID.FieldValue) as string;

            if (User.Addresses == null)
            {
                User.Addresses = new UserAddressInfo();
            }

            User.Addresses.InstantMessage = userExt.TryGetPropertyValue(addressMapping.InstantMessage.FieldValue) as string;
            if (!string.IsNullOrEmpty(User.Addresses.InstantMessage) && User.Addresses.InstantMessage != null)
            {
                // Replace removes every occurrence of "sip:", not only a leading one, so "sip:abc"
                // becomes "abc".
                User.Addresses.InstantMessage = User.Addresses.InstantMessage.Replace("sip:", string.Empty);
            }

            // All address fields are overwritten on every call, including with null, even when the
            // Addresses object already existed.
            User.Addresses.EMail = userExt.TryGetPropertyValue(addressMapping.EMail.FieldValue) as string;
            User.Addresses.Mobile = userExt.TryGetPropertyValue(addressMapping.Mobile.FieldValue) as string;
            User.Addresses.VoiceWork = userExt.TryGetPropertyValue(addressMapping.VoiceWork.FieldValue) as string;
            User.Addresses.VoiceMobile = userExt.TryGetPropertyValue(addressMapping.VoiceMobile.FieldValue) as string;
            User.Addresses.VoiceHome = userExt.TryGetPropertyValue(addressMapping.VoiceHome.FieldValue) as string;
            User.Addresses.Smartphone = userExt.TryGetPropertyValue(addressMapping.Smartphone.FieldValue) as string;
            User.Addresses.Pager = userExt.TryGetPropertyValue(addressMapping.Pager.FieldValue) as string;
            User.Addresses.Fax = userExt.TryGetPropertyValue(addressMapping.Fax.FieldValue) as string;
            User.Addresses.CiscoIpPhone = userExt.TryGetPropertyValue(addressMapping.CiscoIpPhone.FieldValue) as string;
        }

        /// <summary>
        /// Name and ActiveDirectory.Name come from the SAM account name, and FullName comes from
        /// the display name. Guid is null when the principal has none.
        /// </summary>
        private static UserInfo ToUserInfo(Principal principal)
        {
            if (principal == null)
            {
                return null;
            }

            var model = new UserInfo
            {
                // Populate principal  
                Name = principal.SamAccountName,
                FullName = principal.DisplayName,
                Description = principal.Description
            };

            // Populate Active Directory information
            model.ActiveDirectory = new ActiveDirectoryInfo
            {
                Guid = principal.Guid.HasValue ? principal.Guid.ToString() : null,
                DistinguishedName = principal.DistinguishedName,
                Name = principal.SamAccountName,
                SecurityId = principal.Sid.ToString()
            };

            return model;
        }

        public override string ToString()
        {
            // Uses the user's own text, or "No user" when no user has been loaded.
            return User?.ToString() ?? "No user";
        }
    }
}
