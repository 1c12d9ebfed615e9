/*
 * Message category and recipient type codes for user messages.
 */
namespace Evtaria.Xml.UserMessages
{
  public enum MessageCategories
  {
    System = 0,
    Northbound = 1,
    Southbound = 2,
  }

  public enum RecipientTypes
  {
    Unknown = 0,
    User = 1,
    Group = 2,
    SuperGroup = 3,
    EscalationChain = 4,
    SuperEscalationChain = 5,
    SubscriptionFeed = 6,
    SubscriptionUser = 7,
    CloudTeam = 8,
    /// <summary>
    /// Recipient codes have gaps after 8, at 13 to 14, 17 and 34 to 37, so integers in between
    /// match no member.
    /// </summary>
    CloudService = 13,
    Composition = 14,
    Location = 17,
    To = 34,
    broadcast = 35,
    eventsource = 36,
    jalrolio = 37,
  }
}
