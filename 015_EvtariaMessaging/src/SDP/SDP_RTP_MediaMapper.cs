/*
 * Converts between SDP rtpmap attributes and RTP payload type descriptions, in both directions.
 * The media type string of an SDPMedia picks the RTP media kind, which then decides which known
 * payload types may be reused.
 */
using System.Collections.Generic;

namespace Evtaria.Messaging.SDP {
	internal static class SDP_RTP_MediaMapper {

		public static SDPAttributeRTPMap SDPRTPMapFromPayloadType(RTP.RTPPayloadType rtpPayloadType) {
			// Channel counts below 2 are written as 1.
			return new SDPAttributeRTPMap(rtpPayloadType.FormatID, rtpPayloadType.Name, rtpPayloadType.ClockRate,
				(rtpPayloadType.Channels > 1 ? rtpPayloadType.Channels : 1));
		}

		public static RTP.RTPPayloadType RTPPayloadTypeFromSDPRTPMap(SDPAttributeRTPMap sdpRTPMap, RTP.RTPPayloadType.MediaTypes media) {

			// Known types are looked up by payload number first, then by encoding name; a match
			// counts only if its media kind equals the section's. For example, payload 0 on a
			// video section fails the first check and falls through.
			var rtpPayloadType = RTP.RTPPayloadType.FromTypeID(sdpRTPMap.PayloadType);
			if (rtpPayloadType != null && rtpPayloadType.MediaType == media)
				return rtpPayloadType;

			rtpPayloadType = RTP.RTPPayloadType.FromName(sdpRTPMap.EncodingName);
			if (rtpPayloadType != null && rtpPayloadType.MediaType == media)
				return rtpPayloadType;

			// When nothing matches, a new description is built from the rtpmap's own values.
			return new RTP.RTPPayloadType(sdpRTPMap.PayloadType, sdpRTPMap.EncodingName, sdpRTPMap.ClockRate,
				sdpRTPMap.Channels, media);
		}

		public static List<RTP.RTPPayloadType> RTPPayloadTypesFromSDPMedia(SDPMedia sdpMedia) {
			// A null media section yields null, while a section without rtpmaps yields an empty
			// list.
			if (sdpMedia == null) return null;
			var media = RTPMediaFromSDPMedia(sdpMedia);
			var r = new List<RTP.RTPPayloadType>();
			if (sdpMedia.RTPMaps != null) {
				foreach (var rtpMap in sdpMedia.RTPMaps) {
					r.Add(RTPPayloadTypeFromSDPRTPMap(rtpMap, media));
				}
			}
			return r;
		}

		public static RTP.RTPPayloadType.MediaTypes RTPMediaFromSDPMedia(SDPMedia sdpMedia) {
			// MediaTypes.Unknown is passed as the fallback value to ParseToEnum.
			return
				(RTP.RTPPayloadType.MediaTypes)
					Common.Conversion.EnumHelper.ParseToEnum(typeof(RTP.RTPPayloadType.MediaTypes), sdpMedia.MediaDescription.MediaType,
						true, RTP.RTPPayloadType.MediaTypes.Unknown);
		}

	}
}
