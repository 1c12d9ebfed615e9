/*
 * Ticket statistic measures. NumberOfTickets (0) and NumberOfAlertMessages (1) are counts, and
 * values 2 to 6 are averages.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public enum StatisticValueType
    {
        NumberOfTickets = 0,
        NumberOfAlertMessages = 1,
        AverageTicketOpenTime = 2,
        AverageAcceptingTime = 3,
        AverageResolutionTime = 4,
        AverageEscalationSteps = 5,
        AverageResponseTime = 6,
    }
}
