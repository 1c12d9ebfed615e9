/*
 * Data-contract result codes for an operation; no member has the value 2, so NotFound is 3.
 */
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models
{

    [DataContract]
    public enum ActionResult
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Success = 1,

        [EnumMember]
        NotFound = 3,

        [EnumMember]
        Failed = 4
    }
}
