/*
 * Declares an Exception subclass that adds no members, with three constructors that pass an
 * optional message and inner exception straight to Exception.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    public class EAConnectorNotFoundException : Exception
    {
        public EAConnectorNotFoundException() { }
        public EAConnectorNotFoundException(string strMessage) : base(strMessage) { }
        public EAConnectorNotFoundException(string strMessage, Exception innerException) : base(strMessage, innerException) { }
    }
}
