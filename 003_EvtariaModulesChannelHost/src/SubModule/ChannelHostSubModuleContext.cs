/*
 * Sub-module context that also carries the channel type description, which
 * ChannelHostSubModuleMain reads when it loads its channel.
 */
using Evtaria.Modules.ChannelHost.ChannelTypes;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ChannelHost.SubModule
{
    public class ChannelHostSubModuleContext : SubModuleContext
    {
        public ChannelHostSubModuleContext(ContainerModuleService containerModuleService) : base(containerModuleService)
        {

        }

        public ChannelTypeInfo ChannelType { get; set; }
    }
}
