using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.Configuration;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// What an e-mail service asks of its client, which runs in its own AppDomain.
	/// </summary>
	public interface IEmailClient
	{
		void Init(EmailClientContext context);
		void Configure(ConfigObject config);
		ConfigObject GetConfig();
		MessageProcessingType MessageProcessingType { get; }
		int AsynchInitializationTimeout { get; }
		void Start();
		void Uninit();
		void TestConnection();
		void BeforeDelete();
		void SendMessage(CXMLMessage xmlMessage);
	}
}
