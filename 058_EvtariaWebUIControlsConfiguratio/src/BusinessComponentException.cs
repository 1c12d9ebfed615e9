/*
 * Defines an exception for business component errors whose one-argument constructor passes a null
 * inner exception, along with error codes for component manager and license failures.
 */
using System;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class BusinessComponentException : Exception
    {
        public BusinessComponentException(string message) : this( message, null )
        {
        }

        public BusinessComponentException( string message, Exception innerException ) : base( message, innerException )
        {
        }

        public enum ErrorCodes
        {
            ComponentManagerNull,
            ComponentManagerNoComponents,
            ComponentManagerServerNotRunning,
            ComponentManagerLicenseNoInitialized
        }

    }
}
