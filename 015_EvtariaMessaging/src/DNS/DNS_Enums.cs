/*
 * DNS record classes, query classes that add ANY (255, valid only in questions), and the choice of
 * UDP or TCP transport.
 */
using System;

namespace Evtaria.Messaging.DNS
{
    public enum Class : ushort
    {
        IN = 1, //Internet
        CS = 2, //CSNET class (Obsolete - used only for examples in some obsolete RFCs)
        CH = 3, //Chaos
        HS = 4, //Hesiod
    }

    public enum QClass : ushort
    {
        IN = 1, //Internet
        CS = 2, //CSNET class (Obsolete - used only for examples in some obsolete RFCs)
        CH = 3, //Chaos
        HS = 4, //Hesiod
        ANY = 255,
    }

    public enum TransportType
    {
        Udp,
        Tcp
    }
}
