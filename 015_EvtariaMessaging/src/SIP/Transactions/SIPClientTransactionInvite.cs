/*
 * Runs the client side of an INVITE transaction as a blocking call. Invite sends the request and
 * waits on an event for a final outcome, while the transport's receive callback and three timers
 * drive the state machine on other threads. HandleReceivedData passes on only responses whose
 * Call-ID and CSeq match the last request. HandleResponse answers auth challenges, tracks
 * provisional responses, ACKs final responses and creates or updates the dialog on 200. Timer A
 * retransmits at a doubling interval, Timer B gives up and sends a CANCEL, and Timer D keeps a
 * completed transaction listening for a while. Failures are stored and rethrown on the calling
 * thread.
 */
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using System;
using System.Threading;
using Evtaria.Messaging.SIP.Constants;

namespace Evtaria.Messaging.SIP.Transactions
{
    /// <summary>
    /// Passed with OnSessionProgress for each provisional (1xx) response, together with the request
    /// as it was last sent.
    /// </summary>
    public class OnSessionProgressArgs : EventArgs
    {
        public SIPClientTransactionInvite Transaction { get; set; }
        public SIPRequestInvite LastRequest { get; set; }
        public SIPResponse LastResponse { get; set; }
    }

    public class SIPClientTransactionInvite : SIPClientTransaction
    {
        /// <summary>
        /// Set when the transaction reaches an outcome: a 200, an error response, or a timeout in
        /// HandleTimerB. Invite blocks on it. HandleTimerD and repeated final responses can set it
        /// again after Invite has returned.
        /// </summary>
        private AutoResetEvent m_eventFinalState = new AutoResetEvent(false);

        private SIPRequestInvite m_LastRequest;

        private SIPResponse m_lastResponse;

        /// <summary>
        /// Written on a timer or receive thread and rethrown by Invite on the caller's thread. It
        /// holds a timeout or a negative response, and is cleared on a 200.
        /// </summary>
        private Exception m_TransactionException;

        private Timer m_TimerA;

        private Timer m_TimerB;

        private Timer m_TimerD;

        /// <summary>
        /// Current retransmission interval in milliseconds. It starts at RequestTimeoutMin, and
        /// HandleTimerA doubles it after each resend.
        /// </summary>
        private int m_nCurrentResponseTimeout;

        private SIPDialog Dialog { get; set; }

        public SIPInviteArgs InviteInfo { get; private set; }

        public SIPResponse FinalResponse { get; private set; }

        public int RequestTimeoutMin { get; set; }

        /// <summary>
        /// Milliseconds Timer B allows from sending until the attempt ends as a "Call Timeout" with
        /// a CANCEL.
        /// </summary>
        public int CallTimeout { get; set; }

        /// <summary>
        /// When above zero, each provisional response restarts Timer B with this value. At the
        /// default of 0, the original CallTimeout keeps running.
        /// </summary>
        public int ProceedingTimeout { get; set; }

        /// <summary>
        /// How long Timer D keeps the transaction Completed, and still registered for matching
        /// responses, before it terminates.
        /// </summary>
        public int CompletionTimeout { get; set; }

        public event EventHandler<OnSessionProgressArgs> OnSessionProgress;

        public string CallIDAsString
        {
            get
            {
                if (this.m_LastRequest == null || this.m_LastRequest.CallID == null)
                {
                    return "";
                }

                return this.m_LastRequest.CallID.ToString();
            }
        }

        public SIPClientTransactionInvite(Transport transport, SIPStack stack)
            : base(transport, stack)
        {
            // Over TCP the first retransmission waits 5000 ms instead of 500 ms.
            this.RequestTimeoutMin = 500;
            if (transport is TransportTCP)
            {
                this.RequestTimeoutMin = 5000;
            }
            this.InviteInfo = new SIPInviteArgs(this.Transport);
            this.CallTimeout = 30000;
            this.ProceedingTimeout = 0;
            this.CompletionTimeout = 32000;
            this.Identifier = "INVITE";
        }

        /// <summary>
        /// Starts a new call. It builds the INVITE with the next sequence number (1 on a fresh
        /// transaction) and blocks until the outcome. It returns the dialog created from the 200;
        /// timeouts and error responses arrive as exceptions from the private overload.
        /// </summary>
        public SIPDialog Invite(SIPInviteArgs inviteInfo)
        {
            this.InviteInfo = inviteInfo;
            this.Identifier = "INVITE: " + inviteInfo.CallID.ToString();

            SIPRequestInvite request = this.Stack.CreateInviteRequest(this.InviteInfo, this.NextSequenceNumber);
            return this.Invite(request);
        }

