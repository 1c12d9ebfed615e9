namespace Evtaria.Modules
{
    using Evtaria.Common.CommLinks;

    /// <summary>
    /// Interface for objects which provides an informing service (e.g. a compiled module,
    /// could be used to let the informing service inform the sub service about the
    /// supported SignalMessageStatusTypes (caps flags).
    /// </summary>
    public interface ICommLinkMetaProvider
    {
        /// <summary>
        /// Returns the underlying CommLinkMetaData instance for this object.
        /// </summary>
        /// <returns>Returns the CommLinkMetaData instance on success otherwise NULL.</returns>
        CommLinkMetaData GetCommLinkMetaData();
    }
}
