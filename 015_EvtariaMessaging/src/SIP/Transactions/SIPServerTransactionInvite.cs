using System;
using System.Collections;
using System.Threading;

using Evtaria.Common;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;


namespace Evtaria.Messaging.SIP.Transactions
{
	/// <summary>
	/// Server transaction for incoming INVITE requests.
	/// </summary>
	public class SIPServerTransactionInvite : SIPServerTransaction
	{
		/// <summary>
		/// Current Timer G interval; Decline seeds it from ResponseTimeoutMin and each Timer G run
		/// doubles it.
		/// </summary>
		private int m_nCurrentResponseTimeout = 0;
        private Exception m_TransactionException = null;

        private Timer m_TimerG = null;
		private Timer m_TimerH = null;
		private Timer m_TimerI = null;

		/// <summary>
		/// Last response sent, built by SendTrying, SendRinging, Accept or Decline; it stays null
		/// until one of them runs, which HandleRequest checks before re-sending.
		/// </summary>
		private SIPResponse m_lastResponse = null;

		/// <summary>
		/// The minimum timeout to re-send the response in milliseconds.
		/// The default is 500 ms
		/// </summary>
		public int ResponseTimeoutMin 
		{
			get;
			set;
		}

		/// <summary>
		/// Timeout in milliseconds for waiting for a confirm (ACK) message while in Confirm state.
		/// The default is 32000 ms.
		/// </summary>
		public int ConfirmTimeout 
		{
			get;
			set;
		}

		public SIPRequestInvite InitialInviteRequest
		{
			get
			{
				return InitialRequest as SIPRequestInvite;
			}
		}

		public SIPServerTransactionInvite( Transport transport, SIPStack stack, SIPRequestInvite request ) : base ( transport, stack, request )
		{
			ResponseTimeoutMin = 500;

			if ( transport is TransportTCP )
			{
				// Over TCP the first interval is 5000 ms, which also puts Timer H in Decline at
				// 5000 * 64 = 320000 ms instead of 32000 ms.
				ResponseTimeoutMin = 5000;
			}

			ConfirmTimeout = 32000;

			// Points RemoteEndPoint at the top Via address (port 5060 if none is given), falling
			// back to the Contact, so responses go back to the sender.
			SwitchRemoteEndPointByRequest ( request.Via, request.Contact );

			// Identifier tags every log line of this transaction with the Call-ID.
			Identifier = "INVITE: " + request.CallID.ToString ();
		}

		public override void Start()
		{
			SwitchRemoteEndPointByRequest ( InitialRequest );

			TransactionState = SIPTransactionStates.Proceeding;

			Transport.RegisterForReceivingData ( HandleReceivedData );
		}

		public void SendTrying ()
		{
			SIPStatus sipStatus = new SIPStatus ( SIPStatusCodes.Trying, SIPStatusText.GetText ( SIPStatusCodes.Trying ) );
			// Each provisional response replaces m_lastResponse, so a retransmitted INVITE gets
			// the most recent one.
			m_lastResponse = SIPResponse.CreateResponse ( InitialInviteRequest, sipStatus );
			m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;

			SendMessage( m_lastResponse );
		}

		public void SendRinging ()
		{
			SIPStatus sipStatus = new SIPStatus ( SIPStatusCodes.Ringing, SIPStatusText.GetText ( SIPStatusCodes.Ringing ) );
			m_lastResponse = SIPResponse.CreateResponse ( InitialInviteRequest, sipStatus );
			m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;

			SendMessage( m_lastResponse );
		}

		internal SIPDialog Accept( byte[] byteResponseContent, string strContentType, SIPUserAddress userContact, SIPUserAddress userAddressFrom )
		{
			// Transport name used as the protocol part of the new Via header.
			string strIdentifier = SIPStack.SIPTransportToString ( Transport );

			SIPStatus sipStatus = new SIPStatus ( SIPStatusCodes.Ok, SIPStatusText.GetText ( SIPStatusCodes.Ok ) );
			m_lastResponse = SIPResponse.CreateResponse ( InitialInviteRequest, sipStatus );
			m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;

			m_lastResponse.Allow = Stack.Allows;
			m_lastResponse.UserAgent = Stack.UserAgent;

			Contact contact = new Contact ();
			contact.UserAddress = userContact;
			m_lastResponse.Contact = new Contact[] { contact };

			m_lastResponse.ContentType = strContentType;
			m_lastResponse.Body = byteResponseContent;

			SendMessage( m_lastResponse );

			TransactionState = SIPTransactionStates.Confirmed;

			Logger.LogInfo ( this, "HandleRequest", Identifier, "Final OK sent. Start Confirm Timer for terminate transaction." );

			m_TimerI = new Timer ( HandleTimerI, this, ConfirmTimeout, Timeout.Infinite );

			// The dialog gets a fresh Via with its own branch, built from the contact host and the
			// local transport port.
			Via via = new Via ( strIdentifier, SIPStack.LocalAddressToString ( userContact.Address.HostorIP, Transport.LocalEndPoint.Port ) );
			via.GenerateBranch ();

			return SIPDialog.CreateServerInitiatedDialog ( InitialInviteRequest, m_lastResponse, RemoteEndPoint, via, userAddressFrom );
		}
	
