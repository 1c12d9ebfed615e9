/*
 * Holds the manifest name of the embedded selection button script.
 */
namespace Evtaria.Web.UI.Controls.ButtonSelection
{
	class WebResources
	{
		public const string RESOURCE_ButtonSelection_js = "Evtaria.Web.UI.Controls.ButtonSelection.scripts.ButtonSelection.js";
	}
}
