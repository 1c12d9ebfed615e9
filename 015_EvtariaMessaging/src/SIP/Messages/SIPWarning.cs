/*
 * Parses a Warning header made of a code, a host and a quoted text, and writes it back in that
 * order with the text in double quotes.
 */
using System;

namespace Evtaria.Messaging.SIP.Messages
{
    /// <summary>
    /// http://tools.ietf.org/html/rfc3261#section-20.43
    /// </summary>
    public class SIPWarning : SIPHeaderFieldBase
    {
        public SIPWarning()
        {
        }

        public string HostName { get; set; }

        public int WarningCode { get; set; }

        public string WarningText { get; set; }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            // Splits into at most three space-separated parts, so spaces inside the text survive.
            // For example, "399 host \"Not here\"" gives code 399, host "host" and text "Not
            // here".
            var arrFields = headerField.Value.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            // An empty value throws, and so does a non-numeric code. A value with only a code
            // leaves the host and text unchanged.
            if (arrFields.Length < 1)
                throw new ArgumentException("Invalid SIP Warning Line");

            int nWarningCode = 0;

            if (!int.TryParse(arrFields[0], out nWarningCode))
                throw new ArgumentException("Invalid Warning Code");

            WarningCode = nWarningCode;

            if (arrFields.Length > 1)
                HostName = arrFields[1];

            if (arrFields.Length == 3)
                WarningText = arrFields[2].Trim(new char[] { ' ', '"', '\'' });
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            // Null host or text are written as empty, so code 399 alone yields "399  \"\"".
            headerField.Value = string.Format("{0} {1} \"{2}\"", WarningCode, HostName, WarningText);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} \"{2}\"", WarningCode, HostName, WarningText);
        }
    }
}
