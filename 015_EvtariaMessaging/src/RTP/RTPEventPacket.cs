/*
 * Converts between RTP telephone-event payloads and packet objects. Parse takes an RTPPacket whose
 * header and payload are already split and unpacks the four payload bytes into event ID, end flag,
 * reserved bit, volume and duration; GetDTMFSignal turns those fields into a DTMFSignal. In the
 * other direction, CreateDTMFRTPEventPackets builds ten packets for one DTMF signal through
 * CreateRTPEventPacket, which packs the same four-byte layout and lets the telephone-event payload
 * type wrap it in a packet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Evtaria.Common.Conversion;
using Evtaria.Messaging.DTMF;

namespace Evtaria.Messaging.RTP
{
    public class RTPEventPacket
    {



        public RTPHeader Header { get; set; }
        public ushort EventID { get; set; }
        public bool EndOfEvent { get; set; }
        public bool Reserved { get; set; }
        public ushort Volume { get; set; }
        public ushort EventDuration { get; set; }


        /// <summary>
        /// Parses a payload type Telephone_Event
        /// </summary>
        /// <param name="rtpPacket"></param>
        /// <returns></returns>
        public static RTPEventPacket Parse(RTPPacket rtpPacket)
        {
            RTPEventPacket retValue = new RTPEventPacket();
            retValue.Header = rtpPacket.Header;

            byte[] byteData = rtpPacket.Payload;

            // The payload needs four bytes: event, flags and volume, and a two-byte duration; any
            // bytes after the fourth are ignored.
            if (byteData == null || byteData.Length < 4)
            {
                throw new ArgumentException("Invalid Paket. Too few bytes");
            }

            retValue.EventID = byteData[0];
            byte mixedData = byteData[1];
            // Bit 7 of byte 1 is the end flag, bit 6 the reserved bit, and the low six bits the
            // volume (0 to 63); for example 0x8A gives end true, reserved false, volume 10.
            retValue.EndOfEvent = ((mixedData & 128) == 128);
            retValue.Reserved = ((mixedData & 64) == 64);
            retValue.Volume =(ushort)( mixedData & 63);

            // Bytes 2 and 3 carry the duration in network order; they are converted and then read
            // from the same payload array.
            BinaryConverter.BigEndianToSystemByteOrder(byteData, 2, 2);
            retValue.EventDuration = System.BitConverter.ToUInt16(byteData, 2);
  

            return retValue;

        }

        public bool IsDTMF
        {
            get 
            {//For DTMF RTP Event Packets PayloadType must be 101
                return Header.PayloadType == 101;
            }
        }

        public DTMFSignal GetDTMFSignal()
        {
            DTMFSignal  signal = DTMFSignal.Parse(EventID,  true);
            // The duration comes from the packet, not from DTMFSignal.Parse.
            signal.Duration = EventDuration;
            return signal;
        }
       

        private static RTPPacket CreateRTPEventPacket(ushort nEventID, ushort nDuration, bool bEndOfEvent,
            bool bSRTP)
        
        {
            byte mixedData = 0;
            // With the end flag the flags byte becomes 0x8A (138), otherwise 0x0A.
            if (bEndOfEvent)
            {
                mixedData |= 128;//Set the first bit
            }
            mixedData |= 10;//The attenuation of the dtmf tone in db (always negative) we set this to -10

            byte[] intData = System.BitConverter.GetBytes(nDuration);
            BinaryConverter.SystemByteOrderToBigEndian(intData);

            // The cast keeps only the low byte of the event ID.
            byte[] byterData = new byte[]{(byte)nEventID, mixedData, intData[0], intData[1]};


            // The header carries the telephone-event payload type; sequence number, timestamp and
            // SSRC keep the header defaults.
            return RTPPayloadType.Telephone_Event.CreateRTPPacket(byterData,bSRTP);

        }

        /// <summary>
        /// Creates a RTP packets stream of the specified DTMF
        /// </summary>
        /// <param name="dtmf"></param>
        /// <param name="bSRTP"></param>
        /// <returns></returns>
        public static List<RTPPacket> CreateDTMFRTPEventPackets(DTMFSignal dtmf, bool bSRTP)
        {
            // The durations below are computed in ushort and wrap past 65535; a base of 160 gives
            // 160, 160, 160, 320, 480, 640, 800, 960, 960, 960, while a base of 12000 times 6
            // gives 72000, which wraps to 6464.
            ushort nDuration = (ushort)dtmf.Duration;
            // Three packets with the base duration, then growing multiples up to six times, and
            // three final copies at six times with the end flag set.
            List<RTPPacket> rtpPackets = new List<RTPPacket>(){
            CreateRTPEventPacket((ushort)dtmf.Value, nDuration, false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, nDuration, false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, nDuration, false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*2), false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*3), false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*4), false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*5), false, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*6), true, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*6), true, bSRTP),
            CreateRTPEventPacket((ushort)dtmf.Value, (ushort)(nDuration*6), true, bSRTP),
            };

            return rtpPackets;
                                                                     

        }
    }

}
