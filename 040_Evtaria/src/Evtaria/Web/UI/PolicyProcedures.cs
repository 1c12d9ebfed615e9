/*
 * Policy procedure kinds, with None as 0 and explicit values 1 to 8 for each procedure.
 */
namespace Evtaria.Web.UI
{
    public enum PolicyProcedures
    {
        None = 0,
        Escalation = 1,
        Broadcast = 2,
        User = 3,
        Address = 4,
        OnCall = 5,
        Feed = 6,
        VoiceConference = 7,
        CloudTeam = 8
    }
}
