using System;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.SIP.Transactions;
using Evtaria.Messaging.Transports;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.DTMF;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.SIP
{
	/// <summary>
	/// VoIP session for a certain media type. Provides RTP and maps the SIP-Dialog to a RTP-Session.
	/// </summary>
	public class SIPVoIPSession
	{
		#region private fields

		/// <summary>
		/// Set once the first keypad tone arrives by SIP INFO; from then on tones from RTP are
		/// ignored so a digit is not reported twice.
		/// </summary>
		private bool m_bSIPDTMF = false;

		/// <summary>
		/// The counterpart for RTP: the first transport to deliver a tone wins for the rest of the
		/// session.
		/// </summary>
		private bool m_bRTPDTMF = false;

		#endregion

		#region private properties

		internal Evtaria.Common.Logging.CTraceLogger Logger { get; set; }

		internal SIPDialog Dialog { get; set; }

		internal Transport SIPTransport { get; set; }

		#endregion

		#region public properties

		/// <summary>
		/// Get if session is currently active
		/// </summary>
		public bool IsStarted { get; set; }

		/// <summary>
		/// The Real-time Transport Protocol session.
		/// </summary>
		public RTPSession RTPSession { get; private set; }

		/// <summary>
		/// Media-Chain for setup of VoIP session
		/// </summary>
		public SIPVoIPMediaChain MediaChain { get; set; }

		/// <summary>
		/// Returns the CallID as string.
		/// </summary>
		public string CallIDAsString
		{
			// Empty until a dialog is attached, so log lines can always include it.
			get
			{
				if (this.Dialog != null)
				{
					return this.Dialog.CallID.ToString();
				}

				return "";
			}
		}

		/// <summary>
		/// Gets the remote user address for this session.
		/// </summary>
		public SIPUserAddress RemoteUserAddress
		{
			get
			{
				SIPUserAddress userAddress = null;

				if (this.Dialog != null)
				{
					userAddress = this.Dialog.RemoteUserAddress;
				}

				return userAddress;
			}
		}

		/// <summary>
		/// Gets the local user address for this session.
		/// </summary>
		public SIPUserAddress LocalUserAddress
		{
			get
			{
				SIPUserAddress userAddress = null;

				if (this.Dialog != null)
				{
					userAddress = this.Dialog.LocalUserAddress;
				}

				return userAddress;
			}
		}

		internal SIPStack Stack { get; set; }

		#endregion

		#region public delegates

		/// <summary>
		/// Delegate for completed conversations.
		/// </summary>
		/// <param name="session">The referenced call session.</param>
		public delegate void CallCompletedDelegate(SIPVoIPSession session);

		/// <summary>
		/// Delegate for handling of a received DTMF tone.
		/// </summary>
		/// <param name="dtmf">The received DTMF.</param>
		public delegate void DTMFHandlerDelegate(DTMFSignal dtmf);

		/// <summary>
		/// Delegate for handling of a received NOTIFY SIP Request.
		/// </summary>
		/// <param name="notifyRequest">The received NOTIFY request.</param>
		public delegate void NotifyReceivedDelegate(SIPRequestNotify notifyRequest);

		/// <summary>
		/// Delegate for handling of a received Re-Invite request.
		/// </summary>
		/// <param name="transaction">the associated server-transaction.</param>
		/// <param name="session">the session in conversation.</param>
		/// <returns>true, if re-invite could be handled.</returns>
		public delegate bool ReInviteDelegate(SIPVoIPSession session, SIPServerTransactionInvite transaction);

		/// <summary>
		/// Delegate for session clean up.
		/// </summary>
		/// <param name="session">The call session.</param>
		public delegate void SessionCleanUpDelegate(SIPVoIPSession session);

		#endregion public delegates

		#region public events

		/// <summary>
		/// Event for DTMF tones received.
		/// </summary>
		public event DTMFHandlerDelegate OnDTMFTone;

		/// <summary>
		/// Event for calls completed.
		/// </summary>
		public event CallCompletedDelegate OnCallCompleted;

		/// <summary>
		/// Event for session cleanup.
		/// </summary>
		public event SessionCleanUpDelegate OnSessionCleanUp;

		/// <summary>
		/// Event fired if a NOTIFY SIP request is received.
		/// </summary>
		public event NotifyReceivedDelegate OnNotifyReceived;

		/// <summary>
		/// Event fired if a Re-Invite request is received.
		/// </summary>
		public event ReInviteDelegate OnReInvite;

		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of SIPSession based on specified stack.
		/// </summary>
		/// <param name="stack">SIP-Stack.</param>
		internal SIPVoIPSession(SIPStack stack)
		{
			this.Stack = stack;
			this.RTPSession = new RTPSession();
			// Hooked up before Start so no RTP tone can arrive without a handler.
			this.RTPSession.OnDTMF = OnRTPDTMF;
			this.Logger = Evtaria.Common.Logging.CTraceLogger.GetDefaultLogger();
		}

		#endregion

		#region public methods

		/// <summary>
		/// Stop call session.
		/// </summary>
		internal void Stop()
		{
			this.IsStarted = false;
			// Unregistering first stops new SIP requests from reaching a session whose media is
			// being torn down.
			this.SIPTransport.UnregisterForReceivingData(HandleReceivedData);
			this.RTPSession.Stop();
		}

		/// <summary>
		/// Start call session.
		/// </summary>
		internal void Start()
		{
			// RTP starts before SIP data is accepted, so a BYE or INFO never finds media not yet
			// running.
			this.RTPSession.Start();
			this.SIPTransport.RegisterForReceivingData(HandleReceivedData);
			this.IsStarted = true;
		}

		/// <summary>
		/// Returning true claims the data for this session; false lets other receivers try it.
		/// </summary>
		private bool HandleReceivedData(ReceivedDataArgs args)
		{
			SIPRequest request = null;

			try
			{
				request = SIP.Messages.SIPRequest.Parse(args.Data);
				if (request == null)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				this.Logger.LogError(this, "HandleReceivedData", this.CallIDAsString, "Invalid SIP Request received. It could not be parsed. {0}", this.Logger.FormatExceptionLogString(ex));
				return false;
			}

			if (this.IsMatchingRequest(request))
			{
				args.Transport.LogReceivedData(args);
				this.HandleRequest(request, args.Transport);
				return true;
			}

			return false;
		}

		public bool IsMatchingRequest(SIPRequest request)
		{
			// The dialog must be set before any data is received, because it is used without a
			// null check.
			if (!this.Dialog.IsMatchingRequest(request))
			{
				return false;
			}

			if (request is SIPRequestACK
				|| request is SIPRequestInfo
				|| request is SIPRequestBye
				|| request is SIPRequestCancel
				|| request is SIPRequestNotify)
			{
				return true;
			}
			else if (request is SIPRequestInvite)
			{
				// An INVITE carrying the dialog's current remote sequence number is a
				// retransmission of the original and is left to other handlers; only a new number
				// counts as a re-invite.
				if (this.Dialog.RemoteSequenceNumber != request.CSeq.Sequence)
				{
					return true;
				}

				return false;
			}
			else
			{
				this.Logger.LogWarn(this, "HandleReceivedData", this.CallIDAsString, "SIP Request of method {0} is not supported", request.Method);
			}

			return false;
		}

		public void HandleRequest(SIPRequest request, Transport transport)
		{
			try
			{
				if (request.Method != SIPMethods.ACK && request.Method != SIPMethods.BYE && request.Method != SIPMethods.CANCEL && request.Method != SIPMethods.INFO && request.Method != SIPMethods.INVITE && request.Method != SIPMethods.NOTIFY)
				{
					this.Logger.LogWarn(this, "HandleRequest", this.CallIDAsString, "SIP Request of method {0} is not supported", request.Method);
					return;
				}
				// An ACK ends the peer's INVITE exchange and needs no response.
				if (request.Method == SIPMethods.ACK)
				{
					return;
				}

				if (request.Method == SIPMethods.INVITE
					&& this.OnReInvite != null)
				{
					try
					{
						this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Handling Re-Invite...");

						SIPServerTransactionInvite invite = new SIPServerTransactionInvite(transport, this.Stack, request as SIPRequestInvite);
						invite.Logger = this.Logger;
						// When the handler accepts the re-invite it owns the reply; otherwise, or
						// on error, the request falls through and is rejected below.
						if (this.OnReInvite(this, invite))
						{
							return;
						}

						this.Logger.LogWarn(this, "HandleRequest", this.CallIDAsString, "Handling of Re-Invite failed.");
					}
					catch (Exception ex)
					{
						this.Logger.LogError(this, "HandleRequest", this.CallIDAsString, "Error handling Re-Invite: " + this.Logger.FormatExceptionLogString(ex));
					}
				}

				SIPServerTransactionNonInvite transaction = new SIPServerTransactionNonInvite(transport, this.Stack, request);
				transaction.Logger = this.Logger;
				transaction.Start();

				this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Receive SIP Request {0}...", request.Method);

				if (request.Method == SIPMethods.BYE)
				{
					this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: OK");
					// Cleanup and Stop run only once the transaction terminates, after the OK has
					// had its chance to be retransmitted.
					transaction.OnTerminated += this.SessionTerminated;
					transaction.SendOK();
					// Listeners learn of the hang-up right away, while media stops now and the SIP
					// side waits for termination.
					this.CallCompleted();
					this.RTPSession.Stop();
				}
				else if (request.Method == SIPMethods.CANCEL)
				{
					this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: OK");
					transaction.OnTerminated += this.SessionTerminated;
					transaction.SendOK();
					this.CallCompleted();
					this.RTPSession.Stop();
				}
				else if (request.Method == SIPMethods.INVITE)
				{
					this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: Not Acceptable Here");
					transaction.SendError(SIPStatusCodes.Not_Acceptable_Here);
				}
				else if (request.Method == SIPMethods.INFO)
				{
					if (request is SIPRequestInfo)
					{
						DTMFSignal dtmf = (request as SIPRequestInfo).GetDTMFSignal();
						// A missing or unrecognised tone in the body is answered with Bad Event
						// and never reaches listeners.
						if (dtmf != null && dtmf.Value != DTMFTones.Unknown)
						{
							this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: OK");
							transaction.SendOK();
							this.OnSIPDTMF(dtmf);
						}
						else
						{
							this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: Bad Event");
							transaction.SendError(SIPStatusCodes.Bad_Event);
						}
					}
					else
					{
						this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: Unsupported Media Type");
						transaction.SendError(SIPStatusCodes.Unsupported_Media_Type);
					}
				}
				else if (request.Method == SIPMethods.NOTIFY)
				{
					this.Logger.LogInfo(this, "HandleRequest", this.CallIDAsString, "Send Response: OK");
					// The OK goes out before the handler runs, so a slow or failing handler cannot
					// delay the reply.
					transaction.SendOK();

					try
					{
						if (this.OnNotifyReceived != null)
						{
							this.OnNotifyReceived(request as SIPRequestNotify);
						}
					}
					catch (Exception ex)
					{
						this.Logger.LogError(this, "HandleRequest", this.CallIDAsString, Logger.FormatExceptionLogString(ex));
					}

					transaction.SendOK();
				}
			}
			catch (Exception ex)
			{
				this.Logger.LogError(this, "HandleRequest", this.CallIDAsString, "Error on handling SIP request. {0}", Logger.FormatExceptionLogString(ex));
			}
		}

		private void SessionTerminated(object sender, OnTerminatedArgs e)
		{
			this.SessionCleanUp();
			this.Stop();
			// Unsubscribing keeps a reused transaction from running cleanup twice.
			e.Transaction.OnTerminated -= this.SessionTerminated;
		}

		private void CallCompleted()
		{
			if (this.OnCallCompleted != null)
			{
				this.OnCallCompleted(this);
			}
		}

		private void SessionCleanUp()
		{
			if (this.OnSessionCleanUp != null)
			{
				this.OnSessionCleanUp(this);
			}
		}

		private void OnRTPDTMF(DTMFSignal dtmf)
		{
			this.Logger.LogDebug(this, "OnRTPDTMF", this.CallIDAsString, "Incoming DTMF tone: " + dtmf.StringValue);

			// Drop RTP tones once SIP INFO has been seen as the tone source.
			if (m_bSIPDTMF == true)
			{
				return;
			}
			m_bRTPDTMF = true;
			this.OnDTMF(dtmf);
		}

		private void OnSIPDTMF(DTMFSignal dtmf)
		{
			this.Logger.LogDebug(this, "OnSIPDTMF", this.CallIDAsString, "Incoming DTMF tone: " + dtmf.StringValue);

			if (m_bRTPDTMF == true)
			{
				return;
			}
			m_bSIPDTMF = true;
			this.OnDTMF(dtmf);
		}

		private void OnDTMF(DTMFSignal dtmf)
		{
			if (this.OnDTMFTone != null)
			{
				this.OnDTMFTone(dtmf);
			}
			this.Logger.LogDebug(this, "OnDTMF", this.CallIDAsString, "Incoming DTMF tone: " + dtmf.StringValue);
		}
		#endregion public methods
	}
}
