using System;
using System.Collections.Generic;

using Evtaria.Messaging.RTP;
using Evtaria.Messaging.SDP;
using System.Linq;

namespace Evtaria.Messaging.SIP
{
	/// <summary>
	/// Media-spezifische Daten für SIPVoIPSession.
	/// </summary>
	public class SIPVoIPMediaChain
	{
		#region private classes

		/// <summary>
		/// Pairs one payload type with the transport port it is offered on.
		/// </summary>
		private class MediaContainer
		{
			public int Port { get; set; }
			public RTPPayloadType RtpMedia { get; set; }
		}
		#endregion

		#region private properties

		private List<MediaContainer> MediaChain { get; set; }

		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the SIPVoIPMediaChain class.
		/// </summary>
		public SIPVoIPMediaChain()
		{
			this.MediaChain = new List<MediaContainer>();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Adds an RTP Media Type and Transport Port to the media chain.
		/// </summary>
		/// <param name="rtpMedia">The RTP Media Type.</param>
		/// <param name="nPort">The Transport Port for the Media.</param>
		public void AddMedia(RTPPayloadType rtpMedia, int nPort)
		{
			// Entries keep insertion order, which becomes the order of payload maps in the offer.
			MediaContainer media = new MediaContainer() { Port = nPort, RtpMedia = rtpMedia };
			this.MediaChain.Add(media);
		}
		/// <summary>
		/// Create single SDPMedia objects from the media chain.
		/// </summary>
		/// <param name="bUseSecureRTP">Determines if SDP cryptos should be used for Secure RTP.</param>
		/// <returns>List of created SDPMedia objects.</returns>
		public List<SDPMedia> CreateSDPMediaChain(bool bUseSecureRTP)
		{
			List<SDPMedia> sdpMedias = new List<SDPMedia>();

			foreach (MediaContainer rtpEntry in this.MediaChain)
			{
				string mediaType = (rtpEntry.RtpMedia.MediaType == RTPPayloadType.MediaTypes.Video ? "video" : "audio");
				SDPMedia sdpEntry = null;

				// Entries that share port and media type are merged into one media line, e.g. two
				// audio codecs on 4000 yield one "audio 4000" line with two maps.
				foreach (SDPMedia existingSdpEntry in sdpMedias)
				{
					if (existingSdpEntry.MediaDescription.Port == rtpEntry.Port
						&& existingSdpEntry.MediaDescription.MediaType == mediaType)
					{
						sdpEntry = existingSdpEntry;
						break;
					}
				}
				if (sdpEntry == null)
				{
					// The transport profile switches to the secure variant when Secure RTP is
					// requested.
					sdpEntry = new SDPMedia(mediaType, (bUseSecureRTP ? "RTP/SAVP" : "RTP/AVP"), rtpEntry.Port);
					sdpMedias.Add(sdpEntry);
				}

				SDPAttributeRTPMap rtpmap = SDP_RTP_MediaMapper.SDPRTPMapFromPayloadType(rtpEntry.RtpMedia);
				sdpEntry.AddRTPMap(rtpmap);

				if (bUseSecureRTP)
				{
					// The crypto list is replaced, not appended, so each media line carries
					// exactly these two suites, tagged 1 and 2.
					sdpEntry.Cryptos = new SDPAttributeCrypto[] { new SDPAttributeCrypto(1, SRTPCryptoSuite.CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80, true), new SDPAttributeCrypto(2, SRTPCryptoSuite.CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_32, true) };
				}
			}

			return sdpMedias;
		}
		#endregion
	}
}
