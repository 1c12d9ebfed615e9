using System;
using System.Threading;

using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;


namespace Evtaria.Messaging.SIP.Transactions
{
	/// <summary>
	/// NON INVITE Transaction. Per definition all requests that are not INVITEs.
	/// One of them is the REGISTER
	/// </summary>
	public class SIPClientTransactionNonInvite : SIPClientTransaction
	{
		private int m_nCurrentResponseTimeout = 0;
        private SIPRequest m_SIPRequestInitial = null;
		private AutoResetEvent m_eventFinalState = new AutoResetEvent ( false );
		private Exception m_TransactionException = null;
		private Timer m_TimerE = null;
		private Timer m_TimerF = null;
		private Timer m_TimerK = null;

		public SIPClientTransactionNonInvite( Transport transport, SIPStack stack ) : base ( transport, stack )
		{
			RequestTimeoutMin = 500;
			RequestTimeoutMax = 5000;
			CompletionTimeout = 32000;

			if ( transport is TransportTCP )
			{
				// On TCP the first resend waits the full 5000 ms, so the request is resent at most
				// every 5 s and no early short retries occur.
				RequestTimeoutMin = RequestTimeoutMax; // In TCP Environment we directly wait for the maximum timeout
			}
		}

		/// <summary>
		/// On Registration this property has the values of the last register. Otherwise it will be null
		/// </summary>
		public SIPRegisterArgs RegisterInfo 
		{
			get;
			private set;
		}

		internal SIPResponse LastResponse 
		{
			get;
			private set;
		}

		/// <summary>
		/// Specifies the request timeout timer in milliseconds. If the request timeout timer expires
		/// the request will be re-send.
		/// The default is 500 ms
		/// </summary>
		public int RequestTimeoutMin 
		{
			get;
			set;
		}

		/// <summary>
		/// Specifies the maximum request timeout in milliseconds.
		/// </summary>
		public int RequestTimeoutMax 
		{
			get;
			set;
		}

		/// <summary>
		/// Time in milliseconds to wait in Completed state after a final response (status 200 or status >= 300) has received and the transaction terminates immediately.
		/// This time is used to avoid transaction-deleted messages or resending responses on receiving requests from Retransmissions.
		/// The default is 32000 ms.
		/// </summary>
		public int CompletionTimeout 
		{
			get;
			set;
		}

