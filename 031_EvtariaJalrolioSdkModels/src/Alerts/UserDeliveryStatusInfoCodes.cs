/*
 * Per-user delivery status codes with the same names and numbers as the V2
 * UserDeliveryStatusCodes; PartlyTransmitted and PartlyDelivered sit 20 above their full
 * counterparts.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum UserDeliveryStatusInfoCodes
    {
        None                        = 0,
        Open                        = 1,
        Failed                      = 2,
        Transmitted                 = 4,
        /// <summary>
        /// Delivered (6) contains the bits of Failed and Transmitted, and this is no flags type, so
        /// compare by equality.
        /// </summary>
        Delivered                   = 6,
        Protected                   = 8,
        AbuseProtected              = 9,
        PartlyTransmitted           = 24,
        PartlyDelivered             = 26,
        NotOnDuty                   = 30,
        CategoryOptOut              = 31,
        NoMessagesSent              = 32
    }
}
