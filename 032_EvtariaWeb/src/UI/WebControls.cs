/*
 * Control helpers: ToHtml renders any control to an HTML string through a StringWriter.
 * CreateHyperLink builds a HyperLink from a URL, text and optional tooltip, target and CSS class,
 * leaving the omitted ones null.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace Evtaria.Web.UI
{
    public static class WebControls
    {
        public static string ToHtml(this Control control)
        {
            var sw = new StringWriter();
            var tw = new HtmlTextWriter(sw);
            control.RenderControl(tw);
            return sw.ToString();
        }

        public static HyperLink CreateHyperLink(string url, string text, string toolTip = null, string target = null, string cssClass = null)
        {
            return new HyperLink
            {
                Text = text,
                ToolTip = toolTip,
                CssClass = cssClass,
                NavigateUrl = url,
                Target = target
            };
        }
    }
}
