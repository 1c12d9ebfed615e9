namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// State of a component's information and configuration, as the portal last requested them.
    /// </summary>
    public enum ComponentStatus
    {
        NotRequested,
        ComponentInfoRequested,
        ComponentInfoFailure,
        UnlicensedOrUnloaded,
        OK,
        ErrorGeneral,
        ErrorTimeout
    }

    /// <summary>
    /// Which of its logging items a component's configuration holds.
    /// </summary>
    public enum LoggingTypes
    {
        None,
        LoggingLevel,
        FileLogging
    }
}
