using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Evtaria.Telephony
{
    /// <summary>
    /// This structure contains all informations you need
    /// to set up a profile with a new Alert Telephony machine.
    /// </summary>
    public struct LocalProfileDaillingRules
    {
        /// <summary>
        /// Plain value type holding one site's dialling rules. Passing it to a method copies it, so
        /// the helper methods cannot change the caller's profile.
        /// </summary>
        private int m_nCountryCode;
        private string m_strAreaCode;
        private string m_strLocalAccessCode;
        private string m_strLongDistanceAccessCode;
        private DiallingModes m_DiallingMode;
        private string m_strCancelCallWaintingCode;
        private string m_strName;

        public int CountryCode
        {
            get { return m_nCountryCode; }
            set { m_nCountryCode = value; }
        }

        public string AreaCode
        {
            get { return m_strAreaCode; }
            set { m_strAreaCode = value; }
        }

        public string LocalAccessCode
        {
            get { return m_strLocalAccessCode; }
            set { m_strLocalAccessCode = value; }
        }

        public string LongDistanceAccessCode
        {
            get { return m_strLongDistanceAccessCode; }
            set { m_strLongDistanceAccessCode = value; }
        }

        public DiallingModes DiallingMode
        {
            get { return m_DiallingMode; }
            set { m_DiallingMode = value; }
        }

        public string CancelCallWaintingCode
        {
            get { return m_strCancelCallWaintingCode; }
            set { m_strCancelCallWaintingCode = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
    }

    /// <summary>
    /// This exception is thrown when malformated phone
    /// number is passed to a method of the PhoneNumberHelper-class.
    /// </summary>
    public class PhoneNumberFormatException : Exception
    {
        public PhoneNumberFormatException(string strMessage)
            : base(strMessage)
        {
        }

        public PhoneNumberFormatException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
        }
    }

    /// <summary>
    /// The PhoneNumberHelper is a set of methods to manipulate
    /// phone numbers for telephony purposes.
    /// </summary>
    public class PhoneNumberHelper
    {
        /// <summary>
        /// Accepts only a '+' followed by one or more digits, with no spaces or other signs. Both
        /// TranslateAddress and ConvertPhoneNumberToMMFormat rely on this check.
        /// </summary>
        private const string MM_PHONENUMBER_FORMAT_REGEX = @"^\+\d{1,}$";

        /// <summary>
        /// Translates a non daillable phone number to a daillable phone number
        /// belonging to a different location.
        /// </summary>
        /// <param name="strNonDaillablePhoneNumber">Phone number in Enterprise Alert® format to translate.
        /// the number must start with the + plus sign and followed by the country code area accesscode and
        /// direct daillable phone number.</param>
        /// <param name="locationProfile">Information about the rules at the location where the
        /// daillable phone number should be created.</param>
        /// <param name="strAreaCodePrefix">If the caller makes a long distance or international call
        /// and the called number is in the same area code like the caller it is necessary to set
        /// a prefix, e.g. 18 infront of the passed area code. This is necessary to backcall must be made accross
        /// PABX'es.</param>
        /// <returns>Daillable phone number for the passed location</returns>
        /// <exception cref="Evtaria.Telephony.PhoneNumberFormatException">If the passed phone number is in a
        /// wrong number format this exception is thrown.</exception>
        public string TranslateAddress(string strNonDaillablePhoneNumber, LocalProfileDaillingRules locationProfile, string strAreaCodePrefix, string strInternationalCountryCodePrefix)
        {
            // The check runs before any rewriting, so "0049..." or numbers with spaces are
            // rejected here.
            if (!Regex.IsMatch(strNonDaillablePhoneNumber, MM_PHONENUMBER_FORMAT_REGEX))
            {
                throw new PhoneNumberFormatException(@"Phone number cannot be translated because it is not in the " + 
                    @"Enterprise Alert® format like +4912345678901");
            }
            // Modify the address for the called party, now.
            string LEADINGZEROPATTERN = @"^(\+|00)";
            string strAccessCode = "";

            string strCodeLessAddress = strNonDaillablePhoneNumber;
            strCodeLessAddress = Regex.Replace(strNonDaillablePhoneNumber, LEADINGZEROPATTERN, "");
            // The country code is compared as text. Example: with CountryCode 49, "+49891234"
            // becomes "49891234" and counts as domestic.
            if (strCodeLessAddress.StartsWith(locationProfile.CountryCode.ToString()))
            {
                string strCountryCodePattern = @"^" + locationProfile.CountryCode.ToString();
                strCodeLessAddress = Regex.Replace(strCodeLessAddress, strCountryCodePattern, "");
                // Both branches add strAreaCodePrefix. Only the access code differs: local for the
                // own area, long distance otherwise.
                if (strCodeLessAddress.StartsWith(locationProfile.AreaCode))
                {
                    strCodeLessAddress = string.Format("{0}{1}", strAreaCodePrefix, strCodeLessAddress);
                    strAccessCode = locationProfile.LocalAccessCode;

                }
                else
                {
                    strCodeLessAddress = string.Format("{0}{1}", strAreaCodePrefix, strCodeLessAddress);
                    strAccessCode = locationProfile.LongDistanceAccessCode;
                }
            }
            else // International Call
            {
                // The leading '+' is swapped for the site's international prefix and the country
                // code is kept, so a '+' never reaches the dial string.
                strCodeLessAddress = Regex.Replace(strNonDaillablePhoneNumber, LEADINGZEROPATTERN,
                    strInternationalCountryCodePrefix);
                strAccessCode = locationProfile.LongDistanceAccessCode;
            }

            // An empty access code adds nothing, so sites without an outside-line digit work
            // unchanged.
            if (strAccessCode.Length > 0)
            {
                strCodeLessAddress = string.Format("{0}{1}", strAccessCode, strCodeLessAddress);
            }

            // The cancel call waiting code goes in front of the access code, so it is dialled
            // first.
            if (locationProfile.CancelCallWaintingCode.Length > 0)
            {
                strCodeLessAddress = string.Format("{0}{1}", locationProfile.CancelCallWaintingCode,
                    strCodeLessAddress);
            }

            // the dialling mode must be the first char of the daillable phone number string
            // the machines dialling rule depends on this char.
            strCodeLessAddress = string.Format("{0}{1}", locationProfile.DiallingMode.ToString()[0],
                strCodeLessAddress);
            // Result layout: mode letter, then call waiting code, then access code, then the
            // number. Example: mode letter 'T', codes "*70" and "0", number "891234" give
            // "T*700891234".
            return strCodeLessAddress;
        }

        /// <summary>
        /// This method calculates the called party back call address according to the area code of the
        /// calling party. This is used for Alert Notification with phonecalls. The called party should be
        /// able to call the originator of the call by simply pressing 1 on his phone keypad.
        /// </summary>
        /// <param name="strPhoneNumberCallee">Phone number of the called party.</param>
        /// <param name="strPhoneNumberCaller">Phone number of the calling party.</param>
        /// <param name="locationProfileCaller">Settings/dialling rules of the location from where the call was initiated.
        /// this is necessary, if powerAlert is used with the feature multi location profiles.
        /// with this feature it is possible to have multible PABX'es and different profiles with local dialling rules
        /// configured at the Alert-Telephony machine(s). This is necessary if you want Alert Notification
        /// running in different places without direct client server connections accross locations.
        /// </param>
        /// <returns>The phone number which could be called. The returned phone number does not contain any dialling rules.</returns>
        public string GetCallBackNumberForCallee(string strPhoneNumberCallee, string strPhoneNumberCaller,
            LocalProfileDaillingRules locationProfileCaller, string strAreaCodePrefix,
            string strDirectDaillingFormatString)
        {
            // Returns the caller's number shortened as far as the callee's location allows, so the
            // callee can dial it back directly. A callee in another country gets
            // strPhoneNumberCaller back unchanged.
            string LEADINGZEROPATTERN = @"^(\+|00)";
            bool bDirectCallResolution = false;
            string strAddressee = Regex.Replace(strPhoneNumberCallee, LEADINGZEROPATTERN, "");
            string strSenderAddress = Regex.Replace(strPhoneNumberCaller, LEADINGZEROPATTERN, "");
            // The direct dialling format with "{0}" removed is the shared number stem, normalised
            // the same way as the two numbers.
            string strDirectCallAddress = Regex.Replace(strDirectDaillingFormatString.Replace("{0}", ""),
                LEADINGZEROPATTERN, "");

            // Stems are only removed from the stem when the caller's number really lies inside it.
            if (strSenderAddress.StartsWith(strDirectCallAddress))
            {
                bDirectCallResolution = true;
            }

            if (strAddressee.StartsWith(locationProfileCaller.CountryCode.ToString()))
            {
                string strCountryCodePattern = "^" + Regex.Escape(locationProfileCaller.CountryCode.ToString());
                strAddressee = Regex.Replace(strAddressee, strCountryCodePattern, "");
                strSenderAddress = Regex.Replace(strSenderAddress, strCountryCodePattern, "");
                if (bDirectCallResolution)
                {
                    strDirectCallAddress = Regex.Replace(strDirectCallAddress, strCountryCodePattern, "");
                }

                if (strAddressee.StartsWith(locationProfileCaller.AreaCode))
                {
                    // Worked example: country 49, area "89", callee "+49891111", caller
                    // "+49892222". The result is "2222", a local call.
                    string strAreaCodePattern = "^" + Regex.Escape(locationProfileCaller.AreaCode);
                    strAddressee = Regex.Replace(strAddressee, strAreaCodePattern, "");
                    strSenderAddress = Regex.Replace(strSenderAddress, strAreaCodePattern, "");
                    if (bDirectCallResolution)
                    {
                        strDirectCallAddress = Regex.Replace(strDirectCallAddress, strAreaCodePattern, "");
                    }

                    // When caller and callee share the same direct dialling stem, the stem is
                    // dropped too, leaving only the extension.
                    if (bDirectCallResolution && strDirectCallAddress.Length > 0
                        && strAddressee.StartsWith(strDirectCallAddress)
                        && strSenderAddress.StartsWith(strDirectCallAddress))
                    {
                        strSenderAddress = strSenderAddress.Substring(strDirectCallAddress.Length);
                    }
                }
                else
                {
                    // A callee in another area of the same country gets the area prefix in front
                    // of the caller's national number.
                    strSenderAddress = string.Format("{0}{1}", strAreaCodePrefix, strSenderAddress);
                }
                return strSenderAddress;
            }

            return strPhoneNumberCaller;
        }

        public string ConvertPhoneNumberToMMFormat(string strPhoneNumber)
        {
            // Defaults to international handling, which validates and may throw.
            return ConvertPhoneNumberToMMFormat(strPhoneNumber, true);
        }

        public string ConvertPhoneNumberToMMFormat(string strPhoneNumber, bool bIsInternational)
        {
            // Null and blank input is returned as is instead of throwing. Blank input comes back
            // trimmed, as an empty string.
            if (strPhoneNumber == null)
            {
                return strPhoneNumber;
            }

            strPhoneNumber = strPhoneNumber.Trim();

            if (string.Empty.Equals(strPhoneNumber))
            {
                return strPhoneNumber;
            }

            // Removes everything except digits, '+' and '|', since '|' sits inside the brackets.
            string ALPHANUMERICPATTERN = @"[^0-9|\+]";
            // Matches a bracketed single digit between number parts, such as "+49 (0) 89 1234".
            // The bracketed digit is dropped before the other signs are removed, so it does not
            // end up inside the number.
            string CALLFORWARDNUMBERPATTERN =
                @"\d{0,}(\s)?\(\d{1,1}\)(\s)?\d{1,}";
            string CALLFORWARDMARKERPATTER = @"\(\d{1,1}\)";

            if (bIsInternational)
            {
                if (Regex.IsMatch(strPhoneNumber, CALLFORWARDNUMBERPATTERN))
                {
                    strPhoneNumber = Regex.Replace(strPhoneNumber, CALLFORWARDMARKERPATTER, "");
                }

                strPhoneNumber = Regex.Replace(strPhoneNumber, ALPHANUMERICPATTERN, "");

                // A number without '+' or "00" is taken as international only if it starts with a
                // known country code. Example: "49891234" becomes "+49891234". No code in the list
                // starts with 0, so "00..." numbers fall through to the next step.
                if ((!strPhoneNumber.StartsWith("+")) && (!strPhoneNumber.StartsWith("00")))
                {
                    foreach (var countryCode in CountryCodes.GetAll())
                    {
                        if (strPhoneNumber.StartsWith(countryCode))
                        {
                            strPhoneNumber = string.Format("+{0}", strPhoneNumber);
                            break;
                        }
                    }
                }

                // Example: "0049891234" becomes "+49891234".
                if (strPhoneNumber.StartsWith("00"))
                {
                    strPhoneNumber = strPhoneNumber.Remove(0, 2);
                    strPhoneNumber = string.Format("+{0}", strPhoneNumber);
                }

                // Anything left without a leading '+' here, such as a national number like
                // "0891234", causes this exception.
                if (!Regex.IsMatch(strPhoneNumber, MM_PHONENUMBER_FORMAT_REGEX))
                {
                    throw new PhoneNumberFormatException(@"The passed number couldn't be converted to mm-format. " +
                        "It seems that the number is not in international phone number format.",
                        new ArgumentException(strPhoneNumber, "strPhoneNumber"));
                }
            }
            else
            {
                // leave the number as it is and do not validate if it has
                // a valid format
            }
            return strPhoneNumber;
        }
    }
}
