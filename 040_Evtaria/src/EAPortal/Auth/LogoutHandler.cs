/*
 * Signs the current user out, choosing the steps by AuthConfiguration.AuthenticationMode.
 * Federation-and-forms mode signs out of the "Federation" and "Cookies" OWIN schemes with a
 * redirect to the login page. It then falls through to forms sign-out, user removal and session
 * abandon. AAD mode clears cookie and forms authentication, removes the user, flags the logout in
 * session and returns early. Other modes run only the final three steps.
 */
using System;
using System.Web;
using System.Web.Security;
using Evtaria.Web.Authentication;
using Evtaria.Web.UI;
using Microsoft.Owin.Security;

namespace EAPortal.Auth
{
    /// <summary>
    /// Helper to ensure correct logout for all authentication modes.
    /// </summary>
    public class LogoutHandler
    {
        public static void Logout(BasePageSlim page)
        {
            if (AuthConfiguration.AuthenticationMode == AuthenticationModes.FederationTokenAndForms)
            {
                var loginUri = new UriBuilder(PublicDNSManager.EnsureWebAppUrl());
                // The path is appended as is, so the base path must end with a slash: "/" becomes
                // "/pages/Login.aspx".
                loginUri.Path = loginUri.Path + @"pages/Login.aspx";

                if (loginUri.Port == 80 || loginUri.Port == 443)
                {
                    loginUri.Port = -1;
                }
                var redirectUri = loginUri.ToString();
                HttpContext.Current.GetOwinContext().Authentication.SignOut(new AuthenticationProperties { RedirectUri = redirectUri }, new[] { "Federation", "Cookies" });
            }
            else if (AuthConfiguration.AuthenticationMode.IsAadAuthEnabled())
            {
                HttpContext.Current.GetOwinContext().Authentication.SignOut("Cookies");
                FormsAuthentication.SignOut();
                HttpContext.Current.Session.RemoveUser();
                HttpContext.Current.Session.SetLogoutStateToSession(true);
                // Returning here keeps the session alive, so the logout flag set just before is
                // kept.
                return;
            }

            // Federation-and-forms mode also reaches this after its OWIN sign-out.
            FormsAuthentication.SignOut();
            HttpContext.Current.Session.RemoveUser();
            page.Session.Abandon();
        }
    }
}
