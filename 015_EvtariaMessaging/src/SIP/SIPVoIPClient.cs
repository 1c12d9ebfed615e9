/*
 * Adds voice-over-IP calls to the base SIP client: it builds SDP offers and answers, allocates RTP
 * sockets from a configurable even-port range, negotiates codecs and SRTP crypto against the
 * remote SDP, and tracks the resulting sessions. Outgoing calls go through InviteVoipSession and
 * incoming ones through AcceptIncommingCall; both end with a started session in VoIPSessions that
 * has the cleanup and re-invite handlers attached. Ports are reserved in a static set shared by
 * all instances and mapped to sockets in a per-instance dictionary, and the teardown paths remove
 * a port from both. HandleReInvite and SetSessionMediaState renegotiate an established session,
 * while the two transfer methods send REFER and wait for a NOTIFY carrying the outcome.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Evtaria.Common.Logging;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.SIP.Transactions;
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.SIP
{
    /// <summary>
    /// Negotiated media always goes through CreateMatchingMedias, and the first rtpmap of each
    /// matched media decides the payload type given to the RTP session.
    /// </summary>
    public class SIPVoIPClient : SIPClient
    {
        /// <summary>
        /// Static, so every SIPVoIPClient in the process draws from the same reservation set and
        /// two clients cannot be given the same RTP port. All access locks on the set itself. Only
        /// the even RTP port is recorded; the RTCP port (RTP port + 1) is implied, not reserved.
        /// </summary>
        private static HashSet<int> RTPPortsInUse { get; set; } = new HashSet<int>();

        /// <summary>
        /// Timeout for an invite after ack received in milliseconds. 
        /// 0 -> default timeout, -1 -> no timeout
        /// </summary>
        public int CallTimeout { get; set; }

        /// <summary>
        /// Timeout for provisional (1xx) responses to an invite.
        /// 0 -> default timeout, -1 -> no timeout
        /// </summary>
        public int ProceedingTimeout { get; set; } 

        /// <summary>
        /// If true the RTP QOS DiffServ is enabled.
        /// </summary>
        public bool EnableQOS { get; set; }

        /// <summary>
        /// Number of attempts to re-invite if initial invite fails. 
        /// </summary>
        public int ReInviteAttempts { get; set; }

        /// <summary>
        /// Status codes of final responses to an INVITE request where no
        /// re-invite should be triggered even if ReInviteAttempts > 0.
        /// </summary>
        public int[] DontReInviteOnResponseStatusCodes { get; set; }

        /// <summary>
        /// Number of milliseconds the client waits until a new invite request.
        /// 0 -> no sleep before retry
        /// </summary>
        public int ReInviteSleepTimeInMS { get; set; }

        /// <summary>
        /// List of sessions established with this client or received bye by this client.
        /// </summary>
        public List<SIPVoIPSession> VoIPSessions { get; private set; }
        
        /// <summary>
        /// Determines if SIPParser logs communication over the wire into logfile. 
        /// </summary>
        public bool LogRTPCommunication { get; set; }

        /// <summary>
        /// Determines whether TransportRTCP sockets will be used or not.
        /// </summary>
        public bool EnableRTCP { get; set; }

        /// <summary>
        /// Start of port range for RTP sockets. 
        /// </summary>
        public int RTPPortRangeBegin { get; set; }

        /// <summary>
        /// End of port range for RTP sockets.
        /// </summary>
        public int RTPPortRangeEnd { get; set; }

        /// <summary>
        /// Last port bound to RTP for debug purposes.
        /// </summary>
        public int RTPPortLastUsed { get; set; }

        /// <summary>
        /// Maps a local RTP port to the socket bound on it. Sockets are found here by the port
        /// written into an SDP media (LocalPort). An entry is added only together with a
        /// reservation in RTPPortsInUse, and the release paths remove both.
        /// </summary>
        ConcurrentDictionary<int, RTPSocket> m_dictRTPSocket = new();

        /// <summary>
        /// Loggers are passed to sockets when they are created and again whenever this property is
        /// set.
        /// </summary>
        CTraceLogger m_RTPLogger = CTraceLogger.GetDefaultLogger();
        public CTraceLogger RTPLogger
        {
            get { return m_RTPLogger; }

            // Replacing the logger also reassigns it on every socket currently in the port map, so
            // running streams log to the new logger at once; sockets created later get it in
            // CreateNewRTPSocket.
            set
            {
                m_RTPLogger = value;
                foreach (RTPSocket rtpSocket in m_dictRTPSocket.Values)
                {
                    rtpSocket.Logger = value;
                }
            }
        }

        /// <summary>
        /// The defaults give the port range 25000–25499, which holds the 250 even ports 25000,
        /// 25002 … 25498. They also set a 30 s call timeout and a 10 s proceeding timeout, no
        /// INVITE retries, an empty list of status codes exempt from retry, and a 1 s pause between
        /// retries.
        /// </summary>
        public SIPVoIPClient(Transport transport)
            : base(transport)
        {
            MediaChain = new();
            VoIPSessions = new();

            RTPPortRangeBegin = 25000;
            RTPPortRangeEnd = 25499;
            CallTimeout = 30000;
            ProceedingTimeout = 10000;
            ReInviteAttempts = 0;
            DontReInviteOnResponseStatusCodes = new int[0];
            ReInviteSleepTimeInMS = 1000;
        }

        #region SIPClient

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Shuts down every tracked session before the base client stops its transports. Errors
        /// while stopping or cleaning up one session are logged and do not keep the remaining
        /// sessions from being released.
        /// </summary>
        public override void Stop()
        {
            lock (VoIPSessions)
            {
                // Iterates a snapshot because CleanUpAfterVoipSession removes the session from
                // VoIPSessions; it takes the same lock again on this thread, which is allowed
                // because Monitor locks are reentrant.
                foreach (var session in VoIPSessions.ToArray())
                {
                    try
                    {
                        if (session.IsStarted)
                            session.Stop();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(this, nameof(Stop), "", $"Error stopping session: {Logger.FormatExceptionLogString(e)}.");
                    }

                    try
                    {
                        CleanUpAfterVoipSession(session);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(this, nameof(Stop), "", $"Error cleaning up session: {Logger.FormatExceptionLogString(e)}.");
                    }
                }
                // Clears whatever entries the per-session cleanup did not remove.
                VoIPSessions.Clear();
            }
            base.Stop();
        }

        #endregion

        /// <summary>
        /// Allocates and binds one RTP (and optionally RTCP) socket for a media. The first payload
        /// type of the media is used only for QoS marking. An SRTP context is built only when the
        /// media has a local crypto and a remote crypto. Ports are scanned upward, and the first
        /// one that can be reserved and bound is returned.
        /// </summary>
        RTPSocket CreateNewRTPSocket(SDPMedia sdpMedia)
        {
            RTPPayloadType rtpPayloadType = SDP_RTP_MediaMapper.RTPPayloadTypesFromSDPMedia(sdpMedia)[0];
            SRTPCryptoContext cryptoContext = ((sdpMedia.Cryptos != null) && (sdpMedia.Cryptos.Length > 0) && (sdpMedia.CryptoRemote != null))
                ? new SRTPCryptoContext(sdpMedia.Cryptos[0].CryptoInfo, sdpMedia.CryptoRemote.CryptoInfo) : null;

            // RTP uses even ports and RTCP the next odd one. An odd begin is rounded up, so with
            // RangeBegin 25001 the scan tries 25002, 25004 … up to RangeEnd. If begin is greater
            // than end, no port is tried and the method throws.
            for (int nPort = RTPPortRangeBegin % 2 == 0 ? RTPPortRangeBegin : RTPPortRangeBegin + 1; nPort <= RTPPortRangeEnd; nPort+=2)
            {
                // This first check only avoids building sockets for ports that are visibly taken.
                // Another thread may still claim the port before the reservation further down,
                // which is why it is checked again there.
                lock (RTPPortsInUse)
                {
                    if (RTPPortsInUse.Contains(nPort))
                    {
                        continue;
                    }
                }

                // Ports already held by this instance are skipped without building transports.
                if (!m_dictRTPSocket.ContainsKey(nPort))
                {
                    try
                    {
                        // The RTP socket binds to the same local address as the SIP transport, on
                        // the candidate port. The RTCP transport exists only when EnableRTCP is
                        // set.
                        TransportUDP transportRTP = new() { LocalEndPoint = new(SIPTransport.LocalEndPoint.Address, nPort), Identifier = "RTP" };
                        TransportUDP transportRTCP = EnableRTCP ? new() { LocalEndPoint = new(SIPTransport.LocalEndPoint.Address, nPort + 1), Identifier = "RTCP" } : null;
                        RTPSocket rtpSocket = new(transportRTP, transportRTCP, SynchronousDataReceiver) { Logger = RTPLogger, LogRTPCommunication = LogRTPCommunication, CryptoContext = cryptoContext };

                        if (EnableQOS)
                            rtpSocket.EnableQualityOfServiceForPayloadType(rtpPayloadType);

                        // The reservation in the shared set and the registration in this
                        // instance's map happen under one lock so the two stay consistent. A false
                        // Add means another thread reserved the port after the first check, so the
                        // scan moves on.
                        lock (RTPPortsInUse)
                        {
                            if (!RTPPortsInUse.Add(nPort))
                            {
                                continue;
                            }

                            // If the map already holds this port, the reservation just made is
                            // undone so the port is not leaked.
                            if (!m_dictRTPSocket.TryAdd(nPort, rtpSocket))
                            {
                                RTPPortsInUse.Remove(nPort);
                                continue;
                            }
                        }

                        // Binding happens only after the port is reserved. If Bind throws, the
                        // catch below drops both the reservation and the map entry and the scan
                        // continues with the next even port.
                        rtpSocket.Bind(false);
                        // Records the port for diagnostics only; nothing in this class reads it
                        // back.
                        RTPPortLastUsed = nPort;

                        return rtpSocket;
                    }
                    catch (Exception e)
                    {
                        // Any failure for this port, such as an address already taken by another
                        // process, releases the port from both structures and tries the next
                        // candidate instead of aborting the whole allocation.
                        lock (RTPPortsInUse)
                        {
                            RTPPortsInUse.Remove(nPort);
                        }

                        m_dictRTPSocket.TryRemove(nPort, out _);

                        Logger.LogWarn(this, nameof(CreateNewRTPSocket), "", $"Error binding RTP Socket at port {nPort}: {e.Message}");
                        continue;
                    }
                }
            }

            // Reached when every even port in the range was reserved, mapped or failed to bind.
            throw new ApplicationException($"No RTP Port could be bound or all ports of configured range {RTPPortRangeBegin} - {RTPPortRangeEnd} are in use.");
        }

        #region Media

        public SIPVoIPMediaChain MediaChain { get; private set; }
        public bool UseSecureRTP { get; set; }

        /// <summary>
        /// Returns copies of the input medias in the same order, each with the given connection
        /// address and the port of a newly bound socket. Callers later use that port (LocalPort) to
        /// find the socket in the map.
        /// </summary>
        private List<SDPMedia> CreateRTPSocketsAndUpdateMedias(IEnumerable<SDPMedia> listSDPMedias, string strAddress)
        {
            List<SDPMedia> listSDPMedia = new();
            foreach (SDPMedia sdpMedia in listSDPMedias)
            {
                RTPSocket rtpSocket = CreateNewRTPSocket(sdpMedia);
                SDPMedia newSDPMedia = new(sdpMedia);
                newSDPMedia.ConnectionData = new(strAddress);
                newSDPMedia.MediaDescription.Port = rtpSocket.TransportRTP.LocalEndPoint.Port;
                listSDPMedia.Add(newSDPMedia);
            }

            return listSDPMedia;
        }

        /// <summary>
        /// Builds an outgoing offer. The local address comes from
        /// GetLocalAddressAndPortForRemoteSide, and its port output is ignored because each media
        /// gets its own RTP port. The chain includes crypto according to UseSecureRTP, and a socket
        /// is bound for every media in it.
        /// </summary>
        public SDPPacket CreateSDPContentAndRTPSockets(SIPVoIPMediaChain mediaChain)
        {
            string sessionId = "http://www.voip-session.example";
            GetLocalAddressAndPortForRemoteSide(SIPTransport, out string strSDPIP, out int nSDPAudioPort);
            SDPPacket sdpPacket = new(strSDPIP, sessionId);
            List<SDPMedia> listSDPMedia = mediaChain.CreateSDPMediaChain(UseSecureRTP);
            listSDPMedia = CreateRTPSocketsAndUpdateMedias(listSDPMedia, strSDPIP);
            sdpPacket.Medias.AddRange(listSDPMedia);
            return sdpPacket;
        }

        /// <summary>
        /// Walks the parse-result tree recursively and logs each node that carries an error. A null
        /// node or a missing child list ends that branch.
        /// </summary>
        void LogSDPParsingErrors(SDPParsingResult parsingResult)
        {
            if (parsingResult == null)
                return;

            if (parsingResult.Error != null)
                Logger.LogWarn(this, nameof(LogSDPParsingErrors), "", $"{parsingResult.Type.Name} ({parsingResult.Name}): {parsingResult.Error.Message}");

            if (parsingResult.ChildrenParsingResults != null)
            {
                foreach (SDPParsingResult childParsingResult in parsingResult.ChildrenParsingResults)
                {
                    LogSDPParsingErrors(childParsingResult);
                }
            }
        }

        /// <summary>
        /// Decodes the body with Encoding.Default. It throws only when no packet object was
        /// produced, rethrowing the parser's own error if it has one. Errors on individual lines or
        /// children that still yield a packet are just logged.
        /// </summary>
        private SDPPacket ParseSDP(byte[] sdpContent)
        {
            var sdpPacketParsingResult = SDPPacket.Parse(System.Text.Encoding.Default.GetString(sdpContent));
            if (sdpPacketParsingResult.ObjectParsed is null)
                throw sdpPacketParsingResult.Error ?? new ApplicationException("SDP Parser result is null");

            LogSDPParsingErrors(sdpPacketParsingResult);

            return sdpPacketParsingResult.ObjectParsed;
        }

        /// <summary>
        /// Builds the answer for an incoming INVITE. The content type must be exactly
        /// "application/sdp". The local chain is intersected with the remote offer, and sockets are
        /// bound only for the medias that matched. It returns null when nothing matched, which
        /// AcceptIncommingCall turns into an Unsupported_Media_Type decline.
        /// </summary>
        public SDPPacket CreateSDPContentAndRTPSockets(SIPRequestInvite inviteRequest)
        {
            if (inviteRequest.ContentType != "application/sdp")
                throw new ArgumentException("Given Invite request does not contain SDP Content");

            SDPPacket sdpRemotePacket;
            try { sdpRemotePacket = ParseSDP(inviteRequest.Body); }
            catch (Exception e) { throw new ArgumentException("SDP Content of given Invite request could not be parsed", e); }

            // Unlike the offer path, which passes UseSecureRTP, this passes true.
            // CreateMatchingMedia then still falls back to RTP/AVP when no crypto pair is
            // compatible, unless UseSecureRTP requires SRTP.
            List<SDPMedia> chainLocal = MediaChain.CreateSDPMediaChain(true);
            Dictionary<RTPPayloadType.MediaTypes, SDPMedia> matchingMedias = CreateMatchingMedias(chainLocal, sdpRemotePacket.Medias);
            if ((matchingMedias == null) || (matchingMedias.Count == 0))
                return null;

            string sessionId = "http://www.voip-session.example";
            GetLocalAddressAndPortForRemoteSide(SIPTransport, out string strSDPIP, out int nSDPAudioPort);
            SDPPacket sdpLocalPacket = new(strSDPIP, sessionId);

            // Matched medias are copies of local medias with remote port, address and crypto
            // filled in; only their local ports are replaced by the bound sockets.
            List<SDPMedia> listSDPMedia = CreateRTPSocketsAndUpdateMedias(matchingMedias.Values, strSDPIP);
            sdpLocalPacket.Medias.AddRange(listSDPMedia);

            return sdpLocalPacket;
        }

        /// <summary>
        /// Negotiates the same way as the incoming-call answer but binds no new sockets. The copied
        /// medias keep the ports from the local chain, and HandleReInvite then overwrites each port
        /// with that of the session's existing socket for the same media type.
        /// </summary>
        public SDPPacket ReInviteCreateSDPContent(SIPVoIPSession session, SIPRequestInvite inviteRequest)
        {
            if (inviteRequest.ContentType != "application/sdp")
                throw new ArgumentException("Given Invite request does not contain SDP Content");

            SDPPacket sdpRemotePacket;
            try { sdpRemotePacket = ParseSDP(inviteRequest.Body); }
            catch (Exception e) { throw new ArgumentException("SDP Content of given Invite request could not be parsed", e); }

            List<SDPMedia> chainLocal = MediaChain.CreateSDPMediaChain(true);
            Dictionary<RTPPayloadType.MediaTypes, SDPMedia> matchingMedias = CreateMatchingMedias(chainLocal, sdpRemotePacket.Medias);
            if ((matchingMedias == null) || (matchingMedias.Count == 0))
                return null;

            string sessionId = "http://www.voip-session.example";
            GetLocalAddressAndPortForRemoteSide(SIPTransport, out string strSDPIP, out int nSDPAudioPort);
            SDPPacket sdpLocalPacket = new(strSDPIP, sessionId);

            // Each matched media is copied and given the local connection address; the port is not
            // touched here.
            List<SDPMedia> listSDPMedia = new();
            foreach (SDPMedia matchingSDPMedia in matchingMedias.Values)
            {
                SDPMedia newSDPMedia = new(matchingSDPMedia);
                newSDPMedia.ConnectionData = new(strSDPIP);
                listSDPMedia.Add(newSDPMedia);
            }
            sdpLocalPacket.Medias.AddRange(listSDPMedia);

            return sdpLocalPacket;
        }

        /// <summary>
        /// Goes through the local medias in order. For each RTP media type still unmatched, it
        /// pairs the local media with the first remote media that CreateMatchingMedia accepts.
        /// Example: local [audio A, audio B, video], remote [audio X]. If A matches X, Audio maps
        /// to A's result, B is skipped because Audio is taken, and video gets no entry. The result
        /// can be empty but is never null.
        /// </summary>
        public Dictionary<RTPPayloadType.MediaTypes, SDPMedia> CreateMatchingMedias(List<SDPMedia> mediaChainLocal, List<SDPMedia> mediaChainRemote)
        {
            Dictionary<RTPPayloadType.MediaTypes, SDPMedia> matchingMedias = new();
            foreach (SDPMedia sdpMediaLocal in mediaChainLocal)
            {
                // The key is the RTP media type of the local media, so at most one negotiated
                // media exists per type.
                RTPPayloadType.MediaTypes rtpMediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(sdpMediaLocal);
                if (!matchingMedias.ContainsKey(rtpMediaType))
                {
                    foreach (SDPMedia sdpMediaRemote in mediaChainRemote)
                    {
                        SDPMedia sdpMatchingMedia = CreateMatchingMedia(sdpMediaLocal, sdpMediaRemote);
                        if (sdpMatchingMedia != null)
                        {
                            matchingMedias.Add(rtpMediaType, sdpMatchingMedia);
                            break;
                        }
                    }
                }
            }
            return matchingMedias;
        }

        /// <summary>
        /// Returns a copy of the local media narrowed to the codecs shared with the remote media,
        /// with the remote endpoint and crypto attached. It returns null when the SDP media types
        /// differ, when no codec is shared, or when UseSecureRTP is set and no crypto pair is
        /// compatible. At most one codec is kept per RTP media type.
        /// </summary>
        public SDPMedia CreateMatchingMedia(SDPMedia mediaLocal, SDPMedia mediaRemote)
        {
            if (mediaLocal.MediaDescription.MediaType != mediaRemote.MediaDescription.MediaType)
                return null;

            RTPPayloadType.MediaTypes rtpMediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(mediaLocal);
            Dictionary<RTPPayloadType.MediaTypes, SDPAttributeRTPMap> matchingRTPMaps = new();
            // Format IDs are the payload numbers listed on each side's media line.
            int[] formatLocal = mediaLocal.GetMediaFormats();
            int[] formatRemote = mediaRemote.GetMediaFormats();

            foreach (int formatIDLocal in formatLocal)
            {
                SDPAttributeRTPMap sdpRTPMapLocal = mediaLocal.FindRTPMap(formatIDLocal);
                // By default a codec counts under the media type of the whole media line.
                RTPPayloadType.MediaTypes mediaType = rtpMediaType;

                // A format without an rtpmap attribute is resolved through the static payload-type
                // table. If that table does not know the ID, the format is skipped; if it does,
                // the codec is filed under the table's media type.
                if (sdpRTPMapLocal == null)
                {
                    RTPPayloadType rtpPayloadType = RTPPayloadType.FromTypeID(formatIDLocal);
                    if (rtpPayloadType == null)
                        continue;

                    sdpRTPMapLocal = SDP_RTP_MediaMapper.SDPRTPMapFromPayloadType(rtpPayloadType);
                    mediaType = rtpPayloadType.MediaType;
                }
                else
                {
                    // A format with an rtpmap is looked up by encoding name. A known name can file
                    // the codec under a different media type than the media line's, so it does not
                    // compete with the main codec for the same slot.
                    RTPPayloadType rtpPayloadType = RTPPayloadType.FromName(sdpRTPMapLocal.EncodingName);
                    if (rtpPayloadType != null)
                        mediaType = rtpPayloadType.MediaType;
                }

                // A media type that already has a codec is not searched again, so among local
                // formats the earliest one wins for each type.
                if (!matchingRTPMaps.ContainsKey(mediaType))
                {
                    foreach (int formatIDRemote in formatRemote)
                    {
                        // Remote formats are resolved the same way as local ones, so an explicit
                        // rtpmap can be compared with one built from the static table.
                        SDPAttributeRTPMap sdpRTPMapRemote = mediaRemote.FindRTPMap(formatIDRemote);
                        if (sdpRTPMapRemote == null)
                        {
                            RTPPayloadType rtpPayloadType = RTPPayloadType.FromTypeID(formatIDRemote);
                            if (rtpPayloadType == null)
                                continue;

                            sdpRTPMapRemote = SDP_RTP_MediaMapper.SDPRTPMapFromPayloadType(rtpPayloadType);
                        }

                        // Compatibility is decided by the rtpmap attribute's own Equals. Once a
                        // codec is stored for a type, later equal remote formats leave it
                        // unchanged.
                        if (sdpRTPMapLocal.Equals(sdpRTPMapRemote))
                        {
                            if (!matchingRTPMaps.ContainsKey(mediaType))
                            {
                                matchingRTPMaps.Add(mediaType, sdpRTPMapLocal);
                            }
                        }
                    }
                }
            }

            // No shared codec under any media type means these two medias cannot be paired.
            if (matchingRTPMaps.Count == 0)
                return null;

            SDPAttributeCrypto matchingCryptoLocal = null;
            SDPAttributeCrypto matchingCryptoRemote = null;
            // Picks the first local crypto, in local order, that has any compatible remote crypto.
            // The inner break stops at the first compatible remote entry and the outer break stops
            // the local scan. If either side has no crypto list, both stay null.
            if ((mediaLocal.Cryptos != null) && (mediaRemote.Cryptos != null))
            {
                foreach (SDPAttributeCrypto cryptoLocal in mediaLocal.Cryptos)
                {
                    foreach (SDPAttributeCrypto cryptoRemote in mediaRemote.Cryptos)
                    {
                        if (cryptoLocal.IsCompatible(cryptoRemote))
                        {
                            matchingCryptoLocal = cryptoLocal;
                            matchingCryptoRemote = cryptoRemote;
                            break;
                        }
                    }

                    if (matchingCryptoLocal != null)
                        break;
                }
            }

            // When SRTP is required, a pair without compatible crypto is rejected. Otherwise the
            // media proceeds unencrypted, and the protocol below becomes RTP/AVP.
            if (UseSecureRTP && (matchingCryptoLocal == null))
            {
                Logger.LogWarn(this, nameof(CreateMatchingMedia), "", $"No matching cryto attribute for secure RTP found in local media '{mediaLocal.MediaDescription}' and remote media '{mediaRemote.MediaDescription}'.");
                return null;
            }

            // The result starts from a copy of the local media with its formats cleared, then
            // receives only the matched codecs.
            SDPMedia newMedia = new(mediaLocal);
            newMedia.ClearMediaFormats();
            List<SDPAttributeRTPMap> listRTPMaps = new();

            // The codec filed under the media line's own type goes first. Downstream code treats
            // RTPMaps[0] as the selected payload type, so an audio line that also matched a codec
            // of another type still selects its audio codec.
            if (matchingRTPMaps.ContainsKey(rtpMediaType))
            {
                // the preferred media type should be used
                listRTPMaps.Add(matchingRTPMaps[rtpMediaType]);
                matchingRTPMaps.Remove(rtpMediaType);
            }

            foreach (SDPAttributeRTPMap rtpMap in matchingRTPMaps.Values)
            {
                listRTPMaps.Add(rtpMap);
            }

            foreach (SDPAttributeRTPMap rtpMap in listRTPMaps)
            {
                newMedia.AddRTPMap(rtpMap);
                // Format parameters come from the local media, keyed by the matched payload
                // number.
                SDPAttributeFMTP fmtp = mediaLocal.FindFMTP(rtpMap.PayloadType);
                if (fmtp != null)
                    newMedia.AddFMTP(fmtp);
            }

            // RemotePort and ConnectionDataRemote carry the peer's port and address. The invite,
            // accept and media-state paths use them to set the remote endpoints of the sockets.
            newMedia.RemotePort = mediaRemote.LocalPort;
            newMedia.ConnectionDataRemote = mediaRemote.ConnectionData;
            // Cryptos holds the chosen local crypto, or a single null entry when none matched. The
            // code that builds crypto contexts also requires CryptoRemote to be non-null, so in
            // that case no SRTP context is created.
            newMedia.Cryptos = new SDPAttributeCrypto[] { matchingCryptoLocal };
            newMedia.CryptoRemote = matchingCryptoRemote;

            // RTP/SAVP is advertised only when both a local and a remote crypto were chosen.
            if ((matchingCryptoLocal != null) && (matchingCryptoRemote != null))
                newMedia.MediaDescription.Proto = "RTP/SAVP";
            else
                newMedia.MediaDescription.Proto = "RTP/AVP";

            return newMedia;
        }

        #endregion

        #region Session Management

        /// <summary>
        /// Invites with the client's own MediaChain.
        /// </summary>
        public SIPVoIPSession InviteVoipSession(SIPUserAddress adrDestination)
        {
            return InviteVoipSession(adrDestination, MediaChain);
        }

        /// <summary>
        /// Invites as a normal, non-focus call.
        /// </summary>
        public SIPVoIPSession InviteVoipSession(SIPUserAddress adrDestination, SIPVoIPMediaChain mediaChain)
        {
            return InviteVoipSession(adrDestination, mediaChain, false);
        }

        /// <summary>
        /// Places an outgoing call and returns the started session. It binds sockets for the offer,
        /// sends INVITE with optional retries, matches the SDP answer against the offer, releases
        /// the sockets the answer did not use, and points the rest at the peer. Any exception,
        /// including a rethrown negative response, reaches the outer catch. That catch cleans up
        /// the transport and all offer sockets, then rethrows.
        /// </summary>
        public SIPVoIPSession InviteVoipSession(SIPUserAddress adrDestination, SIPVoIPMediaChain mediaChain, bool bIsFocus)
        {
            // Fails early only when registration is both required and not completed.
            if (!IsRegistered && IsRegistrationRequired)
                throw new ApplicationException("Client is not registered");

            Transport transport = GetClientTransport();
            SDPPacket sdpLocal = null;

            try
            {
                SIPClientTransactionInvite transaction = new(transport, m_SipStack) { Credential = Credential, Logger = Logger, CallTimeout = CallTimeout, ProceedingTimeout = ProceedingTimeout };
                #region create local session
                // Sockets are bound before the INVITE is sent because their ports go into the
                // offer. If a later step fails, the outer catch releases them.
                sdpLocal = CreateSDPContentAndRTPSockets(mediaChain);

                SIPInviteArgs inviteArgs = new(transport) { ContactUserAddress = CreateContactAddress(), RemoteEndPoint = transport.RemoteEndPoint, OriginatorAddress = UserAddress, DestinationAddress = adrDestination, ContentType = "application/sdp", SDPContent = sdpLocal };
                // For a focus invite the originator is replaced by a new address built from
                // UserAddress and the IsFocus flag is set on the arguments.
                if (bIsFocus)
                {
                    inviteArgs.OriginatorAddress = new(UserAddress);
                    inviteArgs.IsFocus = true;
                }

                // The session is created before the INVITE so the dialog can be assigned to it as
                // soon as the transaction returns.
                SIPVoIPSession session = new(m_SipStack) { Logger = Logger, SIPTransport = transaction.Transport, MediaChain = mediaChain };
                #endregion

                #region try to establish session with remote peer
                Logger.LogInfo(this, nameof(InviteVoipSession), transaction.Identifier, "Invite Voip Session to {0} at server {1}", adrDestination.ToString(), transaction.Transport.RemoteEndPoint.ToString());

                // idx counts retries, so up to ReInviteAttempts + 1 INVITEs are sent; with
                // ReInviteAttempts = 2, three at most. The loop advances only inside the
                // negative-response handler, and a successful Invite breaks out.
                for (int idx = 0; idx <= ReInviteAttempts;)
                {
                    try
                    {
                        // Send the INVITE and wait for the call to complete
                        session.Dialog = transaction.Invite(inviteArgs);
                        break;
                    }
                    catch (SIPNegativeResponseException e)
                    {
                        // Status codes listed in DontReInviteOnResponseStatusCodes end the call
                        // attempt at once. A negative response on the last allowed attempt does
                        // too.
                        if (Array.Exists(DontReInviteOnResponseStatusCodes, sc => sc == e.Response.Status.StatusCode) || (idx == ReInviteAttempts))
                        {
                            Logger.LogError(transaction, "Invite", transaction.Identifier, "Invite failed with status response from Voip Server: {0}.", e.Response.Status.ToString());
                            throw;
                        }

                        // A Retry-After header in the response overrides the configured pause and
                        // is converted from seconds: Retry-After 5 gives 5000 ms. A resulting
                        // pause of 0 retries immediately.
                        int sleepTimeInMS = ReInviteSleepTimeInMS;
                        if ((e.Response != null) && (e.Response.RetryAfter > 0))
                        {
                            sleepTimeInMS = e.Response.RetryAfter * 1000;
                        }

                        if ( sleepTimeInMS > 0 )
                        {
                            Logger.LogWarn(transaction, "Invite", transaction.Identifier, "Invite failed with status response from Voip Server: {0}. Trying to re-invite in {1} ms.", e.Response.Status.ToString(), sleepTimeInMS);
                            System.Threading.Thread.Sleep(sleepTimeInMS);
                        }

                        idx++;
                        Logger.LogWarn(transaction, "Invite", transaction.Identifier, "Trying to re-invite attempt {0}/{1}...", idx, ReInviteAttempts);

                        // The retry uses a new transaction but carries over the previous sequence
                        // number, and it resends the same inviteArgs with the same offer and
                        // sockets.
                        int nSeqnr = transaction.SequenceNumber;

                        transaction = new(transport, m_SipStack) { SequenceNumber = nSeqnr, Credential = Credential, Logger = Logger, CallTimeout = CallTimeout, ProceedingTimeout = ProceedingTimeout };
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(transaction, "Invite", transaction.Identifier, "Invite failed: {0}.", Logger.FormatExceptionLogString(e));
                        throw;
                    }
                }

                // The final response must carry SDP, otherwise no media can be set up.
                if (transaction.FinalResponse.ContentType != "application/sdp")
                    throw new ApplicationException("Invalid response");

                SDPPacket sdpRemote;

                try { sdpRemote = ParseSDP(transaction.FinalResponse.Body); }
                catch (Exception e) { throw new ArgumentException("SDP Content of Invite response could not be parsed", e); }

                // Here the offer is the local side and the answer is the remote side. Matched
                // medias are copies of offer medias, so their LocalPort is the port of a socket
                // bound above.
                Dictionary<RTPPayloadType.MediaTypes, SDPMedia> matchingMedias = CreateMatchingMedias(sdpLocal.Medias, sdpRemote.Medias);

                // Local sockets whose media type was matched on a different port, or not matched
                // at all, are stopped and released.
                foreach (SDPMedia sdpMedia in sdpLocal.Medias)
                {
                    // Example: the offer had audio on 25000 and video on 25002 and the answer
                    // matched only audio. The socket on 25002 is stopped and its port released,
                    // while 25000 stays.
                    bool bFound = false;
                    RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(sdpMedia);

                    {
                        if (matchingMedias.ContainsKey(mediaType) && matchingMedias[mediaType].LocalPort == sdpMedia.LocalPort)
                            bFound = true;

                        if (!bFound)
                        {
                            if (m_dictRTPSocket.TryRemove(sdpMedia.LocalPort, out RTPSocket removedSocket))
                            {
                                removedSocket.Stop();
                            }

                            lock (RTPPortsInUse)
                            {
                                RTPPortsInUse.Remove(sdpMedia.LocalPort);
                            }
                        }
                    }
                }

                // The address in the answer is parsed as an IP address; a host name there throws,
                // and the catch below releases everything. RTCP goes to the remote RTP port + 1.
                foreach (SDPMedia sdpMatchingMedia in matchingMedias.Values)
                {
                    RTPSocket rtpSocket = m_dictRTPSocket[sdpMatchingMedia.LocalPort];
                    rtpSocket.TransportRTP.RemoteEndPoint = new(System.Net.IPAddress.Parse(sdpMatchingMedia.ConnectionDataRemote.ConnectionAddress), sdpMatchingMedia.RemotePort);
                    if (rtpSocket.TransportRTCP != null)
                    {
                        rtpSocket.TransportRTCP.RemoteEndPoint = new(System.Net.IPAddress.Parse(sdpMatchingMedia.ConnectionDataRemote.ConnectionAddress), sdpMatchingMedia.RemotePort + 1);
                    }

                    RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(sdpMatchingMedia);
                    // The payload type comes from the first rtpmap, which CreateMatchingMedia
                    // ordered to be the media line's own codec.
                    RTPPayloadType rtpPayloadType = SDP_RTP_MediaMapper.RTPPayloadTypeFromSDPRTPMap(sdpMatchingMedia.RTPMaps[0], mediaType);
                    // The crypto context is rebuilt from the negotiated pair, replacing the one
                    // made at allocation time, which had no remote crypto yet. Without a pair the
                    // socket runs without SRTP.
                    rtpSocket.CryptoContext = ((sdpMatchingMedia.Cryptos != null) && (sdpMatchingMedia.Cryptos.Length > 0) && (sdpMatchingMedia.CryptoRemote != null))
                        ? new SRTPCryptoContext(sdpMatchingMedia.Cryptos[0].CryptoInfo, sdpMatchingMedia.CryptoRemote.CryptoInfo) : null;
                    session.RTPSession.AddRTPSocket(mediaType, rtpSocket, rtpPayloadType);
                }

                // The handlers are attached before Start so cleanup and re-invite events raised by
                // the running session reach this client.
                session.OnSessionCleanUp += CleanUpAfterVoipSession;
                session.OnReInvite += HandleReInvite;
                session.Start();
                lock (VoIPSessions)
                {
                    VoIPSessions.Add(session);
                }

                // When nothing matched, the session has already been started and listed, so Bye
                // stops it, releases its sockets and sends BYE. The exception then reaches the
                // outer catch, whose socket removals find nothing left.
                if (matchingMedias.Count == 0)
                {
                    Bye(session);
                    throw new ApplicationException("No matching media");
                }

                return session;
                #endregion
            }
            catch
            {
                #region clean up
                // The transport from GetClientTransport is released on every failure.
                CleanUpTransport(transport);
                // All offer ports are released, whether or not they were already removed. Errors
                // during this cleanup are swallowed so the original exception is what the caller
                // sees.
                if (sdpLocal is not null && sdpLocal.Medias is not null)
                {
                    try
                    {
                        foreach (SDPMedia sdpMedia in sdpLocal.Medias)
                        {
                            if (m_dictRTPSocket.TryRemove(sdpMedia.LocalPort, out RTPSocket removedSocket))
                            {
                                removedSocket.Stop();
                            }

                            lock (RTPPortsInUse)
                            {
                                RTPPortsInUse.Remove(sdpMedia.LocalPort);
                            }
                        }
                    }
                    catch
                    { }
                }
                throw;
                #endregion
            }
        }

        /// <summary>
        /// Rejects an incoming INVITE with the given status; no sockets or sessions are involved.
        /// </summary>
        public void DeclineIncommingCall(SIPServerTransactionInvite transaction, SIPStatusCodes statusCode)
        {
            transaction.Decline(statusCode);
        }

        /// <summary>
        /// Answers a re-INVITE for an established session. The session keeps its existing sockets,
        /// and the audio codec must not change. It returns true only after accepting and storing
        /// the new dialog. Every rejection declines the transaction and returns false, and
        /// unexpected errors decline with Server_Internal_Error.
        /// </summary>
        public bool HandleReInvite(SIPVoIPSession session, SIPServerTransactionInvite transaction)
        {
            // The transaction is started first, so every exit below answers it with either Decline
            // or Accept.
            transaction.Start();

            try
            {
                SDPPacket sdpLocal = ReInviteCreateSDPContent(session, transaction.InitialInviteRequest);
                // Null means no remote media matched the local chain.
                if (sdpLocal == null)
                {
                    Logger.LogWarn(this, nameof(HandleReInvite), session.CallIDAsString, "No media possibility of remote peer is supported.");
                    transaction.Decline(SIPStatusCodes.Unsupported_Media_Type);
                    return false;
                }

                // Examine media
                bool bHasAudio = false;
                foreach (SDPMedia newSDPMedia in sdpLocal.Medias)
                {
                    RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(newSDPMedia);
                    RTPPayloadType newRTPType = SDP_RTP_MediaMapper.RTPPayloadTypeFromSDPRTPMap(newSDPMedia.RTPMaps[0], mediaType);
                    // The session's current socket for this media type is checked against this
                    // client's map by port. A socket that is no longer mapped, or whose RTP
                    // transport is not connected, leads to a decline.
                    RTPSocket rtpSocket = session.RTPSession.GetRTPSocket(mediaType);
                    if (!m_dictRTPSocket.TryGetValue(rtpSocket.TransportRTP.LocalEndPoint.Port, out RTPSocket newClientRTPSocket) || !newClientRTPSocket.TransportRTP.IsConnected)
                    {
                        Logger.LogWarn(this, nameof(HandleReInvite), session.CallIDAsString, $"No RTP Socket listening at {rtpSocket.TransportRTP.LocalEndPoint.Port} or port not connected to remote site. --> Decline Re-Invite request.");
                        transaction.Decline(SIPStatusCodes.Not_Acceptable_Here);
                        return false;
                    }

                    if (mediaType == RTPPayloadType.MediaTypes.Audio)
                    {
                        // there was a media of type audio in the re-invite
                        bHasAudio = true;

                        // Only a change of audio payload type ID is refused; other media types may
                        // change codec.
                        if (session.RTPSession.RTPAudioFormat.TypeID != newRTPType.TypeID)
                        {
                            Logger.LogWarn(this, nameof(HandleReInvite), session.CallIDAsString, $"RTP audio format changed from {session.RTPSession.RTPAudioFormat.Name} to {newRTPType.Name}. --> Decline Re-Invite request.");
                            transaction.Decline(SIPStatusCodes.Not_Acceptable_Here);
                            return false;
                        }
                    }

                    // The answer advertises the port the existing socket is already bound to, so
                    // the peer keeps sending to the same place.
                    newSDPMedia.MediaDescription.Port = rtpSocket.TransportRTP.LocalEndPoint.Port;

                    SRTPCryptoContext newCryptoContext = ((newSDPMedia.Cryptos != null) && (newSDPMedia.Cryptos.Length > 0) && (newSDPMedia.CryptoRemote != null))
                        ? new SRTPCryptoContext(newSDPMedia.Cryptos[0].CryptoInfo, newSDPMedia.CryptoRemote.CryptoInfo) : null;

                    // If the first master key in the receiver info of the current context equals
                    // that of the newly built context, the current local sender crypto is written
                    // into the answer so nothing changes. Otherwise the new context is installed
                    // on the socket.
                    if (newCryptoContext != null)
                    {
                        SRTPMasterKeyInfo receiverInfoKey = rtpSocket.CryptoContext?.ReceiverInfo?.KeyInfos?.FirstOrDefault();
                        SRTPMasterKeyInfo newReceiverInfoKey = newCryptoContext.ReceiverInfo?.KeyInfos?.FirstOrDefault();
                        if (receiverInfoKey != null && receiverInfoKey.Equals(newReceiverInfoKey))
                        {
                            Logger.LogInfo(this, nameof(HandleReInvite), session.CallIDAsString, $"Same key in Remote Crypto context detected. Keeping local crypto context ass well...");
                            newSDPMedia.Cryptos[0].CryptoInfo = rtpSocket.CryptoContext.SenderInfo;

                        }
                        else
                        {
                            Logger.LogInfo(this, nameof(HandleReInvite), session.CallIDAsString, $"Setting new Crypto context to RTP Socket for {newRTPType.Name} stream...");
                            rtpSocket.CryptoContext = newCryptoContext;
                        }
                    }
                }

                // A re-invite without any audio media is refused even if other medias matched.
                if (!bHasAudio)
                {
                    // must have an audio type at least
                    Logger.LogWarn(this, nameof(HandleReInvite), session.CallIDAsString, $"No RTP media of type audio found. --> Decline Re-Invite request.");
                    transaction.Decline(SIPStatusCodes.Not_Acceptable_Here);
                    return false;
                }
                Logger.LogInfo(this, nameof(HandleReInvite), session.CallIDAsString, $"SDP of Re-Invite verified and accepted. Creating new Session Dialog...");

                SIPUserAddress contactAddress = CreateContactAddress();
                // The answer is encoded with Encoding.Default, the same encoding ParseSDP uses to
                // decode.
                session.Dialog = transaction.Accept(System.Text.Encoding.Default.GetBytes(sdpLocal.ToString()), "application/sdp", contactAddress, UserAddress);
                Logger.LogInfo(this, nameof(HandleReInvite), session.CallIDAsString, $"Dialog created and Re-Invite accepted.");
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(HandleReInvite), session.CallIDAsString, $"Error handling Re-Invite: {Logger.FormatExceptionLogString(e)}");
                transaction.Decline(SIPStatusCodes.Server_Internal_Error);
                return false;
            }
        }

        /// <summary>
        /// Accepts an incoming INVITE and returns the started session. Building the answer binds
        /// sockets for the matched medias. A parse or build error declines with
        /// Server_Internal_Error, and no match declines with Unsupported_Media_Type; both then
        /// throw. Any error during wiring or acceptance also declines and rethrows.
        /// </summary>
        public SIPVoIPSession AcceptIncommingCall(SIPServerTransactionInvite transaction)
        {
            SDPPacket sdpLocal = null;
            
            try
            { 
                sdpLocal = CreateSDPContentAndRTPSockets(transaction.InitialInviteRequest);
            }
            catch (Exception)
            {
                transaction.Decline(SIPStatusCodes.Server_Internal_Error);
                throw;
            }

            if (sdpLocal == null)
            {
                transaction.Decline(SIPStatusCodes.Unsupported_Media_Type);
                throw new ApplicationException("No media possibility of remote peer is supported.");
            }

            try
            {
                SIPVoIPSession session = new(m_SipStack) { Logger = Logger, SIPTransport = transaction.Transport, MediaChain = MediaChain };

                foreach (SDPMedia newSDPMedia in sdpLocal.Medias)
                {
                    // The answer's LocalPort is the port CreateRTPSocketsAndUpdateMedias wrote
                    // after binding, so the map lookup finds that socket.
                    RTPSocket newClientRTPSocket = m_dictRTPSocket[newSDPMedia.LocalPort];
                    // The remote endpoint comes from the offer's connection address and port; RTCP
                    // uses port + 1.
                    newClientRTPSocket.TransportRTP.RemoteEndPoint = new(System.Net.IPAddress.Parse(newSDPMedia.ConnectionDataRemote.ConnectionAddress), newSDPMedia.RemotePort);

                    if (newClientRTPSocket.TransportRTCP != null)
                    {
                        newClientRTPSocket.TransportRTCP.RemoteEndPoint = new(System.Net.IPAddress.Parse(newSDPMedia.ConnectionDataRemote.ConnectionAddress), newSDPMedia.RemotePort + 1);
                    }

                    RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(newSDPMedia);
                    RTPPayloadType newRTPType = SDP_RTP_MediaMapper.RTPPayloadTypeFromSDPRTPMap(newSDPMedia.RTPMaps[0], mediaType);
                    session.RTPSession.AddRTPSocket(mediaType, newClientRTPSocket, newRTPType);
                }

                SIPUserAddress contactAddress = CreateContactAddress();
                // The dialog comes from accepting the transaction, and it must exist before the
                // session starts.
                session.Dialog = transaction.Accept(System.Text.Encoding.Default.GetBytes(sdpLocal.ToString()), "application/sdp", contactAddress, UserAddress);
                // The handlers are attached only after Accept succeeded, so a failed accept leaves
                // no handler attached.
                session.OnSessionCleanUp += CleanUpAfterVoipSession;
                session.OnReInvite += HandleReInvite;
                session.Start();
                lock (VoIPSessions)
                {
                    VoIPSessions.Add(session);
                }
                return session;
            }
            catch (Exception)
            {
                transaction.Decline(SIPStatusCodes.Server_Internal_Error);
                throw;
            }
        }

        /// <summary>
        /// Ends a session locally and sends BYE. The socket list is read before Stop, and the ports
        /// are then released from the map and the shared set. BYE goes out only if the session was
        /// still listed, so a repeated Bye, or one after cleanup, sends nothing.
        /// </summary>
        public void Bye(SIPVoIPSession session)
        {
            var rtpSockets = session.RTPSession.GetRTPSockets();

            session.Stop();

            foreach (int port in rtpSockets.Select(s => s.TransportRTP.LocalEndPoint.Port))
            {
                m_dictRTPSocket.TryRemove(port, out _);
                lock (RTPPortsInUse)
                {
                    RTPPortsInUse.Remove(port);
                }
            }

            session.RTPSession.CleanSockets();
            // The handlers are detached before BYE, so the session's own cleanup event no longer
            // reaches this client for this session.
            session.OnSessionCleanUp -= CleanUpAfterVoipSession;
            session.OnReInvite -= HandleReInvite;
            bool bRemoved = false;
            lock (VoIPSessions)
            {
                if (VoIPSessions.Contains(session))
                {
                    VoIPSessions.Remove(session);
                    bRemoved = true;
                }
            }

            if (bRemoved)
            {
                Logger.LogInfo(this, nameof(Bye), session.CallIDAsString, "Bye {0} at server {1}", UserAddress.ToString(), SIPTransport.RemoteEndPoint.ToString());
                // BYE is sent on the session's transport to the dialog's remote endpoint, and the
                // transaction is cleaned up after it completes.
                SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(session.SIPTransport, session.Dialog.RemoteEndPoint, "BYE: " + session.Dialog.CallID.ToString());
                transaction.Bye(session.Dialog);
                CleanUpAfterTransaction(transaction);
            }
        }

        /// <summary>
        /// Releases a session's resources without sending BYE. The session raises it through
        /// OnSessionCleanUp, and Stop also calls it. It detaches both handlers first so it is not
        /// raised again, releases the session's ports, removes the session from the list and cleans
        /// up its transport. Null is ignored.
        /// </summary>
        public void CleanUpAfterVoipSession(SIPVoIPSession session)
        {
            if (session == null)
                return;

            session.OnSessionCleanUp -= CleanUpAfterVoipSession;
            session.OnReInvite -= HandleReInvite;

            foreach (int port in session.RTPSession.GetRTPSockets().Select(s => s.TransportRTP.LocalEndPoint.Port))
            {
                m_dictRTPSocket.TryRemove(port, out _);
                lock (RTPPortsInUse)
                {
                    RTPPortsInUse.Remove(port);
                }
            }

            session.RTPSession.CleanSockets();

            lock (VoIPSessions)
            {
                if (VoIPSessions.Contains(session))
                    VoIPSessions.Remove(session);
            }

            CleanUpTransport(session.SIPTransport);
        }

        /// <summary>
        /// Performs a blind transfer. Media is paused, REFER is sent, and the method waits up to
        /// CallTimeout for a NOTIFY reporting the outcome. On success media stays paused. On
        /// timeout, a failure status or a send error, media is resumed and the exception is
        /// rethrown. The NOTIFY handler is detached in every case.
        /// </summary>
        public void TransferUnattended(SIPVoIPSession session, SIPUserAddress adrDestination)
        {
            Logger.LogInfo(this, "Transfer", session.CallIDAsString, "Transfer call with {0} to {1} at server {2}...", session.RemoteUserAddress.ToString(), adrDestination.ToString(), SIPTransport.RemoteEndPoint.ToString());
            SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(session.SIPTransport, session.Dialog.RemoteEndPoint, "REFER: " + session.Dialog.CallID.ToString());
            session.RTPSession.StopSendReceive();

            SIPResponse transferResponse = null;
            AutoResetEvent evTransferComplete = new(false);

            // Only message/sipfrag bodies are parsed. 200 or 202 signals success and 400 or above
            // signals failure, while other statuses such as 100 Trying keep the wait going. The
            // handler runs on the notifying thread, and the result is read after the event is set.
            SIPVoIPSession.NotifyReceivedDelegate evNotifyReceived = delegate (SIPRequestNotify request)
            {
                if ((request.ContentType != null) && request.ContentType.StartsWith("message/sipfrag"))
                {
                    transferResponse = SIPResponse.Parse(request.Body);
                    
                    if ((transferResponse.Status.SIPStatusCode == SIPStatusCodes.Ok) || (transferResponse.Status.SIPStatusCode == SIPStatusCodes.Accepted))
                    {
                        Logger.LogInfo(this, nameof(TransferAttended), transaction.Identifier, "Refer success.");
                        evTransferComplete.Set();

                        return;
                    }
                    else if (transferResponse.Status.StatusCode >= 400)
                    {
                        Logger.LogWarn(this, nameof(TransferAttended), transaction.Identifier, $"Refer error: {transferResponse.Status.StatusText}");
                        evTransferComplete.Set();
                    }
                }
            };

            session.OnNotifyReceived += evNotifyReceived;

            try
            {
                transaction.Refer(session.Dialog, adrDestination);

                // With CallTimeout = -1, WaitOne waits without limit.
                if (!evTransferComplete.WaitOne(CallTimeout))
                    throw new TimeoutException("Tranfer timeout!");

                // After success the stored status is 200 or 202, so only a reported failure is
                // turned into an exception here.
                if (transferResponse.Status.StatusCode >= 400)
                    throw new SIPNegativeResponseException(transferResponse);
            }
            catch
            {
                session.RTPSession.StartSendReceive();
                throw;
            }
            finally
            {
                session.OnNotifyReceived -= evNotifyReceived;
            }
        }

        /// <summary>
        /// Same flow as the blind transfer, but the REFER references the second session's dialog
        /// and carries this client's contact address. Only the first session's media is paused or
        /// resumed; the second session is not changed here.
        /// </summary>
        public void TransferAttended(SIPVoIPSession session, SIPVoIPSession session2)
        {
            Logger.LogInfo(this, "Transfer", session.CallIDAsString, "Transfer call with {0} to {1} at server {2}...", session.RemoteUserAddress.ToString(), session2.RemoteUserAddress.ToString(), SIPTransport.RemoteEndPoint.ToString());
            SIPClientTransactionNonInvite transaction = CreateClientTransactionNonInvite(session.SIPTransport, session.Dialog.RemoteEndPoint, "REFER: " + session.Dialog.CallID.ToString());
            session.RTPSession.StopSendReceive();

            SIPResponse transferResponse = null;
            AutoResetEvent evTransferComplete = new(false);

            SIPVoIPSession.NotifyReceivedDelegate evNotifyReceived = delegate (SIPRequestNotify request)
            {
                if ((request.ContentType != null) && request.ContentType.StartsWith("message/sipfrag"))
                {
                    transferResponse = SIPResponse.Parse(request.Body);

                    if ((transferResponse.Status.SIPStatusCode == SIPStatusCodes.Ok) || (transferResponse.Status.SIPStatusCode == SIPStatusCodes.Accepted))
                    {
                        Logger.LogInfo(this, nameof(TransferAttended), transaction.Identifier, "Refer success.");
                        evTransferComplete.Set();

                        return;
                    }
                    else if (transferResponse.Status.StatusCode >= 400)
                    {
                        Logger.LogWarn(this, nameof(TransferAttended), transaction.Identifier, $"Refer error: {transferResponse.Status.StatusText}");
                        evTransferComplete.Set();
                    }
                }
            };

            session.OnNotifyReceived += evNotifyReceived;

            try
            {
                SIPUserAddress contactAddress = CreateContactAddress();
                transaction.Refer(session.Dialog, session2.Dialog, contactAddress);

                if (!evTransferComplete.WaitOne(CallTimeout))
                    throw new TimeoutException("Tranfer timeout!");

                if (transferResponse.Status.StatusCode >= 400)
                    throw new SIPNegativeResponseException(transferResponse);
            }
            catch
            {
                session.RTPSession.StartSendReceive();
                throw;
            }
            finally
            {
                session.OnNotifyReceived -= evNotifyReceived;
            }
        }

        /// <summary>
        /// Re-invites with freshly allocated sockets for the whole local chain. Sockets whose media
        /// type matched on another port, or not at all, are released afterwards.
        /// </summary>
        public void SetSessionMediaState(SIPVoIPSession session, SDPMediaStates state)
        {
            // The re-INVITE runs on the session's own transport with the client's current
            // credentials and timeouts.
            SIPClientTransactionInvite transaction = new(session.SIPTransport, m_SipStack) { Credential = Credential, Logger = Logger, CallTimeout = CallTimeout, ProceedingTimeout = ProceedingTimeout };
            #region Prepare local SDP
            // The dialog's stored SDP is modified in place: its medias are replaced by a new chain
            // with new sockets and the requested direction. SRTP is used if the current audio
            // stream uses it, and the previous origin address is kept.
            SDPPacket sdpLocal = session.Dialog.InviteInfo.SDPContent;
            List<SDPMedia> mediaChainLocal = session.MediaChain.CreateSDPMediaChain(session.RTPSession.UseSecureRTP(RTPPayloadType.MediaTypes.Audio));
            mediaChainLocal = CreateRTPSocketsAndUpdateMedias(mediaChainLocal, sdpLocal.Origin.UnicastAddress);
            sdpLocal.Medias.Clear();
            sdpLocal.Medias.AddRange(mediaChainLocal);
            sdpLocal.SetMediaState(state); 
            #endregion
            #region Perform Re-Invite to remote site
            // Perform Re-Invite and wait for the call to complete
            transaction.Invite(session.Dialog);
            // The final response must carry SDP to renegotiate media.
            if (transaction.FinalResponse.ContentType != "application/sdp")
                throw new ApplicationException("Invalid response");

            SDPPacket sdpRemote;
            try { sdpRemote = ParseSDP(transaction.FinalResponse.Body); }
            catch (Exception e) { throw new ArgumentException("SDP Content of Session response could not be parsed", e); }
            #endregion

            // The new offer is the local side; matched medias carry the ports of the sockets just
            // bound.
            Dictionary<RTPPayloadType.MediaTypes, SDPMedia> matchingMedias = CreateMatchingMedias(sdpLocal.Medias, sdpRemote.Medias);
            if (matchingMedias.Count == 0)
                throw new ApplicationException("No matching media");

            // New sockets the answer did not use are stopped and released, as in
            // InviteVoipSession.
            foreach (SDPMedia sdpMediaLocal in sdpLocal.Medias)
            {
                bool bFound = false;
                RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(sdpMediaLocal);
                {
                    if (matchingMedias.ContainsKey(mediaType) && matchingMedias[mediaType].LocalPort == sdpMediaLocal.LocalPort)
                        bFound = true;

                    if (!bFound)
                    {
                        if (m_dictRTPSocket.TryRemove(sdpMediaLocal.LocalPort, out RTPSocket removedSocket))
                        {
                            removedSocket.Stop();
                        }

                        lock (RTPPortsInUse)
                        {
                            RTPPortsInUse.Remove(sdpMediaLocal.LocalPort);
                        }
                    }
                }
            }

            // The old sockets are read before the RTP session stops, then unmapped and unreserved,
            // and the session's socket list is cleared before the new sockets are added.
            var oldRTPSockets = session.RTPSession.GetRTPSockets();
            session.RTPSession.Stop();
            foreach (int port in oldRTPSockets.Select(s => s.TransportRTP.LocalEndPoint.Port))
            {
                m_dictRTPSocket.TryRemove(port, out _);
                lock (RTPPortsInUse)
                {
                    RTPPortsInUse.Remove(port);
                }
            }
            session.RTPSession.CleanSockets();

            // Each matched new socket is pointed at the peer's address, RTP port and RTP port + 1,
            // and registered with the first rtpmap's payload type.
            foreach (SDPMedia newSDPMedia in matchingMedias.Values)
            {
                RTPSocket newClientRTPSocket = m_dictRTPSocket[newSDPMedia.LocalPort];
                newClientRTPSocket.TransportRTP.RemoteEndPoint = new(System.Net.IPAddress.Parse(newSDPMedia.ConnectionDataRemote.ConnectionAddress), newSDPMedia.RemotePort);
                if (newClientRTPSocket.TransportRTCP != null)
                {
                    newClientRTPSocket.TransportRTCP.RemoteEndPoint = new(System.Net.IPAddress.Parse(newSDPMedia.ConnectionDataRemote.ConnectionAddress), newSDPMedia.RemotePort + 1);
                }

                RTPPayloadType.MediaTypes mediaType = SDP_RTP_MediaMapper.RTPMediaFromSDPMedia(newSDPMedia);
                RTPPayloadType rtpPayloadType = SDP_RTP_MediaMapper.RTPPayloadTypeFromSDPRTPMap(newSDPMedia.RTPMaps[0], mediaType);
                session.RTPSession.AddRTPSocket(mediaType, newClientRTPSocket, rtpPayloadType);
            }

            // After Start, the direction is applied: Inactive stops both directions, SendOnly only
            // sends, ReceiveOnly only receives, and any other state sends and receives.
            session.RTPSession.Start();
            if (state == SDPMediaStates.Inactive)
                session.RTPSession.StopSendReceive();
            else if (state == SDPMediaStates.SendOnly)
            {
                session.RTPSession.StopReceiving();
                session.RTPSession.StartSending();
            }
            else if (state == SDPMediaStates.ReceiveOnly)
            {
                session.RTPSession.StartReceiving();
                session.RTPSession.StopSending();
            }
            else
                session.RTPSession.StartSendReceive();
        }

        #endregion

#region SIPClient

        /// <summary>
        /// If the base client does not handle the request, it goes to the first tracked session
        /// whose IsMatchingRequest accepts it. The search holds the list lock, but HandleRequest
        /// runs after the lock is released. Returns false when no session claims the request.
        /// </summary>
        public override bool HandleNonInviteRequest(ReceivedDataArgs args, SIPServerTransactionNonInvite serverTransaction)
        {
            // Handle options first
            if (base.HandleNonInviteRequest(args, serverTransaction))
            {
                return true;
            }

            // handle all other request
            SIPVoIPSession session = null;

            lock (VoIPSessions)
            {
                foreach (SIPVoIPSession item in VoIPSessions)
                {
                    if (item.IsMatchingRequest(serverTransaction.InitialRequest))
                    {
                        session = item;
                        break;
                    }
                }
            }

            if (session != null)
            {
                session.HandleRequest(serverTransaction.InitialRequest, args.Transport);
                return true;
            }

            return false;
        }

        public override SIPResponse CreateOptionsResponse(SIPRequest request)
        {
            SIPResponse response = base.CreateOptionsResponse(request);

            List<SDPMedia> mediaChain = MediaChain.CreateSDPMediaChain(UseSecureRTP);

            SDPPacket sdp = new("0.0.0.0", "http://www.voip-session.example");
            sdp.Medias.AddRange(mediaChain);
            response.ContentType = "application/sdp";
            response.Body = System.Text.Encoding.Default.GetBytes(sdp.ToString());

            return response;
        }

#endregion
    }
}
