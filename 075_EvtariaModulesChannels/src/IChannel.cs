/*
 * Defines the contract a channel implements: lifecycle calls, a general and a per-message handling
 * check, message handling, and a health check returning ChannelStatus. It also defines a context
 * that extends the submodule service context with status-message sending.
 */
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.Channels
{
    public interface IChannel
    {
        ChannelDefinition Definition { get; }
        IChannelContext Context { get; set; }
        
        void Init();
        
        void Start();
        
        void Stop();
        
        void CleanUp();

        bool CanHandleMessages { get; }
        
        bool CanHandleMessage(MessageBase message);
        
        void HandleMessage(MessageBase message);

        ChannelStatus CheckConnectionHealth();
    }

    public interface IChannelContext : ISubModuleServiceContext
    {
        bool SendStatusMessage(StatusMessage statusMessage);
    }
}
