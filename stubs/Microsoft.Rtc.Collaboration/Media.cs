// Stands in for the audio devices of Microsoft's Unified Communications Managed API (UCMA,
// Microsoft.Rtc.Collaboration.AudioVideo): player, recorder, tone controller and speech connector
// attach to an audio flow of an established call, which with no server here there never is, so
// starting one on a flow that is not active is refused.
using System;
using System.IO;

namespace Microsoft.Rtc.Collaboration.AudioVideo
{
    public enum AudioFormat
    {
        Pcm8Khz = 0,
        Pcm16Khz = 1
    }

    public enum PlayerMode
    {
        Automatic = 0,
        Manual = 1
    }

    public enum PlayerState
    {
        Stopped = 0,
        Started = 1,
        Paused = 2
    }

    public enum MediaSourceOpenMode
    {
        Unbuffered = 0,
        Buffered = 1
    }

    public class PlayerStateChangedEventArgs : EventArgs
    {
        public PlayerStateChangedEventArgs(PlayerState state)
        {
            State = state;
        }

        public PlayerState State { get; private set; }
    }

    public class ToneControllerEventArgs : EventArgs
    {
        public ToneControllerEventArgs(int tone)
        {
            Tone = tone;
        }

        public int Tone { get; private set; }
    }

    /// <summary>A device that works on one audio flow at a time.</summary>
    public abstract class FlowDevice
    {
        protected AudioVideoFlow AttachedFlow { get; private set; }

        public void AttachFlow(AudioVideoFlow flow)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow");
            }
            AttachedFlow = flow;
        }

        protected void CheckFlowActive()
        {
            if (AttachedFlow == null || AttachedFlow.State != MediaFlowState.Active)
            {
                throw new InvalidOperationException("No active audio flow is attached.");
            }
        }

        protected void Detach()
        {
            AttachedFlow = null;
        }
    }

    public class WmaFileSource
    {
        public WmaFileSource(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public IAsyncResult BeginPrepareSource(MediaSourceOpenMode mode, AsyncCallback userCallback, object state)
        {
            return AsyncOperation.Begin(() =>
            {
                if (!File.Exists(FileName))
                {
                    throw new FileNotFoundException("The sound file was not found.", FileName);
                }
            }, userCallback, state);
        }

        public void EndPrepareSource(IAsyncResult result)
        {
            AsyncOperation.End(result);
        }

        public void Close()
        {
        }
    }

    public class WmaFileSink
    {
        public WmaFileSink(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public class Player : FlowDevice
    {
        private WmaFileSource m_source;

        public PlayerMode Mode { get; private set; }
        public PlayerState State { get; private set; }

        public event EventHandler<PlayerStateChangedEventArgs> StateChanged;

        public void SetMode(PlayerMode mode)
        {
            Mode = mode;
        }

        public void SetSource(WmaFileSource source)
        {
            m_source = source;
        }

        public void Start()
        {
            CheckFlowActive();
            if (m_source == null)
            {
                throw new InvalidOperationException("No source is set.");
            }
            SetState(PlayerState.Started);
        }

        public void Stop()
        {
            SetState(PlayerState.Stopped);
        }

        public void DetachFlow(AudioVideoFlow flow)
        {
            Detach();
        }

        private void SetState(PlayerState state)
        {
            if (State == state)
            {
                return;
            }
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this, new PlayerStateChangedEventArgs(state));
            }
        }
    }

    public class Recorder : FlowDevice
    {
        private WmaFileSink m_sink;

        public void SetSink(WmaFileSink sink)
        {
            m_sink = sink;
        }

        public void RemoveSink()
        {
            m_sink = null;
        }

        public void Start()
        {
            CheckFlowActive();
            if (m_sink == null)
            {
                throw new InvalidOperationException("No sink is set.");
            }
        }

        public void Stop()
        {
        }

        public void DetachFlow()
        {
            Detach();
        }
    }

    public class ToneController : FlowDevice
    {
        public event EventHandler<ToneControllerEventArgs> ToneReceived;

        public void DetachFlow()
        {
            Detach();
        }
    }

    /// <summary>The stream a speech synthesizer writes into, played on the attached flow.</summary>
    public class SpeechSynthesisConnector : FlowDevice, IDisposable
    {
        private readonly MemoryStream m_stream = new MemoryStream();

        public AudioFormat AudioFormat
        {
            get { return AudioFormat.Pcm16Khz; }
        }

        public Stream Stream
        {
            get { return m_stream; }
        }

        public void Start()
        {
            CheckFlowActive();
        }

        public void Stop()
        {
        }

        public void DetachFlow()
        {
            Detach();
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }
}
