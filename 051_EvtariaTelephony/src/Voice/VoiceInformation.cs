/*
 * Describes one installed speech synthesis voice. Instances come only from the two internal
 * FromVoice factories, one for System.Speech and one for Microsoft.Speech, which copy the voice
 * metadata and record which library supplied it.
 */
using System.Globalization;
using System.Speech.Synthesis;

namespace Evtaria.Telephony.Voice
{
    public class VoiceInformation
    {
        /// <summary>
        /// Private, so callers must go through FromVoice; the rate starts at 0.
        /// </summary>
        private VoiceInformation()
        {
            SpeachRate = 0;
        }

        internal static VoiceInformation FromVoice(InstalledVoice voice)
        {
            // Every voice starts as non-preferred; only internal code can set the flag later.
            return new VoiceInformation
                       {
                           Id = voice.VoiceInfo.Id,
                           Name = voice.VoiceInfo.Name,
                           Description = voice.VoiceInfo.Description,
                           Culture = voice.VoiceInfo.Culture,
                           Provider = VoiceProvider.NET,
                           IsPreferedVoice = false
                       };
        }

        /// <summary>
        /// Same copy as the System.Speech overload, tagged with the Microsoft provider.
        /// </summary>
        internal static VoiceInformation FromVoice(Microsoft.Speech.Synthesis.InstalledVoice voice)
        {
            return new VoiceInformation
                       {
                           Id = voice.VoiceInfo.Id,
                           Name = voice.VoiceInfo.Name,
                           Description = voice.VoiceInfo.Description,
                           Culture = voice.VoiceInfo.Culture,
                           Provider = VoiceProvider.Microsoft,
                           IsPreferedVoice = false
                       };
        }

        public string Id { get; internal set; }

        public string Name { get; internal set; }

        public string Description { get; internal set; }

        public VoiceProvider Provider { get; internal set; }

        public CultureInfo Culture { get; internal set; }

        public bool IsPreferedVoice { get; internal set; }

        /// <summary>
        /// The only property callers can change after creation.
        /// </summary>
        public int SpeachRate { get; set; }
    }

}
