/*
 * Provides the common request pipeline for the application's Web Forms pages. InitializeCulture
 * restores the session user context and culture. OnInit ties view state to the session and checks
 * authentication, permissions and licences, redirecting to a login or error page on failure. It
 * then sets shared table defaults and builds a DateTimeManager. Page_Load runs the derived
 * OnPageLoad and turns its exceptions into a session message plus a redirect, while Page_PreRender
 * registers drop-down menu scripts, shows a deferred header and pushes a time zone script, and
 * Page_Unload detaches events. Static helpers such as PerformWebMethodAction apply the same login
 * and permission rules to AJAX page methods and wrap every outcome in a PageMethodResult.
 */
#define DEBUG_LOG_REQUEST_URL

using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Common.ModuleSettings;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Helper;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.SearchControl;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Xml;
using Evtaria.Common.Logging;
using Resources;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Derived pages must implement OnPageLoad and may override the virtual hooks
    /// (RequiredPermissions, RequiredComponents, AuthenticationDisabled, the culture and time zone
    /// hooks) to change what OnInit enforces. Implementing IPermissionRequirementsProvider lets
    /// PerformWebMethodAction read a page's requirements from HttpContext.Current.Handler when a
    /// web method names none itself.
    /// </summary>
    public abstract class FundamentalBasePage : Page, IPermissionRequirementsProvider
    {
        #region --- Public members ---

        /// <summary>
        /// Element IDs for context menus. Being public constants, their values are compiled into
        /// every assembly that uses them, so a change only takes effect there after those
        /// assemblies are rebuilt.
        /// </summary>
        public const string ID_CONTEXTMENU_SCHEDULE_ACCOUNTS = "ContextMenuScheduleAccounts";
        public const string ID_CONTEXTMENU_SCHEDULE_MULTIPLE_ACCOUNTS = "ContextMenuScheduleMultipleAccounts";
        public const string ID_CONTEXTMENU_GROUPS = "ContextMenuFilterGroups";
        public const string ID_CONTEXTMENU_GROUPS_MESSAGING_MODULE = "ContextMenuFilterGroupsMessagingModule";
        public const string ID_CONTEXTMENU_ACTIVE_FILTERS = "ContextMenuActiveFilters";
        public const string ID_CONTEXTMENU_INACTIVE_FILTERS = "ContextMenuInactiveFilters";
        public const string ID_CONTEXTMENU_TEMPLATE_GROUPS = "ContextMenuTemplateFilterGroups";

        public const string CSS_CLASS_TABLE_ROW_HEADER = "TableHeader";
        /// <summary>
        /// Unlike the const members around them, these names are mutable static fields: an
        /// assignment at run time changes the value for every page and request in the application
        /// domain.
        /// </summary>
        public static string PROPERTY_LABEL_APPENDIX = "";
        public static string INDEXER_SEPERATOR = "_";

        public static string CSS_CLASS_TAB_CONTROL = "TabTable_Evtaria";
        public static string CSS_CLASS_TEXTBOX = "textbox";
        public static string CSS_CLASS_LABEL_PROPERTY = "PropertyLabel";
        public static string CSS_CLASS_TABLE_OVERVIEW = "OverviewTable";
        public static string CSS_CLASS_TABLE_GLOBAL = "GlobalTable";
        public static string CSS_CLASS_TABLE_SECONDARY_EDIT = "SecondaryTableEdit";
        public static string CSS_CLASS_TABLE_SECONDARY_VIEW = "SecondaryTableView";
        public static string CSS_CLASS_TABLE_SECONDARY_VIEW_DYN = "SecondaryTableViewDynamically";
        public static string CSS_CLASS_TABLE_SECONDARY_EDIT_DYN = "SecondaryTableEditDynamically";
        public static string CSS_CLASS_TABLE_SECONDARY_DEFAULT = "SecondaryTableAD";

        public static string CSS_CLASS_EMPTYTABLE_INFO_HEADER = "EmptyTableInHeaderInfo";
        public static string CSS_CLASS_EMPTYTABLE = "EmptyTable";
        public static string CSS_CLASS_EMPTYTABLE2 = "EmptyTable2";
        public static string CSS_CLASS_ALERTS_OFF = "AlertsForbidden";
        public static string CSS_CLASS_ALERTS_OFF2 = "AlertsForbidden2";
        public static string CSS_CLASS_DIV_IMAGE = "DivImageTextMiddleCellImg";
        public static string CSS_CLASS_DIV_TEXT = "DivImageTextMiddleCellTxt";

        /// <summary>
        /// CSS_ID_ADDITIONAL_MENU is what OnInit sets as the default additional-menu ID of MMTable
        /// and CSearchControl, and what HandleError gives to its navigation table.
        /// </summary>
        public static string CSS_ID_ADDITIONAL_MENU = "menuMessagebox";
        public static string CSS_ID_ADDITIONAL_MENU2 = "menuMessagebox2";
        public static string CSS_ID_ADDITIONAL_MENU3 = "menuMessagebox3";
        public static string CSS_CLASS_TABLE_TITLE_ONLY_TITLE = "TitleTableOnlyTitle";
        
        /// <summary>
        /// SESSION_KEY_SECURITY_CONTEXT is the key this class acts on: ValidateAuthentication
        /// treats its absence as a session with no bound security context, and
        /// RemoveUserFromSession deletes it.
        /// </summary>
        public const string SESSION_KEY_AD_DOMAIN = "ADDomain";
        public const string SESSION_KEY_AD_INDEXES = "ADIndexes";
        public const string SESSION_KEY_AD_GROUPS_CN = "ADGroupsCN";
        public const string SESSION_KEY_AD_GROUPS_DN = "ADGroupsDN";
        public const string SESSION_KEY_LASTPAGE_URL = "LastPageUrl";
        public const string SESSION_KEY_SECURITY_CONTEXT = "SESSION_KEY_SECURITY_CONTEXT";
        public const string SESSION_PROFILES = "SESSION_PROFILES";
        public const string SESSION_KEY_AD_ITEMS = "SESSION_KEY_AD_ITEMS";
        public const string SESSION_KEY_TEMPLATES_UPLOADED = "SESSION_KEY_TEMPLATES_UPLOADED";

        public const string COOKIE_CONFIG_AD = "COOKIE_CONFIG_AD";

        /// <summary>
        /// The edit icon uses an application-root path (~/) that server controls resolve; the ../
        /// paths resolve against the requesting page's URL, so from a page in a folder directly
        /// below the site root they point at the site's images folder.
        /// </summary>
        public const string ICON_URL_EDIT_SMALL = "~/images/edit.png";
        public const string ICON_URL_REFRESH_SMALL = "../images/refresh.png";
        public const string ICON_URL_NAV_LEFT = "../images/nav_left_blue.png";
        public const string ICON_URL_NAV_LEFT2 = "../images/nav_undo_blue.png";
        public const string ICON_URL_NAV_RIGHT = "../images/nav_right_blue.png";
        public const string ICON_URL_NAV_RIGHT2 = "../images/nav_redo_blue.png";
        public const string ICON_URL_NAV_DOWN = "../images/nav_down_blue.png";
        public const string ICON_URL_NAV_UP = "../images/../images/nav_up_blue.png";

        public const string IMAGE_URL_ESCALATION_CHAIN = "../images/users_into.png";
        public const string IMAGE_URL_GROUP = "../images/users3.png";
        public const string IMAGE_URL_TEAM = "../images/users_16.png";

        public const string ACCOUNT_SELECTION_CONTROL = "AccountsManagement";
        public const string MEDIACHAIN_MANAGEMENT_CONTROL = "MediaChainManagement";

        public const string DOWNLOAD_FOLDER = "Download";

        public static string SKINID_MENU_MAIN = "menuMasterMain";
        public static string SKINID_MENU_MAIN2 = "menuMasterMain2";
        public static string SKINID_MENU_MAIN3 = "menuMasterMain3";

        public static string SKINID_TAB_CONTROL = "evtariaTabControl";
        public static string SKINID_ITEMSELECTION_CONTROL = "itemSelector";
        public static string SKINID_ITEMSELECTION_CONTROL_OK = "itemSelectorOK";
        public static string SKINID_SEARCH_CONTROL = "searchControl";
        public static string SKINID_ITEMSELECTION_CONTROL_MESSENGER = "itemSelectorMessenger";
        public static string SKINID_SCHEDULE_CONTROL = "scheduleControl";
        public static string SKINID_CALENDAR = "webControlCalendar";
        public static string SKINID_POPUPSELECTION_CONTROL = "PopupSelectionControl";

        /// <summary>
        /// Status values written to PageMethodResult.Status by LogJsMessage and
        /// PerformWebMethodAction; PerformWebMethodAction puts PAGE_METHOD_RESULT_UNAUTHENTICATED
        /// in Result when it refuses a call.
        /// </summary>
        public const string PAGE_METHOD_STATUS_OK = "OK";
        public const string PAGE_METHOD_STATUS_ERROR = "ERROR";
        /// <summary>
        /// The switch in LogJsMessage matches these level names exactly, letter case included.
        /// </summary>
        public const string JS_LOGGING_LEVEL_DEBUG = "DEBUG";
        public const string JS_LOGGING_LEVEL_INFO = "INFO";
        public const string JS_LOGGING_LEVEL_WARN = "WARN";
        public const string JS_LOGGING_LEVEL_ERROR = "ERROR";
        public const string PAGE_METHOD_RESULT_UNAUTHENTICATED = "UNAUTHENTICATED";
        public const string PAGE_METHOD_RESULT_FORBIDDEN = "FORBIDDEN";

        /// <summary>
        /// Work handed to PerformWebMethodAction. A returned PageMethodResult is passed through
        /// unchanged; any other value, null included, becomes the Result of an OK response.
        /// </summary>
        public delegate object WebMethodAction();

        /// <summary>
        /// Target controls as defined in Resources/util/JavaScript/account_mgmt.js.
        /// </summary>
        public enum TargetControl
        {
            /* Do not reorder or remove items. Dependencies in Resources project.*/
            NoControl,
            /// <summary>
            /// Values are implicit, so position alone fixes each number: NoControl is 0,
            /// FilterControl 1, and so on up to RoutesManagement at 10.
            /// </summary>
            FilterControl,
            ConfigControl,
            MediaChainManagement,
            SingleTicketMessage,
            ScheduleControl,
            StartEndCalendarControl,
            AccountsManagement,
            DefaultMediaChainManagement,
            AboutDialog,
            RoutesManagement
        }

        #endregion

        #region --- Data members ---

        /// <summary>
        /// Session key for a display time zone ID chosen in this session; when set,
        /// InitDateTimeManager prefers it over the identity's own time zone.
        /// </summary>
        private const string SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID = "Base.SelectedDisplayTimezoneId";
        /// <summary>
        /// HttpContext.Items key under which MenuControls keeps its per-request list.
        /// </summary>
        private const string MENU_CONTROLS = "MENU_CONTROLS";

        /// <summary>
        /// Cache behind the MMIdentity property; it is filled only when the current principal is an
        /// MMPrincipal.
        /// </summary>
        private MMIdentity m_mmIdentity;

        /// <summary>
        /// Header stored by SetSiteHeader and shown by DisplayPresetSiteHeader during PreRender; a
        /// null m_strText means no header is pending.
        /// </summary>
        private PlaceHolder m_phHeader;
        private string m_strText;
        private PageHeaderInfoType m_textType;
        private string m_strTitle;

        #endregion

        #region --- Protected data members ---

        /// <summary>
        /// Page loading method, called at the end of the Page_Load method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected abstract void OnPageLoad(object sender, EventArgs e);

        /// <summary>
        /// Set by InitDateTimeManager during OnInit, or lazily by UpdateTimeZoneInfo if it is still
        /// null at PreRender.
        /// </summary>
        protected internal DateTimeManager DateTimeManager { get; set; }

        /// <summary>
        /// Static but backed by the session of HttpContext.Current, so it needs a request with
        /// session state, and its value is shared by every page of that session.
        /// </summary>
        protected static string SelectedDisplayTimezoneId
        {
            get { return HttpContext.Current.Session[SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID] as string; }
            set { HttpContext.Current.Session[SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID] = value; }
        }

        /// <summary>
        /// Picks the display zone by precedence: a session-selected ID first, then the identity's
        /// TimeZone, then DateTimeManager.DEFAULT_TIMEZONE_DISPLAY. The page subscribes to the
        /// identity's TimeZoneChanged only when no session ID is set. Later identity changes then
        /// reach the manager through OnTimeZoneIdentityChanged, and a session-selected zone is
        /// never replaced that way.
        /// </summary>
        public virtual void InitDateTimeManager()
        {
            var timezoneDisplay = DateTimeManager.DEFAULT_TIMEZONE_DISPLAY;
            if (!string.IsNullOrEmpty(SelectedDisplayTimezoneId))
            {
                // FindSystemTimeZoneById throws TimeZoneNotFoundException for an ID the system
                // does not know; during OnInit that is wrapped as an internal error and ends on
                // the error page.
                timezoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(SelectedDisplayTimezoneId);
            }
            else if (this.MMIdentity != null)
            {
                this.MMIdentity.TimeZoneChanged += this.OnTimeZoneIdentityChanged;
                if (this.MMIdentity.TimeZone != null)
                {
                    timezoneDisplay = this.MMIdentity.TimeZone;
                }
            }

            this.DateTimeManager = DateTimeManager.Create(timezoneDisplay);

            // The handler is attached after Create, so anything raised while the manager is being
            // created does not reach OnTimeZoneDisplayChanged.
            this.DateTimeManager.TimeZoneDisplayChanged += this.OnTimeZoneDisplayChanged;
        }

        /// <summary>
        /// Forwards an identity-level zone change to the manager. It is attached only when
        /// InitDateTimeManager found no session-selected zone.
        /// </summary>
        protected virtual void OnTimeZoneIdentityChanged(object sender, TimeZoneInfo timezone)
        {
            this.DateTimeManager.TimeZoneDisplay = timezone;
        }

        /// <summary>
        /// Detaches both handlers that InitDateTimeManager may have attached, so the identity's and
        /// the manager's event lists stop referencing this page after unload. Reading MMIdentity
        /// here goes through the property, which restores the user context from session if no
        /// identity was cached.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (this.DateTimeManager != null)
            {
                this.DateTimeManager.TimeZoneDisplayChanged -= this.OnTimeZoneDisplayChanged;
            }
            if (this.MMIdentity != null)
            {
                this.MMIdentity.TimeZoneChanged -= this.OnTimeZoneIdentityChanged;
            }
        }

        /// <summary>
        /// Runs CleanUp at unload, the last stage of the page life cycle. An override of CleanUp
        /// needs to call the base version, or the handlers stay attached.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Empty hook raised through the manager's TimeZoneDisplayChanged event; derived pages may
        /// override it to react to a new display zone.
        /// </summary>
        protected virtual void OnTimeZoneDisplayChanged(object sender, TimeZoneInfo timezone)
        {
        }


        protected virtual void UpdateTimeZoneInfo()
        {
            UpdateTimeZoneInfo(false);
        }

        /// <summary>
        /// Registers a startup script that sets the time zone label on the parent window's
        /// m_footerManager, if that object exists. bReadOnly becomes the JavaScript literal true or
        /// false through ToString().ToLower(). Because the key updateTimeZone is fixed, ASP.NET
        /// ignores a second registration with the same type and key in one request, so only the
        /// first call per request has an effect.
        /// </summary>
        protected virtual void UpdateTimeZoneInfo(bool bReadOnly)
        {
            if (DateTimeManager == null)
            {
                InitDateTimeManager();
            }

            string key = "updateTimeZone";
            string script = string.Format(";if (window.parent.m_footerManager) window.parent.m_footerManager.setTimeZoneLabel('{0}', {1});", DateTimeManager.GetDisplayTimeZoneString(true), bReadOnly.ToString().ToLower());
            // With a ScriptManager on the page, registration goes through it so the script also
            // runs after partial-page updates; otherwise the plain ClientScript manager is used.
            if (ScriptManager.GetCurrent(this) != null)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), key, script, true);
            }
            else
            {
                ClientScript.RegisterStartupScript(this.GetType(), key, script, true);
            }
        }
        #endregion

        #region --- Properties ---

        #region StyleSheet and JavaScript links

        /// <summary>
        /// These read through to ApplicationSettings on every access; the page keeps no copy.
        /// </summary>
        public string JS { get { return ApplicationSettings.JS; } }

        public string JSnoMin { get { return ApplicationSettings.JSnoMin; } }

        public string CSS { get { return ApplicationSettings.CSS; } }

        public string CSSnoMin { get { return ApplicationSettings.CSSnoMin; } }
        #endregion

        /// <summary>
        /// Restores the user context from session, takes the identity of the current MMPrincipal
        /// and caches it for the rest of the request. When the user is not an MMPrincipal, a fresh
        /// MMIdentity is returned without caching. Every later access then repeats the session
        /// restore and the principal lookup.
        /// </summary>
        public MMIdentity MMIdentity
        {
            get
            {
                if (m_mmIdentity == null)
                {
                    MMIdentity.RestoreUserContextFromSession(true);
                    var principal = HttpContext.Current.User as MMPrincipal;
                    if (principal != null)
                    {
                        m_mmIdentity = principal.MMIdentity;
                    }
                    else
                    {
                        return new MMIdentity();
                    }
                }

                return m_mmIdentity;
            }
        }

        /// <summary>
        /// Gets or sets the headline for a page.
        /// </summary>
        public virtual string HeadLine { get; set; }

        public virtual bool HideDefaultHeadline
        {
            get { return false; }
        }

        public virtual bool DocumentEdgeModeEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Overriding this to true makes OnInit skip ValidateAuthentication and the permission
        /// check; the licence check in ValidateLicense still runs.
        /// </summary>
        protected virtual bool AuthenticationDisabled
        {
            get { return false; }
        }

        /// <summary>
        /// Uses the logger of the current WebDiagnostics context when there is one. Otherwise each
        /// access creates a new CTraceLogger, so nothing is kept between two calls.
        /// </summary>
        public static CTraceLogger Logger
        {
            get
            {
                if (WebDiagnostics.Current != null)
                {
                    return WebDiagnostics.Current.Logger;
                }
                return new CTraceLogger();
            }
        }

        /// <summary>
        /// Hides Page.User with an MMPrincipal view that is never null. A missing user or a
        /// principal of another type yields a principal wrapping a new MMIdentity, so callers such
        /// as RedirectForInsufficientPermissions can read AuthType without null checks.
        /// </summary>
        protected MMPrincipal User
        {
            get
            {
                var principal = base.User as MMPrincipal;
                return principal ?? new MMPrincipal(new MMIdentity());
            }
        }

        public ModuleSettings ModuleSettings
        {
            get { return m_moduleSettings; }
            set { m_moduleSettings = value; }
        }

        #endregion

        #region --- Protected properties ---

        /// <summary>
        /// Per-request list kept in HttpContext.Items and created on first access. It starts empty
        /// for every request, and any code running in that request can add menus to it.
        /// Page_PreRender registers the scripts of these menus after those of the menus found in
        /// the control tree.
        /// </summary>
        public static List<DDMenuControl> MenuControls
        {
            get
            {
                List<DDMenuControl> menuControls;

                HttpContext context = HttpContext.Current;
                if (context.Items.Contains(MENU_CONTROLS))
                {
                    menuControls = context.Items[MENU_CONTROLS] as List<DDMenuControl>;
                }
                else
                {
                    menuControls = new List<DDMenuControl>();
                    context.Items.Add(MENU_CONTROLS, menuControls);
                }

                return menuControls;
            }
        }

        public virtual bool IsPublicAccess
        {
            get { return !this.MMIdentity.IsAuthenticated; }
        }

        #endregion

        #region --- Protected data members - ID, URL or PATH ---

        /// <summary>
        /// Backing field of ModuleSettings; it stays null until a page or caller assigns it.
        /// </summary>
        protected ModuleSettings m_moduleSettings = null;

        #endregion

        #region --- Constructors/Destructors ---
        #endregion

        #region --- Initialization ---

        protected virtual bool IsRequestAuthorized
        {
            get
            {
                return true;
            }
        }

        protected virtual void OnCultureInitialized()
        {
        }

        /// <summary>
        /// ASP.NET calls InitializeCulture before PreInit and OnInit, so this is the first place
        /// the session user context is restored. The default language culture is set before the
        /// InitCulture and OnCultureInitialized hooks run, so overrides can replace it, and
        /// base.InitializeCulture runs last.
        /// </summary>
        protected override void InitializeCulture()
        {
            MMIdentity.RestoreUserContextFromSession(true);
            LanguageDisplayManager.SetDefaultLanguageCulture();
            this.InitCulture();
            this.OnCultureInitialized();
            base.InitializeCulture();
        }

        protected virtual void InitCulture()
        {
            WebDiagnostics.Current.DebugLogRequestUri(this, "InitCulture", Request);
        }

        protected virtual void Page_Init(object sender, EventArgs e)
        {
            // Don't remove this function
            // Create a child class and use this function without base.Page_Init();
        }

        /// <summary>
        /// Runs the page's checks before base.OnInit raises the Init event, so Init handlers such
        /// as Page_Init only run for requests that passed. The order is: bind view state to the
        /// session, check authentication and then permissions (unless AuthenticationDisabled),
        /// check licences, set the MMTable and CSearchControl defaults, create the DateTimeManager.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session != null)
            {
                // Setting ViewStateUserKey to the session ID binds view state to this session, so
                // view state posted from a different session fails validation.
                ViewStateUserKey = Session.SessionID;
            }
            try
            {
                try
                {
                    WebDiagnostics.Current.DebugLogRequestUri(this, "OnInit", Request);
                    if (!AuthenticationDisabled)
                    {
                        // Because the check short-circuits, permissions are only checked once
                        // authentication succeeds; a failure of either leads to
                        // RedirectForInsufficientPermissions.
                        if (!ValidateAuthentication() || !ValidatePermissions(this.RequiredPermissions))
                        {
                            RedirectForInsufficientPermissions();
                        }
                    }

                    ValidateLicense();

                    // These are static members, so every request sets them again for the whole
                    // application domain.
                    MMTable.DefaultAdditionalMenuID = CSS_ID_ADDITIONAL_MENU;
                    MMTable.OldXspStyle = false;
                    CSearchControl.DefaultAdditionalMenuID = CSS_ID_ADDITIONAL_MENU;
                    this.InitDateTimeManager();

                    base.OnInit(e);
                }
                catch (ThreadAbortException)
                {
                    // ignore 
                }
                catch (Exception ex)
                {
                    // Anything other than a thread abort is wrapped as an internal WebUIException,
                    // so the outer handler treats it like a WebUIException thrown by the checks. A
                    // ThreadAbortException, as raised when a request is ended mid-way, is let go
                    // by the empty catch above and is not reported.
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (WebUIException wuiExc)
            {
                // Outer handler: logs the error, stores the internal-error text in the session for
                // the next page's header and redirects to the error page.
                Logger.LogErrorFormat("Unexpected error while intitializing page. Exception: {0}", Logger.FormatExceptionLogString(wuiExc));

                SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_INTERNAL_ERROR, PageHeaderInfoType.Error);
                UrlManager.RedirectToErrorPage();
            }
        }

        /// <summary>
        /// Runs the derived OnPageLoad and turns its failures into redirects. The inner
        /// WebUIException clause rethrows so that the general Exception clause after it does not
        /// wrap the exception again; both paths reach the outer handler.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    OnPageLoad(sender, e);
                }
                catch (SecurityException)
                {
                    // On a security failure, Active Directory users keep their session and only
                    // get a message. All other users are signed out of forms authentication and
                    // lose the session's security context before the message is saved.
                    if (User.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory)
                    {
                        SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD, PageHeaderInfoType.Error);
                    }
                    else
                    {
                        FormsAuthentication.SignOut();
                        RemoveUserFromSession();
                        SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM, PageHeaderInfoType.Error);
                    }

                    // For Blank.aspx requests, a client script built by WebIOHelper that calls
                    // CloseEverythingAndRedirectToPage with Login.aspx is registered instead of a
                    // server redirect. The script's own hash code serves as its registration key.
                    if (HttpContext.Current.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
                    {
                        string str = WebIOHelper.GetInstance().GetCompiledRequestUrl("CloseEverythingAndRedirectToPage", new object[] { new RequestParam[0] }, "Login.aspx", false);
                        Page.ClientScript.RegisterStartupScript(str.GetType(), str.GetHashCode().ToString(), str, true);
                    }
                    else
                    {
                        UrlManager.RedirectToLoginPage();
                    }
                }
                catch (WebUIException wuiExc)
                {
                    throw wuiExc;
                }
                catch (ThreadAbortException)
                {
                    // ignore 
                }
                catch (Exception ex)
                {
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (WebUIException wuiExc)
            {
                // The user next sees the WebUIException's message. Blank.aspx requests get a
                // script that leads to Default.aspx; all other requests go to the error page.
                Logger.LogErrorFormat("Unexpected error while intitializing page. Exception: {0}", Logger.FormatExceptionLogString(wuiExc));

                SaveMessageInSession(wuiExc.Message, PageHeaderInfoType.Error);
                if (HttpContext.Current.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
                {
                    string redirectUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("CloseEverythingAndRedirectToPage", new object[] { new RequestParam[0] }, "Default.aspx", false);
                    Page.ClientScript.RegisterStartupScript(redirectUrl.GetType(), redirectUrl.GetHashCode().ToString(), redirectUrl, true);
                }
                else
                {
                    UrlManager.RedirectToErrorPage();
                }
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }

        /// <summary>
        /// For a request to /Admin/Users.aspx?id=5 this returns users.aspx, since AbsolutePath has
        /// no query string and only the file name is kept.
        /// </summary>
        protected virtual string GetCurrentSecurityPageURL()
        {
            var filename = Path.GetFileName(Request.Url.AbsolutePath);
            return filename.ToLower();
        }

        /// <summary>
        /// Names of the components the page needs a licence for; null or an empty list means
        /// ValidateLicense checks nothing.
        /// </summary>
        protected virtual List<string> RequiredComponents
        {
            get { return null; }
        }

        /// <summary>
        /// Asks ComponentManagerProxy about each non-empty component name; the first unlicensed one
        /// triggers RedirectForInsufficientLicense. Null or empty names in the list are skipped.
        /// </summary>
        protected void ValidateLicense()
        {
            if (this.RequiredComponents == null || this.RequiredComponents.Count == 0)
            {
                return;
            }
            foreach (var component in this.RequiredComponents)
            {
                if (!string.IsNullOrEmpty(component) && !ComponentManagerProxy.Instance.IsComponentLicensed(component))
                {
                    RedirectForInsufficientLicense();
                }
            }
        }

        /// <summary>
        /// Stores the not-licensed message in the session for the error page's header, then
        /// redirects there.
        /// </summary>
        protected void RedirectForInsufficientLicense()
        {
            SaveMessageInSession(UserMessages.HEADER_TEXT_ERROR_COMPONENT_NOT_LICENSED, PageHeaderInfoType.Error);
            UrlManager.RedirectToErrorPage();
        }

        /// <summary>
        /// Redirects to the login page after saving the current URL as a return URL.
        /// </summary>
        /// <remarks>
        /// Uses <see cref="UrlManager.CreateReturnableLoginUrl"/> to create the login URL
        /// and appends a <c>noperm=1</c> query if the user is authenticated.
        /// </remarks>
        protected virtual void RedirectForInsufficientPermissions()
        {
            // bAuth decides both the message and the target. An authenticated Active Directory
            // user keeps the session, gets the AD message and is sent to the login page with
            // ?noperm=1. An unauthenticated forms user is signed out with no message and sent to
            // the returnable login URL, or to the plain login page if no such URL could be built.
            var bAuth = MMIdentity.IsUserAuthenticated(this.User);

            // Only users who are not AD users are signed out and lose the session security
            // context; AD users stay signed in.
            if (this.User.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory)
            {
                if (bAuth)
                {
                    SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD, PageHeaderInfoType.Error);
                }
            }
            else
            {
                FormsAuthentication.SignOut();
                RemoveUserFromSession();

                if (bAuth)
                {
                    SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM, PageHeaderInfoType.Error);
                }
            }
            string loginUrl = UrlManager.CreateReturnableLoginUrl(Request);
            if (!bAuth && !string.IsNullOrEmpty(loginUrl))
            {
                UrlManager.Redirect(loginUrl);
            }
            else if (bAuth)
            {
                UrlManager.RedirectToLoginPage("?noperm=1");
            }
            else
            {
                UrlManager.RedirectToLoginPage();
            }
        }

        /// <summary>
        /// Returns true at once for an authenticated MMPrincipal restored from session. Otherwise
        /// it asks the membership provider to validate. On success the user context is restored
        /// again so the principal reflects what the session now holds; on failure the request is
        /// redirected to a login page and false is returned.
        /// </summary>
        protected bool ValidateAuthentication()
        {
            MMIdentity.RestoreUserContextFromSession(true);
            if (!(base.User is MMPrincipal) || !base.User.Identity.IsAuthenticated)
            {
                // Read before validation, so that the redirect further down can tell a session
                // that gained its security context in this request from one that already had it.
                bool bSendWebInterfaceCommand = (HttpContext.Current.Session[SESSION_KEY_SECURITY_CONTEXT] == null);
                if (bSendWebInterfaceCommand)
                {
                    // The profile update command goes out only while the session has no security
                    // context, so it is not sent again once a context is bound.
                    SendCALCheckCommandToKernel();
                }

                if (!Membership.ValidateUser("", ""))
                {
                    if (HttpContext.Current.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
                    {
                        // Blank.aspx requests go to the login page with Action=CloseIfPopUp. Other
                        // pages get a returnable login URL; when that URL is null no redirect is
                        // made and only false is returned.
                        UrlManager.Redirect("Login.aspx?Action=CloseIfPopUp");
                    }
                    else
                    {
                        // The user is not anonymous but does not possess a security context
                        // bound to the current session.
                        var url = UrlManager.CreateReturnableLoginUrl(Request);
                        if ( url != null)
                            UrlManager.Redirect( url );
                    }
                    return false;
                }
                else
                {
                    MMIdentity.RestoreUserContextFromSession(true);
                    PublicDNSManager.AfterSSOLogin();

                    // The returnable redirect happens only when the security context first
                    // appeared in this request and the current URL is a content page; Default.aspx
                    // is passed to CreateReturnableUrl together with the request.
                    if (bSendWebInterfaceCommand
                        && HttpContext.Current.Session[SESSION_KEY_SECURITY_CONTEXT] != null
                        && UrlManager.IsContentPage(HttpContext.Current.Request.Url.ToString()))
                    {
                        UrlManager.Redirect(UrlManager.CreateReturnableUrl(HttpContext.Current.Request, "Default.aspx"));
                    }

                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Once this key is gone, ValidateAuthentication treats the session as having no security
        /// context, which also lets it send the profile update command again.
        /// </summary>
        protected void RemoveUserFromSession()
        {
            Session.Remove(SESSION_KEY_SECURITY_CONTEXT);
        }

        /// <summary>
        /// GET page method for client script: restores the context from session and reports whether
        /// the current user is an authenticated MMPrincipal. Session state is enabled so the
        /// restore has a session to read.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public static bool RefreshLogin()
        {
            MMIdentity.RestoreUserContextFromSession(true);
            if (!(HttpContext.Current.User is MMPrincipal) || !HttpContext.Current.User.Identity.IsAuthenticated)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the LOGIN_LOCKED session flag to true; when there is no HttpContext it returns
        /// without doing anything.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public static void SetSessionLocked()
        {
            if (HttpContext.Current == null)
            {
                return;
            }
            HttpContext.Current.Session["LOGIN_LOCKED"] = true;
        }

        /// <summary>
        /// Builds an UpdateProfilesByLicense command message from /WebInterface to /Internal
        /// Profile Manager/ and sends it through a ConfigManager initialised with mmserver-cfg. If
        /// Init fails, the method returns without sending and without any sign to the caller.
        /// </summary>
        protected void SendCALCheckCommandToKernel()
        {
            string strTag = "UpdateProfilesByLicense";
            string xpath = string.Format("mm_message/mm_command/param[@name=\"{0}\"]/value", strTag);
            string destination = "/Internal Profile Manager/";
            string source = "/WebInterface";
            CXMLMessage msg = CXMLMessage.CreateCommandMessage(0, source, destination, strTag);// Command: "UpdateProfilesByLicense"

            ConfigManager configMgr = new ConfigManager();
            if (!configMgr.Init("mmserver-cfg", false))
            {
                return;
            }
            configMgr.SendMessage(msg);
        }

        protected virtual void HandleGeneralDBError(PlaceHolder phErrorMsg)
        {
            HandleGeneralDBError(phErrorMsg, MMTable.TableControls.NoControls);
        }

        /// <summary>
        /// Shows the message of a generic database WebUIException, not the details of the actual
        /// error, through HandleError.
        /// </summary>
        protected virtual void HandleGeneralDBError(PlaceHolder phErrorMsg, MMTable.TableControls navigateButtons)
        {
            HandleError(phErrorMsg, new WebUIException(WebUIException.MMErrors.DatabaseGeneric).Message, navigateButtons);
        }

        protected virtual void HandleError(PlaceHolder phErrorMsg, string strErrorMessage)
        {
            HandleError(phErrorMsg, strErrorMessage, MMTable.TableControls.NoControls);
        }

        /// <summary>
        /// Shows strErrorMessage as an error header in the placeholder. When navigation controls
        /// are requested, it appends an MMTable that carries only those controls, with PageIndex
        /// -1, no description header stylesheet and the standard additional-menu ID.
        /// </summary>
        protected virtual void HandleError(PlaceHolder phErrorMsg, string strErrorMessage, MMTable.TableControls navigateButtons)
        {
            DisplaySiteHeader(phErrorMsg, strErrorMessage, PageHeaderInfoType.Error);

            if (navigateButtons != MMTable.TableControls.NoControls)
            {
                MMTable tbl = new MMTable(this, false);
                tbl.IncludeDescriptionHeaderStyleSheet = false;
                tbl.PageIndex = -1;
                tbl.MenuAdditionalControls.CssID = CSS_ID_ADDITIONAL_MENU;
                tbl.TableControlsToAppend = navigateButtons;
                phErrorMsg.Controls.Add(tbl);
            }
        }
        #endregion

        #region --- Data conversion ---

        protected string HeaderTitle { get; set; }

        public string SetNameHeader(string strText, string strName)
        {
            // A non-empty strName is added in brackets. For example, with strText "Edit" and
            // strName "Alpha", the result is "Edit (Alpha)".
            return !string.IsNullOrEmpty(strName) ?
                strText + " (" + strName + ")" : strText;
        }

        /// <summary>
        /// Builds the same text as SetNameHeader but HTML-encodes it as a whole, so the name A&lt;B
        /// yields Edit (A&amp;lt;B) and shows literally in a table header.
        /// </summary>
        public string SetNameInTableHeader(string strText, string strName)
        {
            return !string.IsNullOrEmpty(strName) ?
                HttpUtility.HtmlEncode(strText + " (" + strName + ")") : HttpUtility.HtmlEncode(strText);
        }

        /// <summary>
        /// Registers the menu's script only on postbacks of pages that have a ScriptManager, and
        /// only when the menu has a script to register; on a first load nothing is registered here.
        /// strID is the registration key, so it must differ for each menu within a request.
        /// </summary>
        public void RegisterMenuControlScript(DDMenuControl menuControl, string strID)
        {
            // register script
            if (IsPostBack
                && !string.IsNullOrEmpty(menuControl.ScriptsForRegistration)
                && ScriptManager.GetCurrent(this) != null)
            {
                ScriptManager.RegisterStartupScript(this, typeof(DDMenuControl), strID, menuControl.ScriptsForRegistration, true);
            }
        }

        /// <summary>
        /// Returns a new image each call: a check mark with the active tooltip, or a grey cross
        /// with the inactive one.
        /// </summary>
        public Image GetActivityImage(bool bActive)
        {
            Image img = new Image();
            if (bActive)
            {
                img.ToolTip = StringTable.OBJECT_ACTIVE;
                img.ImageUrl = "../images/check.png";
            }
            else
            {
                img.ToolTip = StringTable.OBJECT_NOT_ACTIVE;
                img.ImageUrl = "../images/navigate_cross_grey.png";
            }

            return img;
        }

        /// <summary>
        /// Picks the ok icon when the status contains ok in any letter case or the literal (1), as
        /// in OK or Running (1); any other text, such as Failed, gets the error icon. The whole
        /// status text becomes the tooltip.
        /// </summary>
        public Image GetStatusImage(string strStatus)
        {
            Image img = new Image();
            if (strStatus.ToLower().Contains("ok") || strStatus.Contains("(1)"))
            {
                img.ImageUrl = "~/images/ok.png";
            }
            else
            {
                img.ImageUrl = "~/images/error.png";
            }

            img.ToolTip = strStatus;

            return img;
        }

        /// <summary>
        /// Panels with the shared CSS classes for image and text cells; the overloads that take a
        /// control add it through the collection initializer, which calls Controls.Add.
        /// </summary>
        public static Panel GetDivImage()
        {
            return new Panel() { CssClass = CSS_CLASS_DIV_IMAGE };
        }

        public static Panel GetDivImage(Control controlToAdd)
        {
            return new Panel() { CssClass = CSS_CLASS_DIV_IMAGE, Controls = { controlToAdd } };
        }

        public static Panel GetDivText()
        {
            return new Panel() { CssClass = CSS_CLASS_DIV_TEXT };
        }

        public static Panel GetDivText(Control controlToAdd)
        {
            return new Panel() { CssClass = CSS_CLASS_DIV_TEXT, Controls = { controlToAdd } };
        }
        #endregion

        #region ---  Protected data conversion methods - Commonly used functions ---

        /// <summary>
        /// Uses the non-skin2 variant: EmptyTable2, Check2 and SKINID_MENU_MAIN.
        /// </summary>
        protected void EnsureMMTableDesign(MMTable table)
        {
            EnsureMMTableDesign(table, false);
        }

        /// <summary>
        /// Sets the standard icons, then picks the empty-cell class, select-all class and menu skin
        /// by bSkin2. ApplyStyleSheetSkin has to come after SkinID is set, because it applies the
        /// stylesheet theme skin matching that ID. Tables without an additional-controls menu skip
        /// both steps.
        /// </summary>
        protected void EnsureMMTableDesign(MMTable table, bool bSkin2)
        {
            table.ImageUrlAdd = "../images/add2.png";
            table.ImageUrlRefresh = ICON_URL_REFRESH_SMALL;
            table.ImageUrlDelete = "../images/delete2.png";
            table.ImageUrlBack = "../images/nav_left_green.png";
            table.ImageUrlSave = "../images/floppy_disk.png";
            table.ImageUrlNavLeft = ICON_URL_NAV_LEFT;
            table.ImageUrlNavLeft2 = ICON_URL_NAV_LEFT2;
            table.ImageUrlNavRight = ICON_URL_NAV_RIGHT;
            table.ImageUrlNavRight2 = ICON_URL_NAV_RIGHT2;
            table.ImageUrlClose = "../images/delete.png";
                        
            table.DescriptionHeader.AutoRefreshCounterImageUrl = "../images/ajax/circle_loader.gif";

            if ( bSkin2)
            {
                table.CssClassEmptyTableCell = "EmptyTable";
                table.CssClassSelectAll = "Check";
                if (table.MenuAdditionalControls != null)
                {
                    table.MenuAdditionalControls.SkinID = SKINID_MENU_MAIN2;
                }
            }
            else
            {
                table.CssClassEmptyTableCell = "EmptyTable2";
                table.CssClassSelectAll = "Check2";
                if (table.MenuAdditionalControls != null)
                {
                    table.MenuAdditionalControls.SkinID = SKINID_MENU_MAIN;
                }
            }
            if (table.MenuAdditionalControls != null)
            {
                table.MenuAdditionalControls.ApplyStyleSheetSkin(this.Page);
            }
        }


        /// <summary>
        /// Runs in this order: system status check, menu script registration, the header deferred
        /// by SetSiteHeader, the time zone footer script, then a debug log of the request.
        /// </summary>
        protected virtual void Page_PreRender(object sender, EventArgs e)
        {
            // check if server is under initialization
            EAPortal.Old_App_Code.SystemStatus.SystemStatusManager.CheckSystemStatusAndShow(this);

            // Depth-first walk with an explicit stack that collects every DDMenuControl in the
            // page tree. Children that are GridViews are not pushed, so a nested GridView and
            // everything inside it are left out. A GridView directly under the page is still
            // walked, because every direct child is pushed first.
            var dropdownmenus = new List<DDMenuControl>();
            var unhandled = new Stack<Control>();
            foreach (Control c in this.Controls)
            {
                unhandled.Push(c);
            }
            while (unhandled.Count > 0)
            {
                var ctrl = unhandled.Pop();
                if (ctrl is DDMenuControl)
                {
                    dropdownmenus.Add(ctrl as DDMenuControl);
                }
                foreach (Control child in ctrl.Controls)
                {
                    if (!(child is GridView))
                    {
                        unhandled.Push(child);
                    }
                }
            }
            // idx runs across both lists so that every registration key is unique: two menus in
            // the tree and one in MenuControls get menuControl0, menuControl1 and menuControl2.
            int idx = 0;
            foreach (var menucontrol in dropdownmenus)
            {
                menucontrol.SetScriptFromRender();
                RegisterMenuControlScript(menucontrol, "menuControl" + idx);
                ++idx;
            }
            foreach (var menucontrol in MenuControls)
            {
                menucontrol.SetScriptFromRender();
                RegisterMenuControlScript(menucontrol, "menuControl" + idx);
                ++idx;
            }
            DisplayPresetSiteHeader();
            UpdateTimeZoneInfo();

            WebDiagnostics.Current.DebugLogRequestUri(this, "Page_PreRender", Request);
        }

        protected virtual void Page_Error(object sender, EventArgs e)
        {
            WebDiagnostics.HandlePageError(this);
        }

        /// <summary>
        /// Gets the required permissions for using the page. If null, no permission
        /// requirements are applied.
        /// </summary>
        protected virtual PermissionRequirement[] RequiredPermissions
        {
            get { return null; }
        }

        /// <summary>
        /// This explicit implementation exposes the protected property through the interface, which
        /// is how PerformWebMethodAction reads a page's requirements via
        /// HttpContext.Current.Handler.
        /// </summary>
        PermissionRequirement[] IPermissionRequirementsProvider.RequiredPermissions
        {
            get { return this.RequiredPermissions; }
        }

        #endregion

        #region --- Protected methods - Commonly used functions ---
        #endregion

        #region --- Permission management ---

        /// <summary>
        /// Single-requirement shortcuts that wrap a permission and scope in one
        /// PermissionRequirement.
        /// </summary>
        protected static bool ValidatePermission(
            PermissionTypes permission,
            ScopeTypes scope)
        {
            return ValidatePermissions(
                new PermissionRequirement { Type = permission, Scope = scope });
        }

        protected static bool ValidatePermission(
            UserInfo userInfo,
            PermissionTypes permission,
            ScopeTypes scope)
        {
            return ValidatePermissions(
                userInfo,
                new PermissionRequirement { Type = permission, Scope = scope });
        }

        protected static bool ValidatePermissions(UserInfo userInfo, params PermissionRequirement[] requirements)
        {
            return RoleManager.ValidatePermissions(userInfo, requirements);
        }

        /// <summary>
        /// This List overload passes RequirementOperation.And explicitly; the array overloads call
        /// RoleManager's overload without an operation argument.
        /// </summary>
        protected static bool ValidatePermissions(UserInfo userInfo, List<PermissionRequirement> requirements)
        {
            return RoleManager.ValidatePermissions(userInfo, requirements, RequirementOperation.And);
        }

        /// <summary>
        /// Checks against the current identity's UserInfo, or passes null to RoleManager when there
        /// is no current identity.
        /// </summary>
        protected static bool ValidatePermissions(params PermissionRequirement[] requirements)
        {
            MMIdentity identity = MMIdentity.Current;
            return RoleManager.ValidatePermissions(identity == null ? null : identity.UserInfo, requirements);
        }

        #endregion

        #region --- Commonly accessible page methods ---
 
        /// <summary>
        /// Page method for client-side logging that runs without session state. The message arrives
        /// URL-encoded and is decoded first, and levels other than the four JS_LOGGING_LEVEL values
        /// are dropped. Every failure is swallowed, so the caller always receives status OK.
        /// </summary>
        [WebMethod(EnableSession = false)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult LogJsMessage(string strLoggingLevel, string strMessage)
        {
            try
            {
                strMessage = HttpUtility.UrlDecode(strMessage);
                switch (strLoggingLevel)
                {
                    case JS_LOGGING_LEVEL_DEBUG:
                        FundamentalBasePage.Logger.LogDebug(strMessage);
                        break;
                    case JS_LOGGING_LEVEL_INFO:
                        FundamentalBasePage.Logger.LogInfo(strMessage);
                        break;
                    case JS_LOGGING_LEVEL_WARN:
                        FundamentalBasePage.Logger.LogWarn(strMessage);
                        break;
                    case JS_LOGGING_LEVEL_ERROR:
                        FundamentalBasePage.Logger.LogError(strMessage);
                        break;
                }
            }
            catch
            {
                // ignore it
            }

            return new PageMethodResult
            {
                Status = PAGE_METHOD_STATUS_OK
            };
        }

        /// <summary>
        /// Overload map: the action alone checks nothing; the bool form chooses whether a login is
        /// required; the permission-and-scope and params forms always require a login plus the
        /// given requirements.
        /// </summary>
        protected static PageMethodResult PerformWebMethodAction(WebMethodAction action)
        {
            return PerformWebMethodAction(action, false, null);
        }

        protected static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication)
        {
            return PerformWebMethodAction(action, bValidateAuthentication, null);
        }

        protected static PageMethodResult PerformWebMethodAction(WebMethodAction action, PermissionTypes permission, ScopeTypes scope)
        {
            return PerformWebMethodAction(action, true, new PermissionRequirement { Type = permission, Scope = scope });
        }

        protected static PageMethodResult PerformWebMethodAction(WebMethodAction action, params PermissionRequirement[] requiredPermissions)
        {
            return PerformWebMethodAction(action, true, requiredPermissions);
        }

        /// <summary>
        /// Restores or establishes the user, including an Active Directory login, sets the default
        /// culture, enforces login and permissions, runs the action and wraps the outcome in a
        /// PageMethodResult. Refused calls, a cancelled thread and exceptions are all turned into
        /// results rather than thrown to the caller.
        /// </summary>
        protected static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication, params PermissionRequirement[] requiredPermissions)
        {
            const string LocalPAGE_METHOD_STATUS_OK = PAGE_METHOD_STATUS_OK;

            try
            {
                MMIdentity.RestoreUserContextOrLoginAsADUser(true);
                LanguageDisplayManager.SetDefaultLanguageCulture();

                MMIdentity identity = MMIdentity.Current;
                if (bValidateAuthentication)
                {
                    if (identity == null || !identity.IsAuthenticated)
                    {
                        return new PageMethodResult()
                        {
                            Status = PAGE_METHOD_STATUS_ERROR,
                            Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                            StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS
                        };
                    }
                    else
                    {
                        // An authenticated call with no explicit requirements falls back to those
                        // of the handling page, read through IPermissionRequirementsProvider. When
                        // login is not validated, this fallback is skipped.
                        if (requiredPermissions == null || !requiredPermissions.Any())
                        {
                            IPermissionRequirementsProvider pmrequest = HttpContext.Current.Handler as IPermissionRequirementsProvider;
                            if (pmrequest != null)
                            {
                                requiredPermissions = pmrequest.RequiredPermissions;
                            }
                        }
                    }
                }

                // Explicit requirements are checked even when bValidateAuthentication is false,
                // and a missing identity then fails the check. A permission failure reports the
                // same Result value, UNAUTHENTICATED, as a missing login.
                if (requiredPermissions != null && requiredPermissions.Length > 0)
                {
                    if (identity == null || !FundamentalBasePage.ValidatePermissions(identity.UserInfo, requiredPermissions))
                    {
                        return new PageMethodResult()
                        {
                            Status = PAGE_METHOD_STATUS_ERROR,
                            Result = PAGE_METHOD_RESULT_UNAUTHENTICATED,
                            StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS
                        };
                    }
                }

                object result = null;
                if (action != null)
                {
                    result = action();
                }

                // An action may build its own PageMethodResult, for example with an error status,
                // and that result is returned as it is; a null action yields OK with a null
                // Result.
                if (result is PageMethodResult)
                {
                    return result as PageMethodResult;
                }

                return new PageMethodResult()
                {
                    Status = LocalPAGE_METHOD_STATUS_OK,
                    Result = result
                };
            }
            catch (ThreadAbortException)
            {
                // ResetAbort cancels the pending abort, which the runtime would otherwise raise
                // again at the end of this catch, so the method can return a result.
                Thread.ResetAbort();
                return new PageMethodResult()
                {
                    Status = LocalPAGE_METHOD_STATUS_OK,
                    StatusDescription = "Request thread successfully canceled."
                };
            }
            catch(Exception exc)
            {
                // StackFrame(1) names the direct caller of this overload; when the call came
                // through one of the shorter overloads, that caller is the overload itself.
                string methodName = new StackFrame(1).GetMethod().Name;
                Logger.LogErrorFormat("Error executing {0}: {1}", methodName, Logger.FormatExceptionLogString(exc));

                string errorMessage;
                string errorTitle = null;
                // ODBC and SQL Server errors get the generic database message. WebPortalException
                // and WebUIException messages are shown as they are, with the title added for
                // WebPortalException. Any other exception gets the internal-error message.
                if (exc is OdbcException || exc is SqlException)
                {
                    errorMessage = UserMessages.ERROR_DB_GENERAL;
                }
                else if (exc is WebPortalException || exc is WebUIException)
                {
                    errorMessage = exc.Message;
                    if (exc is WebPortalException)
                    {
                        errorTitle = (exc as WebPortalException).Title;
                    }
                }
                else
                {
                    errorMessage = UserMessages.ERROR_INTERNAL_ERROR;
                }

                return new PageMethodResult()
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    Result = errorMessage,
                    StatusTitle = errorTitle,
                    StatusDescription = errorMessage
                };
            }
        }
        #endregion

        #region Private page methods

        #endregion

        #region ---  Header management  ---

        /// <summary>
        /// The icon path and tooltip, together with PageIcon, are handed to HeaderControl by every
        /// DisplaySiteHeader call.
        /// </summary>
        public string PageIconPath
        {
            get { return m_strPageIconPath; }
            set { m_strPageIconPath = value; }
        }
        public string PageIconTooltip
        {
            get { return m_strPageIconTooltip; }
            set { m_strPageIconTooltip = value; }
        }
        public Image PageIcon { get; set; }

        public void DisplaySiteHeader(PlaceHolder phHeader)
        {
            DisplaySiteHeader(phHeader, string.Empty, PageHeaderInfoType.None);
        }

        /// <summary>
        /// Passes bLookInSession as true and no title.
        /// </summary>
        public void DisplaySiteHeader(PlaceHolder phHeader, string strText, PageHeaderInfoType textType)
        {
            DisplaySiteHeader(phHeader, strText, textType, true, null);
        }

        /// <summary>
        /// Reformats the text with BaseConverter.FormatMessageText using nLengthPerLine before it
        /// is displayed.
        /// </summary>
        public void DisplaySiteHeader(PlaceHolder phHeader, string strText, PageHeaderInfoType textType, int nLengthPerLine)
        {
            strText = new BaseConverter().FormatMessageText(strText, nLengthPerLine, false);
            DisplaySiteHeader(phHeader, strText, textType, true, null);
        }

        /// <summary>
        /// Requests whose executing file path contains Blank.aspx use the Blank display type; all
        /// others use General.
        /// </summary>
        public void DisplaySiteHeader(PlaceHolder phHeader, string strText, PageHeaderInfoType textType, bool bLookInSession, string strTitle)
        {
            if (this.Page.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
            {
                DisplaySiteHeader(phHeader, strText, null, textType, bLookInSession, PageHeaderDisplayType.Blank, strTitle);
            }
            else
            {
                DisplaySiteHeader(phHeader, strText, null, textType, bLookInSession, PageHeaderDisplayType.General, strTitle);
            }
        }

        /// <summary>
        /// Shows a control in place of text, with bLookInSession true and the same Blank or General
        /// choice as the text overload.
        /// </summary>
        public void DisplaySiteHeader(PlaceHolder phHeader, Control ctlInformation, PageHeaderInfoType textType, string strTitle)
        {
            if (this.Page.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
            {
                DisplaySiteHeader(phHeader, string.Empty, ctlInformation, textType, true, PageHeaderDisplayType.Blank, strTitle);
            }
            else
            {
                DisplaySiteHeader(phHeader, string.Empty, ctlInformation, textType, true, PageHeaderDisplayType.General, strTitle);
            }
        }

        /// <summary>
        /// Every DisplaySiteHeader overload ends here, where the page's icon, icon path and tooltip
        /// are added.
        /// </summary>
        public void DisplaySiteHeader(PlaceHolder phHeader, string strText, Control ctlInformation, PageHeaderInfoType textType, bool bLookInSession, PageHeaderDisplayType displayType, string strTitle)
        {
            HeaderControl.DisplaySiteHeader(phHeader, strText, ctlInformation, textType, bLookInSession, displayType, this.PageIcon, this.PageIconPath, this.PageIconTooltip, strTitle);
        }

        public void SetSiteHeader(PlaceHolder phHeader, string strText, PageHeaderInfoType textType)
        {
            SetSiteHeader(phHeader, strText, textType, null);
        }

        /// <summary>
        /// Stores the header for PreRender instead of showing it now. Info and None are ignored, so
        /// only other types are stored, and a later call replaces an earlier one, so only the last
        /// stored header is shown.
        /// </summary>
        public void SetSiteHeader(PlaceHolder phHeader, string strText, PageHeaderInfoType textType, string strTitle)
        {
            if (textType == PageHeaderInfoType.Info || textType == PageHeaderInfoType.None)
            {
                return;
            }

            m_phHeader = phHeader;
            m_strText = strText;
            m_textType = textType;
            m_strTitle = strTitle;
        }

        /// <summary>
        /// Shows the stored header only when both a placeholder and a text were stored, with
        /// bLookInSession true.
        /// </summary>
        public void DisplayPresetSiteHeader()
        {
            if (m_phHeader != null && m_strText != null)
            {
                DisplaySiteHeader(m_phHeader, m_strText, m_textType, true, m_strTitle);
            }
        }

        private string m_strPageIconPath = "";
        private string m_strPageIconTooltip = "";

        #endregion

        #region ---  message box handling  ---

        /// <summary>
        /// Static forwarder to HeaderControl's session message store. OnInit, Page_Load and the
        /// redirect helpers of this class still reach it through SaveMessageInSession.
        /// </summary>
        [Obsolete("Use SetSiteHeader instead.")]
        public static void SaveMessageInCurrentSession(string strMessage, PageHeaderInfoType infoType)
        {
            HeaderControl.SaveMessageInCurrentSession(strMessage, infoType);
        }

        [Obsolete("Use SetSiteHeader instead.")]
        protected void SaveMessageInSession(string strMessage, PageHeaderInfoType infoType)
        {
            SaveMessageInCurrentSession(strMessage, infoType);
        }

        /// <summary>
        /// Forwards to HeaderControl, which sets the two ref parameters.
        /// </summary>
        [Obsolete("Use SetSiteHeader to display messages. SaveMessageInSession is obsolete.")]
        protected void GetMessageFromSession(ref string strText, ref PageHeaderInfoType textType)
        {
            HeaderControl.GetMessageFromSession(ref strText, ref textType);
        }

        [Obsolete("Use SetSiteHeader to display messages. SaveMessageInSession is obsolete.")]
        protected bool IsMessageInSession()
        {
            return HeaderControl.IsMessageInSession();
        }

        [Obsolete("Use SetSiteHeader to display messages. SaveMessageInSession is obsolete.")]
        protected string GetMessageInSession()
        {
            return HeaderControl.GetMessageInSession();
        }

        #endregion

        #region ---  Session management  ---
        #endregion


        #region --- Data members - ID, URL or PATH ---

        /// <summary>
        /// Static, so one instance of each is shared by all pages and requests in the application
        /// domain; Dictionary itself does not synchronise concurrent writers.
        /// </summary>
        private static object m_objResponseCacheLock = new object();
        private static Dictionary<string, string> m_dictImageRequestResponseCached = new Dictionary<string, string>();
        #endregion

    }
}
