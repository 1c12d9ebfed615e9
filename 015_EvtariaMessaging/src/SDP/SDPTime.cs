/*
 * Holds the start and stop values of an SDP timing line (t=) and converts them to and from text,
 * as in t=0 0.
 */
using System;

namespace Evtaria.Messaging.SDP
{
    public class SDPTime
    {
        #region Public Fields
        /// <summary>
        /// NTP Start Time
        /// </summary>
        public long Start { get; set; }
        /// <summary>
        /// NTP Stop Time
        /// </summary>
        public long Stop { get; set; }
        #endregion 

        #region Public Constructors

        public SDPTime() { }
        public SDPTime(long nStart, long nStop)
        {
            Start = nStart;
            Stop = nStop;
        }

        #endregion 

        #region Public Methods

        public override string ToString() {
            return String.Format("t={0} {1}", Start, Stop);
        }
        #endregion 

        #region Public Static Methods

        public static SDPTime Parse(string strValue) {
            // With a limit of 3, anything after the stop value stays in parts[2] and makes
            // Int64.Parse fail.
            string[] parts = strValue.Split(new char[] {'=', ' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] != "t" || parts.Length < 3) throw new ArgumentException("Parameter not in SDP Time format");
            try {
                return new SDPTime
                {
                    Start = Int64.Parse(parts[1]),
                    Stop = Int64.Parse(parts[2])
                };
            } catch (Exception ex) {
                // Number-format errors are rethrown as ArgumentException, with the original kept
                // as the inner exception.
                throw new ArgumentException(
                    "Parameter not in SDP Time format",
                    ex);
            }
        }
        #endregion
    }
}
