using System.Web;

namespace Evtaria.Web.UI.Controls.ItemSelector
{
    /// <summary>
    /// Stores the names of all web resources which are used by this assembly
    /// </summary>
    internal class WebResources
    {
        /// <summary>
        /// Manifest name of the embedded script; must match the resource path in the assembly.
        /// </summary>
        public const string RESOURCE_JScript_js = "Evtaria.Web.UI.Controls.ItemSelector.scripts.JScript.js";
    }
}
