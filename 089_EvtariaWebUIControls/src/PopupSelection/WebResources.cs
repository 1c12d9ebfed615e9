/*
 * Holds the manifest resource names of one script and two images as constants in an internal
 * class.
 */
namespace Evtaria.Web.UI.Controls.PopupSelection
{
	internal class WebResources
	{
		public const string RESOURCE_LookupPopup_js = "Evtaria.Web.UI.Controls.PopupSelection.scripts.LookupPopup.js";
		public const string RESOURCE_drop_arrow_gif = "Evtaria.Web.UI.Controls.PopupSelection.images.drop-arrow.gif";
		public const string RESOURCE_drop_arrow_disabled_gif = "Evtaria.Web.UI.Controls.PopupSelection.images.drop-arrow_disabled.gif";
	}
}
