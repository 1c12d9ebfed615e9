/*
 * Reads password complexity settings from the "MMEA" section of ApplicationSettings and checks
 * passwords against a configured regular expression. Checking is active only when
 * PWComplexityRuleActivated is exactly "1"; otherwise every password passes. When the regex
 * setting is empty a built-in pattern is used, and a rejected password gets a description looked
 * up through the string table.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Evtaria.Common.ModuleSettings;

namespace Evtaria.Web.UI
{
    #region PasswordManager

    public class PasswordManager
    {
        /// <summary>
        /// strKey names a setting whose value is a string table key. That key, or
        /// strDefaultStringTableKey when the setting is empty, is looked up, and if the table has
        /// no entry the key text itself is returned. Returns "" when validation is off.
        /// </summary>
        public static string GetPasswordComplexityStringDescription(string strKey, string strDefaultStringTableKey)
        {
            var passwordValidationEnabled = ApplicationSettings.GetKeyValue("MMEA", "PWComplexityRuleActivated", null);

            if (passwordValidationEnabled != null && passwordValidationEnabled.Equals("1"))
            {
                string strPWRegEx = ApplicationSettings.GetKeyValue("MMEA", strKey, null);
                if (string.IsNullOrEmpty(strPWRegEx))
                {
                    strPWRegEx = strDefaultStringTableKey;
                }
                string strDescriptionText = Resources.StringTable.ResourceManager.GetString(strPWRegEx);
                if (string.IsNullOrEmpty(strDescriptionText)) strDescriptionText = strPWRegEx;

                return strDescriptionText;
            }
            return "";
        }

        public static bool IsPasswordStrengthValidationEnabled()
        {
            var passwordValidationEnabled = ApplicationSettings.GetKeyValue("MMEA", "PWComplexityRuleActivated", null);
            return passwordValidationEnabled != null && passwordValidationEnabled.Equals("1");
        }

        /// <summary>
        /// The default pattern requires at least one digit, one lower-case letter, one upper-case
        /// letter and a length of 6 to 255 characters. "Abc123" matches, but "abc123" and "Ab1" do
        /// not.
        /// </summary>
        public static string GetPasswordStrengthRegex()
        {
            string strPWRegEx = ApplicationSettings.GetKeyValue("MMEA", "PWComplexityRuleRegex", null);
            if (string.IsNullOrEmpty(strPWRegEx))
            {
                strPWRegEx = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{6,255}$";
            }
            return strPWRegEx;
        }

        /// <summary>
        /// Validates the PWD.
        /// </summary>
        /// <param name="strPWD">The STR PWD.</param>
        /// <param name="strErrorMessage">The error message if the password is rejected.</param>
        public static bool ValidatePWD(string strPWD, out string strErrorMessage)
        {
            // strErrorMessage stays null when validation is off or the password matches.
            strErrorMessage = null;

            if (IsPasswordStrengthValidationEnabled())
            {
                // The regex is built on each call from the current setting, so configuration
                // changes take effect on the next check.
                Regex reg = new Regex(GetPasswordStrengthRegex());
                var match = reg.Match(strPWD);
                if (match == null || (match != null && !match.Success))
                {
                    // PW does not match appropriate regex
                    strErrorMessage = GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionKey", "PWD_STRENGTH_TEXT");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the PWD.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="args">The <see cref="System.Web.UI.WebControls.ServerValidateEventArgs"/> instance containing the event data.</param>
        /// <param name="strPWD">The STR PWD.</param>
        public static void ValidatePWD(object source, ServerValidateEventArgs args, string strPWD)
        {
            // Same rules as the bool overload, reading the settings directly. It only ever sets
            // args.IsValid to false, leaving it as received when the password passes.
            var passwordValidationEnabled = ApplicationSettings.GetKeyValue("MMEA", "PWComplexityRuleActivated", null);
            var regex = ApplicationSettings.GetKeyValue("MMEA", "PWComplexityRuleRegex", null);
            if (passwordValidationEnabled != null && passwordValidationEnabled.Equals("1"))
            {
                if (string.IsNullOrEmpty(regex)) regex = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{6,255}$";
                Regex reg = new Regex(regex);
                Match m = reg.Match(strPWD);
                if (m == null || (m != null && !m.Success))
                {
                    args.IsValid = false;
                    CustomValidator cstP = source as CustomValidator;
                    string strDescriptionText = GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionKey", "PWD_STRENGTH_TEXT");
                    // On failure the validator shows "*" inline and carries the description as its
                    // error message.
                    cstP.ErrorMessage = strDescriptionText;
                    cstP.Text = "*";
                }
            }
        }
    }
    #endregion
}
