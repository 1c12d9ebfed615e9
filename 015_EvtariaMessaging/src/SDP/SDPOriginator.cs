/*
 * Holds an SDP origin line (o=) and converts it to and from text. Session ID and version are
 * stored both as the printed text and as numbers that IncreaseSessVersion uses, and the string
 * setters keep the two in step. The default constructor seeds both values from
 * DateTimeHelper.NtpCurrent.
 */
using System;
using Evtaria.Common.Helper;

namespace Evtaria.Messaging.SDP
{
    public class SDPOriginator
    {
        #region Private Fields

        /// <summary>
        /// Numeric copies of the session strings, kept in step by the setters and by
        /// IncreaseSessVersion.
        /// </summary>
        private ulong m_nSessID;
        private ulong m_nSessVersion;
        private string m_strSessID;
        private string m_strSessVersion;

        #endregion 

        #region Public Fields

        public string Username { get; set; }
        public string NetType { get; set; }
        public string AddrType { get; set; }
        public string UnicastAddress { get; set; }
        public string SessID
        {
            get { return m_strSessID; }
            set
            {
                m_strSessID = value;
                // The string is kept even when it is not a number; in that case TryParse leaves
                // the numeric copy at 0.
                UInt64.TryParse(value, out m_nSessID);
            }
        }
        public string SessVersion
        {
            get { return m_strSessVersion; }
            set
            {
                m_strSessVersion = value;
                // A version of "abc" still prints as abc, but IncreaseSessVersion then turns it
                // into 1.
                UInt64.TryParse(value, out m_nSessVersion);
            }
        }

        #endregion 

        #region Public Constructors

        public SDPOriginator()
        {
            Username = "-";
            NetType = "IN";
            AddrType = "IP4";
            m_nSessID = DateTimeHelper.NtpCurrent;
            // The version starts equal to the session ID.
            m_nSessVersion = m_nSessID;
            m_strSessID = m_nSessID.ToString();
            m_strSessVersion = m_nSessVersion.ToString();
        }

        public SDPOriginator(string strAddress): this()
        {
            UnicastAddress = strAddress;
        }

        #endregion 

        #region Public Methods

        public override string ToString()
        {
            return String.Format("o={0} {1} {2} {3} {4} {5}",Username,SessID, SessVersion, NetType, AddrType, UnicastAddress);
        } 
        #endregion 

        #region Public Static Methods

        public static SDPOriginator Parse(string strValue) {
            // The limit of 7 leaves everything after the address type in UnicastAddress.
            string[] parts = strValue.Split(new char[] {'=', ' '}, 7, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] != "o" || parts.Length < 7) throw new ArgumentException("Parameter not in SDP Originator format");

            // Assigning through the setters also fills in the numeric copies.
            return new SDPOriginator
            {
                Username = parts[1],
                SessID = parts[2],
                SessVersion = parts[3],
                NetType = parts[4],
                AddrType = parts[5],
                UnicastAddress = parts[6]
            };
        }

        /// <summary>
        /// Updates the number and the string together without going through the setter, so "5"
        /// becomes "6".
        /// </summary>
        public void IncreaseSessVersion() {
            m_nSessVersion++;
            m_strSessVersion = m_nSessVersion.ToString();
        }
        #endregion 

    }
}
