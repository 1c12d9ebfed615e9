using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Evtaria.ServiceModel.Behaviors
{
    /// <summary>
    /// Service behavior that carries the key pair identifying this component's WCF service. The
    /// module sets it when it registers its endpoint; the matching public key goes to the database.
    /// </summary>
    public class ComponentIdentityBehavior : IServiceBehavior
    {
        /// <summary>
        /// The exported key pair of the service, as set by InitServiceSettings.
        /// </summary>
        public string ExportedKeyPair { get; private set; }

        public void InitServiceSettings(string strExportedKeyPair)
        {
            ExportedKeyPair = strExportedKeyPair;
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
