/*
 * Defines the task result codes, where negative values are errors and positive values mean the
 * work was already done, along with the selectable task kinds and UI modes.
 */
namespace AdminCommandLineClient
{
    enum TaskResults
    {
        OK = 0,
        PwdAlreadyHahsed = 1,
        DatesAlreadyUpgradedToUTC = 2,
        GeneralError = -1,
        SqlError = -2,
        InternalError = -3,
    }

    enum TaskTypes
    {
        None = 0,
        HashPWD = 1,
        UpgradeUTC = 2,
        WriteAssemblyTypeFQDNInAppConfig = 3,
        SetHttpsBindingInIIS = 4,
    }

    public enum UIModes
    {
        NoUI = 0,
        WindowsForms = 1,
        Console = 2,
    }
}
