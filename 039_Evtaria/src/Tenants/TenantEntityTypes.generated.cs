/*
 * Tenant entity kinds as single-bit values from 1 to 8192, so several types can share one integer
 * mask. None is 0.
 */
namespace Evtaria.Tenants
{
  public enum TenantEntityTypes
  {
    None = 0,
    User = 1,
    Team = 2,
    Schedule = 4,
    Feed = 8,
    SubscriptionUser = 16,
    Channel = 32,
    Script = 64,
    ITAutomation = 128,
    Policy = 256,
    RemoteAction = 512,
    Callout = 1024,
    EventSource = 2048,
    MessageRoute = 4096,
    CloudTeam = 8192,
  }
}
