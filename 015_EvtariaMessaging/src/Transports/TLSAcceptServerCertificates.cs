using System;

namespace Evtaria.Messaging.Transports
{
    // The flags that indiate how server certificates shall be handled.
    [Flags]
    public enum TLSAcceptServerCertificates
    {
        /// <summary>
        /// All is zero, so it is the default and HasFlag(All) is true for every value; test it by
        /// equality instead.
        /// </summary>
        All = 0x00,     // All server certificates shall be accepted
        Valid = 0x01,   // Only valid server certificates shall be accepted
        Specified = 0x02,   // Only the specified server certificate shall be accepted
    }
}
