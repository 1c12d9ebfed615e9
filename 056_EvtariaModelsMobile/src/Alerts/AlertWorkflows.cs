/*
 * Three workflow modes, numbered 0 to 2.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertWorkflows
    {
        AutoCloseOnDelivery = 0,               
        AutoAckOnDelivery = 1,            
        ManualAck = 2,
    }
}
