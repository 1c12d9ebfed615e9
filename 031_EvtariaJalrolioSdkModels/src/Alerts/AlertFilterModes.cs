/*
 * Alert filter modes; Off is 0, so a default value reads as Off.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertFilterModes
    {
        Off                             = 0,
        WhiteListAllCategories          = 1
    }
}
