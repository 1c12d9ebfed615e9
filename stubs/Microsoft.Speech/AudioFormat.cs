// Stands in for Microsoft.Speech, the synthesizer of the Microsoft Speech Platform runtime, which
// can't be had here. This part holds the audio formats the synthesizer writes.
namespace Microsoft.Speech.AudioFormat
{
    public enum EncodingFormat
    {
        Pcm = 1,
        ALaw = 6,
        ULaw = 7
    }

    public class SpeechAudioFormatInfo
    {
        public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount, int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData)
        {
            EncodingFormat = encodingFormat;
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = bitsPerSample;
            ChannelCount = channelCount;
            AverageBytesPerSecond = averageBytesPerSecond;
            BlockAlign = blockAlign;
        }

        public EncodingFormat EncodingFormat { get; private set; }

        public int SamplesPerSecond { get; private set; }

        public int BitsPerSample { get; private set; }

        public int ChannelCount { get; private set; }

        public int AverageBytesPerSecond { get; private set; }

        public int BlockAlign { get; private set; }
    }
}
