/*
 * Code-behind for a page with a head and a form. It exposes the JS, JSnoMin, CSS and CSSnoMin
 * values of ApplicationSettings as read-only properties that read the setting on each access.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class pages_Home : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HtmlForm form1;

    public string JS { get { return Evtaria.Web.UI.ApplicationSettings.JS; } }
    public string JSnoMin { get { return Evtaria.Web.UI.ApplicationSettings.JSnoMin; } }
    public string CSS { get { return Evtaria.Web.UI.ApplicationSettings.CSS; } }
    public string CSSnoMin { get { return Evtaria.Web.UI.ApplicationSettings.CSSnoMin; } }
}
