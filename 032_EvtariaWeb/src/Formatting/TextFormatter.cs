/*
 * Prepares message text for HTML pages, tooltips, detail views and summaries. FormatText leaves
 * the wrapping to StringHelper.FormatText. The display methods then convert '<br />' markers to
 * suit each target: kept as real breaks while the rest is HTML-encoded, turned into spaces and
 * decoded for tooltips, or replaced by a separator in summaries. The encode and decode methods
 * read HttpContext.Current, so they need an active request.
 */
using System;
using System.Text;
using System.Web;
using Evtaria.Common.Text;

namespace Evtaria.Web.Formatting
{
	public class TextFormatter
	{
        public static string FormatText(string strRawMessageText, int nLengthPerLine, bool bTrimLength)
        {
            // Single-line variant, with nMaxLines fixed at 1.
            return FormatText(strRawMessageText, nLengthPerLine, 1, bTrimLength);
        }

        public static string FormatText(string strRawMessageText, int nLengthPerLine, int nMaxLines, bool bTrimLength)
        {
            return StringHelper.FormatText(strRawMessageText, nLengthPerLine, nMaxLines, bTrimLength);
        }

        public static string FormatTextForHTMLDisplay(string strRawMessageText, int nLengthPerLine, int nMaxLines, bool bTrimLength)
        {
            StringBuilder sbFormatted = new StringBuilder(FormatText(strRawMessageText, nLengthPerLine, nMaxLines, bTrimLength));
            //these depends on whether we get new lines from the formatter or the xml reader
            sbFormatted.Replace("<br />", "[br]");
            sbFormatted.Replace("<br/>", "[br]");

            // Characters such as <, > and & are encoded, so markup inside the message shows as
            // text and only the placeholder breaks become tags.
            sbFormatted = new StringBuilder(HttpContext.Current.Server.HtmlEncode(sbFormatted.ToString()));

            sbFormatted.Replace("[br]", "<br />");

            return sbFormatted.ToString();
        }

        public static string FormatTextForToolTip(string strText)
        {
            StringBuilder sbFormatted = new StringBuilder(strText);

            sbFormatted.Replace("<br />", " ");
            sbFormatted.Replace("<br/>", " ");
            // This is a single pass, and replaced text is not rescanned, so three spaces become
            // two and four spaces become two.
            sbFormatted.Replace("  ", " ");

            // Entities are decoded back into plain characters, so '&amp;' becomes '&'.
            return HttpContext.Current.Server.HtmlDecode(sbFormatted.ToString());
        }

        public static string FormatTextForDetailDisplay(string strText)
        {
            // Leading and trailing spaces and semicolons are removed first, so ' a;b; ' becomes
            // 'a<br />b'; doubled semicolons inside the text still give consecutive breaks.
            strText = strText.Trim(new char[] { ' ', ';' });
            strText = strText.Replace(";", "<br />");
            return strText;
        }

        public static string FormatTextForSummaryDisplay(string strText, int iMaxLength, string strBreakReplacement)
        {
            StringBuilder sbFormatted;
            
            // A limit of -1 turns truncation off. When the text is longer than the limit,
            // StringHelper.SafeSubstring supplies the prefix from index 0 with length iMaxLength,
            // and '...' is appended.
            if (strText.Length > iMaxLength && iMaxLength != -1)
            {
                sbFormatted = new StringBuilder(StringHelper.SafeSubstring(strText, 0, iMaxLength));
                sbFormatted.Append("...");
            }
            else
            {
                sbFormatted = new StringBuilder(strText);
            }

            // Breaks are replaced after truncation, so the length check counts the '<br />'
            // markup, and a tag cut in half by truncation is left unreplaced.
            sbFormatted.Replace("<br />", strBreakReplacement);
            sbFormatted.Replace("<br/>", strBreakReplacement);

            return sbFormatted.ToString();
        }

        public static string FormatTextForSummaryDisplay(string strText, int iMaxLength)
        {
            // Breaks default to the ' - ' separator.
            return FormatTextForSummaryDisplay(strText, iMaxLength, " - ");
        }

        [Obsolete("Use HTMLManager", true)]
        public static string FormatLongString(string strText, int iBreakAtCount)
        {
            StringBuilder sbFormatted = new StringBuilder(strText);
            for (int iBreakPos = iBreakAtCount, iBreaks = 0; iBreakPos - iBreaks < strText.Length; iBreakPos += iBreakAtCount + 6, iBreaks += 6)
            {
                sbFormatted.Insert(iBreakPos, "<wbr/>");
            }
            return sbFormatted.ToString();
        }
    }
}
