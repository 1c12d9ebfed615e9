using System.Web;
using Evtaria.Common.Logging;
using Evtaria.Web.UI;

public class SessionManager
{
    /// <summary>
    /// Gets an interval which is used to automatically refresh the session (with a window.open call hitting the
    /// AlertCenter.aspx). This will compute time that is a fourth of the session in minutes and hence has to be re-evaluated
    /// every time the current session changes either its timeout or session ID.
    /// </summary>
    public static int LoginRefreshIntervalInMinutes
    {
        get
        {
            int nMinutes = HttpContext.Current.Session.Timeout;
            nMinutes /= 4;
            // The value is a quarter of the session timeout, with a minimum of 2 minutes. For
            // example, a 20-minute timeout gives 5, and a 6-minute timeout gives 2 rather than 1.
            if (nMinutes < 2)
                nMinutes = 2;

            return nMinutes;
        }
    }
}
