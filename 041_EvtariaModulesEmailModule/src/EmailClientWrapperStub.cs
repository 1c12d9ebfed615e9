using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Modules.Configuration;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// Hands each call of the service on to its client in the client's AppDomain.
	/// </summary>
	public class EmailClientWrapperStub : DynamicObjectWrapperStub<IEmailClient>, IEmailClient
	{
		public void Init(EmailClientContext context)
		{
			Invoke("Init", context);
		}

		public void Configure(ConfigObject config)
		{
			Invoke("Configure", config);
		}

		public ConfigObject GetConfig()
		{
			return (ConfigObject)Invoke("GetConfig");
		}

		public MessageProcessingType MessageProcessingType
		{
			get { return (MessageProcessingType)Invoke("get_MessageProcessingType"); }
		}

		public int AsynchInitializationTimeout
		{
			get { return (int)Invoke("get_AsynchInitializationTimeout"); }
		}

		public void Start()
		{
			Invoke("Start");
		}

		public void Uninit()
		{
			Invoke("Uninit");
		}

		public void TestConnection()
		{
			Invoke("TestConnection");
		}

		public void BeforeDelete()
		{
			Invoke("BeforeDelete");
		}

		public void SendMessage(CXMLMessage xmlMessage)
		{
			Invoke("SendMessage", xmlMessage);
		}
	}
}
