/*
 * Configuration, option and health codes for modules. ConfigurationUpdateModes and ModuleOptionsDB
 * use power-of-two values that can be combined bitwise.
 */
namespace Evtaria.Modules
{
  public enum ConfigurationUpdateModes
  {
    Off = 0,
    GlobalSettings = 1,
    ServiceAdd = 2,
    ServiceDelete = 4,
    ServiceModify = 8,
    /// <summary>
    /// All = 15 equals 1 | 2 | 4 | 8, with every mode bit set.
    /// </summary>
    All = 15,
  }

  public enum ModuleConfigurationOptions
  {
    Nothing = 0,
    ConfigurationUpdateRequested = 1,
  }

  public enum ModuleConfigurationUpdateStatus
  {
    None = 0,
    New = 1,
    XMLError = -1,
    ConfigurationIncompatible = -2,
    EncryptionError = -3,
    ConfigurationError = -4,
  }

  public enum ModuleOptionsDB
  {
    SubServicesSupported = 1,
    ConfigurableViaHttp = 2,
    HealthCheckDisabled = 4,
    IsSubModule = 8,
  }

  public enum ServiceHealths
  {
    Unknown = 0,
    Inactive = 1,
    Starting = 2,
    Stopping = 3,
    Stopped = 4,
    NotLicensed = 5,
    /// <summary>
    /// Values 0 to 5 are inactive or transitional states, while OK and worse start at 1000. 4002
    /// and 4003 sit in the 4000 band just above Invalid.
    /// </summary>
    OK = 1000,
    Warning = 2000,
    Error = 3000,
    Invalid = 4000,
    ServiceHanging = 4002,
    ServiceRestarting = 4003,
  }
}
