using System;
using System.Runtime.Serialization;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.WebService.EAClientAPI.Models.Alerts
{
    /// <summary>
    /// One notification of an alert as the client sees it in the alert's message history: the
    /// profile that was notified.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MessageHistory
    {
        [DataMember]
        public string ProfileName { get; set; }

        /// <summary>
        /// A null ticket message gives null.
        /// </summary>
        public static MessageHistory FromMMTICKETMESSAGE(MMTICKETMESSAGE messageDb)
        {
            if (messageDb == null) return null;

            return new MessageHistory
            {
                ProfileName = messageDb.PROFNAME
            };
        }
    }
}
