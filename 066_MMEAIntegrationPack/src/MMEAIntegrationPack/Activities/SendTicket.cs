/*
 * Deprecated ticket activity: it asks for recipient, subject and message, marks the request as
 * Ticket and defers to NotifierBase to build and send it. It takes no Originator input.
 */
using MMEAIntegrationPack;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack.Activities
{
    [Activity("Raise Notification Workflow (deprecated)", ShowFilters = false)]
    class SendTicket : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_SUBJECT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The kind is set before the base call, because the base copies it into the message.
            this.WorkflowType = NotifyWorkflowType.Ticket;
            base.Execute(request, response);
        }
    }
}
