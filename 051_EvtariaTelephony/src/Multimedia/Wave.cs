using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Evtaria.Telephony.Multimedia
{
    /// <summary>
    /// Encoding of a wave file
    /// </summary>
    public class Wave
    {
        #region properties
        /// <summary>
        /// Gets or sets the audio format.
        /// </summary>
        /// <value>The audio format.</value>
        public Formats AudioFormat { get; set; }
        /// <summary>
        /// Gets or sets the number of channels (1 = mono, 2 = stereo).
        /// </summary>
        /// <value>The number of channels of the wave.</value>
        public ushort Channels { get; set; }
        /// <summary>
        /// Gets or sets the clock rate.
        /// </summary>
        /// <value>The clock rate.</value>
        public uint ClockRate { get; set; }
        /// <summary>
        /// Gets or sets the bits per sample (8, 16).
        /// </summary>
        /// <value>The bits per sample.</value>
        public ushort BitsPerSample { get; set; }
        /// <summary>
        /// Gets the block alignment (Channels * (int)(BitsPerSample / 8) => 2 for (8,16)bit mono; 4 for (8,16)bit stereo).
        /// </summary>
        /// <value>The block align.</value>
        public ushort BlockAlign
        {
            get
            {
                // Integer division drops partial bytes. For example, 16-bit stereo gives 2 * 2 =
                // 4, and 12 bits gives 1 byte per sample.
                return (ushort)(Channels * BytesPerSample);
            }
        }
        /// <summary>
        /// Gets the number of bytes per sample (BitsPerSample/8 => 1 or 2)
        /// </summary>
        /// <value>The bytes per sample.</value>
        public ushort BytesPerSample
        {
            get
            {
                return (ushort)(BitsPerSample / 8);
            }
        }
        /// <summary>
        /// Gets the bytes per second.
        /// </summary>
        /// <value>The bytes per sec.</value>
        public uint BytesPerSecond
        {
            get
            {
                // For example, 8000 Hz 8-bit mono gives 8000 * 1 = 8000, and 44100 Hz 16-bit
                // stereo gives 44100 * 4 = 176400.
                return ClockRate * BlockAlign;
            }
        }
        /// <summary>
        /// Gets or sets the audio data.
        /// </summary>
        /// <value>The audio data.</value>
        public byte[] AudioData { get; set; }

        /// <summary>
        /// Gets the additional wave sections as byte arrays
        /// The first part of the key defines the region ID/ FOURCC. "fmt " or "data" are skipped, other regions i.e. LIST are added.
        /// </summary>
        public Dictionary<string, byte[]> AdditionalWaveSections { get; private set; }
        #endregion properties

        /// <summary>
        /// Initializes a new instance of the <see cref="Wave"/> class.
        /// </summary>
        public Wave()
        {
            this.AdditionalWaveSections = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Converts this instance to byte representation.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            MemoryStream memoryStream = new MemoryStream();

            // The RIFF size excludes the first 8 bytes. For 8000 audio bytes: 44 + 8000 - 8 =
            // 8036. AudioData must not be null.
            uint nDataSize = (uint)(SIZE_OF_RIFF + AudioData.Length - ChunkMetaDataSize);

            // Used to identify the RIFF file format
            WriteToStream(memoryStream, Encoding.ASCII.GetBytes(RIFF)); //12 bytes
            // Size of the complete file (variable parts added)
            WriteToStream(memoryStream, BitConverter.GetBytes(nDataSize));
            // Used to identify the RIFF fie type
            WriteToStream(memoryStream, Encoding.ASCII.GetBytes(WAVE));
            // Used to identify the format chunk
            WriteToStream(memoryStream, Encoding.ASCII.GetBytes(FMT));
            // Chunk size (all constant)
            WriteToStream(memoryStream, BitConverter.GetBytes(16));

            // Write out format chunk
            WriteToStream(memoryStream, BitConverter.GetBytes((ushort)(AudioFormat)));
            // Every field is written little-endian, as BitConverter writes on the usual platforms.
            // Only the 16-byte standard format chunk is written.
            WriteToStream(memoryStream, BitConverter.GetBytes(Channels));
            WriteToStream(memoryStream, BitConverter.GetBytes(ClockRate)); //28 Byte
            WriteToStream(memoryStream, BitConverter.GetBytes(BytesPerSecond));
            WriteToStream(memoryStream, BitConverter.GetBytes(BlockAlign));
            WriteToStream(memoryStream, BitConverter.GetBytes(BitsPerSample));

            // data Chunk
            // Used to identify the data
            WriteToStream(memoryStream, Encoding.ASCII.GetBytes(DATA));
            // Size of the raw data
            WriteToStream(memoryStream, BitConverter.GetBytes((uint)(AudioData.Length)));
            // Write out raw data
            WriteToStream(memoryStream, AudioData);
            // AdditionalWaveSections are not written, so a parse-and-write round trip drops LIST
            // and other extra chunks.
            return memoryStream.ToArray();
        }
        /// <summary>
        /// Writes to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="byteData">The byte data.</param>
        private void WriteToStream(MemoryStream stream, byte[] byteData)
        {
            stream.Write(byteData, 0, byteData.Length);
        }
        /// <summary>
        /// Reads from stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="nBytes">The n bytes.</param>
        /// <returns></returns>
        private static byte[] ReadFromStream(MemoryStream stream, int nBytes)
        {
            byte[] arrayBytes = new byte[nBytes];
            // The read count is ignored. At the end of the stream the missing bytes stay zero.
            stream.Read(arrayBytes, 0, arrayBytes.Length);
            return arrayBytes;
        }

        /// <summary>
        /// Parses the specified byte audio content.
        /// </summary>
        /// <param name="byteContent">Content of the byte audio.</param>
        /// <returns></returns>
        public static Wave Parse(byte[] byteContent)
        {
            MemoryStream memoryStream = new MemoryStream(byteContent);
            try
            {
                Wave wave = new Wave();
                // All failures inside, including these, reach the caller wrapped as "Invalid WAVE
                // format".
                if (Encoding.ASCII.GetString(ReadFromStream(memoryStream, 4)) != RIFF) { throw new ApplicationException("NO RIFF field"); }
                // The declared RIFF size is read only to advance past it and is not checked.
                BitConverter.ToUInt32(ReadFromStream(memoryStream, 4), 0);
                if (Encoding.ASCII.GetString(ReadFromStream(memoryStream, 4)) != WAVE) { throw new ApplicationException("NO WAVE field"); }

                bool bParsedFormatChunk = false;
                bool bParsedDataChunk = false;
                // Stops when fewer than 5 bytes remain, so a trailing partial chunk header is
                // ignored.
                while (memoryStream.Position + 4 < memoryStream.Length)
                {
                    // Identifier for the wave sub chunk
                    string strFOURCC = Encoding.ASCII.GetString(ReadFromStream(memoryStream, 4));
                    // Chunk length
                    uint nChunkLength = BitConverter.ToUInt32(ReadFromStream(memoryStream, 4), 0);
                    // Rejects a chunk whose length exceeds the remaining bytes before any
                    // allocation is sized from it.
                    if (nChunkLength > memoryStream.Length - memoryStream.Position) { throw new ApplicationException("Invalid chunk length"); }
                    // Number of bytes already read from the chunk
                    uint nBytesRead = 0;

                    if (strFOURCC.Equals("fmt ", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (nChunkLength < SIZE_OF_STANDARD_FORMAT_CHUNK) { throw new ApplicationException("Invalid fmt header length"); }

                        // Enum.Parse accepts any numeric string, so format codes not listed in
                        // Formats still parse as undefined values.
                        wave.AudioFormat = (Wave.Formats)(Enum.Parse(typeof(Wave.Formats), BitConverter.ToUInt16(ReadFromStream(memoryStream, 2), 0).ToString()));
                        wave.Channels = BitConverter.ToUInt16(ReadFromStream(memoryStream, 2), 0);
                        wave.ClockRate = BitConverter.ToUInt32(ReadFromStream(memoryStream, 4), 0);
                        uint nBytesPerSec = BitConverter.ToUInt32(ReadFromStream(memoryStream, 4), 0);
                        ushort nBlockAlign = BitConverter.ToUInt16(ReadFromStream(memoryStream, 2), 0);
                        wave.BitsPerSample = BitConverter.ToUInt16(ReadFromStream(memoryStream, 2), 0);

                        // Check some invariants
                        // For uncompressed formats the stored byte rate and block align must match
                        // the values derived from rate, channels and bits, or the file is rejected.
                        if (wave.AudioFormat == Formats.PCM || wave.AudioFormat == Formats.IEEE_FLOAT || wave.AudioFormat == Formats.ALAW || wave.AudioFormat == Formats.MULAW)
                        {
                            if (nBytesPerSec != wave.BytesPerSecond) { throw new ApplicationException("Invalid Bytes Per Sec"); }
                            if (nBlockAlign != wave.BlockAlign) { throw new ApplicationException("Invalid Block Align"); }
                        }

                        // A longer fmt chunk, for example 18 bytes, leaves 2 bytes that are
                        // skipped below.
                        nBytesRead = SIZE_OF_STANDARD_FORMAT_CHUNK;
                        bParsedFormatChunk = true;
                    }
                    else if (strFOURCC.Equals("data", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Read the audio data
                        wave.AudioData = ReadFromStream(memoryStream, (int)(nChunkLength));
                        nBytesRead = nChunkLength;
                        bParsedDataChunk = true;
                    }
                    else //includes LIST sections like INFO List for setting Author Name
                    {
                        byte[] chunkData = ReadFromStream(memoryStream, (int)(nChunkLength));
                        // A repeated chunk ID makes Add throw, which rejects the whole file.
                        wave.AdditionalWaveSections.Add(strFOURCC, chunkData);
                        nBytesRead = nChunkLength;
                    }

                    // Ignore remaining bytes in the chunk
                    bool bPadded = (nChunkLength % 2) == 1;
                    nChunkLength -= nBytesRead;
                    if (nChunkLength > 0)
                    {
                        ReadFromStream(memoryStream, (int)(nChunkLength));
                    }
                    // Odd-sized chunks are followed by a pad byte
                    if (bPadded)
                    {
                        memoryStream.ReadByte();
                    }
                }
                // Both chunks are required, though in either order.
                if (!bParsedFormatChunk) { throw new ApplicationException("NO fmt field"); }
                if (!bParsedDataChunk) { throw new ApplicationException("NO data field"); }


                return wave;
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception.
                throw new ApplicationException("Invalid WAVE format", ex);
            }
        }

        /// <summary>
        /// Saves to file.
        /// </summary>
        /// <param name="strFilePath">The file path.</param>
        public void SaveToFile(string strFilePath)
        {
            byte[] data = ToBytes();
            // Overwrites any existing file at the path.
            File.WriteAllBytes(strFilePath, data);
        }
        /// <summary>
        /// Loads from file.
        /// </summary>
        /// <param name="strFilePath">The file path.</param>
        /// <returns></returns>
        public static Wave LoadFromFile(string strFilePath)
        {
            return Wave.Parse(File.ReadAllBytes(strFilePath));
        }
        #region enum Formats

        /// <summary>
        /// Represents the Audio Format which is used in the wave format header.
        /// </summary>
        public enum Formats : ushort
        {
            /// <summary>
            ///8 bit mono pulse code modulation
            /// </summary>
            PCM = 1,
            /// <summary>
            /// Microsoft Adaptive Differential Pulse Code Modulation ADPCM
            /// </summary>
            MS_ADPCM = 2,
            IEEE_FLOAT = 3,
            /// <summary>
            /// IBM Continuously Variable Slope Delta
            /// </summary>
            IBM_CVSD = 5,
            /// <summary>
            /// G.711 a-law: 8 bit Logarithmic Pulse Coded Modulation. Eight times the sample rate of a mu-law bit stream with a normalized bit rate of 64 kbps. It is used in Europe for the PCM coding of information
            /// according to the recommendations of the CCITT (ALAW)
            /// </summary>
            ALAW = 6,
            /// <summary>
            /// G.711 µ-law: 8 bit Logarithmic Pulse Coded Modulation. Eight times the sample rate of a mu-law bit stream with a normalized bit rate of 64 kbps. It is used in North America and Japan for the PCM coding of
            /// information according to the recommendations of the CCITT. (MULAW)
            /// </summary>
            MULAW = 7,
            /// <summary>
            /// Dialogic_OKI_ADPCM, available by installing Dialogic's driver package.
            /// </summary>
            OKI_ADPCM = 16,
            /// <summary>
            /// Intel DVI/IMA ADPCM (also labeled IMA_ADPCM) is one of several possible intellectual approaches to the problem of capturing digital audio and compressing it by a factor of four. It is currently used in
            /// many consumer-level sound capture cards. Download of the driver package removes the registry entry that caused WAVE_FORMAT_DVI_ADPCM to appear in the waveInGetDevCaps and waveOutGetDevCaps.
            /// </summary>
            DVI_IMA_ADPCM = 17,
            MEDIASPACE_ADPCM = 18,
            SIERRA_ADPCM = 19,
            G723_ADPCM = 20,
            /// <summary>
            /// Antex's proprietary ADPCM algorithm
            /// </summary>
            DIGISTD = 21,
            /// <summary>
            /// Antex's proprietary ADPCM algorithm
            /// </summary>
            DIGIFIX = 22,
            DIALOGIC_OKI_ADPCM = 23,
            YAMAHA_ADPCM = 32,
            SONARC = 33,
            /// <summary>
            /// DSP Group's TrueSpeech algorithm
            /// </summary>
            DSPGROUP_TRUESPEECH = 34,
            ECHOSC1 = 35,
            AUDIOFILE_AF36 = 36,
            APTX = 37,
            AUDIOFILE_AF10 = 38,
            DOLBY_AC2 = 48,
            /// <summary>
            /// Microsoft GSM 6.10 Audio Codec
            /// </summary>
            GSM610 = 49,
            ANTEX_ADPCME = 51,
            CONTROL_RES_VQLPC = 52,
            /// <summary>
            /// French-language Microsoft TTS known as Sakhr
            /// </summary>
            CONTROL_RES_VQLPC_2 = 53,
            DIGIADPCM = 54,
            CONTRO_RES_CR10 = 55,
            /// <summary>
            /// Xbox files
            /// </summary>
            NMS_VBXADPCM = 56,
            CS_IMAADPCM_Roland_RDAC = 57,
            G721_ADPCM = 64,
            MPEG1_Layer_I_II = 80,
            MPEG1_Layer_III = 85,
            /// <summary>
            /// Microsoft Xbox Audio Format, a variant of the IMA ADPCM Format. From microsoft direct x sdk, xmp.h file:
            /// (Games should beware of using this wFormatTag. It is only a few bits away from being re-used for the regular IMA format).
            /// </summary>
            Xbox_ADPCM = 105,
            CREATIVE_ADPCM = 512,
            CREATIVE_FASTSPEECH8 = 514,
            CREATIVE_FASTSPEECH10 = 515,
            FM_TOWNS_SND = 768,
            OLIGSM = 4096,
            OLIADPCM = 4097,
            OLICELP = 4098,
            OLISBC = 4099,
            OLIOPR = 4100,
        }
        #endregion enum Formats

        #region constants
        /// <summary>
        /// The size of the standard format chunk
        /// </summary>
        private const uint SIZE_OF_STANDARD_FORMAT_CHUNK = 16;
        /// <summary>
        /// Container for Multimedia data [FILE HEADER]
        /// </summary>
        private const string RIFF = "RIFF";
        /// <summary>
        /// The size of the complete wave header
        /// </summary>
        private const uint SIZE_OF_RIFF = 44;
        /// <summary>
        /// Sub Chunk id - Format chung [SUB CHUNK 1]
        /// </summary>
        private const string FMT = "fmt ";
        /// <summary>
        /// Sub Chunk id - data chung [SUB CHUNK 2]
        /// </summary>
        private const string DATA = "data";
        /// <summary>
        /// [FILE HEADER] file size - 8
        /// </summary>
        private const uint ChunkMetaDataSize = 8;
        /// <summary>
        /// Specifies the file contains waveform audio
        /// </summary>
        private const string WAVE = "WAVE";



        #endregion constants
    }
}
