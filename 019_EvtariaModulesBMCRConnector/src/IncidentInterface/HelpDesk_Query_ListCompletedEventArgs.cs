using System.Web.Services;
using System.Web.Services.Protocols;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void HelpDesk_Query_ListCompletedEventHandler(object sender, HelpDesk_Query_ListCompletedEventArgs e);
}
