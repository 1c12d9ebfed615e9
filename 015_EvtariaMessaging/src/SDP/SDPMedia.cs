/*
 * Models one SDP media section: the m= line in MediaDescription, an optional c= line, and a=
 * attributes mapped onto typed properties. Parse detects the line-break style, reads m= and c=
 * lines itself, and passes all lines to SDPAttribute.ParseAttributesToObject for the attribute
 * properties. Per-line outcomes go into an SDPParsingResult tree instead of being thrown, except
 * when no m= line is parsed. ToString writes the m= line and then lets
 * SDPAttribute.AppendAttributesToString write the attributes. AddMediaFormat and GetMediaFormats
 * keep the format list in MediaDescription.FMT in step with RTPMaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.SDP
{
    public class SDPMedia
    {
        #region Public Fields

        /// <summary>
        /// Local port is saved  in MediaDescription
        /// </summary>
        public int LocalPort
        {
            // Has no storage of its own; changing MediaDescription.Port changes this value.
            get { return MediaDescription.Port; }
        }

        public int RemotePort { get; set; }
        /// <summary>
        /// Line separator used by ToString; Parse(string) sets it to the style found in the input.
        /// </summary>
        public string NewLine { get; set; }
        public SDPMediaDescription MediaDescription { get; set; }

        public SDPAttribute[] Attributes { get; set; }

        public SDPConnectionData ConnectionData { get; set; }
        public SDPConnectionData ConnectionDataRemote { get; set; }

        public SDPAttributeCrypto CryptoRemote { get; set; } 

        #endregion 

        #region Public Constructors

        public SDPMedia()
            : this(new SDPMediaDescription()) {
        }

        public SDPMedia(SDPMediaDescription mediaDescription) {
            NewLine = "\r\n";
            MediaDescription = mediaDescription;
            // New sections start in sendrecv state.
            MediaState = SDPMediaStates.SendReceive;
        }

        public SDPMedia(string strMediaType, string strProtocol, int nPort) {
            NewLine = "\r\n";
            MediaDescription = new SDPMediaDescription(strMediaType, strProtocol, nPort);
            MediaState = SDPMediaStates.SendReceive;
        }

        /// <summary>
        /// Copies the section: MediaDescription is cloned and the arrays are copied into new
        /// arrays. ConnectionData, ConnectionDataRemote, CryptoRemote and the array elements are
        /// shared with the source object.
        /// </summary>
        public SDPMedia(SDPMedia media) {
            this.ConnectionData = media.ConnectionData;
            this.NewLine = media.NewLine;
            this.MediaDescription = media.MediaDescription.Clone();
            this.Lang = media.Lang;
            this.SDPLang = media.SDPLang;
            this.Orient = media.Orient;
            this.MediaState = media.MediaState;
            if (media.RTPMaps != null) {
                this.RTPMaps = (new List<SDPAttributeRTPMap>(media.RTPMaps)).ToArray();
            }
            if (media.FMTPs != null) {
                this.FMTPs = (new List<SDPAttributeFMTP>(media.FMTPs)).ToArray();
            }
            if (media.Attributes != null) {
                this.Attributes = (new List<SDPAttribute>(media.Attributes)).ToArray();
            }
            if (media.Cryptos != null) {
                this.Cryptos = (new List<SDPAttributeCrypto>(media.Cryptos)).ToArray();
            }

            this.ConnectionDataRemote = media.ConnectionDataRemote;
            this.RemotePort = media.RemotePort;
            this.CryptoRemote = media.CryptoRemote; 
        }

        #endregion 

        #region Public Properties

        /// <summary>
        /// Single state behind the four direction flags below, so at most one flag reads true at a
        /// time.
        /// </summary>
        public SDPMediaStates MediaState { get; set; }

        [SDPAttribute("rtpmap")]
        public SDPAttributeRTPMap[] RTPMaps { get; set; }

        [SDPAttribute("fmtp")]
        public SDPAttributeFMTP[] FMTPs { get; set; }

        [SDPAttribute("crypto")]
        public SDPAttributeCrypto[] Cryptos { get; set; }

        /// <summary>
        /// The setter ignores the assigned value, so any assignment, even false, switches
        /// MediaState to receive-only. The three flags below behave the same way.
        /// </summary>
        [SDPAttribute("recvonly")]
        public bool RecvOnly {
            get {
                return (MediaState == SDPMediaStates.ReceiveOnly);
            }
            set {
                MediaState = SDPMediaStates.ReceiveOnly;
            }
        }

        [SDPAttribute("sendrecv")]
        public bool SendRecv {
            get {
                return (MediaState == SDPMediaStates.SendReceive);
            }
            set {
                MediaState = SDPMediaStates.SendReceive;
            }
        }
        [SDPAttribute("sendonly")]
        public bool SendOnly {
            get {
                return (MediaState == SDPMediaStates.SendOnly);
            }
            set {
                MediaState = SDPMediaStates.SendOnly;
            }
        }

        [SDPAttribute("inactive")]
        public bool Inactive {
            get {
                return (MediaState == SDPMediaStates.Inactive);
            }
            set {
                MediaState = SDPMediaStates.Inactive;
            }
        }

        [SDPAttribute("orient")]
        public string Orient { get; set; }

        [SDPAttribute("sdplang")]
        public string SDPLang { get; set; }

        [SDPAttribute("lang")]
        public string Lang { get; set; }

        #endregion 

        #region Public Methods

        public void AddMediaFormatsByRTPMaps() {
            if (RTPMaps != null)
                foreach (var rtpMap in RTPMaps) {
                    AddMediaFormat(rtpMap.PayloadType);
                }
        }

        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append(MediaDescription.ToString());
            sb.Append(NewLine);
            SDPAttribute.AppendAttributesToString(this, sb, NewLine);
            return sb.ToString();
        }

        public SDPAttributeRTPMap FindRTPMap(int nFormatType) {
            if (RTPMaps != null)
                foreach (var rtpMap in RTPMaps) {
                    if (rtpMap.PayloadType == nFormatType) return rtpMap;
                }
            return null;
        }

        public SDPAttributeFMTP FindFMTP(int nFormatType) {
            if (FMTPs != null)
                foreach (var fmtp in FMTPs) {
                    if (fmtp.Format == nFormatType) return fmtp;
                }
            return null;
        }

        /// <summary>
        /// Has a side effect: payload types from RTPMaps that are missing from FMT are appended to
        /// it before the list is read.
        /// </summary>
        public int[] GetMediaFormats() {
            AddMediaFormatsByRTPMaps();
            return GetFMTMediaFormats();
        }
        
        /// <summary>
        /// Non-numeric tokens are skipped, so FMT "0 8 x" gives [0, 8].
        /// </summary>
        private int[] GetFMTMediaFormats() {
            var strFMTs = MediaDescription.FMT.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var al = new List<int>();
            foreach (string strFMT in strFMTs) {
                int nFMT;
                if (Int32.TryParse(strFMT, out nFMT)) al.Add(nFMT);
            }
            return al.ToArray();
        }

        /// <summary>
        /// Cryptos, the other attributes and the media state are left as they are.
        /// </summary>
        public void ClearMediaFormats() {
            MediaDescription.FMT = "";
            RTPMaps = new SDPAttributeRTPMap[]{};
            FMTPs = new SDPAttributeFMTP[]{};
        }

        /// <summary>
        /// Duplicates are ignored: adding 101 to FMT "0 8" gives "0 8 101", and adding 8 again
        /// leaves it unchanged.
        /// </summary>
        public void AddMediaFormat(int nFormat) {
            var al = new List<int>(GetFMTMediaFormats());
            if (!al.Contains(nFormat)) {
                if (String.IsNullOrEmpty(MediaDescription.FMT)) MediaDescription.FMT = nFormat.ToString();
                else
                    MediaDescription.FMT += " " + nFormat.ToString();
            }
        }

        #endregion 

        #region Public Static Methods

        public static SDPMedia Parse(string strValue) {
            // "\r\n" is tried first because testing "\n" first would match inside CRLF input and
            // leave '\r' at the end of each line.
            var strNewLines = new[] { "\r\n", "\n", "\r" };
            var newLine = "\r\n";
            foreach (string nl in strNewLines) {
                if (strValue.IndexOf(nl) >= 0) {
                    newLine = nl;
                    break;
                }
            }
            // RemoveEmptyEntries drops blank lines, which would otherwise reach Substring(0, 1) in
            // the line loop.
            var valueLines = strValue.Split(new[] { newLine }, StringSplitOptions.RemoveEmptyEntries);
            var media = new SDPMedia() {NewLine = newLine};
            media.Parse(valueLines);
            return media;
        }

        public SDPParsingResult<SDPMedia> Parse(string[] astrValueLines) {
            var parsingResults = new List<SDPParsingResult>();

            // Reset so that a missing or failed m= line is caught by the check after the loop. If
            // several m= lines appear, the last one parsed wins.
            MediaDescription = null;
            foreach (string strValueLine in astrValueLines) {
                Type parsingResultType = typeof(Object);
                try {
                    if (strValueLine.StartsWith("m=")) {
                        parsingResultType = typeof(SDPMediaDescription);
                        MediaDescription = SDPMediaDescription.Parse(strValueLine);
                    }
                    if (strValueLine.StartsWith("c=")) {
                        parsingResultType = typeof(SDPConnectionData);
                        ConnectionData = SDPConnectionData.Parse(strValueLine);
                    }

                    // The result is named by the line's first character (m, c, a and so on); lines
                    // other than m= and c= are recorded with type Object.
                    parsingResults.Add(new SDPParsingResult(strValueLine.Substring(0, 1), parsingResultType));
                    
                } catch (Exception ex) {
                    // Errors in m= or c= lines are recorded rather than rethrown, so the remaining
                    // lines are still parsed.
                    parsingResults.Add(new SDPParsingResult(strValueLine.Substring(0, 1), parsingResultType, ex));
                }
            }
            // Every line is passed to attribute parsing, including the m= and c= lines handled
            // above.
            var attributeParsinRestults = SDPAttribute.ParseAttributesToObject(this, astrValueLines);
            parsingResults.AddRange(attributeParsinRestults);

            if (MediaDescription == null) throw new ArgumentException(
                    "Parameter is not in valid SDP media format");

            return new SDPParsingResult<SDPMedia>("media",this) { ChildrenParsingResults = parsingResults };
        }

        /// <summary>
        /// Builds a new array, so code holding the old array does not see the addition. The payload
        /// type is not added to FMT here; GetMediaFormats adds it later.
        /// </summary>
        public void AddRTPMap(SDPAttributeRTPMap rtpMap)
        {
            var fmtpsNew = new List<SDPAttributeRTPMap>();
            if (RTPMaps != null) fmtpsNew.AddRange(RTPMaps);
            fmtpsNew.Add(rtpMap);
            RTPMaps = fmtpsNew.ToArray();
        }

        internal void AddFMTP(SDPAttributeFMTP fmtp) {
            var fmtpsNew = new List<SDPAttributeFMTP>();
            if (FMTPs != null) fmtpsNew.AddRange(FMTPs);
            fmtpsNew.Add(fmtp); 
            FMTPs = fmtpsNew.ToArray();
        }
        #endregion 

    }
}
