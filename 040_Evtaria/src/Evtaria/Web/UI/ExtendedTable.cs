using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// A form table that styles itself before it renders: StyleTable lets the owner set the
    /// classes, then the first row becomes the header row (HeaderIncluded), the labels get
    /// LabelAppendix, and the labels of required fields (class "required") are set bold.
    /// </summary>
    public class ExtendedTable : HtmlTable
    {
        public event EventHandler StyleTable;

        public string CssClass
        {
            get { return Attributes["class"] ?? ""; }
            set { Attributes["class"] = value; }
        }

        public string CssClassTableHeader { get; set; }
        public string CssClassTableHeaderCellFirst { get; set; }
        public string CssClassTableHeaderCellLast { get; set; }
        public string LabelAppendix { get; set; }
        public bool HeaderIncluded { get; set; }
        public bool RequiredFieldsBold { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (StyleTable != null)
                StyleTable(this, EventArgs.Empty);

            if (HeaderIncluded && Rows.Count > 0)
            {
                HtmlTableRow header = Rows[0];
                AddClass(header, CssClassTableHeader);
                if (header.Cells.Count > 0)
                {
                    AddClass(header.Cells[0], CssClassTableHeaderCellFirst);
                    AddClass(header.Cells[header.Cells.Count - 1], CssClassTableHeaderCellLast);
                }
            }
            StyleLabels(this);
        }

        private void StyleLabels(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                Label label = control as Label;
                if (label != null)
                {
                    if (!String.IsNullOrEmpty(LabelAppendix) && !label.Text.EndsWith(LabelAppendix))
                        label.Text += LabelAppendix;
                    if (RequiredFieldsBold && (" " + label.CssClass + " ").Contains(" required "))
                        label.Font.Bold = true;
                }
                StyleLabels(control);
            }
        }

        private static void AddClass(HtmlControl control, string strClass)
        {
            if (String.IsNullOrEmpty(strClass))
                return;
            string strCurrent = control.Attributes["class"];
            control.Attributes["class"] = String.IsNullOrEmpty(strCurrent) ? strClass : strCurrent + " " + strClass;
        }
    }
}
