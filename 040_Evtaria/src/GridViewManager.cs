/*
 * Turns a GridView footer into one cell spanning all columns. It also wires an autocomplete
 * extender in that cell to post the grid back when an item is picked.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;


public class GridViewManager
{
    public static void InitGridViewFooterForAddControl(GridView currentGridView)
    {
        // Uses "AddNameTextbox_AutoComplete" as the extender ID.
        InitGridViewFooterForAddControl("AddNameTextbox_AutoComplete", currentGridView);
    }

    public static void InitGridViewFooterForAddControl(string strAutoCompleteControlName, GridView currentGridView)
    {
        if (currentGridView.FooterRow != null &&
            currentGridView.FooterRow.Cells.Count > 1)
        {
            // Get 1. footer cell
            TableCell footerCell = currentGridView.FooterRow.Cells[0];
            // With 4 footer cells, cell 0 gets ColumnSpan 4. Cells 3, 2 and 1 are then removed
            // from the end, so the remaining indices stay valid. A footer with one cell is left
            // unchanged.
            footerCell.ColumnSpan = currentGridView.FooterRow.Cells.Count;

            // remove 2.-n. footer cell
            for (int i = currentGridView.FooterRow.Cells.Count - 1; i > 0 ; i--)
            {
                currentGridView.FooterRow.Cells.RemoveAt(i);
            }

            // Searched after the other cells are removed, so the extender must sit in the first
            // cell.
            AutoCompleteExtender autoComplete = footerCell.FindControl(strAutoCompleteControlName) as AutoCompleteExtender;
            if(autoComplete != null)
            {
                // Posts back with the grid's ClientID as the target and an empty argument.
                autoComplete.OnClientItemSelected = string.Format("function() {{ __doPostBack('{0}',''); }}", currentGridView.ClientID);
            }
        }
    }
}
