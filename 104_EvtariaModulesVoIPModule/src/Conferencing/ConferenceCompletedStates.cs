namespace Evtaria.Modules.VoIPModule.Conferencing
{
    /// <summary>
    /// How a conference ended: normally, or because the team call it waited for did not come
    /// about.
    /// </summary>
    public enum ConferenceCompletedStates
    {
        Unknown,
        Normal,
        TeamCallDeclined,
        TeamCallFailed,
        TeamCallCancelled
    }
}
