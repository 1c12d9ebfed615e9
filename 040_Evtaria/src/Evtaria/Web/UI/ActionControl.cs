using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// An action link with an image and a text: with a navigation URL it links to that page,
    /// without one it posts back and raises Click.
    /// </summary>
    public class ActionControl : LinkButton
    {
        public string ImageUrl
        {
            get { return ViewState["ImageUrl"] as string ?? ""; }
            set { ViewState["ImageUrl"] = value; }
        }

        public string NavigationUrl
        {
            get { return ViewState["NavigationUrl"] as string ?? ""; }
            set { ViewState["NavigationUrl"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (String.IsNullOrEmpty(NavigationUrl))
            {
                base.Render(writer);
                return;
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (!String.IsNullOrEmpty(CssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            if (IsEnabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(NavigationUrl));
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            RenderContents(writer);
            writer.RenderEndTag();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!String.IsNullOrEmpty(ImageUrl))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(ImageUrl));
                writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            writer.WriteEncodedText(Text);
        }
    }
}
