/*
 * How a control table adds rows, and which options action was requested; None is zero.
 */
namespace Evtaria.Web.UI
{
    public enum ControlTableAddTypes
    {
        Default = 0,
        DropDown = 1,
    }

    public enum ControlTableOptionsActions
    {
        None = 0,
        Add = 1,
        Delete = 2,
        Select = 3,
    }
}
