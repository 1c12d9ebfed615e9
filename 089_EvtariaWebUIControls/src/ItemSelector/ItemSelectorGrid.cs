using System;
using System.Web.UI.WebControls;
using DataGridEx = Evtaria.Web.UI.Controls.DataGrid.DataGrid;

namespace Evtaria.Web.UI.Controls.ItemSelector
{
    /// <summary>
    /// This is the grid used by the item selection control
    /// </summary>
    internal class ItemSelectorGrid
    {
        /// <summary>
        /// The data grid
        /// </summary>
        private DataGridEx m_dataGrid = null;
        /// <summary>
        /// The data bound event
        /// </summary>
        private EventHandler m_dataBound;

        /// <summary>
        /// Gets or sets the data grid
        /// </summary>
        public DataGridEx DataGrid
        {
            get { return m_dataGrid; }
            // Setting the grid subscribes the pager builder to its DataBound event; assigning
            // another grid subscribes again without unsubscribing the previous one.
            set
            {
                m_dataGrid = value;

                m_dataBound = new EventHandler(dataGrid_DataBound);
                m_dataGrid.DataBound += m_dataBound;
            }
        }

        /// <summary>
        /// Gets or sets the main table
        /// </summary>
        public Table MainTable { get; set; }

        /// <summary>
        /// Gets or sets the content cell
        /// </summary>
        public TableCell ContentCell { get; set; }

        /// <summary>
        /// Gets or sets the pager cell
        /// </summary>
        public TableCell PagerCell { get; set; }

        /// <summary>
        /// Handles the data bound event of the data grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_DataBound(object sender, EventArgs e)
        {
            // The pager area is rebuilt on every bind, so old footer and paging controls are
            // removed first.
            this.PagerCell.Controls.Clear();

            // Nothing is rendered when there are no virtual records or the data source reports no
            // count or zero rows; control then falls through to the non-breaking space below.
            if (this.DataGrid.VirtualRecordCount <= 0) // nothing to show
            {
            }
            else if (this.DataGrid.GetDataSourceCount().HasValue == false || this.DataGrid.GetDataSourceCount().Value <= 0) // nothing to show
            {
            }
            else
            {
                // One-column layout table: row 0 holds the grid footer, an optional row 1 holds
                // the paging info label.
                Table testMaintable = new Table();
                testMaintable.CellPadding = 0;
                testMaintable.CellSpacing = 0;
                testMaintable.Width = new Unit(100, UnitType.Percentage );
                testMaintable.Height = new Unit(100, UnitType.Percentage);

                testMaintable.Rows.Add(new TableRow());

                testMaintable.Rows[0].Cells.Add(new TableCell());
                System.Web.UI.Control footer = this.DataGrid.GetFooter();
                testMaintable.Rows[0].Cells[0].Controls.Add(footer);


                // Row 1 is only added when paging is shown and a label exists, so Rows[1] is never
                // accessed otherwise.
                if (this.DataGrid.ShowPaging == true && this.DataGrid.PagingInfoLabel != null)
                {
                    testMaintable.Rows.Add(new TableRow());

                    testMaintable.Rows[1].Cells.Add(new TableCell());
                    testMaintable.Rows[1].Cells[0].Controls.Add(this.DataGrid.PagingInfoLabel);
                }

                this.PagerCell.Controls.Add(testMaintable);
                // Footer eventing is attached to the cell after it holds the footer and sits in
                // the pager cell.
                this.DataGrid.SetFooterEventing(testMaintable.Rows[0].Cells[0]);
                // Returning skips the placeholder text, which would otherwise replace the built
                // table.
                return;
            }

            // make sure is filled in case it is empty otherwise
            // collapse / expand does not work anymore since
            // the ajax collapse / expand extender uses the bounds
            // of the collaping/expanding panel to detect the size
            PagerCell.Text = "&nbsp;";
        }
        /// <summary>
        /// Desctructor
        /// </summary>
        ~ItemSelectorGrid()
        {
            // Only unsubscribes when a grid was assigned, since the handler is created in the
            // DataGrid setter.
            if (m_dataBound != null)
            {
                this.DataGrid.DataBound -= m_dataBound;
            }
        }
    }
}
