/*
 * Policy execution codes: one option bit, the kind of result an execution produced and the status
 * a trigger ended with.
 */
namespace Evtaria.Xml.Policies
{
  public enum ExecutionOptions
  {
    ExecutedBeforeEventUpdate = 0x1,
  }

  public enum ExecutionResultTypes
  {
    Message = 0,
    Alert = 1,
    ApplicationToolkit = 2,
    RemoteAction = 3,
    CalloutInstance = 4,
    CalloutEventID = 5,
  }

  public enum TriggerStatuses
  {
    /// <summary>
    /// None = 0 is the default trigger status, and the other statuses run from 1 to 8.
    /// </summary>
    None = 0,
    NoOnCallService = 1,
    DuplicateSuppressed = 2,
    AlertDelayed = 3,
    AutoResolved = 4,
    OutsideBusinessHours = 5,
    NotOutsideBusinessHours = 6,
    PolicyInMaintenance = 7,
    MinMatchesNotReached = 8,
  }
}
