/*
 * Declares an Exception subclass with no added state, whose three constructors only pass the
 * message and inner exception through to Exception.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    public class MPNotFoundException : Exception
    {
        public MPNotFoundException() { }
        public MPNotFoundException(string strMessage) : base(strMessage) { }
        public MPNotFoundException(string strMessage, Exception innerException) : base(strMessage, innerException) { }
    }
}
