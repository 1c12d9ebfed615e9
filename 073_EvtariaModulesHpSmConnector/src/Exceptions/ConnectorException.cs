using System;
using System.Reflection;

namespace Evtaria.Modules.HpSmConnector.Exceptions
{
    /// <summary>
    /// ConnectorException module exception thrown only by the ConnectorSubService class; it wraps
    /// the original exception so its stack stays available as the inner exception.
    /// </summary>
    public sealed class ConnectorException : ModuleException
    {
        public ConnectorException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            Source = MethodBase.GetCurrentMethod().Name;
        }
    }
}
