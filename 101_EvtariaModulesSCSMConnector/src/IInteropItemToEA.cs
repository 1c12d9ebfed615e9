using Evtaria.Xml;
using System;

namespace Evtaria.Modules.SCSMConnector
{
    /// <summary>
    /// An item sent out as an XML message, identified by its external id.
    /// </summary>
    public interface IInteropItemToEA
    {
        string ExternalId
        {
            get;
        }

        /// <summary>
        /// the local computer time of an event
        /// </summary>
        DateTime UniqueEventTimestamp
        {
            get;
        }

        /// <summary>
        /// this method works also as a validate method
        /// this is useful because new external Id's will also be assigned here
        /// </summary>
        /// <returns>xml representation of the event or null if not possible</returns>
        CXMLMessage ConvertToXml();
    }
}
