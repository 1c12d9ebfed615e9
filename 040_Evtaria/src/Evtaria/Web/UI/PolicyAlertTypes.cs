/*
 * Policy alert kinds, with Default as 0 and Custom, Basic and Alert following.
 */
namespace Evtaria.Web.UI
{
    public enum PolicyAlertTypes
    {
        Default = 0,
        Custom = 1,
        Basic = 2,
        Alert = 3,
    }
}
