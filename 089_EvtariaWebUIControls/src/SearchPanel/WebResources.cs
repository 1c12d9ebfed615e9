/*
 * Holds resource names of the search panel's embedded script and images as constants. Two of them
 * are the same show and hide search bar image names that SearchContainer uses.
 */
namespace Evtaria.Web.UI.Controls.SearchPanel
{
    class WebResources
    {
        public const string RESOURCE_SearchScript_js = "Evtaria.Web.UI.Controls.SearchPanel.scripts.SearchScript.js";
        public const string RESOURCE_view_png = "Evtaria.Web.UI.Controls.SearchPanel.images.view.png";
        public const string RESOURCE_navigate_down_png = "Evtaria.Web.UI.Controls.SearchPanel.images.navigate_down.png";
        public const string RESOURCE_navigate_up_png = "Evtaria.Web.UI.Controls.SearchPanel.images.navigate_up.png";
        public const string RESSOURCE_IMAGE_SHOW_SEARCHBAR = "Evtaria.Web.UI.Controls.SearchPanel.images.showSearchBar.gif";
        public const string RESSOURCE_IMAGE_HIDE_SEARCHBAR = "Evtaria.Web.UI.Controls.SearchPanel.images.hideSearchBar.gif"; 
    }
}
