using System;
using System.Text;
using System.Web.UI;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Helpers for building and registering client script from server code.
    /// </summary>
    public static class JavascriptManager
    {
        /// <summary>
        /// Escapes the specified STR non javascript string.
        /// </summary>
        /// <param name="strNonJavascriptString">The STR non javascript string.</param>
        /// <returns></returns>
        public static string Escape(string strNonJavascriptString)
        {
            // Escapes for single-quoted JavaScript literals only. Backslashes must be doubled
            // before quotes are escaped, or the added backslashes would be doubled again.
            if (strNonJavascriptString == null) strNonJavascriptString = String.Empty;
            StringBuilder request = new StringBuilder(strNonJavascriptString);
            request.Replace(@"\", @"\\");
            request.Replace("'", @"\'");
            return request.ToString();
        }

        /// <summary>
        /// Escapes the specified b value.
        /// </summary>
        /// <param name="bValue">if set to <c>true</c> [b value].</param>
        /// <returns></returns>
        public static string Escape(bool bValue)
        {
            // Gives JavaScript literals "true" or "false".
            return bValue.ToString().ToLower();
        }

        /// <summary>
        /// Registers the startup script.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="strKey">The STR key.</param>
        /// <param name="strScript">The STR script.</param>
        public static void RegisterStartupScript(Page page, string strKey, string strScript)
        {
            // On an AJAX partial postback only ScriptManager registration reaches the client; full
            // loads and pages without a ScriptManager use ClientScript.
            if (!page.IsPostBack || ScriptManager.GetCurrent(page) == null || !ScriptManager.GetCurrent(page).IsInAsyncPostBack)
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), strKey,strScript, true);
            }
            else
            {
                ScriptManager.RegisterStartupScript(page, page.GetType(), strKey, strScript, true);
            }
        }

    }
}
