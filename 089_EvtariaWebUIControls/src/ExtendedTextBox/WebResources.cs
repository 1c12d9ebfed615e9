using System.Web;

namespace Evtaria.Web.UI.Controls.ExtendedTextBox
{
    /// <summary>
    /// Stores the names of all web resources which are used by this assembly
    /// </summary>
    internal class WebResources
    {
        /// <summary>
        /// Manifest name of the embedded script; must match the resource path in the assembly.
        /// </summary>
        public const string RESOURCE_ExtendedTextBox_js = "Evtaria.Web.UI.Controls.ExtendedTextBox.scripts.ExtendedTextBox.js";
    }
}
