using Evtaria.Modules.Messages;

namespace Evtaria.Modules.Connectors
{
    /// <summary>
    /// Essential functionality of a Connector (DLL).
    /// </summary>
    /// <remarks>
    /// Evtaria.Connectors.Host loads "Connector (DLL)s" or "IConnector assemblies" for it to act upon.
    /// Such a Connector must implement this interface, which enables the Connectors.Host to
    /// drive the Connector's actual work.
    /// 
    /// For example, a POP3 Connector implementation could access an mail account/mailbox via POP3 and
    /// continuously raise <see cref="Evtaria.Models.Events.Event"/>s based on incoming e-mails.
    /// 
    /// An instance of an "IConnector Connector" is instantiated by the Connectors.Host as
    /// requested by users of the system ("enabling connectors").
    /// </remarks>
    public interface IConnector
    {
        /// <summary>
        /// Gets a description of this connector.
        /// </summary>
        ConnectorDefinition Definition { get; }

        /// <summary>
        /// Gets or sets the context the connector is running in.
        /// </summary>
        IConnectorContext Context { get; set; }

        /// <summary>
        /// Some kind of startup activity; validate the configuration.
        /// </summary>
        /// <remarks>
        /// Called only once during the lifetime of the IConnector instance before <see cref="Start"/> is
        /// called.
        /// </remarks>
        /// <exception cref="ModuleInitializationException">
        /// Anything went wrong during the initialization.
        /// </exception>
        void Init();

        /// <summary>
        /// Informs <see cref="IConnector"/> that it should start its work.
        /// </summary>
        /// <remarks>
        /// Can be called several times during the lifetime of the <see cref="IConnector"/> instance.
        /// 
        /// <see cref="Context"/> indicates where this instance's <see cref="IConnector"/> is running.
        /// </remarks>
        void Start();

        /// <summary>
        /// Informs to stop this connector doing its work.
        /// </summary>
        void Stop();

        /// <summary>
        /// Allows to clean up sth., e.g. deleting temporary files, uninstalling temporary counters.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Gets a value indicating whether this connector receives messages from other connectors.
        /// </summary>
        /// <remarks>
        /// Returning <b>true</b> enables recursive message passing.
        /// 
        /// This is used for connectors which can use messages as input data, e.g. putting all emails in a server
        /// fax queue should be usable in another email connector.
        /// 
        /// Default is <b>false</b>.
        /// </remarks>
        bool CanHandleMessages { get; }

        /// <summary>
        /// Determines whether this connector can handle a specific message.
        /// </summary>
        /// <param name="message">The message in question.</param>
        /// <returns>
        /// <b>true</b> if the given message can be processed by this connector otherwise <b>false</b>.
        /// </returns>
        /// <see cref="CanHandleMessages"/>
        bool CanHandleMessage(MessageBase message);

        /// <summary>
        /// Tries to process the message.
        /// </summary>
        /// <param name="message">The message in question.</param>
        void HandleMessage(MessageBase message);

        /// <summary>
        /// Checks whether an <see cref="IConnector"/> is healthy.
        /// </summary>
        /// <remarks>
        /// This method is called frequently (every second or less often).
        /// 
        /// This method should not return <b>null</b> or throw exceptions, but deliver an appropriate
        /// <see cref="ConnectorStatus"/>.
        /// </remarks>
        ConnectorStatus CheckConnectionHealth();

        /// <summary>
        /// Requests the connector to pull events.
        /// </summary>
        /// <remarks>
        /// <see cref="IConnector.Definition"/>.<see cref="ConnectorDefinition.PollingMode"/> specifies when and under which conditions
        /// this method is called.
        /// </remarks>
        /// <returns><see cref="PullResult"/> describing the outcome of this call</returns>
        PullResult PullEvents();
    }
}
