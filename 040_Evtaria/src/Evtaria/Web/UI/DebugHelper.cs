/*
 * Goes through the form keys posted with a page request, skips any null key, and reads each key's
 * value from the request.
 */
using System.Web.UI;

using Evtaria.Web.Helper;

namespace Evtaria.Web.UI
{
	public class DebugHelper
    {
		#region << PUBLIC METHODS >>
		public static void PrintPageRequestDetails(Page page)
        {
			foreach(string key in page.Request.Form.AllKeys)
            {
                if (key == null) continue;
                    string value = page.Request[key];
            }
        }
        #endregion
    }
}