        /// <summary>
        /// Re-INVITE inside an existing dialog. It continues the dialog's local CSeq (for example 3
        /// becomes 4), fills in the dialog headers and targets the dialog's endpoint. A new Via
        /// branch makes this a separate transaction. On success, the dialog is updated in place, so
        /// nothing is returned.
        /// </summary>
        public void Invite(SIPDialog dialog)
        {
            this.Dialog = dialog;
            this.InviteInfo = dialog.InviteInfo;
            this.SequenceNumber = dialog.LocalSequenceNumber;
            SIPRequestInvite request = this.Stack.CreateInviteRequest(this.InviteInfo, this.NextSequenceNumber);
            dialog.FillDialogRequest(request, true);
            this.RemoteEndPoint = request.RemoteEndPoint;
            request.Via[0].GenerateBranch();
            this.Invite(request);
        }

        private SIPDialog Invite(SIPRequestInvite request)
        {
            this.m_LastRequest = request;
            this.TransactionState = SIPTransactionStates.Calling;
            // Clears any signal left from a previous outcome with no waiter, so the wait below
            // cannot end before this request gets an answer.
            m_eventFinalState.Reset();

            // Registering before sending means a response that arrives straight away is not
            // missed.
            this.Transport.RegisterForReceivingData(this.HandleReceivedData);
            m_nCurrentResponseTimeout = RequestTimeoutMin;
            // Each Timer A fires only once; HandleTimerA arms the next one. Timer B bounds the
            // whole attempt.
            m_TimerA = new Timer(HandleTimerA, this, m_nCurrentResponseTimeout, Timeout.Infinite);
            m_TimerB = new Timer(HandleTimerB, this, CallTimeout, Timeout.Infinite);

            Logger.LogInfo(this, "Invite", Identifier, "Sending invite request...");
            SendMessage(m_LastRequest);

            this.Logger.LogInfo(this, "Invite", this.Identifier, "Invite request sent. Waiting for final state...");
            // The wait has no limit of its own. Timer B ends it when no final response arrives.
            m_eventFinalState.WaitOne();

            if (m_TransactionException != null)
            {
                throw m_TransactionException;
            }

            Logger.LogInfo(this, "Invite", Identifier, "Invite finished.");
            return this.Dialog;
        }

