/*
 * Works out which UI language to use for the current request and user, and stores a chosen
 * language in session, cookie, user profile and thread culture. It also looks up localized
 * resource strings. Only English and German are honoured; anything else falls back to English.
 * GetDefaultLanguageString searches session, then profile, then the "lang" cookie, then the
 * browser's first preferred language. ChangeLanguage writes all four stores at once and raises a
 * session flag that the next GetDefaultLanguageString call consumes, while Login and ClearLanguage
 * keep the stores in step.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Evtaria.Common.Definitions;
using System.Web;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Database;
using System.Resources;
using System.Globalization;
using Evtaria.Common.ModuleSettings;
using Evtaria.Web.UI.Dashboard;


namespace Evtaria.Web.UI
{
    #region LanguageDisplayManager

    /// <summary>
    /// Holds only static members; the public constructor creates an instance with no state.
    /// </summary>
    public class LanguageDisplayManager
    {

        #region Construction

        // Only static methods
        public LanguageDisplayManager() { }

        #endregion

        #region Buisness Logic

        #region General


        public static bool IsCurrentThreadLanguageGerman()
        {
            // True when "de" appears anywhere in the thread's culture name, case-insensitively,
            // not only as a prefix: "de-AT" gives true, "en-US" gives false.
            return !(System.Threading.Thread.CurrentThread.CurrentCulture.Name.IndexOf("de", StringComparison.InvariantCultureIgnoreCase) == -1);
        }

        /// <summary>
        /// Gets the user language from profile.
        /// </summary>
        /// <returns></returns>
        public static string GetUserLanguage()
        {
            // Reads the language from the signed-in identity's user info; returns null when there
            // is no current identity.
            MMIdentity current = MMIdentity.Current;
            string strLangauge = null;
            if (current != null)
            {
                strLangauge = current.UserInfo.DisplayLanguage;
            }
            return strLangauge;
        }

        public static string GetUserLanguage(int nProfileId)
        {
            // Reads by profile ID from the profile extension only, returning null when no
            // extension exists.
            ProfilesExtension profileExtension = ProfileDataManager.GetProfilesExtension(nProfileId);
            if (profileExtension != null)
            {
                return profileExtension.DisplayLanguage;
            }
            return null;
        }

        /// <summary>
        /// Sets the user language in profile.
        /// </summary>
        /// <param name="strLanguage">The language.</param>
        public static void SetUserLanguage(string strLanguage)
        {
            // The user context is restored from session first, so MMIdentity.Current reflects this
            // session. Nothing is stored when there is no identity or its ID is 0.
            MMIdentity.RestoreUserContextFromSession(true);
            MMIdentity current = MMIdentity.Current;
            if (current != null && current.ID != 0)
            {
                // The in-memory identity is updated as well as the stored profile, so
                // GetUserLanguage returns the new value within this request.
                current.UserInfo.DisplayLanguage = strLanguage;

                // Subscription users and ordinary users keep their language in different stores.
                if (current.UserInfo.IsSubscriptionUser)
                {
                    SubscriptionUser profile = SubscriptionProfileDataManager.GetProfileById(current.ID);
                    if (profile != null)
                    {
                        profile.DisplayLanguage = strLanguage;
                    }
                    SubscriptionProfileDataManager.UpdateProfile(profile);
                }
                else
                {
                    ProfilesExtension profileExtension = ProfileDataManager.GetProfilesExtension(current.ID);
                    // A missing profile extension is created with the user's ID, so the update
                    // below has a record to write.
                    if (profileExtension == null)
                    {
                        profileExtension = new ProfilesExtension();
                        profileExtension.ID = current.ID;
                    };
                    profileExtension.DisplayLanguage = strLanguage;
                    ProfileDataManager.UpdateProfileExtensions(profileExtension);
                }
            }
        }

        /// <summary>
        /// Gets the cookie language.
        /// </summary>
        /// <returns></returns>
        public static string GetCookieLanguage()
        {
            string strCurrentLanguage = null;
            // The cookie name "lang" is shared with SetCookieLanguage and ClearLanguage.
            HttpCookie languageCookie = HttpContext.Current.Request.Cookies["lang"];
            if (languageCookie != null)
            {
                strCurrentLanguage = languageCookie.Value;
            }
            return strCurrentLanguage;
        }

        /// <summary>
        /// Sets the cookie language.
        /// </summary>
        /// <param name="strLanguage">The language.</param>
        public static void SetCookieLanguage(string strLanguage)
        {
            // Reuses the incoming request cookie object when there is one. It then sets the value,
            // HttpOnly and a one-year expiry before appending the cookie to the response.
            HttpCookie languageCookie = HttpContext.Current.Request.Cookies["lang"];
            if (languageCookie == null)
            {
                languageCookie = new HttpCookie("lang", strLanguage);
            }
            languageCookie.Value = strLanguage;
            languageCookie.HttpOnly = true;
            languageCookie.Expires = DateTime.UtcNow.AddYears(1);
            HttpContext.Current.Response.AppendCookie(languageCookie);
        }

        /// <summary>
        /// Gets the browser language.
        /// </summary>
        /// <returns></returns>
        public static string GetBrowserLanguage()
        {
            string strCurrentLanguage = null;
            // UserLanguages holds the Accept-Language entries in the order the browser sent them;
            // the first one is taken as it stands.
            if (HttpContext.Current.Request.UserLanguages != null && HttpContext.Current.Request.UserLanguages.Length > 0)
            {
                strCurrentLanguage = HttpContext.Current.Request.UserLanguages[0];
            }
            return strCurrentLanguage;
        }

        /// <summary>
        /// Gets the session language.
        /// </summary>
        /// <returns></returns>
        public static string GetSessionLanguage()
        {
            // Returns null when the session value is missing or is not a string.
            return HttpContext.Current.Session["UserSetLanguage"] as string;
        }

        /// <summary>
        /// Sets the session language.
        /// </summary>
        /// <param name="strLanguage">The language.</param>
        public static void SetSessionLanguage(string strLanguage)
        {
            HttpContext.Current.Session["UserSetLanguage"] = strLanguage;
        }

        /// <summary>
        /// Gets the default language (searches for the language trough session, user, cookie, browser) and returns its name
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultLanguageString()
        {
            // Check for explicit language change
            if ("1".Equals(HttpContext.Current.Session["ChangingLanguage"]))
            {
                // ChangeLanguage sets the ChangingLanguage flag, and it is handled once here: the
                // session language is copied into the cookie and the flag is cleared, so later
                // calls skip this step.
                string strSessionLanguage = GetSessionLanguage();
                if (!string.IsNullOrEmpty(strSessionLanguage)) SetCookieLanguage(strSessionLanguage);
                HttpContext.Current.Session["ChangingLanguage"] = null;
            }

            // The first non-empty source wins: session, then profile, then cookie, then browser.
            string strCurrentLanguage = GetSessionLanguage();
            if (string.IsNullOrEmpty(strCurrentLanguage))
            {
                strCurrentLanguage = GetUserLanguage();
                if (string.IsNullOrEmpty(strCurrentLanguage))
                {
                    strCurrentLanguage = GetCookieLanguage();
                    if (string.IsNullOrEmpty(strCurrentLanguage))
                    {
                        strCurrentLanguage = GetBrowserLanguage();
                    }
                }
            }

            // The result is not normalized. "de-CH" or "en-GB" are returned as found, while null
            // or any other prefix, such as "fr-FR", becomes "en". SetThreadCulture passes it
            // through ConvertToSupportedLanguage to get a full culture name.
            if (strCurrentLanguage == null || (!strCurrentLanguage.StartsWith("en", StringComparison.InvariantCultureIgnoreCase) && !strCurrentLanguage.StartsWith("de", StringComparison.InvariantCultureIgnoreCase)))
            {
                strCurrentLanguage = "en";
            }
            return strCurrentLanguage;
        }
        #endregion

        #region Resource Strings

        /// <summary>
        /// Shortcut for lookups in the application's StringTable resources.
        /// </summary>
        public static string GetStringTableString(string strKey, TextLanguages language)
        {
            return GetResourceString(Resources.StringTable.ResourceManager, strKey, language);
        }

        public static string GetResourceString(ResourceManager stringTable, string strKey, TextLanguages language)
        {
            CultureInfo culture = GetCulture(language);
            // Looks up the key for the requested culture. A null or empty result falls back to
            // GetString with no culture, which uses the thread's current UI culture, and the catch
            // repeats that fallback lookup.
            string strValue = stringTable.GetString(strKey, culture);
            try
            {
                return string.IsNullOrEmpty(strValue) ? stringTable.GetString(strKey) : strValue;
            }
            catch 
            {
                return stringTable.GetString(strKey);
            }
        }

        public static CultureInfo GetCulture(TextLanguages language)
        {
            // Every value other than German maps to US English.
            if (language == TextLanguages.German)
            {
                return GetCultureByString("DE-de"); 
            }
            else
            {
                return GetCultureByString("EN-us");
            }
        }

        public static CultureInfo GetCultureByString(string strLanguage)
        {
            try
            {
                // The CultureInfo constructor throws for names it does not know; those names fall
                // back to "EN-us".
                return new CultureInfo(strLanguage);
            }
            catch
            {
                return new CultureInfo("EN-us");
            }
        }

        public static void SetDefaultLanguageCulture()
        {
            // Applies the language found by GetDefaultLanguageString to both thread cultures.
            SetThreadCulture(GetDefaultLanguageString());
        }

        public static void SetThreadCulture(ModuleSettings  moduleSettings)
        {
            // A null settings object leaves the thread culture unchanged.
            if (moduleSettings == null) return;
            SetThreadCulture(moduleSettings.Language);
        }
        #endregion
        #region Change language

        public static string ConvertToSupportedLanguage(string strLanguageCode)
        {
            // Maps any code to one of two culture names by prefix. "de-AT" gives "DE-de", "en-GB"
            // gives "EN-us", and null, empty or anything else, such as "fr", gives "EN-us".
            if (string.IsNullOrEmpty(strLanguageCode))
            {
                strLanguageCode = "EN-us";
            }
            else if (strLanguageCode.StartsWith("en", StringComparison.InvariantCultureIgnoreCase))
            {
                strLanguageCode = "EN-us";
            }
            else if (strLanguageCode.StartsWith("de", StringComparison.InvariantCultureIgnoreCase))
            {
                strLanguageCode = "DE-de";
            }
            else
            {
                strLanguageCode = "EN-us";
            }
            return strLanguageCode;
        }

        /// <summary>
        /// Sets the thread culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static void SetThreadCulture(CultureInfo culture)
        {
            // Sets the formatting culture and the UI culture used by resource lookups to the same
            // object.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
        }

        public static void SetThreadCulture(string strLanguageCode)
        {
            try
            {
                // The code is normalized first, so the constructor only sees "EN-us" or "DE-de";
                // the empty catch leaves the thread cultures unchanged if anything fails.
                strLanguageCode = ConvertToSupportedLanguage(strLanguageCode);
                CultureInfo culture = new CultureInfo(strLanguageCode);
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch { }
        }

        /// <summary>
        /// Changes the language.
        /// </summary>
        /// <param name="strLanguageCode">The language code.</param>
        public static void ChangeLanguage(string strLanguageCode)
        {
            // Clear dashboard cache after language is set
            DashboardManager.ClearCache();

            // Set session language
            HttpContext.Current.Session["ChangingLanguage"] = "1";
            // The session flag is set before the stores are written; the next
            // GetDefaultLanguageString call reads it back and clears it.
            SetCurrentLanguage(strLanguageCode);
        }

        /// <summary>
        /// Sets the current language.
        /// </summary>
        /// <param name="strLanguageCode">The language code.</param>
        private static void SetCurrentLanguage(string strLanguageCode)
        {
            // The raw code is stored in session, cookie and profile; only the thread culture
            // receives the normalized name.
            SetSessionLanguage(strLanguageCode);
            SetCookieLanguage(strLanguageCode);
            SetUserLanguage(strLanguageCode);
            SetThreadCulture(strLanguageCode);
        }

        /// <summary>
        /// Erases all language specific data.
        /// </summary>
        public static void ClearLanguage()
        {
            // A null session value lets GetDefaultLanguageString fall through to the next source.
            SetSessionLanguage(null);

            // Erase Cookie
            HttpCookie languageCookie = HttpContext.Current.Request.Cookies["lang"];
            if (languageCookie != null)
            {
                languageCookie.Value = "";
                languageCookie.HttpOnly = true;
                // An expiry in the past makes the browser discard the cookie; nothing is sent when
                // the request carried no "lang" cookie.
                languageCookie.Expires = DateTime.UtcNow.AddDays(-11);
                HttpContext.Current.Response.AppendCookie(languageCookie);
            }

            // Clears the stored profile language through the same path that sets it.
            SetUserLanguage(null);
        }

        /// <summary>
        /// Does required preparations on log in.
        /// </summary>
        public static void Login()
        {
            string strCurrentLanguage;

            // If a language was chosen in session before sign-in, it is written into the profile,
            // replacing any stored value.
            string strSessionLanguage = GetSessionLanguage();
            if (!string.IsNullOrEmpty(strSessionLanguage))
            {
                strCurrentLanguage = strSessionLanguage;
                // Fix missing language in profile
                SetUserLanguage(strSessionLanguage);
            }
            else
            {
                string strDefaultLanguage = GetDefaultLanguageString();
                strCurrentLanguage = strDefaultLanguage;
                // Otherwise the profile is filled only when it has no language yet, so an existing
                // profile choice is kept.
                if(string.IsNullOrEmpty(GetUserLanguage()))
                {
                    SetUserLanguage(strDefaultLanguage);
                }
            }

            // The cookie always ends up holding the language chosen here.
            SetCookieLanguage(strCurrentLanguage);
        }

        #endregion
        #endregion
    }

    #endregion // LanguageDisplayManager
}
