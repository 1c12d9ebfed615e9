/*
 * Shared base for the notification activities. Orchestrator fills ConnectorClient from the
 * connection settings. Subclasses add their inputs in Design and set WorkflowType in Execute
 * before calling up. Execute then opens a channel, copies WorkflowType and eight input values into
 * an SCOMessage, and sends it. Any failure is reported and logged on the response, then rethrown
 * so the activity fails.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.ServiceModel;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack
{
    public abstract class NotifierBase : IActivity
    {
        /// <summary>
        /// Each subclass's Execute sets this before calling base.Execute; if it is never set, it
        /// keeps the enum default, EMail.
        /// </summary>
        protected NotifyWorkflowType WorkflowType { get; set; }

#region Config Output

        [ActivityConfiguration]
        public SCOConnectorServiceProviderClient ConnectorClient { private get; set; }

#endregion

#region Design Input

        /// <summary>
        /// These names serve both as designer input labels and as the keys read from
        /// request.Inputs, so Design and Execute must use the same constants.
        /// </summary>
        protected const string DESIGNER_INPUT_MESSAGE = "Message";
        protected const string DESIGNER_INPUT_RECIPIENT = "Recipient";
        protected const string DESIGNER_INPUT_ORIGINATOR = "Originator";
        protected const string DESIGNER_INPUT_CUSTOMFIELD1 = "Custom Field 1";
        protected const string DESIGNER_INPUT_CUSTOMFIELD2 = "Custom Field 2";
        protected const string DESIGNER_INPUT_CUSTOMFIELD3 = "Custom Field 3";
        protected const string DESIGNER_INPUT_SUBJECT = "Subject";
        protected const string DESIGNER_INPUT_MEDIATYPE = "EA Notification Channel";

#endregion

        /// <summary>
        /// Adds the three optional custom fields; overrides call this after adding their own
        /// inputs.
        /// </summary>
        public virtual void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_CUSTOMFIELD1).NotRequired();
            designer.AddInput(DESIGNER_INPUT_CUSTOMFIELD2).NotRequired();
            designer.AddInput(DESIGNER_INPUT_CUSTOMFIELD3).NotRequired();
        }

        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            try
            {
                // A fresh channel is built on every run, using the Server and Port settings
                // current at that time.
                ConnectorClient.Initialize();

                // Each value is taken with ToString on the matching request input, keyed by the
                // same constants Design used.
                var message = new SCOMessage
                {
                   WorkflowType = WorkflowType,
                    Subject = request.Inputs[DESIGNER_INPUT_SUBJECT].ToString(),
                    Message = request.Inputs[DESIGNER_INPUT_MESSAGE].ToString(),
                    Recipient = request.Inputs[DESIGNER_INPUT_RECIPIENT].ToString(),
                    Originator = request.Inputs[DESIGNER_INPUT_ORIGINATOR].ToString(),
                    CustomField1 = request.Inputs[DESIGNER_INPUT_CUSTOMFIELD1].ToString(),
                    CustomField2 = request.Inputs[DESIGNER_INPUT_CUSTOMFIELD2].ToString(),
                    CustomField3 = request.Inputs[DESIGNER_INPUT_CUSTOMFIELD3].ToString()
                };

                // This throws FaultException when the service reports WARNING or ERROR, and also
                // when the call itself fails.
                ConnectorClient.NotifyEnterpriseAlert(message);
            }
            catch (FaultException fault)
            {
                // The error is reported and logged before the rethrow, so the message is visible
                // and the activity still fails.
                response.ReportErrorEvent("error", fault.Message);
                response.LogErrorMessage(fault.Message);
                throw fault;
            }
            catch (Exception ex)
            {
                response.ReportErrorEvent("error", ex.Message);
                response.LogErrorMessage(ex.Message);
                throw;
            }
        }
    }
}
