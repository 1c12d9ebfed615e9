/*
 * Page header info kinds, from None 0 through Running 6.
 */
namespace Evtaria.Web.UI
{
    public enum PageHeaderInfoType
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        StatusOK = 4,
        Paused = 5,
        Running = 6,
    }
}
