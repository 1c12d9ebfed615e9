using Evtaria.Common.Text;
using Evtaria.Web.UI;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Helpers that shorten, HTML encode and highlight text for display in the portal.
/// </summary>
public static class StringFormatter
{
    /// <summary>
    /// Cut a string ahead (nMaxLength - 3 chars), and adds "..." if too long.
    /// </summary>
    /// <param name="strText">original string</param>
    /// <param name="nMaxLength">max length of string</param>
    /// <returns>the "enforced" string</returns>
    public static string ToMaxLengthStringCutAhead(string strText, int nMaxLength)
    {
        return ToMaxLengthStringCutAhead(strText, nMaxLength, false);
    }

    /// <summary>
    /// Cut a string ahead (nMaxLength - 3 chars), and adds "..." if too long.
    /// </summary>
    /// <param name="strText">original string</param>
    /// <param name="nMaxLength">max length of string</param>
    /// <returns>the "enforced" string</returns>
    public static string ToMaxLengthStringCutAhead(string strText, int nMaxLength, bool bHtmlEncode)
    {
        // Null passes through unchanged, even when encoding is requested.
        if (null == strText)
        {
            return null;
        }

        // A zero or negative max length disables cutting.
        if (nMaxLength > 0
            && strText.Length > nMaxLength)
        {
            // Keeps the last nMaxLength - 3 characters, e.g. length 20 and max 10 keeps the last
            // 7, then trims and prefixes "...", so the result can be shorter than nMaxLength.
            strText = StringHelper.SafeSubstring(strText, strText.Length - nMaxLength + 3);
            strText = string.Format("...{0}", strText.Trim());
        }

        // Encoding runs after cutting, so the encoded text can exceed nMaxLength when it contains
        // entities.
        if (bHtmlEncode)
        {
            return HttpUtility.HtmlEncode(strText);
        }

        return strText;
    }

    /// <summary>
    /// Cut a string rear (nMaxLength - 3 chars), and adds "..." if too long.
    /// </summary>
    /// <param name="strText">original string</param>
    /// <param name="nMaxLength">max length of string</param>
    /// <returns>the "enforced" string</returns>
    public static string ToMaxLengthStringCutRear(this string strText, int nMaxLength)
    {
        return ToMaxLengthStringCutRear(strText, nMaxLength, false);
    }

    /// <summary>
    /// Cut a string rear (nMaxLength - 3 chars), and adds "..." if too long.
    /// </summary>
    /// <param name="strText">original string</param>
    /// <param name="nMaxLength">max length of string</param>
    /// <returns>the "enforced" string</returns>
    public static string ToMaxLengthStringCutRear(this string strText, int nMaxLength, bool bHtmlEncode)
    {
        if (null == strText)
        {
            return null;
        }

        // Same as the ahead variant but keeps the start: max 10 keeps the first 7 characters,
        // trims them and appends "...".
        if (nMaxLength > 0 && strText.Length > nMaxLength)
        {
            strText = StringHelper.SafeSubstring(strText, 0, nMaxLength - 3);
            strText = string.Format("{0}...", strText.Trim());
        }

        if (bHtmlEncode)
        {
            return HttpUtility.HtmlEncode(strText);
        }

        return strText;
    }

    /// <summary>
    /// This method creats a div, which holds the tooltip and the string, which will be cutet at 150 chars
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayText(s) METHODS!
    /// </summary>
    /// <param name="strText"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayText")]
    public static string CutAndTooltip(string strText)
    {
        return CutAndTooltip(strText, null, 150, false);
    }

    /// <summary>
    /// This method creats a div, which holds the tooltip and the string, which will be cutet at 150 chars
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayText(s) METHODS!
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="bHtmlEncode"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayText")]
    public static string CutAndTooltip(string strText, bool bHtmlEncode)
    {
        return CutAndTooltip(strText, null, 150, bHtmlEncode);
    }

    /// <summary>
    /// This method creats a div, which holds the tooltip and the string, which will be cutet at 150 chars
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayText(s) METHODS!
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="optionalWidth"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayText")]
    public static string CutAndTooltip(string strText, Unit? optionalWidth)
    {
        return CutAndTooltip(strText, optionalWidth, 150, false);
    }

    /// <summary>
    /// This method creats a div, which holds the tooltip and the string, which will be cutet at 150 chars
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayText(s) METHODS!
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="optionalWidth"></param>
    /// <param name="bHtmlEncode"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayText")]
    public static string CutAndTooltip(string strText, Unit? optionalWidth, bool bHtmlEncode)
    {
        return CutAndTooltip(strText, optionalWidth, 150, bHtmlEncode);
    }

