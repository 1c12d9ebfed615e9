using Evtaria.Xml;

namespace Evtaria.Modules
{
    /// <summary>
    /// Delegate for handling xml messages.
    /// </summary>
    /// <param name="xmlMessage">The CXMLMessage instance which contains all received xml information.</param>
    public delegate void XmlMessageHandlerDelegate(CXMLMessage xmlMessage);
}
