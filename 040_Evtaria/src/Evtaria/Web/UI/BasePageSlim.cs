/*
 * Provides an abstract base for Web Forms pages that wraps the page lifecycle with authentication,
 * permission and license checks, time-zone handling, page-state persistence and uniform error
 * handling, plus static helpers for AJAX page methods. OnInit validates login and permissions,
 * then licensing, sets up the DateTimeManager and loads page states before handing off to the
 * subclass's OnPageInit. Page_Load, Page_PreRender and Page_Error wrap their subclass hooks the
 * same way: database and other exceptions become WebUIException, which becomes a session message
 * plus a redirect to the error page. Page_PreRender saves CurrentPageState and records its ID in
 * session, and Page_Unload detaches the time-zone handlers. Static page methods go through
 * PerformWebMethodAction, which restores the user context, checks authentication and permissions,
 * runs a delegate and wraps its value or error in a PageMethodResult.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Services;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using EAPortal.Auth;

using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Models.AccessControl;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Menu;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Users;
using Evtaria.Xml;
using Resources;
using EAPortal.Old_App_Code.SystemStatus;
using EnterpriseAlert = Evtaria.Web.Security.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Implements IPermissionRequirementsProvider so that PerformWebMethodAction can find the
    /// permissions of the page handling the current request, even from static page methods that
    /// have no page instance.
    /// </summary>
    public abstract class BasePageSlim : System.Web.UI.Page, IPermissionRequirementsProvider
    {
        /// <summary>
        /// Accepted values for the level argument of LogJsMessage. The switch compares them exactly
        /// and is case-sensitive, so "debug" matches no case and the message is dropped.
        /// </summary>
        public const string JS_LOGGING_LEVEL_DEBUG = "DEBUG";
        public const string JS_LOGGING_LEVEL_INFO = "INFO";
        public const string JS_LOGGING_LEVEL_WARN = "WARN";
        public const string JS_LOGGING_LEVEL_ERROR = "ERROR";

        // Request item constants
        public static readonly string QUERY_PARAM_REFER_STATE_ID = "referstate";

        // Application variable constants
        private const string REQUESTS_THREADS = "RunningRequestThreads";

        // Session variable constants
        protected const string SESSION_KEY_CURRENT_STATE_ID = "SESSION_KEY_CURRENT_STATE_ID";

        /// <summary>
        /// Caches the identity resolved by the MMIdentity property. It is set only when the request
        /// user is an MMPrincipal.
        /// </summary>
        private Security.EnterpriseAlert.MMIdentity _mmIdentity;

        public string JS { get { return ApplicationSettings.JS; } }
        public string JSnoMin { get { return ApplicationSettings.JSnoMin; } }
        public string CSS { get { return ApplicationSettings.CSS; } }
        public string CSSnoMin { get { return ApplicationSettings.CSSnoMin; } }

        public virtual string HeadLine { get; set; }
        public virtual bool HideDefaultHeadline { get { return true; } }


        /// <summary>
        /// Static so the static page methods can log too. When no WebDiagnostics context exists, a
        /// new CTraceLogger is created on each access.
        /// </summary>
        public static CTraceLogger Logger { get { return WebDiagnostics.Current == null ? new CTraceLogger() : WebDiagnostics.Current.Logger; } }

        protected abstract void OnPageInit(EventArgs e);

        protected abstract void OnPageLoad(object sender, EventArgs e);
        protected abstract void OnPagePreRender(System.EventArgs e);

        /// <summary>
        /// Hides Page.User and never returns null. If the request principal is not an MMPrincipal,
        /// a fresh principal around an empty MMIdentity is returned, so callers such as the
        /// AuthType checks can read it without a null test.
        /// </summary>
        protected new Security.EnterpriseAlert.MMPrincipal User { get { return (base.User as Security.EnterpriseAlert.MMPrincipal) ?? new Security.EnterpriseAlert.MMPrincipal(new Security.EnterpriseAlert.MMIdentity()); } }

        /// <summary>
        /// Resolves the identity lazily from session state. Validation is skipped when the page
        /// sets AuthenticationDisabled.
        /// </summary>
        public Security.EnterpriseAlert.MMIdentity MMIdentity
        {
            get
            {
                if (this._mmIdentity == null)
                {
                    // Restores the session's security context into HttpContext.Current.User, which
                    // the type test below then inspects.
                    Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(validate: !this.AuthenticationDisabled);
                    if (HttpContext.Current.User is Security.EnterpriseAlert.MMPrincipal)
                    {
                        this._mmIdentity = (HttpContext.Current.User as Security.EnterpriseAlert.MMPrincipal).MMIdentity;
                    }
                    else
                    {
                        // This fallback identity is not cached, so every later access retries the
                        // session restore until a real principal appears.
                        return new Security.EnterpriseAlert.MMIdentity();
                    }
                }
                return this._mmIdentity;
            }
        }

        /// <summary>
        /// Subclasses return true to skip the login and permission checks in OnInit and the
        /// validation during context restores.
        /// </summary>
        protected virtual bool AuthenticationDisabled { get { return false; } }
        public virtual bool DocumentEdgeModeEnabled { get { return false; } }

        /// <summary>
        /// PresetPageState and ReferringPageState are loaded only on the first, non-postback
        /// request. CurrentPageState is loaded on every request and saved again in Page_PreRender.
        /// </summary>
        protected PageState PresetPageState { get; set; }
        protected PageState CurrentPageState { get; set; }
        protected PageState ReferringPageState { get; set; }

        /// <summary>
        /// Kept in session rather than on the page, so the value is shared by all pages of one
        /// session and the most recent pre-render wins.
        /// </summary>
        public string CurrentPageStateId
        {
            get
            {
                return HttpContext.Current.Session[SESSION_KEY_CURRENT_STATE_ID] as string;
            }
            set
            {
                HttpContext.Current.Session[SESSION_KEY_CURRENT_STATE_ID] = value;
            }
        }
        /// <summary>
        /// A page counts as public whenever the resolved identity is not authenticated. That
        /// includes the unauthenticated fallback identity from MMIdentity.
        /// </summary>
        public virtual bool IsPublicAccess { get { return !this.MMIdentity.IsAuthenticated; } }

        private const string SESSION_KEY_SELECTED_DISPLAY_TIMEZONE_ID = "Base.SelectedDisplayTimezoneId";

        protected DateTimeManager DateTimeManager { get; set; }

        /// <summary>
        /// Subscribes to identity time-zone changes only while no display time zone is selected. It
        /// then creates the per-user manager and listens to its display changes. CleanUp removes
        /// both subscriptions.
        /// </summary>
        public virtual void InitDateTimeManager()
        {
            if(String.IsNullOrEmpty(DateTimeManager.SelectedDisplayTimezoneId) && MMIdentity != null)
            {
                this.MMIdentity.TimeZoneChanged += OnTimeZoneIdentityChanged;
            }

            this.DateTimeManager = DateTimeManager.CreateForUser();
            this.DateTimeManager.TimeZoneDisplayChanged += OnTimeZoneDisplayChanged;
        }

        /// <summary>
        /// Forwards a time-zone change on the identity into the display setting of this page's
        /// DateTimeManager.
        /// </summary>
        protected virtual void OnTimeZoneIdentityChanged(object sender, TimeZoneInfo timezone)
        {
            this.DateTimeManager.TimeZoneDisplay = timezone;
        }

        protected virtual void OnTimeZoneDisplayChanged(object sender, TimeZoneInfo timezone)
        {
        }

        /// <summary>
        /// Reading MMIdentity here can trigger a session restore if the identity was never cached
        /// during the request.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (this.DateTimeManager != null)
            {
                this.DateTimeManager.TimeZoneDisplayChanged -= OnTimeZoneDisplayChanged;
            }

            if (this.MMIdentity != null)
            {
                this.MMIdentity.TimeZoneChanged -= OnTimeZoneIdentityChanged;
            }
        }

        /// <summary>
        /// Detaches the event handlers at the end of the request so that the identity, which can
        /// outlive the page, does not keep the page referenced.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Values for PageMethodResult.Status. The UNAUTHENTICATED and UNAUTHORIZED values go in
        /// Result, alongside an ERROR status, so client script can tell a login problem from a
        /// missing right.
        /// </summary>
        public const string PAGE_METHOD_STATUS_OK = "OK";
        public const string PAGE_METHOD_STATUS_WARNING = "WARNING";
        public const string PAGE_METHOD_STATUS_ERROR = "ERROR";
        public const string PAGE_METHOD_RESULT_UNAUTHENTICATED = "UNAUTHENTICATED";
        public const string PAGE_METHOD_RESULT_UNAUTHORIZED = "UNAUTHORIZED";

        protected virtual void UpdateTimeZoneInfo()
        {
            UpdateTimeZoneInfo(false);
        }

        /// <summary>
        /// Pushes the display time-zone label to the footer manager in the parent window through a
        /// startup script. For bReadOnly false, the second argument renders as the JavaScript
        /// literal false, because bool.ToString gives "False" and ToLower makes it "false".
        /// </summary>
        protected virtual void UpdateTimeZoneInfo(bool bReadOnly)
        {
            var key = "updateTimeZone";
            var script = String.Format(";if (window.parent.m_footerManager) window.parent.m_footerManager.setTimeZoneLabel('{0}', {1});",
                this.DateTimeManager.GetDisplayTimeZoneString(true),
                bReadOnly.ToString().ToLower());

            // During async postbacks, only scripts registered through ScriptManager reach the
            // client. ClientScript is used when the page has no ScriptManager.
            if (ScriptManager.GetCurrent(this) != null)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), key, script, true);
            }
            else
            {
                this.ClientScript.RegisterStartupScript(this.GetType(), key, script, true);
            }
        }

        #region Request Initialization

        /// <summary>
        /// Runs the checks in a fixed order. First authentication and permissions, then license,
        /// then the date-time manager and page states, and only then the subclass's OnPageInit. A
        /// subclass therefore only initialises for a user who passed the checks.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            // Binding view state to the session ID makes view state posted from another session
            // fail validation.
            if(this.Session != null)
                this.ViewStateUserKey = this.Session.SessionID;
            TextManager.StartPopulateTextsIfRequired();

            try
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "OnInit_START", Request);
                try
                {
                    base.OnInit(e);

                    if (!this.AuthenticationDisabled)
                    {
                        // A failed login and a missing permission both go to
                        // RedirectForInsufficientPermissions, which decides between the login page
                        // and the no-permission hint.
                        if (!ValidateAuthentication() || !ValidatePermissions(RequiredPermissions))
                        {
                            this.RedirectForInsufficientPermissions();
                        }
                    }

                    this.ValidateLicense();

                    this.InitDateTimeManager();

                    // Preset and referring states describe how the page was entered, so they are
                    // read only on the first GET and not on postbacks.
                    if (!IsPostBack)
                    {
                        PresetPageState = PageState.GetInitPageState();
                        ReferringPageState = PageState.GetReferringPageState();
                    }
                    CurrentPageState = PageState.GetCurrentPageState();

                    this.OnPageInit(e);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Do not add handling here
                    // This abort happens after a redirect and when Thread.Abort() happens after redirect
                }
                catch (Evtaria.Web.Security.SecurityException secExc)
                {
                    // On a security failure, Active Directory users keep their sign-in. Forms
                    // users are signed out and removed from the session before everyone is sent to
                    // the login page with an explicit message.
                    Logger.LogErrorFormat("Security issue while loading page '{0}'. Exception: {1}",
                        Request.Url,
                        Logger.FormatExceptionLogString(secExc));

                    if (User.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory)
                    {
                        this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD, PageHeaderInfoType.Error);
                    }
                    else
                    {
                        FormsAuthentication.SignOut();
                        HttpContext.Current.Session.RemoveUser();
                        this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM, PageHeaderInfoType.Error);
                    }
                    UrlManager.RedirectToLoginPage();
                }
                catch (WebUIException)
                {
                    // Rethrown untouched, so the outer handler sees the original error instead of
                    // a wrapped InternalError.
                    throw;
                }
                catch (DbException exDB)
                {
                    Logger.LogErrorFormat("A database error occurred while initializing the page '{0}'. Exception: {1}",
                        Request.Url,
                        Logger.FormatExceptionLogString(exDB));
                    // DbException and DataException both map to DatabaseGeneric, and any other
                    // exception maps to InternalError. The outer catch turns all of them into the
                    // same user message.
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDB);
                }
                catch (System.Data.DataException exDE)
                {
                    Logger.LogErrorFormat("A database error occurred while initializing the page '{0}'. Exception: {1}",
                        Request.Url,
                        Logger.FormatExceptionLogString(exDE));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDE);
                }
                catch (Exception ex)
                {
                    Logger.LogErrorFormat("An unexcepted error occurred while initializing the page '{0}'. Exception: {1}",
                        Request.Url,
                        Logger.FormatExceptionLogString(ex));
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Do not add handling here
                // This abort happens after a redirect and when Thread.Abort() happens after redirect
            }
            catch (WebUIException)
            {
                // The outer handler here always shows the fixed internal-error text, unlike
                // Page_Load and Page_PreRender, which show the exception's own message.
                this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_INTERNAL_ERROR, PageHeaderInfoType.Error);
                UrlManager.RedirectToErrorPage();
            }
            finally
            {
                // The START and END debug entries bracket the stage even when a redirect or an
                // error ends it.
                WebDiagnostics.Current.DebugLogRequestUri(this, "OnInit_END", Request);
            }
        }

        /// <summary>
        /// Follows the same wrapping as OnInit around the subclass's OnPageLoad. The
        /// ThreadAbortException catches come first, so an abort raised by a redirect is not logged
        /// or converted by the general Exception catch.
        /// </summary>
        protected virtual void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_Load_START", Request);

                try
                {
                    OnPageLoad(sender, e);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Do not add handling here
                    // This abort happens after a redirect and when Thread.Abort() happens after redirect
                }
                catch (Evtaria.Web.Security.SecurityException secExc)
                {
                    Logger.LogErrorFormat("Security issue while loading page. Exception: {0}",
                        Logger.FormatExceptionLogString(secExc));

                    if (User.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory)
                    {
                        this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD, PageHeaderInfoType.Error);
                    }
                    else
                    {
                        FormsAuthentication.SignOut();
                        HttpContext.Current.Session.RemoveUser();
                        this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM, PageHeaderInfoType.Error);
                    }
                    UrlManager.RedirectToLoginPage();
                }
                catch (WebUIException)
                {
                    throw;
                }
                catch (DbException exDB)
                {
                    Logger.LogErrorFormat("A database error occurred while loading the page. Exception: {0}",
                        Logger.FormatExceptionLogString(exDB));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDB);
                }
                catch (System.Data.DataException exDE)
                {
                    Logger.LogErrorFormat("A database error occurred while loading the page. Exception: {0}",
                        Logger.FormatExceptionLogString(exDE));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDE);
                }
                catch (Exception ex)
                {
                    Logger.LogErrorFormat("An unexpected error occurred while loading the page. Exception: {0}",
                        Logger.FormatExceptionLogString(ex));
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Do not add handling here
                // This abort happens after a redirect and when Thread.Abort() happens after redirect
            }
            catch (WebUIException ex)
            {
                // The message of a WebUIException, either thrown by the subclass or created by the
                // catches above, is stored as the error header before the redirect to the error
                // page.
                this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
                UrlManager.RedirectToErrorPage();
            }
            finally
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_Load_END", Request);
            }
        }

        #endregion


        /// <summary>
        /// Runs the system status check first, then saves the page state, then runs the subclass
        /// hook, and finally refreshes the footer time-zone label.
        /// </summary>
        protected virtual void Page_PreRender(object sender, EventArgs e)
        {
            try
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_PreRender_START", Request);

                // This call sits outside the inner try, so only a WebUIException from it reaches
                // the error-page redirect below.
                EAPortal.Old_App_Code.SystemStatus.SystemStatusManager.CheckSystemStatusAndShow(this);

                try
                {
                    // Records the path without the query string, then saves the state and
                    // remembers its ID in session for later requests.
                    this.CurrentPageState.PageURL = this.Request.Url.AbsolutePath;
                    PageState.SetPageState(this.CurrentPageState);
                    this.CurrentPageStateId = this.CurrentPageState.StateID;

                    OnPagePreRender(e);

                    // Runs after OnPagePreRender, so a time-zone change made by the subclass
                    // during pre-render is already reflected in the label.
                    UpdateTimeZoneInfo();
                }
                catch (WebUIException)
                {
                    throw;
                }
                catch (DbException exDB)
                {
                    Logger.LogErrorFormat("A database error occurred while handling {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(exDB));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDB);
                }
                catch (System.Data.DataException exDE)
                {
                    Logger.LogErrorFormat("A database error occurred while handling {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(exDE));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDE);
                }
                catch (Exception ex)
                {
                    Logger.LogErrorFormat("An unexpected error occurred while handling the {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(ex));
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (WebUIException ex)
            {
                this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
                UrlManager.RedirectToErrorPage();
            }
            finally
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_PreRender_END", Request);
            }
        }

        /// <summary>
        /// Wraps OnPageError with the same exception translation. A WebUIException that results is
        /// swallowed, so handling an error never throws out of this handler.
        /// </summary>
        protected virtual void Page_Error(object sender, EventArgs e)
        {
            try
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_Error_START", Request);
                try
                {
                    OnPageError(e);
                }
                catch (WebUIException)
                {
                    throw;
                }
                catch (DbException exDB)
                {
                    Logger.LogErrorFormat("A database error occurred while handling {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(exDB));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDB);
                }
                catch (System.Data.DataException exDE)
                {
                    Logger.LogErrorFormat("A database error occurred while handling {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(exDE));
                    throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exDE);
                }
                catch (Exception ex)
                {
                    Logger.LogErrorFormat("An unexpected error occurred while handling the {0}'s pre-render event. Exception: {1}",
                        this,
                        Logger.FormatExceptionLogString(ex));
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (WebUIException)
            {
            }
            finally
            {
                WebDiagnostics.Current.DebugLogRequestUri(this, "Page_Error_END", Request);
            }
        }

        /// <summary>
        /// Subclasses can override this to replace the default WebDiagnostics error handling.
        /// </summary>
        protected virtual void OnPageError(System.EventArgs e)
        {
            WebDiagnostics.HandlePageError(this);
        }

        /// <summary>
        /// Null by default. Pages override it to declare the rights that OnInit checks and that
        /// permission-less page method calls fall back to.
        /// </summary>
        protected virtual PermissionRequirement[] RequiredPermissions { get { return null; } }
        /// <summary>
        /// The explicit interface member forwards to the protected virtual property, so overrides
        /// are what PerformWebMethodAction sees.
        /// </summary>
        PermissionRequirement[] IPermissionRequirementsProvider.RequiredPermissions { get { return this.RequiredPermissions; } }
        /// <summary>
        /// Component names that ValidateLicense checks. Null or an empty list disables the license
        /// check.
        /// </summary>
        protected virtual List<string> RequiredComponents { get { return null; } }

        #region Request Initialization - Authentication

        /// <summary>
        /// Returns false only when automatic login through Membership fails. A user who is already
        /// an authenticated MMPrincipal passes at once.
        /// </summary>
        protected bool ValidateAuthentication()
        {
            Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);

            if (!(base.User is Evtaria.Web.Security.EnterpriseAlert.MMPrincipal) || !base.User.Identity.IsAuthenticated)
            {
                // A missing security context in session marks the first request of the session.
                // That is the only time the license-count command is sent to the kernel.
                bool firstInilization = HttpContext.Current.Session["SESSION_KEY_SECURITY_CONTEXT"] == null;
                if (firstInilization)
                {
                    SendCALCheckCommandToKernel(); // only do this for the first request of a session
                }

                // Empty credentials are passed, so success depends on the configured membership
                // provider signing the user in without a password.
                if (!Membership.ValidateUser(String.Empty, String.Empty)) return false;   // automatically logged in

                // Restores again to pick up the context that the login just stored in session.
                Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);
                PublicDNSManager.AfterSSOLogin();

                // InitializeCulture runs before OnInit and set the culture before this login
                // existed. The first successful login of a session therefore redirects content
                // pages through Default.aspx with a return URL so the next request renders in the
                // user's culture.
                if (firstInilization && HttpContext.Current.Session["SESSION_KEY_SECURITY_CONTEXT"] != null)
                {
                    // reloading page to fix culture
                    if (UrlManager.IsContentPage(HttpContext.Current.Request.Url.ToString()))
                    {
                        UrlManager.Redirect(UrlManager.CreateReturnableUrl(HttpContext.Current.Request, "Default.aspx"));
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Sends a single command message from the web interface source path to the internal
        /// profile manager path. If the configuration manager cannot initialise, the method returns
        /// silently and nothing is sent.
        /// </summary>
        protected void SendCALCheckCommandToKernel()
        {
            const string cINTERNAL_PM_NAME = "/Internal Profile Manager/";
            string command = "UpdateProfilesByLicense";
            const string processPath = "mm_message/mm_command/param[@name=\"{0}\"]/value";
            var callback = String.Format(processPath, command);

            string targetPath = cINTERNAL_PM_NAME;

            string sourcePath = "/WebInterface";  // source of message is this webinterface session

            // send command to PM
            CXMLMessage message = CXMLMessage.CreateCommandMessage(0, sourcePath, targetPath, command);
            ConfigManager confman = new Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager();

            if (!confman.Init("mmserver-cfg", false))
            {
                return;
            }

            confman.SendMessage(message);
        }

        #endregion
        #region Request Initialization - Validate EA Permissions

        /// <summary>
        /// Checks one permission at one scope for the current identity by wrapping it in a single
        /// requirement.
        /// </summary>
        protected static bool ValidatePermission(
            PermissionTypes permission,
            ScopeTypes scope)
        {
            return ValidatePermissions(new PermissionRequirement(permission, scope));
        }

        protected static bool ValidatePermissions(Evtaria.Models.Profiles.UserInfo userInfo, params PermissionRequirement[] requirements)
        {
            return RoleManager.ValidatePermissions(userInfo, requirements);
        }

        protected static bool ValidatePermissions(params PermissionRequirement[] requirements)
        {
            // The null-conditional means that with no current identity, RoleManager receives null
            // user info and decides the outcome.
            return RoleManager.ValidatePermissions(Security.EnterpriseAlert.MMIdentity.Current?.UserInfo, requirements);
        }

        #endregion

        /// <summary>
        /// Requires every non-empty listed component to be licensed. For example, with the list {
        /// "A", "", "B" } and only A licensed, the empty entry is skipped and B triggers the
        /// redirect.
        /// </summary>
        protected void ValidateLicense()
        {
            if (this.RequiredComponents == null || this.RequiredComponents.Count == 0) return;

            foreach (string reqComp in this.RequiredComponents)
            {
                if (!string.IsNullOrEmpty(reqComp)
                && !ComponentManagerProxy.Instance.IsComponentLicensed(reqComp))
                {
                    RedirectForInsufficientLicense();
                }
            }
        }

        protected void RedirectForInsufficientLicense()
        {
            this.SaveMessageInSession(UserMessages.HEADER_TEXT_ERROR_COMPONENT_NOT_LICENSED, PageHeaderInfoType.Error);
            UrlManager.RedirectToErrorPage();
        }

        /// <summary>
        /// Sends the user to the login page in one of three ways, depending on whether they were
        /// authenticated when they arrived.
        /// </summary>
        protected void RedirectForInsufficientPermissions()
        {
            // Read before any sign-out, so it reflects the state on arrival, not after the forms
            // sign-out below.
            var isUserAuthenticated = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.IsUserAuthenticated(this.User);

            if (User.AuthType == Evtaria.Web.Security.EnterpriseAlert.MMPrincipal.AuthenticationType.ActiveDirectory)
            {
                // An error header is stored only for users who were logged in. Anonymous visitors
                // just see the login page.
                if (isUserAuthenticated)
                    this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD, PageHeaderInfoType.Error);
            }
            else
            {
                // Forms users are signed out and removed from the session. Active Directory users
                // are left signed in, because the sign-in comes from Windows.
                FormsAuthentication.SignOut();
                HttpContext.Current.Session.RemoveUser();

                if (isUserAuthenticated)
                    this.SaveMessageInSession(UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM, PageHeaderInfoType.Error);
            }


            string returnUrl = UrlManager.CreateReturnableLoginUrl(base.Request);

            // An anonymous user with a usable return URL goes to a login page that returns them
            // here. A logged-in user gets the login page with noperm=1. An anonymous user without
            // a return URL gets the plain login page.
            if (!isUserAuthenticated && !string.IsNullOrEmpty(returnUrl))
            {
                // The user is not authenticated yet. Redirect to login page.
                UrlManager.Redirect(returnUrl);
            }
            else
            {
                // Already authenticated. Stay logged in and give a hint that permissions are insufficient.
                if (isUserAuthenticated)
                {
                    UrlManager.RedirectToLoginPage("?noperm=1");
                }
                else
                {
                    UrlManager.RedirectToLoginPage();
                }
            }
        }

        /// <summary>
        /// ASP.NET calls this before OnInit, so this is the earliest point where the session user
        /// context is restored for the request. That lets the language culture be set from it.
        /// </summary>
        protected override void InitializeCulture()
        {
            WebDiagnostics.Current.DebugLogRequestUri(this, "InitializeCulture", Request);
            Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(validate: !this.AuthenticationDisabled);

            LanguageDisplayManager.SetDefaultLanguageCulture();

            base.InitializeCulture();
        }

        // log js message on server side
        [WebMethod(EnableSession = false)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult LogJsMessage(string strLoggingLevel, string strMessage)
        {
            try
            {
                // Client script URL-encodes the text, so encoded characters such as %20 become a
                // space here, and a plus sign also decodes to a space.
                strMessage = HttpUtility.UrlDecode(strMessage);

                // Levels that match no case are ignored without an error.
                switch (strLoggingLevel)
                {
                    case JS_LOGGING_LEVEL_DEBUG:
                        Logger.LogDebug(strMessage);
                        break;

                    case JS_LOGGING_LEVEL_INFO:
                        Logger.LogInfo(strMessage);
                        break;

                    case JS_LOGGING_LEVEL_WARN:
                        Logger.LogWarn(strMessage);
                        break;

                    case JS_LOGGING_LEVEL_ERROR:
                        Logger.LogError(strMessage);
                        break;
                }
            }
            catch (Exception)
            {
                // don't do anything. do not send any message to the client in any case...
            }

            // The status is OK even when logging failed or the level was unknown, so the client
            // never learns about logging problems.
            return new PageMethodResult() { Status = PAGE_METHOD_STATUS_OK };
        }

        /// <summary>
        /// Runs the action with no authentication and no permission check.
        /// </summary>
        public static PageMethodResult PerformWebMethodAction(WebMethodAction action)
        {
            return PerformWebMethodAction(action, false, null, RequirementOperation.And);
        }

        /// <summary>
        /// With bValidateAuthentication true and no explicit permissions, the permissions of the
        /// current handler are used if it implements IPermissionRequirementsProvider.
        /// </summary>
        public static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication)
        {
            return PerformWebMethodAction(action, bValidateAuthentication, null, RequirementOperation.And);
        }

        /// <summary>
        /// This and the permission overloads below always force authentication.
        /// </summary>
        public static PageMethodResult PerformWebMethodAction(WebMethodAction action, PermissionTypes permission, ScopeTypes scope)
        {
            return PerformWebMethodAction(action, new PermissionRequirement(permission, scope));
        }

        public static PageMethodResult PerformWebMethodAction(WebMethodAction action, RequirementOperation requirementOperation, params PermissionRequirement[] requiredPermissions)
        {
            // A null params array stays null, which makes the core method fall back to the
            // handler's permissions.
            return PerformWebMethodAction(action, true, requiredPermissions?.ToList(), requirementOperation);
        }

        public static PageMethodResult PerformWebMethodAction(WebMethodAction action, params PermissionRequirement[] requiredPermissions)
        {
            return PerformWebMethodAction(action, true, requiredPermissions?.ToList(), RequirementOperation.And);
        }

        /// <summary>
        /// Restores or logs in the user, then sets the culture, checks authentication and
        /// permissions, runs the action and wraps the outcome. Failures come back as
        /// PageMethodResult values and are not thrown.
        /// </summary>
        private static PageMethodResult PerformWebMethodAction(WebMethodAction action, bool bValidateAuthentication, List<PermissionRequirement> requiredPermissions, RequirementOperation requirementOperation)
        {
            try
            {
                // Depending on the flag, either restores the session context or logs in as an
                // Active Directory user. Afterwards MMIdentity.Current reflects the caller.
                Security.EnterpriseAlert.MMIdentity.RestoreUserContextOrLoginAsADUser(bValidateAuthentication);
                LanguageDisplayManager.SetDefaultLanguageCulture();

                Security.EnterpriseAlert.MMIdentity mmIdentity = Security.EnterpriseAlert.MMIdentity.Current;

                if (bValidateAuthentication)
                {
                    if (mmIdentity == null || !mmIdentity.IsAuthenticated)
                    {
                        return new PageMethodResult() { Status = BasePageSlim.PAGE_METHOD_STATUS_ERROR, Result = BasePageSlim.PAGE_METHOD_RESULT_UNAUTHENTICATED, StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS };
                    }

                    // The handler fallback applies only when authentication is validated. With
                    // validation off and no explicit permissions, the action runs unchecked.
                    if (requiredPermissions == null || !requiredPermissions.Any())
                    {
                        // check if the handler implements IPermissionRequirementsProvider - use those permission requirements if yes
                        if (HttpContext.Current.Handler is IPermissionRequirementsProvider provider)
                        {
                            requiredPermissions = provider.RequiredPermissions?.ToList();
                        }
                    }
                }

                // This check also runs when authentication was not validated. A missing identity
                // then reports UNAUTHENTICATED rather than UNAUTHORIZED.
                if (requiredPermissions != null && requiredPermissions.Count > 0)
                {
                    if (mmIdentity == null)
                    {
                        return new PageMethodResult() { Status = BasePageSlim.PAGE_METHOD_STATUS_ERROR, Result = BasePageSlim.PAGE_METHOD_RESULT_UNAUTHENTICATED, StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS };
                    }

                    // With RequirementOperation.And every requirement must hold. The other
                    // operations are interpreted by RoleManager.
                    if (!RoleManager.ValidatePermissions(mmIdentity.UserInfo, requiredPermissions, requirementOperation))
                    {
                        return new PageMethodResult() { Status = BasePageSlim.PAGE_METHOD_STATUS_ERROR, Result = BasePageSlim.PAGE_METHOD_RESULT_UNAUTHORIZED, StatusDescription = UserMessages.ERROR_PAGE_PERMISSIONS };
                    }
                }

                object returnVal = null;

                if (action != null)
                {
                    returnVal = action();
                }

                // An action can return a PageMethodResult to control the status itself. Any other
                // value, including null from a null action, is wrapped as Result with status OK.
                if (returnVal is PageMethodResult)
                {
                    return returnVal as PageMethodResult;
                }
                else
                {
                    return new PageMethodResult() { Status = BasePageSlim.PAGE_METHOD_STATUS_OK, Result = returnVal };
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                try
                {
                    try
                    {
                        // ResetAbort stops the runtime from rethrowing the abort at the end of
                        // this catch, so a cancelled request can still return a normal result.
                        System.Threading.Thread.ResetAbort();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogInfoFormat("Error resetting abort: {0}", Logger.FormatExceptionLogString(ex));
                    }
                }
                finally
                {
                    string methodName = "";
                    // Reads the method name of the calling stack frame for the log. A failure here
                    // leaves the name empty instead of masking the abort.
                    try { methodName = (new System.Diagnostics.StackFrame(1)).GetMethod().Name; }
                    catch { }
                    Logger.LogInfoFormat("Thread aborted. Method: {0}", methodName);
                }

                // A cancellation is reported with status OK, so client script does not treat it as
                // an error.
                return new PageMethodResult()
                {
                    Status = BasePageSlim.PAGE_METHOD_STATUS_OK,
                    StatusDescription = "Request thread successfully canceled."
                };
            }
            catch (System.Exception e)
            {
                try
                {
                    string methodName = (new System.Diagnostics.StackFrame(1)).GetMethod().Name;
                    Logger.LogErrorFormat("Error executing {0}: {1}",
                        methodName,
                        Logger.FormatExceptionLogString(e));

                    string sErrorMessage;
                    string sErrorTitle = null;

                    // ODBC and SQL Server errors are replaced by the generic database text.
                    // WebPortalException and WebUIException show their own message, plus a title
                    // from WebPortalException. Everything else shows the internal-error text.
                    if (e is OdbcException || e is System.Data.SqlClient.SqlException)
                    {
                        sErrorMessage = UserMessages.ERROR_DB_GENERAL;
                    }
                    else if (e is WebPortalException || e is WebUIException)
                    {
                        sErrorMessage = e.Message;

                        if (e is WebPortalException)
                            sErrorTitle = (e as WebPortalException).Title;
                    }
                    else
                    {
                        sErrorMessage = UserMessages.ERROR_INTERNAL_ERROR;
                    }

                    return new PageMethodResult()
                    {
                        Status = BasePageSlim.PAGE_METHOD_STATUS_ERROR,
                        Result = sErrorMessage,
                        StatusTitle = sErrorTitle,
                        StatusDescription = sErrorMessage
                    };
                }
                catch (Exception ex)
                {
                    // If building the error result fails itself, both exceptions are logged and a
                    // fixed internal-error result is returned, so the page method still answers.
                    Logger.LogErrorFormat("Error handling exception {0}. Additional exception: {1}",
                        Logger.FormatExceptionLogString(e),
                        Logger.FormatExceptionLogString(ex));

                    return new PageMethodResult()
                    {
                        Status = BasePageSlim.PAGE_METHOD_STATUS_ERROR,
                        Result = UserMessages.ERROR_INTERNAL_ERROR,
                        StatusTitle = null,
                        StatusDescription = UserMessages.ERROR_INTERNAL_ERROR
                    };
                }
            }
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        public static void SaveMessageInCurrentSession(string strMessage, PageHeaderInfoType infoType)
        {
            HeaderControl.SaveMessageInCurrentSession(strMessage, infoType);
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        protected void SaveMessageInSession(string strMessage, PageHeaderInfoType infoType)
        {
            SaveMessageInCurrentSession(strMessage, infoType);
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        protected void GetMessageFromSession(ref string strText, ref PageHeaderInfoType textType)
        {
            HeaderControl.GetMessageFromSession(ref strText, ref textType);
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        protected bool IsMessageInSession()
        {
            return HeaderControl.IsMessageInSession();
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        protected string GetMessageInSession()
        {
            return HeaderControl.GetMessageInSession();
        }

        [Obsolete("We need something like SetSiteHeader in FundamentalBasePage...")]
        protected void ClearMessageInSession()
        {
            HeaderControl.ClearMessageInSession();
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult ToggleAlertAvailability()
        {
            return PerformWebMethodAction(DoToggleAlertAvailability, true);
        }

        /// <summary>
        /// Toggles the user's alert availability first. It then returns the alerts on/off tile info
        /// built afterwards, so the client gets the new state.
        /// </summary>
        internal static PageMethodResult DoToggleAlertAvailability()
        {
            Users.UserManager.ToggleAlertAvailability();
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                StatusDescription = null,
                Result = MenuManager.GetTileInfoAlertsOnOff()
            };
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = true)]
        public static bool RefreshLogin()
        {
            Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);
            if (!(HttpContext.Current.User is Evtaria.Web.Security.EnterpriseAlert.MMPrincipal) || !(HttpContext.Current.User.Identity.IsAuthenticated))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The signature for page-method bodies run by PerformWebMethodAction. The returned object
        /// becomes the Result, unless it is already a PageMethodResult.
        /// </summary>
        public delegate Object WebMethodAction();
    }
}
