/*
 * Per-user notification outcomes for an alert: None is 0, MessageCreated is 1, and 2 through 6
 * name the other outcomes, such as NotOnDuty or CategoryMuted.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertNotificationInfoUserStatus
    {
        None                                    = 0,
        MessageCreated                          = 1,
        NotOnDuty                               = 2,
        CategoryHidden                          = 3,
        CategoryMuted                           = 4,
        NoNotificationProfiles                  = 5,
        NoMessagesByNotificationProfiles        = 6
    }
}
