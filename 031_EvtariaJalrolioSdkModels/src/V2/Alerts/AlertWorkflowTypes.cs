/*
 * Workflow types numbered 0 to 5; MultiAcknowledge is 4, the same number it has in
 * AlertResponseModes.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts
{
    public enum AlertWorkflowTypes
    {
        None                            = 0,
        User                            = 1,
        TeamBroadcast                   = 2,
        TeamEscalation                  = 3,
        MultiAcknowledge                = 4,
        MultiAcknowledgeEmergency       = 5
    }

}
