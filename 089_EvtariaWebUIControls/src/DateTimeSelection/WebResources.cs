/*
 * Manifest names of the embedded script and close image that the date control registers and links.
 */
namespace Evtaria.Web.UI.Controls.DateTimeSelection
{
    class WebResources
    {
        public const string RESOURCE_DropDownPopup_js = "Evtaria.Web.UI.Controls.DateTimeSelection.scripts.DropDownPopup.js";
        public const string RESOURCE_dialog_close_png = "Evtaria.Web.UI.Controls.DateTimeSelection.images.dialog_close.png";
    }
}
