namespace Evtaria.Modules.VoIPModule.CallTransfer
{
    /// <summary>
    /// States of the two calls of a transfer, as the source call and the destination call report
    /// them.
    /// </summary>
    public enum CallStates
    {
        Unknown,
        DestinationAccepted,
        SourceDisconnected,
        DestinationDisconnected,
        Transfered,
        TeamNotOnCall,
        TeamCallDeclined
    }
}
