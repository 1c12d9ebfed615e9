using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.BasePages
{
    /// <summary>
    /// Base of the controls that select accounts out of the account categories.
    /// </summary>
    public class AccountSelector : CompositeControl
    {
        /// <summary>
        /// True while the page of the current request is loaded the first time, not posted back.
        /// </summary>
        public static bool IsControlInitiallyLoaded()
        {
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;

            return page != null && !page.IsPostBack;
        }
    }
}
