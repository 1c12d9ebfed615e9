using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System;
using System.Linq;

namespace Evtaria.Web.Helper
{
    /// <summary>
    /// Helper class for working with WebControls.
    /// </summary>
    public class WebControlHelper
    {
        /// <summary>
        /// Gets new Label.
        /// </summary>
        /// <param name="strText">Text.</param>
        /// <param name="strCSSClass">CSS class.</param>
        /// <param name="strID">Name.</param>
        /// <returns>Label.</returns>
        public static Label GetNewLabel(string strText, string strCSSClass, string strID)
        {
            return new Label()
            {
                Text = strText,
                ID = strID,
                CssClass = strCSSClass
            };
        }

        /// <summary>
        /// Gets new Label.
        /// </summary>
        /// <param name="strText">Text.</param>
        /// <param name="strCSSClass">CSS class.</param>
        /// <returns>Label.</returns>
        public static Label GetNewLabel(string strText, string strCSSClass)
        {
            return GetNewLabel(strText, strCSSClass, "");
        }

        /// <summary>
        /// Gets new Label.
        /// </summary>
        /// <param name="strText">Text.</param>
        /// <returns>Label.</returns>
        public static Label GetNewLabel(string strText)
        {
            return GetNewLabel(strText, "", "");
        }

        /// <summary>
        /// Gets new Image.
        /// </summary>
        /// <param name="strImageUrl">URL of the image.</param>
        /// <returns>Image.</returns>
        public static Image GetNewImage(string strImageUrl)
        {
            return GetNewImage(strImageUrl, "");
        }

        /// <summary>
        /// Gets new Image.
        /// </summary>
        /// <param name="strImageUrl">URL of the image.</param>
        /// <param name="strToolTip">Tool tip.</param>
        /// <returns>Image.</returns>
        public static Image GetNewImage(string strImageUrl, string strToolTip)
        {
            return new Image()
            {
                ImageUrl = strImageUrl,
                ToolTip = strToolTip
            };
        }

        /// <summary>
        /// Gets Style Attribute For Background Image.
        /// </summary>
        /// <param name="strImageUrl">URL of the image.</param>
        /// <returns>Style Attribute For Background Image.</returns>
        public static string GetStyleAttributeForBgImage(string strImageUrl)
        {
            return String.Format("background-image: url({0});", strImageUrl) + "background-repeat: repeat-x;";
        }

        #region find controls

        /// <summary>
        /// Gets all controls.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <returns>List of controls.</returns>
        public static List<Control> GetAllControls(Control parent)
        {
            List<Control> lstControls = new List<Control>();

            lstControls.Add(parent);
            if (parent.Controls != null)
            {
                foreach (Control child in parent.Controls)
                {
                    lstControls.AddRange(GetAllControls(child));
                }
            }

            return lstControls;
        }

        /// <summary>
        /// Find controls with duplicate IDs.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="idSelector">ID.</param>
        /// <returns>List of all controls with the same ID.</returns>
        public static List<string> FindControlsWithDuplicateIDs(Control parent, Func<Control, string> idSelector = null)
        {
            var dupIds = new List<string>();
            var seenIds = new List<string>();
            foreach (Control ctrl in GetAllControls(parent))
            {
                string id = idSelector == null ? ctrl.ClientID : idSelector(ctrl);
                if (!seenIds.Contains(id))
                {
                    seenIds.Add(id);
                }
                else if (!dupIds.Contains(id))
                {
                    dupIds.Add(id);
                }
            }
            return dupIds;
        }


        /// <summary>
        /// Finds control by client ID.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="strClientID">Client ID.</param>
        /// <returns>Control.</returns>
        public static Control FindControlByClientID(Control parent, string strClientID)
        {
            if (parent.ClientID == strClientID)
            {
                return parent;
            }

            if (parent.Controls != null)
            {
                foreach (Control child in parent.Controls)
                {
                    Control ctrl = FindControlByClientID(child, strClientID);
                    if (ctrl != null)
                    {
                        return ctrl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds control by unique ID.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="strClientID">Client ID.</param>
        /// <returns>Control.</returns>
        public static Control FindControlByUniqueID(Control parent, string strClientID)
        {
            if (parent.UniqueID == strClientID)
            {
                return parent;
            }

            if (parent.Controls != null)
            {
                foreach (Control child in parent.Controls)
                {
                    Control ctrl = FindControlByUniqueID(child, strClientID);
                    if (ctrl != null)
                    {
                        return ctrl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds control.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="strID">Control ID.</param>
        /// <returns>Control.</returns>
        public static Control FindControl(Control parent, string strID)
        {
            if (parent.ID == strID)
            {
                return parent;
            }

            if (parent.Controls != null)
            {
                foreach (Control child in parent.Controls)
                {
                    Control ctrl = FindControl(child, strID);
                    if (ctrl != null)
                    {
                        return ctrl;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Css

        /// <summary>
        /// Removes CSS class.
        /// </summary>
        /// <param name="control">Web control.</param>
        /// <param name="cssClass">CSS class to be removed.</param>
        public static void RemoveCssClass(WebControl control, string cssClass)
        {
            // The match is case-insensitive, and every occurrence is removed. For example,
            // removing "b" from "a B c" gives "a c".
            var classes = control.CssClass.Split(' ');
            control.CssClass = string.Join(" ", classes
                                                    .Where(s => !s.Equals(cssClass, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Adds CSS class.
        /// </summary>
        /// <param name="control">Web control.</param>
        /// <param name="cssClass">CSS class to be added.</param>
        public static void AddCssClass(WebControl control, string cssClass)
        {
            var classes = control.CssClass.Split(' ');
            // The check is case-insensitive, so adding "Active" when "active" is already present
            // does nothing.
            if (classes.Contains(cssClass, StringComparer.InvariantCultureIgnoreCase))
                return;

            control.CssClass += " " + cssClass;
        }

        #endregion
    }
}
