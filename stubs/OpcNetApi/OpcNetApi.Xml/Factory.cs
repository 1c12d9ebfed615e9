// Stands in for the OPC Classic .NET API's XML-DA client (OpcNetApi.Xml, namespaces OpcXml and
// Opc.Xml.Da), which no registry serves here. XML-DA servers are SOAP web services, and none runs
// here: a plain stand-in whose connections are refused.
using Opc;

namespace OpcXml
{
    public class Factory : IFactory
    {
        public IServer CreateInstance(URL url, ConnectData connectData) =>
            throw new ResultIDException(ResultID.E_FAIL, "No XML-DA server can be reached at " + url + ".");
    }
}

namespace Opc.Xml.Da
{
    /// <summary>The XML-DA request options; nothing here reads them.</summary>
    public class RequestOptions { }
}
