/*
 * Three broadcast workflow modes, numbered explicitly 0 to 2.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertWorkflowsBroadcast
    {
        CloseAlertWhenMinDeliveriesConfirmed = 0,
        AckAlertWhenAnyTeamMemberAcks = 1,
        CloseAlertWhenMinAcksReceived = 2
    }   
}
