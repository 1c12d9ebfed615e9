/*
 * Maps wave audio to and from the two G.711 RTP payload types, PCMA and PCMU, and converts wave
 * sample data so a file can be used in a session running either one. Each method turns a payload
 * type into the matching Wave.Formats or speech encoding with the same two-branch test, and throws
 * InvalidOperationException for any other payload type. The helpers can be chained: swap the path
 * for a prepared _alaw or _mulaw copy, then either verify a loaded wave against the session format
 * or, when CanConvertWaveFormatToSupportedRTPAudioFormats allows it, convert it through
 * ConvertWave. ConvertWave mutates the Wave it is given, replacing AudioData, AudioFormat and
 * BitsPerSample.
 */
using System;
using System.IO;

using Evtaria.Messaging.RTP;
using Evtaria.Modules.VoIPModule.Audio.Codecs;
using Evtaria.Telephony.Multimedia;

using System.Speech.AudioFormat;

namespace Evtaria.Modules.VoIPModule.Audio
{
    /// <summary>
    /// Converts different audio formats and RTP payload types
    /// </summary>
    public static class AudioFormatManager
    {
        /// <summary>
        /// Rewrites strFilePath in place only when a sibling file with a payload-specific suffix
        /// exists; in every other case the path is left as given.
        /// </summary>
        internal static void CorrectAudioFilePathByRTPMedia(ref string strFilePath, RTPPayloadType rtpAudioFormat)
        {
            // First check if there exists an audio file formatted as required in the current system in the same directory
            // If there is, return it instead of the original audio file and do not overwrite the original one with the resampled version
            string strFileExtensionSpecifier = "";
            // If there exists an audio file with same file name and "_alaw" added in the same directory, return it instead
            // We do not check the content and content type of that audio file here
            if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMA)
            {
                strFileExtensionSpecifier = "_alaw";
            }
            // If there exists an audio file with same file name and "_mulaw" added in the same directory, return it instead
            // We do not check the content and content type of that audio file here
            else if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU)
            {
                strFileExtensionSpecifier = "_mulaw";
            }

