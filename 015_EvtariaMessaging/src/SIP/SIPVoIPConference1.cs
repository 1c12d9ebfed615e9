using System.Collections.Generic;
using Evtaria.Messaging.RTP;

namespace Evtaria.Messaging.SIP
{
	/// <summary>
	/// Conference bridge for several SIP sessions.
	/// </summary>
    public class SIPVoIPConference1
    {
		#region Properties

		/// <summary>
		/// List of active SIP sessions.
		/// </summary>
		public List<SIPVoIPSession> Sessions { get; private set; }

		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of SIPVoIPConference.
		/// </summary>
		public SIPVoIPConference1()
        {
			Sessions = new List<SIPVoIPSession>();
		}

		#endregion



		/// <summary>
		/// Send audio to remote party.
		/// </summary>
		/// <param name="byteAudio">The audio to send.</param>
		/// <param name="callbackOnAudioSent">Callback when audio was sent.</param>
		public void SendAudioToAllAsynch(byte[] byteAudio, RTPSession.AudioSentDelegate callbackOnAudioSent)
		{
			// The count is taken under the lock so the callback waits for exactly the sessions
			// that were sent to.
			int nRemaining;

			lock (this.Sessions)
			{
				nRemaining = this.Sessions.Count;

				RTPSession.AudioSentDelegate callback = delegate(System.Exception exPosibleError)
				{
					// The caller's callback runs once after the last send, or immediately on each
					// error; an error can therefore trigger it more than once, and with no
					// sessions it never runs.
					if (System.Threading.Interlocked.Decrement(ref nRemaining) == 0 || exPosibleError != null)
					{
						callbackOnAudioSent(exPosibleError);
					}
				};

				foreach (SIPVoIPSession session in this.Sessions)
				{
					session.RTPSession.SendAudioAsynch(byteAudio, callback);
				}
			}
		}
	}
}
