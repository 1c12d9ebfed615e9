/*
 * A flag set that marks a SOAP message as a request, a response, both or neither.
 */
using System;

namespace Evtaria.Messaging.SOAP
{
    /// <summary>
    /// Because of Flags, Request | Response, with value 3, means both, and None is 0.
    /// </summary>
    [Flags]
    enum SoapType
    {
        None = 0x00,
        Request = 0x01,
        Response = 0x02
    }
}
