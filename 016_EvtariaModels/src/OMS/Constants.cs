/*
 * Status codes for a connection and a two-value call outcome. Codes 0 to 7 match BPPMCodes, but
 * ErrorForbidden is 15 here and 8 there, so casting between the two enums mislabels values.
 */
namespace Evtaria.Models.OMS
{
    public enum OMSCodes
    {
        None = 0,
        Inactive = 1,
        OK = 2,
        Initializing = 3,
        ErrorConnection = 4,
        ErrorUnknown = 5,
        ErrorTimeout = 6,
        ErrorSubServiceNotFound = 7,
        ErrorInvalidUsername = 8,
        ErrorInvalidPassword = 9,
        ErrorInvalidTenantDomain = 10,
        ErrorInvalidClientId = 11,
        ErrorInvalidSubscriptionId = 12,
        ErrorWorkspaceNotFound = 13,
        ErrorPasswordExpired = 14,
        ErrorForbidden = 15,
    }

    public enum CallStatuses
    {
        OK,
        Error
    }
}
