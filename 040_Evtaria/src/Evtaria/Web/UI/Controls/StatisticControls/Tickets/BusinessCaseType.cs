namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    /// Members are numbered implicitly, so AllTickets is 0 and GroupResponseTimePerMedia is 12.
    /// Inserting a member renumbers every later one and changes any stored or compared numbers, so
    /// add new members at the end.
    /// </summary>
    public enum BusinessCaseType
    {
        /// <summary>
        /// All tickets are represented within one corresponding series.
        /// </summary>
        AllTickets,

        /// <summary>
        /// Tickets per destination.
        /// </summary>
        TicketsPerDestination,

        /// <summary>
        /// Tickets per final state.
        /// </summary>
        TicketsPerFinalState,

        /// <summary>
        /// Workload comparison.
        /// </summary>
        WorkloadComparisation,

        /// <summary>
        /// Ticket processing.
        /// </summary>
        TicketProcessing,

        /// <summary>
        /// User response performance.
        /// </summary>
        UserResponsePerformance,

        /// <summary>
        /// Accepting time per escalation.
        /// </summary>
        AcceptingTimePerEscalation,

        /// <summary>
        /// Resolution time per escalation.
        /// </summary>
        ResolutionTimePerEscalation,

        /// <summary>
        /// Escalation steps per escalation.
        /// </summary>
        EscalationStepsPerEscalation,

        /// <summary>
        /// Group response time per group.
        /// </summary>
        GroupResponseTimePerGroup,

        /// <summary>
        /// Accepting time per media.
        /// </summary>
        AcceptingTimePerMedia,

        /// <summary>
        /// Escalation steps per media.
        /// </summary>
        EscalationStepsPerMedia,

        /// <summary>
        /// Group response time per media.
        /// </summary>
        GroupResponseTimePerMedia,
    }
}
