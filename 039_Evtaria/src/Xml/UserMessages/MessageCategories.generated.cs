namespace Evtaria.Xml.UserMessages
{
  /// <summary>
  /// Direction of a user message relative to the platform; zero is internal system traffic.
  /// </summary>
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
    CloudService = 9,
    Composition = 10,
    Feed = 11,
    Location = 12,
    None = 13,
    NotSpecified = 14,
    RecipientCloudTeamId = 15,
    RecipientFeedId = 16,
    RecipientScheduleId = 17,
    RecipientTeamId = 18,
    RecipientUserId = 19,
    Schedule = 20,
    ServiceSchedule = 21,
    ServiceTeam = 22,
    SubscriptionTag = 23,
    Team = 24,
    To = 25,
    broadcast = 26,
    eventsource = 27,
    jalrolio = 28,
  }
}
