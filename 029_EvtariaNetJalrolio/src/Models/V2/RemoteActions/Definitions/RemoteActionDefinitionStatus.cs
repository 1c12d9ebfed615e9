namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions
{
    public enum RemoteActionDefinitionStatus
    {
        /// <summary>
        /// This definition has been disabled by system admin
        /// </summary>
        Disabled = 0,
        /// <summary>
        /// Disabled is 0, so an unset definition status reads as disabled.
        /// </summary>
        Enabled = 1,
        /// <summary>
        /// One or more parameters are missing or not compatible with the remote action definition.Please ensure to SET what's required in the remote action.Check the parameter list for disabled entries.
        /// </summary>
        Invalid = 2,
    }
}
