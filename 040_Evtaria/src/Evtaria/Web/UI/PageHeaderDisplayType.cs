/*
 * Page header display modes, from General 0 to Error 3.
 */
namespace Evtaria.Web.UI
{
    public enum PageHeaderDisplayType
    {
        General = 0,
        Blank = 1,
        Upgrade = 2,
        Error = 3
    }
}
