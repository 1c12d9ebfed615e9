/*
 * Delivery states of an alert, marked for data-contract serialization, so each member is written
 * by its EnumMember name rather than by its number.
 */
using System.Runtime.Serialization;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [DataContract]
    public enum AlertDeliveryStatusCodes
    {
        [EnumMember]                    None                        =  0,
        [EnumMember]                    Open                        =  1,
        [EnumMember]                    Failed                      =  2,
        [EnumMember]                    Transmitted                 =  4,
        /// <summary>
        /// This is not a flags type: Delivered (6) holds the bits of Failed (2) and Transmitted
        /// (4), so compare with equality, not HasFlag.
        /// </summary>
        [EnumMember]                    Delivered                   =  6,
        [EnumMember]                    Protected                   =  8,
        /// <summary>
        /// Each Partly value is its full counterpart plus 20, so 22, 24 and 26 pair with 2, 4 and
        /// 6.
        /// </summary>
        [EnumMember]                    PartlyFailed                = 22,
        [EnumMember]                    PartlyTransmitted           = 24,
        [EnumMember]                    PartlyDelivered             = 26,
        [EnumMember]                    NoOneOnDuty                 = 30,
        [EnumMember]                    NoOneNotified               = 31
    }
}
