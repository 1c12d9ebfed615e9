/*
 * Error codes for an event-source ticket response. Unknown is the zero default.
 */
namespace Evtaria.Xml.Events.TicketEvents
{
  public enum ErrorCodes
  {
    Unknown = 0,
    NoTimeForAlert = 1,
  }
}
