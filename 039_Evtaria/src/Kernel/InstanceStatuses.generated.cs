/*
 * Lifecycle states of a kernel instance as sequential codes 0 to 11, with None as the zero
 * default.
 */
namespace Evtaria.Kernel
{
  public enum InstanceStatuses
  {
    None = 0,
    Alive = 1,
    ManualAlive = 2,
    Starting = 3,
    Resuming = 4,
    ManualResuming = 5,
    Stopping = 6,
    Stopped = 7,
    Suspending = 8,
    Suspended = 9,
    Invalid = 10,
    Error = 11,
  }
}
