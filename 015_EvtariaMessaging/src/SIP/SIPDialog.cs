/*
 * Holds the state of one SIP dialog and stamps outgoing in-dialog requests with it. One of the two
 * factory methods builds the dialog from an INVITE and its response, taking the local and remote
 * sides from From or To depending on which side sent the INVITE. FillDialogRequest then copies
 * Call-ID, tags, CSeq, Via and routing into each new request, sharing LocalSequenceNumber with
 * NextLocalSequenceNumber. IsMatchingRequest checks whether an incoming request belongs to the
 * dialog.
 */
using System;
using System.Net;
using System.Linq;
using Evtaria.Messaging.SIP.Messages;
using System.Collections.Generic;

namespace Evtaria.Messaging.SIP
{
	public class SIPDialog
	{
        public uint ID { get; set; }
        public CallID CallID { get; private set;}
		public SIPUserAddress LocalUserAddress { get; private set; }
		public SIPUserAddress RemoteUserAddress { get; private set; }
		public string LocalTag { get; private set; }
		public string RemoteTag { get; private set; }
		public int LocalSequenceNumber { get; set; }
        /// <summary>
        /// Reading this property increments LocalSequenceNumber and returns the new value, so each
        /// read uses up a number; for example, with 5 stored, a read returns 6 and leaves 6 stored.
        /// </summary>
        public int NextLocalSequenceNumber
        {
            get 
            {
                LocalSequenceNumber++;
                return LocalSequenceNumber;
            }
        }
        public int RemoteSequenceNumber { get; private set; }
		public Messages.SIPUri RemoteTarget { get; private set; }
		public Via[] Via { get; private set; }
        public bool IsValid { get; set; }
        public SIPRequestInvite Request { get; set; }
        public SIPResponse Response { get; set; }
        public bool Secure { get; set; }

        public List<SIPRoute> Routes { get; set; }

        public SIPInviteArgs InviteInfo { get; set; }

        public IPEndPoint RemoteEndPoint { get; set; }

        public SIPUserAddress LocalFromAddress { get; set; }

        /// <summary>
        /// Builds the dialog on the side that sent the INVITE: local values come from the request's
        /// From, remote ones from the response's To, and the local CSeq continues from the INVITE's
        /// number.
        /// </summary>
        public static SIPDialog CreateClientInitiatedDialog(SIPRequestInvite request, SIPResponse response, IPEndPoint remoteEndPoint, SIPInviteArgs inviteInfo)
        {
            SIPDialog sipDialog = new SIPDialog();
            if (response.RecordRoutes != null)
            {
                sipDialog.Routes = new List<SIPRoute>();
                // The response's record routes are reversed here, while the server-side factory
                // keeps them in request order; either way the first entry becomes the next hop in
                // FillDialogRequest.
                sipDialog.Routes.AddRange(response.RecordRoutes.AsEnumerable().Reverse().Select(r => new SIPRoute(r)));
            }
            // The first Contact of the response becomes the target of later requests; without one,
            // the INVITE's own URI is reused.
            if(response.Contact != null && response.Contact.Length > 0)
                sipDialog.RemoteTarget = response.Contact[0].UserAddress.Address;
            else
                sipDialog.RemoteTarget = request.Uri;
            sipDialog.RemoteEndPoint = remoteEndPoint;
            sipDialog.LocalSequenceNumber = request.CSeq.Sequence;
            // No request from the remote side has been seen yet, so -1 is stored in place of a
            // remote CSeq.
            sipDialog.RemoteSequenceNumber = -1;
            sipDialog.CallID = request.CallID;
            sipDialog.LocalTag = request.From.Tag;
            sipDialog.RemoteTag = response.To.Tag;
            sipDialog.LocalUserAddress = request.From.UserAddress;
            sipDialog.RemoteUserAddress = response.To.UserAddress;
            sipDialog.Via = request.Via;
            sipDialog.LocalFromAddress = request.From.UserAddress;
            sipDialog.Request = request;
            sipDialog.Response = response;
            sipDialog.InviteInfo = inviteInfo;
            sipDialog.IsValid = true;
            return sipDialog;
        }

