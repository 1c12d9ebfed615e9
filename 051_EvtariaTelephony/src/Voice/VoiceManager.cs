/*
 * Wraps two speech synthesis libraries, System.Speech and Microsoft.Speech, behind one object that
 * lists their installed voices, picks a voice by description prefix or by language, and renders
 * text into an audio stream the caller supplies. Each synthesizer is created on first use and then
 * reused, both for voice enumeration and for every Speak call to that provider. Enabled voices
 * from both libraries are merged once into a cached list with the .NET voices first, and every
 * instance lookup searches that list in order, so the order decides which of several matches wins.
 * Asynchronous speaking signals a shared AutoResetEvent from a SpeakCompleted handler attached at
 * most once per synthesizer; Dispose detaches those handlers, releases both synthesizers and
 * empties the cache. The static helpers build their own synthesizers or a temporary manager rather
 * than sharing any instance state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Speech.AudioFormat;

namespace Evtaria.Telephony.Voice
{
    public class VoiceManager: IDisposable
    {
        /// <summary>
        /// Cache of the enabled voices from both providers. The first GetAllVoiceInformations call
        /// fills it, and later calls return this same list instance; Dispose clears it.
        /// </summary>
        private List<VoiceInformation> m_listVoiceInformations = null;
        /// <summary>
        /// Event signalled when an asynchronous speak finishes. One field serves both providers, so
        /// every completion sets the latest non-null event that was passed to SpeakAsync.
        /// </summary>
        private AutoResetEvent m_speakCompletedEvent = null;
        /// <summary>
        /// Null until the property below first creates the synthesizer, and null again after
        /// Dispose.
        /// </summary>
        private System.Speech.Synthesis.SpeechSynthesizer m_SpeechSynthesizerNet = null;
        private Microsoft.Speech.Synthesis.SpeechSynthesizer m_SpeechSynthesizerMS = null;
        private bool m_bDisposed = false;
        /// <summary>
        /// Record whether SpeakCompleted is attached to each synthesizer, so that SpeakAsync
        /// attaches it only once and Dispose detaches only what was actually attached.
        /// </summary>
        private bool m_bSpeakCompletedEventHandlerRegisteredMS = false;
        private bool m_bSpeakCompletedEventHandlerRegisteredNet = false;
 
        /// <summary>
        /// Creates the System.Speech synthesizer on first access and returns that same instance
        /// afterwards, so the voice, volume, rate and output set by one Speak call stay on it until
        /// the next call sets them again.
        /// </summary>
        private System.Speech.Synthesis.SpeechSynthesizer SpeechSynthesizerNet
        {
            get
            {
                if (m_SpeechSynthesizerNet == null)
                {
                    m_SpeechSynthesizerNet = new System.Speech.Synthesis.SpeechSynthesizer();
                }

                return m_SpeechSynthesizerNet;
            }
        }

        /// <summary>
        /// Same create-on-first-use rule for the Microsoft.Speech synthesizer, which is used only
        /// for voices whose provider is Microsoft.
        /// </summary>
        private Microsoft.Speech.Synthesis.SpeechSynthesizer SpeechSynthesizerMS
        {
            get
            {
                if (m_SpeechSynthesizerMS == null)
                {
                    m_SpeechSynthesizerMS = new Microsoft.Speech.Synthesis.SpeechSynthesizer();
                }

                return m_SpeechSynthesizerMS;
            }
        }

        /// <summary>
        /// Private, so instances come only from CreateManager or from the static helpers inside
        /// this class.
        /// </summary>
        private VoiceManager()
        {
        }

        public static VoiceManager CreateManager()
        {
            return new VoiceManager();
        }

        /// <summary>
        /// Get sip address out of a normal address. Normal address could be "+41xxx"...
        /// </summary>
        [Obsolete("Use method in SipAddressHelper", false)]
        public static string ToSipAddress(string strAddress)
        {
            // Forwards unchanged to SipAddressHelper, as do the two overloads below.
            return SipAddressHelper.ToSipAddress(strAddress);
        }

        /// <summary>
        /// Get sip address out of a normal address. Normal address could be "+41xxx"...
        /// </summary>
        [Obsolete("Use method in SipAddressHelper", false)]
        public static string ToSipAddress(string strAddress, string strSipDomain)
        {
            return SipAddressHelper.ToSipAddress(strAddress, strSipDomain);
        }

        /// <summary>
        /// Create internal address string from normal address.
        /// </summary>
        [Obsolete("Use method in SipAddressHelper", false)]
        public static string ToInternalAddress(string strAddress)
        {
            return SipAddressHelper.ToInternalAddress(strAddress);
        }

        /// <summary>
        /// Get all voice information.
        /// </summary>
        public List<VoiceInformation> GetAllVoiceInformations()
        {
            // After the first call the cached list is returned as it is, so voices installed or
            // enabled later are not seen for the rest of this manager's life.
            if (m_listVoiceInformations != null)
            {
                return m_listVoiceInformations;
            }

            m_listVoiceInformations = new List<VoiceInformation>();
            // Each provider is read inside its own try, so a failure in one library still leaves
            // the other's voices. An exception part way through a loop keeps the voices added
            // before it.
            try
            {
                // .NET voices are added first, so every lookup over this list tries them before
                // Microsoft voices that have the same prefix or culture.
                foreach (System.Speech.Synthesis.InstalledVoice installedVoice in this.SpeechSynthesizerNet.GetInstalledVoices())
                {
                    // Disabled voices are left out here, so no lookup that uses this list can
                    // return one.
                    if (installedVoice.Enabled)
                    {
                        m_listVoiceInformations.Add(VoiceInformation.FromVoice(installedVoice));
                    }
                }
            }
            catch
            {
            }

            try
            {
                foreach (Microsoft.Speech.Synthesis.InstalledVoice installedVoice in this.SpeechSynthesizerMS.GetInstalledVoices())
                {
                    if (installedVoice.Enabled)
                    {
                        m_listVoiceInformations.Add(VoiceInformation.FromVoice(installedVoice));
                    }
                }
            }
            catch
            {
            }

            // Entries without a description are dropped because every lookup matches on
            // Description. For example, from three voices described as "Alpha", "" and "Beta", the
            // list keeps "Alpha" and "Beta".
            m_listVoiceInformations.RemoveAll(delegate(VoiceInformation voiceInfo) { return String.IsNullOrEmpty(voiceInfo.Description); });
 
            return m_listVoiceInformations;
        }

        /// <summary>
        /// Get voice information. First of all a voice with a description matching strPreferredVoiceDescription. If search for preferred voice fails, the default voice of the desired language is searched.
        /// </summary>
        public VoiceInformation GetVoiceInformationByCulture(string strPreferredVoiceDescription, string strLanguage)
        {
            // vic holds the first voice whose culture matches strLanguage but whose description
            // does not start with the preferred prefix. It is the fallback result.
            VoiceInformation vic = null;
            bool bExpectDefaultExact = false; //This flag indicates that we have found the preferred voice, but its language does not match. So we are definitly waiting for the default vioice of this language.

            // A null strPreferredVoiceDescription makes StartsWith throw on the first voice, so
            // the catch below leads to a null result. Any other exception ends the search and
            // returns vic as found so far.
            try
            {
                // Worked cases with language "de" and preferred prefix "Alpha": the list [Alpha
                // (fr-FR), Beta (de-DE)] sets the wait flag at Alpha and returns Beta. The list
                // [Beta (de-DE), Alpha (fr-FR)] stores Beta in vic and returns it on reaching
                // Alpha. The list [Alpha (de-DE)] returns Alpha with IsPreferedVoice set.
                foreach (VoiceInformation voiceInfo in this.GetAllVoiceInformations())
                {
                    // The flag is reset on each voice visited because the list is cached and an
                    // earlier call may have set it. Voices after the one returned keep whatever
                    // value they had.
                    voiceInfo.IsPreferedVoice = false;

                    //If we have found the preferred voice, we dont need to continue searching
                    if (voiceInfo.Description.StartsWith(strPreferredVoiceDescription, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (EqualsCulture(voiceInfo.Culture, strLanguage))
                        {
                            voiceInfo.IsPreferedVoice = true;
                            return voiceInfo;
                        }
                        else
                        {
                            //Match with preferred voice. Return it, if we already found a match for the desired language, or
                            //if there is no match yet, we remember that we are waiting for the preferred voice no matter 
                            //if it matches the desired language or not.
                            if (vic != null)
                            {
                                return vic;
                            }
                            else
                            {
                                bExpectDefaultExact = true;
                            }
                        }
                    }
                    else
                    {
                        //The combination suits our needs perfectly. This is the one. Note that the voice information
                        //may match any field that is checked in the helper method.
                        if (EqualsCulture(voiceInfo.Culture, strLanguage))
                        {
                            if (bExpectDefaultExact)
                            {
                                //If we still wait for an exact default voice, we return this voice.
                                return voiceInfo;
                            }

                            // Only the first culture match is kept, so when the preferred voice is
                            // absent the earliest matching voice in list order is returned.
                            if (vic == null)
                            {
                                //for any other voice with a matching culture, we remember that we already found one.
                                vic = voiceInfo;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            //If we cant find anything at all, we return the first voice that matches the desired
            //language instead of returning null. That is better than returning null.
            return vic;
        }

        /// <summary>
        /// Compares the given culture with the given language string.
        /// </summary>
        private static bool EqualsCulture(CultureInfo culture, string strLanguage)
        {
            // With a null or empty language nothing matches, so GetVoiceInformationByCulture
            // returns null even when the preferred voice exists.
            if (String.IsNullOrEmpty(strLanguage))
            {
                //no need to search if the desired language is undefined.
                return false;
            }

            //a two-letter code is compared with the culture's language code only, so it does not
            //match inside another language's name.
            if (strLanguage.Length == 2)
            {
                // "de" matches any culture whose TwoLetterISOLanguageName is "de", such as de-DE
                // or de-CH. It does not match a culture whose English name only happens to contain
                // those letters.
                return String.Equals(culture.TwoLetterISOLanguageName, strLanguage, StringComparison.OrdinalIgnoreCase);
            }

            //use a loop to contain the whole code inside one place. This makes it easier
            //to extend and makes the code cleaner.
            foreach (String fieldValue in new String[] { culture.EnglishName, culture.DisplayName, culture.NativeName, culture.Name })
            {
                if (fieldValue.IndexOf(strLanguage, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    //found it!
                    return true;
                }
            }

            //exception, which is used by some older systems. They are using the "de-DE" format, which must be converted into "de".
            if ((strLanguage.Length > 2) && (strLanguage[2] == '-') && (culture.Name.StartsWith(strLanguage.Substring(0, 3), StringComparison.InvariantCultureIgnoreCase)))
            {
                // When none of the names contains a code such as "de-CH", its first three
                // characters "de-" are compared with the start of culture.Name, so "de-CH" still
                // matches a de-DE voice. The hyphen must be at index 2, so "deu" never takes this
                // path.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get a list of installed voice separated by semicolons.
        /// </summary>
        public static string GetInstalledVoices()
        {
            List<string> listVoices = new List<string>();
            try
            {
                // A temporary manager is used and disposed, so this static call shares no cache
                // with any other instance. If an exception occurs, the descriptions collected up
                // to that point are still returned.
                using (VoiceManager vm = new VoiceManager())
                {
                    foreach (VoiceInformation voiceInfo in vm.GetAllVoiceInformations())
                    {
                        listVoices.Add(voiceInfo.Description);
                    }
                }
            }
            catch
            {
            }
            listVoices.RemoveAll(delegate(string desc) { return String.IsNullOrEmpty(desc); });
            // Descriptions "Alpha" and "Beta" give "Alpha;Beta", and no voices give an empty
            // string.
            return String.Join(";", listVoices.ToArray());
        }

        /// <summary>
        /// Get report containing all installed voices.
        /// </summary>
        public static string GetInstalledVoicesReport()
        {
            try
            {
                // Unlike GetAllVoiceInformations, the report lists every voice from both
                // libraries, including disabled ones and those without a description, each with
                // its Enabled state.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(String.Empty);
                sb.AppendLine("Installed TTS Voices:");
                sb.AppendLine(String.Empty);

                System.Speech.Synthesis.SpeechSynthesizer netSpeechSynth = new System.Speech.Synthesis.SpeechSynthesizer();
                foreach (System.Speech.Synthesis.InstalledVoice installedVoice in netSpeechSynth.GetInstalledVoices())
                {
                    sb.AppendLine(String.Format("Name: {0}", installedVoice.VoiceInfo.Name));
                    sb.AppendLine(String.Format("Description: {0}", installedVoice.VoiceInfo.Description));
                    sb.AppendLine(String.Format("Gender: {0}", installedVoice.VoiceInfo.Gender));
                    sb.AppendLine(String.Format("Age: {0}", installedVoice.VoiceInfo.Age));
                    // The culture line is written only when a culture is present, because the line
                    // reads its NativeName and DisplayName.
                    if (installedVoice.VoiceInfo.Culture != null)
                    {
                        sb.AppendLine(String.Format("Culture: {0}, {1}, {2}", installedVoice.VoiceInfo.Culture, installedVoice.VoiceInfo.Culture.NativeName, installedVoice.VoiceInfo.Culture.DisplayName));
                    }
                    sb.AppendLine(String.Format("Enabled: {0}", installedVoice.Enabled));
                    sb.AppendLine(String.Empty);
                }

                Microsoft.Speech.Synthesis.SpeechSynthesizer msSpeechSynth = new Microsoft.Speech.Synthesis.SpeechSynthesizer();
                foreach (Microsoft.Speech.Synthesis.InstalledVoice installedVoice in msSpeechSynth.GetInstalledVoices())
                {
                    sb.AppendLine(String.Format("Name: {0}", installedVoice.VoiceInfo.Name));
                    sb.AppendLine(String.Format("Description: {0}", installedVoice.VoiceInfo.Description));
                    sb.AppendLine(String.Format("Gender: {0}", installedVoice.VoiceInfo.Gender));
                    sb.AppendLine(String.Format("Age: {0}", installedVoice.VoiceInfo.Age));
                    if (installedVoice.VoiceInfo.Culture != null)
                    {
                        sb.AppendLine(String.Format("Culture: {0}, {1}, {2}", installedVoice.VoiceInfo.Culture, installedVoice.VoiceInfo.Culture.NativeName, installedVoice.VoiceInfo.Culture.DisplayName));
                    }
                    sb.AppendLine(String.Format("Enabled: {0}", installedVoice.Enabled));
                    sb.AppendLine(String.Empty);
                }
                return sb.ToString();
            }
            catch
            {
                // Any exception discards the whole report, including the part already built.
                return String.Empty;
            }
        }

        /// <summary>
        /// Get VoiceInformation by installed voice name.
        /// </summary>
        public VoiceInformation GetVoiceInformation(string strDescription)
        {
            // A null or empty description returns null before the voice list is built.
            if (String.IsNullOrEmpty(strDescription))
            {
                return null;
            }

            try
            {
                foreach (VoiceInformation voiceInfo in GetAllVoiceInformations())
                {
                    // A case-insensitive prefix match over the cached list in order. For example,
                    // "alp" returns the first voice whose description begins "Alpha", and .NET
                    // voices come before Microsoft ones.
                    if (voiceInfo.Description.StartsWith(strDescription, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return voiceInfo;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Search for a voice name in the installed voices. If a matching name is found, this name will be returned. If it
        /// is not found, it will search for the voices of the preffered language. If none is found, an empty string will
        /// be returned.
        /// </summary>
        /// <returns>Voice name.</returns>
        [Obsolete("Use non static method GetVoiceInformationByCulture()", false)]
        public static string GetVoiceByCulture(string strPreferredVoiceDescription, string strLanguage)
        {
            // Applies the same selection rules as GetVoiceInformationByCulture directly to both
            // libraries' installed voices instead of the cached list. Here str plays the role of
            // vic and holds a description.
            string str = String.Empty;
            bool bExpectDefaultNameExact = false;

            try
            {
                // str and bExpectDefaultNameExact carry over from the .NET loop into the Microsoft
                // loop, so a preferred voice found in one library and a language match found in
                // the other still combine.
                System.Speech.Synthesis.SpeechSynthesizer netSpeechSynth = new System.Speech.Synthesis.SpeechSynthesizer();
   
                foreach (System.Speech.Synthesis.InstalledVoice installedVoice in netSpeechSynth.GetInstalledVoices())
                {
                    // Disabled voices and voices without a description are skipped here as well,
                    // matching the filter applied to the cached list.
                    if (installedVoice.Enabled && !String.IsNullOrEmpty(installedVoice.VoiceInfo.Description))
                    {
                        if (installedVoice.VoiceInfo.Description.StartsWith(strPreferredVoiceDescription, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (EqualsCulture(installedVoice.VoiceInfo.Culture, strLanguage))
                            {
                                // Returns the requested prefix itself, not the installed
                                // description. A request for "Alp" returns "Alp" even though the
                                // voice is described as "Alpha".
                                return strPreferredVoiceDescription;
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(str))
                                {
                                    return str;
                                }
                                
                                bExpectDefaultNameExact = true;
                            }
                        }
                        else if (EqualsCulture(installedVoice.VoiceInfo.Culture, strLanguage))
                        {                           
                            if (bExpectDefaultNameExact)
                            {
                                return installedVoice.VoiceInfo.Description;
                            }                            
                            
                            if (String.IsNullOrEmpty(str))
                            {
                                str = installedVoice.VoiceInfo.Description;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            
            try
            {
                Microsoft.Speech.Synthesis.SpeechSynthesizer msSyntech = new Microsoft.Speech.Synthesis.SpeechSynthesizer();

                foreach (Microsoft.Speech.Synthesis.InstalledVoice installedVoice in msSyntech.GetInstalledVoices())
                {
                    if (installedVoice.Enabled && !String.IsNullOrEmpty(installedVoice.VoiceInfo.Description))
                    {
                        if (installedVoice.VoiceInfo.Description.StartsWith(strPreferredVoiceDescription, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (EqualsCulture(installedVoice.VoiceInfo.Culture, strLanguage))
                            {
                                return strPreferredVoiceDescription;
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(str))
                                {
                                    return str;
                                }

                                bExpectDefaultNameExact = true;
                            }
                        }
                        else if (EqualsCulture(installedVoice.VoiceInfo.Culture, strLanguage))
                        {
                            if (bExpectDefaultNameExact)
                            {
                                return installedVoice.VoiceInfo.Description;
                            }

                            if (String.IsNullOrEmpty(str))
                            {
                                str = installedVoice.VoiceInfo.Description;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // An empty string when no voice matched the language.
            return str;
        }

        [Obsolete("Use non static method GetVoiceInformation()", false)]
        public static VoiceInformation GetVoiceInformationByDescription(string strDescription)
        {
            if (String.IsNullOrEmpty(strDescription))
            {
                return null;
            }

            try
            {
                System.Speech.Synthesis.SpeechSynthesizer netSpeechSynth = new System.Speech.Synthesis.SpeechSynthesizer();

                foreach (System.Speech.Synthesis.InstalledVoice installedVoice in netSpeechSynth.GetInstalledVoices())
                {
                    // The prefix is checked before Enabled, so a disabled voice with a matching
                    // description is passed over and the search continues with later voices.
                    if (installedVoice.VoiceInfo.Description.StartsWith(strDescription, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (installedVoice.Enabled)
                        {
                            // Builds a new VoiceInformation on each call; nothing is cached.
                            return VoiceInformation.FromVoice(installedVoice);
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                Microsoft.Speech.Synthesis.SpeechSynthesizer msSyntech = new Microsoft.Speech.Synthesis.SpeechSynthesizer();

                foreach (Microsoft.Speech.Synthesis.InstalledVoice installedVoice in msSyntech.GetInstalledVoices())
                {
                    if (installedVoice.VoiceInfo.Description.StartsWith(strDescription, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (installedVoice.Enabled)
                        {
                            return VoiceInformation.FromVoice(installedVoice);
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        public void Speak(VoiceInformation voiceInfo, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText)
        {
            // Full volume of 100 when the caller gives none.
            Speak(voiceInfo, stream, audioFormatInfo, strText, 100);
        }

        public void Speak(VoiceInformation voiceInfo, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, int nVolume)
        {
            // Empty text returns before the argument checks, so a null stream, format or voice
            // causes no error when there is nothing to say.
            if (String.IsNullOrEmpty(strText))
            {
                return;
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream", "Stream is null.");
            }

            if (audioFormatInfo == null)
            {
                throw new ArgumentNullException("audioFormatInfo", "Audio format information is null.");
            }

            if (voiceInfo == null)
            {
                throw new ArgumentNullException("voiceInfo", "voiceInfo is null.");
            }

            // Provider chooses which synthesizer is configured. A provider value other than NET or
            // Microsoft matches no case, and nothing is spoken.
            switch (voiceInfo.Provider)
            {
                case VoiceProvider.NET:
                    // Voice, volume, output and rate are set on every call because the synthesizer
                    // is shared and keeps whatever the previous call left. Speak returns only
                    // after the text has been rendered into the stream.
                    SpeechSynthesizerNet.SelectVoice(voiceInfo.Name);
                    SpeechSynthesizerNet.Volume = nVolume;
                    SpeechSynthesizerNet.SetOutputToAudioStream(stream, audioFormatInfo);
                    SpeechSynthesizerNet.Rate = voiceInfo.SpeachRate;
                    SpeechSynthesizerNet.Speak(strText);
                    break;

                case VoiceProvider.Microsoft:
                    SpeechSynthesizerMS.SelectVoice(voiceInfo.Name);
                    SpeechSynthesizerMS.Volume = nVolume;
                    // Microsoft.Speech takes its own format type, so the System.Speech format is
                    // converted field by field first.
                    SpeechSynthesizerMS.SetOutputToAudioStream(stream, ToMsAudioFormatInfo(audioFormatInfo));
                    SpeechSynthesizerMS.Rate = voiceInfo.SpeachRate;
                    SpeechSynthesizerMS.Speak(strText);
                    break;
            }
        }

        public void SpeakAsync(VoiceInformation voiceInfo, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, AutoResetEvent speakCompletedEvent)
        {
            // Full volume of 100 when the caller gives none.
            SpeakAsync(voiceInfo, stream, audioFormatInfo, strText, 100, speakCompletedEvent);
        }

        public void SpeakAsync(VoiceInformation voiceInfo, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, int nVolume, AutoResetEvent speakCompletedEvent)
        {
            if (String.IsNullOrEmpty(strText))
            {
                return;
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream", "Stream is null.");
            }

            if (audioFormatInfo == null)
            {
                throw new ArgumentNullException("audioFormatInfo", "Audio format information is null.");
            }

            if (voiceInfo == null)
            {
                throw new ArgumentNullException("voiceInfo", "voiceInfo is null.");
            }

            // A null event keeps the one an earlier call stored, so that event is also signalled
            // when this speak completes.
            if (speakCompletedEvent != null)
            {
                m_speakCompletedEvent = speakCompletedEvent;
            }

            switch (voiceInfo.Provider)
            {
                case VoiceProvider.NET:
                    SpeechSynthesizerNet.SelectVoice(voiceInfo.Name);
                    SpeechSynthesizerNet.Volume = nVolume;
                    SpeechSynthesizerNet.SetOutputToAudioStream(stream, audioFormatInfo);
                    SpeechSynthesizerNet.Rate = voiceInfo.SpeachRate;
                    // Attaching the handler on every call would run SpeakCompleted several times
                    // for one completion. The flag also tells Dispose whether there is a handler
                    // to detach.
                    if (!m_bSpeakCompletedEventHandlerRegisteredNet)
                    {
                        SpeechSynthesizerNet.SpeakCompleted += new EventHandler<System.Speech.Synthesis.SpeakCompletedEventArgs>(SpeakCompleted);
                        m_bSpeakCompletedEventHandlerRegisteredNet = true;
                    }
                    // Returns at once. Completion arrives through SpeakCompleted, which sets
                    // m_speakCompletedEvent.
                    SpeechSynthesizerNet.SpeakAsync(strText);
                    break;
                case VoiceProvider.Microsoft:
                    SpeechSynthesizerMS.SelectVoice(voiceInfo.Name);
                    SpeechSynthesizerMS.Volume = nVolume;
                    SpeechSynthesizerMS.SetOutputToAudioStream(stream, ToMsAudioFormatInfo(audioFormatInfo));
                    SpeechSynthesizerMS.Rate = voiceInfo.SpeachRate;
                    if (!m_bSpeakCompletedEventHandlerRegisteredMS)
                    {
                        SpeechSynthesizerMS.SpeakCompleted += new EventHandler<Microsoft.Speech.Synthesis.SpeakCompletedEventArgs>(SpeakCompleted);
                        m_bSpeakCompletedEventHandlerRegisteredMS = true;
                    }
                    SpeechSynthesizerMS.SpeakAsync(strText);
                    break;
            }
        }

        public void Speak(string strVoiceDescription, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText)
        {
            Speak(strVoiceDescription, stream, audioFormatInfo, strText, 100);
        }

        /// <summary>
        /// Resolves the voice by description prefix through GetVoiceInformation and then delegates.
        /// Empty text returns before the lookup is made.
        /// </summary>
        public void Speak(string strVoiceDescription, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, int nVolume)
        {
            if (String.IsNullOrEmpty(strText))
            {
                return;
            }

            VoiceInformation voiceInfo = GetVoiceInformation(strVoiceDescription);
            if (voiceInfo == null)
            {
                // An unknown description raises ArgumentNullException with the parameter name
                // "voiceInfo" and the requested description in the message.
                throw new ArgumentNullException("voiceInfo", String.Format("TTS voice '{0}' not found.", strVoiceDescription));
            }

            Speak(voiceInfo, stream, audioFormatInfo, strText, nVolume);
        }

        public void SpeakAsync(string strVoiceDescription, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, AutoResetEvent speakCompletedEvent)
        {
            SpeakAsync(strVoiceDescription, stream, audioFormatInfo, strText, 100, speakCompletedEvent);
        }

        public void SpeakAsync(string strVoiceDescription, Stream stream, SpeechAudioFormatInfo audioFormatInfo, string strText, int nVolume, AutoResetEvent speakCompletedEvent)
        {
            if (String.IsNullOrEmpty(strText))
            {
                return;
            }

            // Same lookup and failure as the synchronous overload, followed by the asynchronous
            // path.
            VoiceInformation voiceInfo = GetVoiceInformation(strVoiceDescription);
            if (voiceInfo == null)
            {
                throw new ArgumentNullException("voiceInfo", String.Format("TTS voice '{0}' not found.", strVoiceDescription));
            }

            SpeakAsync(voiceInfo, stream, audioFormatInfo, strText, nVolume, speakCompletedEvent);
        }

        /// <summary>
        /// Both overloads set the same shared event. An AutoResetEvent releases one waiting thread
        /// and then resets, so each completion wakes one waiter.
        /// </summary>
        private void SpeakCompleted(object sender, System.Speech.Synthesis.SpeakCompletedEventArgs e)
        {
            if (m_speakCompletedEvent != null)
            {
                m_speakCompletedEvent.Set();
            }
        }

        private void SpeakCompleted(object sender, Microsoft.Speech.Synthesis.SpeakCompletedEventArgs e)
        {
            if (m_speakCompletedEvent != null)
            {
                m_speakCompletedEvent.Set();
            }
        }

        private static Microsoft.Speech.AudioFormat.SpeechAudioFormatInfo ToMsAudioFormatInfo(System.Speech.AudioFormat.SpeechAudioFormatInfo netAudioFormatInfo)
        {
            if (netAudioFormatInfo == null)
            {
                throw new ArgumentNullException("netAudioFormatInfo", "Audio format information is null.");
            }

            // Every field is copied unchanged and only the encoding enum is translated. For
            // example, 8000 samples per second, 8 bits, 1 channel A-law stays 8000/8/1 with
            // Microsoft A-law.
            Microsoft.Speech.AudioFormat.SpeechAudioFormatInfo msAudioFormatInfo = new Microsoft.Speech.AudioFormat.SpeechAudioFormatInfo(
                ToMsEncodingFormat(netAudioFormatInfo.EncodingFormat),
                netAudioFormatInfo.SamplesPerSecond,
                netAudioFormatInfo.BitsPerSample,
                netAudioFormatInfo.ChannelCount,
                netAudioFormatInfo.AverageBytesPerSecond,
                netAudioFormatInfo.BlockAlign,
                netAudioFormatInfo.FormatSpecificData());

            return msAudioFormatInfo;
        }

        private static Microsoft.Speech.AudioFormat.EncodingFormat ToMsEncodingFormat(System.Speech.AudioFormat.EncodingFormat netEncodingFormat)
        {
            switch (netEncodingFormat)
            {
                case System.Speech.AudioFormat.EncodingFormat.ALaw:
                    return Microsoft.Speech.AudioFormat.EncodingFormat.ALaw;

                case System.Speech.AudioFormat.EncodingFormat.ULaw:
                    return Microsoft.Speech.AudioFormat.EncodingFormat.ULaw;

                // Pcm and any value not listed both map to Pcm.
                case System.Speech.AudioFormat.EncodingFormat.Pcm:
                default:
                    return Microsoft.Speech.AudioFormat.EncodingFormat.Pcm;
            }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cleanup runs only once. m_bDisposed is set after the block, including when the
        /// method is called with false.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (!m_bDisposed)
            {
                if (bDisposing)
                {
                    if (m_SpeechSynthesizerMS != null)
                    {
                        if (m_bSpeakCompletedEventHandlerRegisteredMS)
                        {
                            // Removing a new delegate for the same method on this instance
                            // detaches the one added in SpeakAsync, because delegates compare
                            // equal by target and method.
                            m_SpeechSynthesizerMS.SpeakCompleted -= new EventHandler<Microsoft.Speech.Synthesis.SpeakCompletedEventArgs>(SpeakCompleted);
                            m_bSpeakCompletedEventHandlerRegisteredMS = false;
                        }

                        m_SpeechSynthesizerMS.Dispose();
                        m_SpeechSynthesizerMS = null;
                    }

                    if (m_SpeechSynthesizerNet != null)
                    {
                        if (m_bSpeakCompletedEventHandlerRegisteredNet)
                        {
                            m_SpeechSynthesizerNet.SpeakCompleted -= new EventHandler<System.Speech.Synthesis.SpeakCompletedEventArgs>(SpeakCompleted);
                            m_bSpeakCompletedEventHandlerRegisteredNet = false;
                        }

                        m_SpeechSynthesizerNet.Dispose();
                        m_SpeechSynthesizerNet = null;
                    }

                    if (m_listVoiceInformations != null)
                    {
                        // Clear empties the same instance that GetAllVoiceInformations returned,
                        // so a list a caller still holds becomes empty as well.
                        m_listVoiceInformations.Clear();
                        m_listVoiceInformations = null;
                    }
                }
            }
            m_bDisposed = true;
        }

        #endregion
    }
}
