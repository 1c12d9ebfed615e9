/*
 * Email activity: it adds originator, recipient, subject and message inputs, marks the request as
 * EMail and lets NotifierBase build and send it. Unlike SMS, it also asks for a Subject.
 */
using MMEAIntegrationPack;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack.Activities
{
    [Activity("Email Notification", ShowFilters = false)]
    class SendMail : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_ORIGINATOR);
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_SUBJECT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The kind is set before the base call, because the base copies WorkflowType into the
            // message it sends.
            this.WorkflowType = NotifyWorkflowType.EMail;
            base.Execute(request, response);
        }
    }
}
