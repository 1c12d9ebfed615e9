using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.ImageButtonEx;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// An image button with a Tag whose Click is a plain event handler, so the same handler
    /// serves it and the other buttons of a page.
    /// </summary>
    public class ImageButtonControl : ImageButtonEx
    {
        public new event EventHandler Click;

        protected override void OnClick(ImageClickEventArgs e)
        {
            base.OnClick(e);
            if (Click != null)
                Click(this, e);
        }
    }
}
