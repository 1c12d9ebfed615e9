/*
 * Models the select expression of one xsl:value-of: an XPath plus an optional operation
 * (substring-before, substring-after, substring, or the nested between form) with up to two
 * arguments. Parse reads a select string into this form and cleans each argument to plain text
 * through XslHelper.CleanElement. ToString writes the selection back as a complete xsl:value-of
 * element, re-encoding arguments with GetOperationArgument, and ParseXsl reads such an element
 * through a scratch XslDocument. GetOperation, SetOperation and GetSupportedOperations map
 * operations to and from StringTable display strings. Apostrophe-quoted literals are honoured
 * throughout, so a select string with parentheses and an odd number of apostrophes cannot be
 * parsed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Evtaria.Common.Text;
using Evtaria.Common.Reflection;

namespace Evtaria.Xml.Xsl
{
    [Serializable]
    public class XslSelection : ICloneable
    {
        #region Definitions

        /// <summary>
        /// Quote character for GetFirstUnescapedIndexOf; a match inside a pair of these is ignored.
        /// </summary>
        const char ESCAPE_CHAR = '\'';

        bool m_bIsParsed = false;

        /// <summary>
        /// Holds StringTable.XSL_CONDITION_NONE until the constructor, Parse or the property sets
        /// it.
        /// </summary>
        string m_strXPath = StringTable.XSL_CONDITION_NONE;

        public String XPath
        {
            get
            {
                return m_strXPath;
            }
            set
            {
                m_strXPath = value;
            }
        }

        /// <summary>
        /// Plain text, without XPath quoting. It is the search text for SubstringBefore and
        /// SubstringAfter, the length for Substring, and the text to cut after for
        /// SubstringBetween.
        /// </summary>
        string m_strOperationArgument = "";

        public string OperationArgument
        {
            get
            {
                return m_strOperationArgument;
            }
            set
            {
                m_strOperationArgument = value;
            }
        }

        /// <summary>
        /// Used only by SubstringBetween, as the text to cut before.
        /// </summary>
        string m_strOperationArgument2 = "";

        public string OperationArgument2
        {
            get
            {
                return m_strOperationArgument2;
            }
            set
            {
                m_strOperationArgument2 = value;
            }
        }

        /// <summary>
        /// The select string exactly as passed to Parse, kept next to the parsed parts and copied
        /// by Clone.
        /// </summary>
        string m_strOriginalSelection = "";

        public string OriginalSelection
        {
            get
            {
                return m_strOriginalSelection;
            }
            set
            {
                m_strOriginalSelection = value;
            }
        }

        public bool IsParsed
        {
            get
            {
                return m_bIsParsed;
            }
            set
            {
                this.m_bIsParsed = value;
            }
        }

        OperationType m_Operation = OperationType.None;

        public OperationType Operation
        {
            get
            {
                return m_Operation;
            }
            set
            {
                m_Operation = value;
            }
        }

        /// <summary>
        /// SubstringBetween stands for substring-before(substring-after(x, a), b) and has no
        /// display string in GetOperation or SetOperation.
        /// </summary>
        [Serializable]
        public enum OperationType
        {
            None,
            SubstringBefore,
            SubstringAfter,
            Substring,
            SubstringBetween
        }

        #endregion

        #region Constructors

        public XslSelection()
        {
        }

        /// <summary>
        /// Wraps a plain XPath with no operation and marks it as parsed.
        /// </summary>
        public XslSelection(
            String strXPath)
        {
            m_strXPath = strXPath;
            this.IsParsed = true;
        }

        /// <summary>
        /// Splits a select string into XPath, operation and arguments. Without parentheses, the
        /// whole string is the XPath. Otherwise the operation comes from the first prefix matched,
        /// the XPath runs from after that prefix to the first comma, and the arguments are cut at
        /// unescaped closing parentheses and cleaned by XslHelper.CleanElement. Malformed text
        /// throws XslSelectionFormatException, and the cleaning step may throw
        /// XslConditionFormatException.
        /// </summary>
        public static XslSelection Parse(
            String strSelection)
        {
            XslSelection Selection = new XslSelection();

            Selection.OriginalSelection = strSelection;
            
            if (strSelection.IndexOfAny(new char[] { '(', ')' }) ==
                -1)
            {
                Selection.XPath = strSelection;
                Selection.Operation = OperationType.None;
            }
            else
            {
                int nIndex = -1;
                int nIndex2 = -1;
                String[] arraySourrounders = XslHelper.XslStringSourrounders;

                // The nested between form is tested first, because it begins with
                // substring-before( and would otherwise be taken as SubstringBefore.
                if ((nIndex = StringHelper.GetIndexOf(
                    "substring-before(substring-after(",
                    strSelection,
                    arraySourrounders)) != -1)
                {
                    nIndex += "substring-before(substring-after(".Length;
                    Selection.Operation = OperationType.SubstringBetween;
                }
                else if ((nIndex = StringHelper.GetIndexOf(
                    "substring-before(",
                    strSelection,
                    arraySourrounders)) != -1)
                {
                    nIndex += "substring-before(".Length;
                    Selection.Operation = OperationType.SubstringBefore;
                }
                else if ((nIndex = StringHelper.GetIndexOf(
                    "substring-after(",
                    strSelection,
                    arraySourrounders)) != -1)
                {
                    nIndex += "substring-after(".Length;
                    Selection.Operation = OperationType.SubstringAfter;
                }
                else if ((nIndex = StringHelper.GetIndexOf(
                    "substring(",
                    strSelection,
                    arraySourrounders)) != -1)
                {
                    nIndex += "substring(".Length;
                    Selection.Operation = OperationType.Substring;
                }
                else
                {
                    throw (new XslSelectionFormatException(
                        "The operation on the selection could not be parsed!"));
                }

                // The comma is searched from the start of the string, so the XPath ends at the
                // first comma outside apostrophes. Example: substring-before(a/b,'x') gives a
                // start of 17 and a comma at 20, so the XPath is a/b.
                if ((nIndex2 = StringHelper.GetIndexOf(
                    ",",
                    strSelection,
                    arraySourrounders)) != -1)
                {
                    Selection.XPath = strSelection.Substring(
                        nIndex, nIndex2 - nIndex);
                }
                else
                {
                    throw (new XslSelectionFormatException(
                        "The operation on the selection could not be parsed!"));
                }

                // nIndex now points at the first argument, which is 21 in the example above.
                nIndex = nIndex2 + 1;

                // Skips the start argument "1," that ToString always writes, so the remaining text
                // is the length. A start written as anything other than one character and a comma
                // would shift this. Without a length the argument is left empty.
                if (Selection.Operation == OperationType.Substring)
                {
                    int nClose = XslSelection.GetFirstUnescapedIndexOf(
                        ")", nIndex, strSelection, ESCAPE_CHAR);
                    int nComma = XslSelection.GetFirstUnescapedIndexOf(
                        ",", nIndex, strSelection, ESCAPE_CHAR);

                    if (nComma != -1 && (nClose == -1 || nComma < nClose))
                    {
                        nIndex += 2;
                    }
                    else if (nClose != -1)
                    {
                        nIndex = nClose;
                    }
                }

                // For the single-argument operations, the argument ends at the first ) outside
                // apostrophes. In the example that is 24, so Substring(21, 3) gives 'x', which
                // CleanElement turns into x.
                if ((nIndex2 = XslSelection.GetFirstUnescapedIndexOf(
                    ")",
                    nIndex,
                    strSelection,
                    ESCAPE_CHAR)) != -1)
                {
                    if (Selection.Operation == OperationType.SubstringBetween)
                    {
                        string strOperationArgument1 =
                            strSelection.Substring(nIndex, nIndex2 - nIndex);

                        // An argument written as concat(...) is cut at concat's own ), so the end
                        // moves one character further to include that ).
                        if (XslSelection.GetFirstUnescapedIndexOf(
                            "concat(",
                            0,
                            strOperationArgument1,
                            ESCAPE_CHAR) != -1)
                        {
                            nIndex2 += 1;

                            strOperationArgument1 =
                                strSelection.Substring(nIndex, nIndex2 - nIndex);
                        }

                        XslHelper helper = new XslHelper();
                        helper.CleanElement(
                            ref strOperationArgument1);

                        Selection.OperationArgument = strOperationArgument1;

                        // The second argument starts after the next comma past the first
                        // argument's end. For substring-before(substring-after(a, 'x'), 'y'), the
                        // first argument runs from 35 to the ) at 39 and cleans to x. The comma is
                        // at 40, and the second argument runs from 41 to the ) at 45 and cleans to
                        // y.
                        if ((nIndex = strSelection.IndexOf(",", nIndex2 + 1)) == -1)
                        {
                            throw (new XslSelectionFormatException(
                                "The operation on the selection could not be parsed!"));
                        }

                        nIndex += 1;

                        if (nIndex >= strSelection.Length)
                        {
                            throw (new XslSelectionFormatException(
                                "The operation on the selection could not be parsed!"));
                        }

                        if ((nIndex2 = StringHelper.GetIndexOf(
                            ")",
                            nIndex,
                            strSelection,
                            arraySourrounders)) == -1)
                        {
                            throw (new XslSelectionFormatException(
                                "The operation on the selection could not be parsed!"));
                        }

                        // This concat test searches from the second argument's start to the end of
                        // the whole string.
                        if (XslSelection.GetFirstUnescapedIndexOf(
                            "concat(",
                            nIndex,
                            strSelection,
                            ESCAPE_CHAR) != -1)
                        {
                            nIndex2 += 1;
                        }

                        string strOperationArgument2 =
                            strSelection.Substring(nIndex, nIndex2 - nIndex);

                        XslHelper helper2 = new XslHelper();

                        helper2.CleanElement(
                            ref strOperationArgument2);

                        Selection.OperationArgument2 =
                            strOperationArgument2;
                    }
                    else
                    {
                        // Same concat adjustment as above, for the single argument.
                        if (XslSelection.GetFirstUnescapedIndexOf(
                            "concat(",
                            nIndex,
                            strSelection,
                            ESCAPE_CHAR) != -1)
                        {
                            nIndex2 += 1;
                        }

                        string strOperationArgument =
                            strSelection.Substring(nIndex, nIndex2 - nIndex);

                        XslHelper helper = new XslHelper();
                        
                        helper.CleanElement(
                            ref strOperationArgument);

                        Selection.OperationArgument = strOperationArgument;
                    }
                }
                else
                {
                    throw (new XslSelectionFormatException(
                        "The operation on the selection could not be parsed!"));
                }
            }

            Selection.IsParsed = true;

            return Selection;
        }

        /// <summary>
        /// This is a helper method to parse a selection element for XSL in XslTransform
        /// </summary>
        /// <param name="strXsl">A piece of XSL source code containing a xsl:value-of node.</param>
        /// <returns>An XslSelection object from the select attribute of the value-of node.</returns>
        public static XslSelection ParseXsl(string strXsl)
        {
            // Places the fragment in a scratch xsl:attribute node of a new transform document and
            // reads it back with GetNodeInnerObjects. Text children and value-of elements without
            // select are passed over, and null is returned when no XslSelection is found.
            XslDocument xDoc = XslDocument.CreateRuleTransformDocument();
            xDoc.AddNodeRecursive(
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",
                "");

            xDoc.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]", strXsl);
            return xDoc.GetNodeInnerObjects("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]").ToArray().FirstOrDefault(o => o is XslSelection) as XslSelection;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Returns the first index at or after nStartPos where strSearchString occurs outside every
        /// pair of escape characters, or -1. Escape characters pair up in order, first with second
        /// and third with fourth, and a match strictly between a pair is skipped. An odd count, an
        /// out-of-range start or no usable match gives -1. Example: in 'a)b') the ) at 2 lies
        /// between the quotes at 0 and 4, so 5 is returned.
        /// </summary>
        static int GetFirstUnescapedIndexOf(
            string strSearchString,
            int nStartPos,
            string strString,
            char escapeChar)
        {
            if (nStartPos < 0)
            {
                return -1;
            }

            if (nStartPos >= strString.Length)
            {
                return -1;
            }

            List<int> escapeCharPositions =
                StringHelper.GetIndexesOfChar(
                strString,
                escapeChar);

            if ((escapeCharPositions.Count % 2) != 0)
            {
                return -1;
            }

            int nSearchStringPosition = -1;

            List<int> searchIndexes =
                StringHelper.GetIndexesOfString(
                strString,
                strSearchString);

            foreach (int nSearchIndex in searchIndexes)
            {
                if (nSearchIndex >= nStartPos)
                {
                    // Despite its name, this flag is set when the match lies inside a quoted pair,
                    // which means the match must be skipped.
                    bool bValidPosition = false;

                    for (int nEscapeCharIndex = 0; nEscapeCharIndex < escapeCharPositions.Count;
                        nEscapeCharIndex += 2)
                    {
                        int nStart = escapeCharPositions[
                            nEscapeCharIndex];
                        int nEnd = escapeCharPositions[
                            nEscapeCharIndex + 1];

                        if (nSearchIndex > nStart &&
                            nSearchIndex < nEnd)
                        {
                            bValidPosition = true;
                            break;
                        }
                    }

                    if (!bValidPosition)
                    {
                        nSearchStringPosition = nSearchIndex;
                        break;
                    }
                }
            }

            return nSearchStringPosition;
        }

        /// <summary>
        /// Encodes a plain argument for ToString. Text with apostrophes becomes a $apos concat
        /// expression, and other text is wrapped in apostrophes, so x gives 'x'. Any &amp;apos;
        /// produced by the XML encoding is turned back into an apostrophe, because apostrophes
        /// delimit XPath literals and the select attribute is written in double quotes.
        /// </summary>
        string GetOperationArgument(string strOperationArgument)
        {
            // First get an encoding for an XML apostrophe
            if (!new XslHelper().GetXslApostropheEncoding(ref strOperationArgument))
            {
                strOperationArgument = String.Format("'{0}'", strOperationArgument);
            }
            
            // Escape the string for valid XML characters
            strOperationArgument = CXMLMessage.EncodeXMLString(strOperationArgument);

            // Unescape apostrophes if they are in XML string representation
            strOperationArgument = strOperationArgument.Replace(@"&apos;", @"'");

            return strOperationArgument;
        }

        #endregion

        /// <summary>
        /// Writes the selection as a complete xsl:value-of element, not just the select expression,
        /// in the form Parse reads back. The XPath is XML-encoded, arguments go through
        /// GetOperationArgument, and Substring starts at 1 with the stored argument as the length.
        /// </summary>
        public override string ToString()
        {
            string strXslSelection = "";


            int nSubStringLength = -1;
            string strOperationArgument = this.m_strOperationArgument;
            string strOperationArgument2 = this.m_strOperationArgument2;



            if (m_Operation == OperationType.Substring)
            {
                // A non-numeric length, like a stored -1, produces substring(x,1) with no length,
                // while 5 produces substring(x,1,5).
                if (!int.TryParse(strOperationArgument, out nSubStringLength))
                {
                    nSubStringLength = -1;
                }
            }

            else if (m_Operation != OperationType.None)
            {
                strOperationArgument = this.GetOperationArgument(strOperationArgument);

                // The second argument is encoded whenever it is non-null, though only
                // SubstringBetween writes it out.
                if (strOperationArgument2 != null)
                {
                    strOperationArgument2 = this.GetOperationArgument(strOperationArgument2);
                }


            }

            if (this.m_Operation == OperationType.None)
            {
                strXslSelection = String.Format(
                    "<xsl:value-of select=\"{0}\"/>",
                    CXMLMessage.EncodeXMLString(m_strXPath));
            }
            else if (m_Operation == OperationType.SubstringBefore)
            {
                strXslSelection = String.Format(
                    "<xsl:value-of select=\"substring-before({0},{1})\"/>",
                    CXMLMessage.EncodeXMLString(m_strXPath),
                    strOperationArgument);
            }
            else if (m_Operation == OperationType.SubstringAfter)
            {
                strXslSelection = String.Format(
                    "<xsl:value-of select=\"substring-after({0},{1})\"/>",
                    CXMLMessage.EncodeXMLString(m_strXPath),
                    strOperationArgument);
            }
            else if (m_Operation == OperationType.Substring)
            {
                if (nSubStringLength == -1)
                {
                    strXslSelection = String.Format(
                        "<xsl:value-of select=\"substring({0},1)\"/>",
                        CXMLMessage.EncodeXMLString(m_strXPath));
                }
                else
                {
                    strXslSelection = String.Format(
                        "<xsl:value-of select=\"substring({0},1,{1})\"/>",
                        CXMLMessage.EncodeXMLString(m_strXPath),
                        nSubStringLength.ToString());
                }
            }
            else if (m_Operation == OperationType.SubstringBetween)
            {
                // Writes a space after each comma. Parse still recovers the arguments, because
                // CleanElement keeps only the text between the apostrophes or inside concat.
                strXslSelection = String.Format(
                    "<xsl:value-of select=\"substring-before(substring-after({0}, {1}), {2})\"/>",
                    CXMLMessage.EncodeXMLString(m_strXPath),
                    strOperationArgument,
                    strOperationArgument2);
            }


            return strXslSelection;
        }

        /// <summary>
        /// Maps the operation to its display string. SubstringBetween has none and reports the
        /// plain assignment.
        /// </summary>
        public string GetOperation()
        {
            if (m_Operation == OperationType.None)
            {
                return StringTable.XSL_SELECTION_ASSIGN_VALUE;
            }
            else if (m_Operation == OperationType.SubstringAfter)
            {
                return StringTable.XSL_SELECTION_ASSIGN_VALUE_AFTER;
            }
            else if (m_Operation == OperationType.SubstringBefore)
            {
                return StringTable.XSL_SELECTION_ASSIGN_VALUE_BEFORE;
            }
            else if (m_Operation == OperationType.Substring)
            {
                return StringTable.XSL_SELECTION_ASSIGN_VALUE_LENGTH;
            }
            else
            {
                return StringTable.XSL_SELECTION_ASSIGN_VALUE;
            }
        }

        /// <summary>
        /// Inverse of GetOperation. An unknown string and the plain assignment both give None, and
        /// SubstringBetween cannot be chosen this way. Only the operation changes, not the
        /// arguments.
        /// </summary>
        public void SetOperation(string strOperation)
        {
            if (strOperation ==
                StringTable.XSL_SELECTION_ASSIGN_VALUE)
            {
                m_Operation = OperationType.None;
            }
            else if (strOperation ==
                StringTable.XSL_SELECTION_ASSIGN_VALUE_AFTER)
            {
                m_Operation = OperationType.SubstringAfter;
            }
            else if (strOperation ==
                StringTable.XSL_SELECTION_ASSIGN_VALUE_BEFORE)
            {
                m_Operation = OperationType.SubstringBefore;
            }
            else if (strOperation ==
                StringTable.XSL_SELECTION_ASSIGN_VALUE_LENGTH)
            {
                m_Operation = OperationType.Substring;
            }
            else
            {
                m_Operation = OperationType.None;
            }
        }

        /// <summary>
        /// The four display strings that SetOperation recognises; none of them selects
        /// SubstringBetween.
        /// </summary>
        public static string[] GetSupportedOperations()
        {
            return new string[] { 
                StringTable.XSL_SELECTION_ASSIGN_VALUE,
				StringTable.XSL_SELECTION_ASSIGN_VALUE_AFTER,
				StringTable.XSL_SELECTION_ASSIGN_VALUE_BEFORE,
				StringTable.XSL_SELECTION_ASSIGN_VALUE_LENGTH };
        }

        /// <summary>
        /// Copies every field. All of them are strings, a bool or an enum, so the clone shares no
        /// mutable state with this instance.
        /// </summary>
        public object Clone()
        {
            XslSelection cloneXslSelection = new XslSelection();

            cloneXslSelection.m_strXPath = this.m_strXPath;
            cloneXslSelection.m_strOperationArgument =
                this.m_strOperationArgument;
            cloneXslSelection.m_strOperationArgument2 =
                this.m_strOperationArgument2;
            cloneXslSelection.m_strOriginalSelection =
                this.m_strOriginalSelection;
            cloneXslSelection.m_bIsParsed = this.m_bIsParsed;
            cloneXslSelection.m_Operation = this.m_Operation;

            return cloneXslSelection;
        }
    }
}
