/*
 * Same numbers as the older AlertDeliveryStatusCodes, plus AbuseProtected at 9, but without
 * data-contract attributes.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status
{
    public enum AlertDeliveryStatusCodes
    {
        None                        = 0,
        Open                        = 1,
        Failed                      = 2,
        Transmitted                 = 4,
        /// <summary>
        /// Delivered (6) holds the bits of Failed and Transmitted, so compare with equality, not
        /// bit tests.
        /// </summary>
        Delivered                   = 6,
        Protected                   = 8,
        AbuseProtected              = 9,
        PartlyFailed                = 22,
        PartlyTransmitted           = 24,
        PartlyDelivered             = 26,
        NoOneOnDuty                 = 30,
        NoOneNotified               = 31
    }
}
