// Stands in for the .NET Framework's System.Speech (speech synthesis), which Mono does not ship
// and which works on Windows only. The synthesizer offers one voice and "speaks" silence: for each
// text it writes to the output stream as much silent audio, in the format asked for, as reading
// the text aloud would take. Built with MICROSOFT_SPEECH defined, the same file stands in for
// Microsoft.Speech, the synthesizer of the Microsoft Speech Platform runtime (stubs/Microsoft.Speech).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
#if MICROSOFT_SPEECH
using Microsoft.Speech.AudioFormat;

namespace Microsoft.Speech.Synthesis
#else
using System.Speech.AudioFormat;

namespace System.Speech.Synthesis
#endif
{
    public enum VoiceGender
    {
        NotSet = 0
    }

    public enum VoiceAge
    {
        NotSet = 0
    }

    public class VoiceInfo
    {
        internal VoiceInfo(string strName, CultureInfo culture)
        {
            Id = strName;
            Name = strName;
            Description = strName + " - " + culture.DisplayName;
            Culture = culture;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public CultureInfo Culture { get; private set; }

        public VoiceGender Gender { get { return VoiceGender.NotSet; } }

        public VoiceAge Age { get { return VoiceAge.NotSet; } }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo)
        {
            VoiceInfo = voiceInfo;
            Enabled = true;
        }

        public VoiceInfo VoiceInfo { get; private set; }

        public bool Enabled { get; set; }
    }

    public class SpeakCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal SpeakCompletedEventArgs(Exception error) : base(error, false, null)
        {
        }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        /// <summary>
        /// Milliseconds of audio per character of text at rate 0.
        /// </summary>
        private const int MS_PER_CHARACTER = 70;

        private static readonly InstalledVoice s_Voice = new InstalledVoice(new VoiceInfo("Stand-in Voice", new CultureInfo("en-US")));

        private Stream m_Output;
        private SpeechAudioFormatInfo m_OutputFormat;

        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public int Volume { get; set; } = 100;

        /// <summary>
        /// -10 (slowest) to 10 (fastest).
        /// </summary>
        public int Rate { get; set; }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            return new ReadOnlyCollection<InstalledVoice>(new[] { s_Voice });
        }

        public void SelectVoice(string name)
        {
            if (name != s_Voice.VoiceInfo.Name)
                throw new ArgumentException("Voice '" + name + "' is not installed.", "name");
        }

        public void SetOutputToAudioStream(Stream audioDestination, SpeechAudioFormatInfo formatInfo)
        {
            m_Output = audioDestination ?? throw new ArgumentNullException("audioDestination");
            m_OutputFormat = formatInfo ?? throw new ArgumentNullException("formatInfo");
        }

        public void Speak(string textToSpeak)
        {
            if (m_Output == null)
                throw new InvalidOperationException("No output is set.");

            // Rate 10 reads three times as fast as rate 0, rate -10 three times as slow.
            double dSeconds = (textToSpeak ?? "").Length * MS_PER_CHARACTER / 1000.0 * Math.Pow(3.0, -Rate / 10.0);
            int nBlockAlign = Math.Max(1, m_OutputFormat.BlockAlign);
            int nLength = (int)(dSeconds * m_OutputFormat.AverageBytesPerSecond) / nBlockAlign * nBlockAlign;

            // The value of silence: 0xD5 in A-law, 0xFF in µ-law, 0 in signed PCM (128 for 8 bit).
            byte bSilence = m_OutputFormat.EncodingFormat == EncodingFormat.ALaw ? (byte)0xD5
                : m_OutputFormat.EncodingFormat == EncodingFormat.ULaw ? (byte)0xFF
                : m_OutputFormat.BitsPerSample == 8 ? (byte)0x80 : (byte)0;
            byte[] silence = new byte[nLength];
            for (int i = 0; i < nLength; i++)
                silence[i] = bSilence;
            m_Output.Write(silence, 0, nLength);
        }

        public void SpeakAsync(string textToSpeak)
        {
            Task.Run(() =>
            {
                Exception error = null;
                try { Speak(textToSpeak); }
                catch (Exception e) { error = e; }
                SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs(error));
            });
        }

        public void Dispose()
        {
            m_Output = null;
        }
    }
}
