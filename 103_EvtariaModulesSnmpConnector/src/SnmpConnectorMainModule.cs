/*
 * Singleton main module for the SNMP connector service. Its private constructor sets the local
 * MSMQ data and config queue names, the startup requirements and the module communicator. The
 * overrides supply the MainModule base with the sub-service factory, file paths, names, resources
 * and log format.
 */
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using Evtaria.Modules.Communication;

namespace Evtaria.Modules.SnmpConnector
{
	public class SnmpConnectorMainModule : MainModule
	{
		/// <summary>
		/// The instance is created on first access, and later calls return the same instance.
		/// </summary>
		public static SnmpConnectorMainModule Instance => _instance ?? (_instance = new SnmpConnectorMainModule());

		#region ctor

		private SnmpConnectorMainModule() : base(true)
		{
			m_strMSMQName = "mmsnmpconnector";
			// A host of "." refers to the local machine.
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmsnmpconnector-cfg";
			m_strMSMQConfigHost = ".";
			m_nMaxAllowedSubServices = -1; // unlimited
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
			ModuleCommunicator = (ModuleCommunicatorBase) new ModuleCommunicator2(this, true);
			// Captured only once here. CultureChanged later updates StringTable.Culture but never
			// this readonly field, so CultureInfo keeps the startup UI culture.
			_cultureInfo = Thread.CurrentThread.CurrentUICulture;
		}

		#endregion

		public CultureInfo CultureInfo => _cultureInfo;

		#region Implement abstract members

		protected override SubService GetNewSubService()
		{
			return new SnmpConnectorSubService();
		}

		protected override void CultureChanged(CultureInfo culture)
		{
			base.CultureChanged(culture);
			StringTable.Culture = culture;
		}

		protected override string ConfigFilePath => Path.Combine(BaseDirectory, "SnmpConnector.xml");

		protected override string LogFilePath => Path.Combine(BaseDirectory, "SnmpConnector.log");

		public override string MMServiceName => "SnmpConnector";

		public override string NTServiceName => StringTable.SERVICE_NAME;

		public override ResourceManager ResourceManager => StringTable.ResourceManager;

		public override string LogFormat => "%I; %D; %T; %L; %C::%F(); %M\r\n";

		#endregion

		#region Fields

		private static SnmpConnectorMainModule _instance;

		private readonly CultureInfo _cultureInfo;

		#endregion
	}
}
