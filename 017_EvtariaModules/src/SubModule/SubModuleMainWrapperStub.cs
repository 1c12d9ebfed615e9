/*
 * Implements ISubModuleMain over a dynamically created object: each method forwards by its name to
 * the base Invoke and casts the object result to its return type.
 */
using Evtaria.Common.DynamicAssemblies;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;

namespace Evtaria.Modules.SubModule
{
	public class SubModuleMainWrapperStub : DynamicObjectWrapperStub<ISubModuleMain>, ISubModuleMain
	{
		public SubModuleLicenseTypes GetSubModuleLicenseType()
		{
			return (SubModuleLicenseTypes)Invoke("GetSubModuleLicenseType");
		}

		public bool IsLicensedByServer()
		{
			return (bool)Invoke("IsLicensedByServer");
		}

		public SubModuleStatus GetSubModuleStatus()
		{
			return (SubModuleStatus)Invoke("GetSubModuleStatus");
		}

		public void UpdateSubModuleStatus()
		{
			Invoke("UpdateSubModuleStatus");
		}

		public MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
		{
			return (MessageHandlerCheckResults)Invoke("CheckReceivedMessage", message);
		}

		public void HandleXMLMessage(CXMLMessage xmlMessage)
		{
			Invoke("HandleXMLMessage", xmlMessage);
		}

		/// <summary>
		/// The context is registered with the lifetime sponsor before it is passed, so its remoting
		/// lease is sponsored while the sub-module holds it.
		/// </summary>
		public void InitSubModule(SubModuleContext context)
		{
			context.RegisterForLifeTimeService(LifeTimeServicesSponsor);
			Invoke("InitSubModule", context);
		}

		public void OnMessageReceiverNewIteration()
		{
			Invoke("OnMessageReceiverNewIteration");
		}

		public void StartModuleAsynch()
		{
			Invoke("StartModuleAsynch");
		}

		public void StopModule()
		{
			Invoke("StopModule");
		}

		public SubModuleMainWrapperStub()
		{
		}
	}
}
