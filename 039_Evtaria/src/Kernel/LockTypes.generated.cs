/*
 * Kinds of kernel lock. NoLock is zero, the default of an unset value.
 */
namespace Evtaria.Kernel
{
  public enum LockTypes
  {
    NoLock = 0,
    HandleAlertResponse = 1,
    SendEscalationMessages = 2,
  }
}
