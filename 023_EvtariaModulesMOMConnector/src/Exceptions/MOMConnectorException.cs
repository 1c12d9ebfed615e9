using System;
using System.Reflection;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    /// <summary>
    /// Exceptions thrown by the MOM Connector
    /// </summary>
    public sealed class MOMConnectorException : ModuleException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public MOMConnectorException()
            : base()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public MOMConnectorException(string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            // Inside a constructor GetCurrentMethod().Name is ".ctor", so Source becomes that
            // string. The parameterless constructor leaves Source unchanged.
            this.Source = MethodBase.GetCurrentMethod().Name;
        }
    }

}
