/*
 * Menu areas, implicitly numbered: Main 0, Personal 1, Help 2.
 */
namespace Evtaria.Web.UI.Menu
{
    public enum MenuAreas
    {
        Main,
        Personal,
        Help
    }
}
