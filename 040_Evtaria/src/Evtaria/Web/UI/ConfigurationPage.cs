namespace Evtaria.Web.UI {
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Evtaria.Models;
    using Evtaria.Web.UI;
    using Evtaria.Web.UI.Controls;
    using Evtaria.Web.UI.Controls.ConfigurationControl;
    using Resources;
    using Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost;

    /// <summary>
    /// generic base configuration page.
    /// handles base page events.
    /// </summary>
    public abstract class ConfigurationPage : FundamentalBasePage {
        /// <summary>
        /// constructor of <see cref="ConfigurationPage"/>
        /// </summary>
        public ConfigurationPage() { 
        }
        /// <summary>
        /// override this mehtod in order retrieve the Page_Load event
        /// </summary>
        /// <param name="sender">page wihch throw the event</param>
        /// <param name="e">generic event parameters</param>
        protected virtual void OnConfigPageLoad(object sender, EventArgs e) { 
        }
        /// <summary>
        /// override the base Page_Load used from the FundamentalBasePage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPageLoad(object sender, EventArgs e) {
            // Subclasses get the page load through OnConfigPageLoad, so this override must keep
            // forwarding or their load logic never runs.
            OnConfigPageLoad(sender, e);
        }
        /// <summary>
        /// adds a config control to the placeholder.
        /// this method has to call on all config pages.
        /// </summary>
        /// <param name="phConfiguration">place holder</param>
        /// <param name="configControl">config control to be added</param>
        protected void AddConfigControl(PlaceHolder phConfiguration, ConfigControl configControl) {
            // Controls added here must be added on every request, including postbacks, or their
            // state and events are lost.
            phConfiguration.Controls.Add(configControl);
        }
        /// <summary>
        /// displays the info message of the config control.
        /// this method has to call on all config pages.
        /// </summary>
        /// <param name="phHeader">place holder for site header control</param>
        /// <param name="configControl">config control to be added</param>
        protected void DisplayConfigMessage(PlaceHolder phHeader, ConfigControl configControl) {
            // Nothing is shown when the control has no info message, so the existing site header
            // is left untouched.
            if (configControl.InfoMessage != null) {
                // determine header message type.
                PageHeaderInfoType messageType;
                // Any message type not listed maps to None rather than failing.
                switch (configControl.InfoMessage.MessageType) {
                    case ConfigControl.CInfoMessage.EMessageType.Info:
                        messageType = PageHeaderInfoType.Info;
                        break;
                    case ConfigControl.CInfoMessage.EMessageType.Warn:
                        messageType = PageHeaderInfoType.Warning;
                        break;
                    case ConfigControl.CInfoMessage.EMessageType.Error:
                        messageType = PageHeaderInfoType.Error;
                        break;
                    default:
                        messageType = PageHeaderInfoType.None;
                        break;
                }
                string strMessage = configControl.InfoMessage.MessageText;
                // A missing text is shown as an empty header rather than passing null to the
                // encoder.
                if (strMessage == null)
                    strMessage = "";
                // The text is HTML encoded here, so callers must pass plain text and not markup.
                DisplaySiteHeader(phHeader, this.Page.Server.HtmlEncode(strMessage), messageType);
            }
        }
        /// <summary>
        /// ensures the design of a config control
        /// </summary>
        /// <param name="configControl"></param>
        protected void EnsureConfigControlDesign(ref ConfigControl configControl) {
            SetConfigControlDesign(ref configControl);
        }
        /// <summary>
        /// sets the design of a config control
        /// </summary>
        /// <param name="configControl"></param>
        public static void SetConfigControlDesign(ref ConfigControl configControl) {
            // Menu skin and additional menu ID are only defaulted when empty, so values set by the
            // page before this call are kept; all image URLs below are always overwritten.
            if (string.IsNullOrEmpty(configControl.MenuSkinID))
                configControl.MenuSkinID = SKINID_MENU_MAIN2;
            if (string.IsNullOrEmpty(configControl.AdditionalMenuID))
                configControl.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
            // Image paths are relative to a page one folder below the images folder.
            configControl.MenuImageUrlAdd = "../images/add2.png";
            configControl.MenuImageUrlRefresh = ICON_URL_REFRESH_SMALL;
            configControl.MenuImageUrlDelete = "../images/delete2.png";
            configControl.MenuImageUrlBack = "../images/nav_left_green.png";
            configControl.MenuImageUrlSave = "../images/floppy_disk.png";
            configControl.MenuImageUrlNavLeft = ICON_URL_NAV_LEFT;
            configControl.MenuImageUrlNavLeft2 = ICON_URL_NAV_LEFT2;
            configControl.MenuImageUrlNavRight = ICON_URL_NAV_RIGHT;
            configControl.MenuImageUrlNavRight2 = ICON_URL_NAV_RIGHT2;
            configControl.ImageUrlActive = "../images/check.png";
            configControl.ImageUrlInactive = "../images/navigate_cross_grey.png";
            configControl.ImageUrlOK = "../images/ok.png";
            configControl.ImageUrlSaveAs = "../images/save_as.png";
            configControl.ImageUrlWarning = "../images/sign_warning.png";
            configControl.ImageUrlError = "../images/error.png";
            configControl.ImageUrlUp = ICON_URL_NAV_UP;
            configControl.ImageUrlDown = ICON_URL_NAV_DOWN;
            configControl.ImageUrlEdit = "../images/edit.png";
            configControl.ImageUrlSaveAs = "../images/save_as.png";
            configControl.ImageUrlClose = "../images/delete.png";
            // Scripting host controls need two extra images that the base control does not have.
            if (configControl is ConfigControlScriptingHost) {
                ((configControl as ConfigControlScriptingHost)).ImageUrlEditScript = "../images/code_colored.png";
                ((configControl as ConfigControlScriptingHost)).ImageUrlView = "../images/view.png";
            }
            configControl.CssClassOtherValueWindow = "otherValueWindow";
            configControl.IncludeDescriptionHeaderTableStyleSheet = false;
        }
    }
}
