namespace Evtaria.Modules.VoIPModule.Audio.Codecs
{
    /// <summary>
    /// G.711 A-law: one byte per 16-bit linear sample (13 significant bits), even bits inverted.
    /// </summary>
    public static class ALaw
    {
        public static byte[] EncodeFromPCM(short[] samples)
        {
            byte[] encoded = new byte[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                encoded[i] = Encode(samples[i]);
            }
            return encoded;
        }

        public static short[] DecodeToPCM(byte[] encoded)
        {
            short[] samples = new short[encoded.Length];
            for (int i = 0; i < encoded.Length; i++)
            {
                samples[i] = Decode(encoded[i]);
            }
            return samples;
        }

        private static byte Encode(short sample)
        {
            int nSign = (sample >> 8) & 0x80;
            int nValue = sample >> 3;
            if (nSign != 0)
            {
                nValue = -nValue - 1;
            }
            if (nValue > 0xFFF)
            {
                nValue = 0xFFF;
            }
            int nSegment = 0;
            while (nSegment < 7 && (nValue >> (nSegment + 5)) != 0)
            {
                nSegment++;
            }
            int nMantissa = nSegment == 0 ? (nValue >> 1) & 0x0F : (nValue >> nSegment) & 0x0F;
            return (byte)((nSign | (nSegment << 4) | nMantissa) ^ 0xD5);
        }

        private static short Decode(byte encoded)
        {
            int nValue = encoded ^ 0x55;
            int nSegment = (nValue >> 4) & 0x07;
            int nSample = ((nValue & 0x0F) << 4) + 8;
            if (nSegment != 0)
            {
                nSample = (nSample + 0x100) << (nSegment - 1);
            }
            return (short)((nValue & 0x80) != 0 ? nSample : -nSample);
        }
    }
}
