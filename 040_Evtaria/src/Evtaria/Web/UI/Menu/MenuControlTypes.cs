/*
 * Menu control kinds: first-level item 0, second-level item 1, tile 2.
 */
namespace Evtaria.Web.UI.Menu
{
    public enum MenuControlTypes
    {
        Level1MenuItem = 0,
        Level2MenuItem = 1,
        Tile = 2
    }
}
