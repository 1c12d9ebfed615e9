using System;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.SIP
{
    /// <summary>
    /// Handler for SIP dialog events.
    /// </summary>
    public interface ISIPDialogEventHandler
    {
        /// <summary>
        /// Sent a transport error.
        /// </summary>
        /// <param name="ex"></param>
        void OnTransportError(Exception ex);

        /// <summary>
        /// Sent when the dialog is cancelled.
        /// </summary>
        void OnCancel();
    }
}
