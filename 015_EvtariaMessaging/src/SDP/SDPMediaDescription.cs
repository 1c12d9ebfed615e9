/*
 * Holds the fields of an SDP m= line (media type, port, optional port count, protocol and format
 * list) and converts them to and from text. Parse, ToString and Clone all handle the same five
 * fields, and Clone serves the SDPMedia copy constructor.
 */
using System;

namespace Evtaria.Messaging.SDP
{
    public class SDPMediaDescription
    {
        #region Public Fields

        public string MediaType { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// 0 means no port count, and ToString then omits the /n suffix.
        /// </summary>
        public int NumberOfPorts { get; set; }
        public string Proto { get; set; }

        /// <summary>
        /// Space-separated payload format tokens kept as a single string, which SDPMedia parses and
        /// extends.
        /// </summary>
        public string FMT { get; set; }

        #endregion 

        #region Public Constructors
        public SDPMediaDescription()
        {
            MediaType = "audio";
            NumberOfPorts = 0;
            Proto = "RTP/AVP";
            FMT = "";
        }

        public SDPMediaDescription(string strMediaType, string strProtocol, int nPort)
        {
            MediaType = strMediaType;
            NumberOfPorts = 0;
            Proto = strProtocol;
            Port = nPort;
            FMT = "";
        } 

        #endregion 

        #region Public Methods

        public override string ToString() {
            // Port 49170 with 2 ports writes m=audio 49170/2 RTP/AVP 0 8.
            if (NumberOfPorts > 0)
                return String.Format("m={0} {1}/{2} {3} {4}", MediaType, Port, NumberOfPorts, Proto, FMT);
            return String.Format("m={0} {1} {2} {3}", MediaType, Port, Proto, FMT);
        }

        #endregion 

        #region Public Static Methods

        public static SDPMediaDescription Parse(string strValue) {
            // The limit of 5 leaves the whole format list in parts[4], so m=audio 49170 RTP/AVP 0
            // 8 101 gives FMT "0 8 101". A line with no format has only four parts and is
            // rejected.
            var parts = strValue.Split(new char[] {'=', ' '}, 5, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] != "m" || parts.Length < 5) throw new ArgumentException(
                "Parameter not in SDP Media Description format");
            // The port may carry a /count suffix; 49170/2 gives port 49170 and 2 ports.
            var portParts = parts[2].Split(new char[] {'/'}, 2, StringSplitOptions.RemoveEmptyEntries);
            try {
                int nPort = Int32.Parse(portParts[0]);
                int nNumPorts = 0;
                if (portParts.Length > 1) nNumPorts = Int32.Parse(portParts[1]);
                return new SDPMediaDescription
                {
                    MediaType = parts[1],
                    Port = nPort,
                    NumberOfPorts = nNumPorts,
                    Proto = parts[3],
                    FMT = parts[4]
                };
            } catch (Exception ex) {
                // Number-format errors are rethrown as ArgumentException, with the original kept
                // as the inner exception.
                throw new ArgumentException(
                    "Parameter not in SDP Media Description format",
                    ex);
            }
        } 

        #endregion

        /// <summary>
        /// All fields are strings or ints, so the clone shares nothing mutable with its source.
        /// </summary>
        internal SDPMediaDescription  Clone() {
            return new SDPMediaDescription()
            {
                FMT = this.FMT,
                MediaType = this.MediaType,
                NumberOfPorts = this.NumberOfPorts,
                Port = this.Port,
                Proto = this.Proto
            };
        }
    }
}
