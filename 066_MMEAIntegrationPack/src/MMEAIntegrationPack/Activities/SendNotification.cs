/*
 * Multi-channel activity: the designer offers a pick list of three channel labels, and Execute
 * maps the chosen label to a workflow kind before NotifierBase sends the message. The same label
 * constants feed both the list and the switch cases, so editing a label changes both places
 * together.
 */
using MMEAIntegrationPack;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evtaria.Modules.SCOConnector.ServiceProvider;

namespace MMEAIntegrationPack.Activities
{
    [Activity("Multi Channel Notification",
        Description = "This activity sends an Message to EA to notify persons via 'Find Me, Follow Me' or 'Favorite Channel'",
        ShowFilters = false)]
    class SendNotification : NotifierBase
    {
        private const string NOTIFICATION_CHANNEL_FF = "Find Me, Follow Me";
        private const string NOTIFICATION_CHANNEL_FM = "Favorite Channel";
        private const string NOTIFICATION_CHANNEL_CB = "Channel Broadcast";

        /// <summary>
        /// The order here is the order offered in the designer's list browser.
        /// </summary>
        private string[] arrMediaType = new string[] { NOTIFICATION_CHANNEL_FF, NOTIFICATION_CHANNEL_FM, NOTIFICATION_CHANNEL_CB };
    
        public override void Design(IActivityDesigner designer)
        {
            designer.AddInput(DESIGNER_INPUT_MEDIATYPE).WithListBrowser(arrMediaType);
            designer.AddInput(DESIGNER_INPUT_ORIGINATOR);
            designer.AddInput(DESIGNER_INPUT_RECIPIENT);
            designer.AddInput(DESIGNER_INPUT_MESSAGE);
            base.Design(designer);
        }

        public override void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Matching is exact and case-sensitive on the label text. For example, "Favorite
            // Channel" maps to FM, while "favorite channel" matches no case and falls to the
            // default.
            switch (request.Inputs[DESIGNER_INPUT_MEDIATYPE].ToString())
            {
                case NOTIFICATION_CHANNEL_FF:
                    this.WorkflowType = NotifyWorkflowType.FF;
                    break;
                case NOTIFICATION_CHANNEL_FM:
                    this.WorkflowType = NotifyWorkflowType.FM;
                    break;
                case NOTIFICATION_CHANNEL_CB:
                    this.WorkflowType = NotifyWorkflowType.CB;
                    break;
                // Any unlisted value is sent as FF rather than rejected, so a mistyped channel
                // still produces a notification.
                default:
                    this.WorkflowType = NotifyWorkflowType.FF;
                    break;
            }

            // WorkflowType is fixed by the switch above before the base reads it.
            base.Execute(request, response);
        }
    }
}
