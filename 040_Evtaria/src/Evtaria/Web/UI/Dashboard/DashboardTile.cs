/*
 * Declares a parameterless delegate that returns a DashboardTileInfo when invoked.
 */
namespace Evtaria.Web.UI.Dashboard
{
    public delegate DashboardTileInfo GetTileInfoDelegate();
}
