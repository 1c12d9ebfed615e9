/*
 * Models an INFO request and adds helpers that write and read a DTMF signal in its body. The
 * content type selects the body format: application/dtmf holds the bare signal text, while
 * application/dtmf-relay holds Signal= and Duration= lines separated by the message's NewLine.
 * SetDTMFSignal picks the format from the signal's duration and fills ContentType and Body, and
 * GetDTMFSignal reads the body back by the same content type, so the two form a round trip.
 */
using System;
using System.Linq;
using System.Text;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.DTMF;

namespace Evtaria.Messaging.SIP.Messages
{
    public class SIPRequestInfo : SIPRequest
    {
        public SIPRequestInfo()
            : base(SIPMethods.INFO)
        {
            Expires = -1;
        }

        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Unlike INVITE, Contact is an array here.
        /// </summary>
        [SIPHeaderField("Contact", 7u, true)]
        public Contact[] Contact { get; set; }

        [SIPHeaderField("Expires", false)]
        public int Expires { get; set; }

        #endregion

        #region SIP Header properties defined in RFC 3261 , 20

        [SIPHeaderField("Accept", false)]
        public string Accept { get; set; }

        [SIPHeaderField("Accept-Encoding", false)]
        public string AcceptEncoding { get; set; }

        [SIPHeaderField("Accept-Language", false)]
        public string AcceptLanguage { get; set; }

        [SIPHeaderField("Allow", false)]
        public string Allow { get; set; }

        [SIPHeaderField("Hide", false)]
        public bool Hide { get; set; }

        [SIPHeaderField("Encryption", false)]
        public string Encryption { get; set; }

        [SIPHeaderField("Organization", false)]
        public string Organization { get; set; }

        #endregion

        #region Helper properties

        /// <summary>
        /// Returns wether the info message is used for dtmf signalling
        /// </summary>
        public bool IsDTMF
        {
            // Case-sensitive exact matches on the two content types GetDTMFSignal understands; any
            // other type, or a null ContentType, gives false.
            get { return ContentType == "application/dtmf" || ContentType == "application/dtmf-relay"; }
        }

        /// <summary>
        /// Returns the dtmf signals after parsing the information from the text/plain body
        /// </summary>
        /// <returns>The extracted dtmf signals or null if the message is no valid dtmf message</returns>
        public DTMFSignal GetDTMFSignal()
        {
            var messageBodyAsString = Encoding.Default.GetString(Body);
            if (string.IsNullOrEmpty(messageBodyAsString))
                return null;

            // A body of only spaces, CR, LF or tabs counts as empty and gives null.
            messageBodyAsString = messageBodyAsString.Trim(' ', '\r', '\n', '\t');
            if (string.IsNullOrEmpty(messageBodyAsString))
                return null;

            string dtmfSignal = null;
            string dtmfDuration = null;
            if (ContentType == "application/dtmf")
            {
                dtmfSignal = messageBodyAsString;
            }
            else if (ContentType == "application/dtmf-relay")
            {
                // For example, a relay body with the lines Signal=5 and Duration=160 yields signal
                // text 5 and duration text 160.
                var lines = messageBodyAsString.Split(new[] {NewLine}, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    // Lines without both a key and a value are skipped, text after a second '=' is
                    // dropped, keys compare exactly with case and spaces included, and a later
                    // line with the same key overrides an earlier one.
                    var lineInfos = line.Split(new[] {'='}, System.StringSplitOptions.RemoveEmptyEntries);
                    if (lineInfos.Length > 1)
                    {
                        if (lineInfos[0] == "Signal")
                        {
                            dtmfSignal = lineInfos[1] == null ? lineInfos[1] : lineInfos[1].Trim();
                        }
                        else if (lineInfos[0] == "Duration")
                        {
                            dtmfDuration = lineInfos[1] == null ? lineInfos[1] : lineInfos[1].Trim();
                        }
                    }
                }
            }

            // Reached with no signal for any other content type, or when a relay body has no
            // Signal line.
            if (string.IsNullOrEmpty(dtmfSignal))
                return null;

            var result = DTMFSignal.Parse(dtmfSignal, true);
            // The duration is only applied when Parse returned a signal and the Duration text is
            // an integer; otherwise the signal keeps the duration Parse gave it.
            if (result != null && !string.IsNullOrEmpty(dtmfDuration))
            {
                var duration = 0;
                if (int.TryParse(dtmfDuration, out duration))
                {
                    result.Duration = duration;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets a DTMFSignal as message body
        /// </summary>
        /// <param name="dtmf">The DTMFSignal which should be applied to the body</param>
        public void SetDTMFSignal(DTMFSignal dtmf)
        {
            string messageBodyAsString = String.Empty;
            // A duration of zero or less selects the plain application/dtmf format, which carries
            // no duration; a positive duration selects the relay format, so GetDTMFSignal can
            // restore it.
            if (dtmf.Duration <= 0)
            {
                ContentType = "application/dtmf";
                messageBodyAsString = dtmf.StringValue + NewLine;
            }
            else
            {
                ContentType = "application/dtmf-relay";
                messageBodyAsString = string.Format("Signal={0}{1}Duration={2}{3}",
                    dtmf.StringValue,
                    NewLine,
                    dtmf.Duration,
                    NewLine);
            }

            // Encoded with Encoding.Default, the same encoding GetDTMFSignal decodes with.
            Body = Encoding.Default.GetBytes(messageBodyAsString);
        }

        #endregion
    }
}
