using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.ITSM
{
    /// <summary>
    /// Defines the common base for all work items.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Users are advised not to depend on the names and the implementation that are used internally.
    /// They may be changed in the next release without notification.
    /// </para>
    /// <para>
    /// Objects of this type are used transient.
    /// Three parties are shuttling references around:
    /// </para>
    /// <list type="numbered">
    ///  <item>
    ///   Once created, queries create instances on the base of reads from the underlying physical data store.
    ///   These instances are passed to the function that creates the values passed to the alert model.
    ///  </item>
    ///  <item>
    ///   Once an actual alert instance is created, the model instance on which the values depend
    ///   will be discarded. It will not be passed to the services but only the actual instance of the 
    ///   alert message.
    ///  </item>
    ///  <item>
    ///   The third party is the Policy that shuttles around the queries from AMO to the services.
    ///   The policy will also discard on receiving a reply only its own instance of a model and pass the
    ///   instance it just retrieved from AMO. AMO will retrieve newly created instance from the physical 
    ///   datastore and release the last instance reference that it has and passes that to the services.
    ///  </item>
    /// </list>
    /// <para>
    /// E.g. an instance of an incident is discarded after all properties required by the 
    /// alert model are retrieved. Instead the reference to the instance is passed to the
    /// incident creation function which will return an object w/ all required for the alert model.
    /// This created instance is the one which will get to the Policy afterwards. The
    /// Policy will extract the required IDs to make a new query and throw away his own
    /// incident instance. AMO instance will read a new instance and give up his reference
    /// to the previous one which will get delete by the Garbage Collector when all other 
    /// references are gone.
    /// </para>
    /// </remarks>
    public abstract class WorkItemBase : IWorkItem
    {
        /// <summary>
        /// The constructor for this type.
        /// </summary>
        protected WorkItemBase()
        {
        }
    }
}
