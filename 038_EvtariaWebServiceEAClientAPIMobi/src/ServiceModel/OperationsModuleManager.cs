using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;

using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models;
using Evtaria.ServiceModel.OperationsModule;

namespace Evtaria.WebService.EAClientAPI.Mobile.ServiceModel
{
	/// <summary>
	/// Calls the operations module's WCF service (basicHttpBinding) at the endpoint that its
	/// module row names.
	/// </summary>
	public static class OperationsModuleManager
	{
		private const string QUEUE_NAME = "mmopmodule";
		private const string COMPONENT_NAME = "OperationsModule";

		public static CallResult<X509Certificate2> GetCertificateOfHttpsBinding(string strSite)
		{
			var module = ModuleDataManager.GetModule(QUEUE_NAME, COMPONENT_NAME, true);
			var endpoint = module?.ModuleWCFEndpoints.FirstOrDefault();
			if (endpoint == null)
				return new CallResult<X509Certificate2>(CallStatuses.Error, "The operations module has no WCF endpoint.");

			var factory = new ChannelFactory<IOperationsModule>(new BasicHttpBinding(), new EndpointAddress(endpoint.WCFEndpoint));
			try
			{
				return factory.CreateChannel().GetCertificateOfHttpsBinding(strSite);
			}
			finally
			{
				factory.Abort();
			}
		}
	}
}
