/*
 * Data contract holding a text plus an attachment name and its data, all as strings, for
 * serialized exchange.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models.Alerts
{
    [Serializable()]
    [DataContract]
    public class AlertActionContent
    {
        [DataMember]
        public string Text { get; set; }
        [DataMember]
        public string AttachmentName { get; set; }
        [DataMember]
        public string AttachmentData { get; set; }
    }
}
