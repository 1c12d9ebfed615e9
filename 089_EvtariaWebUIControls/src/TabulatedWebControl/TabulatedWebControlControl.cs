/*
 * Places an arbitrary sequence of controls into a borderless HTML table with ColumnNumber cells
 * per row, tagging every second row with alt="1". It breaks rows and stripes them the same way as
 * the search panel's filter layout. However, it accepts any Control and sets no width on the
 * table. Binding hands DataSource to CreateChildControls, which returns the number of rows built.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Evtaria.Web.UI.Controls.TabulatedWebControl
{
    [ToolboxData("<{0}:TabulatedWebControlControl runat=server></{0}:TabulatedWebControlControl>")]
    public class TabulatedWebControlControl : CompositeDataBoundControl
    {
        int m_iColumnNumber = 1;
        string m_strContainerTableCssClass = String.Empty;

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public int ColumnNumber
        {
            get
            {
                return m_iColumnNumber;
            }

            set
            {
                // A value below 1 throws ArgumentOutOfRangeException, so each row holds at least
                // one cell.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("ColumnNumber", "ColumnNumber may not be less than 1");

                m_iColumnNumber = value;
            }
        }

        [Bindable(true), Category("Appearance"), Localizable(true)]
        public string ContainerTableCssClass
        {
            get
            {
                return m_strContainerTableCssClass;
            }

            set
            {
                m_strContainerTableCssClass = value;
            }
        }

        /// <summary>
        /// Hides the base DataSource with a typed one. The getter yields null when the stored
        /// source is not an IEnumerable&lt;Control&gt;, and code holding a base-class reference
        /// still reaches the untyped property.
        /// </summary>
        public new System.Collections.Generic.IEnumerable<Control> DataSource
        {
            get
            {
                return base.DataSource as System.Collections.Generic.IEnumerable<Control>;
            }
            set
            {
                base.DataSource = value;
            }
        }

        protected override int CreateChildControls (IEnumerable dataSource, bool dataBinding)
        {
            Controls.Clear();
            int iCount = 0;
            // Only a data-binding call with a source builds the table; other calls leave the
            // control empty and return 0.
            if (dataBinding && (dataSource != null))
            {
                HtmlTable hTable = new HtmlTable();
                hTable.CellPadding = 0;
                hTable.CellSpacing = 0;
                hTable.Border = 0;
                hTable.Attributes.Add("class", m_strContainerTableCssClass);
                Controls.Add(hTable);
                int i = 0;
                HtmlTableRow hRow = null;
                foreach (Control c in dataSource)
                {
                    // Rows break after ColumnNumber cells. With ColumnNumber 3 and seven controls,
                    // the rows hold 3, 3 and 1 cells and 3 is returned.
                    if ((i==0) || (i==ColumnNumber))
                    {
                        hRow = new HtmlTableRow();

                        // iCount is the number of rows already added, so the second, fourth and
                        // later even-numbered rows get alt="1".
                        if ((iCount % 2) != 0)
                        {
                          hRow.Attributes.Add("alt", "1");
                        }

                        hTable.Rows.Add(hRow);
                        iCount++;
                        i = 0;
                    }
                    HtmlTableCell hTableCell = new HtmlTableCell();
                    hRow.Cells.Add(hTableCell);
                    // Adding a control to the cell moves it under that cell, since a control has
                    // only one parent.
                    hTableCell.Controls.Add(c);
                    i++;
                }
            }
            ClearChildViewState();
            return iCount;
        }
    }
}
