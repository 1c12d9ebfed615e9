/*
 * Event parameter value kinds, numbered explicitly 0 to 4.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum EventParameterType
    {
        Undefined = 0,
        String = 1,
        Integer = 2,
        DateTime = 3,
        List = 4
    }
}
