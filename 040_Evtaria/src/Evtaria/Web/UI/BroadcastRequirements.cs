/*
 * Whether a broadcast requirement is a percentage (0) or an absolute total (1).
 */
namespace Evtaria.Web.UI
{
    public enum BroadcastRequirements
    {
        Percentage = 0,
        TotalNumber = 1
    }
}
