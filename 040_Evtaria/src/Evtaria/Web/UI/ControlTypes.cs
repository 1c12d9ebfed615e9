/*
 * Control kinds; None is 0, so an unset value means no control.
 */
namespace Evtaria.Web.UI
{
    public enum ControlTypes
    {
        None = 0,
        Input = 1,
    }
}
