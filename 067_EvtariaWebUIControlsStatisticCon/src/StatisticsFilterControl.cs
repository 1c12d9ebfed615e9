/*
 * Provides the shared layout for one statistics filter: a full-width table whose first row shows a
 * title label on the left and a hide button on the right, and whose second row holds the editing
 * control that each subclass supplies through FilterContentControl. The constructor creates the
 * label, the hide button and a drop-down menu item, and OnInit assembles the table around them. A
 * subclass must have its content control ready before OnInit runs, since that is when it is placed
 * in the second row. During pre-render, a hidden hide button also hides the cell that holds it.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.DropDownMenu;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    #region StatisticsFilterControl
    public abstract class StatisticsFilterControl : WebControl
    {
        #region Instance Member Variables

        private DDMenuItem m_ddMenuItemShow;

        private ImageButton m_buttonHide;

        private Label m_FilterLabel;

        private Table m_MainTable;
        private TableCell m_tdFilterLabel;
        private TableCell m_tdFilterItems;

        /// <summary>
        /// Kept for callers to read and set, with a default of false.
        /// </summary>
        private bool m_bInitialVisible = false;
        #endregion

        #region Abstract Properties
        /// <summary>
        /// Read during OnInit to fill the second table row, so it must return a control that
        /// already exists by then.
        /// </summary>
        public abstract WebControl FilterContentControl { get; }        
        #endregion

        #region Public Methods
        /// <summary>
        /// Called by the group control whenever a filter is hidden or all filters are reset.
        /// </summary>
        public abstract void ResetFilterContent();
        #endregion

        #region Public Properties
        public DDMenuItem MenuItemShow
        {
            get { return m_ddMenuItemShow; }
        }

        public ImageButton ButtonHide
        {
            get { return m_buttonHide; }
        }

        public Label FilterLabel
        {
            get { return m_FilterLabel; }
        }

        /// <summary>
        /// Null until OnInit has built the table, as are TableCellFilterLabel and
        /// TableCellFilterItems.
        /// </summary>
        public Table MainTable
        {
            get { return m_MainTable; }
        }

        public TableCell TableCellFilterLabel
        {
            get { return m_tdFilterLabel; }
        }

        public TableCell TableCellFilterItems
        {
            get { return m_tdFilterItems; }
            set { m_tdFilterItems = value; }
        }

        public bool InitialVisible
        {
            get { return m_bInitialVisible; }
            set { m_bInitialVisible = value; }
        }
        public string FilterTitle
        { get; set; }
        #endregion

        #region Constructors & Destructor
        public StatisticsFilterControl()
        {
            m_FilterLabel = new Label();
            m_ddMenuItemShow = new DDMenuItem();
            m_buttonHide = new ImageButton();

            // View state is turned off for the label and the hide button, so their text and image
            // settings must be set again on each request.
            m_FilterLabel.EnableViewState = false;
            m_buttonHide.EnableViewState = false;            
        }


        #endregion

        /// <summary>
        /// Builds the whole table before calling base.OnInit, so handlers of the Init event already
        /// see the finished layout.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            m_MainTable = new Table();
            m_MainTable.CellPadding = 0;
            m_MainTable.CellSpacing = 0;
            m_MainTable.Width = new Unit(100, UnitType.Percentage);

            TableRow trLabel = new TableRow();
            // The label row holds a nested two-column table, which lets the label align left and
            // the button align right inside a single outer cell.
            m_tdFilterLabel = new TableCell();
            {
                Table tLabel = new Table();
                tLabel.CellPadding = 0;
                tLabel.CellSpacing = 0;
                tLabel.Width = new Unit(100, UnitType.Percentage);

                TableRow tr = new TableRow();
                {
                    TableCell td = new TableCell();
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(this.FilterLabel);
                    tr.Cells.Add(td);

                    td = new TableCell();
                    td.HorizontalAlign = HorizontalAlign.Right;
                    td.Controls.Add(this.ButtonHide);
                    tr.Cells.Add(td);
                }
                tLabel.Rows.Add(tr);                
                m_tdFilterLabel.Controls.Add(tLabel);
            }
            trLabel.Cells.Add(m_tdFilterLabel);
            m_MainTable.Rows.Add(trLabel);

            TableRow trItems = new TableRow();
            m_tdFilterItems = new TableCell();
            // The content control becomes a child of m_tdFilterItems, which is the parent cell
            // that OnPreRender later finds.
            m_tdFilterItems.Controls.Add(this.FilterContentControl);
            trItems.Cells.Add(m_tdFilterItems);
            m_MainTable.Rows.Add(trItems);

            Controls.Add(m_MainTable);

            // A line break follows the table, so stacked filters in a group render with space
            // between them.
            Controls.Add(new LiteralControl("<br />"));

            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // When the hide button is not visible, its right-hand cell in the nested table is
            // hidden too, and the content cell's ColumnSpan is set to 1.
            if (!this.ButtonHide.Visible)
            {
                this.ButtonHide.Parent.Visible = false;
                (this.FilterContentControl.Parent as TableCell).ColumnSpan = 1;                
            }
            base.OnPreRender(e);
        }
    }
    #endregion
}
