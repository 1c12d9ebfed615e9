/*
 * Code-behind for the on-call rotation details page, which has its data server control bind data
 * on the first request only.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Evtaria.Common.Definitions;
using static Evtaria.Common.Definitions.MediaType;


using Evtaria.Models.OnCall;





public partial class OnCallRotationDetails: System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks skip the bind, so it does not rerun on every postback.
        if (Page.IsPostBack == false)
        {
            IEDataServer.BindData(true);
        }
    }
}