        /// <summary>
        /// Builds the dialog on the side that received the INVITE, so local and remote swap: the
        /// local tag and address come from the response's To, the remote ones from the request's
        /// From, and only the supplied Via is kept.
        /// </summary>
        public static SIPDialog CreateServerInitiatedDialog(SIPRequestInvite request, SIPResponse response, IPEndPoint remoteEndPoint, Via via, SIPUserAddress localFromAddress)
        {
            SIPDialog sipDialog = new SIPDialog();
            if (request.RecordRoutes != null)
            {
                sipDialog.Routes = new List<SIPRoute>();
                sipDialog.Routes.AddRange(request.RecordRoutes.Select(r => new SIPRoute(r)));
            }
            sipDialog.RemoteTarget = request.Contact.UserAddress.Address;
            // Truncating the tick count to int gives a varying start value; dividing by 4 before
            // Math.Abs keeps int.MinValue out of Abs, which would otherwise overflow.
            sipDialog.LocalSequenceNumber = Math.Abs((int)DateTime.Now.Ticks / 4);
            sipDialog.RemoteSequenceNumber = request.CSeq.Sequence;
            sipDialog.CallID = request.CallID;
            sipDialog.LocalTag = response.To.Tag;
            sipDialog.RemoteTag = request.From.Tag;
            sipDialog.LocalUserAddress = response.To.UserAddress;
            sipDialog.RemoteUserAddress = request.From.UserAddress;
            sipDialog.Via = new Via[] { via };
            sipDialog.Request = request;
            sipDialog.Response = response;
            sipDialog.RemoteEndPoint = remoteEndPoint;
            sipDialog.LocalFromAddress = localFromAddress;
            sipDialog.IsValid = true;
            return sipDialog;
        }       

        private SIPDialog()
        { 
        }

        /// <summary>
        /// Fills an outgoing request with the dialog's identity and routing; with
        /// bIncrementSequenceNumber false, the current LocalSequenceNumber is reused unchanged in
        /// the CSeq.
        /// </summary>
        public void FillDialogRequest(SIPRequest request, bool bIncrementSequenceNumber)
        {
            request.CallID = CallID;
            request.From = new Messages.From { UserAddress = LocalFromAddress, Tag = LocalTag };
            request.To = new Messages.To { UserAddress = RemoteUserAddress, Tag = RemoteTag };
            if (bIncrementSequenceNumber)
            {
                LocalSequenceNumber++;
            }
            request.CSeq = new CSeq { Method = request.Method, Sequence = LocalSequenceNumber };
            request.RemoteEndPoint = null;
            // With routes present, the first route picks the destination endpoint; loose routing
            // keeps RemoteTarget as the request URI while strict routing puts the route's URI
            // there, and the whole route set is attached.
            if (Routes != null && Routes.Count > 0)
            {
                SIPRoute route = Routes.First();
                request.RemoteEndPoint = GetEndPointByUri(route.Uri);
                if (request.RemoteEndPoint != null)
                {
                    if (route.LooseRouting)
                    {
                        request.Uri = RemoteTarget;
                    }
                    else
                    {
                        request.Uri = route.Uri;
                    }
                    request.Routes = Routes.ToArray();
                }
            }
            // Reached when there are no routes or the first route's host could not be parsed to an
            // address; the request then goes straight to the stored endpoint and RemoteTarget.
            if (request.RemoteEndPoint == null)
            {
                request.RemoteEndPoint = RemoteEndPoint;
                request.Uri = RemoteTarget;
            }
            request.Via = Via;
        }

        /// <summary>
        /// Resolves a route URI to an endpoint. A port of zero or less is rewritten to 5060 in the
        /// URI itself. An empty host, or one equal to RemoteEndPoint's address and port, returns
        /// RemoteEndPoint. Any other host is parsed as a literal IP address, giving null when that
        /// fails, for example for a DNS name.
        /// </summary>
        private IPEndPoint GetEndPointByUri(SIPUri uri)
        {
            if (uri.Port <= 0)
            {
                uri.Port = 5060;
            }

            if (!string.IsNullOrEmpty(uri.HostorIP))
            {
                if (uri.HostorIP != RemoteEndPoint.Address.ToString() || uri.Port != RemoteEndPoint.Port)
                {
                    try
                    {
                       return new IPEndPoint(IPAddress.Parse(uri.HostorIP), uri.Port);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            return RemoteEndPoint;
        }

        /// <summary>
        /// A null tag on either side counts as a match, so a request with a null To tag and the
        /// right Call-ID and From tag matches whatever LocalTag is; only a differing non-null tag
        /// rejects it.
        /// </summary>
        internal bool IsMatchingRequest(Messages.SIPRequest request)
        {
            if (request == null)
            {
                return false;
            }
            return request.CallID.Equals(CallID) && 
                (request.From.Tag == null || RemoteTag == null || request.From.Tag == RemoteTag) && 
                (request.To.Tag == null || LocalTag == null || request.To.Tag == LocalTag);             
        }
    }
}
