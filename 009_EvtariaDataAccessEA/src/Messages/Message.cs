/*
 * Merges the separate inbound and outbound message database records into one serializable Message
 * shape. Each static factory maps one record type, fixes Direction to match it, and returns null
 * for a null record. The two mappings fill different subsets of properties. Inbound sets the
 * sender's profile ID and triggered policies. Outbound sets status, last update time, recipient
 * fields and error details. Properties a mapping does not set stay null.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Messages
{
    /// <summary>
    /// Defines a message. This class is a summary of MMINBOUND and MMOUBOUND datatbase classes.
    /// </summary>
    [Serializable]
    public class Message
    {
        /// <summary>
        /// Record IDs come from two tables, so Direction is needed to know which table an ID refers
        /// to.
        /// </summary>
        [DataMember]
        public int ID{get;set;}

        [DataMember]
        public MessageDirection Direction{get;set;}

        [DataMember]
        public int? Index{get;set;}

        [DataMember]
        public DateTime? TimeCreated{get;set;}

        /// <summary>
        /// Only FromMMOUTBOUND sets this, from LASTTIMESTAMP, so inbound messages always leave it
        /// null.
        /// </summary>
        [DataMember]
        public DateTime? TimeLastUpdate{get;set;}

        [DataMember]
        public string MediaType{get;set;}

        [DataMember]
        public string Subject{get;set;}

        [DataMember]
        public string Text{get;set;}

        [DataMember]
        public string Attachments{get;set;}

        [DataMember]
        public string Data{get;set;}

        [DataMember]
        public string Originiator{get;set;}

        [DataMember]
        public string Destination{get;set;}

        [DataMember]
        public string ServiceFrom{get;set;}

        [DataMember]
        public string ServiceTo{get;set;}

        /// <summary>
        /// Filled from the outbound record's LASTSTATUS; inbound messages have no status here.
        /// </summary>
        [DataMember]
        public string Status{get;set;}

        /// <summary>
        /// Set only for inbound messages, through the null-conditional MMPROFILE?.ID, so it is null
        /// when the record has no linked profile.
        /// </summary>
        [DataMember]
        public int? UserId{get;set;}

        /// <summary>
        /// Outbound only; together with UserNameTo it describes the recipient side.
        /// </summary>
        [DataMember]
        public int? UserIdTo{get;set;}

        /// <summary>
        /// Its meaning depends on Direction: inbound copies USERTYPE, while outbound copies
        /// USERTYPETO, the recipient's type.
        /// </summary>
        [DataMember]
        public int? UserType{get;set;}

        [DataMember]
        public string UserName{get;set;}

        [DataMember]
        public string UserNameTo{get;set;}    

        [DataMember]
        public int? MessageOption {get;set;}

        [DataMember]
        public string ServerID { get; set; }

        /// <summary>
        /// ErrorCode and ErrorText are filled only from outbound records.
        /// </summary>
        [DataMember]
        public int? ErrorCode { get; set; }

        [DataMember]
        public string ErrorText { get; set; }        

        /// <summary>
        /// Inbound only; it is assigned by reference, so changes to the list are seen through the
        /// source record as well.
        /// </summary>
        public List<PolicyTriggerInfo> TriggeredPolicies { get; set; }

        /// <summary>
        /// Returns a Message with Direction set to Inbound, leaving Status, TimeLastUpdate,
        /// UserIdTo, UserNameTo and the error fields null. For example, a record with no MMPROFILE
        /// gets a null UserId instead of throwing.
        /// </summary>
        public static Message FromMMINBOUND(MMINBOUND messageInbound)
        {
            if (messageInbound == null)
            {
                return null;
            }            

            return new Message
            {
                ID = messageInbound.ID,
                Direction=MessageDirection.Inbound,                
                Index = messageInbound.MSGINDEX,
                TimeCreated = messageInbound.MSGTIMESTAMP,
                MediaType = messageInbound.MEDIATYPE,
                Subject = messageInbound.MSGSUBJECT,
                Text = messageInbound.MSGTEXT,
                Attachments = messageInbound.ATTACHMENTS,
                Data = messageInbound.MSGDATA,
                Originiator = messageInbound.ORIGINATOR,
                Destination = messageInbound.DESTINATION,
                ServiceFrom = messageInbound.SERVICEFROM,
                ServiceTo = messageInbound.SERVICETO,
                UserId = messageInbound.MMPROFILE?.ID,
                UserType = messageInbound.USERTYPE,
                UserName = messageInbound.USERNAME,
                TriggeredPolicies =  messageInbound.TriggeredPolicies,
                MessageOption = messageInbound.MSGOPTIONS,
                ServerID = messageInbound.SERVERID,
            };
        }

        /// <summary>
        /// Returns a Message with Direction set to Outbound; UserId and TriggeredPolicies stay
        /// null, because the outbound record supplies only recipient-side user fields.
        /// </summary>
        public static Message FromMMOUTBOUND(MMOUTBOUND messageOutbound)
        {
            if (messageOutbound == null)
            {
                return null;
            }

            return new Message
            {
                ID = messageOutbound.ID,
                Direction = MessageDirection.Outbound,
                Index = messageOutbound.MSGINDEX,
                TimeCreated = messageOutbound.MSGTIMESTAMP,
                TimeLastUpdate = messageOutbound.LASTTIMESTAMP,
                Status = messageOutbound.LASTSTATUS,
                MediaType = messageOutbound.MEDIATYPE,
                Subject = messageOutbound.MSGSUBJECT,
                Text = messageOutbound.MSGTEXT,
                Attachments = messageOutbound.ATTACHMENTS,
                Data = messageOutbound.MSGDATA,
                Originiator = messageOutbound.ORIGINATOR,
                Destination = messageOutbound.DESTINATION,
                ServiceFrom = messageOutbound.SERVICEFROM,
                ServiceTo = messageOutbound.SERVICETO,
                UserName = messageOutbound.USERNAME,
                UserIdTo = messageOutbound.USERIDTO,
                UserType = messageOutbound.USERTYPETO,
                UserNameTo = messageOutbound.USERNAMETO,
                MessageOption = messageOutbound.MSGOPTIONS,
                ServerID = messageOutbound.SERVERID,
                ErrorCode = messageOutbound.ERRORCODE,
                ErrorText = messageOutbound.ERRORTEXT,
            };
        }
    }
}
