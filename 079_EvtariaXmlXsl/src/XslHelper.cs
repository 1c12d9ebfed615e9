/*
 * Converts between plain text and the XPath string forms used in select and test expressions.
 * GetXslApostropheEncoding turns text containing apostrophes into a concat(...) that uses the
 * $apos stylesheet variable, because an apostrophe-quoted XPath 1.0 literal cannot contain one.
 * CleanElement goes the other way, reducing quoted literals, string(...) wrappers, concat(...)
 * lists and a bare $apos to plain text. XslSelection.Parse calls CleanElement on each operation
 * argument, and XslSelection.ToString uses the encoding direction. Delimiter-aware searches go
 * through StringHelper.GetIndexOf with the XslStringSourrounders set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Xsl;
using Evtaria.Common.Text;

namespace Evtaria.Xml.Xsl
{
    public class XslHelper
    {
        #region Definitions

        static String[] m_arrayXslStringSourrounders = null;
        /// <summary>
        /// Delimiter set passed to StringHelper.GetIndexOf by this class and by XslSelection.Parse.
        /// It is built on first read and holds only the apostrophe.
        /// </summary>
        public static String[] XslStringSourrounders
        {
            get
            {
                if (m_arrayXslStringSourrounders == null)
                {
                    m_arrayXslStringSourrounders = new String[] { "'" };
                }

                return m_arrayXslStringSourrounders;
            }
        }

        #endregion

        /// <summary>
        /// Replaces strElement with the text between the first string( and the next ) that
        /// GetIndexOf finds after it, dropping anything outside. When there is no string(, it
        /// returns false and leaves the text unchanged. Example: for string('abc'), the start is 7
        /// and the ) is at 12, so Substring(7, 5) yields 'abc' with its quotes, which CleanElement
        /// then strips.
        /// </summary>
        public bool CleanXslStringFn(
            ref String strElement)
        {
            int nLeftIndex = -1;
            int nRightIndex = -1;
            String[] arraySourrounders = XslHelper.XslStringSourrounders;

            nLeftIndex = StringHelper.GetIndexOf(
                "string(",
                strElement,
                arraySourrounders);
            if (nLeftIndex == -1)
            {
                return false;
            }
            nLeftIndex += "string(".Length;

            nRightIndex = StringHelper.GetIndexOf(
                ")",
                nLeftIndex,
                strElement,
                arraySourrounders);
            // A string( without a closing ) counts as malformed and throws
            // XslConditionFormatException.
            if (nRightIndex == -1)
            {
                throw (new XslConditionFormatException(
                    "XSL element has a wrong format!"));
            }
            nRightIndex -= 1;

            strElement = strElement.Substring(
                nLeftIndex,
                nRightIndex - nLeftIndex + 1);

            return true;
        }

        /// <summary>
        /// Turns a concat(...) expression back into plain text. The argument list is split on
        /// commas outside apostrophes; each $apos token becomes an apostrophe, each other token
        /// loses its enclosing apostrophes, and the pieces are joined. Example:
        /// concat('it',$apos,'s') splits into 'it', $apos and 's' and yields it's. Returns false
        /// and leaves strElement unchanged when there is no concat(.
        /// </summary>
        public bool CleanXslConcatenationFn(
            ref String strElement)
        {
            int nLeftIndex = -1;
            int nRightIndex = -1;
            String[] arraySourrounders = XslHelper.XslStringSourrounders;

            nLeftIndex = StringHelper.GetIndexOf(
                "concat(",
                strElement,
                arraySourrounders);
            if (nLeftIndex == -1)
            {
                return false;
            }
            nLeftIndex += "concat(".Length;

            nRightIndex = StringHelper.GetIndexOf(
                ")",
                nLeftIndex,
                strElement,
                arraySourrounders);
            if (nRightIndex == -1)
            {
                throw (new XslConditionFormatException(
                    "XSL element has a wrong format!"));
            }
            nRightIndex -= 1;

            strElement = strElement.Substring(
                nLeftIndex,
                nRightIndex - nLeftIndex + 1);

            List<String> listElements = new List<string>();
            int nToken = 0;
            bool bInToken = false;
            // bInToken tracks whether the scan is between apostrophes, so a comma inside a quoted
            // literal stays part of that literal.
            for (int nIndex = 0; nIndex < strElement.Length; nIndex++)
            {
                char cChar = strElement[nIndex];

                if (cChar == '\'')
                {
                    bInToken = !bInToken;
                }
                else if (cChar == ',' && !bInToken)
                {
                    listElements.Add(strElement.Substring(nToken, nIndex - nToken));
                    nToken = nIndex + 1;
                }
            }

            // Adds the last token. After a trailing comma, nToken equals Length and nothing is
            // added.
            if (nToken < strElement.Length)
            {
                listElements.Add(strElement.Substring(nToken));
            }

            for (int nIndex = 0; nIndex < listElements.Count; nIndex++)
            {
                // Tokens are compared untrimmed, so only a $apos written directly after its comma,
                // as GetXslApostropheEncoding writes it, becomes an apostrophe.
                if (listElements[nIndex] == "$apos")
                {
                    listElements[nIndex] = "'";
                }
                else
                {
                    string strTemp = listElements[nIndex];
                    this.CleanApostrophes(ref strTemp);
                    listElements[nIndex] = strTemp;
                }
            }

            strElement = "";

            foreach (String strTemp in listElements)
            {
                strElement += strTemp;
            }

            return true;
        }

        /// <summary>
        /// Keeps only the text between the first and last apostrophe. For example, 'abc' gives abc
        /// and x'ab'y gives ab. Text without an apostrophe is left as is.
        /// </summary>
        public void CleanApostrophes(
            ref String strElement)
        {
            int nLeftIndex = -1;
            int nRightIndex = -1;
            String[] arraySourrounders = XslHelper.XslStringSourrounders;

            nLeftIndex = strElement.IndexOf("'");
            if (nLeftIndex == -1)
            {
                return;
            }
            nLeftIndex += 1;

            nRightIndex = strElement.LastIndexOf("'");
            if (nRightIndex == -1)
            {
                throw (new XslConditionFormatException(
                    "XSL element has a wrong format!"));
            }
            nRightIndex -= 1;

            strElement = strElement.Substring(
                nLeftIndex,
                nRightIndex - nLeftIndex + 1);
        }

        /// <summary>
        /// Rewrites text that contains an apostrophe as an XPath expression and returns true. Text
        /// without one stays unchanged and returns false, so the caller can quote it itself. A lone
        /// apostrophe becomes $apos. Otherwise, runs of other characters become quoted literals,
        /// each apostrophe becomes $apos, and the parts are joined by commas inside concat.
        /// Example: it's gives concat('it',$apos,'s').
        /// </summary>
        public bool GetXslApostropheEncoding(
            ref String strElement)
        {
            string strOutput = "";
            bool bOpenQuote = false;

            const string strApostrophe = "'";

            if (strElement.Contains(strApostrophe))
            {
                if (strElement.Equals(strApostrophe))
                {
                    strElement = String.Format("${0}", XslDocument.XSL_APOS_VARIABLE_NAME);
                    return true;                    
                }
                else
                {
                    for (int nIndex = 0; nIndex < strElement.Length; nIndex++)
                    {
                        char chChar = strElement[nIndex];

                        if (chChar != '\'')
                        {
                            if (!bOpenQuote)
                            {
                                // A literal opening after index 0 must follow a $apos, so a comma
                                // separates the two.
                                if (nIndex > 0)
                                {
                                    strOutput += ",";
                                }
                                strOutput += strApostrophe;
                                bOpenQuote = true;
                            }
                            strOutput += chChar;
                        }
                        else
                        {
                            if (bOpenQuote)
                            {
                                strOutput += strApostrophe;
                                bOpenQuote = false;
                            }

                            // Separates this $apos from what came before; a leading apostrophe
                            // gives concat($apos,...).
                            if (nIndex > 0)
                            {
                                strOutput += ",";
                            }

                            strOutput += String.Format("${0}", XslDocument.XSL_APOS_VARIABLE_NAME);
                        }
                    }

                    // Closes a literal that is still open at the end of the text.
                    if (bOpenQuote)
                    {
                        strOutput += strApostrophe;
                    }

                    strElement = String.Format("concat({0})", strOutput);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reduces one argument, as written in a select expression, to its plain value. concat is
        /// tried before the string( and quote stripping, because stripping from the first to the
        /// last apostrophe would turn concat('it',$apos,'s') into it',$apos,'s.
        /// </summary>
        public void CleanElement(
            ref String strElement)
        {
            // A bare $apos, surrounding spaces allowed, stands for one apostrophe.
            if (strElement.Trim() == "$apos")
            {
                strElement = "'";
                return;
            }

            if (this.CleanXslConcatenationFn(
                ref strElement))
            {
                return;
            }

            this.CleanXslStringFn(
                ref strElement);
            this.CleanApostrophes(
                ref strElement);
        }

        /// <summary>
        /// Returns its input unchanged.
        /// </summary>
        public static string MakeValidXSLOperation(string strXslStatement)
        {
            return strXslStatement;
        }
    }
}
