/*
 * Builds outgoing SIP requests (REGISTER, unregister, INVITE, BYE, REFER, PUBLISH, OPTIONS) and
 * Route/Record-Route header values, and adds digest credentials to a challenged request. SIPStack
 * copies its UserAgent and compact-header setting into every request it creates, and its Allow
 * list into all of them except PUBLISH and OPTIONS. Requests that start a transaction outside a
 * dialog get a single new Via with a fresh branch and a new From tag, and the caller supplies the
 * CSeq number. BYE and REFER take their dialog headers from SIPDialog.FillDialogRequest. After a
 * 401 or 407 reply, the caller passes the same request to AddAuthorizationInfo with a new sequence
 * number. That call reuses a nonce counter shared by every request of the stack instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Evtaria.Common.Logging;
using Evtaria.Messaging.Transports;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.HTTP.Authentication;
using System.Net;

namespace Evtaria.Messaging.SIP
{
    /// <summary>
    /// Input for CreatePresencePublishRequest; the constructor fixes the transport, creates a new
    /// Call-ID and defaults Expires to 90. The Via sent-by is built from LocalAddress and the
    /// transport's local endpoint port.
    /// </summary>
    public class SIPPublishArgs
    {                
        public SIPUserAddress UserAddress { get; set; }
        public CallID CallID { get; set; }
        /// <summary>
        /// A value of zero or less becomes -1 in the built request.
        /// </summary>
        public int Expires { get; set; }
        public String Event { get; set; }
        public byte[] Body { get; set; }
        public String ContentType { get; set; }
        public String LocalAddress { get; set; }
        public int LocalPort { get; set; }
        public Transport Transport { get; private set; }
        public System.Net.IPEndPoint RemoteEndPoint { get; set; }
        public SIPPublishArgs(Transport transport)
        {
            Transport = transport;
            CallID = CallID.NewCallID();
            Expires = 90;
        }
    }

    /// <summary>
    /// Shared input for CreateRegisterRequest, CreateUnregisterRequest and CreateOptionsRequest;
    /// the constructor sets a new Call-ID and Expires 90.
    /// </summary>
    public class SIPRegisterArgs
    {
        public SIPUserAddress UserAddress { get; set; }
        public CallID CallID { get; set; }
        public int Expires { get; set; }
        public System.Net.IPEndPoint RemoteEndPoint { get; set; }
        public Transport Transport { get; private set; }
         
        /// <summary>
        /// Besides filling the Contact header, its host is also used as the Via host.
        /// </summary>
        public SIPUserAddress ContactUserAddress { get; set; }

        /// <summary>
        /// Only CreateRegisterRequest copies this flag onto the Via.
        /// </summary>
        public bool RPort { get; set; }

        public SIPRegisterArgs(Transport transport)
        {
            Transport = transport;
            CallID = CallID.NewCallID();   
            Expires = 90;
        }
    }

    /// <summary>
    /// Route header value whose LooseRouting flag mirrors the presence of an "lr" URI parameter,
    /// matched case-insensitively.
    /// </summary>
    public class SIPRoute : SIPHeaderFieldBase
    {
        public SIPUri Uri { get; set; }
        public bool LooseRouting { get; set; }
        public SIPRoute() : base("Route") { }
        protected SIPRoute(String strName) : base(strName) { }
        public SIPRoute(SIPRoute route): this()
        {
            this.Uri = route.Uri;
            this.LooseRouting = route.LooseRouting;
        }
        /// <summary>
        /// Unlike ParseInternal, strValue is not trimmed of angle brackets before SIPUri.Parse. The
        /// Uri's AddressParams must not be null here.
        /// </summary>
        public static SIPRoute Parse(string strValue)
        {
            SIPRoute sipRoute = new SIPRoute() { Uri = SIPUri.Parse(strValue) };
            sipRoute.LooseRouting = sipRoute.Uri.AddressParams.Exists(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); });
            return sipRoute;
        }
        /// <summary>
        /// Formatting changes the Uri itself so that its parameters match LooseRouting. When the
        /// flag is set, one "lr" with a null value is added if none exists; otherwise every "lr"
        /// entry is removed.
        /// </summary>
        public override string ToString()
        {
            if (LooseRouting)
            {
                if (this.Uri.AddressParams == null)
                    this.Uri.AddressParams = new List<KeyValuePair<string, string>>();

                if (!this.Uri.AddressParams.Exists(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); }))
                {
                    this.Uri.AddressParams.Add(new KeyValuePair<string, string>("lr", null));

                }
            }
            else if (this.Uri.AddressParams != null)
            {
                this.Uri.AddressParams.RemoveAll(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); });
            }
            // The URI text is trimmed and wrapped in angle brackets, e.g. "<sip:proxy;lr>".
            return String.Format("<{0}>", this.Uri.ToString().Trim());
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            // Brackets and spaces are stripped from both ends, so "<sip:proxy;lr>" is parsed as
            // "sip:proxy;lr".
            string strUri = headerField.Value.Trim(new char[] { '<', '>', ' ' });
            this.Uri = SIPUri.Parse(strUri);
            this.LooseRouting = this.Uri.AddressParams.Exists(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); });
        }
        /// <summary>
        /// Applies the same "lr" synchronisation as ToString before writing the value back into the
        /// header field, but the URI text is not trimmed here.
        /// </summary>
        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            if (this.LooseRouting)
            {
                if (this.Uri.AddressParams == null)
                    this.Uri.AddressParams = new List<KeyValuePair<string, string>>();

                if (!this.Uri.AddressParams.Exists(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); }))
                    this.Uri.AddressParams.Add(new KeyValuePair<string, string>("lr", null));
            }
            else if (this.Uri.AddressParams != null)
            {
                this.Uri.AddressParams.RemoveAll(delegate(KeyValuePair<string, string> kv) { return kv.Key.Equals("lr", StringComparison.CurrentCultureIgnoreCase); });
            }
            headerField.Value = String.Format("<{0}>", this.Uri.ToString());
        }        
    }

    /// <summary>
    /// Reuses all Route parsing and formatting, changing only the header name passed to the
    /// protected constructor.
    /// </summary>
    public class SIPRecordRoute : SIPRoute
    {
        public SIPRecordRoute() : base("Record-Route") { }     
    }

    public class SIPStack
    {
        public CTraceLogger Logger { get; set; }
        public String Allows { get; set; }
        public String UserAgent { get; set; }
        public bool UseCompactSIPHeaders { get; set; }    
        /// <summary>
        /// Digest nonce count for qop challenges. It starts at 1 and is shared by all requests this
        /// stack authorizes.
        /// </summary>
        public int m_AuthorizationInfoNonceCount = 1;

        public SIPStack()
        {
            // Default Allow list, copied into every request that sets Allow.
            this.Allows = "INVITE, ACK, CANCEL, BYE, INFO, NOTIFY, OPTIONS";
            this.UserAgent = "Evtaria SIP Module";     
        }
     
        /// <summary>
        /// A 407 reply is answered from Proxy-Authenticate into Proxy-Authorization; any other
        /// status is answered from WWW-Authenticate into Authorization. The digest covers the
        /// request method and the Request-URI string.
        /// </summary>
        public void AddAuthorizationInfo(SIPRequest request, SIPResponse response, NetworkCredential credential, int nSeqenceNumber)
        {
            DigestAuthentication digestAuthentication = null;
            if (response.Status.StatusCode == 407)
            {
                digestAuthentication = DigestAuthentication.Parse(response.ProxyAuthenticate);
            }
            else
            {
                digestAuthentication = DigestAuthentication.Parse(response.WWWAuthenticate);
            }

            digestAuthentication.UserName = credential.UserName;
            digestAuthentication.Password = credential.Password;
            digestAuthentication.Method = request.Method;
            digestAuthentication.Uri = request.Uri.ToString();
            // The nonce count is set only when the challenge carries qop. For example, the first
            // such challenge gets 1 and the next, even on another request, gets 2.
            if (!String.IsNullOrEmpty(digestAuthentication.Qop))
            {
                digestAuthentication.NonceCount = m_AuthorizationInfoNonceCount;
                m_AuthorizationInfoNonceCount++;
            }

            if (response.Status.StatusCode == 407)
            {
                request.ProxyAuthorization = digestAuthentication.ToAuthorization();
            }
            else
            {
                request.Authorization = digestAuthentication.ToAuthorization();
            }

            request.CSeq.Sequence = nSeqenceNumber; //new sequence number for authenticated request
            // A fresh top-Via branch makes the resent request a new transaction. The request must
            // already hold at least one Via.
            request.Via[0].GenerateBranch();
        }

        /// <summary>
        /// The Contact expiry is 0. The request-level Expires gets -1, the same value
        /// CreateRegisterRequest uses when registerInfo.Expires is not positive.
        /// </summary>
        public SIPRequestRegister CreateUnregisterRequest(SIPRegisterArgs registerInfo, int nSequenceNumber)
        {
            SIPRequestRegister request = this.CreateRegisterRequest(registerInfo, nSequenceNumber);
            request.Contact.Expires = 0;
            request.Expires = -1;
            return request;
        }

        /// <summary>
        /// The Request-URI holds only the host and port of the user's address, with no user part.
        /// To and From both carry the user's own address.
        /// </summary>
        public SIPRequestRegister CreateRegisterRequest(SIPRegisterArgs registerInfo, int nSequenceNumber)
        {
            string strTransport = SIPTransportToString(registerInfo.Transport);
            SIPRequestRegister request = new SIPRequestRegister()
            {
                Allow = this.Allows,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                Uri = new SIPUri() { HostorIP = registerInfo.UserAddress.Address.HostorIP, Port = registerInfo.UserAddress.Address.Port },
                CallID = registerInfo.CallID,
                UserAgent = this.UserAgent,
                CSeq = new CSeq("REGISTER") { Sequence = nSequenceNumber },
                To = new To() { UserAddress = registerInfo.UserAddress },
                From = new From() { UserAddress = registerInfo.UserAddress },
                Contact = new Contact() { UserAddress = registerInfo.ContactUserAddress },
                Expires = registerInfo.Expires > 0 ? registerInfo.Expires : -1

            };

            // Sent-by combines the Contact host with the transport's local port, e.g. host "pc1"
            // and port 5060 give "pc1:5060".
            Via via = new Via(strTransport, LocalAddressToString(registerInfo.ContactUserAddress.Address.HostorIP, registerInfo.Transport.LocalEndPoint.Port)) ;
            via.GenerateBranch();
            via.RPort =  registerInfo.RPort;
            request.Via = new Via[] { via };
            request.From.GenerateTag();
            return request;
        }

        /// <summary>
        /// TLS is tested before TCP and UDP, so a TLS transport is always reported as TLS. Any
        /// other type throws ArgumentException, and a null transport fails on GetType.
        /// </summary>
        public static String SIPTransportToString(Transport transport)
        {
            if (transport is TransportTLS)
                return "TLS";

            if (transport is TransportTCP)
                return "TCP";

            if (transport is TransportUDP)
                return "UDP";

            throw new ArgumentException("Unsupported Transport " + transport.GetType());
        }

        public static String LocalAddressToString(string strLocalAddress, int nLocalPort)
        {
            return string.Format("{0}:{1}", strLocalAddress, nLocalPort);
        }

        /// <summary>
        /// To and From wrap new SIPUserAddress instances built from the destination and originator.
        /// The SDP text is encoded with the platform's default encoding for the body.
        /// </summary>
        public SIPRequestInvite CreateInviteRequest(SIPInviteArgs inviteInfo, int nSequenceNumber)
        {

            string strTransport = SIPTransportToString(inviteInfo.Transport);
            SIPRequestInvite request = new SIPRequestInvite()
            {
                Allow = this.Allows,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                Uri = new SIPUri(inviteInfo.DestinationAddress.Address),
                CallID = inviteInfo.CallID,
                UserAgent = this.UserAgent,
                CSeq = new CSeq("INVITE") { Sequence = nSequenceNumber },
                To = new To() { UserAddress = new SIPUserAddress(inviteInfo.DestinationAddress) },
                From = new From() { UserAddress = new SIPUserAddress(inviteInfo.OriginatorAddress) },
                Contact = new Contact() { UserAddress = inviteInfo.ContactUserAddress },
                ContentType = inviteInfo.ContentType,
                Body = Encoding.Default.GetBytes(inviteInfo.SDPContent.ToString())
            };
            
            Via via = new Via(strTransport, LocalAddressToString(inviteInfo.ContactUserAddress.Address.HostorIP, inviteInfo.Transport.LocalEndPoint.Port));
            via.GenerateBranch();
            request.Via = new Via[] { via };
            // Only the To address gets AutoInsertUserPhone; From and the Request-URI are left as
            // built.
            request.To.UserAddress.Address.AutoInsertUserPhone = true;
            request.From.GenerateTag();
            return request;
        }

        /// <summary>
        /// FillDialogRequest must add at least one Via, because the branch of Via[0] is regenerated
        /// afterwards.
        /// </summary>
        public SIPRequestBye CreateByeRequest(SIPDialog sipDialog)
        {
            SIPRequestBye request = new SIPRequestBye()
            {
                Allow = this.Allows,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                UserAgent = this.UserAgent
            };
            sipDialog.FillDialogRequest(request, true);            
            request.Via[0].GenerateBranch();
            return request;
        }

        /// <summary>
        /// Blind transfer inside sipDialog: Refer-To names the new target and Referred-By the
        /// dialog's local user. Unlike BYE, the Via branch is not regenerated here.
        /// </summary>
        public SIPRequestRefer CreateReferRequest(SIPDialog sipDialog, SIPUserAddress adrDestination)
        {
            SIPRequestRefer request = new SIPRequestRefer()
            {
                Allow = this.Allows,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                UserAgent = this.UserAgent,
                ReferTo = new ReferTo() { UserAddress = new SIPUserAddress(adrDestination) },
                ReferredBy = new ReferredBy() { UserAddress = sipDialog.LocalUserAddress }
            };
            sipDialog.FillDialogRequest(request, true);            
            return request;
        }

        /// <summary>
        /// Attended transfer: Refer-To points at the remote party of sipDialog2 and carries a
        /// Replaces built from that dialog. Its to-tag is sipDialog2's remote tag and its from-tag
        /// is its local tag, and Require is set to Replaces. The REFER itself is sent within
        /// sipDialog.
        /// </summary>
        public SIPRequestRefer CreateReferRequest(SIPDialog sipDialog, SIPDialog sipDialog2, SIPUserAddress userContact)
        {
            SIPRequestRefer request = new SIPRequestRefer()
            {
                Allow = this.Allows,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                UserAgent = this.UserAgent,
                ReferTo = new ReferTo() { UserAddress = new SIPUserAddress(sipDialog2.RemoteUserAddress), Replaces = new Replaces() { CallID = sipDialog2.CallID.GetValue(), ToTag = sipDialog2.RemoteTag, FromTag = sipDialog2.LocalTag }, Require = "Replaces" },
                ReferredBy = new ReferredBy() { UserAddress = sipDialog.LocalUserAddress }, 
                Contact = new Contact() {UserAddress = userContact}
            };
            sipDialog.FillDialogRequest(request, true);
            return request;
        }

        /// <summary>
        /// The Request-URI has only the host, with no port. The Via host comes from
        /// publishInfo.LocalAddress rather than from a Contact address.
        /// </summary>
        public SIPRequestPublish CreatePresencePublishRequest(SIPPublishArgs publishInfo, int nSequenceNumber)
        {
            SIPRequestPublish request = new SIPRequestPublish()
            {
                Uri = new SIPUri() { HostorIP = publishInfo.UserAddress.Address.HostorIP },
                CallID = publishInfo.CallID,
                UserAgent = this.UserAgent,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                CSeq = new CSeq("PUBLISH") { Sequence = nSequenceNumber },
                To = new To() { UserAddress = publishInfo.UserAddress },
                From = new From() { UserAddress = publishInfo.UserAddress },
                Expires= publishInfo.Expires > 0 ? publishInfo.Expires : -1,
                Event = publishInfo.Event,

                ContentType = publishInfo.ContentType,
                Body = publishInfo.Body
            };

            Via via = new Via(SIPTransportToString(publishInfo.Transport), LocalAddressToString(publishInfo.LocalAddress, publishInfo.Transport.LocalEndPoint.Port));
            via.GenerateBranch();
            request.Via = new Via[] { via };
            request.From.GenerateTag();
            return request;
        }

        /// <summary>
        /// Reuses the register arguments, but sets no Expires and no Allow.
        /// </summary>
        public SIPRequestOptions CreateOptionsRequest(SIPRegisterArgs registerInfo, int nSequenceNumber)
        {
            string strTransport = SIPTransportToString(registerInfo.Transport);
            SIPRequestOptions request = new SIPRequestOptions()
            {
                Uri = new SIPUri() { HostorIP = registerInfo.UserAddress.Address.HostorIP },
                CallID = registerInfo.CallID,
                UserAgent = this.UserAgent,
                UseCompactSIPHeaders = this.UseCompactSIPHeaders,
                CSeq = new CSeq("OPTIONS") { Sequence = nSequenceNumber },
                To = new To() { UserAddress = registerInfo.UserAddress },
                From = new From() { UserAddress = registerInfo.UserAddress },
                Contact = new Contact() { UserAddress = registerInfo.ContactUserAddress }

            };

            Via via = new Via(strTransport, LocalAddressToString(registerInfo.ContactUserAddress.Address.HostorIP, registerInfo.Transport.LocalEndPoint.Port));
            via.GenerateBranch();
            request.Via = new Via[] { via };
            request.From.GenerateTag();
            return request;
        }
    }
}
