/*
 * Result codes from the notifier service; the client throws on WARNING and on ERROR alike.
 */
namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    public enum ScoActivityStatus
    {
        SUCCESS = 0,
        WARNING = 1,
        ERROR = 2
    }
}
