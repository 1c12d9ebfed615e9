namespace Evtaria.Xml.Events.TicketEvents
{
	/// <summary>
	/// Names for ticket events.
	/// </summary>
	public class EventNames
	{
		/// <summary>
		/// A status of a ticket has changed.
		/// </summary>
		public const string ON_TICKET_STATUS = "OnTicketStatus";
		/// <summary>
		/// The next medium of an escalation member was applied.
		/// </summary>
		public const string ON_MEMBER_NEXT_MEDIA = "OnMemberNextMedia";
        /// <summary>
        /// A new escalation member was contacted.
        /// </summary>
        public const string ON_ESCALATION_NEXT_MEMBER = "OnEscalationNextMember";
        /// <summary>
        /// Escalation member adds a remark in the app
        /// </summary>
        public const string ON_ANNOTATION = "OnAnnotation";
    }

	/// <summary>
	/// Param names for ticket events.
	/// </summary>
	public class ParamNames
	{
		/// <summary>
		/// The ID of the ticket thats status has changed.
		/// </summary>
		public const string TICKET_ID = "ID";
		/// <summary>
		/// The ID of the ticket thats status has changed.
		/// </summary>
		public const string INTERNAL_TICKET_ID = "InternalID";
		/// <summary>
		/// The external ID of the ticket thats status has changed.
		/// </summary>
		public const string EXTERNAL_TICKET_ID = "ExternalID";
		/// <summary>
		/// The name of the ticket member that responded to the alert.
		/// </summary>
		public const string MEMBER_NAME = "MemberName";
		/// <summary>
		/// The media name or ID used for sending the current message.
		/// </summary>
		public const string MEDIA = "Media";
		/// <summary>
		/// The old ticket status.
		/// </summary>
		public const string OLD_TICKET_STATUS = "OldStatus";
		/// <summary>
		/// The new ticket status.
		/// </summary>
		public const string NEW_TICKET_STATUS = "NewStatus";
		/// <summary>
		/// Further description of the ticket status.
		/// </summary>
		public const string DESCRIPTION = "Description";
		/// <summary>
		/// The error code "reason" of the ticket delivery event.
		/// </summary>
		public const string ERROR_CODE = "ErrorCode";
	}
}
