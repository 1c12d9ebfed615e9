/*
 * Turns an ordered list of composition parts into browser output, either as a list of ASP.NET
 * controls (GetHTMLControls) or as one HTML string (GetHTML). Parameter parts become a
 * CompositionParameterControl or a non-editable span sized by a CompositionParameterSizer. XPath
 * parameters that cannot be resolved against the event provider are dropped. Text parts are
 * converted line by line: line breaks become <br/>, whitespace becomes &nbsp; or plain spaces so
 * the browser keeps the layout, and characters found in the XML entity map become entity
 * references. The sizer field is the only state and only GetHTML uses it, so the instance must not
 * be disposed before that call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using Evtaria.Web.UI.Policies;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI
{
  public class CompositionHTMLCreator:IDisposable
  {
    /// <summary>
    /// Measures parameter display text so GetHTML can set span widths in pixels; Dispose releases
    /// it.
    /// </summary>
    private CompositionParameterSizer m_paramSizer = new CompositionParameterSizer();

    public CompositionHTMLCreator()
    {
    }

    /// <summary>
    /// Falls back to Dispose when the caller never disposed the instance.
    /// </summary>
    ~CompositionHTMLCreator()
    {
      Dispose();
    }

    public void Dispose()
    {
      // Setting the field to null after disposal makes any repeat call do nothing, including the
      // finalizer running after an explicit Dispose.
      if (m_paramSizer != null)
      {
        m_paramSizer.Dispose();
        m_paramSizer = null;
      }
    }

    /// <summary>
    /// Returns one control per part, in input order. Parameter parts that are skipped and text
    /// parts whose Content is null produce nothing. parentCompositionControl supplies the options
    /// for XPath resolution and is passed to each parameter control, and bReadonly is inverted into
    /// that control's last argument.
    /// </summary>
    public List<Control> GetHTMLControls(List<CompositionContentPart> listContent, EventProvider eventProvider, CompositionControl parentCompositionControl, bool bIgnoreNewLines, bool bReadonly)
    {
      List<Control> listResult = new List<Control>();

      for (int iIndex = 0; iIndex < listContent.Count; iIndex++)
      {
        CompositionContentPart compositionPart = listContent[iIndex];

        if (compositionPart.Type == CompositionContentPartTypes.Parameter)
        {
          // Only XPath parameters are checked. When eventProvider is null the check is skipped and
          // the control is still created, whereas GetHTML drops such parameters.
          if (compositionPart.Parameter != null && compositionPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter && eventProvider != null)
          {
            EventParameter eventParam = EventParameterManager.GetEventParameterByXPath(compositionPart.Parameter.XPath, eventProvider, parentCompositionControl.CompositionOptions);

            // A parameter is skipped when the lookup fails, when it resolves to the "none" match
            // field, or when a General provider does not list its XPath among its messaging
            // parameters. The null test comes first, so the later eventParam.XPath read never runs
            // on null.
            if (eventParam == null ||
              (eventParam != null && eventParam.Name != null && eventParam.Name.Equals(Resources.StringTable.MATCHFIELD_NONE)) ||
              (eventProvider.ProviderType == EventProviderTypes.General && !eventProvider.ContainsMessagingParameter(eventParam.XPath)))  
              continue; // Parameter cannot be resolved...
          }

          CompositionParameterControl paramControl = new CompositionParameterControl(compositionPart.Parameter, eventProvider, parentCompositionControl,!bReadonly);

          listResult.Add(paramControl);
        }
        else if (compositionPart.Content != null)
        {
          StringBuilder sbContent = new StringBuilder();

          // Keys are entity names and values are the characters they stand for; the loop below
          // searches by value.
          Dictionary<string, string> mapXmlEntityRefs = XmlEntityReferences.GetXmlEntityReferences();

          // "\r\n" is listed before "\n" so a CRLF counts as one break. Empty Content gives one
          // empty line and an empty literal, and "x\r\ny" yields "x<br/>", a newline, then "y".
          string[] splitNewLines = compositionPart.Content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

          for (int iNewLineIndex = 0; iNewLineIndex < splitNewLines.Length; iNewLineIndex++)
          {
            // Each line after the first is preceded by a break, so N lines give N-1 <br/> tags.
            if (iNewLineIndex > 0)
              sbContent.AppendLine("<br/>");

            string strSingleLine = splitNewLines[iNewLineIndex];

            // Stays true until the first non-whitespace character on the line. Until then, each
            // whitespace character becomes &nbsp; so indentation survives browser whitespace
            // collapsing.
            bool bFoundSignificantChar = true;

            for (int iCharIndex = 0; iCharIndex < strSingleLine.Length; iCharIndex++)
            {
              char currentChar = strSingleLine[iCharIndex];

              bool bIsWhiteSpace = char.IsWhiteSpace(currentChar);

              if (bFoundSignificantChar && bIsWhiteSpace)
              {
                sbContent.Append("&nbsp;");
                continue;
              }

              if (bIsWhiteSpace)
              {
                bool bLineEnd = true;
                CompositionContentPart nextPart = null;
                // The following part decides whether whitespace at the end of this part's last
                // line sits just before a parameter.
                if (iIndex < listContent.Count - 1)
                {
                  nextPart = listContent[iIndex + 1];
                }

                // On the last line of a part that is followed by a parameter, trailing whitespace
                // is treated as inner spacing. This ends it with a breakable space before the
                // parameter instead of a run of &nbsp;.
                if ((iNewLineIndex == splitNewLines.Length - 1) && ((nextPart != null) && (nextPart.Type == CompositionContentPartTypes.Parameter)))
                {
                  bLineEnd = false;
                }
                else
                {
                  // In every other case the whitespace counts as the line end only if nothing but
                  // whitespace follows it.
                  for (int i = iCharIndex + 1; i < strSingleLine.Length; i++)
                  {
                    if (!char.IsWhiteSpace(strSingleLine[i]))
                    {
                      bLineEnd = false;
                      break;
                    }
                  }
                }

                // Whitespace that runs to the end of the line is emitted as &nbsp; only, so the
                // browser does not drop it.
                if (bLineEnd)
                {
                  for (int i = iCharIndex; i < strSingleLine.Length; i++)
                  {
                    sbContent.Append("&nbsp;");
                  }

                  // Moving the index to the end consumes the whole trailing run, so the loop stops
                  // after the &nbsp; output.
                  iCharIndex = strSingleLine.Length;
                  continue;
                }
                else
                {
                  // In a run of inner whitespace, all but the last character become &nbsp; and the
                  // last becomes a plain space. For example, "a   b" becomes "a&nbsp;&nbsp; b".
                  char? nextChar = null;
                  // nextChar stays null when the current whitespace is the last character of the
                  // line.
                  if (iCharIndex < strSingleLine.Length - 1)
                    nextChar = strSingleLine[iCharIndex + 1];
                  if (nextChar != null && char.IsWhiteSpace((char)nextChar))
                  {
                    while (nextChar != null && char.IsWhiteSpace((char)nextChar))
                    {
                      sbContent.Append("&nbsp;");
                      // Each &nbsp; written consumes one character, which leaves the last
                      // whitespace of the run at the current index. Trace "a  " followed by a
                      // parameter: index 1 writes one &nbsp; and moves to 2, nextChar becomes
                      // null, then a plain space is added, giving "a&nbsp; ".
                      iCharIndex++;
                      if (iCharIndex < strSingleLine.Length - 1)
                        nextChar = strSingleLine[iCharIndex + 1];
                      else
                        nextChar = null;
                    }
                  }
                  // Append last white space with regular space char (to make line breaking possible)
                  if (iCharIndex < (strSingleLine.Length - 1) || nextChar ==null)         
                    sbContent.Append(" ");

                }

              }

              // After the whitespace branch, currentChar is still whitespace, so this block is
              // skipped and the for loop moves past the consumed run.
              if (!bIsWhiteSpace)
              {
                bFoundSignificantChar = false;

                bool bIsReferenceChar = false;

                // Searches the map linearly for each character. The first pair whose value equals
                // the character is written as &key;, and any character without a match is appended
                // unchanged.
                foreach (KeyValuePair<string, string> pairRef in mapXmlEntityRefs)
                {
                  if (pairRef.Value == currentChar.ToString())
                  {
                    sbContent.AppendFormat("&{0};", pairRef.Key);
                    bIsReferenceChar = true;
                    break;
                  }
                }

                if (!bIsReferenceChar)
                  sbContent.Append(currentChar);
              }
            }
          }

          // The literal is emitted as is, so the markup built above reaches the page without
          // further encoding.
          LiteralControl literalControl = new LiteralControl(sbContent.ToString());

          listResult.Add(literalControl);
        }
      }

      return listResult;
    }     

    /// <summary>
    /// Builds the same output as GetHTMLControls but as a single HTML string, with parameters
    /// rendered as span markup instead of controls. options is used for XPath resolution, and
    /// skipped parameters leave no markup.
    /// </summary>
    public string GetHTML(List<CompositionContentPart> listContent, EventProvider eventProvider, PolicyCompositionOptions options, bool bIgnoreNewLines, bool bReadonly)
    {
      StringBuilder sbResult = new StringBuilder();

      for (int iIndex = 0; iIndex < listContent.Count; iIndex++)
      {
        CompositionContentPart compositionPart = listContent[iIndex];

        if (compositionPart.Type == CompositionContentPartTypes.Parameter)
        {
          CompositionParameter compositionParam = compositionPart.Parameter;

          EventParameter eventParam = null;

          if (compositionPart.Parameter != null && compositionPart.Parameter.ParameterType == CompositionParameterTypes.XPathParameter)
          {
            // Without a provider an XPath parameter cannot be resolved, so it is left out.
            if (eventProvider == null)
              continue;

            eventParam = EventParameterManager.GetEventParameterByXPath(compositionPart.Parameter.XPath, eventProvider, options);
            // Uses the same skip rules as GetHTMLControls. The null test runs first, so
            // eventParam.XPath is read only when the lookup succeeded.
            if (
              eventParam == null ||
              (eventParam != null && eventParam.Name != null && eventParam.Name.Equals(Resources.StringTable.MATCHFIELD_NONE)) ||
              (eventProvider.ProviderType == EventProviderTypes.General && !eventProvider.ContainsMessagingParameter(eventParam.XPath)))
              continue; // Parameter cannot be resolved...
          }

          string strDisplayText = "";
          // An XPath parameter reaches this point only after a successful lookup, so eventParam's
          // display name replaces the XPath. Files and placeholders use their own display
          // properties, and any other type keeps empty text.
          if (compositionParam.ParameterType == CompositionParameterTypes.XPathParameter)
          {
            strDisplayText = compositionParam.XPath;

            if (eventParam != null)
            {
              strDisplayText = eventParam.ParameterDisplayName;
            }
          }
          else if (compositionParam.ParameterType == CompositionParameterTypes.File)
          {
            strDisplayText = compositionParam.FilePathDisplay;
          }
          else if (compositionParam.ParameterType == CompositionParameterTypes.Placeholder)
          {
            strDisplayText = compositionParam.PlaceholderDisplayName;
          }

          // This measured width sets both span widths below.
          SizeF measuredDisplaySize = m_paramSizer.MeasureString(strDisplayText);

          string cssClass;

          // eventParam is set only for resolved XPath parameters, so only those get the link
          // class.
          if (eventParam != null)
            cssClass = "compositionParameterLink";
          else if (compositionParam.ParameterType == CompositionParameterTypes.File)
            cssClass = "compositionParameterFile";
          else
            cssClass = "compositionParameter";

          StringBuilder sbParameter = new StringBuilder();
          sbParameter.Append("<span");
          
          // Every parameter gets isparam='1' exactly once, from one of these two branches.
          // Placeholders also carry paramtype='3' and their HTML-encoded value.
          if (compositionParam.ParameterType != CompositionParameterTypes.Placeholder)
            sbParameter.AppendFormat(" isparam='{0}'", "1");

          if (compositionParam.ParameterType == CompositionParameterTypes.Placeholder)
          {
            sbParameter.AppendFormat(" isparam='{0}'", "1");
            sbParameter.AppendFormat(" {0}='{1}'", "paramtype", "3");
            sbParameter.AppendFormat(" {0}='{1}'", "placeholder", HttpUtility.HtmlEncode(compositionParam.PlaceholderValue));
          }

          // Values taken from the parameter are HTML-encoded before being placed inside
          // single-quoted attributes.
          sbParameter.AppendFormat(" uniqueid='{0}'", HttpUtility.HtmlEncode(compositionParam.UniqueID));
          sbParameter.AppendFormat(" xpathattr='{0}'", HttpUtility.HtmlEncode(compositionParam.XPath));
          sbParameter.AppendFormat(" contentEditable='{0}'", "false");
          sbParameter.AppendFormat(" class='{0}'", cssClass);
          // The outer width is the measured width truncated to an int plus 6 px. For example, 52.7
          // gives 58px outside and 52px for the inner text span. When
          // ClientBrowser.MajorTridentVersion is 7 or more the span is inline-block, because CSS
          // ignores width on plain inline elements.
          sbParameter.AppendFormat(" style='display:{0};width:{1};'", (ClientBrowser.MajorTridentVersion >= 7) ? "inline-block" : "inline", (((int)measuredDisplaySize.Width+ 6).ToString() + "px"));
          sbParameter.Append(">");
          sbParameter.Append("<span class='compositionParameterText'");
          sbParameter.AppendFormat(" style='display:{0};width:{1};'", "inline", (((int)measuredDisplaySize.Width).ToString() + "px"));
          sbParameter.AppendFormat(" contentEditable='{0}'", "false");
          sbParameter.Append(">");
          sbParameter.Append(HttpUtility.HtmlEncode(strDisplayText));
          sbParameter.Append("</span>");
          sbParameter.Append("</span>");

          string strParameter = sbParameter.ToString();

          sbResult.Append(strParameter);
        }
        else if (compositionPart.Content != null)
        {
          // The text branch repeats the conversion in GetHTMLControls and writes the result
          // straight into the output string.
          StringBuilder sbContent = new StringBuilder();

          Dictionary<string, string> mapXmlEntityRefs = XmlEntityReferences.GetXmlEntityReferences();

          string[] splitNewLines = compositionPart.Content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

          for (int iNewLineIndex = 0; iNewLineIndex < splitNewLines.Length; iNewLineIndex++)
          {
            if (iNewLineIndex > 0)
              sbContent.AppendLine("<br/>");

            string strSingleLine = splitNewLines[iNewLineIndex];

            bool bFoundSignificantChar = true;

            for (int iCharIndex = 0; iCharIndex < strSingleLine.Length; iCharIndex++)
            {
              char currentChar = strSingleLine[iCharIndex];

              bool bIsWhiteSpace = char.IsWhiteSpace(currentChar);

              if (bFoundSignificantChar && bIsWhiteSpace)
              {
                sbContent.Append("&nbsp;");
                continue;
              }

              if (bIsWhiteSpace)
              {
                bool bLineEnd = true;
                CompositionContentPart nextPart = null;
                if (iIndex < listContent.Count - 1)
                {
                  nextPart = listContent[iIndex + 1];
                }

                // The last line of a part that is followed by a parameter keeps inner spacing here
                // too, ending in a breakable space rather than a run of &nbsp;.
                if ((iNewLineIndex == splitNewLines.Length - 1) && ((nextPart != null) && (nextPart.Type == CompositionContentPartTypes.Parameter)))
                {
                  bLineEnd = false;
                }
                else
                {
                  for (int i = iCharIndex + 1; i < strSingleLine.Length; i++)
                  {
                    if (!char.IsWhiteSpace(strSingleLine[i]))
                    {
                      bLineEnd = false;
                      break;
                    }
                  }
                }

                if (bLineEnd)
                {
                  for (int i = iCharIndex; i < strSingleLine.Length; i++)
                  {
                    sbContent.Append("&nbsp;");
                  }

                  iCharIndex = strSingleLine.Length;
                  continue;
                }
                else
                {
                    // A run of inner whitespace is handled as in GetHTMLControls: all but its last
                    // character become &nbsp;, and the last becomes a plain space.
                    char? nextChar = null;
                    if (iCharIndex < strSingleLine.Length - 1)
                      nextChar = strSingleLine[iCharIndex + 1];
                    if (nextChar != null && char.IsWhiteSpace((char)nextChar))
                    {
                      while (nextChar != null && char.IsWhiteSpace((char)nextChar))
                      {
                        sbContent.Append("&nbsp;");
                        iCharIndex++;
                        if (iCharIndex < strSingleLine.Length - 1)
                          nextChar = strSingleLine[iCharIndex + 1];
                        else
                          nextChar = null;
                      }
                    }
                    // Append last white space with regular space char (to make line breaking possible)
                    if (iCharIndex < (strSingleLine.Length - 1) || nextChar == null)
                      sbContent.Append(" ");
                }

              }

              if (!bIsWhiteSpace)
              {
                bFoundSignificantChar = false;

                bool bIsReferenceChar = false;

                foreach (KeyValuePair<string, string> pairRef in mapXmlEntityRefs)
                {
                  if (pairRef.Value == currentChar.ToString())
                  {
                    sbContent.AppendFormat("&{0};", pairRef.Key);
                    bIsReferenceChar = true;
                    break;
                  }
                }

                if (!bIsReferenceChar)
                  sbContent.Append(currentChar);
              }
            }
          }

          string strContent = sbContent.ToString();

          sbResult.Append(strContent);
        }
      }

      return sbResult.ToString();
    }
  }
}
