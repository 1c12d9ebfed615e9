namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    /// <summary>
    /// Additional informations for handling of Remote Actions.
    /// </summary>
    public enum RemoteActionOptions
    {
        /// <summary>
        /// None is 0, so an action with no options needs no approval.
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates if the execution of this actions requires further approval from one or more user before execution.
        /// </summary>
        ApprovalRequired = 1,
    }
}
