/*
 * Renders a table whose body consists of each child control, rendered in collection order.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Actions
{
	[DefaultProperty("Text"),
	ToolboxData("<{0}:ActionContainer runat=server></{0}:ActionContainer>")]
	public class ActionContainer : Table
	{
		protected override void RenderContents(HtmlTextWriter output)
		{
			foreach (Control ctrl in this.Controls) {
				ctrl.RenderControl(output);
			}
		}
	}
}
