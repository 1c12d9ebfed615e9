using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using Evtaria.Common.Constants;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The e-mail module: each of its services is one mail account, sending the messages the
	/// server gives it and handing on the mails it receives.
	/// </summary>
	public class EmailMainModule : MainModuleEA
	{
		private static EmailMainModule m_Instance;

		public static EmailMainModule Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new EmailMainModule();
				}
				return m_Instance;
			}
		}

		private EmailMainModule()
		{
			m_strMSMQName = "mmemailmodule";
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmemailmodule-cfg";
			m_strMSMQConfigHost = ".";
			m_nMaxAllowedSubServices = -1;
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
			ModuleCommunicator = new ModuleCommunicator2(this, true);
			CultureAlertTexts = Thread.CurrentThread.CurrentUICulture;
		}

		/// <summary>
		/// The language of the alert texts; it picks the localized HTML templates.
		/// </summary>
		public CultureInfo CultureAlertTexts { get; private set; }

		/// <summary>
		/// Where the HTML templates are looked for: the customer's directory first, then the
		/// module's own.
		/// </summary>
		public IEnumerable<string> GetHtmlTemplateDirectories()
		{
			return new string[] { Path.Combine(BaseDirectory, "custom_modules", "HtmlTemplates"), Path.Combine(BaseDirectory, "HtmlTemplates") };
		}

		protected override SubService GetNewSubService()
		{
			return new EmailSubService();
		}

		protected override void CultureChanged(CultureInfo culture)
		{
			base.CultureChanged(culture);
			StringTable.Culture = culture;
		}

		protected override string ConfigFilePath
		{
			get { return Path.Combine(BaseDirectory, "EmailModule.xml"); }
		}

		public override string MMServiceName
		{
			get { return ComponentNames.E_MAIL_MODULE; }
		}

		public override string NTServiceName
		{
			get { return StringTable.SERVICE_NAME; }
		}

		public override ResourceManager ResourceManager
		{
			get { return StringTable.ResourceManager; }
		}
	}
}
