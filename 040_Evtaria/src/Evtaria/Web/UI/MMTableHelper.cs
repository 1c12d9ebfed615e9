using System;

using Evtaria.Web.UI.Controls.MessageMasterTable;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.Http;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// This class is a wrapper helper for the MMTable component.
    /// It adds simple important elements for UI development.
    /// </summary>
    public class MMTableHelper
    {
        /// <summary>
        /// Needed only by the instance methods that add rows; the static column helpers work on any
        /// row.
        /// </summary>
        private MMTable m_mmTable;

        #region Constructors
        /// <summary>
        /// Constructor for the initialization
        /// </summary>
        /// <param name="mmTable">MMTable</param>
        public MMTableHelper(MMTable mmTable)
        {
            m_mmTable = mmTable;
        }
        #endregion

        // ***** Methods for headers ****

        #region Common methods for headers
        /// <summary>
        /// Add a header column to the MMTable
        /// </summary>
        /// <param name="trHeader">TableRow</param>
        /// <param name="strText">Content</param>
        public static TableCell AddHeaderColumn(TableRow trHeader, string strText)
        {
            return AddHeaderColumn(trHeader, strText, null, null);
        }

        /// <summary>
        /// Add a header column to the MMTable
        /// </summary>
        /// <param name="trHeader">TableRow</param>
        /// <param name="strText">Content</param>
        /// <param name="strWidth">Width</param>
        public static TableCell AddHeaderColumn(TableRow trHeader, string strText, string strWidth)
        {
            return AddHeaderColumn(trHeader, strText, strWidth, null);
        }

        /// <summary>
        /// Add a header column to the MMTable
        /// </summary>
        /// <param name="trHeader">TableRow</param>
        /// <param name="strText">Content</param>
        /// <param name="strWidth">Width</param>
        /// <param name="strOrderID">order ID</param>
        public static TableCell AddHeaderColumn(TableRow trHeader, string strText, string strWidth, string strOrderID)
        {
            TableCell tc = new TableCell();
            // nobr keeps header text on a single line; the text is not HTML encoded.
            tc.Text = "<nobr>" + strText + "</nobr>";
            if (strWidth != null && strWidth != string.Empty)
            {
                tc.Width = new Unit(strWidth);
            }
            if (strOrderID != null && strOrderID != string.Empty)
            {
                // The orderID attribute is emitted on the cell as given.
                tc.Attributes.Add("orderID", strOrderID);
            }
            trHeader.Cells.Add(tc);
            return tc;
        }
        #endregion

        // ***** Methods for TableCell ****

        #region AddColumn for CheckBox
        /// <summary>
        /// Add a checkbox column to the MMTable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="strCheckBoxID">Id</param>
        /// <param name="bEnabled">Enabled or disabled</param>
        /// <returns>TableCell</returns>
        public static TableCell AddCheckBoxColumn(TableRow trRow, string strCheckBoxID, bool bEnabled)
        {
            TableCell tdCB = new TableCell();

            CheckBox cb = new CheckBox();
            cb.ID = strCheckBoxID;
            cb.Enabled = bEnabled;

            // Get the value from the form submitted. 
            String value = HttpFormHelper.GetFormValue(cb.ID, cb.ID);
            // The box is restored from the posted form, so it is checked only if the browser sent
            // "on" for its ID.
            cb.Checked = (value != null && value.Equals("on")) ? true : false;

            tdCB.Controls.Add(cb);
            trRow.Cells.Add(tdCB);

            return tdCB;
        }

        /// <summary>
        /// Add a checkbox column to the MMTable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="strCheckBoxID">Id of the checkbox</param>
        /// <returns>TableCell</returns>
        public static TableCell AddCheckBoxColumn(TableRow trRow, string strCheckBoxID)
        {
            return AddCheckBoxColumn(trRow, strCheckBoxID, true);
        }
        #endregion

        #region AddColumn for Text
        /// <summary>
        /// Adds a text column to the MMTable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="strText">Content</param>
        /// <returns>TableCell</returns>
        public static TableCell AddColumn(TableRow trRow, string strText)
        {
            return AddColumn(trRow, strText, "");
        }

        /// <summary>
        /// Adds a text column to the MMTable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="strText">Content</param>
        /// <param name="strDefaultText">Default Text</param>
        /// <returns>TableCell</returns>
        public static TableCell AddColumn(TableRow trRow, string strText, string strDefaultText)
        {
            TableCell tc = new TableCell();
            // Only an empty string gets the default text; null is passed on as it is.
            tc.Text = (strText == string.Empty) ? strDefaultText : strText;
            trRow.Cells.Add(tc);
            return tc;
        }
        #endregion

        #region AddColumn for Controls
        /// <summary>
        /// Adds a Control as a column to the MMTable
        /// </summary>
        public static TableCell AddColumn(TableRow trRow, Image image)
        {
            TableCell tdImage = new TableCell();
            tdImage.Controls.Add(image);
            trRow.Cells.Add(tdImage);

            return tdImage;
        }

        /// <summary>
        /// Adds a Control as a column to the MMTable
        /// </summary>
        public static TableCell AddColumn(TableRow trRow, Image image, string strText)
        {
            Panel divImage = new Panel();
            divImage.CssClass = FundamentalBasePage.CSS_CLASS_DIV_IMAGE;

            Panel divText = new Panel();
            divText.CssClass = FundamentalBasePage.CSS_CLASS_DIV_TEXT;

            Label lb = new Label();
            lb.Text = strText;

            divImage.Controls.Add(image);
            divText.Controls.Add(lb);
            
            TableCell tdImage = new TableCell();
            tdImage.Controls.Add(divImage);
            tdImage.Controls.Add(divText);
            trRow.Cells.Add(tdImage);

            return tdImage;
        }
        #endregion

        #region AddColumn for DateTime
        /// <summary>
        /// Adds a DateTime column to the MMTable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="dateTime">Datetime</param>
        public static TableCell AddColumn(TableRow trRow, DateTime dateTime)
        {
            TableCell tc = new TableCell();
            tc.Text = dateTime.ToShortDateString();
            tc.Text += " ";
            tc.Text += dateTime.ToShortTimeString();

            trRow.Cells.Add(tc);
            return tc;
        }
        #endregion

        #region AddColumn for TimeSpan
        /// <summary>
        /// Add a column with a timespan to the MMtable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="timeSpan">TimeSpan</param>
        /// <returns>TableCell with data.</returns>
        public static TableCell AddColumn(TableRow trRow, TimeSpan timeSpan)
        {
            TableCell tc = new TableCell();
            tc.Text = "";
            // Days, hours and minutes use Total* checks, so a larger unit being shown forces the
            // smaller ones, e.g. 1 day 0 h 5 min gives "1d 0h 5m".
            if (timeSpan.TotalDays >= 1)
            {
                tc.Text += string.Format(
                    "{0}{1}",
                    Math.Floor(timeSpan.TotalDays),
                    Resources.StringTable.SHORTCUT_DAY);
            }
            // Hours shows the component 0-23, not the total, since whole days are already printed.
            if (timeSpan.TotalHours >= 1)
            {
                if (timeSpan.TotalDays >= 1)
                {
                    tc.Text += " ";
                }
                tc.Text += string.Format("{0}{1}", timeSpan.Hours, Resources.StringTable.SHORTCUT_HOUR);
            }
            if (timeSpan.TotalMinutes >= 1)
            {
                if (timeSpan.TotalDays >= 1 || timeSpan.TotalHours >= 1)
                {
                    tc.Text += " ";
                }
                tc.Text += string.Format("{0}{1}", timeSpan.Minutes, Resources.StringTable.SHORTCUT_MINUTE);
            }
            // Seconds are shown only for spans under one day, e.g. 2h 3m 4s, while 1d 2h has none.
            if (timeSpan.Days == 0)
            {
                // A leading space is added only when an earlier part was written.
                if (timeSpan.TotalHours >= 1 || timeSpan.TotalMinutes >= 1)
                {
                    tc.Text += " ";
                }
                tc.Text += string.Format("{0}{1}", timeSpan.Seconds, Resources.StringTable.SHORTCUT_SECOND);
            }

            trRow.Cells.Add(tc);
            return tc;
        }
        #endregion

        #region AddColumn for HyperLink
        /// <summary>
        /// Add a hyperlink column to the MMtable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="hl">HyberLink</param>
        /// <returns>TableCell with data.</returns>
        public static TableCell AddHyperLinkColumn(TableRow trRow, HyperLink hl)
        {
            TableCell tdHyperLink = new TableCell();
            tdHyperLink.Controls.Add(hl);
            trRow.Cells.Add(tdHyperLink);

            return tdHyperLink;
        }

        /// <summary>
        /// Add a hyperlink column to the MMtable
        /// </summary>
        /// <param name="trRow">TableRow</param>
        /// <param name="strImageUrl">Picture</param>
        /// <param name="strNavigateUrl">Link</param>
        /// <param name="strTooltip">Tooltip string</param>
        /// <returns>TableCell with data.</returns>
        public static TableCell AddHyperLinkColumn(TableRow trRow, string strImageUrl, string strNavigateUrl, string strTooltip)
        {
            HyperLink hl = new HyperLink();
            hl.ImageUrl = strImageUrl;
            hl.NavigateUrl = strNavigateUrl;
            hl.ToolTip = strTooltip;

            return AddHyperLinkColumn(trRow, hl);
        }
        #endregion

        // ***** Methods for common properties ****

        #region Common property methods

        #region Header methods
        /// <summary>
        /// Add a standard header row to the MMTable
        /// </summary>
        public TableRow AddPropertyValueHeader()
        {
            return AddPropertyValueHeader(
                Resources.StringTable.PAGE_TABLEHEADERS_PROPERTY, 
                Resources.StringTable.PAGE_TABLEHEADERS_VALUE);
        }

        /// <summary>
        /// Add a header row to the MMTable
        /// </summary>
        /// <param name="strPropertyName">Name of the first column</param>
        /// <param name="strValueName">Name of the second column</param>
        public TableRow AddPropertyValueHeader(string strPropertyName, string strValueName)
        {
            TableRow trHeader = null;
            int nIndex = 0;

            trHeader = new TableRow();
            trHeader.CssClass = "TableHeader";

            // Cells.Add returns the index of the new cell, used to set that cell's text and style.
            nIndex = trHeader.Cells.Add(new TableCell());
            trHeader.Cells[nIndex].Text = strPropertyName;
            // Fixes the property column at half the table width.
            trHeader.Cells[nIndex].Attributes.Add("style", "width: 50%");

            nIndex = trHeader.Cells.Add(new TableCell());
            trHeader.Cells[nIndex].Text = strValueName;

            // The true flag is the difference from value rows, which also pass a second true.
            m_mmTable.AddRow(trHeader, true);

            return trHeader;
        }
        #endregion

        #region AddPropertyValueRow for TableCell
        /// <summary>
        /// Adds a propertyvalue row for different values to the MMTable.
        /// </summary>
        /// <param name="strName">Name, Description of the property</param>
        /// <param name="tdValue">table cell with the value(s)</param>
        public TableRow AddPropertyValueRow(string strName, TableCell tdValue)
        {
            TableRow trValueRow = null;
            int nIndex = 0;

            trValueRow = new TableRow();

            nIndex = trValueRow.Cells.Add(new TableCell());
            trValueRow.Cells[nIndex].Text = strName + FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

            nIndex = trValueRow.Cells.Add(tdValue);

            m_mmTable.AddRow(trValueRow, true, true);

            return trValueRow;
        }
        #endregion

        #region AddPropertyValueRow for text
        /// <summary>
        /// Add a row to the MM table with a name, description of the 
        /// property and its value.
        /// </summary>
        /// <param name="strName">Name of the property</param>
        /// <param name="strValue">Value of the property</param>
        /// <param name="bDontAddIfEmpty">Doesn't add the row, if the value is empty</param>
        public TableRow AddPropertyValueRow(string strName, string strValue, bool bDontAddIfEmpty)
        {
            // Null is treated as empty and other values are trimmed before the empty check.
            if (strValue == null)
            {
                strValue = "";
            }
            else
            {
                strValue = strValue.Trim();
            }

            // Returns null when the row is skipped, so callers must allow for no row.
            if (!bDontAddIfEmpty || strValue.Length > 0)
            {
                TableCell tdValue = new TableCell();
                tdValue.Text = strValue;
                return AddPropertyValueRow(strName, tdValue);
            }
            return null;
        }
        #endregion

        #region AddPropertyValueRow for bool
        /// <summary>
        /// Add a row to the MM table with a name, description of the 
        /// property and its boolean value.
        /// </summary>
        /// <param name="strName">Name, Description of the property</param>
        /// <param name="bValue">Value</param>
        public TableRow AddPropertyValueRow(string strName, bool bValue)
        {
            TableCell tdValue = new TableCell();
            CheckBox cbValue = new CheckBox();
            cbValue.Checked = bValue;
            // Disabled because this checkbox only shows the value.
            cbValue.Enabled = false;
            tdValue.Controls.Add(cbValue);

            return AddPropertyValueRow(strName, tdValue);
        }
        #endregion

        #region AddPropertyValueRow for Image
        /// <summary>
        /// Adds a image row including descriptionText of image
        /// 
        /// </summary>
        /// <param name="strName">Name of the property</param>
        /// <param name="imgValues">image values</param>        
        public TableRow AddPropertyValueRow(string strName, Image[] imgValues)
        {
            TableCell tdValue = new TableCell();

            // Each image is followed by its tooltip as text; a line break separates entries but is
            // not added after the last one.
            for (int i = 0; i < imgValues.Length; i++)
            {
                Image img = imgValues[i];

                Panel divImage = new Panel();
                divImage.CssClass = FundamentalBasePage.CSS_CLASS_DIV_IMAGE;

                Panel divText = new Panel();
                divText.CssClass = FundamentalBasePage.CSS_CLASS_DIV_TEXT;
                
                Label lb = new Label();
                lb.Text = img.ToolTip;

                divImage.Controls.Add(img);
                divText.Controls.Add(lb);

                tdValue.Controls.Add(divImage);
                tdValue.Controls.Add(divText);

                if (i < imgValues.Length - 1)
                {
                    tdValue.Controls.Add(new LiteralControl("<br />"));
                }
            }
            return AddPropertyValueRow(strName, tdValue);
        }

        /// <summary>
        /// Adds a image row including descriptionText of image if available
        /// </summary>
        /// <param name="strName">Name of the property</param>
        /// <param name="imgValue">image value</param>
        public TableRow AddPropertyValueRow(string strName, Image imgValue)
        {
            // The image's tooltip serves as the text shown next to it.
            return AddPropertyValueRow(strName, imgValue, imgValue.ToolTip);
        }

        /// <summary>
        /// Adds a image row including descriptionText of image
        /// </summary>
        /// <param name="strName">Name of the property</param>
        /// <param name="imgValue">image value</param>
        /// <param name="strDescriptionText">description of image</param>
        public TableRow AddPropertyValueRow(string strName, Image imgValue, string strDescriptionText)
        {
            Label lbDescText = new Label();
            lbDescText.Text = strDescriptionText;

            return AddPropertyValueRow(strName, imgValue, lbDescText);
                    }

        /// <summary>
        /// Adds a image row including descriptionText of image
        /// </summary>
        /// <param name="strName">Name of the property</param>
        /// <param name="imgValue">image value</param>
        /// <param name="lbDescText">Label for imge text</param>
        public TableRow AddPropertyValueRow(string strName, Image imgValue, Label lbDescText)
        {
            Panel divImage = new Panel();
            divImage.CssClass = FundamentalBasePage.CSS_CLASS_DIV_IMAGE;

            Panel divText = new Panel();
            divText.CssClass = FundamentalBasePage.CSS_CLASS_DIV_TEXT;

            divImage.Controls.Add(imgValue);
            divText.Controls.Add(lbDescText);

            TableCell tdValue = new TableCell();
            tdValue.Controls.Add(divImage);
            tdValue.Controls.Add(divText);

            return AddPropertyValueRow(strName, tdValue);
        }
        #endregion
        #endregion
    }
}
