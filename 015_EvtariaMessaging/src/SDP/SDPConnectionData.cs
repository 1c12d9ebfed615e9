/*
 * Holds an SDP connection line (c=) and converts it to and from text. Both constructors default to
 * IN/IP4 with no TTL and one address. Parse instead returns 0 for a missing address count, which
 * ToString renders the same way as 1.
 */
using System;
using System.Text;

namespace Evtaria.Messaging.SDP
{
    public class SDPConnectionData
    {
        #region Public Fields

        public string NetType { get; set; }
        public string AddrType { get; set; }
        public string ConnectionAddress { get; set; }
        public int TTL { get; set; }
        public int NumberOfAddresses { get; set; }
        #endregion 

        #region Public Constructors

        public SDPConnectionData()
        {
            NetType = "IN";
            AddrType = "IP4";
            TTL = 0;
            NumberOfAddresses = 1;
        }

        public SDPConnectionData(string strAddress) {
            NetType = "IN";
            AddrType = "IP4";
            TTL = 0;
            NumberOfAddresses = 1;
            ConnectionAddress = strAddress;
        }
        #endregion 

        #region Public Methods

        public override string ToString() {
            var sb = new StringBuilder();

            sb.AppendFormat("c={0} {1} {2}", NetType, AddrType, ConnectionAddress);

            // The TTL suffix appears only when positive and the count suffix only when above 1, as
            // in c=IN IP4 <addr>/127/3.
            if (TTL > 0) sb.AppendFormat("/{0}", TTL);
            if (NumberOfAddresses > 1) sb.AppendFormat("/{0}", NumberOfAddresses);
            return sb.ToString();
        }
        #endregion 

        #region Public Static Methods

        public static SDPConnectionData Parse(string strValue) {
            // The limit of 4 keeps the whole address, with its '/' suffixes, together in parts[3].
            var parts = strValue.Split(new char[] {'=', ' '}, 4, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] != "c" || parts.Length < 4) throw new ArgumentException(
                "Parameter not in SDP Connection Data format");
            var conParts = parts[3].Split(new char[] {'/'}, 3, StringSplitOptions.RemoveEmptyEntries);
            try {
                int ttl = 0;
                int numberOfAddresses = 0;
                // Three slash parts mean address/TTL/count, so <addr>/127/3 gives TTL 127 and
                // count 3. With two parts, IP6 reads the second as the address count with no TTL,
                // while any other address type reads it as the TTL.
                if (conParts.Length > 2) {
                    ttl = Int32.Parse(conParts[1]);
                    numberOfAddresses = Int32.Parse(conParts[2]);
                } else if (conParts.Length > 1)
                    if (parts[2] == "IP6") numberOfAddresses = Int32.Parse(conParts[1]);
                    else ttl = Int32.Parse(conParts[1]);
                return new SDPConnectionData
                {
                    NetType = parts[1],
                    AddrType = parts[2],
                    ConnectionAddress = conParts[0],
                    TTL = ttl,
                    NumberOfAddresses = numberOfAddresses
                };
            } catch (Exception ex) {
                // Number-format errors are rethrown as ArgumentException, with the original kept
                // as the inner exception.
                throw new ArgumentException(
                    "Parameter not in SDP Connection Data format",
                    ex);
            }
        } 
        #endregion 

    }
}
