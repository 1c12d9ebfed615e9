/*
 * Lists the status codes a connector service can report, starting from Unitialized at 0.
 */
namespace Evtaria.Modules.ConnectorHost.SubModule
{
    #region Status
    public enum ConnectorServiceStatusCodes
    {
        Unitialized = 0,
        Inactive = 1,
        OK = 2,
        UnknownError = 3,
        Starting = 4,
        NotLicensed = 5,
        Invalid = 6,
        Suspended = 7
    }
    #endregion
}
