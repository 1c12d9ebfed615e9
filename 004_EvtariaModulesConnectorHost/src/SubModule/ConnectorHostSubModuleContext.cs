/*
 * Extends the sub-module context with a settable connector type description. The constructor only
 * passes the container module service to the base class.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Text;
using Evtaria.Modules.ConnectorHost.ConnectorTypes;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;

namespace Evtaria.Modules.ConnectorHost.SubModule
{
    public class ConnectorHostSubModuleContext : SubModuleContext
    {
        public ConnectorTypeInfo ConnectorType { get; set; }

        public ConnectorHostSubModuleContext(ContainerModuleService containerModuleService) : base(containerModuleService)
        {
            // noop
        }
    }
}
