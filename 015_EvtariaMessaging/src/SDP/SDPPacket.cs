using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.SDP {
    /// <summary>
    /// Holds one session description. ToString writes the session-level lines, then the timing
    /// lines, the session attributes and each media block; Parse fills the same object back from
    /// lines.
    /// </summary>
    public class SDPPacket {
        /// <summary>
        /// Line separator used for every line written, and passed down to each media block so the
        /// whole text uses one separator.
        /// </summary>
        public string NewLine { get; set; }
        public string Version { get; set; }
        public SDPOriginator Origin { get; set; }
        public string SessionName { get; set; }
        public string SessionDescription { get; set; }
        public string Uri { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public SDPConnectionData ConnectionData { get; set; }
        /// <summary>
        /// Never null after construction. Each constructor seeds one t=0 0 entry, which Parse
        /// clears before reading.
        /// </summary>
        public List<SDPTime> Times { get; private set; }
        /// <summary>
        /// May be null; attribute lines read by Parse are applied to the tagged properties of this
        /// object rather than kept here.
        /// </summary>
        public SDPAttribute[] Attributes { get; set; }
        public List<SDPMedia> Medias { get; private set; }

        public SDPPacket()
            : this(new SDPOriginator(), new SDPConnectionData(), "") {

        }

        /// <summary>
        /// Version is always "0" and one unbounded time entry (start 0, stop 0) is added, so a
        /// packet built here already has the required v= and t= lines.
        /// </summary>
        public SDPPacket(SDPOriginator origin, SDPConnectionData connection, string strSessionName) {
            Origin = origin;
            Version = "0";
            Times = new List<SDPTime>() { new SDPTime(0, 0) };   //<TimeZero, StopTime>
            Medias = new List<SDPMedia>();

            ConnectionData = connection;
            SessionName = strSessionName;
            NewLine = "\r\n";
        }

        /// <summary>
        /// The one address given is used for both the origin and the connection lines.
        /// </summary>
        public SDPPacket(string strAddress, string strSessionName) {
            Origin = new SDPOriginator(strAddress);
            Version = "0";
            Times = new List<SDPTime>() { new SDPTime(0, 0) };  //<TimeZero, StopTime>
            Medias = new List<SDPMedia>();

            ConnectionData = new SDPConnectionData(strAddress);
            SessionName = strSessionName;
            NewLine = "\r\n";
        }

        /// <summary>
        /// Applies one direction state to every media block already added; media added later keep
        /// their own state.
        /// </summary>
        public void SetMediaState(SDPMediaStates state) {
            foreach(SDPMedia media in Medias) {
                media.MediaState = state;
            }

            // The session version in the origin line must rise on every change so the peer treats
            // this as a new offer and not a repeat.
            Origin.IncreaseSessVersion();   //Always increase Version when state changed
        }

        #region Media Group

        /// <summary>
        /// This markey-line specifies that the description is actually composed of
        /// the information in the enclosed session followed by the information as 
        /// modified by the <media> line, etc., until a <cat> end-markey is seen. 
        /// The end-marker acts as a delta marker between descriptions.
        /// </summary>
        [SDPAttributeAttribute("cat")]
        public string Cat { get; set; }

        /// <summary>
        /// This markey-line specifies a comma-separated list of keywords or phrases 
        /// that describe the content. They might be used by clients for display.
        /// </summary>
        [SDPAttributeAttribute("keywds")]
        public string Keywds { get; set; }

        /// <summary>
        /// This markey-line gives the name of the tool used to create the session 
        /// description.
        /// </summary>
        [SDPAttributeAttribute("tool")]
        public string Tool { get; set; }

        #endregion


        #region Flow Control

        [SDPAttributeAttribute("recvonly")]
        public bool RecvOnly { get; set; }

        [SDPAttributeAttribute("sendrecv")]
        public bool SendRecv { get; set; }

        [SDPAttributeAttribute("sendonly")]
        public bool SendOnly { get; set; }

        [SDPAttributeAttribute("inactive")]
        public bool Inactive { get; set; }

        #endregion

        #region Additional Informationen

        /// <summary>
        /// This attribute, in combination with the <tool> attribute specifies how 
        /// category and program names should be interpreted. For the category, this 
        /// specifies the category table used; for the tool, this is the version of 
        /// the tool.
        /// </summary>
        [SDPAttributeAttribute("type")]
        public string Type { get; set; }

        /// <summary>
        /// This attribute specifies the content-type of the description. Most 
        /// commonly, this is used to indicate the charset of the description. This 
        /// helps receiving tools to know what the description sounds like or how to 
        /// print it.
        /// </summary>
        [SDPAttributeAttribute("charset")]
        public string Charset { get; set; }

        /// <summary>
        /// This attribute identifies the language used in the session description and 
        /// applies to the session description and any following media descriptions 
        /// or until the next sdplang attribute.
        /// </summary>
        [SDPAttributeAttribute("sdplang")]
        public string SDPLang { get; set; }

        /// <summary>
        /// This attribute identifies the default language used in the session and 
        /// media descriptions or until the next lang attribute.
        /// </summary>
        [SDPAttributeAttribute("lang")]
        public string Lang { get; set; }

        #endregion


        #region Helper private Functions

        /// <summary>
        /// Skips null or empty values, so optional lines such as i=, u=, e= and p= are left out
        /// instead of written with nothing after the equals sign.
        /// </summary>
        private void AppendIfValid(StringBuilder strResult, string strItemKey, string strItemValue) {
            if(string.IsNullOrEmpty(strItemValue) == false) {
                strResult.AppendFormat("{0}={1}", strItemKey, strItemValue);
                strResult.Append(NewLine);
            }
        }

        /// <summary>
        /// A null object writes nothing; a non-null object is expected to give its whole line, key
        /// included, from ToString.
        /// </summary>
        private void AppendIfValid(StringBuilder strResult, object objItem) {
            if(objItem != null) {
                strResult.Append(objItem.ToString());
                strResult.Append(NewLine);
            }
        }

        #endregion


        #region ToString Result

        /// <summary>
        /// The line order below is the order the format requires. Moving a line, for example
        /// placing attributes before t=, would give text that strict parsers reject.
        /// </summary>
        public override string ToString() {
            StringBuilder strResult = new StringBuilder();

            AppendIfValid(strResult, "v", Version);                 // v=
            AppendIfValid(strResult, Origin);                       // o=
            AppendIfValid(strResult, "s", SessionName);             // s=
            AppendIfValid(strResult, "i", SessionDescription);      // i=
            AppendIfValid(strResult, "u", Uri);                     // u=
            AppendIfValid(strResult, "e", Email);                   // e=
            AppendIfValid(strResult, "p", PhoneNumber);             // p=
            AppendIfValid(strResult, ConnectionData);               // c=

            foreach(SDPTime time in Times) {
                AppendIfValid(strResult, time);                     // t=
            }

            // Writes the session-level attribute lines taken from the tagged properties of this
            // packet, placed after the timing lines and before any m= line.
            SDPAttribute.AppendAttributesToString(this, strResult, NewLine);

            // Each media block takes this packet's separator and rebuilds its format list from its
            // codec maps before being written, so formats added as maps show up on the m= line.
            foreach(SDPMedia media in Medias) {
                media.NewLine = NewLine;
                media.AddMediaFormatsByRTPMaps();
                strResult.Append(media.ToString());
            }

            return strResult.ToString();
        }

        #endregion


        #region Parse

        /// <summary>
        /// Takes everything after the first two characters, so strName must be exactly one
        /// character for the value to start in the right place.
        /// </summary>
        private bool GetParameterValue(string strLine, string strName, ref string strValue) {
            if(strLine.StartsWith(strName + "=")) {
                strValue = strLine.Substring(2);
                return true;
            } else {
                return false;
            }
        }

        public SDPParsingResult<SDPPacket> Parse(string[] astrValueLines) {
            List<SDPParsingResult> parsingResults = new List<SDPParsingResult>();

            try {
                Times.Clear();
                Medias.Clear();

                //Structure of a SDP-Packet:
                // < session-description>
                //   v = <protocol - version>
                //   o = <username>  <sess - id>  <sess - version>  <nettype>  <addrtype>  <unicast - address>
                //   s = <session - name>
                //   i = < session - description> <optional>
                //   u = <uri> <optional>
                //   e = <email - address> <optional>
                //   p = <phone - number> <optional>
                //   c = <nettype>  <addrtype>  <connection - address> <optional>
                //   b = <bwtype>  :  <bandwidth> <optional>
                //   < time - description>
                //     t = <start - time>  <stop - time>
                //     r = <repeat - interval>  <active - duration>  <offsets - from - start - time>
                //     < zero - or - more - repeat - times>
                //   < repeat - description> <optional>
                //   z = <adjustment - time>  <offset>  <adjustment - time>  <offset> <optional>
                //   k = <method> <optional>
                //   k = <method>  :  <encryption - key> <optional>
                //   a = <attribute> <optional>
                //   a = <attribute>  :  <value> <optional>
                //   < media - description> <optional>               <- this part should use SDPMedia.Parse()
                //     m = <media>  <port>  <transport>  <fmt - list>
                //     i = <media - title> <optional>
                //     c = <nettype>  <addrtype>  <connection - address> <optional>
                //     b = <bwtype>  :  <bandwidth> <optional>
                //     k = <method> <optional>
                //     k = <method>  :  <encryption - key> <optional>
                //     a = <attribute> <optional>
                //     a = <attribute>  :  <value> <optional>

                List<string> attributeLines = new List<string>();
                // Once the first m= line is seen, every following line, including a=, belongs to a
                // media block and is no longer read at session level.
                List<string> mediaLines = new List<string>();
                bool isMedia = false;

                foreach(string line in astrValueLines) {
                    string strLeftPart = line;
                    Type parserType = typeof(string);
                    try {
                        // Lines shorter than two characters throw here; the catch below records the
                        // error against this line, and the loop continues.
                        strLeftPart = line.Substring(0, 2);
                        if(isMedia == false)  //No Media? So its a Parameter (*=*) or Attribute (a=*:**)
                {
                            // Also read before the switch for m= lines, so it must stay in the
                            // block where a two character prefix is already known to exist.
                            string strValue = line.Substring(2);
                            switch(strLeftPart) {
                                case "v=":
                                    Version = strValue;
                                    break;

                                case "s=":
                                    SessionName = strValue;
                                    break;

                                case "i=":
                                    SessionDescription = strValue;
                                    break;

                                case "u=":
                                    Uri = strValue;
                                    break;

                                case "e=":
                                    Email = strValue;
                                    break;

                                case "p=":
                                    PhoneNumber = strValue;
                                    break;

                                // Attribute lines are gathered and applied only after all lines
                                // are read, so the order rules in the tagged properties are
                                // applied over the whole set.
                                case "a=":
                                    attributeLines.Add(line);
                                    break;

                                case "t=":
                                    // A t= line may appear more than once; each adds a new entry
                                    // in the list emptied at the start of Parse.
                                    Times.Add(SDPTime.Parse(line));
                                    parserType = typeof(SDPTime);
                                    break;

                                case "c=":
                                    ConnectionData = SDPConnectionData.Parse(line);
                                    parserType = typeof(SDPConnectionData);
                                    break;

                                case "o=":
                                    Origin = SDPOriginator.Parse(line);
                                    parserType = typeof(SDPOriginator);
                                    break;

                                case "m=":
                                    isMedia = true;
                                    break;

                                // Lines with an unknown key, such as b=, z=, k= and r=, are
                                // skipped with no child result.
                                default:
                                    continue;
                            }
                        }

                        if(isMedia == true) {
                            // A new m= line ends the block gathered so far; that block is parsed
                            // before the new m= line starts the next one.
                            if(mediaLines.Count > 0 && strLeftPart == "m=") {
                                SDPMedia media = new SDPMedia();
                                // Media blocks start with the session connection data, so a block
                                // without its own c= line uses the session address.
                                media.ConnectionData = ConnectionData;
                                var parsingResult = media.Parse(mediaLines.ToArray());
                                parsingResults.Add(parsingResult);

                                Medias.Add(media);
                                mediaLines.Clear();
                            }
                            mediaLines.Add(line);
                        } else {
                            parsingResults.Add(new SDPParsingResult(strLeftPart, parserType, null));
                        }
                    }
                    catch(Exception exc) {
                        parsingResults.Add(new SDPParsingResult(strLeftPart, parserType, exc));
                    }
                }
                //Handle last entry of Media. Have to do it here again because its not looped by the foreach
                if(mediaLines.Count > 0) {
                    SDPMedia media = new SDPMedia();
                    media.ConnectionData = ConnectionData;
                    var parsingResult = media.Parse(mediaLines.ToArray());
                    parsingResults.Add(parsingResult);
                    Medias.Add(media);
                }

                // Session attributes are applied after the media are built; errors come back as
                // child results and are not thrown.
                var attributeParsingResult = SDPAttribute.ParseAttributesToObject(this, attributeLines.ToArray());
                parsingResults.AddRange(attributeParsingResult);

                return new SDPParsingResult<SDPPacket>("sdp", this) {
                    ChildrenParsingResults = parsingResults,
                };
            }
            catch(Exception exc) {
                return new SDPParsingResult<SDPPacket>("sdp", exc) {
                    ChildrenParsingResults = parsingResults,
                };
            }
        }

        /// <summary>
        /// Parses a MIME Body Value to a SDP object
        /// </summary>
        /// <param name="strValue">Message Body to be parsed as string</param>
        /// <returns>MimeBody Object</returns>
        public static SDPParsingResult<SDPPacket> Parse(string strValue) {
            // Uses the first of CRLF, LF or CR found, checked in that order so CRLF input is not
            // split on LF alone. Text with no line break at all uses CRLF.
            string strNewLine = "\r\n";
            foreach(string bin in new string[] { "\r\n", "\n", "\r" }) {
                if(strValue.IndexOf(bin) >= 0) {
                    strNewLine = bin;
                    break;
                }
            }

            // Empty lines are removed, so blank lines in the input give no child results.
            string[] astrValueLines = strValue.Split(new string[] { strNewLine }, StringSplitOptions.RemoveEmptyEntries);
            return new SDPPacket() { NewLine = strNewLine }.Parse(astrValueLines);
        }

        #endregion
    }
}
