/*
 * Takes notifications sent by an SCO runbook activity over WCF and forwards them to the Event
 * Agent as XML event messages. NotifyPerson passes the incoming SCOMessage to ConvertToXml, which
 * builds a ConnectorEvent/NewConnectorEvent message, marks it inbound, stamps it in UTC and copies
 * the text fields and one on/off flag per notification channel into event parameters.
 * SendMessageToEA writes the sub-service's ID into the header and hands the message to the main
 * module, whose boolean result NotifyPerson turns into SUCCESS or ERROR. Logger, service ID and
 * main module all come from the SCOSubService given to the constructor.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Evtaria.Modules.SCOConnector.StringTables;
using Evtaria.Xml;
using Evtaria.Models;
using System.ServiceModel;

namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    /// <summary>
    /// One service object handles every call, so the parent reference set in the constructor is
    /// shared by all calls.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class NotifierService : INotifierService
    {
        private SCOSubService SCOSubService { get; set; }

        public NotifierService(SCOSubService parent)
        {
            SCOSubService = parent;
        }

        /// <summary>
        /// The method is called from the SCO Runbook Activity which is initiated by this service.
        /// </summary>
        /// <param name="scorchMessage"></param>
        /// <returns></returns>
        public ScoActivityStatus NotifyPerson(SCOMessage scorchMessage)
        {
            // A null message throws here, before anything is converted or sent.
            SCOSubService.Logger.LogDebug(this, "NotifyPerson", null, "Receiving message from SCO Runbook Activity typeof: " + scorchMessage.WorkflowType.ToString());

            // Conversion runs before sending; there is no try/catch, so an exception from either
            // step reaches the WCF caller instead of becoming ERROR.
            if (SendMessageToEA(ConvertToXml(scorchMessage)))
                return ScoActivityStatus.SUCCESS;
            else
                return ScoActivityStatus.ERROR;
        }

        /// <summary>
        /// Sends the Message To Event Agent
        /// </summary>
        /// <returns></returns>
        private bool SendMessageToEA(CXMLMessage messageToSend)
        {
            //Put the Service_from_GUID
            messageToSend.PutNode("mm_message/mm_header/@service_from_guid", SCOSubService.ServiceID.ToString());

            //Send the new Message to Event Agent
            var messageStatus = SCOSubService.MainModule.SendMessage(messageToSend);

            // The log entry is tagged with the calling operation's name, not this method's.
            SCOSubService.Logger.LogDebug(this, "NotifyPerson", null, string.Format("Send Message Status: {0}", (messageStatus) ? "MessageSent" : "Error"));

            // True only when the main module reports the message as sent.
            return messageStatus;
        }

        /// <summary>
        /// Generates the SCO Event Message to handling of MessageRequest in the MessageProcessor
        /// </summary>
        /// <param name="scorchMessage"></param>
        /// <returns></returns>
        public CXMLMessage ConvertToXml(SCOMessage scorchMessage)
        {
            SCOSubService.Logger.LogDebug(this, "ConvertToXML", null, "Convert ScoMessage to EA-XMLMessage");

            // The sender value is obtained from the main module for this sub-service; the
            // remaining arguments are passed as empty strings and 0.
            var requestMessage = CXMLMessage.CreateEventMessage(SCOSubService.MainModule.GetServiceFrom(SCOSubService), "",
                                                                "ConnectorEvent",
                                                                "NewConnectorEvent", 0, "", "", "");

            // Sets the header subtype to inbound after creation, so it holds no matter what
            // CreateEventMessage wrote there.
            requestMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            // The timestamp is the conversion time in UTC, not the time the runbook raised the
            // notification.
            requestMessage.SetTimestamp(DateTime.UtcNow);
            
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter WorkflowType: {0}", scorchMessage.WorkflowType));
        
            // Each text field is copied into its own event parameter, followed by a debug log line
            // showing the value.
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_MESSAGE, scorchMessage.Message);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter Message: {0}", scorchMessage.Message));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_SUBJECT, scorchMessage.Subject);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter Subject: {0}", scorchMessage.Subject));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_RECIPIENT, scorchMessage.Recipient);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter Recipient: {0}", scorchMessage.Recipient));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_ORIGINATOR, scorchMessage.Originator);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter Originator: {0}", scorchMessage.Originator));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_CUSTOM1, scorchMessage.CustomField1);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter CustomField1: {0}", scorchMessage.CustomField1));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_CUSTOM2, scorchMessage.CustomField2);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter CustomField2: {0}", scorchMessage.CustomField2));
        
            requestMessage.PutEventParameter(StringTable.EVENTPARAM_CUSTOM3, scorchMessage.CustomField3);
            SCOSubService.Logger.LogDebug(this, "ConvertToXml", null, string.Format("SCO Activity Parameter CustomField3: {0}", scorchMessage.CustomField3));

            // The workflow flags are added last, after all the text parameters.
            requestMessage.PutEventParameters(CreateWorkflowEventParameters(scorchMessage.WorkflowType), true); 

            return requestMessage;
        }

        /// <summary>
        /// Defines the Workflow for SCO Connector Events
        /// </summary>
        /// <param name="workflowType"></param>
        /// <returns></returns>
        private NameValueCollection CreateWorkflowEventParameters(NotifyWorkflowType workflowType)
        {
            // Builds one flag per notification channel, with exactly one set to true for a
            // recognised workflow type.
            var eventParameters = new NameValueCollection();

            // All eight flags start as "false", so every flag is present in the message whatever
            // the workflow type is.
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_EMAIL, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_FF, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_FM, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_IM, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_PUSH, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_SMS, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_VOICE, "false");
            eventParameters.Add(StringTable.EVENTPARAM_WORKFLOW_CB, "false");

            // There is no default branch: a value that matches none of the eight cases leaves
            // every flag "false".
            switch (workflowType)
            {
                case NotifyWorkflowType.EMail:
                    {
                        // The indexer replaces the existing value; calling Add again would append
                        // instead, giving "false,true".
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_EMAIL] = "true";
                        break;
                    }

                case NotifyWorkflowType.FF:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_FF] = "true";
                        break;
                    }

                case NotifyWorkflowType.FM:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_FM] = "true";
                        break;
                    }

                case NotifyWorkflowType.IM:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_IM] = "true";
                        break;
                    }

                case NotifyWorkflowType.Push:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_PUSH] = "true";
                        break;
                    }

                case NotifyWorkflowType.SMS:
                    {
                        // Example: for SMS only the SMS flag becomes "true" and the other seven
                        // stay "false".
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_SMS] = "true";
                        break;
                    }

                case NotifyWorkflowType.Voice:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_VOICE] = "true";
                        break;
                    }

                case NotifyWorkflowType.CB:
                    {
                        eventParameters[StringTable.EVENTPARAM_WORKFLOW_CB] = "true";
                        break;
                    }
            }
            return eventParameters;
        }
    }
}
