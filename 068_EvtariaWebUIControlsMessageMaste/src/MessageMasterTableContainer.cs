/*
 * Hosts an MMTable in a web control, either directly or inside the control returned by the
 * AddTable callback, and after rendering appends the table's additional controls.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.MessageMasterTable
{
    public class MessageMasterTableContainer : WebControl
    {
        public delegate Control AddTableDelegate(MessageMasterTableContainer sender);

        public AddTableDelegate AddTable { get; set; }

        public MMTable Table { get; set; }

        public void DoEnsureChildControls()
        {
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();

            // AddTable is called only when Table is set; with no Table, nothing is added.
            if (AddTable != null && Table != null)
            {
                Control content = AddTable(this);
                Controls.Add(content);
            }
            else if (Table != null)
            {
                Controls.Add(Table);
            }

            base.CreateChildControls();
        }


        public override void RenderControl(HtmlTextWriter writer)
        {
            base.RenderControl(writer);

            if (Table != null)
            {
                // Called after the base render, so this output follows the container's markup.
                Table.RenderAdditionalControls(writer);
            }   
        }
    }
}
