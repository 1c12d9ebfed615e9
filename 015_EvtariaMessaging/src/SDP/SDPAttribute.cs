/*
 * Models single SDP "a=" lines: a marker attribute that ties a property to an attribute name and a
 * processing order, a generic name/value attribute, and typed forms for rtpmap and fmtp lines.
 * Each attribute class reads one line with Parse and writes it back with ToString. Parse splits on
 * the line's separators with a piece limit, so the trailing value keeps its inner spaces. A line
 * whose leading token does not match is rejected with ArgumentException, and the rtpmap and fmtp
 * parsers wrap number-conversion failures as the inner exception. SDPAttributeRTPMap also carries
 * marked properties and passes itself to SDPAttribute.AppendAttributesToString when it is written
 * out.
 */
using System;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.SDP {
    /// <summary>
    /// Encapsulates a SDP Attribute, parses it and creates a Value-String of it.
    /// It also can identifies it inside the Objects using the SDPAttribute-Attribute
    /// </summary>
    public class SDPAttributeAttribute : Attribute {
        /// <summary>
        /// The order in which the Attribute-Lines should be processed.
        /// I.e. the rtpmap-Attribute must be set before ptime, etc.
        /// </summary>
        public uint Order { get; set; }

        /// <summary>
        /// The Name of the Attribute.
        /// It not set, the name of the variable is used
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A name given without an order gets int.MaxValue, the largest int, stored in the uint
        /// Order. Any explicit order is therefore a smaller number.
        /// </summary>
        public SDPAttributeAttribute(string strName) : this(strName, int.MaxValue) {
        }


        public SDPAttributeAttribute(string strName, uint nOrder) {
            Name = strName;
            Order = nOrder;
        }

        public SDPAttributeAttribute(uint nOrder) : this(null, nOrder) {
        }

        /// <summary>
        /// Chains through this(null) to the two-argument constructor, so Name ends up null and
        /// Order ends up int.MaxValue.
        /// </summary>
        public SDPAttributeAttribute() : this(null) {
        }
    }

    /// <summary>
    /// Handles simple Attribute-Types which never changes after parsing (i.e: a=sendrecv)
    /// </summary>
    public class SDPAttributeSimple : SDPAttribute {
        /// <summary>
        /// The simple value
        /// </summary>
        public string Value { get; set; }


        public SDPAttributeSimple() {
        }

        /// <summary>
        /// A null value is stored as an empty string, so ToString writes the bare flag form such as
        /// a=sendrecv with no colon after it.
        /// </summary>
        public SDPAttributeSimple(string strName, string strValue) : base(strName) {
            if(strValue == null) {
                strValue = "";
            }
            Name = strName;
            Value = strValue;
        }

        /// <summary>
        /// A null or empty Value gives the flag form; otherwise name and value are joined by a
        /// colon, e.g. Name tool and Value x give a=tool:x. No line break is appended.
        /// </summary>
        public override string ToString() {
            if(string.IsNullOrEmpty(Value)) {
                return string.Format("a={0}", Name);
            }
            return string.Format("a={0}:{1}", Name, Value);
        }

        /// <summary>
        /// Checks the line against an expected name instead of reading the name from the line.
        /// Splitting on colon or space into at most two pieces keeps everything after the first
        /// separator as the value: a=ptime:20 gives a=ptime and 20, so Value becomes 20, while
        /// a=sendrecv gives one piece and Value stays null.
        /// </summary>
        public virtual void Parse(string strValueLine, string strName) {
            string[] astrValue = strValueLine.Split(new char[] { ':', ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            if(astrValue[0] != "a=" + strName) {
                throw new ArgumentException(string.Format("Parameter not in {0} attribute Data format", strName));
            }

            Name = strName;
            Value = null;
            if(astrValue.Length > 1) {
                Value = astrValue[1];
            }
        }

        /// <summary>
        /// Reads the name from the line itself. Because '=' is also a separator, a=rtcp:9 IN IP4
        /// splits into a, rtcp and 9 IN IP4, and the three-piece limit keeps the spaces in the
        /// value. Fewer than two pieces, or a first piece other than a, is rejected.
        /// </summary>
        public override void Parse(string strValueLine) {
            string[] astrValue = strValueLine.Split(new char[] { '=', ':', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if(astrValue[0] != "a" || astrValue.Length < 2) {
                throw new ArgumentException("Parameter not in SDP attribute Data format");
            }

            Name = astrValue[1];
            Value = null;
            if(astrValue.Length > 2) {
                Value = astrValue[2];
            }
        }
    }

    /// <summary>
    /// Handles rtpmap Attributes
    /// </summary>
    public class SDPAttributeRTPMap : SDPAttribute {
        public int PayloadType { get; set; }
        public string EncodingName { get; set; }
        public int ClockRate { get; set; }
        public int Channels { get; set; }

        [SDPAttributeAttribute("ptime")]
        public long PTime { get; set; }

        [SDPAttributeAttribute("maxptime")]
        public long MaxPTime { get; set; }

        [SDPAttributeAttribute("framerate")]
        public double Framerate { get; set; }

        [SDPAttributeAttribute("quality")]
        public int Quality { get; set; }

        /// <summary>
        /// Unset values are marked with -1, while ClockRate and Channels start at 8000 and 1. A
        /// parsed line that omits them therefore still leaves usable numbers.
        /// </summary>
        public SDPAttributeRTPMap() : base("rtpmap") {
            PayloadType = -1;
            ClockRate = 8000;
            Channels = 1;
            PTime = -1;
            MaxPTime = -1;
            Framerate = -1;
            Quality = -1;
        }

        public SDPAttributeRTPMap(int nPayloadType, string strEncodingName, int nClockRate, int nChannels)
            : base("rtpmap") {
            PayloadType = nPayloadType;
            EncodingName = strEncodingName;
            ClockRate = nClockRate;
            // Channels is raised to at least 1, so a count of 0 or a negative count is written and
            // compared as 1.
            Channels = Math.Max(1, nChannels);
            PTime = -1;
            MaxPTime = -1;
            Framerate = -1;
            Quality = -1;
        }

        /// <summary>
        /// Writes the rtpmap line followed by the line break, adding the channel count only above
        /// 1. For example, 0, PCMU, 8000, 1 gives a=rtpmap:0 PCMU/8000, and 96, opus, 48000, 2
        /// gives a=rtpmap:96 opus/48000/2.
        /// </summary>
        public override string ToString(string strNewLine) {
            StringBuilder result = new StringBuilder();
            result.AppendFormat("a=rtpmap:{0} {1}/{2}", PayloadType, EncodingName, ClockRate);
            if(Channels > 1) {
                result.AppendFormat("/{0}", Channels);
            }
            result.Append(strNewLine);
            // The marked properties such as ptime are not formatted here. This object and the same
            // builder go to SDPAttribute.AppendAttributesToString, so whatever it appends follows
            // the rtpmap line.
            SDPAttribute.AppendAttributesToString(this, result, strNewLine);
            return result.ToString();
        }

        public override void Parse(string strValue) {
            // a=rtpmap:96 opus/48000/2 splits on colon or space into a=rtpmap, 96 and
            // opus/48000/2. The third piece is then split on slashes into at most three parts.
            string[] astrValue = strValue.Split(new char[] { ':', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if(astrValue[0] != "a=rtpmap" || astrValue.Length < 3) {
                throw new ArgumentException("Parameter not in rtpmap attribute Data format");
            }

            try {
                string[] astrValue2 = astrValue[2].Split(new char[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);
                PayloadType = int.Parse(astrValue[1]);
                EncodingName = astrValue2[0];

                // A missing clock rate or channel count keeps the property's current value, which
                // on a fresh object is 8000 or 1.
                if(astrValue2.Length > 1) {
                    ClockRate = int.Parse(astrValue2[1]);
                }

                if(astrValue2.Length > 2) {
                    Channels = int.Parse(astrValue2[2]);
                }
            }
            catch(Exception exc) {
                // Any failure in the block, such as a non-numeric payload type or a missing
                // encoding part, is rethrown as ArgumentException with the original as the inner
                // exception.
                throw new ArgumentException("Parameter not in rtpmap attribute Data format", exc);
            }
        }

        public override bool Equals(object obj) {
            SDPAttributeRTPMap other = obj as SDPAttributeRTPMap;
            if(other == null) {
                return false;
            }
            // Only payload type, channels and clock rate are compared; the encoding name and the
            // marked properties are ignored. So 0 PCMU/8000 and 0 PCMA/8000 count as equal.
            return other.PayloadType == PayloadType && other.Channels == Channels && other.ClockRate == ClockRate;
        }

        public override int GetHashCode() {
            // The hash comes from the compared fields, so two maps that are Equal also hash
            // alike in hash-based collections.
            unchecked {
                // Worked example: payload 0, clock 8000 and channels 1 give (0 ^ 8000) * 397 =
                // 3176000, then ^ 1 = 3176001. The unchecked block lets large products wrap
                // instead of throwing.
                return (PayloadType * 397 ^ ClockRate) * 397 ^ Channels;
            }
        }
    }

    /// <summary>
    /// Handles fmtp Attributes
    /// </summary>
    public class SDPAttributeFMTP : SDPAttribute {
        public int Format { get; set; }
        public string FormatParameters { get; set; }

        public SDPAttributeFMTP() : base("fmtp") {
        }

        public SDPAttributeFMTP(int nFormat, string strParameters)
            : base("fmtp") {
            Format = nFormat;
            FormatParameters = strParameters;
        }

        public override string ToString() {
            // Unlike the rtpmap writer, no line break is appended.
            return string.Format("a=fmtp:{0} {1}", Format, FormatParameters);
        }

        public override void Parse(string strValue) {
            // a=fmtp:101 0-15 gives Format 101 and FormatParameters 0-15, and the three-piece
            // limit keeps any spaces inside the parameters. A line without parameters has fewer
            // than three pieces and is rejected.
            string[] astrValue = strValue.Split(new char[] { ':', ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if(astrValue[0] != "a=fmtp" || astrValue.Length < 3) {
                throw new ArgumentException("Parameter not in fmtp attribute Data format");
            }

            try {
                Format = int.Parse(astrValue[1]);
                FormatParameters = astrValue[2];
            }
            catch(Exception exc) {
                throw new ArgumentException("Parameter not in fmtp attribute Data format", exc);
            }
        }
    }
}
