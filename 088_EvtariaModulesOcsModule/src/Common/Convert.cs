/*
 * Static translations from stored or numeric codes into the values that the presence, speech and
 * conversation code uses. Every method maps exact matches through a switch and returns a fixed
 * fallback for anything else, so unexpected input never throws. The fallbacks differ: "Normal",
 * null, 8 kHz audio and Unknown.
 */
using System;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Telephony.VoiceXml;
using System.Speech.AudioFormat;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Microsoft.Rtc.Collaboration.AudioVideo;

namespace Evtaria.Modules.OcsModule.Common
{
    internal static class Convert
    {
        /// <summary>
        /// Only the exact strings "0", "1" and "2" are recognised. Null, empty or "01" fall through
        /// to "Normal", the same as "0".
        /// </summary>
        internal static String ToConversationPriority(String strPriority)
        {
            switch (strPriority)
            {
                case "0":
                    return "Normal";
                case "1":
                    return "Urgent";
                case "2":
                    return "Emergency"; 
            }

            return "Normal";
        }

        /// <summary>
        /// Ids 0 to 9 give the digit itself, 10 gives "*" and 11 gives "#". Any other id, such as
        /// -1 or 12, returns null, so callers must check for it.
        /// </summary>
        internal static String ToneIdToString(Int32 nToneId)
        {
            switch (nToneId)
            {
                case 0: return "0";
                case 1: return "1";
                case 2: return "2";
                case 3: return "3";
                case 4: return "4";
                case 5: return "5";
                case 6: return "6";
                case 7: return "7";
                case 8: return "8";
                case 9: return "9";
                case 10: return "*";
                case 11: return "#";
                default: return null;
            }
        }
        
        /// <summary>
        /// Both cases are 16-bit mono and differ only in sample rate. Any other format falls back
        /// to 8 kHz, the same as Pcm8Khz.
        /// </summary>
        internal static SpeechAudioFormatInfo ToSpeechAudioFormatInfo(AudioFormat audioFormat)
        {
            switch (audioFormat)
            {
                case AudioFormat.Pcm16Khz:
                    return new SpeechAudioFormatInfo(16000, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
                case AudioFormat.Pcm8Khz:
                    return new SpeechAudioFormatInfo(8000, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
            }
            return new SpeechAudioFormatInfo(8000, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
        }

        /// <summary>
        /// Codes must match a Constants value exactly, so 3500 gives Online but 3501 gives Unknown.
        /// BUSY and DND both map to Busy, and SIGNOUT counts as Offline.
        /// </summary>
        internal static UserPresenceStates ToUserPresenceState(Int32 nAvailability)
        {
            switch (nAvailability)
            {
                case Constants.PRESENCE_CODE_AVAILABLE:
                    return UserPresenceStates.Online;

                case Constants.PRESENCE_CODE_BUSY:
                case Constants.PRESENCE_CODE_DND:
                    return UserPresenceStates.Busy;

                case Constants.PRESENCE_CODE_AWAY:
                case Constants.PRESENCE_CODE_BRB:
                    return UserPresenceStates.Away;

                case Constants.PRESENCE_CODE_OFFLINE:
                case Constants.PRESENCE_CODE_SIGNOUT:
                    return UserPresenceStates.Offline;
            }

            return UserPresenceStates.Unknown;
        }
    }
}
