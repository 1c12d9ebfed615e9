/*
 * Reasons a connection failed, as carried by ConnectionException.
 */
namespace Evtaria.Modules.BMCBPPMConnector
{
    public enum ConnectionStatusCodes
    {
        None = 0,
        /// <summary>
        /// Counts up from None, so ErrorConnection is 1 and ErrorInvalidQuery is 6.
        /// </summary>
        ErrorConnection,
        ErrorUnknown,
        ErrorTimeout,
        ErrorDatabaseConnection,
        ErrorUnknownSqlException,
        ErrorInvalidQuery
    }
}
