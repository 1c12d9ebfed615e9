/*
 * Serves the login page: page lifecycle handlers decide what the form shows or where the request
 * is sent, and static page methods called from client script do the actual sign-in and the
 * first-login administrator setup. OnPageInit runs first and may redirect or return early
 * depending on the "action" query parameter, the signed-in principal, error details in the query
 * and the configured authentication mode. OnPageLoad then sets the header text and prefills
 * fields, and OnPagePreRender sets which login controls and forgot-password links are visible. The
 * first-login flow is driven by the "FirstLogin" value in the "MMEA" key-value collection together
 * with CanUpdateAdminPassword. InitialView reads both to pick the view, and OnSetCredentials
 * checks them again before writing the new administrator credentials and setting the flag to "1".
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;

using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using EAPortal.Auth;
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;
using EAPortal.Old_App_Code.UI.Managers;

using Evtaria.Models;
using Evtaria.Models.PageFrame;
using Evtaria.Web;
using Evtaria.Web.Authentication;
using Evtaria.Web.Helper;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.ActiveDirectory;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Modules;

using Owin;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// C# version of the Login Web Form
    /// </summary>
    public partial class Login : BasePageSlim
    {
        /// <summary>
        /// Payload put into PageMethodResult.Result by CompleteLoginAction when a login succeeds,
        /// including the redirect cases for missing module settings and a missing license.
        /// </summary>
        public class CompleteLoginResult
        {
            /// <summary>
            /// Empty on a normal login; set to "Start.aspx" when module settings were not received
            /// and to "License.aspx" when the system is unlicensed.
            /// </summary>
            public string RedirectTo { get; set; }

            /// <summary>
            /// True when the user's color theme read before Membership.ValidateUser differs from
            /// the one read after the successful login steps.
            /// </summary>
            public bool BrowserRefesh { get; set; }
        }

        #region AdditionalPageMethodResults

        /// <summary>
        /// Returned as the Result of the error results from OnValidatePassword; None is not
        /// returned by any method here.
        /// </summary>
        public enum ValidatePasswordResults
        {
            None,
            PasswordEmpty,                  // check result message for details on next error condition
            PasswordInvalidForPolicy,       // check result message for details on this error condition
        }

        /// <summary>
        /// One value per outcome of OnSetCredentials. The empty and invalid cases come with an
        /// Error status, while OK and CredentialsAlreadyProvided both come with an OK status, so
        /// callers must read Result to tell them apart.
        /// </summary>
        public enum SetCredentialsResult
        {
            None,
            PasswordEmpty,                  // check result message for details on next error condition
            PasswordInvalidForPolicy,       // check result message for details on this error condition
            CredentialsAlreadyProvided,     // first login admin credentials already set, no update performed
            OK,                             // credentials updated
            EmailEmpty,                     // check result message for details on next error condition
            EmailInvalid,                   // check result message for details on this error condition
        }

        #endregion

        #region inner types

        /// <summary>
        /// InitialView only ever yields SelectAdminPassword or loginContainer; the other values are
        /// not produced here.
        /// </summary>
        public enum LoginViews
        {
            NoLoginView = 0,
            SelectAdminPassword,//switch to preestablished Admin username & ask to set password
            EnterContactDetails,//switch to email and mobile number
            loginContainer,//default view of username and password
        }

        #endregion

        #region Session Keys

        /// <summary>
        /// Session key for the destination URL after login.
        /// </summary>
        public const string SESSION_KEY_LOGIN_DESTINATION_URL = "SESSION_KEY_LOGIN_DESTINATION_URL";

        #endregion

        /// <summary>
        /// Query parameter name that OnPageLoad reads to detect the post-installation first login.
        /// </summary>
        private const string QUERY_PARAM_KEY_IDENTIFIER = "identifier";

        /// <summary>
        /// Compared case-insensitively with the "identifier" parameter, so "PostInstallation" also
        /// matches.
        /// </summary>
        private const string QUERY_PARAM_VALUE_POST_INSTALLATION = "postinstallation";

        /// <summary>
        /// Used both to prefill the name box after installation and by CanUpdateAdminPassword,
        /// which requires the single existing profile to carry this username.
        /// </summary>
        private const string DEFAULT_USERNAME = "Administrator";

        #region Page Logic

        /// <summary>
        /// Determines the initial login view:
        /// --> InitialView returns LoginViews.SelectAdminPassword if first login tag is missing/false and 
        ///     CanUpdateAdminPassword returns true.
        /// </summary>
        public LoginViews InitialView
        {
            // A "FirstLogin" value other than "1", including a missing one, makes the getter ask
            // CanUpdateAdminPassword. If that is true the admin-password view is returned;
            // otherwise the flag is written as "1" through KeyValueCollectionManager. Every other
            // path ends in the default username/password view.
            get
            {
                try
                {
                    // The data context is created per call and disposed when the block ends, so it
                    // is not shared with other requests.
                    using (MMEADataContext context = BaseDataManager.GetDataContext())
                    {
                        if (KeyValueCollectionManager.GetValueString(context, "MMEA", "FirstLogin", null) != "1")
                        {
                            if (CanUpdateAdminPassword(context))
                                return LoginViews.SelectAdminPassword;
                            else
                                KeyValueCollectionManager.UpdateValue(context, "MMEA", "FirstLogin", null, "1");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading or writing the flag is only logged, so a database
                    // problem falls back to the normal login view instead of failing the page.
                    Logger.LogErrorFormat("Unexpected error determining initial view: '{0}'", Logger.FormatExceptionLogString(ex));
                }

                // Reached when the flag is already "1", when the admin password cannot be updated,
                // or after an exception.
                return LoginViews.loginContainer;
            }
        }

        #region Page Actions

        /// <summary>
        /// Matched by name against the "action" request parameter. Logout and CloseIfPopUp are
        /// compared case-sensitively with ==, while LoginWithAad is compared ignoring case.
        /// </summary>
        public enum Actions
        {
            Logout,
            CloseIfPopUp,
            LoginWithAad
        }

        #endregion

        public override bool DocumentEdgeModeEnabled
        {
            get
            {
                return true;
            }
        }

        protected override bool AuthenticationDisabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and each early return skips everything after it: popup
        /// close, logout, an already signed-in MM principal, error details in the query, Windows
        /// database auth mode, an AAD-authenticated request, then session warnings. Only after all
        /// of these does the first-GET user-context restore run and the name box get focus.
        /// </summary>
        protected override void OnPageInit(EventArgs e)
        {
            // The info header is only required when the application setting to show the signup
            // link on the login page is on.
            m_header.InfoHeaderRequired = ApplicationSettings.ShowSignupLinkOnLoginPage;

            string title;
            string message;

            // For action=CloseIfPopUp, the page adds the blank script include and registers a
            // startup script built from the "CloseEverythingAndRedirectToPage" call targeting
            // Login.aspx, then stops init.
            if (WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.action) == Login.Actions.CloseIfPopUp.ToString())
            {
                Page.ClientScript.RegisterClientScriptInclude("blank", "../scripts/blank" + JS);

                string closeWindowScript = WebIOHelper.GetInstance().GetCompiledRequestUrl("CloseEverythingAndRedirectToPage", new object[] { new Evtaria.Web.Helper.RequestParam[0] }, "Login.aspx", false);

                // The script's own hash code is used as the registration key, so registering the
                // same script twice in one request adds it only once.
                this.Page.ClientScript.RegisterStartupScript(closeWindowScript.GetType(), closeWindowScript.GetHashCode().ToString(), closeWindowScript, true);
                return;
            }
            else if (WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.action) == Login.Actions.Logout.ToString())
            {
                // Explicitly logout and delete cookie prior to redirect!
                // Note: Without it the login form would not be rendered again. 
                // The original request of a protected page would redirect (via WindowsAuth module) to this page again
#pragma warning disable CS0618 // obsolete
                LogoutHandler.Logout(this);
#pragma warning restore CS0618
                // The redirect must follow the logout call so the next request reaches the login
                // page without the old authentication cookie.
                UrlManager.RedirectToLoginPage();
                return;
            }
            else
            {
                // Any request that is not a logout clears the session's logout flag. A user whose
                // principal is already an MMPrincipal does not need the form and is sent to the
                // home page.
                HttpContext.Current.Session.SetLogoutStateToSession(false);
                if (this.Context.User is Evtaria.Web.Security.EnterpriseAlert.MMPrincipal)
                {
                    UrlManager.RedirectToHomePage();
                    return;
                }
            }

            // When the query carries error details, the message is stored in the session as a
            // warning. The request then goes back to the login page if EA authentication is
            // enabled, or to the error page otherwise.
            if (global::pages_Error.GetErrorFromQuery(out title, out message))
            {
                HeaderControl.SaveMessageInCurrentSession(message, PageHeaderInfoType.Warning, title, true);
                if (AuthenticationModesExtensions.IsEAAuthEnabled(AuthConfiguration.AuthenticationMode))
                    UrlManager.RedirectToLoginPage();
                else
                    UrlManager.RedirectToErrorPage();
            }

            // With Windows authentication configured in the database the form login is not
            // offered, so the access-denied warning is stored and the request goes to the error
            // page.
            if (ActiveDirectoryManager.GetDBAuthenticationMode() == Evtaria.Models.ActiveDirectory.AuthenticationModes.Windows)
            {
                HeaderControl.SaveMessageInCurrentSession(Resources.UserMessages.LOGIN_ACCESS_DENIED, PageHeaderInfoType.Warning, Resources.UserMessages.LOGIN_ACCESS_DENIED_TITLE, true);
                UrlManager.RedirectToErrorPage();
                return;
            }
            else if (Request.IsAuthenticated && AuthenticationModesExtensions.IsAadAuthEnabled(AuthConfiguration.AuthenticationMode))
            {
                // An already authenticated request while AAD auth is enabled gets the AAD
                // access-denied warning and is logged out. It is then redirected the same way as
                // the query-error case above.
                HeaderControl.SaveMessageInCurrentSession(Resources.UserMessages.LOGIN_AAD_ACCESS_DENIED, PageHeaderInfoType.Warning, Resources.UserMessages.LOGIN_ACCESS_DENIED_TITLE, true);

#pragma warning disable CS0618 // obsolete
                LogoutHandler.Logout(this);
#pragma warning restore CS0618
                if (AuthenticationModesExtensions.IsEAAuthEnabled(AuthConfiguration.AuthenticationMode))
                    UrlManager.RedirectToLoginPage();
                else
                    UrlManager.RedirectToErrorPage();
                return;
            }

            // Clear Tab Session States
            ExtendedTabControl.ClearAllSessionStates();

            // Check for warnings from base init that may prevent correct displaying (such as impersonation failed)
            string strMessage = GetMessageInSession();
            // With the AD security-issue message still in the session, init stops here and leaves
            // the message for OnPageLoad, which shows it and disables the inputs.
            if (strMessage == Resources.UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD)
            {
                return;
            }

            // Only on the first GET: the user context is restored once unconditionally, and again
            // when the current user is a RolePrincipal whose identity is a non-anonymous,
            // authenticated, impersonating WindowsIdentity and Membership.ValidateUser accepts
            // empty credentials.
            if (!IsPostBack)
            {
                // The MMUserContext may not be set correctly now due to the fact that the authentication
                // token might not be available when it was first initialized.  This extra code fixes it.
                Evtaria.Web.Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);
                RolePrincipal rolePrincipal = null;
                WindowsIdentity identity = null;
                if (HttpContext.Current.User != null)
                {
                    rolePrincipal = HttpContext.Current.User as RolePrincipal;
                }

                if (rolePrincipal != null)
                {
                    identity = rolePrincipal.Identity as WindowsIdentity;
                }

                if (identity != null &&
                    !identity.IsAnonymous &&
                    identity.ImpersonationLevel == TokenImpersonationLevel.Impersonation &&
                    identity.IsAuthenticated &&
                    Membership.ValidateUser(string.Empty, string.Empty))
                {
                    Evtaria.Web.Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);
                }
            }

            // The "page" parameter is expected to be Base64 of UTF-8 text. For example,
            // "U3RhcnQuYXNweA==" decodes to "Start.aspx"; invalid Base64 throws a FormatException,
            // which is swallowed so the trimmed raw value is kept.
            string returntoAfterLogin = WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.page);
            if (returntoAfterLogin.Length > 0)
            {
                try
                {
                    returntoAfterLogin = Encoding.UTF8.GetString(Convert.FromBase64String(returntoAfterLogin.Trim()));
                }
                catch { }
            }
            // Reached only when no earlier branch returned; OnPageLoad may move focus to the
            // password box on post-installation requests.
            m_inputName.Focus();
        }


        /// <summary>
        /// If a session message exists, it replaces the default header, and then the login-specific
        /// defaults below are skipped for this request.
        /// </summary>
        protected override void OnPageLoad(object sender, EventArgs e)
        {
            HttpContext.Current.Session.SetLogoutStateToSession(false);

            // Check for warnings from base init that may prevent correct displaying (such as impersonation failed)
            string strMessage = GetMessageInSession();
            if (!string.IsNullOrEmpty(strMessage))
            {
                // Inputs are disabled in Active Single Sign-On or Active Directory mode, or when
                // the message is the AD security issue, so the form cannot be submitted in those
                // states.
                if (AuthConfiguration.AuthenticationMode == AuthenticationModes.Authentication_Active_Single_Sign_On ||
                    AuthConfiguration.AuthenticationMode == AuthenticationModes.Active_Directory ||
                    strMessage == Resources.UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD)
                {
                    m_lblName.Enabled = false;
                    m_lblPassword.Enabled = false;
                    m_inputName.Enabled = false;
                    m_inputPassword.Enabled = false;
                }

                m_header.SetHeader(strMessage, PageHeaderInfoType.Error);
                HeaderControl.ShowMessage(this, "NoPermissions", strMessage, null, HeaderTypes.Error);

                // The message is cleared after it is shown once, so a reload shows the default
                // header.
                ClearMessageInSession();
            }
            else
            {
                // Subscriptions count as available only if the provider is MembershipProviderEA,
                // the license allows subscriptions, and free CALs remain. For example, with 10
                // subscription CALs, a count of 9 keeps the flag true, while a count of 10 or a
                // null count sets it false.
                bool bSubscriptionsAreLicensed = false;

                if (Membership.Provider is MembershipProviderEA)
                {
                    bSubscriptionsAreLicensed = ((MembershipProviderEA)Membership.Provider).AreSubscriptionsLicensed();

                    if (bSubscriptionsAreLicensed)
                    {
                        // check if subscriptions can be registered if subscription CALs are available
                        int nNumberOfSubscriptionCALs = ((MembershipProviderEA)Membership.Provider).GetNumberOfSubscriptionCALs();
                        using (SubscriptionUsersTableAdapter subscriptionUsersTableAdapter = new SubscriptionUsersTableAdapter())
                        {
                            int? nNumberOfCreatedSubscriptions = subscriptionUsersTableAdapter.GetCount();
                            if (nNumberOfCreatedSubscriptions == null || nNumberOfCreatedSubscriptions.Value >= nNumberOfSubscriptionCALs)
                            {
                                bSubscriptionsAreLicensed = false; // no more CALs free
                            }
                        }
                    }
                }

                if (bSubscriptionsAreLicensed == false)
                {
                    m_header.SetHeader(Resources.UserMessages.HEADER_TEXT_LOGIN_DEFAULT, PageHeaderInfoType.Info);
                }
                else
                {
                    // The resource text takes the opening anchor for
                    // SubscriptionUsers.aspx?register=1 as {0} and the closing tag as {1}, so the
                    // registration link wraps whatever text the resource puts between them.
                    m_header.SetHeader(string.Format(Resources.UserMessages.HEADER_TEXT_LOGIN_DEFAULT_WITH_SUBSCRIPTIONS,
                        "<a href='SubscriptionUsers.aspx?register=1' class='lightLink'>", "</a>"),
                        PageHeaderInfoType.Info);
                }

                // Both the post-installation hint and the AAD challenge run only on the first GET,
                // not on postbacks.
                if (!this.IsPostBack)
                {
                    // Show hint for first login with pre-defined admin account
                    if (QUERY_PARAM_VALUE_POST_INSTALLATION.Equals(this.Request.Params[QUERY_PARAM_KEY_IDENTIFIER], StringComparison.OrdinalIgnoreCase))
                    {
                        // After installation the predefined administrator name is filled in and
                        // focus moves to the password box.
                        m_inputName.Text = DEFAULT_USERNAME;
                        m_inputPassword.Focus();
                        m_header.SetHeader(Resources.UserMessages.HEADER_TEXT_FIRST_LOGIN, PageHeaderInfoType.Info);
                    }

                    if (Login.Actions.LoginWithAad.ToString().Equals(WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.action), StringComparison.OrdinalIgnoreCase))
                    {
                        // For action=LoginWithAad, the challenge is issued here rather than in
                        // init, after the header setup.
                        LoginWithAad(Context);
                    }
                }
            }
        }


        /// <summary>
        /// Lets callers outside the page start the AAD login, but only in
        /// Authentication_Active_Single_Sign_On mode; in every other mode it does nothing.
        /// </summary>
        public static void AutoLoginWithAad(HttpContext httpContext)
        {
            if (AuthConfiguration.AuthenticationMode != AuthenticationModes.Authentication_Active_Single_Sign_On)
                return;

            LoginWithAad(httpContext);
        }


        /// <summary>
        /// Does nothing when the request is already authenticated or AAD auth is not enabled.
        /// Otherwise it issues an OWIN authentication challenge for the "OpenIdConnect" scheme,
        /// using the configured AAD redirect URI as the return address.
        /// </summary>
        protected static void LoginWithAad(HttpContext httpContext)
        {
            if (httpContext.Request.IsAuthenticated)
                return;

            if (!AuthenticationModesExtensions.IsAadAuthEnabled(AuthConfiguration.AuthenticationMode))
                return;

            var owinContext = httpContext.GetOwinContext();
            var authProperties = new Microsoft.Owin.Security.AuthenticationProperties { RedirectUri = AuthConfiguration.AAD.RedirectUri };
            owinContext.Authentication.Challenge(authProperties, new[] { "OpenIdConnect" });
        }


        protected override void OnPagePreRender(EventArgs e)
        {
            // In Aad mode the AAD forgot-password link replaces the normal one;
            // both are hidden when forgot-password is disabled.
            m_lnkForgotPassword.Visible = !ApplicationSettings.ForgotPasswordDisabled && AuthConfiguration.AuthenticationMode != AuthenticationModes.Aad;
            // The AAD button is shown only in Aad mode, the same mode that hides the normal
            // forgot-password link.
            m_btnLoginWithAad.Visible = AuthConfiguration.AuthenticationMode == AuthenticationModes.Aad;
            m_lnkForgotPasswordAad.Visible = !ApplicationSettings.ForgotPasswordDisabled && AuthConfiguration.AuthenticationMode == AuthenticationModes.Aad;

            // Only in Aad mode, where the AAD button is visible, does the login button get an
            // inline float:left.
            if (AuthConfiguration.AuthenticationMode == AuthenticationModes.Aad)
                m_btnLogin.CssStyle["float"] = "left";
        }

        #endregion

        /// <summary>
        /// Client-callable POST page method with session access; the work is done in
        /// CompleteLoginAction inside PerformWebMethodAction.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult CompleteLogin(string strUsername, string strPassword)
        {
            return PerformWebMethodAction(() =>
            {
                return CompleteLoginAction(strUsername, strPassword);
            }, false);
        }

        /// <summary>
        /// Implementation for CompleteLogin webmethod.
        /// </summary>
        internal static PageMethodResult CompleteLoginAction(string strUsername, string strPassword)
        {
            // Steps run in order: reset the logout flag, set the default culture, wait, check the
            // username, record the theme, validate, restore the user context, run the language
            // login, and clear header messages. The result is then built and may be redirected by
            // the module-settings checks. Any exception ends in an ERROR result rather than
            // propagating.
            try
            {
                HttpContext.Current.Session.SetLogoutStateToSession(false);

                LanguageDisplayManager.SetDefaultLanguageCulture();

                // Every attempt, valid or not, waits 500 ms before the username and credentials
                // are checked.
                Thread.Sleep(500);

                // Only the username is required here; an empty password is passed to
                // Membership.ValidateUser, which decides.
                if (string.IsNullOrEmpty(strUsername))
                {
                    Logger.LogWarn("Could not authenticate user. No username was provided.");
                    return new PageMethodResult()
                    {
                        Status = "ERROR",
                        StatusTitle = Resources.StringTable.ERROR_LOGIN_TITLE_FIELDS_REQUIRED,
                        StatusDescription = Resources.StringTable.LOGIN_ERROR_USERNAME_REQUIRED
                    };
                }

                // The theme is read before validation so it can be compared with the theme after
                // login to set BrowserRefesh.
                ColorThemes old_colorTheme = ThemeManager.GetUserColorTheme();

                if (!Membership.ValidateUser(strUsername, strPassword))
                {
                    Logger.LogWarnFormat("Could not authenticate user '{0}'. The provided username/password is not valid.", strUsername);

                    string strAuthFailedDetails;
                    if (ApplicationSettings.ForgotPasswordDisabled)
                    {
                        // Without the forgot-password feature the message is only the
                        // provider-specific error text.
                        strAuthFailedDetails = string.Format(
                            Resources.UserMessages.HEADER_TEXT_LOGIN_ERROR,
                            Membership.Provider.ToString());
                    }
                    else
                    {
                        // The username is URL-encoded with UrlEncodeUnicode and appended as the
                        // Username query parameter of the ForgotPassword.aspx link.
                        string strForgotPasswordPageUrl = string.IsNullOrEmpty(strUsername) ? "ForgotPassword.aspx" : "ForgotPassword.aspx?Username=" + HttpUtility.UrlEncodeUnicode(strUsername);
                        strAuthFailedDetails = string.Format(Resources.UserMessages.HEADER_TEXT_LOGIN_ERROR, Membership.Provider.ToString());
                        // FORGOT_PWD_LINK receives the opening bold, underlined anchor as {0} and
                        // its closing tags as {1}, appended after two line breaks.
                        strAuthFailedDetails = strAuthFailedDetails + "<br/><br/>" + string.Format(Resources.StringTable.FORGOT_PWD_LINK, string.Format("<a href='{0}'><b><u>", strForgotPasswordPageUrl), "</u></b></a>");
                    }
                    return new PageMethodResult()
                    {
                        Status = "ERROR",
                        StatusTitle = Resources.StringTable.ERROR_LOGIN_TITLE_AUTH_FAILED,
                        StatusDescription = strAuthFailedDetails,
                    };
                }

                // Currently we need to recall this for already pseudo impersonated Active Directory users,
                // otherwise their identity will not be restored correctly
                Evtaria.Web.Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);

                LanguageDisplayManager.Login();

                Logger.LogDebugFormat("User '{0}' was successfully authenticated.", strUsername);

                HeaderControl.ClearMessageInSession();

                CompleteLoginResult completeLoginResult = new CompleteLoginResult()
                {
                    RedirectTo = string.Empty,
                    BrowserRefesh = old_colorTheme != ThemeManager.GetUserColorTheme()
                };

                // Both checks below still return an OK status because the credentials were valid;
                // only RedirectTo and the loading text change.
                ModuleSettings moduleSettings = ComponentManagerProxy.Instance.GetModuleSettings();

                if (moduleSettings == null)
                {
                    Logger.LogWarn("Requested module settings were not received in time. Redirecting to system status page...");

                    completeLoginResult.RedirectTo = "Start.aspx";
                    return new PageMethodResult()
                    {
                        Status = PAGE_METHOD_STATUS_OK,
                        StatusDescription = Resources.UserMessages.LOADING_TEXT_CHECKING_KERNEL_STATUS,
                        Result = completeLoginResult
                    };
                }

                if (!moduleSettings.Licensed)
                {
                    Logger.LogWarn("System is not licensed or license has expired. Redirecting to license page...");

                    completeLoginResult.RedirectTo = "License.aspx";
                    return new PageMethodResult()
                    {
                        Status = PAGE_METHOD_STATUS_OK,
                        StatusDescription = Resources.UserMessages.LOADING_TEXT,
                        Result = completeLoginResult
                    };
                }

                // The public DNS post-login step runs only when the current request's handler is
                // this Login page type.
                if (HttpContext.Current.Handler is Login)
                {
                    PublicDNSManager.AfterLoginPageLogin();
                }

                return new PageMethodResult()
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    StatusDescription = Resources.UserMessages.LOADING_TEXT,
                    Result = completeLoginResult
                };
            }
            catch (DbException ex)
            {
                // Database exceptions are caught before the general catch so they get the
                // database-specific message; both paths log the details and write an event-log
                // entry.
                WebDiagnostics.WriteEventLogEntry(Logger.FormatExceptionLogString(ex), EventLogEntryType.Error);
                Logger.LogErrorFormat("Database error while logging in user '{0}'. Exception: {1}", strUsername, Logger.FormatExceptionLogString(ex));
                return new PageMethodResult()
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_DB_GENERAL
                };
            }
            catch (Exception ex)
            {
                WebDiagnostics.WriteEventLogEntry(Logger.FormatExceptionLogString(ex), EventLogEntryType.Error);
                Logger.LogErrorFormat("Unexpected error while logging in user '{0}'. Exception: {1}", strUsername, Logger.FormatExceptionLogString(ex));
                return new PageMethodResult()
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_GENERAL_UNKNOWN
                };
            }
        }

        /// <summary>
        /// Client-callable POST page method that checks a candidate password through
        /// OnValidatePassword.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult ValidatePassword(string strPassword)
        {
            return PerformWebMethodAction(() =>
            {
                return OnValidatePassword(strPassword);
            }, false);
        }

        /// <summary>
        /// Implementation for ValidatePassword webmethod.
        /// </summary>
        public static PageMethodResult OnValidatePassword(string strPassword)
        {
            // An empty or null password gives PasswordEmpty; a policy failure gives
            // PasswordInvalidForPolicy with the details from PasswordManager as the description. A
            // passing password gives an OK status with no Result.
            if (string.IsNullOrEmpty(strPassword))
            {
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.ERROR_LOGIN_TITLE_FIELDS_REQUIRED,
                    Resources.StringTable.FORGOT_PWD_RESET_ERROR_REQUIRED,
                    ValidatePasswordResults.PasswordEmpty);
            }

            string strPwdDetails;
            if (!PasswordManager.ValidatePWD(strPassword, out strPwdDetails))
            {
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.FORGOT_PWD_RESET_ERROR_TITLE_PWD_STRENGTH,
                    strPwdDetails,
                    ValidatePasswordResults.PasswordInvalidForPolicy);
            }

            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK
            };
        }

        /// <summary>
        /// Client-callable POST page method for the first-login administrator setup, implemented by
        /// OnSetCredentials.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SetCredentials(string strNewPassword, string strEmail, string strMobile)
        {
            return PerformWebMethodAction(() =>
            {
                return OnSetCredentials(strNewPassword, strEmail, strMobile);
            }, false);
        }

        /// <summary>
        /// Returns true only when exactly one profile exists, a profile named "Administrator" with
        /// the Administrator role exists, and the Administrator-role password is empty or equals
        /// the hash of an empty string computed with the role value. For example, a second profile
        /// makes it false whatever the password is.
        /// </summary>
        private static bool CanUpdateAdminPassword(MMEADataContext context)
        {
            // We only update one profile - if there is more than one profile configured do not do anything
            // Also check if profile is of type admin (Administrator = 1) and the username don't differ:
            // The username should only changed on application installation -> we have to trust the system
            //     -> relying explicitly on username and role type should be sufficient (even though more profiles are present)
            if (ProfileDataManager.GetNumberOfProfiles(context) != 1 || !ProfileDataManager.ProfileExists(context, DEFAULT_USERNAME, (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.Administrator))
                return false;

            // Get password and check if we have a password already
            string sourcePass = ProfileDataManager.GetProfilePassword(context, (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.Administrator);

            // check empty password or hash of an empty password
            if (string.IsNullOrEmpty(sourcePass) || sourcePass == CryptHelper.ComputeHash((long)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.Administrator, ""))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Implementation for SetCredentials webmethod.
        /// </summary>
        public static PageMethodResult OnSetCredentials(string strNewPassword, string strEmail, string strMobile)
        {
            // Give db some time to process login tag
            Thread.Sleep(500);

            // Check if input is acceptable:

            // - Check if password is set:
            if (string.IsNullOrEmpty(strNewPassword))
            {
                // Inputs are checked in order: empty password, password policy, blank email, then
                // email format; the first failure decides the result. The mobile number is not
                // checked and may be empty.
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.ERROR_LOGIN_TITLE_FIELDS_REQUIRED,
                    Resources.StringTable.FORGOT_PWD_RESET_ERROR_REQUIRED,
                    SetCredentialsResult.PasswordEmpty);
            }

            string strPwdDetails;
            if (!PasswordManager.ValidatePWD(strNewPassword, out strPwdDetails))
            {
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.FORGOT_PWD_RESET_ERROR_TITLE_PWD_STRENGTH,
                    strPwdDetails,
                    SetCredentialsResult.PasswordInvalidForPolicy);
            }

            // - Check for email address:
            if (ValidationManager.IsNullOrWhiteSpace(strEmail))
            {
                // Blank includes whitespace-only input, so "   " gives EmailEmpty rather than
                // EmailInvalid.
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.TITLE_FIELD_REQUIRED,
                    Resources.StringTable.LOGIN_ENTER_CT_EMAIL_REQUIRED,
                    SetCredentialsResult.EmailEmpty);
            }
            if (!ValidationManager.ValidateEmail(strEmail))
            {
                return new PageMethodResult(
                    PageMethodStatusTypes.Error,
                    Resources.StringTable.TITLE_FIELD_REQUIRED,
                    Resources.StringTable.LOGIN_ENTER_CT_EMAIL_ERROR,
                    SetCredentialsResult.EmailInvalid);
            }

            // The first-login state is checked again inside the same context that does the update.
            // If the flag is already "1" or the admin password can no longer be set, nothing is
            // written.
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // only update credentials on an installation with preset credentials:
                if (KeyValueCollectionManager.GetValueString(context, "MMEA", "FirstLogin", null) != "1" && CanUpdateAdminPassword(context))
                {
                    // The public DNS first-login step runs before the profile and flag updates.
                    PublicDNSManager.AfterFirstLogin(context);

                    //update basic infos of administrator everything is ok now...
                    ProfileDataManager.UpdateBasicInfos(
                        context,
                        1,
                        strNewPassword,
                        strEmail,
                        strMobile);

                    //do not ask at the next login anymore
                    KeyValueCollectionManager.UpdateValue(context, "MMEA", "FirstLogin", null, "1");

                    // Changes made on this context by the calls above are submitted together here.
                    // If this throws, no OK result is returned and the exception goes to the
                    // PerformWebMethodAction wrapper.
                    context.SubmitChanges();

                    // OK status with Result OK signals the credentials were written and FirstLogin
                    // is now "1".
                    return new PageMethodResult()
                    {
                        Status = PAGE_METHOD_STATUS_OK,
                        Result = SetCredentialsResult.OK
                    };
                }
                else
                {
                    // An OK status with null title and message, so only Result shows that the
                    // credentials were already set and nothing changed.
                    return new PageMethodResult(
                        PageMethodStatusTypes.OK,
                        null,
                        null,
                        SetCredentialsResult.CredentialsAlreadyProvided);
                }
            }
        }
    }
}
