/*
 * Wraps one raw MIME header line and parses its name, value and attributes from that text again on
 * every read. RawHeader is the only state: the Value and ValueAndAttributes setters rebuild it,
 * and all other members read it. So each read reflects the latest edit, and RemoveEmptyAttributes
 * changes what GetAttributes returns later.
 */
using System.Collections.Generic;

namespace Evtaria.Messaging.Mime
{
    public class MimeHeader
    {
        public MimeHeader(string strRawHeader)
        {
            // Strips surrounding spaces, tabs and line breaks so they don't reach the last value
            // or attribute.
            this.RawHeader = strRawHeader.Trim(new char[] {' ', '\r', '\n', '\t'});
        }

        public int Index { get; set; }

        public string RawHeader { get; set; }

        public string Value
        {
            get
            {
                // Splits on both ';' and ':', so "Content-Type: text/plain; charset=utf-8" gives
                // ValueAndAttributes "text/plain; charset=utf-8" and Value "text/plain".
                string[] strParts = this.ValueAndAttributes.Split(new char[] {';', ':'},
                    System.StringSplitOptions.RemoveEmptyEntries);

                if (strParts.Length > 0)
                    return strParts[0].Trim();

                return "";
            }

            set
            {
                // The limit of 2 keeps the whole attribute text in strParts[1], so it can be
                // appended as-is after the new value. When there are no attributes, only the name
                // and the new value remain.
                string[] strParts = ValueAndAttributes.Split(new char[] {';', ':'}, 2,
                    System.StringSplitOptions.RemoveEmptyEntries);

                if (strParts.Length > 1)
                    RawHeader = Name + ": " + value + "; " + strParts[1];
                else
                    RawHeader = Name + ": " + value;
            }
        }

        public string ValueAndAttributes
        {
            get
            {
                // The limit of 2 splits only at the first colon, so colons later in the value
                // survive. A header with no colon yields "".
                string[] strParts = RawHeader.Split(new char[] {':'}, 2,
                    System.StringSplitOptions.RemoveEmptyEntries);

                if (strParts.Length > 1)
                    return strParts[1].Trim();

                return "";
            }

            // Replaces everything after the name, attributes included.
            set { RawHeader = Name + ": " + value; }
        }

        public string Name
        {
            get
            {
                string[] strParts = RawHeader.Split(new char[] {':'}, 2, System.StringSplitOptions.RemoveEmptyEntries);

                if (strParts.Length > 0)
                    return strParts[0].Trim();

                return "";
            }
        }

        /// <summary>
        /// Removes each "key=value" attribute whose value is missing, '', "" or &lt;&gt;. It cuts
        /// that text from RawHeader together with one following ';', ':' or ',' if there is one,
        /// then trims trailing separators.
        /// </summary>
        public void RemoveEmptyAttributes()
        {
            var strParts = ValueAndAttributes.Split(new[] {';', ':'}, 2,
                System.StringSplitOptions.RemoveEmptyEntries);
            if (strParts.Length < 2)
                return;

            var strAttributes = strParts[1].Trim().Split(new[] {';', ':', ','},
                System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var strAttribute in strAttributes)
            {
                if (strAttribute.IndexOf("=") > 0)
                {
                    // Without a limit, "key=" splits into one part, and that counts as empty.
                    var strAttributeParts = strAttribute.Split(new[] {'='},
                        System.StringSplitOptions.RemoveEmptyEntries);
                    if (strAttributeParts.Length < 2 || strAttributeParts[1] == "" || strAttributeParts[1] == "''" ||
                        strAttributeParts[1] == "\"\"" || strAttributeParts[1] == "<>")
                    {
                        RawHeader = RawHeader.Replace(strAttribute + ";", "");
                        RawHeader = RawHeader.Replace(strAttribute + ":", "");
                        RawHeader = RawHeader.Replace(strAttribute + ",", "");
                        RawHeader = RawHeader.Replace(strAttribute, "");
                        RawHeader = RawHeader.TrimEnd(new char[] {';', ':', ','});
                    }
                }
            }
        }

        public Dictionary<string, string> GetAttributes()
        {
            // Keys are matched case-insensitively. If a key repeats, its last occurrence wins.
            var returnValue = new Dictionary<string, string>(System.StringComparer.CurrentCultureIgnoreCase);

            var strParts = this.ValueAndAttributes.Split(new char[] {';', ':'}, 2,
                System.StringSplitOptions.RemoveEmptyEntries);

            if (strParts.Length < 2)
                return returnValue;

            string[] strAttributes =
                strParts[1].Trim().Split(new char[] {';', ':', ','}, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string strAttribute in strAttributes)
            {
                // A token with no '=', or one that starts with '=', is skipped.
                if (strAttribute.IndexOf("=") > 0)
                {
                    string[] strAttributeParts =
                        strAttribute.Split(new char[] {'='}, 2, System.StringSplitOptions.RemoveEmptyEntries);

                    string strKey = strAttributeParts[0].Trim();
                    string strValue = "";
                    if (strAttributeParts.Length > 1)
                        strValue = strAttributeParts[1].Trim();

                    returnValue[strKey] = strValue;
                }
            }

            return returnValue;
        }

        public string GetValue(bool bTrimBrakets)
        {
            if (bTrimBrakets)
                return this.Value.Trim(new char[] {' ', '\'', '"', '<', '>'});
            else
                return this.Value;
        }

        /// <summary>
        /// Returns null when the key is absent, whereas Value returns "" when nothing is found.
        /// </summary>
        public string GetAttributeValue(string strKey, bool bTrimBrakets)
        {
            Dictionary<string, string> attributes = GetAttributes();
            if (!attributes.ContainsKey(strKey))
                return null;
            if (bTrimBrakets)
                return attributes[strKey].Trim(new char[] {' ', '\'', '"', '<', '>'});
            else
                return attributes[strKey].Trim(new char[] {' '});
        }

        public override string ToString()
        {
            return this.RawHeader;
        }
    }
}
