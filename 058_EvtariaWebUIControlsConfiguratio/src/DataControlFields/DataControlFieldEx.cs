using System.Web;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.DataControlFields
{
    /// <summary>
    /// Base of the portal's grid columns.
    /// </summary>
    public abstract class DataControlFieldEx : DataControlField
    {
        /// <summary>
        /// A GET request gives the query string and server variables; other request types read
        /// only the posted form.
        /// </summary>
        protected string GetRequestParameter(string strParamName)
        {
            if (HttpContext.Current.Request.RequestType == "GET")
            {
                return HttpContext.Current.Request.Params[strParamName];
            }
            else
            {
                return HttpContext.Current.Request.Form[strParamName];
            }
        }
    }
}