        /// <summary>
        /// Resends only while Calling or Proceeding, doubling the delay each time. With 500 ms and
        /// a 30000 ms CallTimeout, resends happen at 0.5, 1.5, 3.5, 7.5 and 15.5 s. The timer due
        /// at 47.5 s is stopped when Timer B fires. Any later state ends the chain, because no new
        /// timer is created.
        /// </summary>
        private void HandleTimerA(object objTarget)
        {
            try
            {
                if (this.TransactionState != SIPTransactionStates.Calling && this.TransactionState != SIPTransactionStates.Proceeding)
                {
                    return;
                }

                this.Logger.LogInfo(this, "HandleTimerA", this.Identifier, "Re-send last request.");
                SendMessage(this.m_LastRequest);
                m_nCurrentResponseTimeout *= 2;
                m_TimerA = new Timer(HandleTimerA, this, m_nCurrentResponseTimeout, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "HandleTimerA", this.Identifier, this.Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Ends an attempt that got no final response. It stops both timers, records the timeout,
        /// marks the transaction Terminated and sends a CANCEL built from the last request through
        /// a separate non-INVITE transaction. Errors while sending the CANCEL are swallowed. The
        /// finally block still releases Invite, which then throws the timeout.
        /// </summary>
        private void HandleTimerB(object objTarget)
        {
            try
            {
                if (this.TransactionState != SIPTransactionStates.Calling && this.TransactionState != SIPTransactionStates.Proceeding)
                {
                    return;
                }

                this.StopTimer(ref m_TimerA);
                this.StopTimer(ref m_TimerB);

                // "Proceeding Timeout" is reported only if a 1xx arrived and ProceedingTimeout was
                // in use. In every other case this is the overall call timeout.
                if (this.TransactionState == SIPTransactionStates.Proceeding && this.ProceedingTimeout > 0)
                {
                    this.Logger.LogWarn(this, "HandleTimerB", this.Identifier, "Proceeding Timeout");
                    m_TransactionException = new TimeoutException("Proceeding Timeout");
                }
                else
                {
                    this.Logger.LogWarn(this, "HandleTimerB", this.Identifier, "Call Timeout");
                    m_TransactionException = new TimeoutException("Call Timeout");
                }
                this.TransactionState = SIPTransactionStates.Terminated;

                SIPRequestCancel request = new SIPRequestCancel();
                request.UseCompactSIPHeaders = this.Stack.UseCompactSIPHeaders;
                try
                {
                    this.m_LastRequest.FillRequest(request);
                    SIPClientTransactionNonInvite transaction = new SIPClientTransactionNonInvite(this.Transport, this.Stack);
                    transaction.Credential = this.Credential;
                    transaction.Logger = this.Logger;
                    transaction.Identifier = request.Method;
                    // Unregistering first means responses that arrive late, including those to the
                    // CANCEL's original request, no longer reach this transaction.
                    this.Transport.UnregisterForReceivingData(this.HandleReceivedData);
                    transaction.SendRequest(request);
                }
                catch { }
                finally
                {
                    m_eventFinalState.Set();
                }
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "HandleTimerB", this.Identifier, Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Fires CompletionTimeout ms after a final response. Until then, a repeated final response
        /// is ACKed again and starts another Timer D. Nothing happens here if the state has moved
        /// on from Completed.
        /// </summary>
        private void HandleTimerD(object objTarget)
        {
            try
            {
                if (this.TransactionState != SIPTransactionStates.Completed)
                {
                    return;
                }

                this.StopTimer(ref m_TimerB);
                this.Logger.LogInfo(this, "HandleTimerD", this.Identifier, "Transaction terminated");
                this.TransactionState = SIPTransactionStates.Terminated;
                this.Transport.UnregisterForReceivingData(this.HandleReceivedData);
                this.m_eventFinalState.Set();
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "HandleTimerD", this.Identifier, this.Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Returns true only for responses this transaction matches, which claims them. Unparseable
        /// or foreign data returns false and is left unclaimed.
        /// </summary>
        private bool HandleReceivedData(ReceivedDataArgs args)
        {
            SIPResponse response = null;
            if (this.ParseAndMatchResponse(args.Data, out response))
            {
                if (this.PDULoggingEnabled)
                {
                    args.Transport.LogReceivedData(args);
                }

                // Warnings are buffered before handling, so they are kept even if HandleResponse
                // throws.
                this.BufferNewWarnings(response.Warnings);

                try
                {
                    this.Logger.LogInfo(this, "HandleReceivedData", this.Identifier, "Handle matching status response: {0}", response.Status.ToString());

                    this.HandleResponse(response);
                }
                catch (Exception ex)
                {
                    this.Logger.LogError(this, "HandleReceivedData", this.Identifier, "Error on handling matching status response: {0}", Logger.FormatExceptionLogString(ex));
                }
                return true;
            }

            return false;
        }

        private void HandleResponse(SIPResponse response)
        {
            this.m_lastResponse = response;

            // 17.1.1.2 Formal Description Page 127
            // Any informational responses that are received while in the "Calling" state cause the state machine to transition to the “Proceeding” state.

            // A challenge is answered once; a second one of the same kind means the credentials
            // were refused and is handled below as an error response.
            if ((response.Status.StatusCode == 407 && m_LastRequest.ProxyAuthorization == null)
                || (response.Status.StatusCode == 401 && m_LastRequest.Authorization == null))
            {
                // Rearms retransmission at the current interval, so the authorized request is
                // resent like the first one. The state stays unchanged.
                if (this.m_TimerA == null)
                {
                    m_TimerA = new Timer(HandleTimerA, this, m_nCurrentResponseTimeout, Timeout.Infinite);
                }
                else
                {
                    m_TimerA.Change(m_nCurrentResponseTimeout, Timeout.Infinite);
                }

                // 17.1.1.3 Construction of the ACK Request
                this.Logger.LogInfo(this, "HandleResponse", this.Identifier, "Sending ACK");
                SIPRequestACK requestACK = SIPRequestACK.CreateACK(m_LastRequest, response, this.RemoteEndPoint);
                requestACK.UseCompactSIPHeaders = this.Stack.UseCompactSIPHeaders;
                this.RemoteEndPoint = requestACK.RemoteEndPoint;
                SendMessage(requestACK);

                this.Logger.LogInfo(this, "HandleResponse", this.Identifier, "Re-sending request with added authorization header.");
                // Uses NextSequenceNumber, which bumps the CSeq (for example 1 to 2) on the same
                // request object. From then on, only responses to the new attempt pass
                // IsMatchingResponse.
                this.Stack.AddAuthorizationInfo(m_LastRequest, response, Credential, NextSequenceNumber);
                SendMessage(m_LastRequest);
            }
            else if (response.Status.StatusCode >= 100 && response.Status.StatusCode < 200)
            {
                // A 1xx stops retransmission. Timer B keeps running, or restarts with
                // ProceedingTimeout when that is set.
                this.TransactionState = SIPTransactionStates.Proceeding;

                this.Logger.LogInfo(this, "HandleReceivedData", this.Identifier, "Receive proceeding response. Switch to proceeding state.");
                this.StopTimer(ref m_TimerA);

                if (this.OnSessionProgress != null)
                {
                    OnSessionProgressArgs args = new OnSessionProgressArgs();
                    args.Transaction = this;
                    args.LastRequest = this.m_LastRequest;
                    args.LastResponse = this.m_lastResponse;
                    this.OnSessionProgress(this, args);
                }

                if (this.ProceedingTimeout > 0)
                {
                    if (m_TimerB == null)
                    {
                        m_TimerB = new Timer(HandleTimerB, this, this.ProceedingTimeout, Timeout.Infinite);
                    }
                    else
                    {
                        m_TimerB.Change(this.ProceedingTimeout, Timeout.Infinite);
                    }
                }
            }
            else if (response.Status.StatusCode == 200)
            {
                this.Logger.LogInfo(this, "HandleReceivedData", this.Identifier, "Receive success response.");
                this.StopTimer(ref m_TimerA);
                this.StopTimer(ref m_TimerB);

                // 17.1.1.3 Construction of the ACK Request
                this.Logger.LogInfo(this, "HandleResponse", this.Identifier, "Sending ACK");
                SIPRequestACK requestACK = SIPRequestACK.CreateACK(m_LastRequest, response, this.RemoteEndPoint);
                requestACK.UseCompactSIPHeaders = this.Stack.UseCompactSIPHeaders;
                this.RemoteEndPoint = requestACK.RemoteEndPoint;
                SendMessage(requestACK);

                // A first INVITE creates the dialog. A re-INVITE keeps its dialog and only records
                // the CSeq actually used, including any bump from an auth retry.
                if (this.Dialog == null)
                {
                    this.Logger.LogInfo(this, "HandleResponse", this.Identifier, "Creating Dialog");
                    this.Dialog = SIPDialog.CreateClientInitiatedDialog(m_LastRequest, response, this.RemoteEndPoint, this.InviteInfo);
                }
                else
                {
                    this.Dialog.LocalSequenceNumber = this.m_LastRequest.CSeq.Sequence;
                }

                this.TransactionState = SIPTransactionStates.Completed;

                m_TransactionException = null;
                this.FinalResponse = response;
                m_TimerD = new Timer(HandleTimerD, this, this.CompletionTimeout, Timeout.Infinite);

                this.m_eventFinalState.Set();
            }
            else
            {
                // Timer B is not stopped here. When it fires, it returns at once, because the
                // state is no longer Calling or Proceeding.
                this.Logger.LogWarn(this, "HandleReceivedData", this.Identifier, "Receive error response.");

                // 17.1.1.3 Construction of the ACK Request
                this.Logger.LogInfo(this, "HandleResponse", this.Identifier, "Sending ACK");
                SIPRequestACK requestACK = SIPRequestACK.CreateACK(m_LastRequest, response, this.RemoteEndPoint);
                requestACK.UseCompactSIPHeaders = this.Stack.UseCompactSIPHeaders;
                this.RemoteEndPoint = requestACK.RemoteEndPoint;
                SendMessage(requestACK);

                this.TransactionState = SIPTransactionStates.Completed;

                this.StopTimer(ref m_TimerA);
                this.FinalResponse = response;
                // Setting up Timer D to wait for further responses.
                m_TimerD = new Timer(HandleTimerD, this, this.CompletionTimeout, Timeout.Infinite);

                // Invite rethrows this, carrying the response, once the event below releases it.
                this.m_TransactionException = new SIPNegativeResponseException(response);
                this.m_eventFinalState.Set();
            }
        }

        public bool ParseAndMatchResponse(byte[] byteData, out SIPResponse response)
        {
            // A parse exception is logged and reported as no match. A null result also gives false
            // through IsMatchingResponse.
            response = null;

            try
            {
                response = Messages.SIPResponse.Parse(byteData);

                return this.IsMatchingResponse(response);
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "ParseAndMatchResponse", this.Identifier, "Invalid SIP Response received. It could not be parsed. {0}", Logger.FormatExceptionLogString(ex));
            }

            return false;
        }

        public bool IsMatchingResponse(SIPResponse response)
        {
            if (response == null)
            {
                return false;
            }
            // Only the Call-ID and CSeq of the last request are compared. The Via branch is not
            // checked.
            return this.m_LastRequest.CallID.Equals(response.CallID) && this.m_LastRequest.CSeq.Equals(response.CSeq);
        }
    }
}
