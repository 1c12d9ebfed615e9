namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// Receipt states of an alert, kept as bits of its options after the MMTICKETS.OPTIONS bits.
	/// An open alert carries ReceiptState_New until it is first seen, and
	/// ReceiptState_WaitingForNextNotificationRound while it waits for its next round.
	/// </summary>
	public static class MMONCALL_RECEIPTS
	{
		public const int ReceiptState_New = 0x1000;
		public const int ReceiptState_WaitingForNextNotificationRound = 0x2000;
	}
}
