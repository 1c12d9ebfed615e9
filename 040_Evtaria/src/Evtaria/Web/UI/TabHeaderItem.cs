using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// One tab of a TabHeader: its text and the message header shown while it is the current
    /// tab.
    /// </summary>
    public class TabHeaderItem : WebControl, INamingContainer
    {
        private HeaderControl m_header;

        public string Text
        {
            get { return ViewState["Text"] as string ?? ""; }
            set { ViewState["Text"] = value; }
        }

        public HeaderControl Header
        {
            get
            {
                EnsureChildControls();
                return m_header;
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            m_header = new HeaderControl { ID = "header" };
            Controls.Add(m_header);
        }
    }
}
