/*
 * Per-user delivery status codes. There is no Flags attribute, so read each number as one whole
 * code; the values are not contiguous.
 */
namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    public enum UserDeliveryStatusInfoCodes
    {
        None = 0,
        Open = 1,
        Failed = 2,
        Transmitted = 4,
        Delivered = 6,
        Protected = 8,
        AbuseProtected = 9,
        PartlyTransmitted = 24,
        PartlyDelivered = 26,
        NotOnDuty = 30,
        CategoryOptOut = 31,
        NoMessagesSent = 32,
    }
}
