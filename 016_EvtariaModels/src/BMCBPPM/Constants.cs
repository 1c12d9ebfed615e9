/*
 * Status codes 0 to 8 and a two-value call outcome. This CallStatuses is a separate type from the
 * three-member one in Evtaria.Models.
 */
namespace Evtaria.Models.BMCBPPM
{
    public enum BPPMCodes
    {
        None = 0,
        Inactive = 1,
        OK = 2,
        Initializing = 3,
        ErrorConnection = 4,
        ErrorUnknown = 5,
        ErrorTimeout = 6,
        ErrorSubServiceNotFound = 7,
        ErrorForbidden = 8,
    }

    public enum CallStatuses
    {
        OK,
        Error
    }
}
