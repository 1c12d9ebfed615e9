/*
 * Defines a grid column whose data cells show a row's SelectionObject either as an image or as a
 * text label. InitializeCell puts an empty PlaceHolder into each data cell and hooks its
 * DataBinding event. When the row is bound, the handler reads the row's data item and fills the
 * placeholder according to BindImage and BindText.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Evtaria.Web.UI.Controls.DataControlFields;

namespace Evtaria.Web.UI.Controls.ItemSelector
{
    public class ItemSelectorField : DataControlFieldEx
    {
        /// <summary>
        /// Binds the image of the selected object
        /// </summary>
        public bool BindImage { get; set; } = false;

        /// <summary>
        /// Binds the displayed text of the selected object
        /// </summary>
        public bool BindText { get; set; } = false;

        public override void InitializeCell(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
            base.InitializeCell(cell, cellType, rowState, rowIndex);

            // Header and footer cells get only what the base class puts there.
            if (cellType == DataControlCellType.DataCell)
            {
                PlaceHolder phControl = new PlaceHolder();
                phControl.DataBinding += new EventHandler(phControl_DataBinding);
                cell.Controls.Add(phControl);
            }
        }

        private void phControl_DataBinding(object sender, EventArgs e)
        {
            // The placeholder's naming container is the row, whose data item is the bound object;
            // any item that is not a SelectionObject leaves the cell empty.
            Control item = (sender as PlaceHolder).NamingContainer;
            SelectionObject selectionObject = DataBinder.GetDataItem(item) as SelectionObject;

            if (selectionObject != null)
            {
                // BindImage wins when both flags are set; with neither set, the cell stays empty.
                if (this.BindImage == true)
                {
                    // No image is added without a URL, and a missing tooltip becomes an empty
                    // title.
                    if (string.IsNullOrEmpty(selectionObject.ImageUrl) == false)
                    {
                        string title = "";
                        if (string.IsNullOrEmpty(selectionObject.ToolTip) == false)
                        {
                            title = selectionObject.ToolTip;
                        }

                        (sender as PlaceHolder).Controls.Add(new Image { ImageUrl = (selectionObject.ImageUrl), ToolTip = title });
                    }
                }
                else if (this.BindText == true)
                {
                    Label lbl = new Label();
                    lbl.Text = selectionObject.DisplayNameNotSelected;
                    if (string.IsNullOrEmpty(selectionObject.ToolTip) == false)
                    {
                        lbl.ToolTip = selectionObject.ToolTip;
                    }
                    (sender as PlaceHolder).Controls.Add(lbl);
                }
            }
        }

        protected override DataControlField CreateField()
        {
            return new ItemSelectorField();
        }
    }
}
