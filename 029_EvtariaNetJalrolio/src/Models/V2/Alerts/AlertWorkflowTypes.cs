/*
 * Alert workflow kinds numbered 0 to 5; None is the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    public enum AlertWorkflowTypes
    {
        None = 0,
        User = 1,
        TeamBroadcast = 2,
        TeamEscalation = 3,
        MultiAcknowledge = 4,
        MultiAcknowledgeEmergency = 5
    }
}
