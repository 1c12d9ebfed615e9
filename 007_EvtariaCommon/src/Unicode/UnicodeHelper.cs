/*
 * Converts text between plain strings, UTF-16 big-endian hex, and a form that stores each UTF-8
 * byte as one character. SplittingCalculator uses ContainsStringNonCodepageChars to decide when to
 * switch a message to UCS2 and TextToUnicodeHex to produce the hex body. Each conversion pair
 * reverses the other, and null input returns null, or false for the check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;


namespace Evtaria.Common.Unicode
{
    public class UnicodeHelper
    {
        public bool ContainsStringNonCodepageChars(string strText)
        {
            if (strText == null)
            {
                return false;
            }

            // Matches any UTF-16 code unit from U+0100 up. Latin-1 characters are not flagged, but
            // surrogate halves are, so emoji count as non-codepage.
            Regex regexNonCodepageChars = new Regex(@"[\u0100-\uffff]");
            if (regexNonCodepageChars.IsMatch(strText))
            {
                return true;
            }

            return false;
        }

        public string TextToUnicodeHex(string strText)
        {
            if (strText == null)
            {
                return null;
            }

            // Two bytes per code unit, most significant first, so "A" gives "0041" and "é" gives
            // "00E9".
            byte[] aBytes = UnicodeEncoding.BigEndianUnicode.GetBytes(strText);

            string strHex = "";
            foreach (byte b in aBytes)
            {
                strHex += b.ToString("X2");
            }
            return strHex;
        }

        public string UnicodeHexToText(string strHex)
        {
            if (strHex == null)
            {
                return null;
            }

            // Input whose length is not a multiple of 4 is returned unchanged, e.g. "00410".
            // Non-hex digits make Byte.Parse throw FormatException.
            if ((strHex.Length % 4) != 0)
            {
                return strHex;
            }

            List<string> lstChars = new List<string>();
            for (int i = 0; i < strHex.Length; i += 2)
            {
                lstChars.Add(strHex.Substring(i, 2));
            }

            List<Byte> lstBytes = new List<Byte>();
            foreach (string strChar in lstChars)
            {
                lstBytes.Add(Byte.Parse(strChar, NumberStyles.HexNumber));
            }

            char[] aChars = new char[lstBytes.Count / 2];
            int bytesUsed;
            int charsUsed;
            bool completed;
            // The output array holds one char per byte pair, so "00410042" decodes to "AB".
            UnicodeEncoding.BigEndianUnicode.GetDecoder().Convert(lstBytes.ToArray(), 0, lstBytes.Count, aChars, 0, aChars.Length, false, out bytesUsed, out charsUsed, out completed);
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(aChars);
            return strBuilder.ToString();
        }

        public string UTF8ToText(string strText)
        {
            if (strText == null)
            {
                return null;
            }

            // This reverses TextToUTF8. Each char goes back to the byte with the same code,
            // and the bytes are then decoded as UTF-8.
            byte[] utf8Bytes = Encoding.GetEncoding(28591).GetBytes(strText);
            // Decoding the recovered bytes as UTF-8 reverses TextToUTF8.
            utf8Bytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, utf8Bytes);
            return Encoding.Unicode.GetString(utf8Bytes);
        }

        public string TextToUTF8(string strText)
        {
            if (strText == null)
            {
                return null;
            }

            byte[] unicodeBytes = Encoding.Unicode.GetBytes(strText);
            // Each UTF-8 byte becomes one character with that code, e.g. "é" becomes the bytes C3
            // A9 and so the two characters U+00C3 and U+00A9.
            unicodeBytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, unicodeBytes);

            string strHex = "";
            foreach (byte b in unicodeBytes)
            {
                strHex += ((char)b).ToString();
            }
            return strHex;
        }
    }
}
