namespace Evtaria.Modules.MOMConnector
{
    // Important note!
    // The service status values may be stored in DB. So the status values should never be changed!!!
    public enum ServiceStatuses : int
    {
        /// <summary>
        /// Values are stored, so a new status must take a new number; renaming is safe but
        /// renumbering breaks stored rows.
        /// </summary>
        Unitialized = 0,
        Inactive = 1,
        OK = 2,
        UnknownError = 3,
        Starting = 4,
        AuthenticationError = 5,
        SDKMissing = 6,
        ResolutionStateAlreadyExists = 7,
        Unsupported_Version = 8,
        InvalidGuid = 9,
        EmptyGuid = 10,
        InvalidStatus = 11,
        InvalidUrl = 12,
        ConnectorInstallError = 13,
        SDKServiceNotRunning = 14,
        SDKErrorDueToInstalledSCSMConsole = 15,
        NotInstalled = 16
    }
}
