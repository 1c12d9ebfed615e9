/*
 * Tracks one call transfer: the source call, the destination call once known, the owning
 * sub-service and VXML variables, and it reports state changes to subscribers through
 * OnCallStateChanged. The source counts as connected at creation. A SourceDisconnected state
 * clears that flag, and SetDestinationCall replays SourceDisconnected if it arrived before the
 * destination was set.
 */
using System;
using System.Collections.Specialized;

namespace Evtaria.Modules.VoIPModule.CallTransfer
{
    internal class CallTransferInfo
    {
        #region Constructors
        public CallTransferInfo(VoIPCall sourceCall, VoIPSubService subService)
        {
            this.ID = Guid.NewGuid();
            this.SourceCall = sourceCall;
            this.VoIPSubService = subService;
            this.SourceConnected = true;
        }
        #endregion

        #region Methods
        public void OnLastKernelResponse()
        {
            // The time is stored in UTC and stays null until this is first called.
            this.LastKernelResponseTime = DateTime.UtcNow;
        }

        public void SetDestinationCall(VoIPCall destCall)
        {
            this.DestinationCall = destCall;

            // Re-raises SourceDisconnected so handlers learn of a disconnect that happened before
            // any destination existed.
            if (!this.SourceConnected)
            {
                this.SetCallState(CallStates.SourceDisconnected);
            }
        }

        public void SetCallState(CallStates state)
        {
            if (this.OnCallStateChanged != null)
            {
                // Subscribers are notified before SourceConnected is cleared, so during a
                // SourceDisconnected callback the property still reads true.
                this.OnCallStateChanged(this, state);
            }
            if (state == CallStates.SourceDisconnected)
            {
                this.SourceConnected = false;
            }
        }

        public void SetCallTransfered()
        {
            this.SetCallState(CallStates.Transfered);
        }
        #endregion

        #region Access Methods
        public Guid ID { get; private set; }

        public VoIPCall SourceCall { get; private set; }

        public VoIPCall DestinationCall { get; private set; }

        public VoIPSubService VoIPSubService { get; private set; }

        public NameValueCollection VXmlVariables { get; set; }

        public bool SourceConnected { get; private set; }

        public DateTime? LastKernelResponseTime { get; private set; }
        #endregion

        #region Event Handlers

        public event OnCallStateChangedDelegate OnCallStateChanged;

        public delegate void OnCallStateChangedDelegate(CallTransferInfo transferInfo, CallStates state);
        #endregion
    }
}
