/*
 * Holds the manifest names of the embedded images and script, which the conditions control turns
 * into URLs through GetWebResourceUrl.
 */
namespace Evtaria.Web.UI.Controls.Conditions
{
  internal class WebResources
  {
    public const string RESOURCE_arrow_down_gif = "Evtaria.Web.UI.Controls.Conditions.images.arrow_down.gif";

    public const string RESOURCE_arrow_down_centered_gif = "Evtaria.Web.UI.Controls.Conditions.images.arrow_down_centered.gif";

    public const string RESOURCE_ConditionsControl_js = "Evtaria.Web.UI.Controls.Conditions.scripts.ConditionsControl.js";
  }
}
