/*
 * Adds an HTTP Basic Authorization header built from a user name and password.
 */
using System;
using System.Net;
using System.Text;

namespace Evtaria.Messaging.HTTP.Authentication
{
    public class BasicAuthenticationHelper
    {
        public static void AddBasicAuthHeaderToWebRequest(WebRequest request, string userName, string userPassword)
        {
            if (string.IsNullOrEmpty(userName))
                return; // no credentials available

            // "a" and "b" become "a:b", encoded as UTF-8 and Base64 to "YTpi".
            string authInfo = userName + ":" + userPassword;
            authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + authInfo;
        }
    }
}
