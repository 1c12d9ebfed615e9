/*
 * Defines MPNotFoundException, an Exception subclass whose three constructors hand any message and
 * inner exception directly to the base class.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework
{
    public class MPNotFoundException : Exception
    {
        public MPNotFoundException()
        {
        }
        public MPNotFoundException(string strMessage): base(strMessage)
        {
        }
        public MPNotFoundException(string strMessage, Exception innerException): base(strMessage, innerException)
        {
        }

    }
}
