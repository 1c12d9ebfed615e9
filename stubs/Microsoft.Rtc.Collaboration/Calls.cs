// Stands in for the calls of Microsoft's Unified Communications Managed API (UCMA,
// Microsoft.Rtc.Collaboration): a call lives in a conversation of a local endpoint; it can be
// established only when the endpoint is signed in, which with no server here it never is.
using System;
using Microsoft.Rtc.Signaling;

namespace Microsoft.Rtc.Collaboration
{
    public enum CallState
    {
        Idle = 0,
        Incoming = 1,
        Establishing = 2,
        Established = 3,
        Terminating = 4,
        Terminated = 5
    }

    public enum MediaFlowState
    {
        Idle = 0,
        Active = 1,
        Terminated = 2
    }

    public class CallStateChangedEventArgs : EventArgs
    {
        public CallStateChangedEventArgs(CallState previousState, CallState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public CallState PreviousState { get; private set; }
        public CallState State { get; private set; }
    }

    public class MediaFlowStateChangedEventArgs : EventArgs
    {
        public MediaFlowStateChangedEventArgs(MediaFlowState previousState, MediaFlowState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public MediaFlowState PreviousState { get; private set; }
        public MediaFlowState State { get; private set; }
    }

    public class CallReceivedEventArgs<TCall> : EventArgs where TCall : Call
    {
        public CallReceivedEventArgs(TCall call)
        {
            Call = call;
        }

        public TCall Call { get; private set; }
    }

    /// <summary>The SIP response sent when an incoming call is declined.</summary>
    public class CallDeclineOptions
    {
        public int ResponseCode { get; set; }
        public string ResponseText { get; set; }
    }

    public class CallEstablishOptions
    {
    }

    public class CallAcceptOptions
    {
    }

    public abstract class Call
    {
        private CallState m_state;

        protected Call(Conversation conversation)
        {
            if (conversation == null)
            {
                throw new ArgumentNullException("conversation");
            }
            Conversation = conversation;
            lock (conversation.m_listCalls)
            {
                conversation.m_listCalls.Add(this);
            }
        }

        public Conversation Conversation { get; private set; }
        public ParticipantEndpoint RemoteEndpoint { get; protected set; }
        public string OriginalDestinationUri { get; protected set; }

        public CallState State
        {
            get { return m_state; }
        }

        public event EventHandler<CallStateChangedEventArgs> StateChanged;

        protected void SetState(CallState state)
        {
            CallState previous = m_state;
            m_state = state;
            if (previous != state && StateChanged != null)
            {
                StateChanged(this, new CallStateChangedEventArgs(previous, state));
            }
        }

        /// <summary>
        /// Calls the destination. The endpoint must be signed in, as in UCMA; an endpoint that is not
        /// is refused at once with InvalidOperationException.
        /// </summary>
        public IAsyncResult BeginEstablish(string destinationUri, CallEstablishOptions options, AsyncCallback userCallback, object state)
        {
            if (State != CallState.Idle)
            {
                throw new InvalidOperationException("The call is not idle.");
            }
            new RealTimeAddress(destinationUri);
            if (Conversation.Endpoint.State != LocalEndpointState.Established)
            {
                throw new InvalidOperationException("The endpoint is not established.");
            }
            OriginalDestinationUri = destinationUri;
            SetState(CallState.Establishing);
            return AsyncOperation.Begin(() =>
            {
                SetState(CallState.Terminated);
                throw new FailureResponseException("The call could not be established.", new ResponseData(480, "Temporarily Unavailable"), null);
            }, userCallback, state);
        }

        public void EndEstablish(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public IAsyncResult BeginAccept(CallAcceptOptions options, AsyncCallback userCallback, object state)
        {
            if (State != CallState.Incoming)
            {
                throw new InvalidOperationException("The call is not incoming.");
            }
            return AsyncOperation.Begin(() => SetState(CallState.Established), userCallback, state);
        }

        public void EndAccept(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public void Decline(CallDeclineOptions options)
        {
            if (State != CallState.Incoming)
            {
                throw new InvalidOperationException("The call is not incoming.");
            }
            SetState(CallState.Terminated);
        }

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            if (State != CallState.Terminated)
            {
                SetState(CallState.Terminating);
            }
            return AsyncOperation.Begin(() => SetState(CallState.Terminated), userCallback, state);
        }

        public void EndTerminate(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }
    }

    public class InstantMessageReceivedEventArgs : EventArgs
    {
        public InstantMessageReceivedEventArgs(string textBody)
        {
            TextBody = textBody;
        }

        public string TextBody { get; private set; }
    }

    public class InstantMessagingFlowConfigurationRequestedEventArgs : EventArgs
    {
        public InstantMessagingFlowConfigurationRequestedEventArgs(InstantMessagingFlow flow)
        {
            Flow = flow;
        }

        public InstantMessagingFlow Flow { get; private set; }
    }

    public class InstantMessagingFlow
    {
        public MediaFlowState State { get; private set; }

        public event EventHandler<MediaFlowStateChangedEventArgs> StateChanged;
        public event EventHandler<InstantMessageReceivedEventArgs> MessageReceived;

        public IAsyncResult BeginSendInstantMessage(string textBody, AsyncCallback userCallback, object state)
        {
            if (State != MediaFlowState.Active)
            {
                throw new InvalidOperationException("The flow is not active.");
            }
            return AsyncOperation.Begin(() => { }, userCallback, state);
        }

        public void EndSendInstantMessage(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }
    }

    public class InstantMessagingCall : Call
    {
        public InstantMessagingCall(Conversation conversation) : base(conversation) { }

        public InstantMessagingFlow Flow { get; private set; }

        public event EventHandler<InstantMessagingFlowConfigurationRequestedEventArgs> InstantMessagingFlowConfigurationRequested;
    }
}

namespace Microsoft.Rtc.Collaboration.AudioVideo
{
    public class AudioVideoFlow
    {
        public MediaFlowState State { get; private set; }

        public event EventHandler<MediaFlowStateChangedEventArgs> StateChanged;
    }

    public class AudioVideoFlowConfigurationRequestedEventArgs : EventArgs
    {
        public AudioVideoFlowConfigurationRequestedEventArgs(AudioVideoFlow flow)
        {
            Flow = flow;
        }

        public AudioVideoFlow Flow { get; private set; }
    }

    public class AudioVideoCall : Call
    {
        public AudioVideoCall(Conversation conversation) : base(conversation) { }

        public AudioVideoFlow Flow { get; private set; }

        public event EventHandler<AudioVideoFlowConfigurationRequestedEventArgs> AudioVideoFlowConfigurationRequested;
    }
}
