using Evtaria.Xml;

namespace Evtaria.Modules.Extender
{
    /// <summary>
    /// Interface for module extender classes.
    /// </summary>
    public interface IModuleExtender
    {
        /// <summary>
        /// Called before handling a message received from the informing service.
        /// </summary>
        /// <param name="xmlMessage">The CXMLMessage class instance.</param>
        void OnBeforeHandleMessageFromServer(CXMLMessage xmlMessage);

        /// <summary>
        /// Called before sending a message to the informing service.
        /// </summary>
        /// <param name="xmlMessage">The CXMLMessage class instance.</param>
        void OnBeforeSendMessageToServer(CXMLMessage xmlMessage);
    }
}
