using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework
{
    /// <summary>
    /// Carries nothing beyond Exception; the message and optional inner exception are handed to the
    /// base unchanged.
    /// </summary>
    public class EAConnectorNotFoundException: Exception
    {
        public EAConnectorNotFoundException()
        {
        }
       
        public EAConnectorNotFoundException(string strMessage)
            : base(strMessage)
        {
        }
        
        public EAConnectorNotFoundException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
        }
    }
}
