/*
 * Gathers static URL helpers for the web UI: string and Uri parsing of pages and query strings,
 * redirects, and the "return to requesting page" round trip. CreateReturnableUrl encodes the
 * current path and query as Base64 UTF-8 into a "page" parameter on a destination such as
 * Login.aspx. Both GetRequestedPage overloads decode that parameter and hand it back only if
 * IsLocalUrl accepts it as a relative URL. Every redirect goes through DebugRedirect, which logs
 * only when the RedirectDebuggingEnabled app setting is on. Every redirect also swallows the
 * ThreadAbortException that ending the response raises.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI
{
	public static class UrlManager
	{
		#region Fields

		/// <summary>
		/// Read once when the type is first used, and only the exact, case-sensitive string "true"
		/// enables logging.
		/// </summary>
		private static bool m_bRedirectDebugEnabled = System.Configuration.ConfigurationManager.AppSettings["RedirectDebuggingEnabled"] == "true";

		#endregion

		#region Methods

		/// <summary>
		/// Gets the base URL path like "http://abc.de" based on a given URI.
		/// </summary>
		/// <param name="uri">The URI.</param>
		/// <returns></returns>
		public static string GetBaseUrlPath(Uri uri)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(uri.GetLeftPart(UriPartial.Authority));
			List<string> segments = new List<string>();
			if (uri.Segments != null)
				segments.AddRange(uri.Segments);

			if (segments.Count > 0)
				segments.RemoveAt(segments.Count - 1);
			if (segments.Count > 0)
				segments.RemoveAt(segments.Count - 1);

			foreach (string strSeg in segments)
			{
				sb.Append(strSeg);
			}

			if (sb.Length > 0 && sb[sb.Length - 1] == '/')
				sb.Remove(sb.Length - 1, 1);

			return sb.ToString();
		}

		public static int? GetQueryIntIfGET(RequestParam.ReqParams requestParam)
		{
			// The enum member's name is used as the query-string key.
			return GetQueryIntIfGET(Enum.GetName(typeof(RequestParam.ReqParams), requestParam));
		}

		public static int? GetQueryIntIfGET(string strKey)
		{
			// Outside a request there is no query to read.
			if (HttpContext.Current == null)
			{
				return null;
			}

			// no query values available, if post back
			if (((Page)HttpContext.Current.Handler).IsPostBack)
			{
				return null;
			}

			int intValue;
			// A missing key yields null, which fails TryParse and returns null; zero and negative
			// numbers are returned as parsed.
			if (int.TryParse(HttpContext.Current.Request.QueryString[strKey], out intValue))
			{
				return intValue;
			}
			else
			{
				return null;
			}
		}
		public static string GetMySubscriptionsURL(bool bIsSubscriptionUser, int iUserID)
		{
			string strReturnValue="";
			
			// Every URL carries action=edit and the user id; the flag picks the page and the
			// RoleHint role value.
			List<RequestParam> parameters = new List<RequestParam>();
			parameters.Add(new RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.action, BasePage.StandardPageActions.edit.ToString()));
			parameters.Add(new RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.id, iUserID.ToString()));
			if(bIsSubscriptionUser == false)
			{
				parameters.Add(new RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.RoleHint,((int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.EventAlarmSubscriber).ToString()));
				strReturnValue = WebIOHelper.GetInstance().GetCompiledRequestUrl(parameters, "Users.aspx");
			}
			else
			{
				parameters.Add(new RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.RoleHint, ((int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.SubscriptionUser).ToString()));
				strReturnValue = WebIOHelper.GetInstance().GetCompiledRequestUrl(parameters, "SubscriptionUsers.aspx");
			}

			return strReturnValue;
		}

		/// <summary>
		/// Determines whether the given URL is a content page, i.e. not the default page.
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		/// <returns></returns>
		public static bool IsContentPage(string strUrl)
		{
			if (strUrl == null)
				return false;

			// Matches "default.aspx" anywhere in the string, query included and ignoring case.
			if (strUrl.IndexOf("default.aspx", StringComparison.InvariantCultureIgnoreCase) != -1)
				return false;

			return true;
		}

		/// <summary>
		/// Gets the page and the query from URL, i.e. everything after the last "/" of the path.
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		/// <returns></returns>
		public static string GetPageAndQueryFromUrl(string strUrl)
		{
			// Looks for the last slash only before '?', so "a/b/page.aspx?x=1/2" gives
			// "page.aspx?x=1/2" rather than "2". A '?' at position 0 or none searches the whole
			// string, and a trailing slash returns the input unchanged.
			strUrl = strUrl.Replace("\\", "/");
			int iLastSlashIndex;

			int dlmLocation = strUrl.IndexOf("?");
			if (dlmLocation != -1 && dlmLocation != 0)
				iLastSlashIndex = strUrl.Substring(0, dlmLocation).LastIndexOf('/');
			else
				iLastSlashIndex = strUrl.LastIndexOf('/');

			if (iLastSlashIndex == -1 || iLastSlashIndex == strUrl.Length - 1)
				return strUrl;
			else
				return strUrl.Substring(iLastSlashIndex + 1);
		}

		public static string GetPageFromUrl(Uri url)
		{
			string strReturnValue = null;

			// Uri.Segments excludes the query, so only the last path segment is returned, e.g. "/"
			// for a bare host.
			if (url.Segments.Length > 0)
				strReturnValue = url.Segments[url.Segments.Length - 1];

			return strReturnValue;
		}

		/// <summary>
		/// Gets the page from URL. Normally this is the first part until the "?".
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		/// <returns></returns>
		public static string GetPageFromUrl(string strUrl)
		{
			if (strUrl == null)
				return null;

			// Absolute URLs are parsed as Uri; if parsing fails, the input comes back unchanged.
			if (strUrl.StartsWith("http",StringComparison.InvariantCultureIgnoreCase))
			{
				try
				{
					return GetPageFromUrl(new Uri(strUrl));
				}
				catch
				{
					return strUrl;
				}
			}

			int dlmLocation = strUrl.IndexOf("?");
			if (dlmLocation != -1)
				strUrl = strUrl.Substring(0, dlmLocation);

			strUrl = strUrl.Replace("\\", "/");
			int iLastSlashIndex = strUrl.LastIndexOf('/');

			if (iLastSlashIndex == -1 || iLastSlashIndex == strUrl.Length-1)
				return strUrl;
			else
				return strUrl.Substring(iLastSlashIndex+1);
		}

		/// <summary>
		/// Keys are lowercased and the first occurrence wins, and values are not URL-decoded. Pairs
		/// without '=' or with an empty key are skipped, so
		/// "p.aspx?A=1&amp;a=2&amp;b=&amp;=x&amp;c" gives {a:"1", b:""}.
		/// </summary>
		public static Dictionary<string, string> GetPageQueryParameters(string strUrl)
		{
			Dictionary<string, string> returnList = new Dictionary<string, string>();
			int iQueryStart = strUrl.IndexOf("?");
			if (iQueryStart != -1 && iQueryStart < strUrl.Length - 1)
			{
				string[] parameters = strUrl.Substring(iQueryStart + 1).Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string strTemp in parameters)
				{
					int iEqualChar = strTemp.IndexOf('=');
					if (iEqualChar != -1 && iEqualChar != 0)
					{
						string strKey = strTemp.Substring(0, iEqualChar);
						string strValue = "";
						if (iEqualChar != strTemp.Length - 1)
						{
							strValue = strTemp.Substring(iEqualChar + 1);
						}

						strKey = strKey.ToLower();
						if (!returnList.ContainsKey(strKey))
							returnList.Add(strKey, strValue);
					}
				}
			}

			return returnList;
		}


		/// <summary>
		/// Gets the requested page.
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		/// <returns></returns>
		public static string GetRequestedPage(string strUrl)
		{
			if (string.IsNullOrEmpty(strUrl))
				return null;

			try
			{
				// The "page" lookup works for any casing because GetPageQueryParameters lowercases
				// keys; the value is read raw, without URL decoding.
				Dictionary<string, string> param = UrlManager.GetPageQueryParameters(strUrl);

				if (param.ContainsKey("page"))
				{
					try
					{
						string strPage = Encoding.UTF8.GetString(Convert.FromBase64String(param["page"]));
						// Invalid Base64 or a non-local decoded URL both yield null.
						return IsLocalUrl(strPage) ? strPage : null;
					}
					catch
					{
						return null;
					}
				}
				else
					return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Appends the reset param.
		/// </summary>
		/// <param name="strRequestedPage">The STR requested page.</param>
		/// <returns></returns>
		public static string AppendResetParam(string strRequestedPage)
		{
			// "Users.aspx" becomes "Users.aspx?reset=1", and "Users.aspx?id=5" becomes
			// "Users.aspx?id=5&reset=1".
			if (strRequestedPage.IndexOf("?") != -1)
				strRequestedPage += "&reset=1";
			else
				strRequestedPage += "?reset=1";

				return strRequestedPage;
		}

		/// <summary>
		/// Debugs the redirect.
		/// </summary>
		/// <param name="strRedirect">The STR redirect.</param>
		/// <param name="bEndResponseForceably">if set to <c>true</c> [b end response forceably].</param>
		/// <param name="bServerTransfer">if set to <c>true</c> [b server transfer].</param>
		private static void DebugRedirect(string strRedirect, bool bEndResponseForceably, bool bServerTransfer)
		{
			// Beyond the target and flags, logs the call stack, any pending server error and any
			// SiteHeaderInfo saved in the session under "KeyLastHeaderInfo".
			if (m_bRedirectDebugEnabled)
			{
				WebDiagnostics.Current.Logger.LogDebugFormat("Redirecting to {0}. bEndResponseForceably: {1}, bServerTransfer: {2}, Stacktrace: \r\n{3}", strRedirect,bEndResponseForceably,bServerTransfer,Environment.StackTrace);
        if (HttpContext.Current != null)
        {
          if (HttpContext.Current.Server != null)
          {
            Exception exError = HttpContext.Current.Server.GetLastError();
            if (exError != null)
            {
              WebDiagnostics.Current.Logger.LogDebugFormat("An error was detected as well: {0}", WebDiagnostics.Current.Logger.FormatExceptionLogString(exError));
            }
          }

          if (HttpContext.Current.Session != null)
          {
            object oInfo = HttpContext.Current.Session["KeyLastHeaderInfo"];
            if (oInfo != null && oInfo is SiteHeaderInfo)
            {
              SiteHeaderInfo siteInfo = (SiteHeaderInfo)oInfo;
              WebDiagnostics.Current.Logger.LogDebugFormat("Saved message found as well: {0}", siteInfo.Text);
            }
          }
        }
			}
		}

		/// <summary>
		/// Redirects to home page.
		/// </summary>
		public static void RedirectToHomePage()
		{
			Redirect("Start.aspx", true);
		}

		/// <summary>
		/// Redirects to login page.
		/// </summary>
		public static void RedirectToLoginPage()
		{
			Redirect("Login.aspx", true);
		}

		/// <summary>
		/// Redirects to login page.
		/// </summary>
		public static void RedirectToLoginPage(string strQueryString)
		{
			Redirect("Login.aspx" + strQueryString, true);
		}

		/// <summary>
		/// Redirects to error page.
		/// </summary>
		public static void RedirectToErrorPage()
		{
			Redirect("~/pages/Error.aspx");
		}

		/// <summary>
		/// Redirects to error page.
		/// </summary>
		public static void RedirectToErrorPage(string strQueryString)
		{
			Redirect("~/pages/Error.aspx" + strQueryString);
		}

		/// <summary>
		/// Redirects to the specified URL.
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		public static void Redirect(string strUrl)
		{
			try
			{
				DebugRedirect(strUrl,false,false);
				// The single-argument Response.Redirect also ends the response, so the
				// ThreadAbortException is expected here too.
				HttpContext.Current.Response.Redirect(strUrl);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// do nothing
			}
		}

		/// <summary>
		/// Redirects to the specified URL and ends the response.
		/// </summary>
		/// <param name="strUrl">The STR URL.</param>
		/// <param name="bEndResponse">Written to the redirect debug log.</param>
		public static void Redirect(string strUrl, bool bEndResponse)
		{
			try
			{
				DebugRedirect(strUrl, bEndResponse, false);
				// The response is always ended with true; bEndResponse only reaches the debug log.
				HttpContext.Current.Response.Redirect(strUrl, true);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// the call with end response true on normal requests will throw a ThreadAbortException 
				// so discard the exception silently because this one is normal and expected
			}
		}
		
		/// <summary>
		/// Performes a server transfer to the home page.
		/// </summary>
		public static void ServerTransferToHome()
		{
			DebugRedirect("~/pages/Start.aspx", false, true);
			// Unlike the Redirect methods, this does not catch the ThreadAbortException that
			// ending the transfer raises, so it reaches the caller; true keeps the form and query
			// collections.
			HttpContext.Current.Server.Transfer("~/pages/Start.aspx", true);
		}

    public static string CreateReturnableLoginUrl(HttpRequest request)
    {
      // When the request is already on the login page, no return URL pointing back to it is built.
      if (request.Url.ToString().IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) != -1)
      {
        return null;
      }
      else
      {
        return CreateReturnableUrl(request, "Login.aspx");
      }
    }

    public static string CreateReturnableUrl(HttpRequest request, string strDestinationUrl)
    {
      // Query includes its leading '?', so "/pages/Users.aspx" and "?id=5" join to
      // "/pages/Users.aspx?id=5".
      string strPage = request.Url.AbsolutePath;
      string strQuery = request.Url.Query;
      if (strQuery == null)
        strQuery = string.Empty;

      string strRequestedPage = string.Format("{0}{1}",strPage,strQuery);
      return CreateReturnableUrl(strDestinationUrl, strRequestedPage);
    }

    public static string CreateReturnableUrl(string strDestinationUrl, string strReturnUrl)
    {
      // With either part missing, the destination is returned as given, possibly null.
      if (string.IsNullOrEmpty(strDestinationUrl) || string.IsNullOrEmpty(strReturnUrl))
      {
        return strDestinationUrl;
      }

      // Base64 keeps the return URL's own '?' and '&' from splitting the outer query;
      // GetRequestedPage reverses this encoding.
      string strEncodedReturnUrl = Convert.ToBase64String(ASCIIEncoding.UTF8.GetBytes(strReturnUrl));
      return WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.page, strEncodedReturnUrl), strDestinationUrl);
    }

    public static bool IsRequestingPageSet()
    {
      // Checks only that the parameter is present, not that it decodes to an acceptable URL.
      return !string.IsNullOrEmpty(WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.page));
    }

    public static void ReturnToRequestingPage(HttpResponse response)
    {
      string strRequestedPage = GetRequestedPage();
      if (!string.IsNullOrEmpty(strRequestedPage))
      {
        Redirect(strRequestedPage);        
      }
    }

    public static string GetRequestedPage()
    {
      string strRequestedPage = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.page);
      if (!string.IsNullOrEmpty(strRequestedPage))
      {
        try
        {
          // Unlike the string overload, the decoded value is trimmed before decoding and
          // lowercased afterwards, so query values lose their case too.
          strRequestedPage = ASCIIEncoding.UTF8.GetString(Convert.FromBase64String(strRequestedPage.Trim()));
        }
        catch
        {
          return null;
        }

        if (!IsLocalUrl(strRequestedPage))
        {
          return null;
        }

        strRequestedPage = strRequestedPage.ToLower();

        return strRequestedPage;
      }

      return null;
    }

    public static string GetCurrentPageUrl()
    {
      HttpRequest request=HttpContext.Current.Request;
      Uri url=HttpContext.Current.Request.Url;

      string strPage = "";

      // For "/pages/Users.aspx?ID=5" this gives "users.aspx?id=5".
      if (url.Segments.Length != 0)
        strPage = url.Segments[url.Segments.Length - 1].ToLower();

      if(url.Query!=null)
         strPage += url.Query;

      return strPage.ToLower();
    }

    public static string GetCurrentPage()
    {
      HttpRequest request = HttpContext.Current.Request;
      Uri url = HttpContext.Current.Request.Url;

      string strPage = null;

      // Returns null when the URL has no path segments.
      if (url.Segments.Length != 0)
        strPage = url.Segments[url.Segments.Length - 1].ToLower();

      return strPage;
    }

    public static Dictionary<string,string> GetCurrentPageQueryParameters()
    {
      return GetPageQueryParameters(HttpContext.Current.Request.Url.PathAndQuery);
    }

    private static bool IsLocalUrl(string strUrl)
    {
      if (string.IsNullOrEmpty(strUrl))
        return false;

      foreach (char c in strUrl)
      {
        if (char.IsControl(c) || char.IsWhiteSpace(c))
          return false;
      }

      if (strUrl.StartsWith("//") || strUrl.StartsWith("/\\") || strUrl.StartsWith("\\"))
        return false;

      Uri uri;
      return Uri.TryCreate(strUrl, UriKind.Relative, out uri);
    }



		#endregion
	}
}
