/*
 * Alert kinds; Unknown is 0, and User through Feed take 1 to 6 implicitly.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertType
    {
        Unknown = 0,                  
        User,
        Broadcast,
        BroadcastSchedule,
        Escalation,
        EscalationSchedule,
        Feed,
        /// <summary>
        /// The explicit 9 leaves 7 and 8 without a name.
        /// </summary>
        SkypeMeeting = 9,
        SkypeMeetingBroadcast = 10
    }
}
