/*
 * Page state, with ItemNoFound (1) set when an item is missing.
 */
namespace Evtaria.Web.UI
{
    public enum PageStateTypes
    {
        Default = 0,
        ItemNoFound = 1
    }
}