            // Payload types other than PCMA and PCMU leave the suffix empty, so no lookup is made
            // and the path stays unchanged.
            if (!string.IsNullOrEmpty(strFileExtensionSpecifier))
            {
                string strResampledFileName = Path.GetFileNameWithoutExtension(strFilePath);
                strResampledFileName += strFileExtensionSpecifier;
                strResampledFileName += Path.GetExtension(strFilePath);
                // The suffix goes before the extension, so prompts/greeting.wav with PCMA yields
                // prompts/greeting_alaw.wav in the same directory.
                string strResampledFilePath = Path.Combine(Path.GetDirectoryName(strFilePath), strResampledFileName);

                // Only existence is tested; if the variant is missing, the caller keeps the
                // original path.
                if (File.Exists(strResampledFilePath))
                {
                    strFilePath = strResampledFilePath;
                }
            }
        }

        /// <summary>
        /// Derives the payload type from a wave that is already A-law or mu-law; PCM and every
        /// other format throw instead of being converted here. The wave's bits per sample, clock
        /// rate and channel count must each equal those of the payload type returned by
        /// RTPPayloadType.FromTypeID, or it throws as well.
        /// </summary>
        internal static RTPPayloadType CreateRTPAudioFormatFromWave(Wave wave)
        {
            RTPPayloadType.TypeIDs? payloadTypeID = null;
            if (wave.AudioFormat == Wave.Formats.ALAW)
            {
                payloadTypeID = RTPPayloadType.TypeIDs.PCMA;
            }
            else if (wave.AudioFormat == Wave.Formats.MULAW)
            {
                payloadTypeID = RTPPayloadType.TypeIDs.PCMU;
            }

            if (payloadTypeID != null)
            {
                // The cast unwraps the nullable, which is non-null inside this branch.
                RTPPayloadType payloadType = RTPPayloadType.FromTypeID((RTPPayloadType.TypeIDs)payloadTypeID);
                if (wave.BitsPerSample == payloadType.BitsPerSample
                    && wave.ClockRate == payloadType.ClockRate
                    && wave.Channels == payloadType.Channels)
                {
                    return payloadType;
                }
            }

            throw new InvalidOperationException("Cannot create RTP VOIP Session in audio format of given audio file.");
        }


        /// <summary>
        /// Returns silently only when the wave already matches the session format exactly: same
        /// companding, bits per sample, clock rate and channels. Any mismatch, or a payload type
        /// other than PCMA or PCMU, throws, and nothing is converted.
        /// </summary>
        internal static void VerifyWaveFormatByRTPAudioFormat(Wave wave, RTPPayloadType rtpAudioFormat)
        {
            Wave.Formats? waveFormat = null;
            if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMA)
            {
                waveFormat = Wave.Formats.ALAW;
            }
            else if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU)
            {
                waveFormat = Wave.Formats.MULAW;
            }
            if (waveFormat != null && waveFormat.Value == wave.AudioFormat && wave.BitsPerSample == rtpAudioFormat.BitsPerSample &&
                wave.ClockRate == rtpAudioFormat.ClockRate && wave.Channels == rtpAudioFormat.Channels)
            {
                return;
            }

            throw new InvalidOperationException("Format of audio file is not compatible with current VoiP Session");
        }

        /// <summary>
        /// Pre-check for ConvertWaveToRTPAudioFormat that accepts only PCM, mu-law or A-law at 8000
        /// Hz mono. Bits per sample is not tested, and no resampling or channel mixing is
        /// attempted, so a 16000 Hz or stereo file returns false.
        /// </summary>
        internal static bool CanConvertWaveFormatToSupportedRTPAudioFormats(Wave wave)
        {
            // Check audio format
            if (wave.AudioFormat == Wave.Formats.PCM
                || wave.AudioFormat == Wave.Formats.MULAW
                || wave.AudioFormat == Wave.Formats.ALAW)
            {
                // Check if sense of conversion
                if (wave.ClockRate != 8000
                    || wave.Channels != 1)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike VerifyWaveFormatByRTPAudioFormat, this compares only clock rate and channels with
        /// the session, not bits per sample or the source format. It then hands the pair to
        /// ConvertWave, which throws for pairs it cannot convert.
        /// </summary>
        internal static void ConvertWaveToRTPAudioFormat(Wave wave, RTPPayloadType rtpAudioFormat)
        {
            Wave.Formats? waveFormat = null;
            if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMA)
            {
                waveFormat = Wave.Formats.ALAW;
            }
            else if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU)
            {
                waveFormat = Wave.Formats.MULAW;
            }
            if (waveFormat != null
                && wave.ClockRate == rtpAudioFormat.ClockRate
                && wave.Channels == rtpAudioFormat.Channels)
            {
                ConvertWave(wave, (Wave.Formats)waveFormat);
                return;
            }

            throw new InvalidOperationException("Format of audio file is not compatible with current VoiP Session");
        }

        /// <summary>
        /// Converts the wave's samples in place between PCM, A-law and mu-law. 16-bit little-endian
        /// PCM is the pivot: A-law to mu-law and back decode to PCM and then re-encode. When source
        /// and destination are equal, it returns without touching the wave, even for 8-bit PCM.
        /// </summary>
        internal static void ConvertWave(Wave wave, Wave.Formats audioFormatDest)
        {
            Wave.Formats audioFormatSrc = wave.AudioFormat;
            byte[] audioData = wave.AudioData;

            if (audioFormatSrc == audioFormatDest)
            {
                return;
            }

            // 8-bit PCM is unsigned: each sample is widened to 16-bit little-endian first, so the
            // branches below read it as a 16-bit source.
            if (audioFormatSrc == Wave.Formats.PCM && wave.BitsPerSample == 8)
            {
                // Only the high byte of each widened sample is written and the low byte stays
                // zero. For example, 8-bit 0x80 becomes 0x0000 and 0xFF becomes 0x7F00 (32512).
                audioData = new byte[wave.AudioData.Length * 2];
                for (var i = 0; i < wave.AudioData.Length; i++)
                {
                    audioData[(i * 2) + 1] = (byte)(wave.AudioData[i] ^ 0x80);
                }
                // Setting 16 here lets the encode branches below halve it to the 8 bits of the
                // companded output.
                wave.BitsPerSample = 16;
            }

            if (audioFormatSrc == Wave.Formats.PCM && audioFormatDest == Wave.Formats.MULAW)
            {
                // Two bytes per sample, so 320 input bytes give 160 samples.
                short[] audioDataPCM = new short[audioData.Length / 2];
                var j = 0;
                for (var i = 0; i < audioData.Length; i += 2)
                {
                    // Little-endian assembly: bytes 0x34, 0x12 give 0x1234. The cast to short
                    // restores the sign, so bytes 0x00, 0xFF give -256.
                    var tempSample = (audioData[i + 1] << 8) | (audioData[i]);
                    audioDataPCM[j] = (short)tempSample;
                    j++;
                }

                wave.AudioData = MuLaw.EncodeFromPCM(audioDataPCM);
                wave.AudioFormat = audioFormatDest;
                // Mu-law stores one byte per 16-bit sample, so 16 becomes 8.
                wave.BitsPerSample /= 2;
                return;
            }

            if (audioFormatSrc == Wave.Formats.PCM && audioFormatDest == Wave.Formats.ALAW)
            {
                short[] audioDataPCM = new short[audioData.Length / 2];
                var j = 0;
                for (var i = 0; i < audioData.Length; i += 2)
                {
                    var tempSample = (audioData[i + 1] << 8) | (audioData[i]);
                    audioDataPCM[j] = (short)tempSample;
                    j++;
                }

                // This uses the same PCM unpacking as the mu-law branch, and A-law likewise stores
                // one byte per sample.
                wave.AudioData = ALaw.EncodeFromPCM(audioDataPCM);
                wave.AudioFormat = audioFormatDest;
                wave.BitsPerSample /= 2;
                return;
            }

            if (audioFormatSrc == Wave.Formats.MULAW && audioFormatDest == Wave.Formats.PCM)
            {
                // Each companded byte decodes to one short, which is split below into its low and
                // then its high byte. This doubles the data length and takes bits per sample from
                // 8 to 16.
                var audioDataPCM = MuLaw.DecodeToPCM(audioData);
                var audioDataByte = new byte[audioDataPCM.Length * 2];
                for (var i = 0; i < audioDataPCM.Length; i++)
                {
                    audioDataByte[i * 2] = (byte)audioDataPCM[i];
                    // The arithmetic shift keeps the sign, so -256 is written as 0x00, 0xFF, the
                    // same layout the encode branches read.
                    audioDataByte[(i * 2) + 1] = (byte)(audioDataPCM[i] >> 8);
                }

                wave.AudioData = audioDataByte;
                wave.AudioFormat = audioFormatDest;
                wave.BitsPerSample *= 2;
                return;
            }

            if (audioFormatSrc == Wave.Formats.ALAW && audioFormatDest == Wave.Formats.PCM)
            {
                var audioDataPCM = ALaw.DecodeToPCM(audioData);
                var audioDataByte = new byte[audioDataPCM.Length * 2];
                for (var i = 0; i < audioDataPCM.Length; i++)
                {
                    audioDataByte[i * 2] = (byte)audioDataPCM[i];
                    audioDataByte[(i * 2) + 1] = (byte)(audioDataPCM[i] >> 8);
                }

                wave.AudioData = audioDataByte;
                wave.AudioFormat = audioFormatDest;
                wave.BitsPerSample *= 2;
                return;
            }

            if (audioFormatSrc == Wave.Formats.ALAW && audioFormatDest == Wave.Formats.MULAW)
            {
                // Transcoding passes through PCM, but the sample count and the 8 bits per sample
                // do not change, so BitsPerSample is left alone.
                var audioDataMuLaw = MuLaw.EncodeFromPCM(ALaw.DecodeToPCM(audioData));
                wave.AudioData = audioDataMuLaw;
                wave.AudioFormat = audioFormatDest;
                return;
            }

            if (audioFormatSrc == Wave.Formats.MULAW && audioFormatDest == Wave.Formats.ALAW)
            {
                wave.AudioData = ALaw.EncodeFromPCM(MuLaw.DecodeToPCM(audioData));
                wave.AudioFormat = audioFormatDest;
                return;
            }

            // Reached when either format is outside PCM, A-law and mu-law.
            throw new InvalidOperationException("Format of audio file is not compatible with current VoiP Session");
        }

        /// <summary>
        /// Builds a Wave header in the session format with AudioData left unset. Only PCMA and PCMU
        /// are accepted, and the payload's numeric fields are narrowed to the Wave's ushort and
        /// uint fields.
        /// </summary>
        public static Wave CreateWaveFromRTPAudioFormat(RTPPayloadType rtpAudioFormat)
        {
            Wave.Formats? waveFormat = null;
            if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMA)
            {
                waveFormat = Wave.Formats.ALAW;
            }
            else if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU)
            {
                waveFormat = Wave.Formats.MULAW;
            }

            if (waveFormat == null)
            {
                throw new InvalidOperationException("Cannot create wave audio file in audio format of current VoiP Session.");
            }

            var wave = new Wave
            {
                AudioFormat = waveFormat.Value,
                BitsPerSample = (ushort)rtpAudioFormat.BitsPerSample,
                Channels = (ushort)rtpAudioFormat.Channels,
                ClockRate = (uint)rtpAudioFormat.ClockRate
            };

            return wave;
        }
        /// <summary>
        /// Describes the session format to System.Speech in A-law or mu-law, throwing for any other
        /// payload type.
        /// </summary>
        internal static SpeechAudioFormatInfo GetSpeechAudioFormatFromRTPAudioFormat(RTPPayloadType rtpAudioFormat)
        {
            System.Speech.AudioFormat.EncodingFormat? speechEncodingFormat = null;
            if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMA)
            {
                speechEncodingFormat = System.Speech.AudioFormat.EncodingFormat.ALaw;
            }
            else if (rtpAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU)
            {
                speechEncodingFormat = System.Speech.AudioFormat.EncodingFormat.ULaw;
            }

            if (speechEncodingFormat == null)
            {
                throw new InvalidOperationException("Cannot initialize Speech engine in audio format of current VoiP Session.");
            }

            var bitsPerSample = (int)rtpAudioFormat.BitsPerSample;
            // The sample rate comes from packetization, not from ClockRate. For example, 160
            // samples per packet at 50 packets per second gives 8000.
            var samplesPerSecond = (int)(rtpAudioFormat.SamplesPerPacket * rtpAudioFormat.PacketsPerSecond);
            // With 8 bits per sample, that example gives 8000 bytes per second and, for one
            // channel, a block align of 1 byte.
            var averageBytesPerSecond = samplesPerSecond * bitsPerSample / 8;
            var blockAlign = rtpAudioFormat.Channels * bitsPerSample / 8;

            // The final null passes no format-specific extra data.
            return new SpeechAudioFormatInfo((System.Speech.AudioFormat.EncodingFormat)speechEncodingFormat, samplesPerSecond, bitsPerSample, rtpAudioFormat.Channels, averageBytesPerSecond, blockAlign, null);
        }
    }
}
