/*
 * User delivery codes matching UserDeliveryStatusInfoCodes name for name and number for number.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status
{
    public enum UserDeliveryStatusCodes
    {
        None                        = 0,
        Open                        = 1,
        Failed                      = 2,
        Transmitted                 = 4,
        Delivered                   = 6,
        Protected                   = 8,
        AbuseProtected              = 9,
        /// <summary>
        /// PartlyTransmitted and PartlyDelivered are 20 above Transmitted and Delivered, and the
        /// values in between are unnamed.
        /// </summary>
        PartlyTransmitted           = 24,
        PartlyDelivered             = 26,
        NotOnDuty                   = 30,
        CategoryOptOut              = 31,
        NoMessagesSent              = 32
    }
}
