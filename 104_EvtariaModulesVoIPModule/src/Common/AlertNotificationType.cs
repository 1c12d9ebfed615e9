namespace Evtaria.Modules.VoIPModule.Common
{
    /// <summary>
    /// What a voice alert notification asks for: an alert call, the transfer of a waiting call, or
    /// joining or creating a conference.
    /// </summary>
    public enum AlertNotificationType
    {
        AlertCall,
        CallTransfer,
        JoinConference,
        CreateConference
    }
}
