/*
 * Module set kinds, with None as 0 and sets 1 to 4.
 */
namespace Evtaria.Web.UI.Modules
{
    public enum ModuleSetTypes
    {
        None = 0,
        CoreServices = 1,
        EventSources = 2,
        NotificationChannels = 3,
        ITAutomation = 4,
    }
}
