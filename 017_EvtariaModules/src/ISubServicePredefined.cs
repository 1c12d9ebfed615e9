namespace Evtaria.Modules
{
    /// <summary>
    /// The ISubServicePredefined interface covers special types of the SubService (e.g. the email sub service). The notification
    /// service would check first if the sub service implements this interface and act accordingly.
    /// </summary>
    public interface ISubServicePredefined
    {
        /// <summary>
        /// Tells the notification service whether this predefined sub service accepts
        /// configuration.
        /// </summary>
        bool IsConfigurable { get; }
    }
}
