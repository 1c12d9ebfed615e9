/*
 * Reads a request cookie's value by key, returning null when that cookie is absent.
 */
using System.Web;
namespace Evtaria.Web.UI
{
    public static class CookieManager
    {
        public static string GetCookieValue(string strkey)
        {
            string strCookieValue = null;
            // Needs a current HttpContext; Cookies.Get returns null for a missing key.
            HttpCookie cookie = HttpContext.Current.Request.Cookies.Get(strkey);
            if (cookie != null) 
            {
                strCookieValue = cookie.Value;
            }

            return(strCookieValue);
        }        
    }
}
