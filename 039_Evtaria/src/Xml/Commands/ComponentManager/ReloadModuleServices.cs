namespace Evtaria.Xml.Commands.ComponentManager
{
	/// <summary>
	/// Command to reload the services of one or more module(s). sample: <SET/ModuleServiceManager.Commands.ReloadModuleServices.COMMAND, "EAEmailSender,EAEmailReceiver""/>
	/// </summary>
	public class ReloadModuleServices
	{
		/// <summary>
		/// The command
		/// </summary>
		public const string COMMAND="ReloadModuleServices";
	}
}
