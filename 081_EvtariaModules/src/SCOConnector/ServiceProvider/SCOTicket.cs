/*
 * Declares an internal class SCOTicket that has no members.
 */
namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    class SCOTicket
    {

    }
}
