namespace Evtaria.Xml.Commands.ModuleSettings
{
  /// <summary>
  /// Value 0 covers both ignoring priority and keeping connections, so it cannot be told apart as a
  /// bit.
  /// </summary>
  public enum KernelOptions
  {
    IgnorePriorityOrKeepConnections = 0,
    DropConnections = 1,
    Priority = 2,
    UnmanagedMode = 4,
    ActiveActive = 8,
  }

  public enum ModuleOptions
  {
    None = 0,
    /// <summary>
    /// Only bit 1 carries this meaning, to stay compatible with existing peers.
    /// </summary>
    OnConfigUpdateInformCompman = 1, // bit 1 only, for backwards compatibility
    MultiInstanceMessageQueuingEnabled = 2, // multiple physical instances of the same kernel can use the same message queue (allows customers to configure server clusters)
    IsContainerModule = 4,
  }

  /// <summary>
  /// Zero halts internal work only; communication continues.
  /// </summary>
  public enum SuspendMode
  {
    StopInternalProcessing = 0,
    StopCommunication = 1,
  }
}
