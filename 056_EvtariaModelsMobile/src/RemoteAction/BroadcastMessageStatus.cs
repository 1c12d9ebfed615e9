/*
 * Has the same name as the Alerts enum, but defines only the values 1 to 3.
 */
namespace Evtaria.Models.Mobile.RemoteAction
{
    public enum BroadcastMessageStatus
    {
        Acknowledged = 1,
        Declined = 2,
        None = 3
    }
}
