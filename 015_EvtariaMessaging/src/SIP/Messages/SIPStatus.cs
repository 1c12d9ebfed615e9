using System;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Messaging.SIP.Constants;
namespace Evtaria.Messaging.SIP.Messages
{
    /// <summary>
    /// Status code, text and protocol version of a SIP response status line.
    /// </summary>
    public class SIPStatus
    {
         #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SIPStatus"/> class from the specified information.
        /// </summary>
        /// <param name="nStatusCode">The SIP Status code</param>
        /// <param name="strStatusText">The status text to use</param>
        public SIPStatus(int nStatusCode, string strStatusText)
        {
            StatusCode = nStatusCode;
            StatusText = strStatusText;
            SipVersion = "SIP/2.0";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SIPStatus"/> class from the specified information.
        /// </summary>
        /// <param name="statusCode">A SipStatusCodes instance on which this object should be based on</param>
        /// <param name="strStatusText">The status text to use</param>
        public SIPStatus(SIPStatusCodes statusCode, string strStatusText)
        {
            StatusCode = (int) statusCode;
            StatusText = strStatusText;
            SipVersion = "SIP/2.0";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the version of the SIP Protocol .
        /// </summary>
        /// <value>The version of the SIP Protocol.</value>
        public string SipVersion
        {
            get { return m_strSipVersion; }
            set { m_strSipVersion = value; }
        }
        private string m_strSipVersion;

        /// <summary>
        /// Gets or sets status code.
        /// </summary>
        /// <value>The status code.</value>
        public int StatusCode
        {
            get { return m_nStatusCode; }
            set { m_nStatusCode = value; }
        }
        private int m_nStatusCode;

        /// <summary>
        /// Gets the status code as enum value.
        /// </summary>
        /// <value>The status code.</value>
        public SIPStatusCodes SIPStatusCode
        {
            // Codes not in SIPStatusCodes map to the fallback value 0 rather than throwing.
            get { return (SIPStatusCodes) EnumHelper.ParseToEnum(typeof (SIPStatusCodes), m_nStatusCode.ToString(), 0); }
        }

        /// <summary>
        /// Gets or sets status text.
        /// </summary>
        /// <value>The status text.</value>
        public string StatusText
        {
            get { return m_strStatusText; }
            set { m_strStatusText = value; }
        }
        private string m_strStatusText;

        #endregion

        #region Overrides

        /// <summary>
        /// Should return a string that can be used in a SIP Header
        /// </summary>
        /// <returns>A SIP-Header Compatibale string</returns>
        public override string ToString()
        {
            // Version is left out here; it is written separately as the first token of the status
            // line.
            return String.Format("{0} {1}", m_nStatusCode, m_strStatusText);
        }


        #endregion


        #region	Parsing

        /// <summary>
        /// Parses a SipStatus from a SIP compatiable string
        /// </summary>
        /// <param name="strStatusLine">The SipStatus string to parse</param>
        /// <returns>The new SipStatus instance. Throws an ArgumentException if data is invalid</returns>
        public static SIPStatus Parse(string strStatusLine)
        {
            // Throws ArgumentException for any malformed line; callers catch it. A null line
            // throws NullReferenceException instead.
            if (!strStatusLine.StartsWith("SIP", StringComparison.CurrentCultureIgnoreCase))
                throw new ArgumentException("Invalid SIP Status Line");

            string strSipVersion = "SIP/2.0";
            int nStatusCode = 0;
            string strStatusText = "";
            // At most three parts, so spaces inside the reason phrase are kept. Example: "SIP/2.0
            // 486 Busy Here" gives "SIP/2.0", 486 and "Busy Here".
            string[] strLineParts = strStatusLine.Split(new char[] {' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            if (strLineParts.Length < 2)
                throw new ArgumentException("Invalid SIP Status Line");


            // Version is taken as written rather than checked against SIP/2.0.
            strSipVersion = strLineParts[0];
            if (!int.TryParse(strLineParts[1], out nStatusCode))
                throw new ArgumentException("Invalid Status Line");

            //StatusText is optional
            if (strLineParts.Length == 3)
                strStatusText = strLineParts[2];

            return new SIPStatus(nStatusCode, strStatusText)
                       {
                           SipVersion = strSipVersion
                       };
        }

        #endregion
   
    }
}
