/*
 * Monitored system status objects, numbered 1 to 13. No member is zero, so a default-initialized
 * value matches no named object.
 */
using System;

namespace Evtaria.Kernel.SystemStatus
{
  public enum Objects
  {
    License = 1,
    DatabaseSpace = 2,
    DiskSpace = 3,
    Memory = 4,
    MsmqService = 5,
    DatabaseErrors = 6,
    MessageQueueTime = 7,
    RoomForRetry = 8,
    Stack = 9,
    HolderFreeslots = 10,
    IdentityCacheInUse = 11,
    MobileMonitorFormulas = 12,
    MigrationProcesses = 13,
  }
}
