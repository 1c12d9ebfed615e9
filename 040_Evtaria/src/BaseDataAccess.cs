/*
 * Gives data-access subclasses static access to the shared database helper, the Page handling the
 * current request and its signed-in principal. User falls back to a principal wrapping a fresh
 * identity when there is no Page or its user is not an MMPrincipal, so the getter does not return
 * null.
 */
using System.Data.Linq;
using System.Web;
using System.Web.UI;
using Evtaria.Database;
using Evtaria.Common;
using Evtaria.DataAccess;
using Evtaria.DataAccess.EA;
using Evtaria.Web.UI;
using Evtaria.Models.Alerts;
using Evtaria.Models.Modules;
using Evtaria.Configuration;
using Evtaria.Models.Tenants;
using Evtaria.Common.Exceptions;
using Evtaria.Web.Security.EnterpriseAlert;

public class BaseDataAccess
{
    public static DatabaseHelper Database
    {
        get
        {
            return BasePage.Database;
        }
    }

    protected static System.Web.UI.Page Page
    {
        get
        {
            // Null when the current handler is not a Page.
            return HttpContext.Current.CurrentHandler as System.Web.UI.Page;
        }
    }

    protected static MMPrincipal User
    {
        get
        {
            if (Page != null && Page.User is MMPrincipal)
                return Page.User as MMPrincipal;
            else
                return new MMPrincipal(new MMIdentity());
        }
    }
}
