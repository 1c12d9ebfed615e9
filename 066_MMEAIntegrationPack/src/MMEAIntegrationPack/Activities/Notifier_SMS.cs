/*
 * Defines four Orchestrator activities for single-channel notifications: SMS, voice call, instant
 * message and push. Each is a thin NotifierBase subclass. Design adds the channel's own required
 * inputs, then base.Design appends the optional custom fields. Execute sets WorkflowType and then
 * hands over to the base, which builds the message and sends it. Only the SMS activity asks for an
 * Originator; the other three ask only for Recipient and Message.
 */
using MMEAIntegrationPack;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack.Activities
{
    [Activity("SMS Text Notification", ShowFilters = false)]
    class SendSMS : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            // The originator input comes first here, which sets SMS apart from the voice, IM and
            // push activities below.
            designer.AddInput(DESIGNER_INPUT_ORIGINATOR);
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // This must be set before base.Execute, because the base copies WorkflowType into the
            // outgoing message.
            this.WorkflowType = NotifyWorkflowType.SMS;
            base.Execute(request, response);
        }
    }

    [Activity("Voice Call Notification", ShowFilters = false)]
    class VoiceCall : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            // The base call comes last, so the optional custom fields follow the channel inputs.
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // As in SendSMS, the kind is set before the base call reads it.
            this.WorkflowType = NotifyWorkflowType.Voice;
            base.Execute(request, response);
        }
    }

    [Activity("Instant Message Notification (Lync)", ShowFilters = false)]
    class SendIM : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The kind is set before the base call; if it were left unset, the message would go
            // out with the enum default, EMail.
            this.WorkflowType = NotifyWorkflowType.IM;
            base.Execute(request, response);
        }
    }

    [Activity("Smartphone Push Notification", ShowFilters = false)]
    class SendPush : NotifierBase
    {
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // This is the same ordering rule as the other activities: the kind is set first, then
            // the base builds and sends the message.
            this.WorkflowType = NotifyWorkflowType.Push;
            base.Execute(request, response);
        }
    }
}
