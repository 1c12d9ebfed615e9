/*
 * Runs the server side of a non-INVITE SIP transaction. Start enters Trying and subscribes to
 * incoming transport data. A provisional reply moves the transaction to Proceeding; a final reply
 * moves it to Completed and arms a one-shot timer. When the timer fires, the transaction enters
 * Terminated, unsubscribes and raises OnTerminated. While Proceeding or Completed, a
 * retransmission of the original request (same Call-ID, method and CSeq) makes it resend the last
 * stored message. m_lastResponse is shared by all send paths and the retransmission handler.
 */
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using System;
using System.Threading;

namespace Evtaria.Messaging.SIP.Transactions
{
    public class SIPServerTransactionNonInvite : SIPServerTransaction
    {
        public int TerminationTimeout { get; set; }

        public SIPServerTransactionNonInvite(Transport transport, SIPStack stack, SIPRequest request)
            : base(transport, stack, request)
        {
            // Milliseconds the transaction stays Completed, absorbing retransmissions, before it
            // terminates.
            TerminationTimeout = 5000;
            // The log identifier is the request method.
            Identifier = request.Method;
        }

        public override void Start()
        {
            SwitchRemoteEndPointByRequest(InitialRequest);
            TransactionState = SIPTransactionStates.Trying;
            // Incoming data is passed to HandleReceivedData until HandleTimerJ unregisters it.
            Transport.RegisterForReceivingData(HandleReceivedData);
        }

        public void Send100Response(SIPStatusCodes statusCode)
        {
            // A provisional response is sent only before a final one; after that, the call does
            // nothing.
            if ((TransactionState != SIPTransactionStates.Trying) && (TransactionState != SIPTransactionStates.Proceeding))
            {
                return;
            }
            var status = new SIPStatus(statusCode, SIPStatusText.GetText(statusCode));
            // Stored so that a retransmitted request gets the same provisional response again.
            m_lastResponse = SIPResponse.CreateResponse(InitialRequest, status);
            m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;
            Logger.LogInfo(this, "HandleRequest", Identifier, "Sending response: {0}", status.StatusText);
            SendMessage(m_lastResponse);
            TransactionState = SIPTransactionStates.Proceeding;
        }

        public void SendFinalResponse(SIPStatusCodes statusCode)
        {
            if ((TransactionState != SIPTransactionStates.Trying) && (TransactionState != SIPTransactionStates.Proceeding))
            {
                return;
            }
            var status = new SIPStatus(statusCode, SIPStatusText.GetText(statusCode));
            var response = SIPResponse.CreateResponse(InitialRequest, status);
            response.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;
            Logger.LogInfo(this, "HandleRequest", Identifier, "Sending response: {0}", status.StatusText);
            SendFinalResponse(response);
        }

        /// <summary>
        /// Unlike the status-code overload, this one does not check the state before sending and
        /// moving to Completed.
        /// </summary>
        public void SendFinalResponse(SIPResponse response)
        {
            m_lastResponse = response;
            SendMessage(m_lastResponse);
            TransactionState = SIPTransactionStates.Completed;

            // One-shot timer: a period of -1 disables repetition, so HandleTimerJ runs once,
            // TerminationTimeout ms later.
            m_TimerJ = new Timer(HandleTimerJ, this, TerminationTimeout, -1);
        }

        public void SendTrying()
        {
            Send100Response(SIPStatusCodes.Trying);
        }

        public void SendOK()
        {
            SendFinalResponse(SIPStatusCodes.Ok);
        }

        public void SendError(SIPStatusCodes status)
        {
            SendFinalResponse(status);
        }

        public event EventHandler<OnTerminatedArgs> OnTerminated;

        private Timer m_TimerJ = null;
        private SIPMessage m_lastResponse = null;

        private void HandleTimerJ(object objTarget)
        {
            try
            {
                // Does nothing if the state has already moved away from Completed.
                if (TransactionState != SIPTransactionStates.Completed)
                {
                    return;
                }

                Logger.LogInfo(this, "HandleTimerJ", Identifier, "Transaction terminated");
                TransactionState = SIPTransactionStates.Terminated;
                StopTimer(ref m_TimerJ);
                Transport.UnregisterForReceivingData(HandleReceivedData);

                if (OnTerminated != null)
                {
                    var args = new OnTerminatedArgs
                    {
                        LastRequest = null,
                        LastResponse = m_lastResponse,
                        Transaction = this
                    };

                    OnTerminated.Invoke(this, args);
                }
            }
            catch (Exception e)
            {
                // Exceptions, including ones thrown by OnTerminated handlers, are logged here
                // instead of escaping onto the timer's thread.
                Logger.LogError(this, "HandleTimerJ", Identifier, Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Returns true only when the data parses as a request that matches this transaction; data
        /// that fails to parse or does not match returns false.
        /// </summary>
        private bool HandleReceivedData(ReceivedDataArgs args)
        {
            SIPRequest request = null;

            if (ParseAndMatchRequest(args.Data, out request))
            {
                if (PDULoggingEnabled)
                {
                    args.Transport.LogReceivedData(args);
                }

                try
                {
                    Logger.LogInfo(this, "HandleReceivedData", Identifier, "Handle matching request: {0}", request.Method);

                    HandleRequest(request);
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "HandleReceivedData", Identifier, "Error on handling matching request: {0}", Logger.FormatExceptionLogString(e));
                }

                // A matched request counts as handled even if handling it threw.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parse failures are logged and reported as no match.
        /// </summary>
        private bool ParseAndMatchRequest(byte[] byteData, out SIPRequest request)
        {
            request = null;

            try
            {
                request = SIPRequest.Parse(byteData);
                return (IsMatchingRequest(request));
            }
            catch (Exception e)
            {
                Logger.LogError(this, "ParseAndMatchRequest", Identifier,
                    "Invalid SIP Request received. It could not be parsed. {0}", Logger.FormatExceptionLogString(e));
            }

            return false;
        }

        private bool IsMatchingRequest(SIPRequest request)
        {
            if (request == null)
            {
                return false;
            }

            // A retransmission must match Call-ID, method and CSeq; CSeq equality compares both
            // the number and the method.
            return InitialRequest.CallID.Equals(request.CallID)
                && InitialRequest.Method.Equals(request.Method)
                && InitialRequest.CSeq.Equals(request.CSeq);

        }

        private void HandleRequest(SIPRequest request)
        {
            Logger.LogInfo(this, "HandleRequest", Identifier, "Receiving SIP Request: {0}", request.Method);

            // In Trying nothing has been sent yet, so a retransmission is ignored.
            if ((TransactionState == SIPTransactionStates.Proceeding) || (TransactionState == SIPTransactionStates.Completed))
            {
                if (m_lastResponse != null)
                {
                    SendMessage(m_lastResponse);
                    // The stored message may be the ACK built by SendAck, which is a request,
                    // hence the type check.
                    if (m_lastResponse is SIPResponse)
                    {
                        Logger.LogInfo(this, "HandleRequest", Identifier, "Re-sending last response: {0}", (m_lastResponse as SIPResponse).Status.StatusText);
                    }
                    else
                    {
                        // Must be ACK
                        Logger.LogInfo(this, "HandleRequest", Identifier, "Re-sending last ACK");
                    }
                }
            }
        }

        internal void SendAck()
        {
            // Overwrites the stored message, so later retransmissions resend this ACK instead of
            // the last response.
            m_lastResponse = SIPRequestACK.CreateACK(InitialRequest, RemoteEndPoint);
            m_lastResponse.UseCompactSIPHeaders = Stack.UseCompactSIPHeaders;
            SendMessage(m_lastResponse);
        }
    }
}
