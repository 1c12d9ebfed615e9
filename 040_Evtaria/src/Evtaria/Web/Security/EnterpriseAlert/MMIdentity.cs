/*
 * Holds the signed-in user's identity and principal for web requests and restores them from
 * session state. MMIdentity carries the user record, the authentication flag, the legacy contact
 * addresses, a time zone that raises a change event, and cache timestamps. MMPrincipal wraps one
 * MMIdentity and records how it was authenticated. RestoreUserContextFromSession reads a principal
 * stored under a fixed session key, optionally validates it, and assigns it to HttpContext.User,
 * so Current on either class sees it for the rest of the request. When the session holds nothing,
 * RestoreUserContextOrLoginAsADUser asks the membership provider to validate empty credentials and
 * then reads the session again.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Web;
using Evtaria.Web.Http;
using Evtaria.Web.UI;
using Evtaria.Web.UI.EnterpriseAlert;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using EAPortal.Auth;

namespace Evtaria.Web.Security.EnterpriseAlert
{
    #region IÓdentity

    // For this project, there are the MMUser, MMIdentity and the MMPrincipal class. 
    #region MMIdentity

    [Serializable]
    public class MMIdentity : RoleUser, System.Security.Principal.IIdentity, ISecurityIdentity
    {
        private const bool IsObsoleteError = true;

        private const bool IsToDoError = false;

        /// <summary>
        /// Returns null whenever the request's User is not an MMPrincipal, including when no user
        /// is set, so callers must null-check before reading members.
        /// </summary>
        static public MMIdentity Current
        {
            get
            {
                MMPrincipal currentPrincipal = HttpContextManager.GetCurrentHttpContext().User as MMPrincipal;
                if (currentPrincipal == null)
                    return null;
                else
                    return currentPrincipal.MMIdentity;
            }
        }

        /// <summary>
        /// Stays null until SetTimeZone finds a system zone whose id matches.
        /// </summary>
        private TimeZoneInfo m_timeZone;

        /// <summary>
        /// Handlers are excluded from serialization, so an identity recreated by deserialization
        /// starts with no TimeZoneChanged subscribers and they must subscribe again.
        /// </summary>
        [NonSerialized]
        private DateTimeManager.TimeZoneChangedHandler m_timeZoneChanged;


        /// <summary>
        /// Plain storage; neither constructor sets it, so it stays null until a caller assigns it.
        /// </summary>
        public int? EntityId
        {
            get { return m_EntityId; }
            set { m_EntityId = value; }
        }
        /// <summary>
        /// Set only by the full constructor; the parameterless constructor leaves it null and
        /// IsAuthenticated false.
        /// </summary>
        public string AuthenticationType
        {
            get { return m_strAuthenticationType; }
        }
        public bool IsAuthenticated
        {
            get { return m_bIsAuthenticated; }
        }
        /// <summary>
        /// Null on an identity built with the parameterless constructor; IsAdmin and IsGlobalAdmin
        /// below delegate to this object.
        /// </summary>
        public UserInfo UserInfo
        {
            get {  return m_UserInfo;  }
        }

        /// <summary>
        /// These timestamps are only stored here and are not read anywhere in this class.
        /// </summary>
        public DateTime? TimestampEventProviders
        {
            get { return m_timestampEventProviders; }
            set { m_timestampEventProviders = value; }
        }
        public DateTime? TimestampTimeZones
        {
            get { return m_timestampTimeZones; }
            set { m_timestampTimeZones = value; }
        }
        public DateTime? TimestampComponents
        {
            get { return m_timestampComponents; }
            set { m_timestampComponents = value; }
        }

        /// <summary>
        /// How much he's worth
        /// </summary>
        [Obsolete("Use RoleManager methods instead...", false)]
        public int SecurityLevel
        {
            get { return m_nSecurityLevel; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead MMUSer.Row.AddressMobile
        /// </summary>
        [Obsolete("Don't use this!", false)]
        public string AddressMobile
        {
            get { return m_strAddressMobile; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead MMUSer.Row.AddressEmail
        /// </summary>
        [Obsolete("Don't use this!", false)]
        public string AddressEmail
        {
            get { return m_strAddressEmail; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead MMUSer.Row.AddressSIP
        /// </summary>
        [Obsolete("Don't use this!", false)]
        public string AddressSIP
        {
            get { return m_strAddressSIP; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead MMUSer.Row.AddressPager
        /// </summary>
        [Obsolete("Don't use this!", false)]
        public string AddressPager
        {
            get { return m_strAddressPager; }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead MMUSer.Row.AddressPhone
        /// </summary>
        [Obsolete("Don't use this!", false)]
        public string AddressPhone
        {
            get { return m_strAddressPhone; }
        }

        public bool IsAdmin
        {
            get { return UserInfo.IsAdmin(); }
        }

        public bool IsGlobalAdmin
        {
            get { return UserInfo.IsGlobalAdmin(); }
        }

        /// <summary>
        /// Uses the enum-based base constructor, so no membership provider is consulted; ID stays
        /// 0, which makes every IsUserAuthenticated overload return false for this instance.
        /// MMPrincipal.Current uses it as a fallback.
        /// </summary>
        public MMIdentity() : base(string.Empty, UserPresenceStates.Online)
        {
        }

        /// <summary>
        /// Use this constructor if a user logs in
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="nSecurityLevel"></param>
        /// <param name="strAddressMobile"></param>
        /// <param name="strAddressEmail"></param>
        /// <param name="strAddressSIP"></param>
        /// <param name="strAddressPager"></param>
        /// <param name="strAddressPhone"></param>
        /// <param name="strAuthenticationType">Use string.Empty if not authenticated</param>
        /// <param name="bIsAuthenticated"></param>
        /// <param name="strPresence"></param>
        public MMIdentity(UserInfo userInfo, int nSecurityLevel, string strAddressMobile, string strAddressEmail, string strAddressSIP, string strAddressPager, string strAddressPhone, string strAuthenticationType, bool bIsAuthenticated, string strPresence) : base(string.Empty, strPresence)
        {
            // The logged in user has its identity assigned with this ctor
            if (userInfo == null) 
                throw new ArgumentNullException("Can't construct MMIdentity. User info is null.");

            // The string-presence base constructor has already run and thrown if
            // Membership.Provider is not an IMembershipProvider. ID and Name are copied into the
            // RoleUser base properties that IsUserAuthenticated and the logging read.
            this.ID = userInfo.Id;
            this.Name = userInfo.Name;
            this.m_UserInfo = userInfo;
            this.m_bIsAuthenticated = bIsAuthenticated;
            this.m_strAuthenticationType = strAuthenticationType;
            this.m_nSecurityLevel = nSecurityLevel;
            this.m_strAddressMobile = strAddressMobile;
            this.m_strAddressEmail = strAddressEmail;
            this.m_strAddressSIP = strAddressSIP;
            this.m_strAddressPager = strAddressPager;
            this.m_strAddressPhone = strAddressPhone;
            // Runs last. The setter can raise TimeZoneChanged, but nothing can have subscribed yet
            // during construction.
            SetTimeZone(userInfo.TimeZoneID);
        }

        public TimeZoneInfo TimeZone
        {
            get { return m_timeZone; }
            // Assigning the value already held returns early, so the event fires only on an actual
            // change; null to null is also a no-op.
            private set
            {
                if (m_timeZone == value)
                    return;

                m_timeZone = value;

                // Trigger event...
                if (m_timeZoneChanged != null)
                    m_timeZoneChanged(this, value);
            }
        }

        public event DateTimeManager.TimeZoneChangedHandler TimeZoneChanged
        {
            // Synchronized on instance accessors locks on this object, so concurrent add and
            // remove calls cannot lose a handler from the multicast delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_timeZoneChanged += value; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_timeZoneChanged -= value; }
        }

        /// <summary>
        /// A null or empty id leaves the current zone untouched. An id that matches no system zone
        /// sets TimeZone to null through FirstOrDefault, and so does any exception. Matching
        /// ignores case, so "utc" finds the zone whose id is "UTC".
        /// </summary>
        public void SetTimeZone(string strTimeZoneId)
        {
            try
            {
                if (!string.IsNullOrEmpty(strTimeZoneId))
                {
                    TimeZone = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(timeZone => string.Equals(timeZone.Id, strTimeZoneId, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch { TimeZone = null;}
        }

        /// <summary>
        /// Tries to login as AD user from session or from http context user.
        /// </summary>
        /// <param name="validate"></param>
        /// <returns></returns>
        public static MMIdentity RestoreUserContextOrLoginAsADUser(bool validate = true)
        {
            // Login automatically
            MMIdentity aduserIdentity = RestoreUserContextFromSession(validate);
            // A principal already in session wins and no login is attempted.
            if (aduserIdentity != null)
            {
                return aduserIdentity;
            }

            // Attempt to login the user with empty credentials. Let UserManager handle it.
            if (!Membership.ValidateUser(string.Empty, string.Empty))
            {
                return null;
            }

            // Reads the session again with the same validate flag; this returns null if the
            // provider stored nothing under the key.
            return RestoreUserContextFromSession(validate);
        }

        public static MMIdentity RestoreUserContextFromSession(bool validate = true)
        {
            HttpContext httpContext = HttpContextManager.GetCurrentHttpContext();
            // Outside a request there is no session, so this returns null before any validation.
            if(httpContext == null)
                return null;

            // A missing entry returns null even when validate is true; only a present but unusable
            // entry can throw.
            if (httpContext.Session["SESSION_KEY_SECURITY_CONTEXT"] == null)
                return null;

            // Restore principal context from session...
            MMPrincipal principal = HttpContext.Current.Session["SESSION_KEY_SECURITY_CONTEXT"] as MMPrincipal;

            // With validate, a session value that is not an MMPrincipal, has no identity, or is
            // not authenticated throws instead of returning null. An Active Directory principal
            // whose request identity is unauthenticated throws only when that identity has the
            // type the authentication mode expects: ClaimsIdentity in claims modes,
            // WindowsIdentity otherwise. Any other identity type yields null.
            if (validate)
            {
                if (principal == null)
                    throw new Exception("The current principal is invalid: principal is null.");

                if (principal.MMIdentity == null)
                    throw new Exception("The current principal is invalid: principal.MMIdentity is null.");

                if (!principal.MMIdentity.IsAuthenticated)
                    throw new Exception("The current principal is invalid: principal.MMIdentity.IsAuthenticated returns false.");

                if (principal.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory && !httpContext.User.Identity.IsAuthenticated)
                {
                    // This should not happen...
                    // Why is the identity of the current context NOT authenticated?
                    if (Evtaria.Web.Authentication.AuthenticationModesExtensions.RequiresClaimsIdentity(AuthConfiguration.AuthenticationMode) && httpContext.User.Identity is ClaimsIdentity || !Evtaria.Web.Authentication.AuthenticationModesExtensions.RequiresClaimsIdentity(AuthConfiguration.AuthenticationMode) && httpContext.User.Identity is WindowsIdentity)
                        throw new Exception("The current context identity is not authenticated.");
                    else
                        return null;
                }
            }

            // Without validation, the same broken entries fall through to here and yield null.
            if(principal == null || principal.MMIdentity == null)
                return null;

            // Replacing the request's User makes MMIdentity.Current and MMPrincipal.Current return
            // this principal for the rest of the request.
            httpContext.User = principal;
            LogUserDetails("User: ", principal.MMIdentity, principal);
            return principal.MMIdentity;
        }

        /// <summary>
        /// Does nothing unless diagnostics, the HTTP context, the request and a logger are all
        /// present and the logging level is exactly DEBUG.
        /// </summary>
        public static void LogUserDetails(string strPrefix, IIdentity identity, IPrincipal principal)
        {
            // Debug...
            WebDiagnostics webDiagnostics = WebDiagnostics.Current;
            if (webDiagnostics == null)
                return;
            HttpContext current = HttpContext.Current;
            if (current == null)
                return;
            HttpRequest request = current.Request;
            if (request == null)
                return;

            CTraceLogger logger = webDiagnostics.Logger;
            if (logger == null || logger.LoggingLevel != CTraceLogger.ELoggingLevel.DEBUG)
                return;

            // Do the work...
            var method = new System.Diagnostics.StackFrame(2).GetMethod();
            // Frame 0 is this method and frame 1 its caller, so frame 2 is the caller's caller.
            // When called from RestoreUserContextFromSession, the log names whoever called that
            // method.
            var type = method.DeclaringType;
            var methodName = method.Name;

            if(identity == null)
            {
                logger.LogDebugFormat("{0}no user available. Request: {1}, Host: {2}, Method: {3}.{4}()",
                    strPrefix,
                    request.CurrentExecutionFilePath, request.UserHostAddress,
                    type.Name, methodName);
                return;
            }

            // For MMIdentity it logs roles as "Name (ID)" joined by commas and the synchronized
            // flag as 1 or 0. The AD-as-custom flag is read from the principal and is 0 when the
            // principal is not an MMPrincipal.
            if (identity is MMIdentity)
            {
                MMIdentity mmIdentity = identity as MMIdentity;
                MMPrincipal mmPrincipal = principal as MMPrincipal;
                bool bADUserLoggedOnAsCustom = false;
                if (mmPrincipal != null)
                {
                    bADUserLoggedOnAsCustom = mmPrincipal.ADUserLoggedOnAsCustom;
                }

                logger.LogDebugFormat("{0}ID: {1}, Name: {2}, Roles: {3}. Request: {4}, Host: {5}, AD User: {6}, Method: {7}.{8}(), AD As Custom: {9}",
                    strPrefix,
                    mmIdentity.ID, mmIdentity.Name,
                    mmIdentity.UserInfo == null || mmIdentity.UserInfo.Roles == null ? "" : string.Join(", ",
                        mmIdentity.UserInfo.Roles.Select(r => string.Format("{0} ({1})", r.Name, r.ID)).ToArray()),
                    request.CurrentExecutionFilePath, request.UserHostAddress,
                    mmIdentity.UserInfo == null ? "" : mmIdentity.UserInfo.IsSynchronized ? "1" : "0",
                    type.Name, methodName,
                    bADUserLoggedOnAsCustom ? "1" : "0");
            }
            else
            {
                // For any other identity type only the standard IIdentity members are available to
                // log.
                logger.LogDebugFormat("{0}Type: {1}, Name: {2}, Auth Type: {3}, Authenticated: {4}. Request: {5}, Host: {6}, Method: {7}.{8}()",
                    strPrefix,
                    identity.GetType().FullName, identity.Name, identity.AuthenticationType, identity.IsAuthenticated,
                    request.CurrentExecutionFilePath, request.UserHostAddress,
                    type.Name, methodName);
            }
        }

        /// <summary>
        /// Do not use this anymore!
        /// instead use MMIdentity.AddressMobile, AddressEmail etc.
        /// </summary>
        /// <param name="mediaType"></param>
        /// <returns></returns>
        [Obsolete("Don't use this!", false)]
        public string GetUserAddressByMediaType(MediaTypes mediaType)
        {
            // MobilePhone and Sms both map to the mobile address; any media type not listed
            // returns an empty string rather than null.
            switch (mediaType)
            {
                case MediaTypes.MobilePhone:
                case MediaTypes.Sms:
                    {
                        return AddressMobile;
                    }
                case MediaTypes.Pager:
                    {
                        return AddressPager;
                    }
                case MediaTypes.Phone:
                    {
                        return AddressPhone;
                    }
                case MediaTypes.SIP_Message:
                    {
                        return AddressSIP;
                    }
                case MediaTypes.Email:
                    {
                        return AddressEmail;
                    }
                default:
                    break;
            }
            return string.Empty;
        }

        #region ISecurityIdentity

        /// <summary>
        /// The permissions which apply for the web item.
        /// The returned object contains permissions.
        /// </summary>
        /// <returns></returns>
        public ISecurityPermission DefaultItemPermissions
        {
            // Each call builds a new SecurityPermission with Add, Edit, Read and Delete and none
            // of the "own" flags. The explicit interface members below return the same set.
            get
            {
                return new SecurityPermission(Permissions.Add | Permissions.Edit | Permissions.Read | Permissions.Delete);
            }
        }

        /// <summary>
        /// Gets the permissions for the web item. It returns all permissions.
        /// </summary>
        /// <param name="strWebItemName">Name of the web item. Currently Web Item_ProperName.</param>
        /// <returns></returns>
        public ISecurityPermission GetPermissionsForWebItem(string strWebItemName)
        {
            // The item name is ignored; every web item gets the same four permissions.
            return new SecurityPermission(Permissions.Add | Permissions.Edit | Permissions.Read | Permissions.Delete);
        }

        /// <summary>
        /// The permissions which apply for the web item.
        /// The returned object contains permissions.
        /// </summary>
        /// <returns></returns>
        ISecurityPermission ISecurityIdentity.DefaultItemPermissions
        {
            get
            {
                return new SecurityPermission(Permissions.Add | Permissions.Edit | Permissions.Read | Permissions.Delete);
            }
        }

        /// <summary>
        /// Gets the permissions for the web item. It returns all permissions.
        /// </summary>
        /// <param name="strWebItemName">Name of the web item. Currently Web Item_ProperName.</param>
        /// <returns></returns>
        ISecurityPermission ISecurityIdentity.GetPermissionsForWebItem(string strWebItemName)
        {
            return new SecurityPermission(Permissions.Add | Permissions.Edit | Permissions.Read | Permissions.Delete);
        }

        #endregion

        /// <summary>
        /// Determines whether the user is authenticated.
        /// </summary>
        public static bool IsUserAuthenticated()
        {
            // Authentication here means an MMIdentity with a positive ID; the IsAuthenticated flag
            // is not consulted. Current is read twice, once for the null check and once for the
            // ID.
            return MMIdentity.Current != null && MMIdentity.Current.ID > 0;
        }
        /// <summary>
        /// Determines whether the user is authenticated.
        /// </summary>
        public static bool IsUserAuthenticated(MMPrincipal user)
        {
            // Identity returns the principal's MMIdentity, so a principal built around a null
            // identity yields false.
            return user != null && user.Identity != null && user.Identity is MMIdentity && (user.Identity as MMIdentity).ID > 0;
        }
        /// <summary>
        /// Determines whether the user is authenticated.
        /// </summary>
        public static bool IsUserAuthenticated(MMIdentity user)
        {
            // Example: the parameterless constructor leaves ID at 0, so it returns false; a user
            // record with Id 7 returns true.
            return user != null && user.ID > 0;
        }

        private string m_strAuthenticationType;
        private bool m_bIsAuthenticated;
        private UserInfo m_UserInfo = null;
        private int? m_EntityId = null;
        private DateTime? m_timestampEventProviders = null;
        private DateTime? m_timestampTimeZones = null;
        private DateTime? m_timestampComponents = null;

        private int m_nSecurityLevel;

        private string m_strAddressMobile;
        private string m_strAddressEmail;
        private string m_strAddressSIP;
        private string m_strAddressPager;
        private string m_strAddressPhone;

        /// <summary>
        /// Creates the date time manager for the user.
        /// </summary>
        public DateTimeManager GetDateTimeManager()
        {
            // A new DateTimeManager is created on every call rather than cached on the identity.
            return DateTimeManager.CreateForUser(this);
        }
    }

    #endregion
    #region MMPrincipal

    /// <summary>
    /// Represents the security context for a moss meldemanagement user.
    /// </summary>
    [Serializable]
    public class MMPrincipal : System.Security.Principal.IPrincipal
    {
        #region IPrincipal Members

        /// <summary>
        /// Exposes the wrapped MMIdentity through IPrincipal; returns null when the principal was
        /// constructed with null.
        /// </summary>
        public IIdentity Identity
        {
            get
            {
                return MMIdentity;
            }
        }

        /// <summary>
        /// Both constructors reset this to false; LogUserDetails reports it as the "AD As Custom"
        /// flag.
        /// </summary>
        public bool ADUserLoggedOnAsCustom { get; set; }

        #endregion

        /// <summary>
        /// Returns the request's principal when it is an MMPrincipal. Otherwise it returns a fresh
        /// principal around an empty identity with ID 0 and AuthType None, which is not stored on
        /// the context, so each such call creates a new one.
        /// </summary>
        public static MMPrincipal Current
        {
            get
            {
                IPrincipal current = System.Web.HttpContext.Current.User;
                if (current is MMPrincipal)
                    return current as MMPrincipal;
                else
                    return new MMPrincipal(new MMIdentity());
            }
        }

        public MMIdentity MMIdentity
        {
            get { return m_MMIdentity; }
        }

        /// <summary>
        /// Get-only, so it is fixed at construction; the single-argument constructor leaves it at
        /// None.
        /// </summary>
        public AuthenticationType AuthType
        {
            get;
        }

        public MMPrincipal(MMIdentity identity)
        {
            this.m_MMIdentity = identity;
            this.ADUserLoggedOnAsCustom = false;
        }

        public MMPrincipal(MMIdentity identity, AuthenticationType authType)
        {
            this.m_MMIdentity = identity;
            this.AuthType = authType;
            this.ADUserLoggedOnAsCustom = false;
        }

        /// <summary>
        /// RestoreUserContextFromSession compares against ActiveDirectory to decide whether to
        /// cross-check the request's own identity.
        /// </summary>
        public enum AuthenticationType
        {
            None = 0,
            Custom = 1,
            ActiveDirectory = 2
        }


        private MMIdentity m_MMIdentity;

        public bool IsInRole(string role)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    #endregion

    #endregion
}
