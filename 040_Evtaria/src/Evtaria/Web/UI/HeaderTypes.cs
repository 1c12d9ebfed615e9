/*
 * Header kinds: Info is 1, Warning 2, Error 3 and OK 4, so the numbers don't follow declaration
 * order.
 */
namespace Evtaria.Web.UI
{
    public enum HeaderTypes
    {
        Info = 1,
        OK = 1<<2,
        Warning = 1<<1,
        Error = 3
    }
}
