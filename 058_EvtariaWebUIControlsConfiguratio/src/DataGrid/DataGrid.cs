using System;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.DataGrid
{
    /// <summary>
    /// The portal's grid view: runs the columns' client script once the page has loaded, and can
    /// let the header's check box select every row on the client.
    /// </summary>
    public class DataGrid : GridView
    {
        /// <summary>
        /// Client script the columns add while they bind; it runs when the page has loaded.
        /// </summary>
        public string LoadScript { get; set; } = "";

        /// <summary>
        /// True while the page is loaded the first time, not posted back.
        /// </summary>
        public bool InitialLoad
        {
            get { return Page == null || !Page.IsPostBack; }
        }

        /// <summary>
        /// The check box in the header of the first column checks or clears every row's.
        /// </summary>
        public bool EnableClientRowSelectAll { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (!string.IsNullOrEmpty(LoadScript))
                Page.ClientScript.RegisterStartupScript(GetType(), ClientID + "_load", LoadScript, true);

            if (EnableClientRowSelectAll)
                Page.ClientScript.RegisterStartupScript(GetType(), ClientID + "_selectall", string.Format(
                    "(function(){{var g=document.getElementById('{0}');if(!g||!g.rows.length)return;var h=g.rows[0].getElementsByTagName('input')[0];if(!h)return;" +
                    "h.onclick=function(){{for(var i=1;i<g.rows.length;i++){{var c=g.rows[i].getElementsByTagName('input')[0];if(c&&c.type=='checkbox')c.checked=h.checked;}}}};}})();", ClientID), true);
        }
    }
}
