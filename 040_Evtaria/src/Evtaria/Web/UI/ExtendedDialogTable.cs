using System;
using System.Web.UI.HtmlControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The table that lays out the fields of a dialog. With UseDialogDefaultStyle its labels end
    /// with a colon and the labels of required fields are bold, as in the portal's dialogs.
    /// </summary>
    public class ExtendedDialogTable : ExtendedTable
    {
        public bool UseDialogDefaultStyle { get; set; }

        /// <summary>Class added to the first cell of each row below the header row.</summary>
        public string CssClassTableCellFirst { get; set; }

        /// <summary>Class added to the last cell of each row below the header row.</summary>
        public string CssClassTableCellLast { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            if (UseDialogDefaultStyle)
            {
                if (String.IsNullOrEmpty(LabelAppendix))
                    LabelAppendix = ":";
                RequiredFieldsBold = true;
            }
            base.OnPreRender(e);

            for (int i = HeaderIncluded ? 1 : 0; i < Rows.Count; i++)
            {
                HtmlTableRow row = Rows[i];
                if (row.Cells.Count == 0)
                    continue;
                AddCellClass(row.Cells[0], CssClassTableCellFirst);
                AddCellClass(row.Cells[row.Cells.Count - 1], CssClassTableCellLast);
            }
        }

        private static void AddCellClass(HtmlTableCell cell, string strClass)
        {
            if (String.IsNullOrEmpty(strClass))
                return;
            string strCurrent = cell.Attributes["class"];
            if (String.IsNullOrEmpty(strCurrent))
                cell.Attributes["class"] = strClass;
            else if (!(" " + strCurrent + " ").Contains(" " + strClass + " "))
                cell.Attributes["class"] = strCurrent + " " + strClass;
        }
    }
}
