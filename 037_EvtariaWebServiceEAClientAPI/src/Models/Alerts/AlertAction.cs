/*
 * Data-contract actions on an alert; GetNewAlertNotificationStatusByAlertAction maps the first
 * three and throws for Cancel.
 */
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models.Alerts
{
    [DataContract]
    public enum AlertAction
    {
        [EnumMember]
        Accept,
        [EnumMember]
        Decline,
        [EnumMember]
        Close,
        [EnumMember]
        Cancel
    }
}
