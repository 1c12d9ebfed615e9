/*
 * Checks user-entered text. One obsolete method tests phone numbers. The other rejects characters
 * that are invalid in file paths plus any characters the caller supplies, and returns a localized
 * error message through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Web;

using System.IO;

namespace Evtaria.Web.UI
{
    public class CharacterValidationHelper
    {
        #region methods

        [Obsolete]
        public static bool ValidatePhoneNumber(string strPhoneNumber)
        {
            if (string.IsNullOrEmpty(strPhoneNumber))
            {
                return false;
            }

            if (!strPhoneNumber.StartsWith("+") && !strPhoneNumber.StartsWith("00"))
            {
                return false;
            }

            // A lone "+" is rejected. After the first character all must be digits, so "+4930123"
            // and "0049301" pass while "+49 30" fails.
            if (strPhoneNumber.Length == 1)
            {
                return false;
            }

            for (int nIdx = 1; nIdx < strPhoneNumber.Length; nIdx++)
            {
                if (!char.IsDigit(strPhoneNumber[nIdx]))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool DoValidation(string strText, string strFieldName, out string strErrorText, params char[] additionalChars)
        {
            // Following characters are not supported:
            char[] invalidPathChars = Path.GetInvalidPathChars();
            char[] invalidFileChars = new char[] { '?', '*', '/', '\\', ':', '*', '"', '<', '>', '|' };

            List<char> wsAllInvalidChars = new List<char>(invalidPathChars);
            wsAllInvalidChars.AddRange(invalidFileChars);

            invalidPathChars = wsAllInvalidChars.ToArray();

            // additionalChars may be null or empty; in either case only the built-in set is
            // tested.
            if (strText.IndexOfAny(invalidPathChars) >= 0 || (additionalChars != null && additionalChars.Length > 0 && strText.IndexOfAny(additionalChars) >= 0))
            {
                string strValidChars = "\\ / : * ? \" < > |";
                // The message always lists the fixed characters shown here, even when the match
                // came from additionalChars or from another invalid path character.
                strErrorText = string.Format(UserMessages.VALIDITY_UNSUPPORTED_CHARACTERS_FIELD, strValidChars, strFieldName);
                return false;
            }
            else
            {
                strErrorText = "";
                return true;
            }
        }

        #endregion
    }
}
