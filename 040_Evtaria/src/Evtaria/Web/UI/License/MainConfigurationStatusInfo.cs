/*
 * Describes one license key and, in the derived class, its user totals, for display on the license
 * status pages. Raw values are set from outside. The read-only properties derive from them the
 * short edition name, the end-of-day expiry, the time left and localized status texts.
 * LicenseKeyInfos adds edition and add-on lists and counts of users in use, and subtracts those
 * counts from the CAL totals of the base class.
 */
using Evtaria.Common.Definitions;
using Resources;
using Evtaria.Xml.Commands;
using Evtaria.Xml.Commands.SecurityManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.License
{
    public class LicenseKeyInfo
    {
        public bool IsMainKey
        {
            get;
            set;
        }
        public string EditionMain
        {
            get;
            set;
        }
        public string EditionMainDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the second dash-separated part, trimmed: "Alpha - Beta - Gamma" gives "Beta".
        /// Text with no dash, or with only one non-empty part such as "-Beta", comes back
        /// unchanged, and empty text gives null.
        /// </summary>
        public string EditionMainShort
        {
            get
            {
                if (String.IsNullOrEmpty(EditionMain))
                {
                    return null;
                }
                if (!EditionMain.Contains('-'))
                {
                    return EditionMain;
                }

                string[] parts = EditionMain.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length <= 1)
                {
                    return EditionMain;
                }
                return parts[1].Trim();
            }
        }
        public int UserCALs
        {
            get;
            set;
        }

        public int SubscriptionUserCALs
        {
            get;
            set;
        }



        /// <summary>
        /// Gives null for empty text or for "unlimited" in any case. Other text goes through
        /// Convert.ToDateTime, which throws FormatException if the text cannot be read as a date.
        /// </summary>
        public DateTime? ValidUntil
        {
            get
            {
                if (String.IsNullOrEmpty(ValidUntilText))
                {
                    return null;
                }
                if (ValidUntilText.Equals("unlimited", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                DateTime?_validUntil = Convert.ToDateTime(this.ValidUntilText);
                // Moves a date read as midnight to 23:59:59 of that day, so the key still counts
                // as valid through its last day.
                _validUntil = _validUntil.Value.AddHours(23);
                _validUntil = _validUntil.Value.AddMinutes(59);
                _validUntil = _validUntil.Value.AddSeconds(59);
                return _validUntil;
            }
        }

        public string ValidUntilText
        {
            get;
            set;
        }

        /// <summary>
        /// Null when there is no end date. The result turns negative once the end time has passed,
        /// measured against DateTime.UtcNow.
        /// </summary>
        public TimeSpan? ExpiresIn
        {
            get
            {
                if (ValidUntil == null)
                {
                    return null;
                }
                return ValidUntil.Value - DateTime.UtcNow;
            }
        }

        public InstallLicense.StatusResponseCodes ValidityCode
        {
            get;
            set;
        }

        public bool IsValid
        {
            get
            {
                return ValidityCode == InstallLicense.StatusResponseCodes.OK;
            }
        }
        /// <summary>
        /// The expired, wrong-product and wrong-hardware codes share one invalid text. Any other
        /// non-OK code is reported as a missing license.
        /// </summary>
        public string ValidityStatus
        {
            get
            {
                switch (ValidityCode)
                {
                    case InstallLicense.StatusResponseCodes.OK:
                        return StringTable.LICENSE_VALID;
                    case InstallLicense.StatusResponseCodes.LicenseExpired:
                    case InstallLicense.StatusResponseCodes.WrongProduct:
                    case InstallLicense.StatusResponseCodes.WrongHardware:
                        return StringTable.PRODUCT_LICENSE_INVALID;
                    default:
                        return StringTable.PRODUCT_LICENSE_REQUIRED;
                }
            }
        }
        /// <summary>
        /// Covers the same cases as ValidityStatus, but each failure code gets its own message.
        /// </summary>
        public string ValidityStatusDescription
        {
            get
            {
                switch (ValidityCode)
                {
                    case InstallLicense.StatusResponseCodes.OK:
                        return StringTable.LICENSE_VALID;
                    case InstallLicense.StatusResponseCodes.LicenseExpired:
                        return StringTable.PRODUCT_LICENSE_ERROR_LICENSE_EXPIRED;
                    case InstallLicense.StatusResponseCodes.WrongProduct:
                        return StringTable.PRODUCT_LICENSE_ERROR_WRONG_PRODUCT;
                    case InstallLicense.StatusResponseCodes.WrongHardware:
                        return StringTable.PRODUCT_LICENSE_ERROR_WRONG_HARDWARE;
                    default:
                        return StringTable.PRODUCT_LICENSE_ERROR_NO_LICENSE;
                }
            }
        }
    }
    /// <summary>
    /// Extends a key with counts of users in use; these must be set for the remaining-CAL values to
    /// mean anything.
    /// </summary>
    public class LicenseKeyInfos : LicenseKeyInfo
    {
        public List<String> Editions
        {
            get;
            set;
        }
        public List<String> AddOns
        {
            get;
            set;
        }
        public int UserCount
        {
            get;
            set;
        }
        /// <summary>
        /// Not clamped at zero: 10 CALs with 12 users gives -2.
        /// </summary>
        public int UserCALsRemaining
        {
            get
            {
                return this.UserCALs - this.UserCount;
            }
        }        

        public int SubscriptionUserCount
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the same subtraction for subscription CALs, so it can also be negative.
        /// </summary>
        public int SubscriptionUserCALsRemaining
        {
            get
            {
                return this.SubscriptionUserCALs - this.SubscriptionUserCount;
            }
        }
                 

        public int SubscriptionUsersWithoutSubscription
        {
            get;
            set;
        }
    }
}
