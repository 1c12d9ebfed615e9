/*
 * Declares the callback types for received CXMLMessage replies; the return value of a
 * HandleReceivedMessageDelegate says whether to keep receiving or stop.
 */
using System.Web;
using Evtaria.Xml;

namespace Evtaria.Web.MessageQueuing
{
    public enum HandleReceivedMessageResult
    {
        ReceiveMore,
        StopReceiving
    }

	public delegate HandleReceivedMessageResult HandleReceivedMessageDelegate(CXMLMessage xmlReceiveMessage);
    public delegate void XmlMessageHandlerDelegate(CXMLMessage xmlMessage);
}
