using Evtaria.Xml;
using System.Linq;

namespace Evtaria.Modules.SCSMConnector
{
    /// <summary>
    /// Tasks the connector can perform; Undefined sits between members, so inserting or reordering
    /// entries changes the numeric value of the ones after it.
    /// </summary>
    public enum ConnectorTasks
    {
        SynchronizeLifecycleStatus,
        IncidentCreate,
        IncidentAddAnalystComment,
        Undefined,
        AddAnnotation
    }

    /// <summary>
    /// An item received as an XML message, naming which connector task it requests.
    /// </summary>
    public interface IInteropItemFromEA
    {
        CXMLMessage XmlMessage
        {
            get;
        }

        ConnectorTasks ConnectorTask
        {
            get;
        }

        /// <summary>
        /// Fills the item from the given message, setting the values exposed by XmlMessage and
        /// ConnectorTask.
        /// </summary>
        void ParseFromXml( CXMLMessage message );
    }

    public interface IInteropItemFromEAForSCSM2010 : IInteropItemFromEA
    {
        /// <summary>
        /// Parse from Xml document.
        /// In case the information from xml indicates that the SCSM ticket should be acknowledged or resolved then the states string arguments are applied to the SCSM ticket.
        /// </summary>
        void ParseFromXml( CXMLMessage message, string strIncidentStatusForTicketAcknowledged, string strIncidentStatusForTicketResolved );
    }
}
