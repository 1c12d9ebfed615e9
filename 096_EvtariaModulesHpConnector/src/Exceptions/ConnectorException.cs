/*
 * A sealed exception type for connector errors, built on the module exception, whose
 * message-taking constructors also overwrite Source.
 */
using System;
using System.Reflection;

namespace Evtaria.Modules.HpConnector.Exceptions
{
    public sealed class ConnectorException : ModuleException
    {
        #region Constructors
        public ConnectorException()
            : base()
        {
        }

        public ConnectorException(String strMessage)
            : base(strMessage)
        {
            // Called inside a constructor, GetCurrentMethod returns that constructor, so Source
            // becomes ".ctor".
            Source = MethodBase.GetCurrentMethod().Name;
        }

        public ConnectorException(String strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            Source = MethodBase.GetCurrentMethod().Name;
        }
        #endregion
    }
}
