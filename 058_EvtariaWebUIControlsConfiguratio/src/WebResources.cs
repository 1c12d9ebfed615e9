/*
 * Holds the full manifest names of the control's embedded scripts, stylesheet and images as
 * compile-time constants, so code can refer to each resource by field instead of by literal. Each
 * value is the root namespace followed by the folder and the file name, joined with dots, which is
 * the form the build gives an embedded resource.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// The class has only constants and default internal access, so these names can be referenced
    /// only from within this assembly.
    /// </summary>
    class WebResources
    {
        public const string RESOURCE_Nicetitle_js           = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.Nicetitle.js";
        public const string RESOURCE_DecodeXMLString_js     = "Evtaria.Web.UI.Controls.ConfigurationControl.scripts.DecodeXMLString.js";
        public const string RESSOURCE_styles_Configuration_css = "Evtaria.Web.UI.Controls.ConfigurationControl.styles.Configuration.css";

        /// <summary>
        /// A value that no longer matches the file's folder and name finds no resource when looked
        /// up.
        /// </summary>
        public const string RESSOURCE_images_save_gif =     "Evtaria.Web.UI.Controls.ConfigurationControl.images.save.gif";
        public const string RESSOURCE_images_edit_gif =     "Evtaria.Web.UI.Controls.ConfigurationControl.images.edit.gif";
        public const string RESOURCE_images_navup_gif =     "Evtaria.Web.UI.Controls.ConfigurationControl.images.navup.gif";
        public const string RESOURCE_images_navdown_gif =   "Evtaria.Web.UI.Controls.ConfigurationControl.images.navdown.gif";
        public const string RESSOURCE_images_check2_gif =   "Evtaria.Web.UI.Controls.ConfigurationControl.images.check2.gif";
        public const string RESSOURCE_images_dotred_gif =   "Evtaria.Web.UI.Controls.ConfigurationControl.images.dotred.gif";
        public const string RESSOURCE_images_warning_gif =  "Evtaria.Web.UI.Controls.ConfigurationControl.images.warning.gif";
        public const string RESSOURCE_images_lightbulb_on_gif =  "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_on.gif";
        public const string RESSOURCE_images_lightbulb_off_gif = "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_off.gif";

    }
}
