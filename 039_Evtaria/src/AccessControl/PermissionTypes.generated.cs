/*
 * Permission codes with gaps between values. The enum has no [Flags] attribute, so each value
 * names one permission rather than a bit set.
 */
namespace Evtaria.AccessControl
{
  public enum PermissionTypes
  {
    None = 0,
    RaiseAlert = 10,
    ModifyAlert = 12,
    CancelAlert = 13,
    ForwardAlert = 14,
    EditAlertSettings = 19,
    CloseOtherAlerts = 24,
    SendMessage = 30,
    MakeCallout = 40,
    ExecuteRemoteAction = 140,
    CreateRemoteAction = 141,
    EditRemoteAction = 143,
    EditLicense = 184,
    EditMessageRouting = 186,
  }
}
