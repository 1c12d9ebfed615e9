using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Net.Mime;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Evtaria.Common.Text
{
    public static class StringHelper
    {
        /// <summary>
        /// The text must not be null. This returns true on the first character inside any of the
        /// four Arabic blocks listed below.
        /// </summary>
        public static bool HasArabicGlyphs(string text)
        {
            foreach (Char c in text.ToCharArray())
            {
                // Ranges of unicode Arabic characters:
                // Arabic : 0600 - 06FF
                if (c >= '\u0600' && c <= '\u06FF')
                    return true;
                // Supplement : 0750 - 077F
                if (c >= '\u0750' && c <= '\u077F')
                    return true;
                // Presentation Forms-A : FB50 - FC3F
                if (c >= '\uFB50' && c <= '\uFC3F')
                    return true;
                // Presentation Forms-B : FE70 - FEFC
                if (c >= '\uFE70' && c <= '\uFEFC')
                    return true;                
            }
            return false;
        }

        /// <summary>
        /// Retrieves a substring starting at index 0 and a maximum length of iSubStringLength
        /// </summary>
        /// <param name="str">A string</param>
        /// <param name="iSubStringLength">Substring length</param>
        /// <returns>A subString who's length can't be longer than iSubStringLength</returns>
        public static string GetFirstString(string str, int iSubStringLength)
        {
            // Zero, null or empty text gives an empty string. A negative length reaches
            // SafeSubstring and also gives an empty string there.
            if (iSubStringLength == 0 || string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            int index;

            if (iSubStringLength > str.Length)
            {
                index = str.Length;
            }
            else
            {
                index = iSubStringLength;
            }
            // SafeSubstring can give one character less (at a split surrogate pair) or one more
            // (to keep a following combining mark) than requested.
            return str.SafeSubstring(0, index);
        }
        /// <summary>
        /// Retrieves the text if not null or empty or a default value if it is null or empty
        /// </summary>
        /// <param name="strText">Textto check if null or empty</param>
        /// <param name="strDefaultValue">Text to return if strText is null or empty</param>
        /// <returns>strText if not null or empty or strDefaultValue if strText is null or empty </returns>
        public static string GetDefaultValueIfNullOrEmpty(string strText, string strDefaultValue)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return strDefaultValue;
            }
            else
            {
                return strText;
            }
        }
        /// <summary>
        /// Returns -1 when the line fits. Otherwise it returns the index to cut at, found from the
        /// gaps between neighbouring spaces.
        /// </summary>
        private static int GetBreakPoint(string strLine, int iMaxCharacters)
        {
            if (string.IsNullOrEmpty(strLine) || iMaxCharacters <= 0)
                return -1;

            if (strLine.Length <= iMaxCharacters)
                return -1;

            List<int> aSpacePositions = new List<int>();
            int iIndex = 0;
            foreach (char chItem in strLine)
            {
                if (chItem == ' ')
                {
                    aSpacePositions.Add(iIndex);
                }
                iIndex++;
            }

            //no space points found but line too long
            if (aSpacePositions.Count == 0 && strLine.Length > iMaxCharacters)
            {
                // A line without any space is cut hard at the maximum width.
                return iMaxCharacters;
            }

            for (int i = 0; i < aSpacePositions.Count; i++)
            {
                int iPos = aSpacePositions[i];
                if (i == 0)
                {
                    if (iPos > iMaxCharacters)
                    {
                        return iMaxCharacters;
                    }
                }
                else if (iPos - aSpacePositions[i - 1] > iMaxCharacters)
                {
                    // Example with max 5 and "ab cdefghij k": the spaces are at 2 and 11. The gap
                    // of 9 is more than 5, so the cut goes at 2+1=3 and the long word is cut on the next call.
                    return aSpacePositions[i - 1] + 1; //+1 keeps the space on this piece, so no word is broken here
                }
            }

            // The part after the last space is checked the same way.
            int iLastSpace = aSpacePositions[aSpacePositions.Count - 1];
            if (strLine.Length - iLastSpace - 1 > iMaxCharacters)
            {
                return iLastSpace + 1;
            }

            return -1;
        }

        public static string FormatText(string strRawText, int nLengthPerLine, int nMaxLines, bool bTrimLength)
        {
            // This overload always wraps at spaces (bIgnoreSpaces true).
            return FormatText(strRawText, nLengthPerLine, nMaxLines, bTrimLength, true);
        }

        /// <summary>
        /// Truncates the message by removing whitespaces and adding new lines so the output html contains line breaks.
        /// This method splits the longer words too, according to the passed bIgnoreSpaces flag
        /// </summary>
        /// <param name="strText">Text to be reformated</param>
        /// <param name="nLengthPerLine">Maximum length of a line</param>
        /// <param name="nMaxLines">Maximum lines allowed </param>
        /// <param name="bTrimLength">Whether deep trimming must be applied or not</param>
        /// <param name="bIgnoreSpaces">Whether we don't split the text on words or do</param>
        /// <returns>Reformated text with line breaks to be fit in the message window</returns>
        public static string FormatText(string strRawText, int nLengthPerLine, int nMaxLines, bool bTrimLength, bool bIgnoreSpaces)
        {
            string strLine = "";
            string sOriginalText = "";
            int nPos = 0;

            //remove previous \n's and \r's 
            strRawText = strRawText.Replace(Convert.ToChar(13).ToString(), "");

            var lines = strRawText.Split(Convert.ToChar(10));
            if (lines.Length == 0)
            {
                lines = new string[] { strRawText };
            }

            strRawText = "";//savings properly trimmed text 
            int i = 0;
            foreach (string strItem in lines)
            {
                // sOriginalText is cleared after each source line is written out, so it holds only
                // the current line.
                sOriginalText += strItem;
                if (sOriginalText.Length > nLengthPerLine)
                {
                    while (sOriginalText.Length > nLengthPerLine)
                    {
                        if (bIgnoreSpaces)
                        {
                            strLine = sOriginalText.SafeSubstring(0, nLengthPerLine);
                            // first, found a white space, OR the last white space should be at least in the middle 
                            //  otherwise it would be " patient to be" /n " kidnapped"
                            nPos = strLine.LastIndexOf(" ");
                            // The line is broken at the last space only if that space lies past
                            // half the width. With width 20, a space at 15 breaks there and the
                            // space is dropped; a space at 8 means a hard cut at 20.
                            if (nPos > 0 && nPos > nLengthPerLine / 2)
                            {
                                strLine = sOriginalText.SafeSubstring(0, nPos);
                                sOriginalText = sOriginalText.SafeSubstring(nPos + 1);
                            }
                            else
                            {
                                //  if no black space found at all , simply remove them one per time..
                                sOriginalText = sOriginalText.SafeSubstring(strLine.Length > 0 ? strLine.Length : nLengthPerLine);
                            }
                        }
                        else
                        {
                            //strings that will be splitted at the end
                            var nBreakPoint = GetBreakPoint(sOriginalText, nLengthPerLine);
                            // -1 means the rest fits or no cut point was found. The remainder is
                            // written out below, unwrapped.
                            if (nBreakPoint == -1)
                                break;

                            strLine = sOriginalText.SafeSubstring(0, nBreakPoint);
                            sOriginalText = sOriginalText.SafeSubstring(strLine.Length > 0 ? strLine.Length : nBreakPoint);
                        }

                        strRawText += strLine + Convert.ToChar(10);
                    }

                    // When the wrapping used up the whole line exactly, its LF was already written
                    // in the loop, so nothing more is added here.
                    if (sOriginalText.Length > 0)
                    {
                        strRawText += sOriginalText;

                        // Only the last source line gets no LF, so the output never gains a
                        // trailing line break.
                        if (i != lines.Length - 1)
                        {
                            strRawText += Convert.ToChar(10);
                        }
                        sOriginalText = ""; //reset for next line selection..
                    }
                }
                else
                {
                    strRawText += sOriginalText;
                    if (i != lines.Length - 1)
                    {
                        strRawText += Convert.ToChar(10);
                    }
                    sOriginalText = "";
                }
                i++;
            }
            // The text is split again on LF so that wrapped lines also count toward nMaxLines.
            lines = strRawText.Split(Convert.ToChar(10));

            // Since, both 'bTrimLength' and 'bIgnoreSpaces' ignores width of each line, we have remove the extra '/n'
            //  otherwise it will appear in the editable text box
            if (bTrimLength && lines.Length > nMaxLines)
            {
                List<string> aTempLines = new List<string>();
                // The first nMaxLines lines are kept and "..." is appended to the last one. With
                // nMaxLines of 0 the list stays empty and the indexing below throws.
                for (i = 0; aTempLines.Count < nMaxLines && i < lines.Length; i++)
                {
                    aTempLines.Add(lines[i]);
                }

                aTempLines[aTempLines.Count - 1] += "...";

                strRawText = "";
                i = 0;
                foreach (string strItem in aTempLines)
                {
                    if (i > 0)
                    {
                        strRawText += Convert.ToChar(10);
                    }
                    strRawText += strItem;
                    i++;
                }
            }

            //for html display in message windows, the /n's have to be replaced with html <br /> elements..
            return strRawText.Replace(Convert.ToChar(10).ToString(), "<br />");
        }

        /// <summary>
        /// Counts the number of times a text appears in another text
        /// </summary>
        /// <param name="strToFind">String to count</param>
        /// <param name="strText"></param>
        /// <returns>The number of times strToFind appears in strText</returns>
        public static int GetStringCount(string strToFind, string strText)
        {
            int nCount = 0;
            int nStart = -1;

            // Matches may overlap, because the search resumes one character after each hit. For
            // example, "aa" in "aaa" counts 2.
            while ((nStart = strText.IndexOf(strToFind, nStart + 1)) >= 0)
            {
                nCount++;
            }

            return nCount;
        }

        public static int GetCharCount(char character, string strToSearch)
        {
            return GetCharCount(character, strToSearch, null);
        }

        /// <summary>
        /// Gets the number of occurencies of a string character that are not surrounded by a string = could be "=".."
        /// </summary>
        /// <param name="character">Character to count</param>
        /// <param name="strToSearch">Text to count the character in</param>
        /// <param name="arrayNotSourroundedBy">Here you can define strings that can't select a character If strToSearch=(";1;= 3;") and
        ///                                     the character=';' and arrayNotSourroundedBy is {'=','=', 'a'} then the result would be 2 because
        ///                                     the character ';' and the substring = ";" are inside the characters provided in arrayNotSourroundedBy</param>
        /// <returns>Number of occurencies of a character</returns>
        public static int GetCharCount(char character, string strToSearch, string[] arrayNotSourroundedBy)
        {
            int iCount = 0;

            for (int i = 0; i < strToSearch.Length; i++)
            {
                if (strToSearch[i] == character)
                {
                    // With no exclusion strings, every occurrence of the character is counted.
                    if (arrayNotSourroundedBy == null || arrayNotSourroundedBy.Length == 0)
                    {
                        iCount++;
                    }
                    else
                    {
                        bool bFound = false;
                        foreach (string strSearchString in arrayNotSourroundedBy)
                        {
                            // An occurrence is skipped when the exclusion string appears anywhere
                            // at or before it and anywhere at or after it in the whole text. This
                            // is not limited to the neighbouring characters.
                            if (strToSearch.LastIndexOf(strSearchString, i) != -1 &&
                                strToSearch.IndexOf(strSearchString, i) != -1)
                            {
                                bFound = true;
                                break;
                            }
                        }

                        if (!bFound)
                        {
                            iCount++;
                        }
                    }
                }
            }
            return iCount;
        }

        public static int GetIndexOf(string strSearchString, string strString, string[] arrayNotSourroundedBy)
        {
            return GetIndexOf(strSearchString, 0, strString, arrayNotSourroundedBy);
        }

        /// <summary>
        /// A negative start gives -1. The exclusion array must not be null, because it is
        /// enumerated on every hit.
        /// </summary>
        public static int GetIndexOf(string strSearchString, int nStartPos, string strString, string[] arrayNotSourroundedBy)
        {
            if (nStartPos < 0)
            {
                return -1;
            }

            int nPos = -1;

            do
            {
                nPos = strString.IndexOf(strSearchString, nStartPos);

                if (nPos == -1)
                {
                    return -1;
                }

                bool bFound = false;
                foreach (string strNotSourroundedBy in arrayNotSourroundedBy)
                {
                    if (strString.LastIndexOf(strNotSourroundedBy, nPos) != -1 &&
                        strString.IndexOf(strNotSourroundedBy, nPos) != -1)
                    {
                        // The search restarts one character past an excluded hit, so the loop ends
                        // when a hit is accepted or IndexOf finds no more hits.
                        nStartPos = nPos + 1;
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    return nPos;
                }


            } while (true);
        }

        public static int GetLastIndexOf(string strSearchString, string strString, string[] arrayNotSourroundedBy)
        {
            // The backward search starts at the last index of strString.
            return GetLastIndexOf(strSearchString, strString.Length - 1, strString, arrayNotSourroundedBy);
        }

        public static int GetLastIndexOf(string strSearchString, int nStartPos, string strString, string[] arrayNotSourroundedBy)
        {
            if (nStartPos < 0)
            {
                return -1;
            }

            int nPos = -1;

            do
            {
                nPos = strString.LastIndexOf(strSearchString, nStartPos);

                if (nPos == -1)
                {
                    return -1;
                }

                bool bFound = false;
                foreach (string strNotSourroundedBy in arrayNotSourroundedBy)
                {
                    if (strString.LastIndexOf(strNotSourroundedBy, nPos) != -1 &&
                        strString.IndexOf(strNotSourroundedBy, nPos) != -1)
                    {
                        // The search steps back one character before an excluded hit and repeats,
                        // or gives -1 when the start of the text is passed.
                        nStartPos = nPos - 1;
                        if (nStartPos < 0)
                        {
                            return -1;
                        }
                        bFound = true;
                        break;
                    }
                }


                if (!bFound)
                {
                    return nPos;
                }

            } while (true);
        }

        /// <summary>
        /// Removes all heading and trailing semicolons. ";;;(LIST);;" = "(LIST)"
        /// </summary>
        /// <param name="strSemicolonSeparatedItems">The List to be filtered</param>
        /// <returns>A semicolon separated list without heading or trailing semicolons</returns>
        public static string RemoveStartingAndEndSemicolons(string strSemicolonSeparatedItems)
        {
            string strReturn = strSemicolonSeparatedItems;
            // Text of one character or less is returned unchanged, so ";" stays ";".
            if (strReturn.Length <= 1)
            {
                return strReturn;
            }

            // At most one semicolon is removed from each end. For example, ";;a;;" becomes ";a;".
            if (strReturn.StartsWith(";"))
            {
                strReturn = strReturn.Remove(0, 1);
            }

            if (strReturn.Length <= 1)
            {
                return strReturn;
            }

            if (strReturn.EndsWith(";"))
            {
                strReturn = strReturn.Remove(strReturn.Length - 1, 1);
            }

            return strReturn;
        }

        public static string[] SplitQuotedString(string strText, char cSplitChar)
        {
            List<string> aStrings = new List<string>();
            int nStart = 0;
            bool bInQuotedText = false;
            // '0' stands for "no previous character". Any character other than a backslash would
            // behave the same.
            char cPrevChar = '0';

            for (int j = 0; j < strText.Length; j++)
            {
                char c = strText[j];


                // A quote right after a backslash does not toggle the quoted state. Quotes and
                // backslashes stay in the returned items.
                if (cPrevChar != '\\' && c == '"')
                {
                    bInQuotedText = !bInQuotedText;
                }

                if (!bInQuotedText && c == cSplitChar)
                {
                    aStrings.Add(strText.Substring(nStart, j - nStart));
                    nStart = j + 1;
                }

                cPrevChar = c;
            }

            // The tail is always added. So "" gives one empty item, and "a," gives "a" and "".
            aStrings.Add(strText.Substring(nStart, strText.Length - nStart));

            return aStrings.ToArray();
        }

        /// <summary>
        /// Split quoted string, similar to String.Split()
        /// Note: Excape sequence must be backslash (\), it can not be changed!
        /// </summary>
        /// <param name="strText"> Text to be splitted</param>
        /// <param name="cSeparators">Separate character</param>
        /// <param name="cQuoteChars">Quote signs, usually " or '</param>
        /// <param name="nCount">Returns first N items</param>
        /// <param name="options">Additional options, see StringSplitOptions</param>
        /// <returns></returns>
        public static string[] SplitQuotedString(string strText, char[] cSeparators, char[] cQuoteChars, Int32 nCount, StringSplitOptions options)
        {
            List<string> aStrings = new List<string>();

            int nStart = 0;
            char cPrevChar = '0';
            char? cInQuote = null;

            for (int j = 0; j < strText.Length; j++)
            {
                // Once nCount-1 items are collected, everything after them becomes the last item,
                // separators included. For example, "a,b,c" with nCount 2 gives "a" and "b,c".
                // With RemoveEmptyEntries, dropped empty items do not count toward this limit.
                if (nCount > 0 && aStrings.Count == nCount - 1)
                {
                    break;
                }

                char c = strText[j];

                // A character right after a backslash is taken literally, whether it is a quote or
                // a separator.
                if (cPrevChar != '\\')
                {
                    // Only the quote character that opened a section closes it. Other quote
                    // characters inside that section are plain text.
                    if (cInQuote != null && cInQuote == c)
                    {
                        cInQuote = null;
                    }
                    else if (Array.Exists(cQuoteChars, delegate(char cq) { return cq == c; }))
                    {
                        cInQuote = c;
                    }

                    if (cInQuote == null && Array.Exists(cSeparators, delegate(char cs) { return cs == c; }))
                    {
                        string strNewItem = strText.Substring(nStart, j - nStart);
                        if (!string.IsNullOrEmpty(strNewItem) || (options & StringSplitOptions.RemoveEmptyEntries) == 0)
                        {
                            aStrings.Add(strNewItem);
                        }

                        nStart = j + 1;
                    }
                }

                cPrevChar = c;
            }

            string strLastItem = strText.Substring(nStart, strText.Length - nStart);
            if (!string.IsNullOrEmpty(strLastItem) || (options & StringSplitOptions.RemoveEmptyEntries) == 0)
            {
                aStrings.Add(strLastItem);
            }

            return aStrings.ToArray();
        }

        /// <summary>
        /// Join string array, if char cSeparator is in quotes according to option.
        /// Note: Excape sequence is backslash (\), and is not configurable!
        /// </summary>
        /// <param name="aItems">Array with Items to be joined</param>
        /// <param name="cSeparator">Separator character.</param>
        /// <param name="cQuoteChar">Quote character, usually " or '</param>
        /// <param name="options"></param>
        /// <returns>Created joined string</returns>
        public static string JoinAsQuotedString(string[] aItems, char cSeparator, char cQuoteChar, StringJoinQuoteOptions options)
        {
            StringBuilder sbOutput = new StringBuilder();

            foreach (string strItem in aItems)
            {
                //Append separator char for every but the first item
                if (sbOutput.Length > 0)
                {
                    sbOutput.Append(cSeparator);
                }

                //Check if text string must be quoted
                if ((options & StringJoinQuoteOptions.QuoteAllItems) > 0 ||
                    (strItem.IndexOf(cSeparator) >= 0 && !strItem.StartsWith(cQuoteChar.ToString()) && !strItem.EndsWith(cQuoteChar.ToString())))
                {
                    sbOutput.Append(cQuoteChar);
                    // Inner quotes are escaped with a backslash, which is the escape that
                    // SplitQuotedString recognises.
                    sbOutput.Append(strItem.Replace(cQuoteChar.ToString(), @"\" + cQuoteChar.ToString()));
                    sbOutput.Append(cQuoteChar);
                }
                else
                {
                    sbOutput.Append(strItem);
                }
            }
            return sbOutput.ToString();
        }

        public static string JoinStringEscapeSeparator(string[] aItems, char cSeparator)
        {
            StringBuilder sbOutput = new StringBuilder();
            foreach (string strItem in aItems)
            {
                //Append separator char for every but the first item
                if (sbOutput.Length > 0)
                {
                    sbOutput.Append(cSeparator);
                }
                // Separators inside an item become "\" plus the separator. Existing backslashes
                // are not doubled.
                sbOutput.Append(strItem.Replace(cSeparator.ToString(), @"\" + cSeparator.ToString()));
            }

            return sbOutput.ToString();
        }

        public static string UnQuote(string strText, bool bUnescapeInternalQuotes)
        {
            // Spaces, single quotes and double quotes are trimmed from both ends in any mix. For
            // example, ` '"a"' ` becomes a.
            string strReturn = strText.Trim('\x20', '\x27', '\x22');

            if (bUnescapeInternalQuotes)
            {
                strReturn = strReturn.Replace(@"\'", @"'");
                strReturn = strReturn.Replace(@"\" + "\x22", "\x22");
            }

            return strReturn;
        }

        public static string Unescape(string strText, params char[] cEscapeChars)
        {
            if (cEscapeChars == null || cEscapeChars.Length == 0)
            {
                // With no characters given, every backslash is removed, whatever follows it.
                return strText.Replace(@"\", "");
            }

            foreach (char cEscapeChar in cEscapeChars)
            {
                strText = strText.Replace(@"\" + cEscapeChar.ToString(), cEscapeChar.ToString());
            }

            return strText;
        }

        public static string Escape(string strText, params char[] cEscapeChars)
        {
            foreach (char cEscapeChar in cEscapeChars)
            {
                strText = strText.Replace(cEscapeChar.ToString(), @"\" + cEscapeChar.ToString());
            }

            return strText;
        }

        public static string EncodeQuotedPrintable(string strText, Encoding textEncoding)
        {
            return EncodeQuotedPrintable(strText, textEncoding, '=');
        }

        public static string EncodeQuotedPrintable(string strText, Encoding textEncoding, char cEqualSign)
        {
            // The text is turned into UTF-16 bytes first and then converted, so characters the
            // target encoding cannot hold follow that encoding's fallback.
            byte[] bytDecoded = Encoding.Unicode.GetBytes(strText);
            if (textEncoding.BodyName != Encoding.Unicode.BodyName)
            {
                bytDecoded = Encoding.Convert(Encoding.Unicode, textEncoding, bytDecoded);
            }
            StringBuilder strOut = new System.Text.StringBuilder();

            foreach (byte b in bytDecoded)
            {
                // Bytes up to 127, except '_', '?' and the sign, are written as they are, and a space becomes '_'.
                // Every other byte becomes the sign plus hex, for example 0xE9 becomes "=E9". The
                // hex always has two digits.
                if (b <= 127 && b != 95 && b != 63 && b != cEqualSign)
                {
                    if (b != 32)
                    {
                        strOut.Append((char)b);
                    }
                    else
                    {
                        strOut.Append('_');
                    }
                }
                else
                {
                    strOut.Append(cEqualSign);
                    strOut.Append(b.ToString("X2"));
                }
            }

            return strOut.ToString();
        }

        public static byte[] DecodeQuotedPrintable(string strText)
        {
            return DecodeQuotedPrintable(strText, '=');
        }

        public static byte[] DecodeQuotedPrintable(string strText, char cEqualSign)
        {
            MemoryStream ms = new MemoryStream();

            string strEqualSignMatch = null;
            foreach (char c in strText)
            {
                // The sign starts capturing the next two characters as a hex byte.
                if (c == cEqualSign)
                {
                    strEqualSignMatch = "";
                }
                else
                {
                    if (strEqualSignMatch != null)
                    {
                        strEqualSignMatch += c;

                        if (strEqualSignMatch.Length == 2)
                        {
                            // A sign followed by CR or LF is a soft line break, and nothing is
                            // written for it.
                            if (strEqualSignMatch[0] != '\r' && strEqualSignMatch[0] != '\n' && strEqualSignMatch[1] != '\r' && strEqualSignMatch[1] != '\n')
                            {
                                try
                                {
                                    // Pairs that are not valid hex are skipped without output.
                                    ms.WriteByte(Convert.ToByte(strEqualSignMatch, 16));
                                }
                                catch { }
                            }
                            strEqualSignMatch = null;
                        }
                    }
                    else if (c == '_')
                    {
                        ms.WriteByte(32);
                    }
                    else
                    {
                        // Characters above 255 lose their upper bits in this cast.
                        ms.WriteByte((byte)c);
                    }
                }
            }

            return ms.ToArray();
        }

        public static string DecodeQuotedPrintable(string strText, Encoding textEncoding)
        {
            return DecodeQuotedPrintable(strText, textEncoding, '=');
        }

        public static string DecodeQuotedPrintable(string strText, Encoding textEncoding, char cEqualSign)
        {

            byte[] bytDecoded = DecodeQuotedPrintable(strText, cEqualSign);
            // The bytes are decoded with the given encoding, so the same encoding must be passed
            // that was used to encode.
            return textEncoding.GetString(bytDecoded);
        }

        public static byte[] Decode7bit(string strText)
        {
            // The low 8 bits of each character are laid out low bit first and then regrouped into
            // 7-bit values. The bit count is rounded up to a multiple of 7. For example, 2
            // characters give 16 bits, rounded to 21, which gives 3 bytes.
            int nBitCount = 8 * strText.Length;

            if (nBitCount % 7 != 0)
            {
                nBitCount += 7 - (nBitCount % 7);
            }

            bool[] aBits = new bool[nBitCount];

            for (int i = 0; i < strText.Length; i++)
            {
                int nPos = i * 8;
                char c = strText[i];

                aBits[nPos] = (c & 1) != 0;
                aBits[nPos + 1] = (c & 2) != 0;
                aBits[nPos + 2] = (c & 4) != 0;
                aBits[nPos + 3] = (c & 8) != 0;
                aBits[nPos + 4] = (c & 16) != 0;
                aBits[nPos + 5] = (c & 32) != 0;
                aBits[nPos + 6] = (c & 64) != 0;
                aBits[nPos + 7] = (c & 128) != 0;
            }

            byte[] aBytes = new byte[nBitCount / 7];

            for (int i = 0; i < nBitCount; i += 7)
            {
                aBytes[i / 7] = (byte)((aBits[i] ? 1 : 0) +
                                (aBits[i + 1] ? 2 : 0) +
                                (aBits[i + 2] ? 4 : 0) +
                                (aBits[i + 3] ? 8 : 0) +
                                (aBits[i + 4] ? 16 : 0) +
                                (aBits[i + 5] ? 32 : 0) +
                                (aBits[i + 6] ? 64 : 0));
            }

            return aBytes;
        }

        public static string EncodeTextWithSignature(string strText, Encoding textEncoding, TransferEncoding transferEncoding)
        {
            // The result is an encoded word: =?CHARSET?mode?data?=. The charset comes from WebName
            // in upper case, such as UTF-8.
            StringBuilder strEncoded = new StringBuilder("=?");

            strEncoded.Append(textEncoding.WebName.ToUpper());
            strEncoded.Append("?");

            if (transferEncoding == TransferEncoding.QuotedPrintable)
            {
                strEncoded.Append("Q?");

                strText = EncodeQuotedPrintable(strText, textEncoding);
            }
            else
            {
                byte[] bytDecoded = Encoding.Unicode.GetBytes(strText);

                // When the target is UTF-16 itself, no conversion is done, and the Base64 path
                // encodes the UTF-16 bytes.
                if (textEncoding.CodePage != Encoding.Unicode.CodePage)
                {
                    bytDecoded = Encoding.Convert(Encoding.Unicode, textEncoding, bytDecoded);

                    // In the SevenBit path the output is the converted bytes cast one to one into
                    // chars.
                    string strTemp = "";
                    foreach (byte b in bytDecoded)
                    {
                        strTemp += ((char)b).ToString();
                    }

                    strText = strTemp;
                }


                if (transferEncoding == TransferEncoding.Base64)
                {
                    strEncoded.Append("B?");

                    strText = Convert.ToBase64String(bytDecoded);
                }
                else if (transferEncoding == TransferEncoding.SevenBit)
                {
                    strEncoded.Append("7?");
                }
            }

            strEncoded.Append(strText);
            strEncoded.Append("?=");

            return strEncoded.ToString();
        }

        /// <summary>
        /// Encoded words with the same charset are collected into one byte buffer and decoded
        /// together, so a multibyte character split across two words still comes out whole.
        /// Whitespace between encoded words is dropped. For example, "=?UTF-8?Q?a?= =?UTF-8?Q?b?="
        /// gives "ab".
        /// </summary>
        public static string DecodeTextWithSignature(string strText)
        {
            Encoding textEncoding = Encoding.Unicode;
            List<byte> aBytes = new List<byte>();

            StringBuilder strConverted = new StringBuilder();

            while (strText.Length > 0)
            {
                int i = strText.IndexOf("=?");
                // This first "?=" may lie before "=?". It is searched again below, once the
                // charset and mode delimiters are found.
                int j = strText.IndexOf("?=");
                if (i < 0 || j < 0)
                    break;

                string strPart = strText.Substring(0, i);
                if (!string.IsNullOrEmpty(strPart))
                {
                    if (aBytes.Count > 0)
                    {
                        // Plain text that is only whitespace between two encoded words is not
                        // written.
                        if (!string.IsNullOrEmpty(strPart.Trim()))
                        {
                            strConverted.Append(textEncoding.GetString(aBytes.ToArray()));
                            aBytes.Clear();

                            strConverted.Append(strPart);
                        }
                    }
                    else
                    {
                        strConverted.Append(strPart);
                    }
                }

                i += 2;

                string strCharSet = string.Empty;
                string strMode = string.Empty;

                Encoding nextTextEncoding = Encoding.Unicode;

                int p = strText.IndexOf("?", i);
                if (p > 0)
                {
                    j = strText.IndexOf("?=", p + 1);

                    strCharSet = strText.Substring(i, p - i);
                    i = p + 1;

                    try { nextTextEncoding = Encoding.GetEncoding(strCharSet); }
                    catch { throw new ApplicationException("Unsupported text encoding: " + strCharSet); }
                }

                p = strText.IndexOf("?", i);
                if (p > 0)
                {
                    j = strText.IndexOf("?=", p + 1);

                    strMode = strText.Substring(i, p - i);
                    i = p + 1;
                }

                string strRest = strText.Substring(j + 2);
                strText = strText.Substring(i, j - i);

                byte[] part = null;
                switch (strMode.ToUpper())
                {
                    case "Q":
                        part = StringHelper.DecodeQuotedPrintable(strText);
                        break;
                    case "B":
                        part = Convert.FromBase64String(strText);
                        break;
                    case "7":
                        part = StringHelper.Decode7bit(strText);
                        break;
                }

                // An unknown or missing mode takes the characters as raw bytes.
                if (part == null)
                {
                    part = new byte[strText.Length];

                    for (int l = 0; l < strText.Length; l++)
                    {
                        part[l] = (byte)strText[l];
                    }
                }

                if (aBytes.Count == 0)
                {
                    aBytes.AddRange(part);
                    textEncoding = nextTextEncoding;
                }
                else if (textEncoding.CodePage == nextTextEncoding.CodePage)
                {
                    aBytes.AddRange(part);
                }
                else
                {
                    strConverted.Append(textEncoding.GetString(aBytes.ToArray()));
                    aBytes.Clear();

                    aBytes.AddRange(part);
                    textEncoding = nextTextEncoding;
                }

                strText = strRest;
            }

            // The last buffered run is flushed here. An empty buffer adds nothing.
            strConverted.Append(textEncoding.GetString(aBytes.ToArray()));

            if (!string.IsNullOrEmpty(strText))
            {
                strConverted.Append(strText);
            }

            return strConverted.ToString();
        }

        /// <summary>
        /// Gets text leftmost
        /// </summary>
        /// <param name="strText">Text to calculate with</param>
        /// <param name="iLength">Length to return from left() </param>
        /// <returns></returns>
        public static string Left(string strText, int iLength)
        {
            // A length longer than the text returns the whole text.
            if (strText.Length >= iLength)
            {
                return strText.SafeSubstring(0, iLength);
            }
            return strText;
        }

        /// <summary>
        /// Gets text rightmost
        /// </summary>
        /// <param name="strText">Text to calculate with</param>
        /// <param name="iLength">Length to return from right() </param>
        /// <returns></returns>
        public static string Right(string strText, int iLength)
        {
            if (strText.Length >= iLength)
            {
                return strText.SafeSubstring(strText.Length - iLength, iLength);
            }
            return strText;
        }

        public static string Mid(string strText, int start, int end)
        {
            // The third argument is passed to SafeSubstring as a length, not as an end index.
            if (strText.Length >= end + 1)
            {
                return strText.SafeSubstring(start, end);
            }
            return strText.SafeSubstring(start, strText.Length - 1);
        }
        public static string Mid(string strText, int start)
        {
            if (strText.Length >= start + 1)
            {
                return strText.SafeSubstring(start, strText.Length - start);
            }
            return string.Empty;
        }

        /// <summary>
        /// Check if a character is a closing mark char
        /// </summary>
        /// <param name="c">Character to check</param>
        /// <returns>True: Closing mark found</returns>
        public static bool IsClosingMark(this char c)
        {
            // A low surrogate counts as a closing mark, so SafeSubstring extends past it and never
            // ends between the two halves of a pair.
            if (char.IsLowSurrogate(c))
                return true;

            System.Globalization.UnicodeCategory cat = char.GetUnicodeCategory(c);
            if (cat == UnicodeCategory.ModifierLetter || cat == UnicodeCategory.NonSpacingMark || cat == UnicodeCategory.SpacingCombiningMark || cat == UnicodeCategory.EnclosingMark)
                return true;

            return false;
        }

        public static string SafeSubstring(this string text, int start, int? length = null)
        {
            if (start >= text.Length)
            {
                return string.Empty;
            }

            // Move start point if on surrogate
            if (start > 0 && char.IsLowSurrogate(text[start]))
            {
                start += 1;
            }

            if (start >= text.Length)
            {
                return string.Empty;
            }

            // Get sub text up to end if no length set
            if (length == null)
            {
                return text.Substring(start);
            }

            // Adjust length if beyond end of string
            int len = length.Value;
            if (start + len > text.Length)
            {
                len = text.Length - start;
            }

            if (len <= 0)
            {
                return string.Empty;
            }

            // Adjust length if last char is the start of a surrogate pair, or a combining mark
            if (char.IsHighSurrogate(text[start + len - 1]))
            {
                len -= 1;
            }
            else if (start + len < text.Length && text[start + len].IsClosingMark())
            {
                // Only one following combining mark is pulled in. A second mark after it is left
                // out.
                len += 1;
            }

            return text.Substring(start, len);
        }

        public static List<int> GetIndexesOfChar(string strString, char ch)
        {
            List<int> aIndexes = new List<int>();

            for (int i = 0; i < strString.Length; i++)
            {
                if (strString[i] == ch)
                {
                    aIndexes.Add(i);
                }
            }

            return aIndexes;
        }

        public static List<int> GetIndexesOfString(string strString, string strSearchString)
        {
            List<int> aIndexes = new List<int>();

            if (strString.Length == 0)
            {
                return aIndexes;
            }

            int iLastIndex = 0;
            int index = -1;

            do
            {
                index = strString.IndexOf(strSearchString, iLastIndex);
                if (index != -1)
                {
                    aIndexes.Add(index);

                    // Hits may overlap. An empty search string matches at every index.
                    iLastIndex = index + 1;
                }

            } while (index != -1 && iLastIndex < strString.Length);

            return aIndexes;
        }

        public static bool WildCardMatchAny(string[] pattern, string strText, bool bIgnoreCase)
        {
            return pattern.Any(p => WildCardMatch(p, strText, bIgnoreCase));
        }

        public static bool WildCardMatch(string strPattern, string strText, bool bIgnoreCase)
        {
            // Only backslash and dot are escaped. Other regex characters such as + ( [ keep their
            // regex meaning. '?' matches one character and '*' any run, so "*.txt" becomes
            // ^.*\.txt$.
            strPattern = strPattern.Replace("\\", "\\\\");
            strPattern = strPattern.Replace(".", "\\.");
            strPattern = strPattern.Replace("?", ".");
            strPattern = strPattern.Replace("*", ".*");
            // The anchors make the pattern match the whole text, not a part of it.
            strPattern = "^" + strPattern + "$";

            Regex r;
            if (bIgnoreCase)
            {
                r = new Regex(strPattern, RegexOptions.IgnoreCase);
            }
            else
            {
                r = new Regex(strPattern);
            }

            return r.IsMatch(strText);
        }

        public static bool ContainsNonPrintableChars(string strText, bool bAllowTabAndNewLine)
        {
            return strText.Any(c => IsNonPrintableChar(c, bAllowTabAndNewLine));
        }

        public static bool IsNonPrintableChar(char c, bool bAllowTabAndNewLine)
        {
            // Tab, LF and CR depend on the flag. All other characters follow Char.IsControl.
            if ((c == '\t' || c == '\n' || c == '\r'))
            {
                return (bAllowTabAndNewLine) ? false : true;
            }
            else
            {
                return Char.IsControl(c);
            }
        }

        public enum TitleCase
        {
            First = 0,
            All = 1,
        }

        public static string ToTitleCase(this string text, StringHelper.TitleCase titleCase = StringHelper.TitleCase.All, CultureInfo cultureInfo = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return text;
            }

            if (cultureInfo == null)
            {
                // The default culture is fixed to en-US, not the current culture.
                cultureInfo = new CultureInfo("en-US");
            }

            // The text is lowered first, because TextInfo.ToTitleCase leaves all-capital words
            // unchanged.
            text = text.ToLower();

            switch (titleCase)
            {
                //convert title case
                case StringHelper.TitleCase.First:
                    var words = text.Split(' ');
                    // A single word falls through to the full title-case call below, which gives
                    // the same result for one word.
                    if (words.Length > 1)
                    {
                        words[0] = cultureInfo.TextInfo.ToTitleCase(words[0]);
                        return string.Join(" ", words);
                    }
                    break;
                case StringHelper.TitleCase.All:
                    return cultureInfo.TextInfo.ToTitleCase(text);
            }

            return cultureInfo.TextInfo.ToTitleCase(text);
        }
    }
}
