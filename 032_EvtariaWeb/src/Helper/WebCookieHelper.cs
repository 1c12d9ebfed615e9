/*
 * Reads and writes name/value pairs inside ASP.NET cookies of the current HTTP request through one
 * shared, lazily created instance. Writers start from the cookie the browser sent with the
 * request, or a new one of the same name. They change its values and add it to the response
 * cookies so the browser stores the result. Readers only inspect the request cookie. The
 * session-cookie methods use one fixed cookie name, and overloads accept any name. Every method
 * needs HttpContext.Current, so it works only while a request is being handled.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;

namespace Evtaria.Web.Helper
{
    public class WebCookieHelper
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards; it holds no per-request
        /// data, since every method reads HttpContext.Current.
        /// </summary>
        private static WebCookieHelper m_Instance;

        private const string COOKIE_NAME_SESSION_COOKIE = "COOKIE_NAME_SESSION_COOKIE";

        public static WebCookieHelper GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new WebCookieHelper();
            }

            return m_Instance;
        }

        /// <summary>
        /// Swaps every '&amp;' for '|' so a query string can sit inside a cookie value, e.g.
        /// "a=1&amp;b=2" becomes "a=1|b=2"; ConvertToUrl reverses it, exactly only when the
        /// original text had no '|'.
        /// </summary>
        public string ConvertFromUrl(string strUrl)
        {
            return strUrl.Replace("&", "|");
        }

        public string ConvertToUrl(string strUrl)
        {
            return strUrl.Replace("|", "&");
        }

        public void SetCookie(string strCookieName, NameValueCollection cookieParams, DateTime expiration)
        {
            HttpCookie objCookie = HttpContext.Current.Request.Cookies[strCookieName];
            if (objCookie == null)
            {
                objCookie = new HttpCookie(strCookieName);
            }

            // Clearing the values means the response cookie carries only the keys in cookieParams,
            // dropping any the browser had sent before.
            objCookie.Expires = expiration;
            objCookie.Values.Clear();

            foreach (string strKey in cookieParams.AllKeys)
            {
                objCookie.Values.Add(strKey, cookieParams[strKey]);
            }

            HttpContext.Current.Response.Cookies.Add(objCookie);
        }

        public void SetSessionCookie(NameValueCollection cookieParams, bool bUpdateValues)
        {
            HttpCookie objCookie = HttpContext.Current.Request.Cookies[COOKIE_NAME_SESSION_COOKIE];
            if (objCookie == null)
            {
                objCookie = new HttpCookie(COOKIE_NAME_SESSION_COOKIE);
            }

            foreach (string strKey in cookieParams.AllKeys)
            {
                // Existing keys are overwritten only when bUpdateValues is set, and new keys are
                // always added; e.g. cookie a=1 with params a=2,b=3 and bUpdateValues false gives
                // a=1,b=3.
                if (Array.IndexOf(objCookie.Values.AllKeys, strKey) != -1)
                {
                    if(bUpdateValues)
                        if (cookieParams[strKey] != objCookie.Values[strKey])
                            objCookie.Values[strKey] = cookieParams[strKey];
                }
                else
                {
                    objCookie.Values.Add(strKey, cookieParams[strKey]);
                }
            }

            HttpContext.Current.Response.Cookies.Add(objCookie);
        }

        public void ClearSessionCookieValue(string strValueKey)
        {
            ClearSessionCookieValue(COOKIE_NAME_SESSION_COOKIE, strValueKey);
        }

        public void ClearSessionCookieValue(string strCookieName, string strValueKey)
        {
            // Removes the key from the request cookie and sends the updated cookie in the
            // response, so the browser's copy drops the value too.
            if (SessionCookieExists(strCookieName, strValueKey))
            {
                // SessionCookieExists has already confirmed both the cookie and the key, so this
                // lookup finds the cookie.
                HttpContext.Current.Request.Cookies[strCookieName].Values.Remove(strValueKey);
                HttpContext.Current.Response.Cookies.Add(HttpContext.Current.Request.Cookies[strCookieName]);
            }
        }

        public bool SessionCookieExists(string strValueKey)
        {
            return SessionCookieExists(COOKIE_NAME_SESSION_COOKIE, strValueKey);
        }

        public bool SessionCookieExists(string strCookieName, string strValueKey)
        {
            HttpCookie objCookie = HttpContext.Current.Request.Cookies[strCookieName];
            if (objCookie == null)
            {
                return false;
            }

            // Array.IndexOf compares keys exactly, so a key differing only in letter case counts
            // as absent here.
            if (Array.IndexOf(objCookie.Values.AllKeys, strValueKey) == -1)
            {
                return false;
            }

            return true;
        }

        public string GetSessionCookieValue(string strValueKey)
        {
            return GetCookieValue(COOKIE_NAME_SESSION_COOKIE, strValueKey);
        }

        /// <summary>
        /// Has three outcomes: null when the cookie is missing, ArgumentException when the cookie
        /// exists without the key, and otherwise the stored value.
        /// </summary>
        public string GetCookieValue(string strCookieName, string strValueKey)
        {
            HttpCookie objCookie = HttpContext.Current.Request.Cookies[strCookieName];
            if (objCookie == null)
            {
                return null;
            }

            if (Array.IndexOf(objCookie.Values.AllKeys, strValueKey) == -1)
            {
                throw new ArgumentException("The param identified with strValueKey is not contained in the cookie!");
            }
            else
            {
                return objCookie.Values[strValueKey];
            }
        }

        /// <summary>
        /// Turns the missing-key exception into null, so a caller cannot tell a missing cookie from
        /// a missing key.
        /// </summary>
        public string TryGetSessionCookieValue(string strValueKey)
        {
            
            try
             {
                 return GetCookieValue(COOKIE_NAME_SESSION_COOKIE, strValueKey);
             }
             catch (Exception)
             {
                 return null;
             }
        }
    }
}
