namespace Evtaria.Modules.ServiceNowConnector.Models
{
    /// <summary>
    /// Alert Update Status for the register status message processor's DLL function call.
    /// </summary>
    public enum AlertUpateStatus
    {
        /// <summary>
        /// None is the default, meaning no update outcome has been recorded yet.
        /// </summary>
        None = 0,
        Success,
        NotRequired,
        Error
    }
}
