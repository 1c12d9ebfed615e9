/*
 * Implements IModuleExtender by passing each message hook, by method name and with the CXMLMessage
 * as its only argument, to the inherited Invoke of DynamicObjectWrapperStub.
 */
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Xml;


namespace Evtaria.Modules.Extender
{
	internal class ModuleExtenderStubImpl : DynamicObjectWrapperStub<IModuleExtender>, IModuleExtender
	{
		#region IModuleExtender Members
		
		public void OnBeforeSendMessageToServer(CXMLMessage xmlMessage)
		{
			base.Invoke("OnBeforeSendMessageToServer", new object[] { xmlMessage });
		}

		public void OnBeforeHandleMessageFromServer(CXMLMessage xmlMessage)
		{
			base.Invoke("OnBeforeHandleMessageFromServer", new object[] { xmlMessage });
		}

		#endregion
	}
}
