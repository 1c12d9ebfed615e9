/*
 * Static display helpers for web pages: fitting text to a pixel width, writing a time span in
 * words from the string table, and formatting a date-time relative to today. Text fitting uses one
 * shared calculator set to 11-point Tahoma, with either an explicit width or the inline-style
 * width of the control's HTML parent. The time-span overloads all lead to one method that takes a
 * prefix, a suffix and a choice between a single fixed pattern and a list of only the non-zero
 * units.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Feeds;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Roles;
using Resources;

namespace Evtaria.Web.UI
{
    public class UIDataBinder
    {
        #region Common

        /// <summary>
        /// One instance serves both GetMaxText overloads, so every measurement uses the same font
        /// and size.
        /// </summary>
        static TextSizeCalculator m_textSizeCalculator = new TextSizeCalculator("Tahoma", 11.0F);

        public static string GetMaxText(string strText, int iWidth)
        {
            string displayText;
            // MeasureString's return value is discarded; only the fitted text it writes to the out
            // parameter is returned.
            m_textSizeCalculator.MeasureString(strText, iWidth, out displayText);
            return displayText;
        }

        public static string GetMaxText(Control control, string strText)
        {
            // now calculate the width
            Control parentControl = control.Parent;
            // The width comes only from a parent HtmlControl's inline style. For example,
            // "width:200px" gives a Unit of 200, and the text is fitted to 200. Without such a
            // parent or width, the text is returned unchanged.
            if (parentControl != null && parentControl is HtmlControl)
            {
                string strWidth = (parentControl as HtmlControl).Attributes.CssStyle[HtmlTextWriterStyle.Width];

                if (strWidth != null)
                {
                    Unit width = new Unit(strWidth);
                    string displayText;
                    m_textSizeCalculator.MeasureString(strText, (float)width.Value, out displayText);
                    return displayText;
                }
            }
            return strText;
        }

        public static string GetTimeSpanString(TimeSpan timeSpan)
        {
            return GetTimeSpanString(timeSpan, "", "");
        }

        public static string GetTimeSpanString(TimeSpan timeSpan, string strBeforeTime, string strAfterTime)
        {
            return GetTimeSpanString(timeSpan, strBeforeTime, strAfterTime, false);
        }

        public static string GetTimeSpanString(TimeSpan timeSpan, string strBeforeTime, string strAfterTime, bool bIgnoreTrailingZeros)
        {
            // Negative spans are clamped to zero before formatting.
            if (timeSpan.CompareTo(TimeSpan.Zero) < 0)
            {
                timeSpan = TimeSpan.Zero;
            }

            // The default path picks one pattern by the largest non-zero unit, with arguments as
            // follows. For 1 day 2 h, TIME_DAY gets 1, 2, 0, 0. For 5 min 0 s, TIME_MIN_ONLY gets
            // 5. For 5 min 30 s, TIME_MIN gets 5, 30.
            if (!bIgnoreTrailingZeros)
            {
                string strTimeSpan;

                if (timeSpan.Days > 0)
                {
                    strTimeSpan = String.Format(StringTable.TIME_DAY, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                }
                else if (timeSpan.Hours > 0)
                {
                    strTimeSpan = String.Format(StringTable.TIME_HOUR, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                }
                else if (timeSpan.Minutes > 0 && timeSpan.Seconds == 0)
                {
                    strTimeSpan = String.Format(StringTable.TIME_MIN_ONLY, timeSpan.Minutes);
                }
                else if (timeSpan.Minutes > 0)
                {
                    strTimeSpan = String.Format(StringTable.TIME_MIN, timeSpan.Minutes, timeSpan.Seconds);
                }
                else if (timeSpan.Seconds >= 0)
                {
                    strTimeSpan = String.Format(StringTable.TIME_SEC, timeSpan.Seconds);
                }
                else
                {
                    strTimeSpan = StringTable.TIME_NONE;
                }

                // The prefix and suffix are applied only on this path; the other path ignores
                // them.
                return strBeforeTime + strTimeSpan + strAfterTime;
            }
            else
            {
                // This path lists each non-zero unit. For example, 1 day 0 h 5 min 0 s gives
                // TIME_DAY_ONLY with 1, a space, then TIME_MIN_ONLY with 5. A zero span gives an
                // empty string.
                StringBuilder strTimeSpan = new StringBuilder();
                if (timeSpan.Days > 0)
                {
                    strTimeSpan.AppendFormat(StringTable.TIME_DAY_ONLY, timeSpan.Days);
                }

                if (timeSpan.Hours > 0)
                {
                    // A space is inserted only between parts, never before the first one.
                    if (strTimeSpan.Length > 0)
                    {
                        strTimeSpan.Append(" ");
                    }

                    strTimeSpan.AppendFormat(StringTable.TIME_HOUR_ONLY, timeSpan.Hours);
                }

                if (timeSpan.Minutes > 0)
                {
                    if (strTimeSpan.Length > 0)
                    {
                        strTimeSpan.Append(" ");
                    }

                    strTimeSpan.AppendFormat(StringTable.TIME_MIN_ONLY, timeSpan.Minutes);
                }

                if (timeSpan.Seconds > 0)
                {
                    if (strTimeSpan.Length > 0)
                    {
                        strTimeSpan.Append(" ");
                    }

                    strTimeSpan.AppendFormat(StringTable.TIME_SECOND_ONLY, timeSpan.Seconds);
                }

                return strTimeSpan.ToString();
            }
        }

        /// <summary>
        /// Null gives an empty string. A value on the same calendar date as the current UTC date
        /// gives only the long time. Any other value gives the full default date-time string. The
        /// value's Kind is not considered in the date comparison.
        /// </summary>
        public static string GetCurrentDateTime(Nullable<DateTime> dt)
        {
            if (!dt.HasValue)
            {
                return string.Empty;
            }
            DateTime curDate = dt.Value.Date;
            if (curDate.Equals(DateTime.UtcNow.Date))
            {
                return dt.Value.ToLongTimeString();
            }
            return dt.ToString();
        }
        #endregion
    }
}
