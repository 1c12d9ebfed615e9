using System;
using System.Linq;
using System.Text;
using Evtaria.Common.Text;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Helpers that turn plain text into HTML line-break markup.
    /// </summary>
    public static class HTMLManager
    {
        #region constants
            
        /// <summary>
        /// 65 is the default line width to add line breaks
        /// </summary>
        private const int LINE_BREAK_DEFAULT = 65;

        #endregion // constants

        /// <summary>
        /// Adds the line breaks.
        /// </summary>
        /// <param name="strText">The STR text.</param>
        /// <returns></returns>
        public static string AddLineBreaks(string strText)
        {
            return AddLineBreaks(strText, LINE_BREAK_DEFAULT);
        }

        /// <summary>
        /// Adds the line breaks.
        /// </summary>
        /// <param name="strText">The STR text.</param>
        /// <param name="iInterval">The i interval.</param>
        /// <returns></returns>
        public static string AddLineBreaks(string strText, int iInterval)
        {
            
            // Inserts a &lt;wbr/&gt; break hint after every iInterval characters without
            // whitespace, so long tokens can wrap. A null strText throws.
            StringBuilder sbBuilder = new StringBuilder();
            int iCharactersContinuous = 0;
            for (int i = 0; i < strText.Length; i++)
            {
                char chrItem = strText[i];
                sbBuilder.Append(chrItem);
                iCharactersContinuous++;
                if (Char.IsWhiteSpace(chrItem))
                    iCharactersContinuous = 0;
                else if (iCharactersContinuous >= iInterval && !Char.IsHighSurrogate(chrItem))
                {
                    // No break is placed right before a closing mark, so the mark stays attached
                    // to the text before it; the counter keeps growing and the break comes later.
                    if (i + 1 >= strText.Length || !strText[i + 1].IsClosingMark())
                    {
                        sbBuilder.Append("<wbr/>");
                        iCharactersContinuous = 0;
                    }
                }
            }
            return sbBuilder.ToString();
        }

        /// <summary>
        /// Formats the line breaks.
        /// </summary>
        /// <param name="strText">The STR text.</param>
        /// <returns></returns>
        public static string FormatLineBreaks(string strText)
        {
            return strText.Replace("\n", "<br />");
        }
    }


}
