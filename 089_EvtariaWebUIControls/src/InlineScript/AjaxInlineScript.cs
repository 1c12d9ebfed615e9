/*
 * Emits the Script text, followed by whatever its child controls render, as client script, and
 * renders nothing at all, children included, when Script is null or empty.
 */
using System;
using System.Web.UI;
using System.Text;

namespace Evtaria.Web.UI.Controls.InlineScript
{
    public class AjaxInlineScript : Control
    {
        private string m_strScript = String.Empty;

        public string Script
        {
            get
            {
                return m_strScript;
            }

            set
            {
                m_strScript = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (String.IsNullOrEmpty(m_strScript) == false)
            {
                if (ScriptManager.GetCurrent(this.Page) != null)
                {
                    // The builder starts with the script, so the children's output rendered
                    // through localWriter is appended after it.
                    StringBuilder builder = new StringBuilder(m_strScript);
                    HtmlTextWriter localWriter = new HtmlTextWriter(new System.IO.StringWriter(builder));
                    base.Render(localWriter);
                    String strScript = builder.ToString();


                    // The script is keyed by UniqueID, so each instance registers once. The final
                    // true makes the ScriptManager add the script tags itself, so Script should
                    // hold bare code.
                    ScriptManager.RegisterStartupScript(this, typeof(AjaxInlineScript), this.UniqueID, strScript, true);
                }
                else
                {
                    writer.Write("<script type=\"text/javascript\">");
                    writer.Write(m_strScript);
                    base.Render(writer);
                    writer.Write("</script>");
                }
            }
        }
    }
}
