using System.Web.UI;
using System;

namespace Evtaria.Web.Http
{
    /// <summary>
    /// Class for providing methods to display info, extract info and handle IDs for HTTP forms.
    /// </summary>
    public class HttpFormHelper
    {
        /// <summary>
        /// Gets ID (displayed as number).
        /// </summary>
        /// <param name="strId">Initial ID (string)</param>
        /// <returns>Id as number.</returns>
        public static string GetId(string strId)
        {
            // Derives a numeric string from the string hash. Different input strings can map to
            // the same ID.
            return Math.Abs(strId.GetHashCode()).ToString();
        }

        /// <summary>
        /// Gets information to be displayed.
        /// </summary>
        /// <param name="strValue">Text to be reformatted.</param>
        /// <returns>Reformatted text.</returns>
        public static string GetDisplayValue(string strValue)
        {
            // Encodes the value as HTML only when a live request context exists. Otherwise the raw
            // text is returned.
            return (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Server != null) ? System.Web.HttpContext.Current.Server.HtmlEncode(strValue) : strValue;
        }

        /// <summary>
        /// Gets values of a form.
        /// </summary>
        /// <param name="childControl">Instance of a web control of which the Text value is used.</param>
        /// <param name="chIdSeparator">Not used.</param>
        /// <param name="strId">Not used.</param>
        /// <returns>Text or null.</returns>
        public static string GetFormValue(Control childControl, char chIdSeparator, string strId)
        {
            // Reads the posted value only for a control inside a naming container, where UniqueID
            // differs from ID. For a top-level control this always returns null.
            string strUniqueId = childControl.UniqueID;
            if (!string.IsNullOrEmpty(strUniqueId) && strUniqueId != childControl.ID)
            {
                string strValue = System.Web.HttpContext.Current.Request.Form[strUniqueId];
                if (strValue != null)
                    return strValue;
            }
            return null;
        }

        /// <summary>
        /// Gets form values.
        /// </summary>
        /// <param name="strControlId">ID of the web control.</param>
        /// <param name="strId">ID of the sub value of the control (unused).</param>
        /// <returns>String with form value in it.</returns>
        public static string GetFormValue(string strControlId, string strId)
        {
            // Returns the first posted key that ends with the control ID and contains strId. This
            // depends on the order of the form keys when several keys match.
            foreach (string strTemp in System.Web.HttpContext.Current.Request.Form.Keys)
            {
                if (strTemp != null && strTemp.EndsWith(strControlId) && strTemp.IndexOf(strId) != -1)
                {
                    return System.Web.HttpContext.Current.Request.Form[strTemp];
                }
            }
            return null;
        }
    }
}
