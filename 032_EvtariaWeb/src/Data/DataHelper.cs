/*
 * Shortcuts for reading the bound data of a GridViewRow whose DataItem is a DataRowView, and for
 * taking the first row of a DataTable, which yields null when the table has no rows.
 */
using System.Data;
using System.Web.UI.WebControls;

namespace Evtaria.Web.Data
{
    public class DataHelper
    {
        public static DataRow GetDataRow(object objContainer)
        {
             return ((objContainer as GridViewRow).DataItem as DataRowView).Row;
        }

        public static object GetDataItem(object objContainer)
        {
            return (objContainer as GridViewRow).DataItem;
        }

        public static DataRow GetFirstRecord(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }
    }
}