		/// <summary>
		/// Register the user with a registrar at the domain defined within request uri in registerInfo.
		/// If the registrar responds with a challenge the authorization header will be added to the register request and the Register will be re-sent.
		/// If the registration fails or times out an exception is thrown.
		/// </summary>
		/// <param name="registerInfo">A set of registration info</param>
		public void Register( SIPRegisterArgs registerInfo )
		{
			RegisterInfo = registerInfo;

			SIPRequest sipRequest = Stack.CreateRegisterRequest( RegisterInfo, NextSequenceNumber );

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Unregister the user from the registrar defined within registerInfo.
		/// </summary>
		/// <param name="registerInfo">A set of registration info</param>
		public void Unregister( SIPRegisterArgs registerInfo )
		{
			SIPRequest sipRequest = Stack.CreateUnregisterRequest( registerInfo, NextSequenceNumber );

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Send a Bye Request
		/// </summary>
		/// <param name="sipDialog">The SIP Dialog to send the Bye Request</param>
		public void Bye( SIPDialog sipDialog )
		{
			SIPRequest sipRequest = Stack.CreateByeRequest( sipDialog );

			SequenceNumber = sipDialog.LocalSequenceNumber;
			sipRequest.Via[0].GenerateBranch ();
			RemoteEndPoint = sipRequest.RemoteEndPoint;

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Send a Refer Request
		/// </summary>
		/// <param name="sipDialog">The active SIP Dialog to refer another user</param>
		/// <param name="adrDestination">The user to refer</param>
		public void Refer( SIPDialog sipDialog, SIPUserAddress adrDestination )
		{
			SIPRequest sipRequest = Stack.CreateReferRequest( sipDialog, adrDestination );

			SequenceNumber = sipDialog.LocalSequenceNumber;
			sipRequest.Via[0].GenerateBranch ();
			RemoteEndPoint = sipRequest.RemoteEndPoint;

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Send a Refer Request
		/// </summary>
		/// <param name="sipDialog">The active SIP Dialog to refer another user</param>
		/// <param name="sipDialog2">The active SIP Dialog to to refer</param>
		/// <param name="userContact">The SIP contact of the local user</param>
		public void Refer( SIPDialog sipDialog, SIPDialog sipDialog2, SIPUserAddress userContact )
		{
			SIPRequest sipRequest = Stack.CreateReferRequest( sipDialog, sipDialog2, userContact );

			SequenceNumber = sipDialog.LocalSequenceNumber;
			sipRequest.Via[0].GenerateBranch ();
			RemoteEndPoint = sipRequest.RemoteEndPoint;

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Send a Publish Request
		/// Publish Information to the Presence Server
		/// </summary>
		/// <param name="publishInfo">Information about the publication</param>
		public void Publish( SIPPublishArgs publishInfo )
		{
			SIPRequest sipRequest = Stack.CreatePresencePublishRequest ( publishInfo, NextSequenceNumber );

			SendRequest ( sipRequest );
		}

		public void SendOptions( SIPRegisterArgs optionsInfo )
		{
			SIPRequest sipRequest = Stack.CreateOptionsRequest ( optionsInfo, NextSequenceNumber );

			SendRequest ( sipRequest );
		}

		/// <summary>
		/// Sends a Request of type SIPRequest including TimeoutHandling for Request Resend and Transaction Completion
		/// </summary>
		/// <param name="request">The Request to send</param>
		public void SendRequest( SIPRequest request )
		{
			m_SIPRequestInitial = request;
			TransactionState = SIPTransactionStates.Trying;
			m_eventFinalState.Reset ();

			Transport.RegisterForReceivingData ( HandleReceivedData );

			// Backoff restarts at the minimum for every request sent through this transaction.
			m_nCurrentResponseTimeout = RequestTimeoutMin;
			// Timer E drives resends and is one-shot; each expiry creates the next timer with the
			// doubled interval.
			m_TimerE = new Timer ( HandleTimerE, this, m_nCurrentResponseTimeout, Timeout.Infinite );
			// Timer F bounds the whole attempt: with no final response within CompletionTimeout
			// the caller gets a TimeoutException.
			m_TimerF = new Timer ( HandleTimerF, this, CompletionTimeout, Timeout.Infinite );

			Logger.LogInfo ( this, request.Method, Identifier, "Sending {0} request...", request.Method );

			SendMessage( m_SIPRequestInitial );

			Logger.LogInfo ( this, request.Method, Identifier, "{0} request sent. Waiting for final state...", request.Method );

			// Blocks the calling thread until a final response, a matching BYE or CANCEL, or timer
			// F sets the event; timer K only sets it again later.
			m_eventFinalState.WaitOne ();

			// The exception is created on a timer or receive thread and rethrown here on the
			// caller's thread.
			if ( m_TransactionException != null ) 
			{
				Logger.LogError ( this, request.Method, Identifier, "{0} failed. {1}", request.Method, Logger.FormatExceptionLogString ( m_TransactionException ) );
				throw m_TransactionException;
			}

			Logger.LogInfo ( this, request.Method, Identifier, "{0} finished.", request.Method );
		}

		/// <summary>
		/// Handle the reset for the Request and Resend it with a timeout until the transaction is completed
		/// </summary>
		private void HandleTimerE( object objTarget )
		{
			try
			{
				// A timer that fires after a final response must not resend, so anything past
				// Proceeding is ignored.
				if ( TransactionState != SIPTransactionStates.Trying && TransactionState != SIPTransactionStates.Proceeding )
				{
					return;
				}

				Logger.LogInfo ( this, "HandleTimerE", Identifier, "Re-send last request: {0}", m_SIPRequestInitial.Method );
				SendMessage( m_SIPRequestInitial );
				// Doubles up to the cap: with defaults over UDP the waits are 500, 1000, 2000,
				// 4000, then 5000 ms for each later resend.
				m_nCurrentResponseTimeout = Math.Min ( RequestTimeoutMax, m_nCurrentResponseTimeout * 2 );
				m_TimerE = new Timer ( HandleTimerE, this, m_nCurrentResponseTimeout, Timeout.Infinite );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerE", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		/// <summary>
		/// Handle the Transaction Completion Timeout
		/// </summary>
		private void HandleTimerF( object objTarget )
		{
			try
			{
				// A final response already stopped the transaction; a late timer F must not
				// overwrite its result with a timeout.
				if ( TransactionState != SIPTransactionStates.Trying && TransactionState != SIPTransactionStates.Proceeding )
				{
					return;
				}

				StopTimer ( ref m_TimerE );
				StopTimer ( ref m_TimerF );

				TransactionState = SIPTransactionStates.Terminated;

				Logger.LogWarn ( this, "HandleTimerF", Identifier, "Request Timeout" );

				// Unregistered before signalling so no response is handled after the caller has
				// been released.
				Transport.UnregisterForReceivingData ( HandleReceivedData );

				m_TransactionException = new TimeoutException ( "Request Timeout" );

				m_eventFinalState.Set ();
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerF", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		/// <summary>
		/// Handle the Transaction Completion
		/// </summary>
		private void HandleTimerK( object objTarget )
		{
			try
			{
				// Only ends a Completed transaction; after a timeout it is already Terminated and
				// unregistered.
				if ( TransactionState != SIPTransactionStates.Completed )
				{
					return;
				}

				Logger.LogInfo ( this, "HandleTimerK", Identifier, "Transaction terminated" );

				TransactionState = SIPTransactionStates.Terminated;

				// Until this point retransmitted responses are still taken and absorbed, so they
				// are not treated as unmatched messages.
				Transport.UnregisterForReceivingData ( HandleReceivedData );

				m_eventFinalState.Set ();
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "HandleTimerK", Identifier, Logger.FormatExceptionLogString ( exc ) );
			}
		}

		#region Receiving Server Responses and Requests

		private bool HandleReceivedData( ReceivedDataArgs args )
		{
			SIPResponse response = null;

			// A response that parses but does not match returns false so the transport can offer
			// it to other transactions.
			if ( ParseAndMatchResponse ( args.Data, out response ) == true )
			{
				if ( PDULoggingEnabled == true )
				{
					args.Transport.LogReceivedData ( args );
				}

                // Returning true marks the data as consumed by this transaction.
                if ( true == HandleResponse( response ) )
                    return true;

                return false;
            }
			else if ( response != null )
			{
				// response received but not matching this transaction
				return false;
			}

			// Reached only when the data could not be parsed as a response.
			SIPRequest request = null;

			if ( ParseAndMatchRequest ( args.Data, out request ) == true )
			{
				if ( PDULoggingEnabled == true )
				{
					args.Transport.LogReceivedData ( args );
				}

                if ( true == HandleRequest( request ) )
                    return true;
            }

			return false;
		}

		private bool HandleResponse( SIPResponse response )
		{
			// Retransmitted final responses during the Completed wait are swallowed without
			// changing the result.
			if ( TransactionState == SIPTransactionStates.Completed )
			{
				// Transaction is completed already.
				return true;
			}

			LastResponse = response;

			Logger.LogInfo ( this, "HandleReceivedData", Identifier, "Handle matching status response: {0}", response.Status.ToString () );

			BufferNewWarnings ( response.Warnings );

			// Response received
			// Depending on the status, the transaction will be completed or the request will be re-send or we will wait for the next response...
			// A challenge is answered once; a second one of the same kind means the credentials
			// were refused and is handled below as a final error response.
			if ( ( response.Status.SIPStatusCode == SIPStatusCodes.Unauthorized && m_SIPRequestInitial.Authorization == null ) || ( response.Status.SIPStatusCode == SIPStatusCodes.Proxy_Authentication_Required && m_SIPRequestInitial.ProxyAuthorization == null ) )
			{
				// Pushes the next resend back so it does not race the authorized request sent
				// below.
				m_TimerE.Change ( m_nCurrentResponseTimeout, Timeout.Infinite );

				// Unauthorized -> Add authorization header and re-send the request
				Stack.AddAuthorizationInfo ( m_SIPRequestInitial, response, Credential, NextSequenceNumber );

				Logger.LogInfo ( this, "HandleReceivedData", Identifier, "Re-sending request with added authorization header." );

				SendMessage( m_SIPRequestInitial );
			}
			else if ( response.Status.SIPStatusCode >= SIPStatusCodes.Trying && response.Status.SIPStatusCode < SIPStatusCodes.Ok )
			{
				// Repeated provisional responses are absorbed and only the first one changes the
				// state.
				if ( TransactionState == SIPTransactionStates.Proceeding )
				{
					return true;
				}

				// Proceeding State
				TransactionState = SIPTransactionStates.Proceeding;

				Logger.LogInfo ( this, "HandleReceivedData", Identifier, "Receive proceeding response." );

				m_TimerE.Change ( m_nCurrentResponseTimeout, Timeout.Infinite );
			}
            else
            {
                if ( TransactionState == SIPTransactionStates.Completed )
                {
                    return true;
                }

                // Any other status is final; both timers stop so no resend or timeout follows the
                // result.
                StopTimer( ref m_TimerE );
                StopTimer( ref m_TimerF );

                TransactionState = SIPTransactionStates.Completed;

                if ( response.Status.SIPStatusCode == SIPStatusCodes.Ok || response.Status.SIPStatusCode == SIPStatusCodes.Accepted )
                {
                    Logger.LogInfo( this, "HandleReceivedData", Identifier, "Receive success response." );

                    m_TransactionException = null;
                }
                else
                {
                    Logger.LogWarn( this, "HandleReceivedData", Identifier, "Receive error response." );

                    // Every final status other than 200 or 202 reaches the caller as
                    // UnauthorizedAccessException carrying the status text.
                    m_TransactionException = new UnauthorizedAccessException( response.Status.StatusText );
                }

                // The transaction stays registered for CompletionTimeout to soak up
                // retransmissions before timer K ends it.
                m_TimerK = new Timer( HandleTimerK, this, CompletionTimeout, Timeout.Infinite );

                m_eventFinalState.Set();
            }

            return true;
		}

		private bool HandleRequest( SIPRequest request )
		{
			Logger.LogInfo ( this, "HandleRequest", Identifier, "Handle matching request: {0}", request.Method );

			// A BYE or CANCEL from the peer on the same dialog completes an outgoing BYE as if it
			// had been answered, leaving no exception.
			if ( m_SIPRequestInitial is SIPRequestBye ) 
			{
				if ( request is SIPRequestBye || request is SIPRequestCancel )
				{
					if ( TransactionState == SIPTransactionStates.Completed )
					{
						return true;
					}

					StopTimer ( ref m_TimerE );
					StopTimer ( ref m_TimerF );

					TransactionState = SIPTransactionStates.Completed;

					m_TimerK = new Timer ( HandleTimerK, this, CompletionTimeout, Timeout.Infinite );

					m_eventFinalState.Set ();

					return true;
				}
			}

            // ACKs matched to this dialog are consumed without any state change.
            if ( request is SIPRequestACK )
            {
                return true;
            }

			return false;
		}

		/// <summary>
		/// Parse the Bytes to SIPResponse
		/// </summary>
		/// <param name="response">Returns the SIPResponse if parse was successfull, otherwise null</param>
		/// <returns>If a valid response message was received true otherwise false</returns>
		public bool ParseAndMatchResponse( byte[] byteData, out SIPResponse response )
		{
			response = null;

			try
			{
				response = SIPResponse.Parse ( byteData );

				//SIPResponse received is matching to SIPRequest in this Transaction?
				return IsMatchingResponse ( response );
			}

			catch ( Exception exc )
			{
				Logger.LogError ( this, "ParseAndMatchResponse", Identifier, "Invalid SIP Response received. It could not be parsed. {0}", Logger.FormatExceptionLogString (exc ) );
			}

			return false;
		}

		/// <summary>
		/// Checks the given response on matching criteria
		/// In a NonInvite transaction we check the CallID, the CSeq and the Branch parameters.
		/// If all those values are euqal to the original we have a match!
		/// </summary>
		public bool IsMatchingResponse( SIPResponse response )
		{
			if ( response == null )
			{
				return false;
			}

			// Via[0] of the response is used without a length check; a response without Via throws
			// and is logged as invalid in ParseAndMatchResponse.
			return m_SIPRequestInitial.CallID.Equals ( response.CallID ) && 
					m_SIPRequestInitial.CSeq.Equals ( response.CSeq ) && 
					m_SIPRequestInitial.Via[0].Branch == response.Via[0].Branch;			 
		}


		public bool ParseAndMatchRequest( byte[] byteData, out SIPRequest request )
		{
			request = null;

			try
			{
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

		public bool IsMatchingRequest( SIPRequest request )
		{
			if ( request == null )
			{
				return false;
			}

			// From and To are compared crosswise because the peer sends its request in the reverse
			// direction on the same dialog.
			if ( m_SIPRequestInitial.CallID.Equals ( request.CallID ) && 
				m_SIPRequestInitial.From.UserAddress.Address.Equals ( request.To.UserAddress.Address ) &&
				m_SIPRequestInitial.To.UserAddress.Address.Equals ( request.From.UserAddress.Address ) &&
				m_SIPRequestInitial.From.Tag == request.To.Tag &&
				m_SIPRequestInitial.To.Tag == request.From.Tag )
			{
				if ( m_SIPRequestInitial is SIPRequestBye ) 
				{
					if ( request is SIPRequestBye || request is SIPRequestCancel || request is SIPRequestACK )
					{
						return true;
					}
				}

				// Only BYE and CANCEL transactions accept incoming requests; for every other
				// method this returns false.
				if ( m_SIPRequestInitial is SIPRequestCancel )
				{
					if ( request is SIPRequestCancel  || request is SIPRequestACK )
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion
	}
}
