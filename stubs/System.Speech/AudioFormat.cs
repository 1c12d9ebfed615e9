// Stands in for the .NET Framework's System.Speech (speech synthesis), which Mono does not ship
// and which works on Windows only. This part holds the audio formats the synthesizer writes.
namespace System.Speech.AudioFormat
{
    public enum EncodingFormat
    {
        Pcm = 1,
        ALaw = 6,
        ULaw = 7
    }

    public enum AudioBitsPerSample
    {
        Eight = 8,
        Sixteen = 16
    }

    public enum AudioChannel
    {
        Mono = 1,
        Stereo = 2
    }

    public class SpeechAudioFormatInfo
    {
        private readonly byte[] m_FormatSpecificData;

        public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount, int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData)
        {
            EncodingFormat = encodingFormat;
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = bitsPerSample;
            ChannelCount = channelCount;
            AverageBytesPerSecond = averageBytesPerSecond;
            BlockAlign = blockAlign;
            m_FormatSpecificData = formatSpecificData ?? new byte[0];
        }

        public SpeechAudioFormatInfo(int samplesPerSecond, AudioBitsPerSample bitsPerSample, AudioChannel channel)
            : this(EncodingFormat.Pcm, samplesPerSecond, (int)bitsPerSample, (int)channel,
                  samplesPerSecond * (int)bitsPerSample / 8 * (int)channel, (int)bitsPerSample / 8 * (int)channel, null)
        {
        }

        public EncodingFormat EncodingFormat { get; private set; }

        public int SamplesPerSecond { get; private set; }

        public int BitsPerSample { get; private set; }

        public int ChannelCount { get; private set; }

        public int AverageBytesPerSecond { get; private set; }

        public int BlockAlign { get; private set; }

        public byte[] FormatSpecificData()
        {
            return (byte[])m_FormatSpecificData.Clone();
        }
    }
}
