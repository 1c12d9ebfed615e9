using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.Services;
using System.Web.Script.Services;
using System.Web.Script.Serialization;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Web.Helper;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;

using EAPortal.Auth;


    public partial class DefaultPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears the logout flag on every load of the start page, so later requests are not
            // treated as logged out.
            Session.SetLogoutStateToSession(false);

            // Only the exact, case-sensitive value "false" skips the automatic sign-in. A missing
            // parameter or any other value, such as "False" or "0", still signs in.
            if (WebIOHelper.GetInstance().GetStringFromRequest("autologin") != "false")
            {
                Login.AutoLoginWithAad(Context);
            }
        }

        /// <summary>
        /// Restore user context from session and return true if user is authenticated
        /// </summary>
        /// <returns>true if user is authenticated; otherwise false</returns>
        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = true)]
        public static bool RefreshLogin()
        {
            // this web method uses the ASP.NET framework to restore the user authentication
            MMIdentity.RestoreUserContextFromSession(true);
            // Both checks must pass. An authenticated principal of another type still returns
            // false, so scripts only treat the portal's own login as valid.
            if (!(HttpContext.Current.User is MMPrincipal) || !HttpContext.Current.User.Identity.IsAuthenticated)
            {
                return false;
            }
            return true;
        }
    }
