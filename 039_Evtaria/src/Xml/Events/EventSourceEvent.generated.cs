/*
 * Event option bits and the origin kinds of an event-source event, numbered 0 to 2.
 */
using Evtaria.Xml.Events.TicketEvents;

namespace Evtaria.Xml.Events
{
  public enum EventOptions
  {
    EventWasUpdated = 0x1,
  }

  public enum EventSourceTypes
  {
    ConnectorEvent = 0,
    UserInboundEvent = 1,
    SystemEvent = 2,
  }
}
