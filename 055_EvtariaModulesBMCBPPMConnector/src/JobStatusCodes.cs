/*
 * Job outcome codes; None is 0 and Ok is 1, a value ConnectionStatusCodes does not have.
 */
namespace Evtaria.Modules.BMCBPPMConnector
{
    public enum JobStatusCodes
    {
        None,
        Ok,
        ErrorParameters,
        ErrorConnection,
        ErrorUnknown,
        ErrorTimeout,
        ErrorInvalidUsername,
        ErrorInvalidPassword,
        ErrorForbidden
    }
}
