using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
    /// <summary>
    /// Raised to hand one push outcome back to listeners together with the service that produced
    /// it.
    /// </summary>
    public delegate void PushResultDelegate(IPushService sender, PushResult result);

    /// <summary>
    /// Raised when a service reports a change in push status.
    /// </summary>
    public delegate void PushStatusDelegate(IPushService sender, PushStatus status);

    /// <summary>
    /// Push service definition interface.
    /// </summary>
    public interface IPushService
    {
        #region Events
        /// <summary>
        /// Occurs when a push result is available.
        /// </summary>
        event PushResultDelegate OnPushResult;

        /// <summary>
        /// Occurs when a push status changes.
        /// </summary>
        event PushStatusDelegate OnPushStatus;
        #endregion

        #region Interface properties
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        CTraceLogger Logger { get; set; }
        #endregion

        #region Interface methods
        /// <summary>
        /// Determines whether the specified XML message is valid.
        /// </summary>
        /// <param name="xmlMessage">The XML message.</param>
        /// <returns><c>true</c> if the specified XML message is valid; otherwise, <c>false</c>.</returns>
        bool IsValidMessage(CXMLMessage xmlMessage);

        /// <summary>
        /// Pushes the specified push data.
        /// </summary>
        /// <param name="pushData">The push data.</param>
        /// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
        bool Push(PushData pushData);

        /// <summary>
        /// Starts the service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the service.
        /// </summary>
        void Stop();
        #endregion
    }
}
