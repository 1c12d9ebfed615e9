using System;
using Evtaria.Models.Events;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;
using static Evtaria.Modules.MainModule;

namespace Evtaria.Modules.Connectors
{
    /// <summary>
    /// Provides the context a <see cref="IConnector"/> is running in.
    /// </summary>
    public interface IConnectorContext : ISubModuleServiceContext
    {
        /// <summary>
        /// Gets the <see cref="EventProviderInfo"/> associate with this instance's <see cref="IConnector"/>.
        /// </summary>
        EventProviderInfo EventProvider { get; }

        /// <summary>
        /// Sends an <see cref="EventMessage"/> for the specified <see cref="EventProvider"/>.
        /// </summary>
        SendMessageResult RaiseEvent(EventMessage eventMessage, DateTime? timestampForDuplicateCheck);
    }
}