    /// <summary>
    /// This method creats a div, which holds the tooltip and the string, which will be cutet at 150 chars
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayText(s) METHODS!
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="optionalWidth"></param>
    /// <param name="bHtmlEncode"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayText")]
    public static string CutAndTooltip(string strText, Unit? optionalWidth, int? autoCut, bool bHtmlEncode)
    {
        // Both the title and the content use the same cut text, so the tooltip does not show the
        // full string.
        StringBuilder strDisplayTooltipText = new StringBuilder();
        // Without encoding, strText is inserted raw into both the attribute and the markup.
        strDisplayTooltipText.AppendFormat("<div class=\"DefaultTextOverflow\" title=\"{0}\" ",
                    autoCut.HasValue ? StringFormatter.ToMaxLengthStringCutRear(strText, autoCut.Value, bHtmlEncode) : (bHtmlEncode ? HttpUtility.HtmlEncode(strText) : strText));

        if (optionalWidth.HasValue)
        {
            // Unit? ToString on a value gives its CSS form, for example "100px".
            strDisplayTooltipText.AppendFormat("style=\"width: {0};\"", optionalWidth.ToString());
        }
        strDisplayTooltipText.AppendFormat(">{0}</div>",
                       autoCut.HasValue ? StringFormatter.ToMaxLengthStringCutRear(strText, autoCut.Value, bHtmlEncode) : (bHtmlEncode ? HttpUtility.HtmlEncode(strText) : strText));

        return strDisplayTooltipText.ToString();
    }

    /// <summary>
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayHyperlink METHOD!
    /// </summary>
    /// <param name="link"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayHyperlink")]
    public static WebControl CutAndTooltipHyperlink(HyperLink link)
    {
        return CutAndTooltipHyperlink(link, 150, false);
    }

    /// <summary>
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayHyperlink METHOD!
    /// </summary>
    /// <param name="link"></param>
    /// <param name="bHtmlEncode"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayHyperlink")]
    public static WebControl CutAndTooltipHyperlink(HyperLink link, bool bHtmlEncode)
    {
        return CutAndTooltipHyperlink(link, 150, bHtmlEncode);
    }

