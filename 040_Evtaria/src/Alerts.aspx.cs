/*
 * Sends every request for this page on to AlertCenter.aspx, so the page itself never renders any
 * content.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Configuration;
using Evtaria.Web.UI.Controls.ScheduleControl;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Resources;

public partial class pages_Alerts : System.Web.UI.Page
{
    /// <summary>
    /// The redirect runs on each load, first visit or postback alike.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The one-argument overload ends the current response, so no later page events or
        // rendering run.
        Response.Redirect("AlertCenter.aspx");
    }
}
