/*
 * Answers yes/no questions about an AuthenticationModes value by comparing it with fixed member
 * sets, so any mode a check does not list yields false.
 */
namespace Evtaria.Web.Authentication
{
    public static class AuthenticationModesExtensions
    {
        public static bool IsAadAuthEnabled(this AuthenticationModes mode)
        {
            return mode == AuthenticationModes.Aad || mode == AuthenticationModes.AadHybrid;
        }

        public static bool IsEAAuthEnabled(this AuthenticationModes mode)
        {
            // AadHybrid is the only mode for which both this and IsAadAuthEnabled return true, and
            // None also enables this check.
            return mode == AuthenticationModes.None || mode == AuthenticationModes.AadHybrid;
        }

        public static bool RequiresClaimsIdentity(this AuthenticationModes mode)
        {
            return mode == AuthenticationModes.Adfs || mode == AuthenticationModes.Aad || mode == AuthenticationModes.AadHybrid;
        }
    }
}
