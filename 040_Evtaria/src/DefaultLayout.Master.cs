/*
 * Provides the shared page frame for the portal. At init it registers the common client scripts,
 * restores the signed-in user, turns off response caching and sets up the per-user time-zone
 * handling. At pre-render it emits the menu, the footer and the time-zone label. State passes
 * through the m_user field and the DateTimeManager property: Page_Init sets both and the
 * pre-render steps read them. Server data reaches the browser mostly as startup scripts that
 * assign m_menuData or call m_footerManager, and errors in user, time-zone and menu setup are
 * logged instead of thrown.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Models;
using Evtaria.Models.PageFrame;
using Evtaria.Web;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Menu;
using EAPortal.Old_App_Code.UI.Managers;

    public partial class DefaultLayout : System.Web.UI.MasterPage
    {
        protected HtmlHead m_htmlHead;
        protected ContentPlaceHolder ContentPlaceHolder_Header;
        protected ContentPlaceHolder ContentPlaceHolder_Scripts;
        protected HtmlForm form1;
        protected ToolkitScriptManager m_ScriptManager;
        protected PlaceHolder m_phMenu;
        protected PlaceHolder m_phLogView;
        protected ContentPlaceHolder ContentPlaceHolder_Dialogs;
        protected HtmlGenericControl m_layoutContent;
        protected HyperLink m_headerLink;
        protected HtmlGenericControl m_layoutNavigation;
        protected HtmlGenericControl m_middleMenu1;
        protected HtmlGenericControl m_menuItems1;
        protected HtmlGenericControl m_scrollMenu2;
        protected HtmlGenericControl m_middleMenu2;
        protected HtmlGenericControl m_menuLevel2Back;
        protected HtmlGenericControl m_menuLevel2Items;
        protected HtmlGenericControl m_divSales;
        protected HyperLink m_linkSales;
        protected Label m_lblAboutLink;
        protected Label Label5;
        protected Label Label2;
        protected HyperLink HyperLink2;
        protected Label Label3;
        protected Label Label4;
        // HtmlContainerControl: an iframe is an HtmlIframe under .NET 4.5, an HtmlGenericControl under Mono.
        protected HtmlContainerControl m_middleContentiFrame;
        protected HtmlGenericControl m_middleContentDashboardAndActionBar;
        protected HtmlGenericControl m_panelHeader;
        protected HeaderControl m_header;
        protected HtmlGenericControl m_middleContentDashboardTiles;
        protected Image m_btnMenuBack;
        protected HtmlGenericControl m_middleContentDashboardHeader;
        protected HtmlGenericControl m_middleContentPageDescription;
        protected HtmlGenericControl m_dashboardTiles;
        /// <summary>
        /// Identity restored in Page_Init, or null when no user could be restored. IsLoggedOn,
        /// InitDateTimeManager and SetMenu all read it.
        /// </summary>
        private MMIdentity m_user;

        /// <summary>
        /// Suffix appended straight after each script base path in Page_Init, so the value from
        /// ApplicationSettings decides which script file is requested.
        /// </summary>
        public string JS
        {
            get
            {
                return ApplicationSettings.JS;
            }
        }

        public string JSnoMin
        {
            get
            {
                return ApplicationSettings.JSnoMin;
            }
        }

        public string CSS
        {
            get
            {
                return ApplicationSettings.CSS;
            }
        }

        public string CSSnoMin
        {
            get
            {
                return ApplicationSettings.CSSnoMin;
            }
        }

        public string FavIcon
        {
            get
            {
                // ImageVersion is joined to "/favicon.ico" with no separator, so whatever text it
                // holds becomes part of the URL; ApplicationPath supplies the site root.
                return Request.ApplicationPath + "/favicon.ico" + ApplicationSettings.ImageVersion;
            }
        }

        public string BaseUrl
        {
            get
            {
                return UrlManager.GetBaseUrlPath(Request.Url);
            }
        }

        protected DateTimeManager DateTimeManager { get; set; }

        /// <summary>
        /// Indicates if user is logged on or not
        /// </summary>
        public bool IsLoggedOn
        {
            get
            {
                // Reflects only what Page_Init restored, so it is false before Init runs or when
                // restoring the user threw.
                return m_user != null;
            }
        }

        /// <summary>
        /// whether the color theme is selectable or not; only for deactivation of internet explorer ( IE have many styling issues with settings a color themes)
        /// </summary>
        public bool IsColorThemeSelectable
        {
            get
            {
                return !ClientBrowser.IsIE;
            }
        }


        public bool DisplayLanguageSelection
        {
            get
            {
                try
                {
                    KeyValueCollection value = KeyValueCollectionManager.GetValue("MMEA", "LanguageSelection");
                    // Only an entry whose value is exactly "1" turns the selector on; a missing
                    // entry, "0" or "true" all give false.
                    return value != null && string.Equals(value.Value, "1");

                }
                catch (Exception exc)
                {
                    WebDiagnostics.Current.Logger.LogErrorFormat("Error retrieving language selection: {0}", WebDiagnostics.Current.Logger.FormatExceptionLogString(exc));
                    // A failed lookup hides the language selector instead of breaking the page.
                    return false;
                }
            }
        }

        public string CurrentSelectedLanguage
        {
            get
            {
                return Resources.StringTable.CURRENT_LANGUAGE;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // The scripts are added before the user is restored, so they are registered even when
            // that step fails.
            m_ScriptManager.Scripts.Add(new ScriptReference("~/scripts/common/dialogHandling" + JS));
            m_ScriptManager.Scripts.Add(new ScriptReference("~/scripts/common/sessionManagement" + JS));
            m_ScriptManager.Scripts.Add(new ScriptReference("~/scripts/pages/masterPage" + JS));

            try
            {
                // If this throws, m_user stays null, so IsLoggedOn is false and SetMenu later
                // emits a null menu.
                m_user = MMIdentity.RestoreUserContextOrLoginAsADUser(true);
                LanguageDisplayManager.SetDefaultLanguageCulture();
            }
            catch (Exception exc)
            {
                WebDiagnostics.Current.Logger.LogErrorFormat("Error initializing user: {0}", WebDiagnostics.Current.Logger.FormatExceptionLogString(exc));
            }

            // A relative URL, so it resolves against the folder of the current request.
            m_headerLink.NavigateUrl = "Default.aspx";

            // Marks the response non-cacheable, so each request builds the page for the current
            // user context rather than reusing a stored copy.
            Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            try
            {
                // InitDateTimeManager must run first because InitTimeZones reads the
                // DateTimeManager property that it assigns.
                InitDateTimeManager();
                InitTimeZones();
            }
            catch (Exception exc)
            {
                WebDiagnostics.Current.Logger.LogErrorFormat("Error initializing date time manager and timezones: {0}", WebDiagnostics.Current.Logger.FormatExceptionLogString(exc));
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs after Page_Init has set m_user and DateTimeManager, which SetMenu and
            // UpdateTimeZone depend on.
            SetMenu();
            SetFooter();
            UpdateTimeZone();
        }

        private void InitDateTimeManager()
        {
            // The user's TimeZoneChanged event is hooked only when a user exists and no display
            // time zone has been selected yet. The handler then updates the manager that is
            // created just below.
            if (string.IsNullOrEmpty(DateTimeManager.SelectedDisplayTimezoneId) && m_user != null)
            {
                m_user.TimeZoneChanged += OnTimeZoneIdentityChanged;
            }
            DateTimeManager = DateTimeManager.CreateForUser();
            DateTimeManager.TimeZoneDisplayChanged += OnTimeZoneDisplayChanged;
        }

        /// <summary>
        /// Passes a time-zone change from the identity into the display manager; it is virtual so
        /// derived layouts can extend it.
        /// </summary>
        protected virtual void OnTimeZoneIdentityChanged(object sender, TimeZoneInfo timezone)
        {
            DateTimeManager.TimeZoneDisplay = timezone;
        }

        /// <summary>
        /// Does nothing by default; derived classes can override it to react when the displayed
        /// time zone changes.
        /// </summary>
        protected virtual void OnTimeZoneDisplayChanged(object sender, TimeZoneInfo timezone)
        {
        }

        protected void UpdateTimeZone()
        {
            string key = "updateTimeZone";
            // The label is wrapped in single quotes inside the script. The leading semicolon keeps
            // this call separate from any script emitted before it.
            string script = String.Format(";m_footerManager.setTimeZoneLabel('{0}');", DateTimeManager.GetDisplayTimeZoneString(true));
            // Registration is keyed by this type and the key, so a second call in the same request
            // adds no duplicate script.
            ScriptManager.RegisterStartupScript(this, GetType(), key, script, true);
        }

        protected void InitTimeZones()
        {
            // The used time zones are serialized to JSON below and passed to the footer script as
            // a literal argument.
            var usedTimezones = DateTimeManager.GetUsedTimezones(DateTimeManager);

            if (MMIdentity.Current != null)
            {
                // The timestamp time zones are stored on the current identity only when one
                // exists; otherwise the step is skipped.
                MMIdentity.Current.TimestampTimeZones = TimeZonesDataManager.TimestampTimeZones;
            }
            string key = "initTimeZones";
            string script = String.Format(";m_footerManager.setTimeZones({0});", new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(usedTimezones));
            ScriptManager.RegisterStartupScript(this, GetType(), key, script, true);
        }

        private void SetMenu()
        {
            InfoMenu infoMenu = null;
            try
            {
                if (m_user != null)
                {
                    MenuManager manager = new MenuManager(m_user);
                    // The menu is built for the requested page, so the same user can get a
                    // different menu on each page.
                    infoMenu = manager.GetMenu(UrlManager.GetRequestedPage());
                }
            }
            catch (Exception exc)
            {
                WebDiagnostics.Current.Logger.LogErrorFormat("Error loading menu: {0}", WebDiagnostics.Current.Logger.FormatExceptionLogString(exc));
                infoMenu = null;
            }

            if (infoMenu != null)
            {
                // The menu object is serialized into a JavaScript literal that is assigned to the
                // global m_menuData.
                String menuDataScript = String.Format("var m_menuData = {0};", new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(infoMenu));
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "MenuData", menuDataScript, true);
            }
            else
            {
                // The variable is still declared, as null, when there is no user or loading
                // failed, so client code can test it without hitting an undefined name.
                String menuDataScript = "var m_menuData = null;";
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "MenuData", menuDataScript, true);
            }
        }

        private void SetFooter()
        {
            LicenseRestrictions license = LicenseRestrictions.GetLicenseRestrictions();
            // A missing license is treated the same as one with ticketing disabled. Otherwise the
            // sales block keeps the visibility set in the markup.
            if (license == null || license.IsTicketingDisabled)
            {
                m_divSales.Visible = true;
                m_linkSales.Text = Resources.StringTable.UPGRADE_FOOTER_LINK;
                m_linkSales.NavigateUrl = ApplicationSettings.UpgradeLink;
            }
        }

        public ColorThemes GetColorTheme()
        {
            // Asks ThemeManager for the theme on every call; nothing is cached here.
            return ThemeManager.GetUserColorTheme();
        }
    }
