/*
 * Single-bit channel values without the Flags attribute, so a combined value such as 3 prints as a
 * number rather than as member names.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertNotificationInfoChannelType
    {
        None                = 0,
        Push                = 1,
        Email               = 2,
        Bot                 = 4,
        Voice               = 8,
        SMS                 = 16
    }
}
