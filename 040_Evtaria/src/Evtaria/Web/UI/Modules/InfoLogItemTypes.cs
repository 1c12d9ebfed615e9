/*
 * Info log item categories, with Undefined as the zero default.
 */
namespace Evtaria.Web.UI.Modules
{
    public enum InfoLogItemTypes
    {
        Undefined = 0,

        NotificationChannel = 1,
        EventSource = 2,
        CoreServices = 3,
        ITAutomation = 4,
    }
}
