using System;

namespace Evtaria.Messaging.DTMF
{
    /// <summary>
    /// Keypad tones, numbered as the telephone-event codes of RTP event packets (RFC 4733):
    /// 0-9 the digits, 10 '*', 11 '#', 12-15 'A'-'D'.
    /// </summary>
    public enum DTMFTones
    {
        Unknown = -1,
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Star = 10,
        Hash = 11,
        A = 12,
        B = 13,
        C = 14,
        D = 15
    }

    /// <summary>
    /// One keypad tone with its duration, as carried by an RTP event packet or a SIP INFO body.
    /// </summary>
    public class DTMFSignal
    {
        /// <summary>
        /// The characters of the tones, indexed by their event code.
        /// </summary>
        private const string TONE_CHARACTERS = "0123456789*#ABCD";

        public DTMFTones Value { get; set; }

        /// <summary>
        /// Duration in RTP timestamp units (8 kHz: 160 = 20 ms); 0 or less means unknown.
        /// </summary>
        public int Duration { get; set; }

        public DTMFSignal(DTMFTones value)
        {
            Value = value;
        }

        /// <summary>
        /// The tone as its keypad character, or an empty string for an unknown tone.
        /// </summary>
        public string StringValue
        {
            get
            {
                return Value == DTMFTones.Unknown ? String.Empty : TONE_CHARACTERS[(int)Value].ToString();
            }
        }

        /// <summary>
        /// Reads a tone from its event code. An unknown code throws, or with bIgnoreUnknown gives
        /// a signal of value Unknown.
        /// </summary>
        public static DTMFSignal Parse(int nEventID, bool bIgnoreUnknown)
        {
            if (nEventID < 0 || nEventID >= TONE_CHARACTERS.Length)
            {
                if (!bIgnoreUnknown)
                    throw new ArgumentException(string.Format("Unknown DTMF event {0}", nEventID));
                return new DTMFSignal(DTMFTones.Unknown);
            }
            return new DTMFSignal((DTMFTones)nEventID);
        }

        /// <summary>
        /// Reads a tone from its keypad character ("5", "*", "#", "a"...) or its event code
        /// ("10", "11"...). An unknown text throws, or with bIgnoreUnknown gives a signal of value
        /// Unknown.
        /// </summary>
        public static DTMFSignal Parse(string strSignal, bool bIgnoreUnknown)
        {
            string strValue = (strSignal ?? String.Empty).Trim();
            int nEventID = -1;
            if (strValue.Length == 1)
                nEventID = TONE_CHARACTERS.IndexOf(char.ToUpperInvariant(strValue[0]));
            else if (!int.TryParse(strValue, out nEventID))
                nEventID = -1;
            return Parse(nEventID, bIgnoreUnknown);
        }
    }
}
