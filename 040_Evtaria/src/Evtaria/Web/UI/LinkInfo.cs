
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Holds all needed information for text fields that can optionally be links as well.
    /// </summary>
    public class LinkInfo
    {
        /// <summary>
        /// Returns <c>true</c> if a link is available, otherwise <c>false</c>.
        /// </summary>
        public bool CanLink
        {
            get
            {
                return !String.IsNullOrEmpty(this.NavigateUrl);
            }
        }

        /// <summary>
        /// The name of the stylesheet class for the link.
        /// </summary>
        public string CssClassHyperLink
        {
            get { return m_strCssClassHyperLink; }
            set { m_strCssClassHyperLink = value; }
        }

        /// <summary>
        /// Contains the text of the link.
        /// </summary>
        public String Text
        {
            get;
            set;
        }

        /// <summary>
        /// Contains the URL to navigate to once activated (can be <c>null</c>).
        /// </summary>
        public String NavigateUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Contains any text that is inserted after the hyperlink.
        /// </summary>
        public string AppendedText
        {
            get;
            set;
        }

        /// <summary>
        /// Contains the name of the class that will be assigned to the AppendedText <see cref="System.Web.UI.WebControls.Label"/> control.
        /// </summary>
        public string CssClassAppendedText
        {
            get;
            set;
        }

        private string m_strCssClassHyperLink = "DefaultHyperLink";

        public LinkInfo()
        {
            ;
        }

        /// <summary>
        /// Converts this instance into a <see cref="System.Web.UI.WebControls.WebControl"/> and returns it.
        /// </summary>
        /// <returns>The <see cref="System.Web.UI.WebControls.WebControl"/>.</returns>
        public WebControl ToDefaultControl()
        {
            WebControl webControl;

            // A null or empty NavigateUrl produces the read-only control instead of a hyperlink.
            if (this.CanLink)
            {
                webControl = this.ToDefaultDisplayHyperLink();
            }
            else
            {
                webControl = this.ToDefaultReadOnlyControl();
            }

            if (!String.IsNullOrEmpty(this.AppendedText))
            {
                // The appended text is added as a child label and is also added to the end of the
                // existing tooltip.
                webControl.Controls.Add(new Label(){CssClass = this.CssClassAppendedText, Text = this.AppendedText});
                webControl.ToolTip += this.AppendedText;
            }

            return webControl;
        }

        /// <summary>
        /// Converts this instance into a <see cref="System.Web.UI.WebControls.HyperLink"/> and returns it.
        /// </summary>
        /// <returns>The <see cref="System.Web.UI.WebControls.HyperLink"/>.</returns>
        public HyperLink ToHyperLink()
        {
            return new HyperLink() { CssClass = this.CssClassHyperLink, NavigateUrl = this.NavigateUrl, Text = this.Text };
        }

        /// <summary>
        /// Converts this instance to the default <see cref="System.Web.UI.WebControls.WebControl"/> used for Displays.
        /// </summary>
        /// <returns>A <see cref="System.Web.UI.WebControls.HyperLink"/> with the <c>DefaultHyperLink</c> css style applied.</returns>
        public WebControl ToDefaultDisplayHyperLink()
        {
            return global::StringFormatter.GetDisplayHyperlink(this.ToHyperLink());
        }

        /// <summary>
        /// Converts this instance to the default <see cref="System.Web.UI.WebControls.WebControl"/> used for Displays.
        /// </summary>
        /// <returns>A <see cref="System.Web.UI.WebControls.TextBox"/> with the <c>Display</c> css style applied.</returns>
        public WebControl ToDefaultReadOnlyControl()
        {
            return global::StringFormatter.GetDisplayTextAsControl(this.Text);
        }
    }
}
