/*
 * Workflow action codes numbered implicitly from 0 to 19. Two derived enums reuse the first three
 * values, so inserting a member before ManualAck renumbers them too.
 */
namespace Evtaria.Common.Definitions.EnterpriseAlert
{
	public enum WorkflowActions {
		AutoCloseOnDelivery,
		AutoAckOnDelivery,
		ManualAck,
		ClosedOnAllAcknowledge,
		AcknowledgeOnCallFlow,
		AcknowledgeOnFlowPlay,
		Notification,
		NotificationLogic,
		NotificationNL,
		SendAndWaitForAckOrDelegate,
		SendAndWaitForAckOrWaitForRepliesOrStop,
		Ack,
		Extern,
		NotSpecified,
		Resend,
		Resolve,
		Standard,
		Stop,
		WaitForAll,
		WaitForOne,
	}

	public enum WorkflowActionsBroadcast : int
    {
        CloseAlertWhenMinDeliveriesConfirmed = WorkflowActions.AutoCloseOnDelivery,
        AckAlertWhenAnyTeamMemberAcks = WorkflowActions.AutoAckOnDelivery,
        CloseAlertWhenMinAcksReceived = WorkflowActions.ManualAck,
        /// <summary>
        /// Earliest, OnAckPercent and Resend are literal numbers. Resend is 9 here but 14 in
        /// WorkflowActions, so casts between the enums map by number.
        /// </summary>
        Earliest = 5,
        OnAckPercent = 8,
        Resend = 9,
        Unbestimmt = 10,
    }

    public enum WorkflowActionsCloudTeam : int
    {
        Default = 0,
        MultiAck = WorkflowActions.AutoAckOnDelivery,
        SingleAck = WorkflowActions.ManualAck
    }
}
