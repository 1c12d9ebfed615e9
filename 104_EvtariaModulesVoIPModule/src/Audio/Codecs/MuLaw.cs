namespace Evtaria.Modules.VoIPModule.Audio.Codecs
{
    /// <summary>
    /// G.711 mu-law: one byte per 16-bit linear sample (14 significant bits, biased by 0x84), all
    /// bits inverted.
    /// </summary>
    public static class MuLaw
    {
        private const int BIAS = 0x84;
        private const int CLIP = 32635;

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
            int nValue = sample;
            int nSign = (nValue >> 8) & 0x80;
            if (nSign != 0)
            {
                nValue = -nValue;
            }
            if (nValue > CLIP)
            {
                nValue = CLIP;
            }
            nValue += BIAS;
            int nExponent = 7;
            for (int nMask = 0x4000; (nValue & nMask) == 0 && nExponent > 0; nMask >>= 1)
            {
                nExponent--;
            }
            int nMantissa = (nValue >> (nExponent + 3)) & 0x0F;
            return (byte)~(nSign | (nExponent << 4) | nMantissa);
        }

        private static short Decode(byte encoded)
        {
            int nValue = ~encoded & 0xFF;
            int nExponent = (nValue >> 4) & 0x07;
            int nSample = ((((nValue & 0x0F) << 3) + BIAS) << nExponent) - BIAS;
            return (short)((nValue & 0x80) != 0 ? -nSample : nSample);
        }
    }
}
