/*
 * Communicator for a module running as a sub-module: Init and Exit do nothing, and sending and
 * requeuing go through the main module's SubModuleContext.
 */
using Evtaria.Modules.Communication;
using Evtaria.Xml;

namespace Evtaria.Modules.SubModule
{
	public class SubModuleCommunicator : ModuleCommunicatorBase
	{
		public SubModuleCommunicator(MainModule mainModule) : base(mainModule)
		{
		}

		public override bool Init()
		{
			return true;
		}

		public override void Exit()
		{
		}

		public override bool SendMessage(CXMLMessage xmlMessage)
		{
			return MainModule.SubModuleContext.SendMessage(xmlMessage);
		}

		public override bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
		{
			return MainModule.SubModuleContext.PutMessageBackToInQueue(xmlMessage);
		}
	}		
}
