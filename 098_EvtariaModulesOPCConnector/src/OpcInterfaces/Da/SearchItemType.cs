namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Da
{
    /// <summary>
    /// How to search for items in the server.
    /// </summary>
    public enum SearchItemType
    {
        /// <summary>
        /// Search by name.
        /// </summary>
        Name,
        /// <summary>
        /// Search by ItemName.
        /// </summary>
        ItemName,
        /// <summary>
        /// Search by ItemPath.
        /// </summary>
        ItemPath
    }
}
