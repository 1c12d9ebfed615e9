/*
 * Logging levels. Unavailable (-1) sits below Inactive 0, Normal 1 and Verbose 2.
 */
namespace Evtaria.Web.UI.Modules
{
    public enum InfoLogItemLoggingLevels
    {
        Unavailable = -1,

        Inactive = 0,
        Normal = 1,
        Verbose = 2
    }
}
