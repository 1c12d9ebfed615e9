namespace Evtaria.Modules.ADSynchronizer.Service
{
    /// <summary>
    /// Wrapper for service operation result
    /// </summary>
    internal class ServiceOperationResult
    {
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        /// <value>The status description.</value>
        public string StatusDescription { get; set; }
    }
}
