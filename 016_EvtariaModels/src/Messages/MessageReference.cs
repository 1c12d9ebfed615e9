/*
 * Plain model of a message reference: ids, session, server and protocol indexes, originator and
 * destination, profile name, last status and options, with nullable types wherever a numeric or
 * time value may be absent.
 */
using System;

namespace Evtaria.Models.Messages
{
    public class MessageReference
    {
        public int ID { get; set; }

        public string ModuleService { get; set; }

        /// <summary>
        /// Nullable, so a reference can exist without any recorded time.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        public int? SessionID { get; set; }

        public string StringRef { get; set; }

        public string ServerID { get; set; }

        public int? MsgIndex { get; set; }

        public int? ProtIndex { get; set; }

        public string ProtMsgID { get; set; }

        public string ProtTransID { get; set; }

        public string Originator { get; set; }

        public string Destination { get; set; }

        public string ProfName { get; set; }

        public string LastStatus { get; set; }

        public string StatusDescription { get; set; }

        public int? Options { get; set; }

        public string Meta { get; set; }
    }
}
