/*
 * Defines the data-contract message that carries one notification request across the notifier
 * service: the workflow kind, the subject and text, the recipient and originator, and three free
 * custom fields. Every field is a DataMember, so all of them are serialized.
 */
using System.Runtime.Serialization;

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
