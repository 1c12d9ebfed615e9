/*
 * Abstract base page with server-side name validators. One validator rejects names containing any
 * character from a fixed invalid-character list and reports that list in its message. The other
 * rejects names whose trimmed text starts with a numeric character.
 */
using System;
using System.Web.UI.WebControls;
using Evtaria.Web.Security;

namespace Evtaria.Web.UI
{
    public abstract class TabbedBasePage2 : BasePage
    {
        #region << CONSTANTS >>
        //Description: Any invalid char of User or group name. This constant must be treated on both sides (client and server)
        private char[] m_arrayInvalidNameChars = new char[] {';'};
        #endregion

        #region << CONSTRUCTORS >>
        public TabbedBasePage2()
            : base()
        {
        }
        #endregion

        #region << PRIVATE METHODS >>
        /// <summary>
        /// Invalids the chars to string.
        /// </summary>
        /// <returns></returns>
        private string InvalidCharsToString()
        {
            // Joins the invalid characters with single spaces for display. The current list gives
            // ";"; a list of ';' and ',' would give "; ,".
            string strInvalidNameChars = "";
            foreach (char c in m_arrayInvalidNameChars)
            {
                if (strInvalidNameChars.Length > 0) strInvalidNameChars += " ";
                strInvalidNameChars += c;
            }
            return strInvalidNameChars;
        }
        #endregion

        #region << PROTECTED METHODS >>
        protected bool CheckIfNameStartsWithNumber(string strText, ServerValidateEventArgs args)
        {
            if (strText == null) return true;
            strText = strText.Trim();
            if (strText.Length > 0 && char.IsNumber(strText[0]))
            {
                args.IsValid = false;
                return false;
            }
            return true;
        }
        #endregion

        #region << PROTECTED EVENT HANDLERS >>
        protected void m_customValidateNameChars_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // Fails when the value contains any listed character, and puts the formatted message
            // into both ErrorMessage and ToolTip. The source must be a CustomValidator; otherwise
            // the cast yields null and the assignments throw.
            if (args.Value.IndexOfAny(m_arrayInvalidNameChars) != -1)
            {
                (source as CustomValidator).ErrorMessage = string.Format(Resources.UserMessages.ERROR_USERNAME_INVALID_CHARS, InvalidCharsToString());
                (source as CustomValidator).ToolTip = (source as CustomValidator).ErrorMessage;
                args.IsValid = false;
            }
        }

        protected void m_customValidateNameNumber_ServerValidate(object source, ServerValidateEventArgs args)
        {
            string strName = args.Value;
            // The result is ignored, because the helper itself sets args.IsValid to false on
            // failure.
            CheckIfNameStartsWithNumber(strName, args);
        }
        #endregion
    }
}
