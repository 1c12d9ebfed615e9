/*
 * Resolves and stores the user's color theme across session, cookie and user profile.
 * GetUserColorTheme looks in the session first, then in the signed-in user's info, then in the
 * cookie, and finally falls back to the application default. SetUserColorTheme writes the cookie
 * and the session and, for a known user, saves the theme to the subscription user record or to the
 * profile extension. The session flag "ColorThemeChanged", raised by SetSessionColorTheme, tells
 * GetUserColorTheme to push a session theme into the user's stored settings once.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.PageFrame;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using System;
using System.Web;

namespace EAPortal.Old_App_Code.UI.Managers
{
    public class ThemeManager
    {
        public static ColorThemes GetUserColorTheme()
        {
            MMIdentity.RestoreUserContextFromSession(true);
            var identity = MMIdentity.Current;
            var colorTheme = GetSessionColorTheme();
            if (colorTheme.HasValue)
            {
                // Writes the session theme through to storage when the flag is set. The flag is
                // removed only after SetUserColorTheme, because that call raises it again.
                if (identity != null && HttpContext.Current.Session["ColorThemeChanged"] as String == "1")
                {
                    SetUserColorTheme(colorTheme.Value);
                    HttpContext.Current.Session.Remove("ColorThemeChanged");
                }
                return colorTheme.Value;
            }

            colorTheme = identity?.UserInfo?.ColorTheme;
            if (colorTheme.HasValue)
            {
                // This also raises the changed flag, so the next call writes this theme back
                // through SetUserColorTheme once.
                SetCookieColorTheme(colorTheme.Value);
                SetSessionColorTheme(colorTheme.Value);
                return colorTheme.Value;
            }

            return GetCookieColorTheme() ?? ApplicationSettings.ColorThemeDefault;
        }

        public static void SetUserColorTheme(ColorThemes colorTheme)
        {
            MMIdentity.RestoreUserContextFromSession(true);
            var identity = MMIdentity.Current;
            SetCookieColorTheme(colorTheme);
            SetSessionColorTheme(colorTheme);
            // Cookie and session change for anyone, but storage changes only for a resolved
            // identity with a non-zero ID.
            if (identity != null && identity.ID != 0)
            {
                identity.UserInfo.ColorTheme = colorTheme;
                if (identity.UserInfo.IsSubscriptionUser)
                {
                    var subscriptionUser = SubscriptionUserDataManager.GetById(identity.ID);
                    if (subscriptionUser != null)
                    {
                        subscriptionUser.ColorTheme = (Int32)colorTheme;
                    }
                    SubscriptionUserDataManager.Update(subscriptionUser);
                }
                else
                {
                    // A user without a profile extension gets a new one keyed by the identity ID.
                    var profileExtension = ProfileDataManager.GetProfilesExtension(identity.ID);
                    if (profileExtension == null)
                    {
                        profileExtension = new ProfilesExtension();
                        profileExtension.ID = identity.ID;
                    }
                    profileExtension.ColorTheme = (Int32)colorTheme;
                    ProfileDataManager.UpdateProfileExtensions(profileExtension);
                }
            }
        }

        public static ColorThemes? GetCookieColorTheme()
        {
            // HttpContext and Request are checked for null, so this can run outside a request and
            // then returns null.
            var cookie = HttpContext.Current?.Request?.Cookies["colorTheme"];
            if (cookie != null)
            {
                return EnumHelper.TryParseToEnum<ColorThemes>(cookie.Value);
            }
            return null;
        }

        /// <summary>
        /// Reuses the request's cookie if present, sets it HttpOnly with an expiry one year from
        /// now in UTC, and appends it to the response so the browser stores the new value.
        /// </summary>
        public static void SetCookieColorTheme(ColorThemes colorTheme)
        {
            var cookie = HttpContext.Current.Request.Cookies["colorTheme"];
            if (cookie == null)
            {
                cookie = new HttpCookie("colorTheme", colorTheme.ToString());
            }
            cookie.Value = colorTheme.ToString();
            cookie.HttpOnly = true;
            cookie.Expires = DateTime.UtcNow.AddYears(1);
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        public static ColorThemes? GetSessionColorTheme()
        {
            return EnumHelper.TryParseToEnum<ColorThemes>(HttpContext.Current.Session["ColorTheme"] as string);
        }

        public static void SetSessionColorTheme(ColorThemes colorTheme)
        {
            HttpContext.Current.Session["ColorThemeChanged"] = "1";
            HttpContext.Current.Session["ColorTheme"] = colorTheme.ToString();
        }
    }
}
