/*
 * Keeps per-session authentication state under two fixed keys: the security context entry, which
 * RemoveUser clears, and a logout flag. The flag is stored only when true and is removed
 * otherwise, so a missing key means no logout is pending.
 */
namespace EAPortal.Auth
{
    using System.Web;
    using System.Web.SessionState;

    using Evtaria.Web;

    internal static class SessionExtensions
    {
        public const string SESSION_KEY_SECURITY_CONTEXT = "SESSION_KEY_SECURITY_CONTEXT";
        public const string SESSION_KEY_LOGOUT_STATE = "SESSION_KEY_LOGOUT_STATE";

        internal static void RemoveUser(this HttpSessionState session)
        {
            session.Remove(SESSION_KEY_SECURITY_CONTEXT);
        }

        internal static void SetLogoutStateToSession(this HttpSessionState session, bool isLogout)
        {
            if (isLogout)
            {
                session[SESSION_KEY_LOGOUT_STATE] = isLogout;
            }
            else
            {
                session.Remove(SESSION_KEY_LOGOUT_STATE);
            }
        }

        internal static bool IsLogoutStateInSession(this HttpSessionState session)
        {
            var sessionValue = session[SESSION_KEY_LOGOUT_STATE]?.ToString();
            // A missing key gives null, which TryParse rejects, so the result is false.
            return bool.TryParse(sessionValue, out var result) && result;
        }
    }
}
