/*
 * Lists connector states, from None and Inactive through OK to distinct error kinds;
 * ServiceConnectorException carries one as Status.
 */
namespace Evtaria.Modules.HPOOConnector
{
    public enum ServiceConnectorStatus : int
    {
        None = 0,
        Inactive = 1,
        OK = 2,
        ErrorConnection = 3,
        ErrorAuthentication = 4,
        ErrorForbidden = 5,
        ErrorNotFound = 6,
        ErrorUnknown = 7,
        ErrorTimeout = 8
    }
}
