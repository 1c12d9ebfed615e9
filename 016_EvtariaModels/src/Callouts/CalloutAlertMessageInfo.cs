/*
 * Serializable data contract for a single message sent for a callout alert. It covers the
 * recipient's id, name, role and address, the delivery status, sending and reply times, any reply
 * text, and error text and code.
 */
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.Callouts
{
    [Serializable]
    [DataContract]
    public class CalloutAlertMessageInfo
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Nullable index, so an unset value serializes as null rather than zero.
        /// </summary>
        [DataMember]
        public int? MessageIndex { get; set; }

        [DataMember]
        public int? DestinationId { get; set; }

        [DataMember]
        public string DestinationName { get; set; }

        [DataMember]
        public int? DestinationRole { get; set; }

        [DataMember]
        public TicketMessageStatus Status { get; set; }

        [DataMember]
        public DateTime? SendingTime { get; set; }

        [DataMember]
        public DateTime? ReplyTime { get; set; }

        [DataMember]
        public string ReplyText { get; set; }

        [DataMember]
        public string DestinationAddress { get; set; }

        [DataMember]
        public string ErrorText { get; set; }

        [DataMember]
        public int? ErrorCode { get; set; }

        [DataMember]
        public string SendingMedia { get; set; }
    }
}
