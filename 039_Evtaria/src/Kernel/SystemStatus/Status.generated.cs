/*
 * Severity of a system status, rising from OK at 0 through Warning to Error.
 */
namespace Evtaria.Kernel.SystemStatus
{
  public enum Status
  {
    OK = 0,
    Warning = 1,
    Error = 2,
  }
}
