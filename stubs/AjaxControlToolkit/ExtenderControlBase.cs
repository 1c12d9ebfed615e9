// Stand-in for the AjaxControlToolkit package (not served by NuGet): the extenders the web
// controls use, written anew. Instead of client behaviours they put plain HTML attributes on the
// control they extend; the extender itself renders nothing.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public abstract class ExtenderControlBase : Control
    {
        private bool m_bEnabled = true;

        public string TargetControlID { get; set; }

        public string BehaviorID { get; set; }

        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        protected WebControl FindWebControl(string strID)
        {
            if (String.IsNullOrEmpty(strID))
                return null;
            Control container = NamingContainer ?? Parent;
            return (container == null ? null : container.FindControl(strID)) as WebControl;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            WebControl target = FindWebControl(TargetControlID);
            if (m_bEnabled && target != null)
                Extend(target);
        }

        /// <summary>
        /// Puts the extender's behaviour on the target as HTML attributes.
        /// </summary>
        protected abstract void Extend(WebControl target);

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
