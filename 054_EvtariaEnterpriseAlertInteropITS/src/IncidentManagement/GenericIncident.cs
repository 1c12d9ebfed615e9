namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// A base type of an incident that declares all required states and functions.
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
    public abstract class GenericIncident : IncidentBase, IIncidentBeachingSLA, IIncidentDemandingAnalystAssignment, IIncidentDemandingAnalystNotification, IIncidentDemandingEndUserNotification
    {
        /// <summary>
        /// The constructor for this type.
        /// </summary>
        protected GenericIncident()
        {
        }
    }
}
