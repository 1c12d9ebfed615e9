/*
 * Keeps one SIP header line as raw text and derives everything else from it on demand. The name is
 * the part before the first colon. The value and the parameters come from the part after it, split
 * on the separator while skipping separators inside angle brackets. Setters and the parameter
 * methods rewrite RawHeader directly, so each read reparses the current string. The compact-form
 * table maps long header names to their one-letter forms in both directions, and ToString can
 * render either form. SIPHeaderFieldAttribute lets a property be tagged with a header name, an
 * ordering value and a mandatory flag.
 */
using Evtaria.Common.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Evtaria.Messaging.SIP.Messages
{
    /// <summary>
    /// Every constructor overload funnels into the three-argument one. An omitted order defaults to
    /// int.MaxValue cast to uint (2147483647), an omitted name to null, and an omitted mandatory
    /// flag to false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SIPHeaderFieldAttribute : Attribute
    {
        public bool Mandatory { get; set; }

        public string Name { get; set; }

        public uint Order { get; set; }

        public SIPHeaderFieldAttribute(string strName)
            : this(strName, (uint)int.MaxValue)
        {
        }

        public SIPHeaderFieldAttribute(string strName, uint nOrder)
            : this(strName, nOrder, false)
        {
        }

        public SIPHeaderFieldAttribute(string strName, bool bMandatory)
            : this(strName, (uint)int.MaxValue, bMandatory)
        {
        }

        public SIPHeaderFieldAttribute(string strName, uint nOrder, bool bMandatory)
        {
            Name = strName;
            Order = nOrder;
            Mandatory = bMandatory;
        }

        public SIPHeaderFieldAttribute(uint nOrder)
            : this(null, nOrder)
        { 
        }

        public SIPHeaderFieldAttribute(uint nOrder, bool bMandatory)
            : this(null, nOrder, bMandatory)
        {
        }

        public SIPHeaderFieldAttribute()
            : this(null, (uint)int.MaxValue)
        {
        }
    }

    /// <summary>
    /// http://tools.ietf.org/html/rfc3261#section-20
    /// </summary>
    public class SIPHeaderField
    {
        /// <summary>
        /// http://tools.ietf.org/html/rfc3261#section-7.3.3
        /// </summary>
        public static readonly Dictionary<string, string> COMPACT_FORMS = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {   
            { "Contact", "m" }
        ,   { "Content-Encoding", "e" }
        ,   { "Content-Length", "l" }
        ,   { "Content-Type", "c" }
        ,   { "Call-ID", "i" }
        ,   { "From", "f" }
        ,   { "To", "t" }
        ,   { "Subject", "s" }
        ,   { "Supported", "k" }
        ,   { "Via", "v" }
        ,   { "Accept-Contact", "a" }
        ,   { "Refer-To", "r" }
        ,   { "Referred-By", "b" }
        ,   { "Event", "o" }
        ,   { "Allow-Events", "u" }
        };


        /// <summary>
        /// Any one-character name counts as compact, whether or not it appears in the table.
        /// </summary>
        public bool IsNameInCompactForm { get { return Name.Length == 1; } }

        /// <summary>
        /// http://tools.ietf.org/html/rfc3261#section-7.3.1
        /// </summary>
        public char ParametersSeparator { get; set; }

        /// <summary>
        /// Stores the line as given, minus surrounding spaces, tabs and CR/LF. The parameter
        /// separator defaults to ';'.
        /// </summary>
        public SIPHeaderField(string strRawHeader)
        {
            RawHeader = strRawHeader.Trim(new char[] { ' ', '\r', '\n', '\t' });
            ParametersSeparator = ';';
        }

        /// <summary>
        /// Builds "Name: value" and treats a null value as empty, so ("Via", null) yields "Via: ".
        /// </summary>
        public SIPHeaderField(string strName, string strValue)
        {
            if (null == strValue)
                strValue = "";

            RawHeader = string.Format("{0}: {1}", strName.Trim(), strValue.Trim());
            ParametersSeparator = ';';
        }

        public bool Mandatory { get; set; }

        public uint Index { get; set; }

        /// <summary>
        /// http://tools.ietf.org/html/rfc3261#section-7.3
        /// </summary>
        public string RawHeader { get; internal set; }

        /// <summary>
        /// Maps a compact name back to its long form by a reverse lookup in the table. A one-letter
        /// name not found among the table's values is returned as is; that check is case-sensitive.
        /// </summary>
        public string HeaderName
        {
            get
            {
                if (!IsNameInCompactForm)
                    return Name;

                if (COMPACT_FORMS.ContainsValue(Name))
                {
                    return COMPACT_FORMS.FirstOrDefault(p => 
                        p.Value.Equals(Name, StringComparison.InvariantCultureIgnoreCase)).Key;
                }
                else
                    return Name;
            }
        }

        /// <summary>
        /// Returns null when a long name has no compact form. The key lookup ignores case, so
        /// "call-id" gives "i".
        /// </summary>
        public string HeaderNameCompact
        {
            get
            {
                if (IsNameInCompactForm)
                    return Name;

                if (COMPACT_FORMS.ContainsKey(Name))
                    return COMPACT_FORMS[Name];

                return null;
            }
        }

        /// <summary>
        /// Splits ValueAndParameters on the separator into the value (the first piece) and the
        /// remaining parameters, each trimmed, with empty pieces dropped. A separator that comes
        /// after a '&lt;' with a later '&gt;' is skipped by restarting the search past the '&gt;',
        /// so URI parameters inside brackets stay with the value. For example,
        /// "&lt;sip:a@h;lr&gt;;tag=1" gives the value "&lt;sip:a@h;lr&gt;" and the parameters
        /// ["tag=1"].
        /// </summary>
        private string GetValueAndParameters(out string[] aParameters)
        {
            var lstParameters = new List<string>();

            string strValueAndParameters = ValueAndParameters;

            int nOffset = 0;
            int nParamIndex = strValueAndParameters.IndexOf(ParametersSeparator);
            while (nParamIndex >= 0)
            {
                int nBrackedStartIndex = strValueAndParameters.IndexOf('<', nOffset);

                if (nBrackedStartIndex >= 0 && nBrackedStartIndex < nParamIndex)
                {
                    int nBrackedStopIndex = strValueAndParameters.IndexOf('>', nBrackedStartIndex);

                    // If no '>' follows the '<', this separator is treated as a normal split
                    // point.
                    if (nBrackedStopIndex > 0)
                    {
                        nOffset = nBrackedStopIndex;
                        nParamIndex = strValueAndParameters.IndexOf(ParametersSeparator, nOffset);

                        continue;
                    }
                }

                string strParam = strValueAndParameters.Substring(0, nParamIndex);
                strParam = strParam.Trim();
                if (!string.IsNullOrEmpty(strParam))
                {
                    lstParameters.Add(strParam);
                }

                // Cuts the consumed piece off, so later searches, including the bracket search
                // from offset 0, start fresh on the remainder.
                strValueAndParameters = strValueAndParameters.Substring(nParamIndex + 1);
                nOffset = 0;
                nParamIndex = strValueAndParameters.IndexOf(ParametersSeparator, nOffset);
            }

            strValueAndParameters = strValueAndParameters.Trim();
            if (!string.IsNullOrEmpty(strValueAndParameters))
            {
                lstParameters.Add(strValueAndParameters);
            }

            // With no parameters the array is empty, never null, so callers iterate without
            // checks. An empty header value yields "" and no parameters.
            aParameters = new string[0];

            string strValue = "";
            if (lstParameters.Count > 0)
            {
                strValue = lstParameters[0];
                if (lstParameters.Count > 1)
                {
                    aParameters = new string[lstParameters.Count - 1];
                    lstParameters.CopyTo(1, aParameters, 0, lstParameters.Count - 1);
                }
            }

            return strValue;
        }

        /// <summary>
        /// The setter replaces only the value and rejoins the existing parameters with the
        /// separator. For example, setting "x" on "To: a;tag=1" gives "To: x;tag=1".
        /// </summary>
        public string Value
        {
            get
            {
                string[] aParameters;
                return GetValueAndParameters(out aParameters);
            }

            set
            {
                string[] aParameters;
                GetValueAndParameters(out aParameters);

                if (0 != aParameters.Length)
                    RawHeader = string.Format("{0}: {1}{2}{3}", Name.Trim(), value.Trim(), ParametersSeparator, string.Join(ParametersSeparator.ToString(), aParameters));
                else
                    RawHeader = string.Format("{0}: {1}", Name.Trim(), value.Trim());
            }
        }

        /// <summary>
        /// Returns everything after the first colon, so colons inside a URI or a host:port stay in
        /// the value. A line without a colon yields "".
        /// </summary>
        public string ValueAndParameters
        {
            get
            {
                var arr = RawHeader.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length > 1)
                {
                    return arr[1].Trim();
                }
                return "";
            }

            // Writes the text as given, without trimming, after the current name.
            set
            {
                RawHeader = string.Format("{0}: {1}", Name.Trim(), value);
            }
        }

        /// <summary>
        /// Returns the trimmed text before the first colon, or the whole line when there is no
        /// colon.
        /// </summary>
        public string Name
        {
            get
            {
                var arr = RawHeader.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length > 0)
                {
                    return arr[0].Trim();
                }

                return "";
            }
        }

        /// <summary>
        /// Drops "key=" parameters whose value is empty after trimming quotes and brackets; bare
        /// flags are left alone. It appends a separator so that even the last parameter is enclosed
        /// as ";param;", replaces that with a single separator, then trims the trailing one. For
        /// example, "To: a;tag=;x=1" becomes "To: a;x=1".
        /// </summary>
        public void RemoveEmptyParameters() // for example, "tag" or other empty parameter value
        {
            string[] aParameters;
            GetValueAndParameters(out aParameters);

            foreach (var strParameter in aParameters)
            {
                if (strParameter.IndexOf("=") > 0)
                {
                    string[] parameterValueAndKey = strParameter.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    string key = parameterValueAndKey[0].Trim();

                    if (parameterValueAndKey.Length < 2 || TrimValue(parameterValueAndKey[1]) == string.Empty)
                    {
                        RawHeader += ParametersSeparator;
                        RawHeader = RawHeader.Replace(ParametersSeparator + strParameter + ParametersSeparator, ParametersSeparator.ToString());
                        RawHeader = RawHeader.TrimEnd(ParametersSeparator);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a bare flag parameter when no exactly equal parameter exists. Otherwise, when
        /// unsetting, it removes the first parameter with that name, whether bare or "name=value",
        /// using the same append-replace-trim steps as RemoveEmptyParameters.
        /// </summary>
        public void SetParameter(string strName, bool bSet)
        {
            string[] aParameters;
            GetValueAndParameters(out aParameters);

            if (bSet)
            {
                if (!Array.Exists(aParameters, p => p == strName))
                {
                    RawHeader += string.Format("{0}{1}", ParametersSeparator, strName.Trim());
                }
            }
            else
            {
                foreach (var parameter in aParameters)
                {
                    // Spaces are removed before comparing, so "rport = 1" still matches "rport".
                    var strKey = parameter.Replace(" ", "").Trim();
                    if (strKey == strName || strKey.StartsWith(strName + "="))
                    {
                        RawHeader += ParametersSeparator;
                        RawHeader = RawHeader.Replace(ParametersSeparator + parameter + ParametersSeparator, ParametersSeparator.ToString());
                        RawHeader = RawHeader.TrimEnd(ParametersSeparator);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the value of the first "name=..." parameter with that name, or appends
        /// ";name=value" when none exists. A null value becomes empty, giving a "name=" parameter
        /// that RemoveEmptyParameters can later strip.
        /// </summary>
        public void SetParameter(string strName, string strValue)
        {
            if (null == strValue)
                strValue = "";

            string[] aParameters;
            GetValueAndParameters(out aParameters);

            foreach (var strParameter in aParameters)
            {
                if (strParameter.IndexOf("=") > 0)
                {
                    string[] aKeyValue = strParameter.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string strKey = aKeyValue[0].Trim();

                    if (strName == strKey)
                    {
                        RawHeader = RawHeader.Replace(strParameter, string.Format("{0}={1}", strName, strValue));
                        return;
                    }
                }
            }

            RawHeader += string.Format("{0}{1}={2}", ParametersSeparator, strName.Trim(), strValue.Trim());
        }

        /// <summary>
        /// Builds a name-to-value map. "key=value" maps to the trimmed value, "key=" maps to "",
        /// and a bare flag maps to null. A later duplicate key overwrites an earlier one, and keys
        /// compare case-sensitively.
        /// </summary>
        public Dictionary<string, string> GetParameters()
        {
            var result = new Dictionary<string, string>();

            string[] aParameters;
            GetValueAndParameters(out aParameters);

            foreach (var strParameter in aParameters)
            {
                if (strParameter.IndexOf("=") > 0)
                {
                    string[] aKeyValue = strParameter.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string strKey = aKeyValue[0].Trim();
                    string strValue = "";

                    if(aKeyValue.Length > 1)
                        strValue = aKeyValue[1].Trim();

                    result[strKey] = strValue;
                }
                else
                {
                    result[strParameter] = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true for bare flags and key=value parameters alike.
        /// </summary>
        public bool HasParameter(string strKey)
        {
            return GetParameters().ContainsKey(strKey);
        }

        /// <summary>
        /// Returns null both when the key is absent and when it is a bare flag. Otherwise it
        /// returns the value, with quotes and angle brackets also stripped when bTrimBrakets is
        /// true.
        /// </summary>
        public string GetParameterValue(string strKey, bool bTrimBrakets)
        {
            var dicParameters = GetParameters();
            if (!dicParameters.ContainsKey(strKey))
                return null;

            var strValue = dicParameters[strKey];

            if (null == strValue)
                return null;

            if(bTrimBrakets)
                return TrimValue(strValue);

            return strValue.Trim(new char[] { ' ' });
        }

        /// <summary>
        /// Strips spaces, single and double quotes and angle brackets from both ends only, so
        /// "\"&lt;abc&gt;\"" becomes "abc".
        /// </summary>
        public static string TrimValue(string strValue)
        {
            return strValue.Trim(new char[] { ' ', '\'', '"', '<', '>' });
        }

        /// <summary>
        /// When the stored name already has the requested form, the raw line is returned as stored.
        /// Otherwise the line is rebuilt with the other name form, falling back to the long name
        /// when no compact form exists.
        /// </summary>
        public string ToString(bool bUseCompactFormIfAvailable)
        {
            if (bUseCompactFormIfAvailable == IsNameInCompactForm)
                return RawHeader;

            if (bUseCompactFormIfAvailable && !string.IsNullOrEmpty(HeaderNameCompact))
                return string.Format("{0}: {1}", HeaderNameCompact.Trim(), ValueAndParameters);
            else
                return string.Format("{0}: {1}", HeaderName.Trim(), ValueAndParameters);
        }

        public override string ToString()
        {
            return ToString(false);
        }
    }
}
