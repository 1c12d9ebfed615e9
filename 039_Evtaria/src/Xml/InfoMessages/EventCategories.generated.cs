/*
 * Categories for info messages, numbered 0 to 15 without gaps. General is the zero default.
 */
namespace Evtaria.Xml.InfoMessages
{
  public enum EventCategories
  {
    General = 0,
    Database = 1,
    MessageQueuing = 2,
    Licensing = 3,
    Modules = 4,
    Profiling = 5,
    RemoteActions = 6,
    Alerting = 7,
    Application = 8,
    System = 9,
    Messaging = 10,
    Connection = 11,
    Protocol = 12,
    OPC = 13,
    SNMP = 14,
    WebPortal = 15,
  }
}
