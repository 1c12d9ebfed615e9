/*
 * Declares a client that opens a Transport to a given host and port.
 */
using Evtaria.Messaging.Transports;

namespace Evtaria.Messaging.Proxy
{
    public interface IProxyClient
    {
        Transport Connect(string host, int port);
    }
}
