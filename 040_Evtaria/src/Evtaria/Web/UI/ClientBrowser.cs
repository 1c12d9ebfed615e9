/*
 * Detects the requesting browser from the current HTTP request. IsChrome and MajorTridentVersion
 * read the raw User-Agent header, while the IE checks use ASP.NET browser capabilities. Every
 * member is static, and all of them return false or null when called outside a request. Version
 * checks go through GetBrowserInfo, which turns the reported version into a whole number.
 */
using System;
using System.Web;
using System.Globalization;

namespace Evtaria.Web.UI
{
    public class ClientBrowser
    {
        private ClientBrowser()
        {
        }

        public static HttpBrowserCapabilities BrowserCapabilities
        {
            get
            {
                // Lets callers outside a web request get null instead of an exception.
                if (HttpContext.Current == null) return null;
                return(HttpContext.Current.Request.Browser);
            }
        }

        public static bool IsChrome
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Request.UserAgent == null) return(false);
                // Matches "chrome" anywhere in the User-Agent, ignoring case.
                return(HttpContext.Current.Request.UserAgent.IndexOf("chrome", StringComparison.InvariantCultureIgnoreCase) == -1 ? false : true);
            }
        }

        public static bool IsIE6
        {
            get
            {
                if (BrowserCapabilities == null) return(false);
                string strBrowser = BrowserCapabilities.Browser;
                string strVersion = BrowserCapabilities.Version;
                // Compares the version text directly, so any version string beginning with "6"
                // counts.
                return(IsBrowserIE(strBrowser) && strVersion.StartsWith("6"));
            }
        }

        public static bool IsIE6OrLess
        {
            get
            {
                string strBrowser = null;
                int iBrowserVersion = 0;
                GetBrowserInfo(out strBrowser, out iBrowserVersion);
                return (IsBrowserIE(strBrowser) && iBrowserVersion <= 6);
            }
        }

        public static Nullable<int> MajorTridentVersion
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Request.UserAgent == null) return null;
                int iTridentPos = HttpContext.Current.Request.UserAgent.IndexOf("Trident/", StringComparison.InvariantCultureIgnoreCase);
                if (iTridentPos == -1) return null;
                int iEnd = HttpContext.Current.Request.UserAgent.IndexOfAny(new char[]{';', ' ', ')'}, iTridentPos);
                // Reads the number between "Trident/" and the next ';', space or ')', e.g.
                // "Trident/7.0; rv:11.0" gives "7.0" and returns 7. The fixed culture makes '.'
                // the decimal separator.
                return((int)float.Parse(HttpContext.Current.Request.UserAgent.Substring(iTridentPos+8, iEnd-(iTridentPos+8)), new CultureInfo("EN-us")));
            }
        }

        public static bool IsIE8OrLess
        {
            get
            {
                string strBrowser = null;
                int iBrowserVersion = 0;
                GetBrowserInfo(out strBrowser, out iBrowserVersion);
                return (IsBrowserIE(strBrowser) && iBrowserVersion <= 8);
            }
        }

        public static bool IsIE8
        {
            get
            {
                string strBrowser = null;
                int iBrowserVersion = 0;
                GetBrowserInfo(out strBrowser, out iBrowserVersion);
                return (IsBrowserIE(strBrowser) && iBrowserVersion == 8);
            }
        }

        public static bool IsIE9OrLess
        {
            get
            {
                string strBrowser = null;
                int iBrowserVersion = 0;
                GetBrowserInfo(out strBrowser, out iBrowserVersion);
                return (IsBrowserIE(strBrowser) && iBrowserVersion <= 9);
            }
        }

        public static bool IsIE
        {
            get
            {
                if (BrowserCapabilities == null) return(false);
                return(IsBrowserIE(BrowserCapabilities.Browser));
            }
        }

        /// <summary>
        /// Accepts either name form that the capabilities may report for Internet Explorer,
        /// ignoring case.
        /// </summary>
        private static bool IsBrowserIE(string strBrowser)
        {
            if (strBrowser == null) return (false);
            return (strBrowser.StartsWith("IE", StringComparison.InvariantCultureIgnoreCase) ||
                strBrowser.StartsWith("InternetExplorer", StringComparison.InvariantCultureIgnoreCase));
        }

        private static void GetBrowserInfo(out string strBrowser, out int iBrowserVersion)
        {
            strBrowser = null;
            iBrowserVersion = 0;
            HttpBrowserCapabilities browserCapabilities = BrowserCapabilities;
            if (browserCapabilities == null) return;
            // Uses Browser.Type, which usually includes the version, rather than Browser, which
            // IsIE and IsIE6 use.
            strBrowser = HttpContext.Current.Request.Browser.Type;
            string strVersion = browserCapabilities.Version;
            float fltVersion = 0;
            if (strVersion.Length > 0)
            {
                // An empty or unparsable version leaves 0, so an IE type with no readable version
                // passes every "OrLess" check.
                float.TryParse(strVersion, System.Globalization.NumberStyles.Any, new CultureInfo("EN-us"), out fltVersion);
            }
            // Drops the fraction, e.g. "8.0" or "8.5" both become 8.
            iBrowserVersion = (int)fltVersion;
        }
    }
}
