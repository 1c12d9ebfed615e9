/*
 * Data-contract kinds of attachment, with Unknown at zero so an unset value reads as Unknown.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models.Attachments
{
    [DataContract]
    public enum AttachmentType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Image = 1,
        [EnumMember]
        Text = 2,
        [EnumMember]
        URL = 3
    }
}
