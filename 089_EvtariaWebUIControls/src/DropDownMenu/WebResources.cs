namespace Evtaria.Web.UI.Controls.DropDownMenu
{
    /// <summary>
    /// Definition of web resources
    /// </summary>
    class WebResources
    {
        /// <summary>
        /// ddmenu.js
        /// </summary>
        public const string RESOURCE_ddmenu_js = "Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js";

        /// <summary>
        /// CWCHManager.js
        /// </summary>
        public const string RESOURCE_CWCHManager_js = "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js";

        /// <summary>
        /// CContextMenu.js
        /// </summary>
        public const string RESOURCE_CContextMenu_js = "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CContextMenu.js";

        /// <summary>
        /// iconbg.gif
        /// </summary>
        public const string RESOURCE_iconbg_gif = "Evtaria.Web.UI.Controls.DropDownMenu.images.iconbg.gif";

        /// <summary>
        /// arrow-b.gif
        /// </summary>
        public const string RESOURCE_arrow_b_gif = "Evtaria.Web.UI.Controls.DropDownMenu.images.arrow-b.gif";

    }
}