		internal void Decline( SIPStatusCodes statusCode )
		{
			SIPStatus sipStatus = new SIPStatus ( statusCode, SIPStatusText.GetText ( statusCode ) );
			m_lastResponse = SIPResponse.CreateResponse ( InitialInviteRequest, sipStatus );
			m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;

			SendMessage( m_lastResponse );

			TransactionState = SIPTransactionStates.Completed;

			m_nCurrentResponseTimeout = ResponseTimeoutMin;
			// Example with UDP defaults: Timer G first fires after 500 ms and Timer H after 500 *
			// 64 = 32000 ms.
			m_TimerG = new Timer ( HandleTimerG, this, m_nCurrentResponseTimeout, Timeout.Infinite );
			m_TimerH = new Timer ( HandleTimerH, this, m_nCurrentResponseTimeout * 64, Timeout.Infinite );
		}

		private void HandleTimerG( object objTarget )
		{
			try
			{
				if ( TransactionState != SIPTransactionStates.Completed )
				{
					return;
				}

				Logger.LogInfo ( this, "HandleTimerG", Identifier, "Re-send last response." );

				SendMessage( m_lastResponse );
				// The interval doubles on each run with no cap (500, 1000, 2000, 4000 ms...) until
				// an ACK or Timer H leaves Completed.
				m_nCurrentResponseTimeout = m_nCurrentResponseTimeout * 2;
				// Each run creates a new one-shot timer and replaces the field, so StopTimer
				// always reaches the latest one.
				m_TimerG = new Timer ( HandleTimerG, this, m_nCurrentResponseTimeout, Timeout.Infinite );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerG", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		private void HandleTimerH( object objTarget )
		{
			try
			{
				if ( TransactionState != SIPTransactionStates.Completed )
				{
					return;
				}

				// Both timers stop before the state changes, so no further re-send is scheduled.
				StopTimer ( ref m_TimerG );
				StopTimer ( ref m_TimerH );

				Logger.LogWarn ( this, "HandleTimerH", Identifier, "Acknowledgement Timeout" );

				TransactionState = SIPTransactionStates.Terminated;

				Transport.UnregisterForReceivingData ( HandleReceivedData );

				m_TransactionException = new TimeoutException ( "Call/Proceeding Timeout" );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerH", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		private void HandleTimerI( object objTarget )
		{
			try
			{
				if ( TransactionState != SIPTransactionStates.Confirmed )
				{
					return;
				}

				Logger.LogInfo ( this, "HandleTimerI", Identifier, "Transaction terminated" );

				TransactionState = SIPTransactionStates.Terminated;

				// Stops the timer so it does not fire again.
				StopTimer ( ref m_TimerI );

				Transport.UnregisterForReceivingData ( HandleReceivedData );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerI", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		#region Receiving Requests
		private bool HandleReceivedData( ReceivedDataArgs args )
		{
			SIPRequest request = null;

			if ( ParseAndMatchRequest ( args.Data, out request ) == true )
			{
				if ( PDULoggingEnabled == true )
				{
					args.Transport.LogReceivedData ( args );
				}

				try
				{
					Logger.LogInfo ( this, "HandleReceivedData", Identifier, "Handle matching dialog request: {0}", request.Method );

					HandleRequest ( request );
				}

				catch ( Exception exc )
				{
					Logger.LogError ( this, "HandleReceivedData", Identifier, "Error on handling matching dialog request: {0}", Logger.FormatExceptionLogString ( exc ) );
				}

				// A matching request counts as handled even if HandleRequest throws; the error is
				// only logged.
				return true;
			}

			return false;
		}

		private bool ParseAndMatchRequest( byte[] byteData, out SIPRequest request )
		{
			request = null;

			try
			{
				// A parse failure is logged and treated as no match.
				request = SIPRequest.Parse ( byteData );

				//SIPRequest received is matching to SIPRequest in this Transaction?
				return IsMatchingRequest ( request );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "ParseAndMatchRequest", Identifier, "Invalid SIP Request received. It could not be parsed. {0}", Logger.FormatExceptionLogString (exc ) );
			}

			return false;
		}

		private bool IsMatchingRequest( SIPRequest request )
		{
			if ( request == null )
			{
				return false;
			}
			
			// Matches Call-ID and method; an ACK also matches while Completed, confirming the
			// final non-2xx response.
			return InitialRequest.CallID.Equals ( request.CallID ) && ( InitialRequest.Method.Equals ( request.Method ) || ( request.Method == "ACK" && TransactionState == SIPTransactionStates.Completed ) );
		}

		private void HandleRequest( SIPRequest request )
		{
			if ( request.Method != "INVITE" && request.Method != "ACK" )
			{
				Logger.LogWarn ( this, "HandleRequest", Identifier, "SIP Request of method {0} is not supported", request.Method );
			}
			else if ( TransactionState == SIPTransactionStates.Proceeding || TransactionState == SIPTransactionStates.Confirmed )
			{
				// Only an INVITE retransmission triggers a re-send, and only after some response
				// was sent; an ACK in these states changes nothing.
				if ( request.Method == "INVITE" && m_lastResponse != null )
				{
					SendMessage ( m_lastResponse );

					Logger.LogInfo ( this, "HandleRequest", Identifier, "Re-send last response to Invite request" );
				}
			}
			else if ( TransactionState == SIPTransactionStates.Completed )
			{
				// In Completed, a retransmitted INVITE matches but sends nothing here; the final
				// response is repeated only by Timer G.
				if ( request.Method == "ACK" )
				{
					StopTimer ( ref m_TimerG );
					StopTimer ( ref m_TimerH );

					TransactionState = SIPTransactionStates.Confirmed;

					Logger.LogInfo ( this, "HandleRequest", Identifier, "Final ACK received. Start Confirm Timer for terminate transaction." );

					m_TimerI = new Timer ( HandleTimerI, this, ConfirmTimeout, Timeout.Infinite );
				}
			}
		}

		#endregion
	}
}
