/*
 * Helpers for server-side HTML tables. One marks every second visible row with an "alt" attribute
 * for striped styling. The other shows or hides a details row depending on its value, and can copy
 * the value's text into a label.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.ControlHelpers
{
    public static class HtmlTableHelper
    {
        public static void MakeTableAlternating(HtmlTable tb)
        {
            // Only visible rows are counted, so hidden rows do not break the striping: with rows
            // A, B (hidden), C, D, the indexes are A=0, C=1, D=2, and only C gets alt="1".
            int nIdx = 0;

            foreach (HtmlTableRow row in tb.Rows)
            {
                if (row.Visible)
                {
                    // Even numbers: No alternate
                    // Odd numbers: Alternate style
                    if (nIdx % 2 != 0)
                    {
                        if (row.Attributes["alt"] == null)
                        {
                            row.Attributes.Add("alt", "1");
                        }
                        else
                        {
                            row.Attributes["alt"] = "1";
                        }
                    }
                    else
                    {
                        // Rows at even positions lose any alt attribute left from an earlier call,
                        // so the method can be run again after rows are shown or hidden.
                        if (row.Attributes["alt"] != null)
                        {
                            row.Attributes.Remove("alt");
                        }
                    }

                    nIdx++;
                }
            }
        }

        public static void LoadDetailsTableRow(HtmlTableRow row, object value, Label lblValue, bool bDoNotShowEmptyValues, bool bSetDetails)
        {
            string strValue = null;

            // Database nulls count as empty text, so with bDoNotShowEmptyValues set such a row is
            // hidden.
            if (Convert.IsDBNull(value))
            {
                strValue = string.Empty;
            }
            else
            {
                strValue = value.ToString();
            }

            if (bDoNotShowEmptyValues == true)
            {
                if (string.IsNullOrEmpty(strValue))
                {
                    row.Visible = false;
                    return;
                }
            }

            row.Visible = true;

            // When bSetDetails is false, only the row visibility changes and the label keeps its
            // current text.
            if (bSetDetails)
            {
                lblValue.Text = strValue;
            }
        }
    }
}
