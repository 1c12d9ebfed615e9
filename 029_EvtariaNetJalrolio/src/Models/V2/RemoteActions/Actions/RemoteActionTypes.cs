namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    /// <summary>
    /// Unknown is 0, so an unset type matches no provider.
    /// </summary>
    public enum RemoteActionTypes
    {
        Unknown = 0,
        /// <summary>
        /// A remote action based on a SCRIPT provider
        /// </summary>
        Script = 1,
        /// <summary>
        /// A remote action based on a predefined definition and a specific executor service.
        /// </summary>
        EnterpriseAlert = 2,
        /// <summary>
        /// A remote action to invoke webhooks
        /// </summary>
        Webhook = 3,
    }
}
