using System;
using System.Collections.Generic;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.RTP
{
    public class RTPPayloadType
    {

        [Flags]
        public enum MediaTypes
        {
            Unknown = 0,
            Audio = 1,
            Video = 2,
            TelephoneEvent = 4,
        }


        [Flags]
        public enum TypeIDs
        {
            /*  http://www.iana.org/assignments/rtp-parameters
                6) The following changes have been made to the "RTP Payload
                Types" parameter registry:

                - "Real-time Transport Control Protocol (RTCP) packet types" (103-
                  198), all sub-ranges of this registry, are now marked "Reserved".
                  An IANA registration procedure applied to existing RTP profiles
                  conflicts with the different allocation procedure specified in RTP
                 and therefore is changed to reserved.*/

            /// <summary>
            /// A dynamic Payload type between 96 and 127
            /// </summary>
            Dynamic = -1,
            /// <summary>
            /// ITU-T .G711 PCMU doce with μ-law and 8000Suppression by DTMF and fax tones
            /// </summary>
            PCMU = 0,
            GSM = 3,
            G723 = 4,
            DVI4 = 5,
            DVI4_16000Hz = 6,
            /// <summary>
            /// Linear predictive coding
            /// </summary>
            LPC = 7,
            /// <summary>
            /// ITU-T .G711 PCMU doce with a-law and 8000Suppression by DTMF and fax tones
            /// </summary>
            PCMA = 8,
            G722 = 9,
            L16_2Channels = 10,
            L16=11,
            QCELP = 12,
            /// <summary>
            /// Comport noise
            /// </summary>
            CN = 13,
            MPA = 14,
            G728 = 15,
            DVI4_11025Hz = 16,
            DVI4_22050Hz = 17,
            G729 = 18,
            G726_40 = 112,
            G726_32 = 114,
            G726_24 = 115,
            G726_16 = 116,
            G729D = 117,
            G729E = 118,
            GSM_EFR = 119,
            L8 = 120,
            /// <summary>
            /// May be used for other encodings depending on the required history.
            /// </summary>
            RED = 121,
            VDVI = 122,
            CelB = 25,
            JPEG = 26,
            NV = 28,
            H261 = 31,
            MPV = 32,
            MP2T = 33,
            H263 = 34,
            H263_1998 = 123,


            Telephone_Event = 101,

        }


        public TypeIDs TypeID { get; set; }
        public int FormatID { get; set; }
        /// <summary>
        /// Name of the payload
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// For example 8000
        /// </summary>
        public int ClockRate { get; set; }
        /// <summary>
        /// Mono == 1
        /// </summary>
        public int Channels { get; set; }
        public MediaTypes MediaType { get; set; }

        public RTPPayloadType(int nFormat, string strName, int nClockrate, int nChannels, MediaTypes media)
        {
            FormatID = nFormat;
            Name = strName;
            ClockRate = nClockrate;
            Channels = nChannels;
            MediaType = media;
            TypeID = TypeIDs.Dynamic;
            Init();
        }

        public RTPPayloadType(TypeIDs pType, string strName, int nClockrate, int nChannels, MediaTypes media)
        {
            FormatID = (int)pType;
            Name = strName;
            ClockRate = nClockrate;
            Channels = nChannels;
            MediaType = media;
            TypeID = pType;
            Init();
        }

        /// <summary>
        /// When the BitPerSampel is 8 then this means 1 Byte pro Sample
        /// </summary>
        public uint BitsPerSample { get; private set; }

        /// <summary>
        /// Size of the payload inside a UDP packet in bytes
        /// With a 160 byte payload we have a length of 20ms
        /// 160 byte * 50 packets = 8000byte/sec
        /// If this value is -1 then the packet includes differing lenght
        /// </summary>
        public uint PayloadSize { get; private set; }

        private void Init()
        {
            PayloadSize = GetPayloadSize((int)TypeID);
            BitsPerSample = 8;
        }


        /// <summary>
        /// Only telephone events have a size of their own; every other type, whatever its codec,
        /// assumes 160 bytes.
        /// </summary>
        public static uint GetPayloadSize(int nTypeID)
        {
            switch (nTypeID)
            {
                case 101: /* telephone-event */
                    return 4; 
                default:
                    return 160;
            }
        }

        /// <summary>
        /// Returns the transmission interval in milliseconds 
        /// between two packets on the same RTPSession
        /// </summary>
        public uint PacketTransmissionInterval
        {
            get
            {
                // With PCMU, 8000 / 160 = 50 packets per second, so 1000 / 50 = 20 ms; a zero
                // packet rate here would divide by zero.
                return 1000 / PacketsPerSecond;
            }
        }


        /// <summary>
        /// Calculation of the number of packets per second
        /// </summary>
        public uint PacketsPerSecond
        {
            // Types with a clock rate of -1 turn into a very large unsigned rate, so their
            // interval rounds down to 0 ms.
            get { return (uint)ClockRate / SamplesPerPacket; }
        }

  

        /// <summary>
        /// Specifies the number of samples that will be transmitted 
        /// per rtp packet. We assume here that one sample is 8bit wide
        /// </summary>
        public uint SamplesPerPacket 
        { 
            // With 160 bytes at 8 bits each this gives 160 samples, which is also the timestamp
            // step per packet.
            get {return  (PayloadSize*8) / BitsPerSample;} 
        }

        public RTPPacket CreateRTPDefaultPacket(bool bSRTP)
        {
            RTPHeader header = new RTPHeader(){PayloadType = (ushort) this.FormatID,Version =2};
            byte[] payload = CreateRTPDefaultAudioPayload();
            if ( !bSRTP)
            {
                return new RTPPacket(header, payload);
            }
            else
            {
                return new SRTPPacket(header, payload);
            }
        }


        public byte[] CreateRTPDefaultAudioPayload()
        {
            // Zero-filled by default; types other than PCMU and PCMA keep these zero bytes as
            // their payload.
            byte[] bytesPayLoad = new byte[PayloadSize];
            switch (TypeID)
            {
                case TypeIDs.PCMU:
                    for (int i = 0; i < PayloadSize; i++)
                    {
                        // 0xFF is the µ-law code for silence, so the default PCMU packet is
                        // silent.
                        bytesPayLoad[i] = 0xFF;
                    }
                    break;
                case TypeIDs.PCMA:
                    for (int i = 0; i < PayloadSize; i++)
                    {
                        // 0xD5 is the A-law code for silence.
                        bytesPayLoad[i] = 0xD5;
                    }
                    break;
                default:
                    break;
            }
            return bytesPayLoad;
        }



        public List<RTPPacket> CreateRTPPackets(byte[] bytesData, bool bSRTP)
        {
            List<RTPPacket> list = new List<RTPPacket>();
            // Integer division drops a trailing partial block; input shorter than PayloadSize
            // yields an empty list.
            for (int i = 0; i < bytesData.Length / PayloadSize; i++)
            {
                byte[] data =new byte[PayloadSize];
                Buffer.BlockCopy(bytesData, (int)PayloadSize * i, data, 0, (int)PayloadSize);
                RTPPacket packet = CreateRTPPacket(data, bSRTP);
                list.Add(packet);
            }
            return list;
        }

        public RTPPacket CreateRTPPacket(byte[] bytesData, bool bSRTP)
        {
            // Shorter data is allowed and sent as is, without padding to the payload size.
            if (bytesData.Length > PayloadSize)
            {
                throw new ArgumentOutOfRangeException("Data must not be bigger than payload size");
            }

            RTPHeader header = new RTPHeader(){PayloadType = (ushort)this.FormatID, Version = 2};
          

            if (!bSRTP)
            {
                return new RTPPacket(header, bytesData);
            }
            else
            {
                return new SRTPPacket(header, bytesData);
            }
        }

        #region Static methods


        /// <summary>
        /// Returns the ITU-T .G711 PCMU doce with μ-law and 8000
        /// Suppression by DTMF and fax tones
        /// </summary>
        public static RTPPayloadType PCMU
        {
            // Each access builds a new instance, so changes to the returned object do not affect
            // later calls.
            get { return RTPPayloadType.FromTypeID(TypeIDs.PCMU); }
        }

        public static RTPPayloadType PCMA
        {
            get { return RTPPayloadType.FromTypeID(TypeIDs.PCMA); }
        }



        public static RTPPayloadType Telephone_Event 
        {
            get { return RTPPayloadType.FromTypeID(TypeIDs.Telephone_Event); }
        }

        /// <summary>
        /// Tries the name as given, then with dashes turned into underscores, so "GSM-EFR" maps to
        /// GSM_EFR.
        /// </summary>
        public static RTPPayloadType FromName(string strName)
        {
            //Try to parse it directly
            TypeIDs type = (TypeIDs)EnumHelper.ParseToEnum(typeof(TypeIDs), strName, true, TypeIDs.Dynamic);

            //if the above parsing not performs correctly, perhaps the payload has a different
            //name convention like "
            if (type.ToString().Equals(strName, StringComparison.CurrentCultureIgnoreCase) == false)
            {
                strName = strName.Replace("-", "_");
                type = (TypeIDs)EnumHelper.ParseToEnum(typeof(TypeIDs), strName, true, TypeIDs.Dynamic);
            }
            return FromTypeID(type);
        }

        public static RTPPayloadType FromTypeID(int nTypeID)
        {
            // Unknown numbers fall back to Dynamic, and FromTypeID then returns null for them.
            return FromTypeID((TypeIDs)EnumHelper.ParseToEnum(typeof(TypeIDs), nTypeID.ToString(), TypeIDs.Dynamic));
        }



        public static RTPPayloadType FromTypeID(TypeIDs typeID)
        {
            switch (typeID)
            {
                case TypeIDs.PCMU:
                    return new RTPPayloadType(typeID, "PCMU", 8000, 1, MediaTypes.Audio);
                case TypeIDs.GSM:
                    return new RTPPayloadType(typeID, "GSM", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G723:
                    return new RTPPayloadType(typeID, "G723", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.DVI4:
                    return new RTPPayloadType(typeID, "DVI4", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.DVI4_16000Hz:
                    return new RTPPayloadType(typeID, "DVI4", 16000, 1, MediaTypes.Audio);
                case TypeIDs.LPC:
                    return new RTPPayloadType(typeID, "LPC", 8000, 1, MediaTypes.Audio);
                case TypeIDs.PCMA:
                    return new RTPPayloadType(typeID, "PCMA", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.G722:
                    return new RTPPayloadType(typeID, "G722", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.L16_2Channels:
                    return new RTPPayloadType(typeID, "L16", 44100, 2,  MediaTypes.Audio);
                case TypeIDs.L16:
                    return new RTPPayloadType(typeID, "L16", 44100, 1, MediaTypes.Audio);
                case TypeIDs.QCELP:
                    return new RTPPayloadType(typeID, "QCELP", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.CN:
                    return new RTPPayloadType(typeID, "CN", 8000, 1, MediaTypes.Audio);
                case TypeIDs.MPA:
                    return new RTPPayloadType(typeID, "MPA", 90000, 1,  MediaTypes.Audio);
                case TypeIDs.G728:
                    return new RTPPayloadType(typeID, "G728", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.DVI4_11025Hz:
                    return new RTPPayloadType(typeID, "DVI4", 11025, 1, MediaTypes.Audio);
                case TypeIDs.DVI4_22050Hz:
                    return new RTPPayloadType(typeID, "DVI4", 22050,1,  MediaTypes.Audio);
                case TypeIDs.G729:
                    return new RTPPayloadType(typeID, "G729", 8000, 1,  MediaTypes.Audio);
                case TypeIDs.G726_40:
                    return new RTPPayloadType(typeID, "G726-40", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G726_32:
                    return new RTPPayloadType(typeID, "G726-32", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G726_24:
                    return new RTPPayloadType(typeID, "G726-24", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G726_16:
                    return new RTPPayloadType(typeID, "G726-16", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G729D:
                    return new RTPPayloadType(typeID, "G729D", 8000, 1, MediaTypes.Audio);
                case TypeIDs.G729E:
                    return new RTPPayloadType(typeID, "G729E", 8000, 1, MediaTypes.Audio);
                case TypeIDs.GSM_EFR:
                    return new RTPPayloadType(typeID, "GSM-EFR", 8000, 1, MediaTypes.Audio);
                case TypeIDs.L8:
                    // Clock rate -1 marks a type without a fixed rate here.
                    return new RTPPayloadType(typeID, "L8", unchecked((int)-1),  1,  MediaTypes.Audio);
                case TypeIDs.RED:
                    return new RTPPayloadType(typeID, "RED", unchecked((int)-1),  1, MediaTypes.Audio);
                case TypeIDs.VDVI:
                    return new RTPPayloadType(typeID, "VDVI", unchecked((int)-1), 1,  MediaTypes.Audio);
                case TypeIDs.CelB:
                    return new RTPPayloadType(typeID, "CelB", 90000,0,  MediaTypes.Video);
                case TypeIDs.JPEG:
                    return new RTPPayloadType(typeID, "JPEG", 90000, 0, MediaTypes.Video);
                case TypeIDs.NV:
                    return new RTPPayloadType(typeID, "NV", 90000, 0, MediaTypes.Video);
                case TypeIDs.H261:
                    return new RTPPayloadType(typeID, "H261", 90000, 0, MediaTypes.Video);
                case TypeIDs.MPV:
                    return new RTPPayloadType(typeID, "MPV", 90000, 0, MediaTypes.Video);
                case TypeIDs.MP2T:
                    return new RTPPayloadType(typeID, "MP2T", 90000, 1, MediaTypes.Audio | MediaTypes.Video);
                case TypeIDs.H263:
                    return new RTPPayloadType(typeID, "H263", 90000, 0, MediaTypes.Video);
                case TypeIDs.H263_1998:
                    return new RTPPayloadType(typeID, "H263_1998", 90000, 0, MediaTypes.Video);
                case TypeIDs.Telephone_Event:
                    return new RTPPayloadType(typeID, "telephone-event", 8000, 0,  MediaTypes.TelephoneEvent);
                // Dynamic and any unlisted value give null, so callers must check before use.
                default:
                    return null;
            }
        }

        #endregion
    }


}
