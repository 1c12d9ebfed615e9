/*
 * Data contract for one notification sent by a runbook activity to NotifierService. Only members
 * marked DataMember are serialized, and WorkflowType decides which channel flag is switched on.
 */
using System.Runtime.Serialization;
using Evtaria.Models;

namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    [DataContract]
    public class SCOMessage
    {
        [DataMember]
        public NotifyWorkflowType WorkflowType;

        [DataMember]
        public string ActivityID;

        [DataMember]
        public string Subject;

        [DataMember]
        public string Message;

        [DataMember]
        public string Recipient;

        [DataMember]
        public string Originator;

        [DataMember]
        public string CustomField1;

        [DataMember]
        public string CustomField2;

        [DataMember]
        public string CustomField3;
    }
}
