/*
 * Lays out a bound sequence of filter field controls in a borderless, full-width HTML table with
 * ColumnNumber cells per row, and can reset every field's value. Data binding passes the
 * DataSource items to CreateChildControls. That method gives each field a back-reference to this
 * control through ParentContainer, then places the field in a cell. ColumnNumber and
 * ContainerTableCssClass are read while the table is built, so they must be set before binding.
 * ClearControls walks the same DataSource, so it only reaches fields while a source is assigned.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Evtaria.Web.UI.Controls.SearchPanel
{
    [DefaultProperty("Text"), ToolboxData("<{0}:FilterControl runat=server></{0}:FilterControl>")]
    public class FilterControl : CompositeDataBoundControl
    {
        int m_iColumnNumber = 1;
        /// <summary>
        /// Starts at -1, and the setter stores any value without a range check.
        /// </summary>
        int m_iMaxTextLength = -1;
        string m_strContainerTableCssClass = String.Empty;
        string m_strValidationGroup = String.Empty;
        string m_strValidationSummaryCssClass = String.Empty;

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public int ColumnNumber
        {
            get
            {
                return m_iColumnNumber;
            }

            set
            {
                // A value below 1 throws ArgumentOutOfRangeException, so the row-break test in
                // CreateChildControls always works with a positive width.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("ColumnNumber", "ColumnNumber may not be less than 1");

                m_iColumnNumber = value;
            }
        }

        public int MaxTextLength
        {
            get
            {
                return m_iMaxTextLength;
            }

            set
            {
                m_iMaxTextLength = value;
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

        public override object DataSource
        {
            get
            {
                return base.DataSource;
            }
            set
            {
                // Anything other than a FilterFieldControl array or generic sequence throws
                // ArgumentException, and so does null, since null matches neither type test. This
                // lets CreateChildControls treat every item as a FilterFieldControl.
                if (!(value is FilterFieldControl[]) &&
                    !(value is System.Collections.Generic.IEnumerable<FilterFieldControl>))
                    throw new ArgumentException("Only FilterFieldControl lists or arrays are supported", "DataSource");

                base.DataSource = value;
            }
        }

        [Bindable(true), Category("Behavior"), Localizable(false)]
        public string ValidationGroup
        {
            get
            {
                return m_strValidationGroup;
            }
            set
            {
                m_strValidationGroup = value;
            }
        }
        
        [Bindable(true), Category("Behavior"), Localizable(false)]
        public string ValidationSummaryCssClass
        {
            get
            {
                return m_strValidationSummaryCssClass;
            }
            set
            {
                m_strValidationSummaryCssClass = value;
            }
        }
        
        protected override int CreateChildControls (IEnumerable dataSource, bool dataBinding)
        {
            // Clearing first means a rebind replaces the previous table instead of appending a
            // second one.
            Controls.Clear();
            int iCount = 0;
            // Without data binding, or with no source, nothing is built and 0 is returned.
            if (dataBinding && (dataSource != null))
            {
                HtmlTable hTable = new HtmlTable();
                hTable.CellPadding = 0;
                hTable.CellSpacing = 0;
                hTable.Width = "100%";
                hTable.Border = 0;
                hTable.Attributes.Add("class", m_strContainerTableCssClass);
                Controls.Add(hTable);
                int i = 0;
                HtmlTableRow hRow = null;
                foreach (FilterFieldControl ffc in dataSource)
                {
                    ffc.ParentContainer = this;

                    // i counts the cells in the current row, and a new row starts at the first
                    // item and whenever the row already holds ColumnNumber cells. Example with
                    // ColumnNumber 2 and five fields: rows get 2, 2 and 1 cells, only the middle
                    // row is marked alt, and 3 is returned.
                    if ((i==0) || (i==ColumnNumber))
                    {
                        hRow = new HtmlTableRow();
                        // iCount is the number of rows created so far, so rows with index 1, 3, 5
                        // and so on get alt="1" for striping.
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
                    hTableCell.Controls.Add(ffc);
                    i++;
                }
            }
            // The cells were just rebuilt, so view state saved for the old children is discarded.
            ClearChildViewState();
            // The return value is the number of table rows, not the number of fields.
            return iCount;
        }

        public void ClearControls()
        {
            if (DataSource != null)
            {
                // Each item gets ClearValue, and the DataSource setter has already limited the
                // items to FilterFieldControl instances.
                foreach (object o in DataSource as System.Collections.IEnumerable)
                {
                    (o as FilterFieldControl).ClearValue();
                }
            }
        }
    }
}
