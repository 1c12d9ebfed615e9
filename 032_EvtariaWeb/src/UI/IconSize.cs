/*
 * The two icon sizes, 16x16 and 32x32, that the user image methods take.
 */
namespace Evtaria.Web.UI
{
    public enum IconSize
    {
        Size16x16,
        Size32x32
    }
}
