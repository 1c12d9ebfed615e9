namespace Evtaria.Modules.ServiceNowConnector
{
    /// <summary>
    /// The service status.
    /// </summary>
    public enum ServiceConnectorStatus
    {
        /// <summary>
        /// The none
        /// </summary>
        None,

        /// <summary>
        /// The inactive
        /// </summary>
        Inactive,

        /// <summary>
        /// The ok
        /// </summary>
        OK,

        /// <summary>
        /// The error connection
        /// </summary>
        ErrorConnection,

        /// <summary>
        /// The error authentication
        /// </summary>
        ErrorAuthentication,

        /// <summary>
        /// The error forbidden
        /// </summary>
        ErrorForbidden,

        /// <summary>
        /// The error not found
        /// </summary>
        ErrorNotFound,

        /// <summary>
        /// The error unknown
        /// </summary>
        ErrorUnknown,

        /// <summary>
        /// The error timeout
        /// </summary>
        ErrorTimeout
    }

    /// <summary>
    /// The types of update which can be sent to ServiceNow.
    /// </summary>
    public enum UpdateTypes
    {
        /// <summary>
        /// Numbering starts at 1 so that an unset value of 0 matches neither type; Direct is 2.
        /// </summary>
        ImportSet = 1,

        Direct
    }
}
