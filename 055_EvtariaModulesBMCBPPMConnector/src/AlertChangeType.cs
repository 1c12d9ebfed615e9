namespace Evtaria.Modules.BMCBPPMConnector
{
    /// <summary>
    /// An enumeration for describing the direction of an alert change.
    /// </summary>
    public enum AlertChangeType
    {
        /// <summary>
        /// The alert has been created in Enterprise Alert
        /// </summary>
        New = 0,

        /// <summary>
        /// The alert has been modified in Enterprise Alert
        /// </summary>
        Modified = 1,

        /// <summary>
        /// The alert has been closed in Enterprise Alert
        /// </summary>
        Closed = 2
    }
}
