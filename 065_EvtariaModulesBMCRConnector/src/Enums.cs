namespace Evtaria.Modules.BMCRConnector
{
    /// <summary>
    /// Explicit values keep the numbers stable if members are reordered or stored as integers.
    /// </summary>
    public enum AlertChangeType
    {
        New = 0,
        Modified = 1,
        Closed = 2
    }

    /// <summary>
    /// Members have no explicit values, so inserting or reordering one changes the numbers of every
    /// later member.
    /// </summary>
    public enum JobStatusCodes
    {
        /// <summary>
        /// Default value, meaning no status has been set yet.
        /// </summary>
        None,
        /// <summary>
        /// Track file or JDBC call was executed without issues.
        /// </summary>
        OK,
        /// <summary>
        /// Mandatory parameters are missing. 
        /// </summary>
        ErrorParameters,
        /// <summary>
        /// Endpoint InAs is not respondable. 
        /// </summary>
        ErrorConnection,
        /// <summary>
        /// General issues or unexpected response.
        /// </summary>
        ErrorUnknown,
        /// <summary>
        /// InAs did apparently not respond within given time period.
        /// </summary>
        ErrorTimeout,
        /// <summary>
        /// Invalid username provided, connection denied (login failed).
        /// </summary>
        ErrorInvalidUsername,
        /// <summary>
        /// Invalid password provided, connection denied (login failed).
        /// </summary>
        ErrorInvalidPassword,
        /// <summary>
        /// JDBC specific error.
        /// </summary>
        ErrorForbidden,
        /// <summary>
        /// The client has a wrong idea about this interface, InAs needs a different client.
        /// </summary>
        WrongClient,
        /// <summary>
        /// The functionality is not supported by the current protocol or interface.
        /// </summary>
        ErrorUnsupportedOperation
    }

    /// <summary>
    /// Implicitly numbered like the job codes, so the shared names do not share numbers between the
    /// two enums.
    /// </summary>
    public enum ConnectionStatusCodes
    {
        None,
        ErrorConnection,
        ErrorUnknown,
        ErrorTimeout,
        /// <summary>
        /// Database related error - can indicate DB not working, tables missing, etc.
        /// </summary>
        ErrorDatabaseConnection,
        /// <summary>
        /// Unknow SQLException, wrapped for communication to JdbcClient.
        /// </summary>
        ErrorUnknownSQLException
    }
}
