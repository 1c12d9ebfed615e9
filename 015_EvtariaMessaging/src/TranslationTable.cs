/*
 * Maps strings to replacement strings and back, so text can be encoded and decoded with one table.
 * Each pair from Add, or from key=value lines in a file, is stored in a forward and a reverse
 * dictionary. Both dictionaries sort their keys longest first, so the regex alternation built from
 * them prefers the longest match at each position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evtaria.Messaging
{
    public class TranslationTable
    {
        private SortedDictionary<string, string> m_Char_EncodedChar = new SortedDictionary<string, string>(new StringLengthComparer());
        /// <summary>
        /// Remapping a key in Add leaves its old encoded string here, so both the old and the new
        /// encoded form decode to that key.
        /// </summary>
        private SortedDictionary<string, string> m_EncodedChar_Char = new SortedDictionary<string, string>(new StringLengthComparer());

        public void LoadFromFile(string strFilePath)
        {
            // The file is opened before Clear runs, so a path that cannot be opened leaves the
            // current table intact.
            using (StreamReader reader = new StreamReader(strFilePath))
            {
                //read translation table
                Clear();
                while (!reader.EndOfStream)
                {
                    string strPair = reader.ReadLine();
                    // Skips lines with no '=' or with '=' first, so a key is never empty.
                    if (strPair.IndexOf('=') <= 0)
                        continue;

                    // Empty pieces are dropped, so "a==b" yields a and b; "a=b=c" uses only a and
                    // b, and "a=" has one piece and is skipped.
                    string[] strs = strPair.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length >= 2)
                    {
                        Add(CorrectEscapeSequence(strs[0]), CorrectEscapeSequence(strs[1]));
                    }
                }
            }
        }

        public void Clear()
        {
            m_Char_EncodedChar.Clear();
            m_EncodedChar_Char.Clear();
        }
        
        public void Add(string strChar, string strEndodedChar)
        {
            if (m_Char_EncodedChar.ContainsKey(strChar))
                m_Char_EncodedChar[strChar] = strEndodedChar;
            else
                m_Char_EncodedChar.Add(strChar, strEndodedChar);

            if (m_EncodedChar_Char.ContainsKey(strEndodedChar))
                m_EncodedChar_Char[strEndodedChar] = strChar;
            else
                m_EncodedChar_Char.Add(strEndodedChar, strChar);
        }
        
        /// <summary>
        /// With {"ab"-&gt;"X", "a"-&gt;"Y"} the pattern is "ab|a" and "aab" becomes "YX"; an empty
        /// table returns the input unchanged.
        /// </summary>
        public string EncodeText(string strText)
        {
            string strEncodedText = strText;
            // One pass over the text: at each place the longest key that matches is replaced, and
            // text produced by one key is not matched again by another.
            if (m_Char_EncodedChar.Count > 0)
                strEncodedText = Regex.Replace(strEncodedText, string.Join("|", m_Char_EncodedChar.Keys.Select(Regex.Escape)), m => m_Char_EncodedChar[m.Value]);
            return strEncodedText;
        }
        
        public string DecodeText(string strEncodedText)
        {
            string strText = strEncodedText;
            if (m_EncodedChar_Char.Count > 0)
                strText = Regex.Replace(strText, string.Join("|", m_EncodedChar_Char.Keys.Select(Regex.Escape)), m => m_EncodedChar_Char[m.Value]);
            return strText;
        }

        /// <summary>
        /// Converts a value only when the whole value is one of the listed escapes, such as a
        /// backslash followed by n, which becomes a newline; a value like \x or \n\n is returned as
        /// read.
        /// </summary>
        private string CorrectEscapeSequence(string strEscapeSequenceFromFile)
        {
            if (strEscapeSequenceFromFile.StartsWith("\\"))
            {
                switch (strEscapeSequenceFromFile)
                {
                    case @"\\":
                        return "\\";
                    case @"\r":
                        return "\r";
                    case @"\n":
                        return "\n";
                    case @"\a":
                        return "\a";
                    case @"\t":
                        return "\t";
                    case @"\v":
                        return "\v";
                    case @"\f":
                        return "\f";
                }
            }

            return strEscapeSequenceFromFile;
        }

        /// <summary>
        /// Longer strings sort first and ties fall back to string.CompareTo; e.g. "abc", "b", "ab"
        /// sort as "abc", "ab", "b".
        /// </summary>
        class StringLengthComparer: IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x.Length > y.Length)
                    return -1;
                else if (x.Length < y.Length)
                    return 1;

                return x.CompareTo(y);
            }
        }
    }
}
