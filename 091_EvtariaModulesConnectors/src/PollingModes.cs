namespace Evtaria.Modules.Connectors
{
    /// <summary>
    /// Set in ConnectorDefinition.PollingMode. It decides whether PullEvents is called by the
    /// Connector Server, by the connector's own loop, or not at all.
    /// </summary>
    public enum PollingModes
    {
        /// <summary>
        /// Connector is passive.
        /// </summary>
        /// <remarks>
        /// A connector might actively connect to a remote machine/system while the connector's <see cref="ConnectorDefinition.PollingMode"/> is <see cref="Off"/>.
        /// </remarks>
        Off = 0,

        /// <summary>
        /// Connector's <c>PullEvents()</c> is called from outside by Connector Server.
        /// </summary>
        OnExternalCall = 1,

        /// <summary>
        /// Connector implements a internal loop which calls <c>PullEvents</c> (a.o.).
        /// </summary>
        InternalProcedure = 2
    }
}
