namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines the base for all incident types.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Users are advised not to depend on the names and the implementation that are used internally.
    /// They may be changed in the next release without notification.
    /// </para>
    /// <para>
    /// This object is used as transient. For more information cf. <see cref="WorkItemBase"/>.
    /// </para>
    /// </remarks>
    /// <seealso cref="WorkItemBase"/>
    public abstract class IncidentBase : WorkItemBase, IIncident
    {
        /// <summary>
        /// The state of this incident.
        /// </summary>
        protected abstract bool Reactivated
        {
            // Get-only, so derived types must supply the value.
            get;
        }

        /// <summary>
        /// <see cref="IIncident.WasReactivated"/>
        /// </summary>
        public bool WasReactivated
        {
            // The public read-only view delegates to the protected abstract member, so each
            // concrete incident type decides reactivation while callers of IIncident see only this
            // property.
            get { return Reactivated; }
        }

        /// <summary>
        /// The constructor for this type.
        /// </summary>
        protected IncidentBase()
        {
        }
    }
}
