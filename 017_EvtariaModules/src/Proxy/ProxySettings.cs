/*
 * Proxy settings that the module settings loader fills through the ConfigurationObject and
 * ConfigurationParam attributes.
 */
using Evtaria.Common.ModuleSettings;

namespace Evtaria.Modules.Proxy
{
	[ConfigurationObject]
	public class ProxySettings
	{
		[ConfigurationParam]
		public ProxyType UseProxy { get; set; }

		[ConfigurationParam]
		public string ProxyServer { get; set; }

		[ConfigurationParam]
		public bool ProxyLogCommunication { get; set; }
		
		[ConfigurationParam]
		public int ProxyLocalListeningPort { get; set; }

		[ConfigurationParam]
		public ProxyFlags ProxyFlags { get; set; }
	}
}
