/*
 * Data contract carrying a message's numeric id, its subject and its text, each serialized as a
 * data member.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Messages
{
    [Serializable()]
    [DataContract()]
    public class Message
    {
        [DataMember()]
        public int Id { get; set; }

        [DataMember()]
        public string Subject { get; set; }

        [DataMember()]
        public string MessageText { get; set; }
    }
}