    /// <summary>
    /// THIS SHOULD NOT BE USED ANYMORE, USE THE GetDisplayHyperlink METHOD!
    /// </summary>
    /// <param name="link"></param>
    /// <returns></returns>
    [Obsolete("Use StringFormatter.GetDisplayHyperlink")]
    public static WebControl CutAndTooltipHyperlink(HyperLink link, int? autoCut, bool bHtmlEncode)
    {
        // Cuts the link text and puts the link in an overflow panel; without autoCut the link is
        // wrapped unchanged.
        Panel result = new Panel() { CssClass = "DefaultTextOverflow" };

        if (autoCut.HasValue)
        {
            link.Text = StringFormatter.ToMaxLengthStringCutRear(link.Text, autoCut.Value, bHtmlEncode);
            // The tooltip is derived from the already cut text, so it repeats the shortened text
            // instead of the full one.
            link.ToolTip = StringFormatter.ToMaxLengthStringCutRear(link.Text, autoCut.Value, bHtmlEncode);
        }

        result.Controls.Add(link);
        return result;
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayHyperlink(this HyperLink link)
    {
        return GetDisplayHyperlink(link, null, null);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayHyperlink(this HyperLink link, string strSearch)
    {
        return GetDisplayHyperlink(link, strSearch, null);
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayHyperlink(this HyperLink link, Unit? maxWidth)
    {
        return GetDisplayHyperlink(link, null, maxWidth);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayHyperlink(this HyperLink link, string strSearch, Unit? maxWidth)
    {
        // The panel tooltip takes the raw link text before it is replaced by the encoded,
        // highlighted version.
        Panel result = new Panel();
        result.CssClass = "DefaultTextOverflow";
        result.ToolTip = link.Text;
        if (maxWidth.HasValue)
        {
            result.Style.Add("max-width", maxWidth.Value.ToString());
        }
        // Link.Text now holds HTML with <b> tags, so the HyperLink must render it as markup for
        // the highlight to show.
        link.Text = StringFormatter.GetEncodedSearchText(link.Text, strSearch);
        result.Controls.Add(link);

        return result;
    }

    /// <summary>
    /// "Cuts" the given string to the max length (by enforcing param: nMaxLength - 3 chars).
    /// If too long, also "..." is added to the end.
    /// </summary>
    /// <param name="strText">the string to update (in/out)</param>
    /// <param name="nMaxLength">the max length of the string</param>
    public static void EnforceTextLength(ref string strText, int nMaxLength, bool bAddEllipses)
    {
        EnforceTextLength(ref strText, nMaxLength, bAddEllipses, false);
    }

    /// <summary>
    /// "Cuts" the given string to the max length (by enforcing param: nMaxLength - 3 chars).
    /// If too long, also "..." is added to the end.
    /// </summary>
    /// <param name="strText">the string to update (in/out)</param>
    /// <param name="nMaxLength">the max length of the string</param>
    public static void EnforceTextLength(ref string strText, int nMaxLength, bool bAddEllipses, bool bHtmlEncode)
    {
        // Null, empty, or a negative max length leaves the string untouched, so it is neither
        // trimmed nor encoded.
        if (string.IsNullOrEmpty(strText)
            || nMaxLength < 0)
        {
            return;
        }
        strText = strText.Trim();

        if (strText.Length > nMaxLength)
        {
            // With a max of 3 or less, no room is left for "...", so the text is cut hard to
            // nMaxLength without ellipses.
            if (bAddEllipses
                && nMaxLength > 3)
            {
                // E.g. "Hello World" with max 8 becomes "Hello..." (5 characters plus the
                // ellipsis).
                strText = string.Format(
                    "{0}..."
                    , StringHelper.SafeSubstring(strText, 0, nMaxLength - 3));
            }
            else
            {
                strText = StringHelper.SafeSubstring(strText, 0, nMaxLength);
            }
        }

        if (bHtmlEncode)
        {
            strText = HttpUtility.HtmlEncode(strText);
        }
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static string GetDisplayText(this string strText)
    {
        // Passes a null Unit? for width; the tooltip is the raw text, which the Panel encodes when
        // it renders the title attribute.
        return GetDisplayText(strText, null, null);
    }
    
    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static string GetDisplayText(this string strText, string strSearch)
    {
        return GetDisplayText(strText, strSearch, null);
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static string GetDisplayText(this string strText, Unit? maxWidth)
    {
        return GetTextOverflowWrapperAsString(GetEncodedSearchText(strText, null), strText, maxWidth);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static string GetDisplayText(this string strText, string strSearch, Unit? maxWidth)
    {
        return GetTextOverflowWrapperAsString(GetEncodedSearchText(strText, strSearch), strText, maxWidth);
    }

    /// <summary>
    /// Relative age text; the parameter is converted to UTC first, so local and UTC values compare
    /// correctly.
    /// </summary>
    public static string GetTimestampString(DateTime timeStamp)
    {
        TimeSpan timeSpan = DateTime.UtcNow - timeStamp.ToUniversalTime();

        // From 1 up to less than 2 days reads as yesterday, and 2 or more as whole days.
        if (timeSpan.TotalDays >= 1.0)
        {
            if (timeSpan.TotalDays >= 1.0 && timeSpan.TotalDays < 2.0)
            {
                return Resources.StringTable.TIMESPAN_FORMAT_YESTERDAY;
            }
            else
            {
                return string.Format(Resources.StringTable.TIMESPAN_FORMAT_DAYS, timeSpan.Days);
            }
        }
        // Only Hours, Minutes and Seconds are shown; the days part is always zero here.
        if (timeSpan.TotalHours >= 1.0)
        {
            return string.Format(Resources.StringTable.TIMESPAN_FORMAT_HOURS, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        if (timeSpan.TotalMinutes >= 1.0)
        {
            return string.Format(Resources.StringTable.TIMESPAN_FORMAT_MINUTES, timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            // A future timestamp gives a negative span and lands here with a negative seconds
            // value.
            return string.Format(Resources.StringTable.TIMESPAN_FORMAT_SECONDS, timeSpan.Seconds);
        }
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayTextAsControl(this string strText)
    {
        // Passes the raw text as tooltip, like the other overloads.
        return GetTextOverflowWrapperAsControl(GetEncodedSearchText(strText, null), strText, null);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayTextAsControl(this string strText, string strSearch)
    {
        return GetTextOverflowWrapperAsControl(GetEncodedSearchText(strText, strSearch), strText, null);
    }

    /// <summary>
    /// Returns HTML Encoded text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayTextAsControl(this string strText, Unit? maxWidth)
    {
        return GetTextOverflowWrapperAsControl(GetEncodedSearchText(strText, null), strText, maxWidth);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text with tooltips and no line breaks.
    /// </summary>
    public static WebControl GetDisplayTextAsControl(this string strText, string strSearch, Unit? maxWidth)
    {
        return GetTextOverflowWrapperAsControl(GetEncodedSearchText(strText, strSearch), strText, maxWidth);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text. Will be <see cref="string.Empty"/> if input is null.
    /// </summary>
    public static string GetEncodedSearchText(object objText, string strSearch)
    {
        // Null input gives an empty string; other objects are formatted with ToString.
        if (objText == null)
        {
            return string.Empty;
        }
        return GetEncodedSearchText(objText.ToString(), strSearch);
    }

    /// <summary>
    /// Returns HTML Encoded text without highlights or tooltips. Will be <see cref="string.Empty"/> if input is null.
    /// </summary>
    public static string GetEncodedText(object objText)
    {
        if (objText == null)
        {
            return string.Empty;
        }
        return GetEncodedText(objText.ToString());
    }

    /// <summary>
    /// Returns HTML Encoded text without highlights or tooltips. Will be <see cref="string.Empty"/> if input is null.
    /// </summary>
    public static string GetEncodedText(string strText)
    {
        // Whitespace-only text is returned as empty instead of encoded.
        if (strText == null || string.IsNullOrEmpty(strText.Trim()))
        {
            return string.Empty;
        }
        return HttpUtility.HtmlEncode(strText);
    }

    /// <summary>
    /// Returns HTML Encoded and highlighted text.
    /// </summary>
    public static string GetEncodedSearchText(string strText, string strSearch)
    {
        if (strText == null || string.IsNullOrEmpty(strText.Trim()))
        {
            return string.Empty;
        }

        // A whitespace-only search term means no highlighting, and the whole text is just encoded.
        if (strSearch != null && !string.IsNullOrEmpty(strSearch.Trim()))
        {
            StringBuilder strBuilder = new StringBuilder();
            int nOffset = 0;
            while (nOffset < strText.Length)
            {
                // The match ignores case, but each bolded part is taken from strText, so the
                // original casing is kept.
                int nIndex = strText.IndexOf(strSearch, nOffset, StringComparison.InvariantCultureIgnoreCase);
                if (nIndex != -1)
                {
                    //append leading string part
                    strBuilder.Append(
                        HttpUtility.HtmlEncode(
                            StringHelper.SafeSubstring(strText, nOffset, nIndex - nOffset)
                        )
                    );

                    //prepare for next loop cycle
                    nOffset = nIndex + strSearch.Length;

                    //append bold search string part
                    strBuilder.AppendFormat("<b>{0}</b>",
                        HttpUtility.HtmlEncode(
                            StringHelper.SafeSubstring(strText, nIndex, strSearch.Length)
                        )
                    );
                }
                else
                {
                    //append the rest after our search string
                    strBuilder.Append(
                        HttpUtility.HtmlEncode(
                            StringHelper.SafeSubstring(strText, nOffset, strText.Length - nOffset)
                        )
                    );
                    // Leaving after the tail; when the last match ends at the text end, the loop
                    // condition ends it and no tail is appended.
                    break;
                }
            }
            return strBuilder.ToString();
        }
        return HttpUtility.HtmlEncode(strText);
    }

    #region private methods

    /// <summary>
    /// Returns HTML as is. Caller has to ensure proper HTML Encoding.
    /// </summary>
    private static string GetTextOverflowWrapperAsString(string strText, string strTooltip, Unit? maxWidth)
    {
        // Renders the wrapper panel to a string; the content is written by LiteralControl without
        // encoding.
        StringWriter stringWriter = new StringWriter();
        HtmlTextWriter textWriter = new HtmlTextWriter(stringWriter);
        GetTextOverflowWrapperAsControl(strText, strTooltip, maxWidth).RenderControl(textWriter);
        return stringWriter.ToString();
    }

    /// <summary>
    /// Returns HTML as is. Caller has to ensure proper HTML Encoding.
    /// </summary>
    private static WebControl GetTextOverflowWrapperAsControl(string strText, string strTooltip, Unit? maxWidth)
    {
        Panel result = new Panel();
        result.CssClass = "DefaultTextOverflow";
        result.ToolTip = strTooltip;
        if (maxWidth.HasValue)
        {
            result.Style.Add("max-width", maxWidth.Value.ToString());
        }
        // LiteralControl writes strText unencoded, so callers must pass text that is already
        // encoded.
        result.Controls.Add(new LiteralControl(strText));
        return result;
    }
    #endregion

    /// <summary>
    /// Returns defaultValue for an empty name, a missing or empty resource, and any exception
    /// thrown by the lookup.
    /// </summary>
    public static string ResolveString(this ResourceManager resourceManager, string strOriginalName, string defaultValue = null)
    {
        if (string.IsNullOrEmpty(strOriginalName))
        {
            return defaultValue;
        }

        try
        {
            string strResourceItemName = resourceManager.GetString(strOriginalName);
            return string.IsNullOrEmpty(strResourceItemName) ? defaultValue : strResourceItemName;
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Names starting with "MODULE_" are looked up in the module resources first; otherwise, or
    /// when not found, in the string table, falling back to the name itself.
    /// </summary>
    public static string ResolveName(string strOriginalName)
    {
        if (string.IsNullOrEmpty(strOriginalName))
        {
            return strOriginalName;
        }
        //Check for module variables
        if (strOriginalName.StartsWith("MODULE_"))
        {
            //if is a module return if found
            string result = Resources.Modules.ResourceManager.ResolveString(strOriginalName);
            if (result != null)
            {
                return result;
            }
        }
        return Resources.StringTable.ResourceManager.ResolveString(strOriginalName, strOriginalName);
    }
}
